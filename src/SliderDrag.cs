using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Reports the end of a drag on the Slider of the same object through onEndDrag.
/// </summary>
public class SliderDrag : MonoBehaviour, IEndDragHandler
{
    [Serializable]
    public class SliderEvent : UnityEvent<Slider> { }

    public SliderEvent onEndDrag = new SliderEvent();

    public void OnEndDrag(PointerEventData eventData)
    {
        onEndDrag.Invoke(GetComponent<Slider>());
    }
}
