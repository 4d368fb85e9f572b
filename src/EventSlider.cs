/*
 * A Slider that, after the base Slider handles a press or a release, passes the event on to
 * optional callbacks; JoyStickRect assigns these to bracket drags of its side slider.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EventSlider : Slider
{
    public Action<PointerEventData> onPointerDown = null;
    public Action<PointerEventData> onPointerUp = null;

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);

        if (onPointerDown != null)
        {
            onPointerDown(eventData);
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);

        if (onPointerUp != null)
        {
            onPointerUp(eventData);
        }
    }
}
