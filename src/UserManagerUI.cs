/*
 * The verification prompt stores its target, sends the typed account as a fresh login with the
 * cached business id, and on a matching success sets the verified flag on Businesses before
 * opening the target. Instance is set in Awake, so callers must wait until this object has woken.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Staff screen: switches its sections (at most one active) and asks the logged-in staff account
/// again before opening a protected panel.
/// </summary>
public class UserManagerUI : MonoBehaviour
{
    public static UserManagerUI Instance;

    public GameObject m_goCustomerLogin;    // 客户登录 (TakePhotoUI)
    public GameObject m_goCustomerControl;
    public GameObject m_goCustomerSearch;
    public GameObject m_goCustomerInfo;
    public GameObject m_goSetting;

    // 员工验证
    public GameObject m_goVerification;
    public InputField m_inputVerifyAccount;
    public Button m_buttonVerify;

    private GameObject m_verifyTarget;
    private string m_verifyAccount;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        m_buttonVerify.onClick.AddListener(OnVerifyClick);
    }

    public void ShowCustomerLogin()
    {
        ShowSection(m_goCustomerLogin);
    }

    public void ShowCustomerControl()
    {
        ShowSection(m_goCustomerControl);
    }

    public void ShowCustomerSearch()
    {
        ShowSection(m_goCustomerSearch);
    }

    public void ShowCustomerInfo()
    {
        ShowSection(m_goCustomerInfo);
    }

    public void ShowSetting()
    {
        ShowSection(m_goSetting);
    }

    /// <summary>
    /// All five are set on each call, so any section not passed is hidden; passing null hides them
    /// all.
    /// </summary>
    private void ShowSection(GameObject section)
    {
        m_goCustomerLogin.SetActive(section == m_goCustomerLogin);
        m_goCustomerControl.SetActive(section == m_goCustomerControl);
        m_goCustomerSearch.SetActive(section == m_goCustomerSearch);
        m_goCustomerInfo.SetActive(section == m_goCustomerInfo);
        m_goSetting.SetActive(section == m_goSetting);
    }

    /// <summary>
    /// target is shown once the typed account logs in and is the staff account now logged in.
    /// </summary>
    public void ShowVerification(GameObject target)
    {
        m_verifyTarget = target;
        // Cleared each time, so every verification needs the account typed again.
        m_inputVerifyAccount.text = "";
        m_goVerification.SetActive(true);
    }

    private void OnVerifyClick()
    {
        if (string.IsNullOrEmpty(m_inputVerifyAccount.text))
            return;

        // Copied at click time so the reply is checked against the account that was sent.
        m_verifyAccount = m_inputVerifyAccount.text;
        BusinessWebMgr.Instance.UserLogin(m_verifyAccount, Businesses.Instance.BusinessCoidCache, OnVerifyLogin);
    }

    private void OnVerifyLogin(string ret, string error)
    {
        if (!string.IsNullOrEmpty(error))
        {
            BusinessUIManager.Instance.ShowNetwrokErrorUI();
            return;
        }
        ResultLoginUser result = JsonUtility.FromJson<ResultLoginUser>(ret);
        // A successful login for a different staff account still fails; on any failure the prompt
        // stays open.
        if (result.ret == 0 && m_verifyAccount == Businesses.Instance.EmployeeAccountCache)
        {
            Businesses.Instance.m_isVerifyEmploy = true;
            m_goVerification.SetActive(false);
            // m_verifyTarget comes from ShowVerification, which must run before this button is
            // pressed.
            m_verifyTarget.SetActive(true);
        }
        else
        {
            MessageBoxUI.Create("验证失败，请输入当前登录的员工账号");
        }
    }
}
