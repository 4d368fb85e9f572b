// Stand-in for UnityEngine.WaitForEndOfFrame (engine host).
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
