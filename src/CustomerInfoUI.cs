/*
 * Fetches the logged-in merchant's customers each time the panel is enabled, retrying failed
 * requests a limited number of times. On success it caches the result in
 * Businesses.Instance.mSearchCustomer and rebuilds one list row per customer from a template
 * object. The retry counter is shared state, reset after success or after giving up.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomerInfoUI : MonoBehaviour
{
    public GameObject m_goCustomerItem;
    public Transform m_tranContent;

    private int retryCount = 0;

    void Start()
    {
        
    }

    void OnEnable()
    {
        // Requests page 1 with 10 entries for the current login's user id, so at most the first
        // ten customers are listed.
        BusinessWebMgr.Instance.SearchCustomer(Businesses.Instance.LoginTokenCache, null, null,
            Businesses.Instance.mCurrentLogin.info.uinfo.id, 1, 10, true, OnSearchCustomer);
    }

    void OnSearchCustomer(string ret, string error)
    {
        if (!string.IsNullOrEmpty(error))
        {
            // Example: with RetryCount 3, the first three failures each resend the request, and
            // the fourth failure shows the network error UI, making four requests in all.
            if (retryCount < BusinessWebMgr.Instance.RetryCount)
            {
                BusinessWebMgr.Instance.SearchCustomer(Businesses.Instance.LoginTokenCache, null, null,
                    Businesses.Instance.mCurrentLogin.info.uinfo.id, 1, 10, true, OnSearchCustomer);
                retryCount++;
                return;
            }

            retryCount = 0;
            BusinessUIManager.Instance.ShowNetwrokErrorUI();
            return;
        }

        retryCount = 0;
        // The cache and the row list are updated only when the server's ret is 0. A failed reply
        // leaves the previous cached list and rows in place.
        ResultSearchCustomer result = JsonUtility.FromJson<ResultSearchCustomer>(ret);
        if (result.ret == 0)
        {
            Businesses.Instance.mSearchCustomer = result;
            InitCustomerInfo();
        }
        else
        {
            Debug.LogError("查找客户信息失败，请检查网络");
            MessageBoxUI.Create("查找客户信息失败，请检查网络" + result.retMsg);
        }
    }

    /// <summary>
    /// 初始化客户账号信息
    /// </summary>
    void InitCustomerInfo()
    {
        // Old rows are removed first so that re-enabling the panel doesn't stack a second copy of
        // the list.
        DestroyCustomerItem();

        for (int i = 0; i < Businesses.Instance.mSearchCustomer.info.list.Count; i++)
        {
            GameObject customer = GameObject.Instantiate(m_goCustomerItem);
            // Passing false keeps the template's local layout values instead of preserving its
            // world position under the new parent.
            customer.transform.SetParent(m_tranContent, false);
            customer.transform.localScale = Vector3.one;
            // Activated explicitly so the row shows even when the template object is inactive.
            customer.SetActive(true);

            var data = Businesses.Instance.mSearchCustomer.info.list[i];
            CustomerItem customerItem = customer.GetComponent<CustomerItem>();
            customerItem.InitInfo(data);
        }
    }

    void DestroyCustomerItem()
    {
        // The child count is taken once. Destroy takes effect at the end of the frame, so
        // GetChild(i) still finds every original child while the loop runs.
        int count = m_tranContent.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            GameObject.Destroy(m_tranContent.GetChild(i).gameObject);
        }
    }
}
