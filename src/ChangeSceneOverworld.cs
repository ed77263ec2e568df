/*
 * Forwards a scene change for the given SceneAdapter to the shared SceneAsyncChanger held by
 * DependenciesContainer.Instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangeSceneOverworld : MonoBehaviour
{
    public void ChangeAndLoadSceneObject(SceneAdapter nextScene)
    {
        DependenciesContainer.Instance.SceneAsyncChanger.ChangeAndLoadSceneObject(nextScene);
    }
}
