using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The screen after a match: its button goes back to the overworld.
/// </summary>
public static class MatchEndScene
{
    public static void Build()
    {
        var scene = new SceneBuilder();
        scene.Object<EventSystem>("EventSystem");
        var changer = scene.Object<ChangeSceneOverworld>("Continue");
        var overWorld = Resources.Load<SceneAdapter>("Scenes/OverWorld");
        changer.gameObject.AddComponent<Button>().onClick.AddListener(() => changer.ChangeAndLoadSceneObject(overWorld));
        scene.Activate();
    }
}
