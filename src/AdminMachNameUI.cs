/*
 * Builds the admin machine name from this device's name and the typed text, stores it in the
 * shared cache and closes this panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdminMachNameUI : MonoBehaviour
{
    public InputField m_inputMachName;
    public Text m_textAdminMachName;
    public Button m_btnSure;


    private void Start()
    {
        m_btnSure.onClick.AddListener(OnSureClick);
    }

    private void OnSureClick()
    {
        // Empty input is ignored and the panel stays open. Example: device "PC01" with input "A"
        // stores "PC01_A".
        if(string.IsNullOrEmpty(m_inputMachName.text))
        {
            return;
        }

        Businesses.Instance.AdminMachNameCache = SystemInfo.deviceName + "_" + m_inputMachName.text;
        m_textAdminMachName.text = Businesses.Instance.AdminMachNameCache;

        BusinessUIManager.Instance.HideAdminMachNameUI();
    }
}
