// Stand-in for UnityEngine.UI.MaskableGraphic (engine host): a Graphic a Mask may clip.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic { }
}
