// Stand-in for UnityEngine.UI.Toggle (engine host): isOn with onValueChanged on a change, and its
// ToggleGroup (registered while the toggle is active; a group that disallows switch-off keeps it on).
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] ToggleGroup m_Group;
        [SerializeField] bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group { get { return m_Group; } set { SetToggleGroup(value, true); } }

        public bool isOn { get { return m_IsOn; } set { Set(value); } }

        void OnEnable() { SetToggleGroup(m_Group, false); }

        void OnDisable() { SetToggleGroup(null, false); }

        void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
        {
            if (m_Group != null) m_Group.UnregisterToggle(this);
            if (setMemberValue) m_Group = newGroup;
            if (newGroup != null && IsActive())
            {
                newGroup.RegisterToggle(this);
                if (m_IsOn) newGroup.NotifyToggleOn(this);
            }
        }

        void Set(bool value)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
            }
            // A change its group forces back on sends no event here; Unity still invokes
            // onValueChanged with true.
            if (m_IsOn == value) onValueChanged.Invoke(m_IsOn);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any button toggles here; Unity acts only on a left click.
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }
}
