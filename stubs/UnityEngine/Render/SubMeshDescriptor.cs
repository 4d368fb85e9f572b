// Stand-in for UnityEngine.Rendering.SubMeshDescriptor (engine host): one index range of a Mesh.
namespace UnityEngine.Rendering
{
    public struct SubMeshDescriptor
    {
        public int indexStart;
        public int indexCount;
        public MeshTopology topology;
        public int baseVertex;
        public int firstVertex;
        public int vertexCount;
        public Bounds bounds;

        public SubMeshDescriptor(int indexStart, int indexCount, MeshTopology topology = MeshTopology.Triangles)
        {
            this.indexStart = indexStart;
            this.indexCount = indexCount;
            this.topology = topology;
            baseVertex = 0;
            firstVertex = 0;
            vertexCount = 0;
            bounds = default(Bounds);
        }
    }
}
