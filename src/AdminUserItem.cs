/*
 * Shows one staff account row and lets the admin flip that account's isValid flag on the server.
 * When the update succeeds, the row loads page 1 again and asks its owning AdminUserInfoUI to
 * redraw. That redraw replaces every row, this one included. Both requests are sent again up to
 * BusinessWebMgr.Instance.RetryCount times before the network error UI opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdminUserItem : MonoBehaviour
{
    /// <summary>
    /// Set by InitData, which must run before the operate button is clicked.
    /// </summary>
    private UserInfo m_data;
    public AdminUserInfoUI m_uiUserInfo;
    public Text m_textPhone;
    public Text m_textNickName;
    public Text m_textStatus;
    public Button m_buttonOperate;

    private void Start()
    {
        m_buttonOperate.onClick.AddListener(OnOperateClick);
    }

    private void OnOperateClick()
    {
        // Sends the cached login token along with the account's id, name and sex. Example: isValid
        // 1 sends 0, and any other value, such as 0, sends 1.
        BusinessWebMgr.Instance.UpdateUser(Businesses.Instance.LoginTokenCache, m_data.id, m_data.name, m_data.isValid == 1 ? 0 : 1, null, m_data.sex, null, null, OnUpdateUser);
    }

    int retryCount = 0;
    private void OnUpdateUser(string ret, string error)
    {
        if (!string.IsNullOrEmpty(error))
        {
            if (retryCount < BusinessWebMgr.Instance.RetryCount)
            {
                // The retry builds its values from the same m_data, so it asks for the same flip
                // again.
                BusinessWebMgr.Instance.UpdateUser(Businesses.Instance.LoginTokenCache, m_data.id, m_data.name, m_data.isValid == 1 ? 0 : 1, null, m_data.sex, null, null, OnUpdateUser);
                retryCount++;
                return;
            }
            else
            {
                retryCount = 0;
                BusinessUIManager.Instance.ShowNetwrokErrorUI();
                return;
            }
        }

        retryCount = 0;
        ResultCommonInt result = JsonUtility.FromJson<ResultCommonInt>(ret);
        if (result.ret == 0)
        {
            // The list goes back to page 1, whatever page this row was on.
            BusinessWebMgr.Instance.SearchUser(1, null, OnSearchUserCallback);
        }
        else
        {
            Debug.LogError("更新员工信息失败，请检查网络");
            MessageBoxUI.Create("更新员工信息失败，请检查网络" + result.retMsg);
        }
    }

    int retryCount2 = 0;
    private void OnSearchUserCallback(string ret, string error)
    {
        if (!string.IsNullOrEmpty(error))
        {
            if (retryCount2 < BusinessWebMgr.Instance.RetryCount)
            {
                BusinessWebMgr.Instance.SearchUser(1, null, OnSearchUserCallback);
                retryCount2++;
                return;
            }
            else
            {
                retryCount2 = 0;
                BusinessUIManager.Instance.ShowNetwrokErrorUI();
                return;
            }
        }

        // Reset on any answer, so the next failure gets the full number of retries.
        retryCount2 = 0;
        ResultSearchUser result = JsonUtility.FromJson<ResultSearchUser>(ret);
        if (result.ret == 0)
        {
            Businesses.Instance.mSearchUsers = result;
            m_uiUserInfo.Show();
        }
        else
        {
            Debug.LogError("查询员工信息失败，请检查网络");
            MessageBoxUI.Create("查询员工信息失败，请检查网络" + result.retMsg);
        }
    }

    public void InitData(UserInfo data)
    {
        m_data = data;
        // An empty or null phone shows a placeholder in place of a blank.
        m_textPhone.text = string.IsNullOrEmpty(data.phone) ? "(无)" : data.phone;
        m_textNickName.text = data.name;
        // An enabled account gets a teal status label (129, 216, 208) and a grey button offering
        // the opposite action. A disabled account gets the same colours the other way round.
        if (data.isValid == 1)
        {
            m_textStatus.text = "已启用";
            m_textStatus.color = new Color(129/255.0f, 216/255.0f, 208/255.0f);
            m_buttonOperate.GetComponentInChildren<Text>().text = "禁用";
            m_buttonOperate.GetComponentInChildren<Text>().color = new Color(161/255.0f, 161/255.0f, 161 / 255.0f);
        }
        else
        {
            m_textStatus.text = "已禁用";
            m_textStatus.color = new Color(161 / 255.0f, 161 / 255.0f, 161 / 255.0f);
            m_buttonOperate.GetComponentInChildren<Text>().text = "启用";
            m_buttonOperate.GetComponentInChildren<Text>().color = new Color(129 / 255.0f, 216 / 255.0f, 208 / 255.0f);
        }
    }
}
