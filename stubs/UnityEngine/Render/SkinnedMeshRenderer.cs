// Stand-in for UnityEngine.SkinnedMeshRenderer (engine host): mesh, bones and blend shape weights
// by index; an index outside the mesh's blend shapes is logged, not thrown.
using System;

namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] Mesh m_Mesh;
        [SerializeField] Transform[] m_Bones = new Transform[0];
        [SerializeField] float[] m_Weights = new float[0];
        public Transform rootBone;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

        public Transform[] bones
        {
            get { return (Transform[])m_Bones.Clone(); }
            set { m_Bones = value == null ? new Transform[0] : (Transform[])value.Clone(); }
        }

        public void SetBlendShapeWeight(int index, float value)
        {
            if (!Check(index)) return;
            var w = new float[Math.Max(m_Weights.Length, index + 1)];
            m_Weights.CopyTo(w, 0);
            w[index] = value;
            m_Weights = w;
        }

        public float GetBlendShapeWeight(int index)
        {
            if (!Check(index)) return 0f;
            return index < m_Weights.Length ? m_Weights[index] : 0f;
        }

        bool Check(int index)
        {
            int size = m_Mesh == null ? 0 : m_Mesh.blendShapeCount;
            if (index >= 0 && index < size) return true;
            Debug.LogError("Array index (" + index + ") is out of bounds (size=" + size + ")");
            return false;
        }
    }
}
