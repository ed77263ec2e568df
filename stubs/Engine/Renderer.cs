// Stand-in for UnityEngine's Renderer, MeshRenderer and Material, written for this project: no drawing,
// only the state the scripts read and write.
namespace UnityEngine
{
    public class Material : Object
    {
        public Vector2 mainTextureOffset { get; set; }

        private readonly System.Collections.Generic.HashSet<string> keywords = new System.Collections.Generic.HashSet<string>();
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
    }

    public class Renderer : Component
    {
        private Material instance;

        /// <summary>The renderer's own material, made on first use as Unity does.</summary>
        public Material material
        {
            get => instance ?? (instance = new Material { name = gameObject.name + " (Instance)" });
            set => instance = value;
        }
    }

    public class MeshRenderer : Renderer { }
}
