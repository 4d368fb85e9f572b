// Stand-in for UnityEngine.UI.ScrollRect (engine host): the scroll views require one; nothing scrolls
// it from code.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour { }
}
