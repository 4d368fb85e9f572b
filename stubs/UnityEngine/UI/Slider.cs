// Stand-in for UnityEngine.UI.Slider (engine host): value clamped to [minValue, maxValue] (rounded
// with wholeNumbers), onValueChanged on a change. A press or drag sets the value from the pointer
// across the slider's own rect, left to right (no separate fill or handle rects).
using System;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable, IDragHandler
    {
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_MinValue = 0f;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] protected float m_Value;

        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }

        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }

        public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value); } }

        public virtual float value
        {
            get { return m_WholeNumbers ? (float)Math.Round(m_Value) : m_Value; }
            set { Set(value); }
        }

        public float normalizedValue
        {
            get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.Clamp((value - m_MinValue) / (m_MaxValue - m_MinValue), 0f, 1f); }
            set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
        }

        protected virtual void Set(float input)
        {
            float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) newValue = (float)Math.Round(newValue);
            if (m_Value == newValue) return;
            m_Value = newValue;
            onValueChanged.Invoke(newValue);
        }

        /// <summary>
        /// The pointer button is not checked here, while Unity drags only with the left button.
        /// </summary>
        bool MayDrag() { return IsActive() && IsInteractable(); }

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (!MayDrag()) return;
            base.OnPointerDown(eventData);
            UpdateDrag(eventData);
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (MayDrag()) UpdateDrag(eventData);
        }

        void UpdateDrag(PointerEventData eventData)
        {
            var rt = (RectTransform)transform;
            Rect r = rt.rect;
            Vector2 local;
            if (r.width > 0 && RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, eventData.position, eventData.pressEventCamera, out local))
                normalizedValue = Mathf.Clamp((local.x - r.x) / r.width, 0f, 1f);
        }
    }
}
