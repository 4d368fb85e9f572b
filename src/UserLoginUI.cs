/*
 * Admin path: a check code is requested for the phone, then phone and code are sent; on success
 * the token, account and admin flag go to Businesses, and a company query supplies the business id
 * before the admin screen opens. Staff path: the account is sent with the cached business id, and
 * an enabled account stores its token and opens the staff screen. Every reply handler reports
 * network errors and nonzero ret the same way.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Login screen. Type 1: business admin (phone + SMS check code); type 0: staff (account, logged in
/// as account@business_coid). Empty fields send nothing.
/// </summary>
public class UserLoginUI : MonoBehaviour
{
    public GameObject m_objAdmin;
    public GameObject m_objStaff;
    public Button m_buttonSwitch;

    // 商家管理员
    public InputField m_inputPhone;
    public InputField m_inputChkCode;
    public Button m_buttonGetChkCode;
    public Button m_buttonAdminLogin;

    // 员工
    public InputField m_inputAccount;
    public Button m_buttonStaffLogin;

    /// <summary>
    /// 1 shows the admin panel; any other value the staff panel.
    /// </summary>
    private int m_type;
    /// <summary>
    /// Copied at click time so the reply handler stores the account that was sent, even if the
    /// field changed meanwhile.
    /// </summary>
    private string m_account;

    private void Start()
    {
        m_buttonSwitch.onClick.AddListener(OnSwitchClick);
        m_buttonGetChkCode.onClick.AddListener(OnGetChkCodeClick);
        m_buttonAdminLogin.onClick.AddListener(OnAdminLoginClick);
        m_buttonStaffLogin.onClick.AddListener(OnStaffLoginClick);
    }

    public void Show(int type)
    {
        m_type = type;
        gameObject.SetActive(true);
        // Exactly one of the two panels is active for any type value.
        m_objAdmin.SetActive(type == 1);
        m_objStaff.SetActive(type != 1);
    }

    private void OnSwitchClick()
    {
        // Toggles between 1 and 0; any other current value switches to 1.
        Show(m_type == 1 ? 0 : 1);
    }

    private void OnGetChkCodeClick()
    {
        if (string.IsNullOrEmpty(m_inputPhone.text))
            return;

        // Only failure is reported; a sent code shows nothing here.
        BusinessWebMgr.Instance.GetChkCode(m_inputPhone.text, (ret, error) =>
        {
            if (!string.IsNullOrEmpty(error))
            {
                BusinessUIManager.Instance.ShowNetwrokErrorUI();
                return;
            }
            ResultBase result = JsonUtility.FromJson<ResultBase>(ret);
            if (result.ret != 0)
            {
                MessageBoxUI.Create("获取验证码失败：" + result.retMsg);
            }
        });
    }

    private void OnAdminLoginClick()
    {
        if (string.IsNullOrEmpty(m_inputPhone.text) || string.IsNullOrEmpty(m_inputChkCode.text))
            return;

        m_account = m_inputPhone.text;
        //2：商家管理员账号登录
        BusinessWebMgr.Instance.AdminLogin(m_account, m_inputChkCode.text, -1, 2, OnAdminLogin);
    }

    /// <summary>
    /// The login reply, or null when the request failed or was refused (already shown).
    /// </summary>
    private ResultLoginUser ReadLogin(string ret, string error)
    {
        // Shared by both login replies so they report errors alike; callers need only a null
        // check.
        if (!string.IsNullOrEmpty(error))
        {
            BusinessUIManager.Instance.ShowNetwrokErrorUI();
            return null;
        }
        ResultLoginUser result = JsonUtility.FromJson<ResultLoginUser>(ret);
        if (result.ret != 0)
        {
            MessageBoxUI.Create("登录失败：" + result.retMsg);
            return null;
        }
        return result;
    }

    private void OnAdminLogin(string ret, string error)
    {
        ResultLoginUser result = ReadLogin(ret, error);
        if (result == null)
            return;
        Businesses.Instance.mCurrentLogin = result;
        Businesses.Instance.LoginTokenCache = result.info.token;
        Businesses.Instance.BusinessAccountCache = m_account;
        Businesses.Instance.m_isAdmin = true;
        // Sent with the fresh token; the admin screen waits for this reply because the business id
        // comes from it, not from the login reply.
        BusinessWebMgr.Instance.SearchCompany(result.info.token, m_account, OnSearchCompany);
    }

    private void OnSearchCompany(string ret, string error)
    {
        if (!string.IsNullOrEmpty(error))
        {
            BusinessUIManager.Instance.ShowNetwrokErrorUI();
            return;
        }
        ResultSearchCompany result = JsonUtility.FromJson<ResultSearchCompany>(ret);
        // An empty company list also fails, since list[0] supplies the business id.
        if (result.ret != 0 || result.info.list.Count == 0)
        {
            MessageBoxUI.Create("查询商家信息失败：" + result.retMsg);
            return;
        }
        Businesses.Instance.BusinessCoidCache = result.info.list[0].id;
        Businesses.Instance.mSearchCompany = result;
        BusinessUIManager.Instance.ShowAdminManagerUI();
    }

    private void OnStaffLoginClick()
    {
        if (string.IsNullOrEmpty(m_inputAccount.text))
            return;

        m_account = m_inputAccount.text;
        // Uses the business id cached earlier; this class sets it only on the admin path.
        BusinessWebMgr.Instance.UserLogin(m_account, Businesses.Instance.BusinessCoidCache, OnStaffLogin);
    }

    private void OnStaffLogin(string ret, string error)
    {
        ResultLoginUser result = ReadLogin(ret, error);
        if (result == null)
            return;
        // Even with ret 0, an account whose isValid is not 1 is refused and nothing is stored.
        if (result.info.uinfo.isValid != 1)
        {
            MessageBoxUI.Create("该账号已被禁用");
            return;
        }
        Businesses.Instance.mCurrentLogin = result;
        Businesses.Instance.LoginTokenCache = result.info.token;
        Businesses.Instance.EmployeeAccountCache = m_account;
        Businesses.Instance.m_isAdmin = false;
        BusinessUIManager.Instance.ShowUserManagerUI();
    }
}
