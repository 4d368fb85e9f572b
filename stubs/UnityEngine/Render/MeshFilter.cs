// Stand-in for UnityEngine.MeshFilter (engine host): `mesh` copies the shared mesh on first use,
// or makes an empty one, and keeps that copy.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        Mesh m_Instance;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null) m_Mesh = m_Instance = new Mesh();
                else if (!ReferenceEquals(m_Mesh, m_Instance))
                {
                    var copy = Instantiate(m_Mesh);
                    copy.name = m_Mesh.name + " Instance";
                    m_Mesh = m_Instance = copy;
                }
                return m_Mesh;
            }
            set { m_Mesh = m_Instance = value; }
        }
    }
}
