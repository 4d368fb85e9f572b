/*
 * Lists staff accounts page by page and shows the logged-in user's name and certification state.
 * Enabling the panel asks the server for page 1, and Previous and Next ask for the next page down
 * or up. Each good answer goes into Businesses.Instance.mSearchUsers before Show rebuilds the rows
 * from it, so the paging buttons read the page number of the last answer that came back with ret
 * 0. A failed request is sent again up to BusinessWebMgr.Instance.RetryCount times, and then the
 * network error UI opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdminUserInfoUI : MonoBehaviour
{
    public Text m_textName;
    public Text m_textCertification;
    public Button m_buttonAddUser;
    public Button m_buttonPrevious;
    public Button m_buttonNext;
    public Text m_textCurrentPage;
    public Text m_textTotalPage;
    public Transform m_tranContainer;
    public GameObject m_goUserItem;
    public GameObject m_goAddUser;

    void Start()
    {
        m_buttonAddUser.onClick.AddListener(OnAddUserClick);
        m_buttonPrevious.onClick.AddListener(OnPreviousPageClick);
        m_buttonNext.onClick.AddListener(OnNextPageClick);
    }

    private void OnEnable()
    {
        // This runs on every activation, so coming back to this tab loads page 1 again.
        BusinessWebMgr.Instance.SearchUser(1, null, OnSearchUserCallback);
    }

    /// <summary>
    /// Shared by all page-1 searches from this panel. It goes back to 0 on any answer, and when the
    /// limit is reached and the network error UI is shown.
    /// </summary>
    int retryCount = 0;
    private void OnSearchUserCallback(string ret, string error)
    {
        // A non-empty error is a request failure. With RetryCount 3 there are up to four requests
        // before the error UI opens.
        if (!string.IsNullOrEmpty(error))
        {
            if (retryCount < BusinessWebMgr.Instance.RetryCount)
            {
                BusinessWebMgr.Instance.SearchUser(1, null, OnSearchUserCallback);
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
        ResultSearchUser result = JsonUtility.FromJson<ResultSearchUser>(ret);
        // When ret is not 0, mSearchUsers and the current rows stay as they were, and the server's
        // retMsg is added to the message.
        if (result.ret == 0)
        {
            Businesses.Instance.mSearchUsers = result;
            Show();
        }
        else
        {
            Debug.LogError("查询员工账号信息失败，请检查网络");
            MessageBoxUI.Create("查询员工账号信息失败，请检查网络" + result.retMsg);
        }
    }

    private void OnAddUserClick()
    {
        m_goAddUser.SetActive(true);
    }

    private void OnPreviousPageClick()
    {
        // Example: on page 1, 1 - 1 = 0 fails the test and no request is sent.
        int curPage = Businesses.Instance.mSearchUsers.info.pageInfo.which_page;
        if (curPage - 1 > 0)
        {
            requestPage = curPage - 1;
            BusinessWebMgr.Instance.SearchUser(requestPage, null, OnSearchUsersCallback);
        }
    }

    private void OnNextPageClick()
    {
        int curPage = Businesses.Instance.mSearchUsers.info.pageInfo.which_page;
        int totalPage = Businesses.Instance.mSearchUsers.info.pageInfo.page_cnt;
        // Example: on page 3 of 3, 4 > 3 fails the test and no request is sent.
        if (curPage + 1 <= totalPage)
        {
            requestPage = curPage + 1;
            BusinessWebMgr.Instance.SearchUser(requestPage, null, OnSearchUsersCallback);
        }
    }


    /// <summary>
    /// This counter is used only by the Previous and Next requests, apart from the page-1 counter
    /// above.
    /// </summary>
    int retryCount2 = 0;
    /// <summary>
    /// Holds the page last asked for, so a retry sends that same page again, not the page still
    /// stored in mSearchUsers.
    /// </summary>
    int requestPage = 1;
    private void OnSearchUsersCallback(string ret, string error)
    {
        if (!string.IsNullOrEmpty(error))
        {
            if (retryCount2 < BusinessWebMgr.Instance.RetryCount)
            {
                BusinessWebMgr.Instance.SearchUser(requestPage, null, OnSearchUsersCallback);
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

        retryCount2 = 0;
        ResultSearchUser result = JsonUtility.FromJson<ResultSearchUser>(ret);
        if (result.ret == 0)
        {
            Businesses.Instance.mSearchUsers = result;
            Show();
        }
        else
        {
            Debug.LogError("查询员工信息失败，请检查网络");
            MessageBoxUI.Create("查询员工信息失败，请检查网络" + result.retMsg);
        }
    }

    /// <summary>
    /// Reads mCurrentLogin and mSearchUsers, so both must be set before this is called.
    /// AdminUserItem also calls it after its own reload.
    /// </summary>
    public void Show()
    {
        var data = Businesses.Instance.mCurrentLogin;
        m_textName.text = data.info.uinfo.name;
        string status = "未实名";
        // Status 1 and 2 each get their own label. Any other value, 0 included, keeps the first
        // label.
        if (data.info.uinfo.status == 1) status = "实名中";
        else if (data.info.uinfo.status == 2) status = "已实名";
        m_textCertification.text = status;

        m_textCurrentPage.text = Businesses.Instance.mSearchUsers.info.pageInfo.which_page.ToString();
        m_textTotalPage.text = Businesses.Instance.mSearchUsers.info.pageInfo.page_cnt.ToString();
        InitUserItem();
    }

    private void InitUserItem()
    {
        // Old rows are cleared first. Each new row is copied from the m_goUserItem template, and
        // SetParent with false keeps the template's local layout.
        DestroyUserItems();
        for (int i = 0; i < Businesses.Instance.mSearchUsers.info.list.Count; i++)
        {
            UserInfo data = Businesses.Instance.mSearchUsers.info.list[i];
            GameObject newItem = Instantiate(m_goUserItem);
            newItem.transform.SetParent(m_tranContainer, false);
            newItem.transform.localScale = Vector3.one;
            newItem.SetActive(true);
            newItem.GetComponent<AdminUserItem>().InitData(data);
        }
    }

    private void DestroyUserItems()
    {
        // Destroy takes effect at the end of the frame, so childCount does not shrink during this
        // loop and every old row is reached.
        for (int i = 0; i < m_tranContainer.childCount; i++)
        {
            Destroy(m_tranContainer.GetChild(i).gameObject);
        }
    }
}
