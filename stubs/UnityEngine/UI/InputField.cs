// Stand-in for UnityEngine.UI.InputField (engine host): typed text, shown in its text component
// (the placeholder only while empty); onValueChanged on a change, onEndEdit when editing ends.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }

        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] Text m_TextComponent;
        [SerializeField] Graphic m_Placeholder;
        bool m_Editing;

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();

        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }

        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; UpdateLabel(); } }

        public string text { get { return m_Text; } set { SetText(value); } }

        void OnEnable() { UpdateLabel(); }

        void SetText(string value)
        {
            value = value ?? string.Empty;
            if (m_Text == value) return;
            m_Text = value;
            onValueChanged.Invoke(m_Text);
            UpdateLabel();
        }

        void UpdateLabel()
        {
            if (m_TextComponent != null) m_TextComponent.text = m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }

        public void ActivateInputField()
        {
            if (IsActive() && IsInteractable()) m_Editing = true;
        }

        public void DeactivateInputField()
        {
            if (!m_Editing) return;
            m_Editing = false;
            onEndEdit.Invoke(m_Text);
        }
    }
}
