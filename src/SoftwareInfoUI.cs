/*
 * Each enable runs a request chain: prices, then accounts, with each reply stored on Businesses
 * before the next step; a network error or nonzero ret stops it with a message. The account list
 * is shown only after both succeed. A successful bind reruns the account query so the list is
 * refreshed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 软件信息：fetches the API prices and the company's API accounts, lists the accounts of the shown
/// API (the first in the price list) in ApiAccountDetail, and binds an account to this machine.
/// </summary>
public class SoftwareInfoUI : MonoBehaviour
{
    public ApiAccountDetail m_apiAccountDetail;

    /// <summary>
    /// Runs on every activation, so reopening the panel fetches fresh data.
    /// </summary>
    private void OnEnable()
    {
        BusinessWebMgr.Instance.SearchApiPrice(Businesses.Instance.LoginTokenCache, null, OnSearchApiPrice);
    }

    private void OnSearchApiPrice(string ret, string error)
    {
        if (!string.IsNullOrEmpty(error))
        {
            BusinessUIManager.Instance.ShowNetwrokErrorUI();
            return;
        }
        ResultSearchApiPrice result = JsonUtility.FromJson<ResultSearchApiPrice>(ret);
        if (result.ret != 0)
        {
            MessageBoxUI.Create("查询价格信息失败，请检查网络" + result.retMsg);
            return;
        }
        // Stored before the account query because OnSearchApiAccount reads the prices back from
        // Businesses, not from this class.
        Businesses.Instance.mSearchApiPrice = result;
        SearchApiAccount();
    }

    private void SearchApiAccount()
    {
        BusinessWebMgr.Instance.SearchApiAccount(Businesses.Instance.LoginTokenCache, Businesses.Instance.BusinessCoidCache, 0, OnSearchApiAccount);
    }

    private void OnSearchApiAccount(string ret, string error)
    {
        if (!string.IsNullOrEmpty(error))
        {
            BusinessUIManager.Instance.ShowNetwrokErrorUI();
            return;
        }
        ResultSearchApiAccount result = JsonUtility.FromJson<ResultSearchApiAccount>(ret);
        if (result.ret != 0)
        {
            MessageBoxUI.Create("查询账户信息失败，请检查网络" + result.retMsg);
            return;
        }
        Businesses.Instance.mSearchApiAccount = result;

        List<ApiPriceInfo> prices = Businesses.Instance.mSearchApiPrice.info.list;
        // With no prices there is no API to pick, and the detail panel is left untouched.
        if (prices.Count == 0)
            return;
        int apiId = prices[0].apiId;
        // A fresh, empty dictionary each call, so entries from an earlier call cannot carry over
        // into what Init receives.
        Dictionary<int, ApiAccountInfo> map = new Dictionary<int, ApiAccountInfo>();
        Businesses.Instance.SearchApiAccount(apiId, ref map);
        m_apiAccountDetail.gameObject.SetActive(true);
        m_apiAccountDetail.Init(!Businesses.Instance.IsValidToBind(apiId), map);
    }

    /// <summary>
    /// Binding needs a machine name; without one the name panel opens instead.
    /// </summary>
    public void ShowSoftBindUI(ApiAccountInfo info)
    {
        // Nothing is sent without a machine name; the name panel opens and nothing in this class
        // resumes the bind afterwards.
        if (string.IsNullOrEmpty(Businesses.Instance.AdminMachNameCache))
        {
            BusinessUIManager.Instance.ShowAdminMachNameUI();
            return;
        }
        BusinessWebMgr.Instance.GetAccessToken(info.apiPrice.api.intfName, Businesses.Instance.AdminMachNameCache,
            Businesses.Instance.BusinessCoidCache, info.id, OnGetAccessToken);
    }

    private void OnGetAccessToken(string ret, string error)
    {
        if (!string.IsNullOrEmpty(error))
        {
            BusinessUIManager.Instance.ShowNetwrokErrorUI();
            return;
        }
        ResultBase result = JsonUtility.FromJson<ResultBase>(ret);
        // Only ret 0 counts as bound; any other value shows retMsg and leaves the list as it was.
        if (result.ret == 0)
        {
            MessageBoxUI.Create("绑定成功");
            // The bound account's status changes, so the list is fetched again.
            SearchApiAccount();
        }
        else
        {
            MessageBoxUI.Create("绑定失败：" + result.retMsg);
        }
    }
}
