// Stand-in for UnityEngine.UI.Mask (engine host): the scroll views require one; nothing sets it from code.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Mask : UIBehaviour { }
}
