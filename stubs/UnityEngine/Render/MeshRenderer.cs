// Stand-in for UnityEngine.MeshRenderer (engine host): the renderer of a MeshFilter's mesh.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
