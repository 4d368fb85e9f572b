/*
 * Shows one customer's name and sex in a detail panel, filled through SetData and hidden again by
 * its close button.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomerDetail : MonoBehaviour
{
    [HideInInspector]
    public CustomerInfo m_data;

    public Text m_textName;

    public Text m_textSex;

    public Text m_textAge;

    public Text m_textDemand;

    public Text m_textRevisitPlan;

    public Button m_buttonClose;
    
    void Start()
    {
        m_buttonClose.onClick.AddListener(OnCloseClick);
    }

    void OnCloseClick()
    {
        gameObject.SetActive(false);
    }

    // 设置数据 
    public void SetData(CustomerInfo data)
    {
        m_data = data;

        m_textName.text = m_data.name;
        // Only sex value 1 shows the male label; every other value, including 0, shows the female
        // label.
        m_textSex.text = (m_data.u.sex == 1) ? "男" : "女";
        // Age, demand and revisit plan are blanked rather than filled, so values left over from an
        // earlier customer don't show.
        m_textAge.text = "";
        m_textDemand.text = "";
        m_textRevisitPlan.text = "";
    }
}
