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

    /// <summary>Per-renderer overrides of material values, kept by name.</summary>
    public class MaterialPropertyBlock
    {
        internal readonly System.Collections.Generic.Dictionary<string, Color> colors = new System.Collections.Generic.Dictionary<string, Color>();
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : default;
    }

    public class Renderer : Component
    {
        private Material instance;
        private readonly MaterialPropertyBlock properties = new MaterialPropertyBlock();

        /// <summary>Copies the renderer's overrides into the block.</summary>
        public void GetPropertyBlock(MaterialPropertyBlock block)
        {
            block.colors.Clear();
            foreach (var pair in properties.colors) block.colors[pair.Key] = pair.Value;
        }

        /// <summary>Replaces the renderer's overrides with the block's.</summary>
        public void SetPropertyBlock(MaterialPropertyBlock block)
        {
            properties.colors.Clear();
            foreach (var pair in block.colors) properties.colors[pair.Key] = pair.Value;
        }

        /// <summary>The renderer's own material, made on first use as Unity does.</summary>
        public Material material
        {
            get => instance ?? (instance = new Material { name = gameObject.name + " (Instance)" });
            set => instance = value;
        }
    }

    public class MeshRenderer : Renderer { }
}
