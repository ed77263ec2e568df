// Stand-in for UnityEngine's Renderer, MeshRenderer and Material, written for this project: no drawing,
// only the state the scripts read and write.
namespace UnityEngine
{
    public class Material : Object
    {
        public Material() { }
        public Material(Shader shader) { this.shader = shader; }

        public Shader shader { get; set; }

        private readonly System.Collections.Generic.Dictionary<int, float> floats = new System.Collections.Generic.Dictionary<int, float>();
        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public float GetFloat(int nameID) => floats.TryGetValue(nameID, out float value) ? value : 0f;

        public Vector2 mainTextureOffset { get; set; }

        private readonly System.Collections.Generic.HashSet<string> keywords = new System.Collections.Generic.HashSet<string>();
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);

        private readonly System.Collections.Generic.Dictionary<string, Texture> textures = new System.Collections.Generic.Dictionary<string, Texture>();
        public void SetTexture(string name, Texture texture) => textures[name] = texture;
        public Texture GetTexture(string name) => textures.TryGetValue(name, out var texture) ? texture : null;

        private readonly System.Collections.Generic.Dictionary<string, Vector2> offsets = new System.Collections.Generic.Dictionary<string, Vector2>();
        public void SetTextureOffset(string name, Vector2 offset) => offsets[name] = offset;
        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out Vector2 offset) ? offset : default;
    }

    /// <summary>Per-renderer shader values that tint it without a material of its own.</summary>
    public class MaterialPropertyBlock
    {
        private readonly System.Collections.Generic.Dictionary<string, Color> colors = new System.Collections.Generic.Dictionary<string, Color>();
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color value) ? value : default;
        internal void CopyTo(MaterialPropertyBlock other)
        {
            other.colors.Clear();
            foreach (var pair in colors) other.colors[pair.Key] = pair.Value;
        }
    }

    public class Renderer : Component
    {
        private Material instance;
        private readonly MaterialPropertyBlock block = new MaterialPropertyBlock();

        public bool enabled { get; set; } = true;

        public void GetPropertyBlock(MaterialPropertyBlock properties) => block.CopyTo(properties);
        public void SetPropertyBlock(MaterialPropertyBlock properties) => properties.CopyTo(block);

        /// <summary>The renderer's own material, made on first use as Unity does.</summary>
        public Material material
        {
            // Unity makes this instance as a copy of the shared material and names it after that
            // material plus " (Instance)"; here it is a blank material with no shader, named after
            // the GameObject.
            get => instance ?? (instance = new Material { name = gameObject.name + " (Instance)" });
            set => instance = value;
        }

        /// <summary>The renderer's own materials; here it has one.</summary>
        public Material[] materials => new[] { material };
    }

    /// <summary>Scene-wide render settings; only their values are kept.</summary>
    public static class RenderSettings
    {
        public static bool fog { get; set; }
    }

    public class MeshRenderer : Renderer { }
}
