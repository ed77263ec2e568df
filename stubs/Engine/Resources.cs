// Stand-in for UnityEngine.Resources, written for this project: a ScriptableObject asset is filled from
// Resources/<name>.json beside the program (its serialized fields, as JsonUtility reads them) and cached.
// A field that references another asset holds that asset's path, as a string.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        private static readonly Dictionary<Object, string> paths = new Dictionary<Object, string>();

        internal static string PathOf(Object asset) => asset != null && paths.TryGetValue(asset, out var path) ? path : null;

        /// <summary>The folder the assets are read from.</summary>
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            if (loaded.TryGetValue(path, out var asset) && asset != null && type.IsInstanceOfType(asset)) return asset;
            string file = Path.Combine(Folder, path + ".json");
            if (!File.Exists(file) || !typeof(ScriptableObject).IsAssignableFrom(type)) return null;
            asset = ScriptableObject.CreateInstance(type, so => JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so));
            asset.name = Path.GetFileName(path);
            paths[asset] = path;
            return loaded[path] = asset;
        }

        /// <summary>Every loaded asset of the type.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
            => loaded.Values.Where(a => a != null).OfType<T>().ToArray();

        internal static void Clear()
        {
            foreach (var asset in loaded.Values) asset.destroyed = true;
            loaded.Clear();
            paths.Clear();
        }
    }
}
