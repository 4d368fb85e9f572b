// Stand-in for UnityEngine.UI.InputField (engine host): typed text, shown in its text component
// (the placeholder only while empty).
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] Text m_TextComponent;
        [SerializeField] Graphic m_Placeholder;

        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }

        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; UpdateLabel(); } }

        public string text { get { return m_Text; } set { SetText(value); } }

        void OnEnable() { UpdateLabel(); }

        /// <summary>
        /// Unlike Unity, setting text here sends no onValueChanged and applies no character limit
        /// or validation.
        /// </summary>
        void SetText(string value)
        {
            value = value ?? string.Empty;
            if (m_Text == value) return;
            m_Text = value;
            UpdateLabel();
        }

        void UpdateLabel()
        {
            if (m_TextComponent != null) m_TextComponent.text = m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }
    }
}
