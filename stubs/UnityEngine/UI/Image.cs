// Stand-in for UnityEngine.UI.Image (engine host): a coloured UI panel (no sprite is called for).
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic { }
}
