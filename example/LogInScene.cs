/*
 * Builds the first scene: a DependenciesContainer holding shared assets and components, the log-in
 * form, the loading screen, the pop-ups, an event system and a localized title. Container is
 * public so play-test scenes can make the same container on their own object. PopUps marks the
 * pop-ups to outlive scene loads only when they have no parent.
 */
using Assets.UIScripts;
using FMODUnity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The first scene: the log-in screen, and the container of the game, the loading screen and the
/// pop-ups, which all live on across scenes.
/// </summary>
public static class LogInScene
{
    public static void Build()
    {
        var scene = new SceneBuilder();
        // The container object also gets FirstActivateDependencyContainer; Container adds only its
        // own components.
        Container(scene.Object("DependenciesContainer")).gameObject.AddComponent<FirstActivateDependencyContainer>();
        LogInScreen(scene);
        LoadingScreen(scene);
        PopUps(scene);
        scene.Object<EventSystem>("EventSystem");
        var title = scene.Object<Text>("Title");
        // The title text's LocalizedString is loaded from Resources under Localization/Title.
        title.gameObject.AddComponent<LocalizedTextScript>().LocalizedString = Resources.Load<LocalizedString>("Localization/Title");
        scene.Activate();
    }

    /// <summary>
    /// The container with its assets; the play-test scenes carry one too.
    /// </summary>
    public static DependenciesContainer Container(GameObject go)
    {
        // Assets come from Resources by name. factionsData first passes through
        // MainScene.HeroModels, which sets the hero model on every faction pair of the loaded
        // asset itself.
        var container = go.AddComponent<DependenciesContainer>();
        SceneBuilder.Set(container, "serverAPI", Resources.Load<ServerAPI>("ServerAPI"));
        SceneBuilder.Set(container, "factionsData", MainScene.HeroModels(Resources.Load<FactionsData>("FactionsData")));
        SceneBuilder.Set(container, "unitPartScriptebleObject", Resources.Load<UnitPartScriptebleObject>("UnitPartScriptebleObject"));
        SceneBuilder.Set(container, "settings", Resources.Load<ApplicationSettings>("ApplicationSettings"));
        SceneBuilder.Set(container, "sceneAsyncChangerScriptebleObject", Resources.Load<SceneAsyncChangerScriptebleObject>("SceneAsyncChangerScriptebleObject"));
        // These three components are added to the container's own object.
        SceneBuilder.Set(container, "sceneAsyncChanger", go.AddComponent<SceneAsyncChanger>());
        SceneBuilder.Set(container, "screenShake", go.AddComponent<ScreenShake>());
        SceneBuilder.Set(container, "lodController", go.AddComponent<LODController>());
        return container;
    }

    private static void LogInScreen(SceneBuilder scene)
    {
        var gui = scene.Object<LogInGUI>("LogInScreen");
        // The log-in controller lives on the same object as the GUI.
        SceneBuilder.Set(gui, "logInController", gui.gameObject.AddComponent<LogInController>());
        SceneBuilder.Set(gui, "mailAddressInput", scene.Object<InputField>("MailAddress", gui.transform));
        SceneBuilder.Set(gui, "passwordInput", scene.Object<InputField>("Password", gui.transform));
        // The buttons call the GUI directly; the two input fields are its only stored references
        // to the form.
        scene.Object<Button>("LogIn", gui.transform).onClick.AddListener(gui.LogIn);
        scene.Object<Button>("ResetPassword", gui.transform).onClick.AddListener(gui.ResetPassword);
    }

    private static void LoadingScreen(SceneBuilder scene)
    {
        var loading = scene.Object<LoadScreenActivator>("LoadingScreen");
        // animator is set directly as a field, not through SceneBuilder.Set.
        loading.animator = loading.gameObject.AddComponent<Animator>();
        // The bar object groups the fill image and the percentage text, so allLoadingBarObject
        // covers both.
        var bar = scene.Object("LoadingBar", loading.transform);
        SceneBuilder.Set(loading, "allLoadingBarObject", bar);
        SceneBuilder.Set(loading, "loadingBar", scene.Object<Image>("Bar", bar.transform));
        SceneBuilder.Set(loading, "percentageText", scene.Object<Text>("Percentage", bar.transform));
        SceneBuilder.Set(loading, "closeSound", scene.Object<StudioEventEmitter>("CloseSound", loading.transform));
        SceneBuilder.Set(loading, "openSound", scene.Object<StudioEventEmitter>("OpenSound", loading.transform));
    }

    /// <summary>
    /// The pop-ups, kept across scenes; under a play-test container they go with it.
    /// </summary>
    public static void PopUps(SceneBuilder scene, Transform parent = null)
    {
        // With no parent the pop-ups form a root object; otherwise they are children of the given
        // transform.
        var popUps = scene.Object<PopUpHandler>("PopUps", parent);
        var backDrop = scene.Object<Animator>("Backdrop", popUps.transform).gameObject;
        var background = scene.Object<Animator>("PopUpBackground", popUps.transform).gameObject;
        var proceed = scene.Object<Button>("Proceed", background.transform);
        var cancel = scene.Object<Button>("Cancel", background.transform);
        var ok = scene.Object<Button>("Ok", background.transform);
        var userName = scene.Object<InputField>("PopUpUserName", background.transform).gameObject;
        var password = scene.Object<InputField>("PopUpPassword", background.transform).gameObject;
        // popUpObjects lists seven objects: the backdrop, the background, the three buttons and
        // both input fields.
        SceneBuilder.Set(popUps, "popUpObjects", new[] { backDrop, background, proceed.gameObject, cancel.gameObject, ok.gameObject, userName, password });
        SceneBuilder.Set(popUps, "backDrop", backDrop);
        SceneBuilder.Set(popUps, "popUpBackground", background);
        SceneBuilder.Set(popUps, "proceedButton", proceed);
        SceneBuilder.Set(popUps, "cancelButton", cancel);
        SceneBuilder.Set(popUps, "okButton", ok);
        SceneBuilder.Set(popUps, "inPutFieldUserName", userName);
        SceneBuilder.Set(popUps, "inputFieldPassWord", password);
        SceneBuilder.Set(popUps, "titleText", scene.Object<Text>("PopUpTitle", background.transform));
        SceneBuilder.Set(popUps, "mainText", scene.Object<Text>("PopUpText", background.transform));
        // DontDestroyOnLoad acts on root objects, so it is called only when there is no parent;
        // under a parent the pop-ups last as long as that parent does.
        if (parent == null) Object.DontDestroyOnLoad(popUps.gameObject);
    }
}
