/*
 * Asset that holds the list of scene adapters indexed by ChangeNextSceneInt. Its methods forward
 * to the SceneAsyncChanger found through DependenciesContainer, so code that holds only this asset
 * can switch scenes. Every load method starts a direct load, and only
 * LoadSceneWithoutLoadingScreen skips the loading screen.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Global Data/SceneAsyncChanger")]
public class SceneAsyncChangerScriptebleObject : ScriptableObject
{
    [SerializeField] SceneAdapter[] allChangeSceneObject;

    public SceneAdapter[] AllChangeSceneObject => allChangeSceneObject;

    public void ChangeNextSceneObject(SceneAdapter nextScene)
    {
        DependenciesContainer.Instance.SceneAsyncChanger.ChangeSceneScrptObject = nextScene;
    }
    public void LoadSceneWithAll()
    {
        DependenciesContainer.Instance.SceneAsyncChanger.StartChangeSceneAsync(true, true);
    }
    public void ChangeAndLoadSceneObject(SceneAdapter nextScene)
    {
        DependenciesContainer.Instance.SceneAsyncChanger.ChangeSceneScrptObject = nextScene;
        DependenciesContainer.Instance.SceneAsyncChanger.StartChangeSceneAsync(true, true);
    }
    public void LoadSceneWithoutLoadingScreen()
    {
        DependenciesContainer.Instance.SceneAsyncChanger.StartChangeSceneAsync(true, false);
    }
}
