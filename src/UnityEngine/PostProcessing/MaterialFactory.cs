using System;
using System.Collections.Generic;

namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// Basic material cache bundled in a factory, use it when you need to get a
    /// transient material for a single or set of passes. A shader can have multiple
    /// passes so it doesn't make sense to bind a single material to a renderer, this
    /// management solution allows you to use as many reusable materials as you want.
    /// </summary>
    public sealed class MaterialFactory : IDisposable
    {
        /// <summary>
        /// Cache keyed by the full shader name, so each shader gets exactly one material, reused by
        /// every caller and every pass.
        /// </summary>
        Dictionary<string, Material> m_Materials;

        /// <summary>
        /// Creates a new instance of <see cref="MaterialFactory"/>
        /// </summary>
        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        /// <summary>
        /// Gets a material for the given shader. If a material for this shader doesn't
        /// exist yet it will be transparently created. Note that the material is
        /// transient: do not store any reference and don't use it directly with the
        /// renderer components or may be destroy at any time.
        /// Note that materials are cached for reuse between frames.
        /// </summary>
        /// <param name="shaderName">The name of the shader to create the material for</param>
        public Material Get(string shaderName)
        {
            Material material;

            // A failed lookup throws below before anything is cached, so the next call for the
            // same name tries Shader.Find again.
            if (!m_Materials.TryGetValue(shaderName, out material))
            {
                Shader shader = Shader.Find(shaderName);

                if (shader == null)
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));

                // Named after the last path segment, so "Hidden/Post FX/Bloom" becomes "PostFX -
                // Bloom". With no slash, LastIndexOf gives -1 and the full name is kept.
                material = new Material(shader)
                {
                    name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1)),
                    hideFlags = HideFlags.DontSave
                };

                // DontSave keeps these out of scene saving, so they live until Dispose destroys
                // them.
                m_Materials.Add(shaderName, material);
            }

            return material;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // Destroys every cached material and empties the cache, so a later Get builds fresh
            // ones.
            var enumerator = m_Materials.GetEnumerator();

            while (enumerator.MoveNext())
            {
                var material = enumerator.Current.Value;
                GraphicsUtils.Destroy(material);
            }

            m_Materials.Clear();
        }
    }
}
