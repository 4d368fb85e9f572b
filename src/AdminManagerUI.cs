/*
 * Switches the admin panel between its user, customer and data manager pages, and opens the
 * customer detail view. Awake sets the static Instance, so callers can reach it before it is first
 * enabled. Each Show method turns on one of the three page objects and turns off the other two.
 * The customer detail object is not one of them; it opens over whichever page is showing.
 */
using UnityEngine;

public class AdminManagerUI : MonoBehaviour
{
    public static AdminManagerUI Instance;

    public AdminUserInfoUI m_goUserInfo;
    public GameObject m_goCustomerInfo;
    public GameObject m_goCustomerDetail;
    public GameObject m_goDataManagerUI;

    private void Awake()
    {
        Instance = this;
    }

    private void OnEnable()
    {
        // Default
        m_goUserInfo.Show();
    }

    public void ShowUserInfo()
    {
        m_goUserInfo.gameObject.SetActive(true);
        m_goCustomerInfo.gameObject.SetActive(false);
        m_goDataManagerUI.gameObject.SetActive(false);
    }

    public void ShowCustomerInfo()
    {
        m_goUserInfo.gameObject.SetActive(false);
        m_goCustomerInfo.gameObject.SetActive(true);
        m_goDataManagerUI.gameObject.SetActive(false);
    }

    /// <summary>
    /// All three pages are hidden here, so the admin panel shows no page.
    /// </summary>
    public void ShowSoftwareInfo()
    {
        m_goUserInfo.gameObject.SetActive(false);
        m_goCustomerInfo.gameObject.SetActive(false);
        m_goDataManagerUI.gameObject.SetActive(false);
    }

    public void ShowDataManager()
    {
        m_goUserInfo.gameObject.SetActive(false);
        m_goCustomerInfo.gameObject.SetActive(false);
        m_goDataManagerUI.gameObject.SetActive(true);
    }

    public void ShowCustomerDetail(CustomerInfo data)
    {
        // Data goes in before activation, so the detail view is filled when it appears.
        m_goCustomerDetail.GetComponent<CustomerDetail>().SetData(data);
        m_goCustomerDetail.gameObject.SetActive(true);
    }

    public void UpdateUserInfo()
    {
        m_goUserInfo.Show();
    }
}
