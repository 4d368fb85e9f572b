// Stand-in for UnityEngine.YieldInstruction (engine host).
namespace UnityEngine
{
    public class YieldInstruction { }
}
