/*
 * Sends the app's form requests to one backend and hands each outcome back through a callback.
 * Most public request methods first show the waiting mask. Each then builds a list of multipart
 * sections, or a WWWForm when a file is attached, from its arguments and from values cached on
 * Businesses.Instance. It then starts the Post or PostWWWForm coroutine on this component. Those
 * coroutines build the full URL from requestHead, a release or sandbox segment chosen by AppMain's
 * isRelease, and the relative path. They send the request, hide the mask and call OnPostCallback
 * with either the response text or the error. Passwords and the device code go through RSAEncrypt
 * before they are added.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Requests run as coroutines on this component, so deactivating or destroying its GameObject stops
/// pending requests, and their callbacks and EndWaiting never run.
/// </summary>
public class BusinessWebMgr : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if more than one instance exists, the one that woke last is the one kept here.
    /// </summary>
    public static BusinessWebMgr Instance;
    /// <summary>
    /// Overlay shown while a request is pending; it must be assigned, since StartWaiting and
    /// EndWaiting use it without a null check.
    /// </summary>
    public GameObject m_imageMask;

    /// <summary>
    /// Relative endpoint paths; Post and PostWWWForm put requestHead and the release or sandbox
    /// segment in front of each one.
    /// </summary>
    string req_getSMS = "msg/sendSms";
    string req_getChkCode = "msg/getChkCode";

    //商家登录
    string req_register = "usr/newBkUser";
    string req_getAppID = "usr/getAppId";
    /// <summary>
    /// Shared by AdminLoginByAppId and GetAccessToken, which differ only in the fields they send.
    /// </summary>
    string req_getAccessToken = "third/getAccessToken";

    /// <summary>
    /// UpdateUser and UpdateUserPhoto both post to this path.
    /// </summary>
    string req_updateusr = "usr/updateUsr";
    string req_updatePass = "usr/updatePass";
    string req_searchusr = "usr/searchUsr";
    string req_setusrdata = "usr/nuUserData";
    string req_getusrdata = "usr/searchUserData";
    /// <summary>
    /// Used by AdminLogin, UserLogin and LoginCustomer; the type field and the shape of ucode are
    /// what set those logins apart.
    /// </summary>
    string req_login = "usr/login";

    string req_searchApi = "third/searchApi";
    string req_searchApiPrice = "/third/searchApiPrice";
    string req_searchApiAccount = "third/searchApiAccount";
    string req_searchCoLicense = "third/searchCoLicense";

    /// <summary>
    /// AdminRegister also posts here, but without a token field.
    /// </summary>
    string req_registerCustomer = "third/register";
    string req_searchCustomer = "third/searchUcMap";

    string req_newCompany = "/com/newCompany";
    string req_searchCompany = "com/searchCompany";

    string req_newOrder = "order/newOrder";
    string req_searchOrder = "order/searchOrder";

    string req_genTryCode = "/third/genTryCode";
    string req_bindTryCode = "/third/bindTryCode";
    string req_searchTryCode = "/third/searchTryCode";

    string req_searchComming = "com/searchCommImg";
    string req_uploadComming = "com/uploadCommImg";
    string req_delComming = "com/delCommImg";
    string req_getAppQRCode = "usr/getAppQRCode";

    #region public param
    /// <summary>
    /// Base of every Post and PostWWWForm URL; DownloadTexture does not use it and needs a complete
    /// URL.
    /// </summary>
    static readonly string requestHead = "https://m.service-host.example/";
    /// <summary>
    /// Exactly one of these two segments follows requestHead: requestFac when AppMain's isRelease
    /// is true, requestSbox otherwise.
    /// </summary>
    static readonly string requestFac = "fac/";
    static readonly string requestSbox = "sbox/";
    public int RetryCount = 10;
    /// <summary>
    /// Sent as the templateId field by SendSMS and GetChkCode.
    /// </summary>
    string sms_account = "SMS_TEMPLATE_ID_PLACEHOLDER";
    /// <summary>
    /// Sent by SendSMS and GetChkCode. Methods with a parameter named token hide this field, so
    /// inside them only the argument is sent.
    /// </summary>
    string token = "APP_ID_PLACEHOLDER";
    /// <summary>
    /// RSA-encrypted and sent as the password by UserLogin and LoginCustomer, so both send the same
    /// password whatever account they log in.
    /// </summary>
    [HideInInspector]
    string userPass = "USER_PASSWORD_PLACEHOLDER";
    #endregion

    void Awake()
    {
        // Other scripts reach requests through this static, so they must not call it before this
        // Awake has run.
        Instance = this;
    }

    #region public method
    /// <summary>
    /// Called at the start of most request methods; the mask stays up until Post or PostWWWForm
    /// reaches EndWaiting.
    /// </summary>
    public void StartWaiting()
    {
        m_imageMask.SetActive(true);
    }

    /// <summary>
    /// The mask is one shared object with no request count, so when two requests overlap, the first
    /// to finish hides it while the other is still pending.
    /// </summary>
    public void EndWaiting()
    {
        m_imageMask.SetActive(false);
    }

    /// <summary>
    /// Returns a six-digit numeric string made from four cryptographically random bytes.
    /// </summary>
    public string RandomSMS()
    {
        byte[] randomBytes = new byte[4];
        using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
        {
            rng.GetBytes(randomBytes);
        }
        // The unsigned value modulo 899999 lies in 0..899998, so the result lies in 100000..999998
        // and always has six digits. For example, 1000000 % 899999 = 100001, giving "200001".
        return (100000 + BitConverter.ToUInt32(randomBytes, 0) % 899999).ToString();
    }

    /// <summary>
    /// Encrypts the UTF-8 bytes of content with the embedded public key using PKCS#1 v1.5 padding
    /// (the false argument) and returns Base64. The padding is random, so the same input gives a
    /// different string on each call. Input longer than the key allows makes Encrypt throw.
    /// </summary>
    public static string RSAEncrypt(string content)
    {
        //实例化RSACryptoServiceProvider,用RSA公钥加密
        RSACryptoServiceProvider provider = new RSACryptoServiceProvider();
        //载入公钥
        provider.FromXmlString(publicKeyXml);
        //加密并转换为Base64
        string result = Convert.ToBase64String(provider.Encrypt(Encoding.UTF8.GetBytes(content), false));
        return result;
    }
    //对数据进行公钥加密  
    //公钥
    static string publicKeyXml = "<RSAKeyValue><Modulus>4+j2XWuvfEs8zhRMdRJVnvm8snQF6CxpXy0fRu/Widaf02/6xzb4XtjCKvVMAboqRTtDONS0NB2/yUTQh7nFg9rWt4RCMpnPjbhMwhpdoDKRvzODyj0KFbV8xVHleO3dlqjzGqdgYVFK/NivzT7lZMx1he88Y0RS+Ji1zxouis0=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

    /// <summary>
    /// msgInfo is sent exactly as given, for example a code from RandomSMS; this method creates no
    /// code itself.
    /// </summary>
    public void SendSMS(string mobile, string msgInfo, OnPostCallback postCB, OnProgressCallback progressCB = null)
    {
        StartWaiting();
        //权限验证信息
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
        formData.Add(new MultipartFormDataSection("mobile", mobile));
        formData.Add(new MultipartFormDataSection("msgInfo", msgInfo));
        formData.Add(new MultipartFormDataSection("templateId", sms_account));
        formData.Add(new MultipartFormDataSection("token", token));
        StartCoroutine(Post(req_getSMS, formData, postCB, progressCB));
    }

    /// <summary>
    /// Sends the same template and app token as SendSMS, but no message text.
    /// </summary>
    public void GetChkCode(string mobile, OnPostCallback postCB, OnProgressCallback progressCB = null)
    {
        StartWaiting();
        //权限验证信息
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
        formData.Add(new MultipartFormDataSection("token", token));
        formData.Add(new MultipartFormDataSection("mobile", mobile));
        formData.Add(new MultipartFormDataSection("templateId", sms_account));
        StartCoroutine(Post(req_getChkCode, formData, postCB, progressCB));
    }

    /// <summary>
    /// The single account string fills ucode, nickName and phone, so all three fields carry the
    /// same value; no token is sent.
    /// </summary>
    public void AdminRegister(string account, OnPostCallback postCB, OnProgressCallback progressCB = null)
    {
        StartWaiting();

        //字段信息
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
        //登录工号
        formData.Add(new MultipartFormDataSection("ucode", account));
        //用户昵称
        formData.Add(new MultipartFormDataSection("nickName", account));
        //手机号
        formData.Add(new MultipartFormDataSection("phone", account));
        StartCoroutine(Post(req_registerCustomer, formData, postCB, progressCB));
    }

    /// <summary>
    /// coid is sent only when it is 0 or above, so pass -1 to leave it out. Unlike UserLogin, the
    /// pass field is a fixed literal sent without RSAEncrypt; chkCode and type come from the
    /// arguments.
    /// </summary>
    public void AdminLogin(string account, string chkCode, int coid, int type, OnPostCallback postCB, OnProgressCallback progressCB = null)
    {
        StartWaiting();
        //字段信息
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
        //登录工号
        formData.Add(new MultipartFormDataSection("ucode", account));
        //登录密码
        formData.Add(new MultipartFormDataSection("pass", "123"));
        //验证码
        formData.Add(new MultipartFormDataSection("chkCode", chkCode));
        //2：商家管理员账号登录
        formData.Add(new MultipartFormDataSection("type", type.ToString()));

        if (coid > -1)
        {
            //商户id
            formData.Add(new MultipartFormDataSection("coid", coid.ToString()));
        }

        StartCoroutine(Post(req_login, formData, postCB, progressCB));
    }

    /// <summary>
    /// Reads appId, appSecret and coid from Businesses.Instance, so those caches must be filled
    /// before the call; no device code or package fields are sent.
    /// </summary>
    public void AdminLoginByAppId(OnPostCallback postCB, OnProgressCallback progressCB = null)
    {
        StartWaiting();
        //字段信息
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
        //APPID
        formData.Add(new MultipartFormDataSection("appId", Businesses.Instance.AppID));
        //Secret
        formData.Add(new MultipartFormDataSection("appSecret", Businesses.Instance.AppSecret));
        //商户id
        formData.Add(new MultipartFormDataSection("coid", Businesses.Instance.BusinessCoidCache.ToString()));
        StartCoroutine(Post(req_getAccessToken, formData, postCB, progressCB));
    }


    /// <summary>
    /// token is optional: when it is null or empty, the field is left out. The parameter hides the
    /// class field of the same name.
    /// </summary>
    public void NewCompany(string account, string name, string token, OnPostCallback postCB, OnProgressCallback progressCB = null)
    {
        StartWaiting();
        //字段信息
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
        //联系方式
        formData.Add(new MultipartFormDataSection("tel", account));
        //商家名称
        formData.Add(new MultipartFormDataSection("name", name));
        //权限验证信息
        if (!string.IsNullOrEmpty(token))
        {
            formData.Add(new MultipartFormDataSection("token", token));
        }
        StartCoroutine(Post(req_newCompany, formData, postCB, progressCB));
    }

    /// <summary>
    /// The coid argument is sent as its own field and is not checked against the BusinessCoidCache
    /// used inside ucode. type is fixed at 2 and the password is the shared userPass.
    /// </summary>
    public void UserLogin(string account, int coid, OnPostCallback postCB, OnProgressCallback progressCB = null)
    {
        StartWaiting();
        // Account strings take the form account@BusinessAccountCache_BusinessCoidCache; for
        // example, "1001" with cache values "shop" and 7 gives "1001@shop_7". AddUser builds the
        // same form.
        string path = account + "@" + Businesses.Instance.BusinessAccountCache + "_" + Businesses.Instance.BusinessCoidCache;
        //权限验证信息
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
        //登录工号
        formData.Add(new MultipartFormDataSection("ucode", path));
        //密码
        formData.Add(new MultipartFormDataSection("pass", RSAEncrypt(userPass)));
        //2：商家管理员账号登录
        formData.Add(new MultipartFormDataSection("type", "2"));
        formData.Add(new MultipartFormDataSection("coid", coid.ToString()));
        StartCoroutine(Post(req_login, formData, postCB, progressCB));

    }

    /// <summary>
    /// token and account are each left out when null or empty; myCo=1 and type=2 are always sent.
    /// </summary>
    public void SearchCompany(string token, string account, OnPostCallback postCB, OnProgressCallback progressCB = null)
    {
        StartWaiting();
        //字段信息
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
        //权限验证信息
        if (!string.IsNullOrEmpty(token))
        {
            formData.Add(new MultipartFormDataSection("token", token));
        }
        //登陆工号
        if (!string.IsNullOrEmpty(account))
        {
            formData.Add(new MultipartFormDataSection("ucode", account));
        }
        //只查自己的商户
        formData.Add(new MultipartFormDataSection("myCo", "1"));
        //返回运营商信息
        formData.Add(new MultipartFormDataSection("type", "2"));
        StartCoroutine(Post(req_searchCompany, formData, postCB, progressCB));
    }



    public void GetAppID(string token, OnPostCallback postCB, OnProgressCallback progressCB = null)
    {
        StartWaiting();
        //权限验证信息
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
        formData.Add(new MultipartFormDataSection("token", token));
        StartCoroutine(Post(req_getAppID, formData, postCB, progressCB));
    }

    /// <summary>
    /// Asks for a page size of 100 and sends no page number, so only one page is requested.
    /// </summary>
    public void SearchCoLicense(string token, int coid, OnPostCallback postCB, OnProgressCallback progressCB = null)
    {
        StartWaiting();
        //权限验证信息
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
        formData.Add(new MultipartFormDataSection("token", token));
        formData.Add(new MultipartFormDataSection("coid", coid.ToString()));
        formData.Add(new MultipartFormDataSection("pageSize", "100"));
        StartCoroutine(Post(req_searchCoLicense, formData, postCB, progressCB));
    }

    /// <summary>
    /// JsonUtility turns this into the ustr field; the public field names become the JSON keys, so
    /// renaming one changes what the request carries.
    /// </summary>
    [Serializable]
    public class register_user
    {
        public string ucode;
        public string name;
        public string phone;
        public int type;
        public int isEmp;
        public int roleid;
        public int isValid;
    }
    /// <summary>
    /// Builds ucode the same way UserLogin does, so a user added here logs in with the same account
    /// string. type 2, isEmp 1 and roleid 0 are fixed, and the token comes from LoginTokenCache
    /// rather than from an argument.
    /// </summary>
    public void AddUser(string account, string phone, string name, int isValid, OnPostCallback postCB, OnProgressCallback progressCB = null)
    {
        StartWaiting();
        //账号信息
        register_user user = new register_user()
        {
            ucode = account + "@" + Businesses.Instance.BusinessAccountCache + "_" + Businesses.Instance.BusinessCoidCache,
            name = name,
            phone = phone,
            type = 2,
            isEmp = 1,
            roleid = 0,
            isValid = isValid
        };
        //字段信息
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
        formData.Add(new MultipartFormDataSection("needTk", "1"));
        //权限验证信息
        formData.Add(new MultipartFormDataSection("token", Businesses.Instance.LoginTokenCache));
        //用户信息
        formData.Add(new MultipartFormDataSection("ustr", JsonUtility.ToJson(user)));
        StartCoroutine(Post(req_register, formData, postCB, progressCB));
    }

    /// <summary>
    /// Both passwords go through RSAEncrypt, so each must fit within the key's size limit.
    /// </summary>
    public void UpdateUserPass(string token, string oldPass, string pass, OnPostCallback postCB, OnProgressCallback progressCB = null)
    {
        StartWaiting();
        //权限验证信息
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
        //权限验证信息
        formData.Add(new MultipartFormDataSection("token", token));
        //旧密码
        formData.Add(new MultipartFormDataSection("oldPass", RSAEncrypt(oldPass)));
        //新密码
        formData.Add(new MultipartFormDataSection("pass", RSAEncrypt(pass)));
        StartCoroutine(Post(req_updatePass, formData, postCB, progressCB));
    }

    /// <summary>
    /// token, uid, isValid and sex are always sent. name, pass, phoneNum and param1 are left out
    /// when null or empty, so an empty string can never be sent for them. pass is RSA-encrypted
    /// first.
    /// </summary>
    public void UpdateUser(string token,int id, string name, int isValid, string pass, int sex, string phoneNum,string param1, OnPostCallback postCB, OnProgressCallback progressCB = null)
    {
        StartWaiting();
        //字段信息
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
        //权限验证信息
        formData.Add(new MultipartFormDataSection("token", token));
        //用户信息
        formData.Add(new MultipartFormDataSection("uid", id.ToString()));
        //用户昵称
        if (!string.IsNullOrEmpty(name))
        {
            formData.Add(new MultipartFormDataSection("name", name));
        }
       //启用标记
       formData.Add(new MultipartFormDataSection("isValid", isValid.ToString()));
        //性别
        formData.Add(new MultipartFormDataSection("sex", sex.ToString()));
        //登录密码
        if (!string.IsNullOrEmpty(pass))
        {
            formData.Add(new MultipartFormDataSection("pass", RSAEncrypt(pass)));
        }
        //手机号
        if (!string.IsNullOrEmpty(phoneNum))
        {
            formData.Add(new MultipartFormDataSection("phone", phoneNum));
        }
        if (!string.IsNullOrEmpty(param1))
        {
            formData.Add(new MultipartFormDataSection("param1", param1));
        }
        StartCoroutine(Post(req_updateusr, formData, postCB, progressCB));
    }

    /// <summary>
    /// This method does not call StartWaiting, yet PostWWWForm hides the mask when it ends. It reads
    /// the token and uid from mCurrentLogin, which must already be set.
    /// </summary>
    public void UpdateUserPhoto(byte[] bytes, OnPostCallback postCB, OnProgressCallback progressCB = null)
    {
        // Uses a WWWForm instead of multipart sections because a binary file is attached, and
        // PostWWWForm does the send. The bytes go exactly as given, under the file name test with
        // type image/jpg, so the caller must supply encoded image data.
        WWWForm form = new WWWForm();
        form.AddField("token", Businesses.Instance.mCurrentLogin.info.token);
        form.AddField("uid", Businesses.Instance.mCurrentLogin.info.uinfo.id);
        form.AddBinaryData("fileUpload", bytes, "test", "image/jpg");

        StartCoroutine(PostWWWForm(req_updateusr, form, postCB, progressCB));
    }

    /// <summary>
    /// page becomes which_page, with the page size fixed at 100. Sorting uses createTm, invalid
    /// users are requested too, and phone filters only when it is non-empty. The token comes from
    /// LoginTokenCache.
    /// </summary>
    public void SearchUser(int page, string phone, OnPostCallback postCB, OnProgressCallback progressCB = null)
    {
        StartWaiting();
        //字段信息
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
        //权限验证信息
        formData.Add(new MultipartFormDataSection("token", Businesses.Instance.LoginTokenCache));
        //排序方式
        formData.Add(new MultipartFormDataSection("orderDescCol", "createTm"));
        //搜索所有工号
        formData.Add(new MultipartFormDataSection("isEmp", "1"));
        //获取无效用户
        formData.Add(new MultipartFormDataSection("getInvalid", "1"));
        //搜索指定手机号
        if (!string.IsNullOrEmpty(phone))
        {
            formData.Add(new MultipartFormDataSection("phone", phone));
        }
        //最大显示个数
        formData.Add(new MultipartFormDataSection("pageSize", "100"));
        //指定显示页数据
        formData.Add(new MultipartFormDataSection("which_page", page.ToString()));
        StartCoroutine(Post(req_searchusr, formData, postCB, progressCB));
    }

    /// <summary>
    /// type is sent as given; the seo filter is a fixed value and not an argument.
    /// </summary>
    public void SearchApi(int type, OnPostCallback postCB, OnProgressCallback progressCB = null)
	{
        StartWaiting();
        //字段信息
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>(); 
        //权限验证信息
        formData.Add(new MultipartFormDataSection("token", Businesses.Instance.LoginTokenCache));
        //0:表示只拿正常的；1正常；2维护中；3即将出；9隐藏
        formData.Add(new MultipartFormDataSection("type", type.ToString()));
        //最大显示个数
        formData.Add(new MultipartFormDataSection("pageSize", "100"));
        //查询面具 概率 (可留空，返回全部，留空填‘FaceLiftIng’
        formData.Add(new MultipartFormDataSection("seo", "FaceLiftIng-"));
        StartCoroutine(Post(req_searchApi, formData, postCB, progressCB));
    }

    /// <summary>
    /// id is left out when null or empty; the page size is fixed at 100.
    /// </summary>
    public void SearchApiPrice(string token, string id, OnPostCallback postCB, OnProgressCallback progressCB = null)
    {
        StartWaiting();
        //字段信息
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
        //权限验证信息
        formData.Add(new MultipartFormDataSection("token", token));
        //最大显示个数
        formData.Add(new MultipartFormDataSection("pageSize", "100"));
        if (!string.IsNullOrEmpty(id))
        {
            formData.Add(new MultipartFormDataSection("id", id));
        }
        StartCoroutine(Post(req_searchApiPrice, formData, postCB, progressCB));
    }

    /// <summary>
    /// apiId is sent only when above 0, unlike the -1 checks elsewhere, so 0 also means no apiId
    /// filter.
    /// </summary>
    public void SearchApiAccount(string token, int coid, int apiId, OnPostCallback postCB, OnProgressCallback progressCB = null)
    {
        StartWaiting();
        //字段信息
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
        //权限验证信息
        formData.Add(new MultipartFormDataSection("token", token));
        //商户id
        formData.Add(new MultipartFormDataSection("coid", coid.ToString()));
        //面具id
        if (apiId > 0)
        {
            formData.Add(new MultipartFormDataSection("apiId", apiId.ToString()));
        }
        //最大显示个数
        formData.Add(new MultipartFormDataSection("pageSize", "100"));
        StartCoroutine(Post(req_searchApiAccount, formData, postCB, progressCB));
    }

    /// <summary>
    /// Needs AppID, AppSecret, UniqueIdentify and BusinessAccountCache set on Businesses.Instance.
    /// machCode is RSAEncrypt of UniqueIdentify + "_" + BusinessAccountCache; for example, "dev1"
    /// and "shop" encrypt "dev1_shop".
    /// </summary>
    public void GetAccessToken(string pkgCode, string machName, int coid, int apiAccId, OnPostCallback postCB, OnProgressCallback progressCB = null)
    {
        StartWaiting();
        //字段信息
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
        //APPID
        formData.Add(new MultipartFormDataSection("appId", Businesses.Instance.AppID));
        //Secret
        formData.Add(new MultipartFormDataSection("appSecret", Businesses.Instance.AppSecret));
        //DeviceID+账号
        formData.Add(new MultipartFormDataSection("machCode", RSAEncrypt(Businesses.Instance.UniqueIdentify + "_" + Businesses.Instance.BusinessAccountCache)));
        formData.Add(new MultipartFormDataSection("pkgCode", pkgCode));
        //设备型号
        formData.Add(new MultipartFormDataSection("machName", machName));
        //商户id
        formData.Add(new MultipartFormDataSection("coid", coid.ToString()));
        //面具账号
        formData.Add(new MultipartFormDataSection("apiAccId", apiAccId.ToString()));
        StartCoroutine(Post(req_getAccessToken, formData, postCB, progressCB));
    }

    /// <summary>
    /// ucode is account@BusinessAccountCache with no coid suffix, the same form LoginCustomer logs
    /// in with. nickName is left out when null or empty, while phoneNum is always sent.
    /// </summary>
    public void RegisterCustomer(string account, string nickName, string phoneNum, OnPostCallback postCB, OnProgressCallback progressCB = null)
    {
        StartWaiting();
        //字段信息
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
        //权限验证信息
        formData.Add(new MultipartFormDataSection("token", Businesses.Instance.LoginTokenCache));
        //手机账号
        formData.Add(new MultipartFormDataSection("ucode", account + "@" + Businesses.Instance.BusinessAccountCache));
        //用户昵称
        if (!string.IsNullOrEmpty(nickName))
        {
            formData.Add(new MultipartFormDataSection("nickName", nickName));
        }
        //手机号
        formData.Add(new MultipartFormDataSection("phone", phoneNum));
        StartCoroutine(Post(req_registerCustomer, formData, postCB, progressCB));
    }

    /// <summary>
    /// Builds ucode like RegisterCustomer and logs in as type 3 with the shared userPass; no coid
    /// is sent.
    /// </summary>
    public void LoginCustomer(string account, OnPostCallback postCB, OnProgressCallback progressCB = null)
    {
        StartWaiting();
        string path = account + "@" + Businesses.Instance.BusinessAccountCache;
        //权限验证信息
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
        //登录工号
        formData.Add(new MultipartFormDataSection("ucode", path));
        //密码
        formData.Add(new MultipartFormDataSection("pass", RSAEncrypt(userPass)));
        //账号类型
        formData.Add(new MultipartFormDataSection("type", "3"));
        StartCoroutine(Post(req_login, formData, postCB, progressCB));
    }


    /// <summary>
    /// id is left out only when it is exactly -1, while coid is left out for any negative value.
    /// type is sent as the integer value of the EDataType. which_page is fixed at 1 with a page
    /// size of 100, so only the first page is requested.
    /// </summary>
    public void GetCustomerData(string token, int id,int uid, EDataType type, int coid, bool getDetail, OnPostCallback postCB, OnProgressCallback progressCB = null)
    {
        StartWaiting();
        //字段信息
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
        //权限验证信息
        formData.Add(new MultipartFormDataSection("token", token));
        if (id != -1)
        {
            formData.Add(new MultipartFormDataSection("id", id.ToString()));
        }
        //工号账号
        formData.Add(new MultipartFormDataSection("uid", uid.ToString()));
        if (coid >-1)
        {
            //商户账号
            formData.Add(new MultipartFormDataSection("coid", coid.ToString()));
        }
        //账号类型
        formData.Add(new MultipartFormDataSection("type", ((int)type).ToString()));
        //是否获取详情信息
        if (getDetail)
        {
            formData.Add(new MultipartFormDataSection("getDetail", "1"));
        }
        //指定显示数据
        formData.Add(new MultipartFormDataSection("which_page", "1"));
        //最大显示个数
        formData.Add(new MultipartFormDataSection("pageSize", "100"));
        StartCoroutine(Post(req_getusrdata, formData, postCB, progressCB));
    }

    /// <summary>
    /// Always asks for type 3. name and phone are left out when null or empty, and pid and page are
    /// left out when negative. pageSize is always sent, so the caller must pass a usable size.
    /// </summary>
    public void SearchCustomer(string token, string name, string phone,int pid, int page,int pageSize, bool noDetail, OnPostCallback postCB, OnProgressCallback progressCB = null)
    {
        StartWaiting();
        //字段信息
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
        //权限验证信息
        formData.Add(new MultipartFormDataSection("token", token));
        //账户类型
        formData.Add(new MultipartFormDataSection("type", "3"));
        //搜索指定名称账户
        if (!string.IsNullOrEmpty(name))
        {
            formData.Add(new MultipartFormDataSection("name", name));
        }
        //搜索指定手机号账户
        if (!string.IsNullOrEmpty(phone))
        {
            formData.Add(new MultipartFormDataSection("phone", phone));
        }
        //搜索指定父节点的下级成员账户
        if (pid>-1)
        {
            formData.Add(new MultipartFormDataSection("pid", pid.ToString()));
        }
        //不获取详情
        if (noDetail)
        {
            formData.Add(new MultipartFormDataSection("noDetail", "1"));
        }
        //指定显示数据
        if (page > -1)
        {
            formData.Add(new MultipartFormDataSection("which_page", page.ToString()));
        }
        //最大显示个数
        formData.Add(new MultipartFormDataSection("pageSize", pageSize.ToString()));
        StartCoroutine(Post(req_searchCustomer, formData, postCB, progressCB));
    }

    /// <summary>
    /// w and h are fixed at 250 and cnt is always sent. Other fields depend on type and payType, as
    /// the branches below show.
    /// </summary>
    public void NewOrder(string token, int type,int rid,int cnt,  int payType, string jsonInfo, OnPostCallback postCB, OnProgressCallback progressCB = null)
    {
        StartWaiting();
        //字段信息
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
        //权限验证信息
        formData.Add(new MultipartFormDataSection("token", token));
        //订单类型[1 会费订单 2 帐面公告订单 3积分兑换 4加币兑换 5 退款订单]
        formData.Add(new MultipartFormDataSection("type", type.ToString()));
        // rid is sent only for type 1 and ignored for every other type.
        if (type == 1)
        {
            formData.Add(new MultipartFormDataSection("rid", rid.ToString()));
        }
        //指定宽度
        formData.Add(new MultipartFormDataSection("w", "250"));
        //指定高度
        formData.Add(new MultipartFormDataSection("h", "250"));
        //指定数量
        formData.Add(new MultipartFormDataSection("cnt", cnt.ToString()));
        //支付方式 1 微信  2 支付宝
        if (payType == 1)
        {
            // payType 1 and 2 each send a page value that also depends on isRelease, and 2 also
            // sends alipay=1. Any other payType sends neither field.
            formData.Add(new MultipartFormDataSection("page", MonoSingleton<AppMain>.Instance.isRelease ? "weixin" : "testWeixin"));
        }
        else if (payType == 2)
        {
            //支付方式 1 微信  2 支付宝
            formData.Add(new MultipartFormDataSection("alipay", "1"));
            //支付宝支付
            formData.Add(new MultipartFormDataSection("page", MonoSingleton<AppMain>.Instance.isRelease ? "aliPay" : "testAliPay"));
        }
        // jsonInfo is sent only for type 4 and ignored otherwise.
        if (type == 4)
        {
			//01表示客户管理页面加币兑换面具，02表示批量加币兑换面具
            formData.Add(new MultipartFormDataSection("jsonInfo", jsonInfo));
        }
        StartCoroutine(Post(req_newOrder, formData, postCB, progressCB));
    }

    /// <summary>
    /// This method does not call StartWaiting, but Post still hides the mask when the call
    /// ends.
    /// </summary>
    public void SearchOrder(string token, int coid, int orderId, OnPostCallback postCB, OnProgressCallback progressCB = null)
    {
        //字段信息
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
        //权限验证信息
        formData.Add(new MultipartFormDataSection("token", token));
        //订单类型[1 充值订单 2 积分订单[已弃用] 3 修改积分已缓存 ]
        formData.Add(new MultipartFormDataSection("type", "1"));
        formData.Add(new MultipartFormDataSection("orderDescCol", "opTm"));
        // The company id goes out as orderCoid here, not as coid as in the other requests.
        formData.Add(new MultipartFormDataSection("orderCoid", coid.ToString()));
        //订单id
        formData.Add(new MultipartFormDataSection("id", orderId.ToString()));
        StartCoroutine(Post(req_searchOrder, formData, postCB, progressCB));
    }

    /// <summary>
    /// type is sent as codeType and phone as smsPhone, with no checks on either value.
    /// </summary>
    public void GenTryCode(string token,int type,string phone, OnPostCallback postCB, OnProgressCallback progressCB = null)
    {
        StartWaiting();
        //字段信息
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
        //权限验证信息
        formData.Add(new MultipartFormDataSection("token", token));
        //试用码类型
        formData.Add(new MultipartFormDataSection("codeType", type.ToString()));
        //服务号码
        formData.Add(new MultipartFormDataSection("smsPhone", phone));
        StartCoroutine(Post(req_genTryCode, formData, postCB, progressCB));
    }

    /// <summary>
    /// The code is sent exactly as typed, with no trimming or checks.
    /// </summary>
    public void BindTryCode(string token, string code, OnPostCallback postCB, OnProgressCallback progressCB = null)
    {
        StartWaiting();
        //字段信息
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
        //权限验证信息
        formData.Add(new MultipartFormDataSection("token", token));
        //试用码
        formData.Add(new MultipartFormDataSection("code", code));
        StartCoroutine(Post(req_bindTryCode, formData, postCB, progressCB));
    }

    public void SearchTryCode(string token, OnPostCallback postCB, OnProgressCallback progressCB = null)
    {
        StartWaiting();
        //字段信息
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
        //权限验证信息
        formData.Add(new MultipartFormDataSection("token", token));
        StartCoroutine(Post(req_searchTryCode, formData, postCB, progressCB));
    }

    /// <summary>
    /// The page size is fixed at 100 and no page number is sent.
    /// </summary>
    public void SearchCommingImage(string token, int uid, int type, OnPostCallback postCB, OnProgressCallback progressCB = null)
    {
        StartWaiting();
        //字段信息
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
        //权限验证信息
        formData.Add(new MultipartFormDataSection("token", token));
        //用户id
        formData.Add(new MultipartFormDataSection("uid", uid.ToString()));
        //图片类型
        formData.Add(new MultipartFormDataSection("type", type.ToString()));
        //最大显示个数
        formData.Add(new MultipartFormDataSection("pageSize", "100"));
        StartCoroutine(Post(req_searchComming, formData, postCB, progressCB));
    }

    /// <summary>
    /// seqno is sent only when above -1. The texture goes up as JPEG.
    /// </summary>
    public void UpCommingImage(string token, int type, int uid, int seqno, Texture2D tex, OnPostCallback postCB, OnProgressCallback progressCB = null)
    {
        StartWaiting();
        // A WWWForm is used so that the JPEG can be attached; PostWWWForm sends it.
        WWWForm form = new WWWForm();
        form.AddField("token", token);
        form.AddField("type", type);
        form.AddField("uid", uid);
        if (seqno > -1)
        {
            form.AddField("seqno", seqno);
        }
        // EncodeToJPG needs a readable texture and uses its default quality; the file goes up as
        // comming.jpg.
        form.AddBinaryData("fileUpload", tex.EncodeToJPG(), "comming.jpg", "image/jpg");
        StartCoroutine(PostWWWForm(req_uploadComming, form, postCB, progressCB));
    }

    /// <summary>
    /// id is the record id of the image to delete.
    /// </summary>
    public void DelComming(string token, int id, OnPostCallback postCB, OnProgressCallback progressCB = null)
    {
        StartWaiting();
        //字段信息
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
        //权限验证信息
        formData.Add(new MultipartFormDataSection("token", token));
        //图片记录id
        formData.Add(new MultipartFormDataSection("id", id.ToString()));
        StartCoroutine(Post(req_delComming, formData, postCB, progressCB));
    }

    /// <summary>
    /// Sends the caller's account string as ucode without adding any suffix.
    /// </summary>
    public void GetAppQRCode(string token, string account, OnPostCallback postCB, OnProgressCallback progressCB = null)
    {
        StartWaiting();
        //字段信息
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
        //权限验证信息
        formData.Add(new MultipartFormDataSection("token", token));
        //登录工号
        formData.Add(new MultipartFormDataSection("ucode", account));
        StartCoroutine(Post(req_getAppQRCode, formData, postCB, progressCB));
    }
	
    #endregion
    public delegate void OnGetTextureCallback(Texture2D tex);
    /// <summary>
    /// On success ret holds the response text and error is empty; on failure ret is empty and error
    /// holds request.error, so callers can branch on whether error is empty.
    /// </summary>
    public delegate void OnPostCallback(string ret, string error);
    /// <summary>
    /// Receives the request's uploadProgress value.
    /// </summary>
    public delegate void OnProgressCallback(float progress);

    /// <summary>
    /// Does not show the mask and does not use requestHead, so url must be complete.
    /// </summary>
    public void DownloadTexture(string url, OnGetTextureCallback callback)
    {
        StartCoroutine(GetTexture(url, callback));
    }

    IEnumerator GetTexture(string url, OnGetTextureCallback callback)
    {
        UnityWebRequest request = UnityWebRequest.Get(url);
        yield return request.SendWebRequest();
        while (!request.isDone)
        {
            Debug.Log(request.downloadProgress);
        }

        // Either error flag passes null to the callback, so callbacks must handle a null texture.
        if (request.isHttpError || request.isNetworkError)
        {
            Debug.Log(request.error);
            if (callback != null)
            {
                callback(null);
            }
        }
        else
        {
            if (callback != null)
            {
                // Starts at 2x2; LoadImage replaces the size and pixels with those decoded from
                // the downloaded data. The texture is built only when a callback is given.
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(request.downloadHandler.data);
                callback(tex);
            }
        }
        // Disposed on both paths after the callback has run.
        request.Dispose();
    }

    #region private method
    /// <summary>
    /// Follows the same flow as Post but with a WWWForm body, and without the debug log of fields.
    /// </summary>
    IEnumerator PostWWWForm(string url, WWWForm formData, OnPostCallback postCB, OnProgressCallback progressCB)
    {
        // Built the same way as in Post, so release and sandbox builds reach different segments.
        string requestUrl = requestHead + (MonoSingleton<AppMain>.Instance.isRelease ? requestFac : requestSbox) + url;
        UnityWebRequest request = UnityWebRequest.Post(requestUrl, formData);
        yield return request.SendWebRequest();
        while (!request.isDone)
        {
            Debug.Log(request.uploadProgress);
            if (progressCB != null)
            {
                progressCB(request.uploadProgress);
            }
        }

        if (request.isHttpError || request.isNetworkError)
        {
            Debug.Log(request.error);
            // Ended before postCB, so a retry from the callback shows the mask again.
            EndWaiting();
            if (postCB != null)
            {
                postCB("", request.error);
            }
        }
        else
        {
            // On success postCB runs before EndWaiting, the reverse of the error path.
            var resultMsg = request.downloadHandler.text;
            if (postCB != null)
            {
                postCB(resultMsg, "");
            }
            EndWaiting();
        }
        request.Dispose();
    }

    /// <summary>
    /// Runs each multipart request: logs its fields in non-release builds, sends it to the built
    /// URL, then hides the mask and calls postCB with the text or the error.
    /// </summary>
    IEnumerator Post(string url, List<IMultipartFormSection> formData, OnPostCallback postCB, OnProgressCallback progressCB)
    {

        // The debug log is built only when isRelease is false, so release builds never log any
        // form values.
        if (!MonoSingleton<AppMain>.Instance.isRelease)
        {
            string info = "-><color=#00FF00>requestUrl</color> = " + url + ", \n";
            foreach (IMultipartFormSection form in formData)
            {
                // These five field names are shown as *** in the log; every other field, including
                // appId and machCode, is logged as UTF-8 text.
                bool hidden = form.sectionName == "pass" || form.sectionName == "oldPass" || form.sectionName == "token" || form.sectionName == "appSecret" || form.sectionName == "chkCode";
                info += "<color=#00FF00>" + form.sectionName + "</color> = " + (hidden ? "***" : Encoding.UTF8.GetString(form.sectionData)) + ",\n";
            }
            Debug.Log(info);
        }

        // Release builds use the fac segment and others use sbox; for example, SearchCustomer in a
        // sandbox build posts to requestHead + "sbox/third/searchUcMap".
        string requestUrl = requestHead + (MonoSingleton<AppMain>.Instance.isRelease ? requestFac : requestSbox) + url;
        UnityWebRequest request = UnityWebRequest.Post(requestUrl, formData);
        yield return request.SendWebRequest();
        while (!request.isDone)
        {
            Debug.Log(request.uploadProgress);
            if (progressCB != null)
            {
                progressCB(request.uploadProgress);
            }
        }

        if (request.isHttpError || request.isNetworkError)
        {
            Debug.Log(request.error);
            // On the error path the mask is hidden before postCB runs, the same order as in
            // PostWWWForm.
            EndWaiting();
            if (postCB != null)
            {
                postCB("", request.error);
            }
        }
        else
        {
            var resultMsg = request.downloadHandler.text;
            if (postCB != null)
            {
                postCB(resultMsg, "");
            }
            // On the success path EndWaiting runs after postCB returns, so a request started
            // inside postCB has its mask hidden here.
            EndWaiting();
        }
        // Disposed on both paths once the response text has been read into resultMsg and the
        // callback has returned.
        request.Dispose();
    }
    #endregion
}
