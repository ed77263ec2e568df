// Stand-in for UnityEngine.SceneManagement, written for this project: loading a scene destroys what was not
// kept with DontDestroyOnLoad, calls the builder the host registered under that name, then raises sceneLoaded.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private sealed class Load
        {
            public string Name;
            public AsyncOperation Operation;
            public int FramesLeft;
        }

        /// <summary>Frames an async load takes to reach 0.9 progress.</summary>
        public static int AsyncLoadFrames = 5;
        private static readonly List<Load> loads = new List<Load>();
        private static Scene active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName)
            => loads.Add(new Load { Name = sceneName, Operation = new AsyncOperation(), FramesLeft = 0 });

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var load = new Load { Name = sceneName, Operation = new AsyncOperation(), FramesLeft = AsyncLoadFrames };
            loads.Add(load);
            return load.Operation;
        }

        /// <summary>The host runs this at the start of each frame: loads move on, and finished ones replace the scene.</summary>
        internal static void Pump()
        {
            foreach (var load in loads.ToArray())
            {
                if (load.FramesLeft > 0)
                {
                    load.FramesLeft--;
                    load.Operation.progress = 0.9f * (1f - (float)load.FramesLeft / AsyncLoadFrames);
                    continue;
                }
                if (!load.Operation.allowSceneActivation) continue;
                loads.Remove(load);
                Activate(load.Name);
                load.Operation.Complete();
            }
        }

        private static void Activate(string sceneName)
        {
            foreach (var root in EngineHost.RootObjects().Where(g => !g.keptOnLoad).ToArray()) EngineHost.DestroyNow(root);
            active = new Scene { name = sceneName };
            EngineHost.BuildScene(sceneName);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Clear()
        {
            loads.Clear();
            active = default;
        }
    }
}
