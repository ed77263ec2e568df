// Stand-in for UnityEngine.Shader, written for this project: the global keywords the scripts switch, kept for
// whoever reads them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly HashSet<string> keywords = new HashSet<string>();

        public static void EnableKeyword(string keyword) => keywords.Add(keyword);
        public static void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public static bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);

        private static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();

        /// <summary>No shader is drawn here, so every shader name is found.</summary>
        public static Shader Find(string name) => new Shader { name = name };

        /// <summary>The same id for the same property name.</summary>
        public static int PropertyToID(string name)
        {
            if (!propertyIds.TryGetValue(name, out int id)) propertyIds[name] = id = propertyIds.Count + 1;
            return id;
        }
    }
}
