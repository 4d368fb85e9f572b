/*
 * Keeps one shared, scene-persistent store of merchant session data: login results, cached server
 * search results and settings saved in PlayerPrefs, plus a device id built when the object wakes.
 * UI code writes server replies into the public mSearch* fields, and the query methods here read
 * them back: they filter price and account lists, sum usage counts, check registered customers and
 * test licenses and trial codes. License checks read network time from AppMain, not the local
 * clock. Each query guards against a missing or empty result, so it can run before any search has
 * returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using ZXing;

/// <summary>
/// 商家
/// </summary>
public class Businesses : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; other classes and this class's own methods reach the shared data through it.
    /// </summary>
    public static Businesses Instance;
    [HideInInspector]
    public bool m_isAdmin = false;//是否是管理员登录
    [HideInInspector]
    public bool m_isVerifyEmploy;//是否是核销员
    public string UniqueIdentify; //设备唯一身份id

    [HideInInspector]
    public ResultLoginUser mCurrentLogin;
    [HideInInspector]
    public ResultLoginUser mCustomerLogin;
    [HideInInspector]
    public ResultSearchUser mSearchUsers;
    [HideInInspector]
    public ResultSearchApi mSearchApi;
    [HideInInspector]
    public ResultSearchTryCode mSearchTryCode;
    [HideInInspector]
    public ResultSearchApiPrice mSearchApiPrice;
    [HideInInspector]
    public ResultSearchColicense mSearchColicense;
    [HideInInspector]
    public ResultSearchApiAccount mSearchApiAccount;
    [HideInInspector]
    public ResultSearchCustomer mSearchCustomer;
    [HideInInspector]
    public ResultSearchCompany mSearchCompany;

    /// <summary>
    /// Maps a key string to a list of strings; nothing in this class reads or fills it.
    /// </summary>
    public Dictionary<string, List<string> > mPackageTypeMap = new Dictionary<string, List<string>>();
    /// <summary>
    /// Holds only unexpired licenses for this device and account, keyed by package code.
    /// SearchValidColicense rebuilds it and HasBindMachine reads it.
    /// </summary>
    public Dictionary<string, ColicenseInfo> mValidColicenseMap = new Dictionary<string, ColicenseInfo>();

    [HideInInspector]
    public Texture2D mBussinessLogo;

    /// <summary>
    /// Held only in memory, unlike the PlayerPrefs-backed properties below, so it is lost when the
    /// app exits.
    /// </summary>
    private string m_tryCode;

    #region 数据本地缓存
    private const string AppIdCacheKey = "AppIdCache";
    private const string AppSecretCacheKey = "AppSecretCache";
    private const string AdminCacheKey = "AdminAccountCache";
    private const string LastLoginTimeCacheKey = "LastLoginTimeCache";
    private const string EmployeeAccountCacheKey = "EmployeeAccountCache";
    private const string LoginTokenCacheKey = "LoginTokenCache";
    private const string UserPhoneCacheKey = "UserPhoneCache";
    private const string CustomerTokenCacheKey = "CustomerTokenCache";
    private const string BusinessCoidCacheKey = "BusinessesCoidCache";
    private const string AdminMachNameCacheKey = "AdminMachNameCache";

    private void Awake() 
    {
        // Instance is assigned before the device id is built, so anything reached during that step
        // already sees this object.
        Instance = this;
        // Keeps the object alive across scene loads, so cached login and search results outlive
        // the scene that fetched them.
        DontDestroyOnLoad(this);
        UniqueIdentify = GetUniqueIdentify();
    }

    private string GetUniqueIdentify()
    {
        // Windows editor and player builds use a network adapter address, Android uses a generated
        // id kept in a file, and every other platform also uses the adapter address.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            return GetMacAddress();

        if (Application.platform == RuntimePlatform.Android)
            return GetUniqueId();

        return GetMacAddress();
    }

    private string GetMacAddress()
    {
        var macAddr = "";

        // The loop stops at the first adapter that is either described as "en0" or has a non-empty
        // address, so an earlier adapter with an address wins over a later "en0". With no match,
        // the result stays empty.
        foreach (var adapter in NetworkInterface.GetAllNetworkInterfaces())
        {
            if (adapter.Description == "en0")
            {
                macAddr = adapter.GetPhysicalAddress().ToString();
                break;
            }
            else
            {
                macAddr = adapter.GetPhysicalAddress().ToString();
                if (macAddr != "")
                    break;
            }
        }

        Debug.Log(macAddr);
        return macAddr;
    }

    private string GetUniqueId()
    {
		// The id file sits in a fixed folder on shared storage, so it survives reinstalls of the
		// app that only clear app data. The folder is created on first use.
		string path = "/storage/emulated/0/Config";
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		var saveFilePath = Path.Combine(path, "uniqueId.txt");
		if (!File.Exists(saveFilePath))
		{
			// On first run the id is the device model plus "_" plus AppMain's network time at that
			// moment. Writing it to the file makes every later launch read back the same value.
			var time = MonoSingleton<AppMain>.Instance.mNetworkTime;
			var uniqueId = SystemInfo.deviceModel + "_" + time;
			File.WriteAllText(saveFilePath, uniqueId);
			Debug.Log(uniqueId);
			return uniqueId;
		}
		else
		{
			var uniqueId = File.ReadAllText(saveFilePath);
			Debug.Log(uniqueId);
			return uniqueId;
		}
	}
    #endregion

    /// <summary>
    /// This and the string and int properties below read and write PlayerPrefs directly. Values
    /// persist between sessions, and an unset key returns the PlayerPrefs default.
    /// </summary>
    public string AppID
    {
        get 
        {
            return PlayerPrefs.GetString(AppIdCacheKey);
        }
        set 
        {
            PlayerPrefs.SetString(AppIdCacheKey, value);
        }
    }

    public string AppSecret 
    {
        get 
        {
            return PlayerPrefs.GetString(AppSecretCacheKey);
        }
        set 
        {
            PlayerPrefs.SetString(AppSecretCacheKey, value);
        }
    }

    public string TryCode 
    {
        get 
        {
            return m_tryCode;
        }
        set 
        {
            m_tryCode = value;
        }
    }

    public string BusinessAccountCache
    {
        get
        {
            return PlayerPrefs.GetString(AdminCacheKey);
        }
        set
        {
            PlayerPrefs.SetString(AdminCacheKey, value);
        }
    }

    public string LoginTokenCache
    {
        get 
        {
            return PlayerPrefs.GetString(LoginTokenCacheKey);
        }
        set 
        {
            PlayerPrefs.SetString(LoginTokenCacheKey, value);
        }
    }

    public string CustomerAccountCache
    {
        get
        {
            return PlayerPrefs.GetString(UserPhoneCacheKey);
        }
        set 
        {
            PlayerPrefs.SetString(UserPhoneCacheKey, value);
        }
    }

    public string CustomerTokenCache 
    {
        get 
        {
            return PlayerPrefs.GetString(CustomerTokenCacheKey);
        }
        set 
        {
            PlayerPrefs.SetString(CustomerTokenCacheKey, value);
        }
    }

    public string LastLoginTimeCache
    {
        get
        {
            return PlayerPrefs.GetString(LastLoginTimeCacheKey);
        }
        set
        {
            PlayerPrefs.SetString(LastLoginTimeCacheKey, value);
        }
    }

    public string EmployeeAccountCache
    {
        get
        {
            return PlayerPrefs.GetString(EmployeeAccountCacheKey);
        }
        set
        {
            PlayerPrefs.SetString(EmployeeAccountCacheKey, value);
        }
    }

    public int BusinessCoidCache 
    {
        get 
        {
            return PlayerPrefs.GetInt(BusinessCoidCacheKey);
        }
        set 
        {
            PlayerPrefs.SetInt(BusinessCoidCacheKey, value);
        }
    }

    public string AdminMachNameCache
    {
        get
        {
            return PlayerPrefs.GetString(AdminMachNameCacheKey);
        }
        set
        {
            PlayerPrefs.SetString(AdminMachNameCacheKey, value);
        }
    }

    #region 绑用价格与使用状态校验
    /// <summary>
    /// Sums callCnt and restCnt over every account entry whose apiId matches and returns true only
    /// when the rest total exceeds the call total. Example: rest 10 and 5 with calls 3 and 4 gives
    /// 15 − 7 = 8, so true. With no matching entries, 0 &gt; 0 is false.
    /// </summary>
    public bool IsValidToBind(int id)
    {
        int totalCall = 0;
        int totalRest = 0;
        if (Businesses.Instance.mSearchApiAccount != null && Businesses.Instance.mSearchApiAccount.info.list.Count > 0)
        {
            for (int i = 0; i < Businesses.Instance.mSearchApiAccount.info.list.Count; i++)
            {
                ApiAccountInfo info = Businesses.Instance.mSearchApiAccount.info.list[i];
                if (info.apiId == id)
                {
                    totalCall += info.callCnt;
                    totalRest += info.restCnt;
                }
            }
        }
        return (totalRest - totalCall) > 0;
    }
    #endregion


    public bool HasBindApi(EditPanelType type)
    {
        return true;
    }

    /// <summary>
    /// Only the first trial code entry is checked, and only type 2 can pass. It is valid while the
    /// whole days elapsed since bindTm are at most validDays. Example: with validDays 30, 30 days 5
    /// hours elapsed gives Days = 30, so true, and 31 days gives false. An unparsable bindTm makes
    /// Convert.ToDateTime throw.
    /// </summary>
    public bool IsTryCodeValid()
    {
        if (mSearchTryCode != null && mSearchTryCode.info.list.Count > 0)
        {
            ResultSearchTryCode.SearchTryCodeInfo info = mSearchTryCode.info.list[0];
            if (info.type == 2)
            {
                if (string.IsNullOrEmpty(info.bindTm))
                    return false;

                var bindTime = Convert.ToDateTime(info.bindTm);
                var nowTime = MonoSingleton<AppMain>.Instance.GetNetworkTime();
                TimeSpan leftTime = nowTime.Subtract(bindTime);
                return leftTime.Days <= info.validDays;
            }
        }

        return false;
    }

    #region 试用码与授权校验
    /// <summary>
    /// 获取试用码数量 或者 获取绑定商品是否到期
    /// </summary>
    /// <returns></returns>
    public bool HasBindMachine()
    {
        // The map is rebuilt only when empty, so a map that is already filled is reused without
        // rechecking expiry against the current time.
        if (mValidColicenseMap.Count == 0)
        {
            SearchValidColicense();
        }

        if (mValidColicenseMap.Count > 0)
            return true;

        // With no valid license, this falls back to the same first-entry, type-2 trial code rule
        // as IsTryCodeValid.
        if (mSearchTryCode != null && mSearchTryCode.info.list.Count > 0)
        {
            ResultSearchTryCode.SearchTryCodeInfo info = mSearchTryCode.info.list[0];
            if (info.type == 2)
            {
                if (string.IsNullOrEmpty(info.bindTm))
                    return false;

                var bindTime = Convert.ToDateTime(info.bindTm);
                var nowTime = MonoSingleton<AppMain>.Instance.GetNetworkTime();
                TimeSpan leftTime = nowTime.Subtract(bindTime);
                return leftTime.Days <= info.validDays;
            }
        }

        return false;
    }

    /// <summary>
    /// 搜索有效的授权码
    /// </summary>
    public void SearchValidColicense()
    {
        // Clearing first means licenses that have since expired or disappeared from the search
        // result drop out.
        mValidColicenseMap.Clear();
        if (Businesses.Instance.mSearchColicense != null && Businesses.Instance.mSearchColicense.info.list.Count > 0)
        {
            for (int i = 0; i < Businesses.Instance.mSearchColicense.info.list.Count; i++)
            {
                ColicenseInfo info = Businesses.Instance.mSearchColicense.info.list[i];
                // A license counts only when all three hold: its package code is one of the two
                // listed codes, its machKey equals this device id joined by "_" to the cached
                // business account, and its expiry lies in the future.
                if (info.pkgCode == "FaceLiftIng-101" || info.pkgCode == "FaceLiftIng-102")
                {
                    if (info.machKey == UniqueIdentify + "_" + BusinessAccountCache)
                    {
                        if (CompareTimeWithUtcNow(info.expireTm))
                        {
                            // The map is keyed by pkgCode, so a second matching license with the
                            // same code makes Dictionary.Add throw ArgumentException.
                            mValidColicenseMap.Add(info.pkgCode, info);
                        }
                    }
                }
            }
        }
    }

    private void RenewTips()
    {
        Dictionary <string, int> unValidMap = new Dictionary<string, int>();
        foreach (var kvp in mValidColicenseMap)
        {
            ColicenseInfo info = kvp.Value;
            int money = CompareDayWithUtcNow(info.expireTm);
            if (money >= 0 && money <= 5)
            {
                unValidMap.Add(kvp.Key, money);
            }
        }

        StringBuilder s = new StringBuilder();
        foreach (var kvp in unValidMap)
        {
            string tips = string.Format("你的{0}还有{1}天到期，请前往商城续费！", GetApiNameByPkgCode(kvp.Key), kvp.Value);
            s.AppendLine(tips);
        }

        if (unValidMap.Count > 0)
        {
            MessageBoxUI.Create(s.ToString(), () =>
            {
                Application.OpenURL("https://m.solvotra.com/pages/business/#/products/software");
            }, null, "续费");
        }
    }

    /// <summary>
    /// Matches the package code against each account's api intfName and returns that api's display
    /// name from the first match, or null when there is no match or no account data.
    /// </summary>
    public string GetApiNameByPkgCode(string pkgCode)
    {
        if (mSearchApiAccount != null && mSearchApiAccount.info.list.Count > 0)
        {
            for (int i = 0; i < mSearchApiAccount.info.list.Count; i++)
            {
                ApiAccountInfo info = mSearchApiAccount.info.list[i];
                if (info.apiPrice.api.intfName == pkgCode)
                {
                    return info.apiPrice.api.name;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// An empty or null time counts as not yet expired and returns true. Otherwise it returns true
    /// only when the time is strictly later than AppMain's network time, not the device clock.
    /// </summary>
    public bool CompareTimeWithUtcNow(string time)
    {
        if (string.IsNullOrEmpty(time))
            return true;

        var bindTime = Convert.ToDateTime(time);
        var nowTime = MonoSingleton<AppMain>.Instance.GetNetworkTime();
        return DateTime.Compare(bindTime, nowTime) > 0;
    }

    /// <summary>
    /// Returns the whole days from network time until the given time, with TimeSpan.Days truncating
    /// toward zero. Example: 2 days 20 hours ahead gives 2, and 10 hours in the past also gives 0,
    /// so only times a full day or more past come out negative.
    /// </summary>
    public int CompareDayWithUtcNow(string time)
    {
        var bindTime = Convert.ToDateTime(time);
        var nowTime = MonoSingleton<AppMain>.Instance.GetNetworkTime();
        TimeSpan leftTime = bindTime.Subtract(nowTime);
        return leftTime.Days;
    }
#endregion

#region 验证用户是否注册商家客户
    /// <summary>
    /// 验证是否是注册客户
    /// </summary>
    /// <param name="phoneNum"></param>
    /// <returns></returns>
    public bool IsRegisterCustomer(string phoneNum)
    {
        // The phone field is compared as a string with exact equality, so a number entered with
        // spaces or a prefix will not match.
        if (mSearchCustomer != null && mSearchCustomer.info.list.Count > 0)
        {
            for (int i = 0; i < mSearchCustomer.info.list.Count; i++)
            {
                var item = mSearchCustomer.info.list[i];
                if (item.phone.ToString() == phoneNum)
                {
                    return true;
                }
            }
        }

        return false;
    }
    #endregion

    #region 询单查询
    /// <summary>
    /// Linear scan of the cached price list that returns the first entry with this id, or null.
    /// </summary>
    public ApiPriceInfo GetApiPriceDataById(int apiPriceId)
    {
        if (mSearchApiPrice != null && mSearchApiPrice.info.list.Count > 0)
        {
            for (int i = 0; i < mSearchApiPrice.info.list.Count; i++)
            {
                ApiPriceInfo info = mSearchApiPrice.info.list[i];
                if (info.id == apiPriceId)
                {
                    return info;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// The caller's map is cleared only when price-account data exists. With no data it is left
    /// untouched and may keep stale entries. Entries are keyed by account id, so a repeated id
    /// makes Add throw.
    /// </summary>
    public void SearchApiAccount(int apiId, ref Dictionary<int, ApiAccountInfo> apiAccountMap)
    {
        if (mSearchApiAccount != null && mSearchApiAccount.info.list.Count > 0)
        {
            apiAccountMap.Clear();

            List<ApiAccountInfo> infoList = mSearchApiAccount.info.list;
            for (int i = 0; i < infoList.Count; ++i)
            {
                if (infoList[i].apiId == apiId)
                {
                    apiAccountMap.Add(infoList[i].id, infoList[i]);
                }
            }
        }
    }

    /// <summary>
    /// Returns the first cached account whose own id matches, or null.
    /// </summary>
    public ApiAccountInfo SearchApiAccountByApiAccId(int apiAccId)
    {
        if (mSearchApiAccount != null && mSearchApiAccount.info.list.Count > 0)
        {
            List<ApiAccountInfo> infoList = mSearchApiAccount.info.list;
            for (int i = 0; i < infoList.Count; ++i)
            {
                if (infoList[i].id == apiAccId)
                {
                    return infoList[i];
                }
            }
        }

        return null;
    }

    public void GetApiPriceData(int apiAccountId)
    {
        if (mSearchApiPrice != null && mSearchApiPrice.info.list.Count > 0)
        {
            List<ApiPriceInfo> infoList = mSearchApiPrice.info.list;
            for (int i = 0; i < infoList.Count; ++i)
            {
                if (infoList[i].id == apiAccountId)
                {
                    Debug.Log(infoList[i].id);
                }
            }
        }
    }

    /// <summary>
    /// Same filter by apiId as the list overload, but keyed by price id. The map is cleared only
    /// when cached prices exist, and a repeated price id makes Add throw.
    /// </summary>
    public void SearchApiPrice(int apiId, ref Dictionary<int, ApiPriceInfo> apiPriceMap)
    {
        if (mSearchApiPrice != null && mSearchApiPrice.info.list.Count > 0)
        {
            apiPriceMap.Clear();

            List<ApiPriceInfo> infoList = mSearchApiPrice.info.list;
            for (int i = 0; i < infoList.Count; ++i)
            {
                if (infoList[i].apiId == apiId)
                {
                    apiPriceMap.Add(infoList[i].id, infoList[i]);
                }
            }
        }
    }

    /// <summary>
    /// Keeps matching prices in server order. Like the map overload, it leaves the list unchanged
    /// when there is no cached price data.
    /// </summary>
    public void SearchApiPrice(int apiId, ref List<ApiPriceInfo> apiPriceList)
    {
        if (mSearchApiPrice != null && mSearchApiPrice.info.list.Count > 0)
        {
            apiPriceList.Clear();

            List<ApiPriceInfo> infoList = mSearchApiPrice.info.list;
            for (int i = 0; i < infoList.Count; ++i)
            {
                if (infoList[i].apiId == apiId)
                {
                    apiPriceList.Add(infoList[i]);
                }
            }
        }
    }

    /// <summary>
    /// Matches on the nested apiPrice.id rather than apiId, adding up restCnt across every account
    /// bought at that price. Returns 0 when nothing matches.
    /// </summary>
    public int GetApiRestCnt(int apiPriceId)
    {
        int total = 0;
        if (mSearchApiAccount != null && mSearchApiAccount.info.list.Count > 0)
        {
            List<ApiAccountInfo> infoList = mSearchApiAccount.info.list;
            for (int i = 0; i < infoList.Count; ++i)
            {
                if (infoList[i].apiPrice.id == apiPriceId)
                {
                    total += infoList[i].restCnt;
                }
            }
        }

        return total;
    }

    /// <summary>
    /// Mirrors GetApiRestCnt but sums callCnt for accounts whose nested price id matches.
    /// </summary>
    public int GetApiCallCnt(int apiPriceId)
    {
        int total = 0;
        if (mSearchApiAccount != null && mSearchApiAccount.info.list.Count > 0)
        {
            List<ApiAccountInfo> infoList = mSearchApiAccount.info.list;
            for (int i = 0; i < infoList.Count; ++i)
            {
                if (infoList[i].apiPrice.id == apiPriceId)
                {
                    total += infoList[i].callCnt;
                }
            }
        }

        return total;
    }
    #endregion
}
