/*
 * Loads the scene named by a SceneAdapter asset asynchronously, optionally behind a loading screen
 * driven by LoadScreenActivator. Callers choose the target with ChangeNextSceneInt or
 * ChangeNextSceneObject, then start loading through a public wrapper. Each wrapper calls
 * StartChangeSceneAsync with goToNewSceneDirectly set to true. The routine waits for the loading
 * screen animation, loads the scene, reports progress and lets it activate when ready. Passing
 * false instead preloads the scene without activating it, and SetSceneActivation releases it
 * later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

[CreateAssetMenu(menuName = "Global Data/SceneChangerProfile")]
public class SceneAdapter : ScriptableObject
{
    public string SceneName { get; set; }
}
public class SceneAsyncChanger : MonoBehaviour
{
    private bool useLoadingScreen;
    private SceneAdapter changeSceneScrptObject;
    public SceneAdapter ChangeSceneScrptObject { 
        get { return changeSceneScrptObject; }
        set {changeSceneScrptObject = value; }
    }

    public AsyncOperation asyncLoad { get; private set; }
    public bool isLoading { get; private set; } 
    public void OnEnable()
    {
        asyncLoad = null;

        // Closes a loading screen left open from an earlier load whenever this object is enabled.
        if (LoadScreenActivator.Instance != null && LoadScreenActivator.Instance.IsLoading) LoadScreenActivator.Instance.StopLoading();
    }
    public void StartChangeSceneAsync(bool goToNewSceneDirectly, bool loadingScreen)
    {
        useLoadingScreen = loadingScreen;

        // The bar flag is set even when no loading screen is used.
        LoadScreenActivator.Instance.UseLoadingBar = true;

        if (useLoadingScreen) LoadScreenActivator.Instance.StartLoading();

        // Started last: it runs to its first yield at once, so the flag and the screen must be set.
        StartCoroutine(LoadGameRoutine(goToNewSceneDirectly));

    }
    IEnumerator LoadGameRoutine(bool goToNewScene)
    {
        if (goToNewScene)
        {
            // Waits until layer 0 of the loading screen animator has played its current state
            // once; this wait happens even when no loading screen was started.
            while(LoadScreenActivator.Instance.animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
            {
                yield return null;
            }
            LoadScreenActivator.Instance.EnableLoadingBar();
            // The scene is looked up by the adapter asset's object name; SceneName is not read
            // here.
            asyncLoad = SceneManager.LoadSceneAsync(ChangeSceneScrptObject.name);
            asyncLoad.allowSceneActivation = goToNewScene;
            isLoading = true;
            while (!asyncLoad.isDone)
            {
                // Unity reports progress only up to 0.9 before activation, so this rescales that
                // to a percentage: progress 0.45 gives 45, then 0.5, then 50, and 0.9 gives 100.
                float loadPercentage = asyncLoad.progress * 100.0f;
                loadPercentage /= 90f;
                loadPercentage *= 100f;

                if (useLoadingScreen) LoadScreenActivator.Instance.SetPercentage(loadPercentage);

                yield return null;
            }
            
            // Reached only once loading is done, which can happen here because activation was
            // allowed.
            StopSceneAsyncLoading();
        }
        if (!goToNewScene)
        {
            // Preload only: progress stops at 0.9 until SetSceneActivation(true) is called, and
            // isLoading stays false on this branch.
            asyncLoad = SceneManager.LoadSceneAsync(ChangeSceneScrptObject.name);
            asyncLoad.allowSceneActivation = false;
        }
    }

    public void StopSceneAsyncLoading()
    {
        isLoading = false;
        LoadScreenActivator.Instance.StopLoading();
    }
    public void SetSceneActivation(bool active)
    {
        // Requires a load started after OnEnable, because asyncLoad is null otherwise.
        asyncLoad.allowSceneActivation = active;
    }
    public void ChangeNextSceneInt(int sceneNumber)
    {
        // sceneNumber indexes the shared asset's adapter list and must be within its range.
        ChangeSceneScrptObject = DependenciesContainer.Instance.SceneAsyncChangerScriptebleObject.AllChangeSceneObject[sceneNumber];
    }
    public void ChangeNextSceneObject(SceneAdapter nextScene)
    {
        ChangeSceneScrptObject = nextScene;
    }
    public void LoadSceneWithAll()
    {
        StartChangeSceneAsync(true, true);
    }
    public void ChangeAndLoadSceneObject(SceneAdapter nextScene)
    {
        ChangeSceneScrptObject = nextScene;
        StartChangeSceneAsync(true, true);
    }
    public void LoadSceneWithoutLoadingScreen()
    {
        StartChangeSceneAsync(true, false);
    }

    public void WaitBeforeStartLoading(float delay)
    {
        StartCoroutine(BeginWithTimer(delay));
    }

    /// <summary>
    /// Waits the given seconds, then starts a direct load with the loading screen.
    /// </summary>
    public IEnumerator BeginWithTimer(float delay)
    {
        yield return new WaitForSeconds(delay);
        LoadSceneWithAll();
    }
}
