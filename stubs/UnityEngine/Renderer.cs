// Stand-in for the Unity engine: Renderer, with its material and property block (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private Material m_Material;
        [NonSerialized] private Material ownMaterial;
        [NonSerialized] private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material sharedMaterial
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        // As in the engine, the first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (m_Material != null && !ReferenceEquals(m_Material, ownMaterial))
                {
                    ownMaterial = new Material(m_Material);
                    ownMaterial.name = m_Material.name + " (Instance)";
                    m_Material = ownMaterial;
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                ownMaterial = value;
            }
        }

        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties.values.Clear();
            foreach (KeyValuePair<string, object> p in this.properties)
            {
                properties.values[p.Key] = p.Value;
            }
        }

        // null clears the renderer's block.
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            this.properties.Clear();
            if (properties != null)
            {
                foreach (KeyValuePair<string, object> p in properties.values)
                {
                    this.properties[p.Key] = p.Value;
                }
            }
        }
    }
}
