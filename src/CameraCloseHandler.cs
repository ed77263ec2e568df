/*
 * Sends the game to scene index 3 through the shared SceneAsyncChanger, always setting the target
 * scene before starting the asynchronous change; CloseShop also resets the shop camera and part
 * selector.
 */
using UnityEngine;

public class CameraCloseHandler : MonoBehaviour 
{
    [SerializeField]
    private float closeDelay;

    [Header("dependencies")]
    [Space(5)]
    [SerializeField]
    private Camera shopCamera;
    [SerializeField]
    private StoreCamAnimations animator;
    [SerializeField]
    private UnitPartSelector UnitPartSelector;


    public void Close()
    {
        DependenciesContainer.Instance.SceneAsyncChanger.ChangeNextSceneInt(3);
        DependenciesContainer.Instance.SceneAsyncChanger.StartChangeSceneAsync(true, true);
    }

    void CloseShop()
    {
        DependenciesContainer.Instance.SceneAsyncChanger.ChangeNextSceneInt(3);
        DependenciesContainer.Instance.SceneAsyncChanger.StartChangeSceneAsync(true, true);

        // The camera is switched off while the store animator and the selector reset their
        // positions, then switched back on.
        shopCamera.enabled = false;
        animator.ResetPosition();
        UnitPartSelector.ResetTypePosition();
        shopCamera.enabled = true;
    }
}
