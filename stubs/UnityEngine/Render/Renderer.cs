// Stand-in for UnityEngine.Renderer (engine host): material slots; `material` hands out a copy
// owned by this renderer, made on first use, so edits leave the shared asset alone.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] Material[] m_Materials = new Material[0];
        [SerializeField] bool m_Enabled = true;
        readonly List<Material> m_Instances = new List<Material>();

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { SetSlot(0, value); }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        public Material material { get { return Instance(0); } set { sharedMaterial = value; } }

        public Material[] materials
        {
            get { for (int i = 0; i < m_Materials.Length; i++) Instance(i); return sharedMaterials; }
            set { sharedMaterials = value; }
        }

        // Arrays are replaced, never edited, since a cloned renderer may share them.
        void SetSlot(int i, Material m)
        {
            var a = new Material[System.Math.Max(m_Materials.Length, i + 1)];
            m_Materials.CopyTo(a, 0);
            a[i] = m;
            m_Materials = a;
        }

        Material Instance(int i)
        {
            var shared = i < m_Materials.Length ? m_Materials[i] : null;
            if (shared == null || m_Instances.Contains(shared)) return shared;
            var copy = new Material(shared) { name = shared.name + " (Instance)" };
            m_Instances.Add(copy);
            SetSlot(i, copy);
            return copy;
        }
    }
}
