/*
 * Caches one Material per shader name, creating it on the first request and destroying every
 * cached one on Dispose.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// A simple lookup class to store instanced materials and avoid runtime leaks
    /// </summary>
    public sealed class MaterialFactory : IDisposable
    {
        Dictionary<string, Material> m_Materials;

        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        public Material Get(string shaderName)
        {
            Material material;

            // Later calls with the same name return the same instance, so each shader gets one
            // material.
            if (!m_Materials.TryGetValue(shaderName, out material))
            {
                var shader = Shader.Find(shaderName);

                // An unknown shader name throws and leaves nothing cached.
                if (shader == null)
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));

                material = new Material(shader);
                // The name keeps only the text after the last slash, so "Hidden/Post FX/Bloom"
                // gives "PostFX - Bloom"; a name without a slash is used whole.
                material.name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1));
                // DontSave keeps the material out of saved scenes and out of unused-asset
                // unloading, so Dispose has to destroy it.
                material.hideFlags = HideFlags.DontSave;

                m_Materials.Add(shaderName, material);
            }
            
            return material;
        }

        public void Dispose()
        {
            foreach (var mat in m_Materials.Values)
                GraphicsUtils.Destroy(mat);

            // Clearing the cache lets Get build fresh materials if the factory is used after
            // Dispose.
            m_Materials.Clear();
        }
    }
}
