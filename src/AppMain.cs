using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;
using Random = UnityEngine.Random;

public class AppMain : MonoSingleton<AppMain>
{
    private string req_searchComming = "com/searchCommImg";

    public bool isRelease;
    private static readonly string requestHead = "https://m.service.example/";
    private static readonly string requestFac = "fac/";
    private static readonly string requestSbox = "sbox/";

    public string mLocalVersion;
    public string mRemoteVersion;
    
    public BuildCompany mBuildCompany;
    public int mVersionType;
    public int mVersionSeqno;

    private const string LoginTokenCacheKey = "LoginTokenCache";

    public double mNetworkTime; 
    
    private void Awake() {
        AndroidRuntimePermissions
            .RequestPermission("android.permission.READ_EXTERNAL_STORAGE");
        AndroidRuntimePermissions
            .RequestPermission("android.permission.WRITE_EXTERNAL_STORAGE");
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        string token = PlayerPrefs.GetString(LoginTokenCacheKey);
        if (!string.IsNullOrEmpty(token)) {
            SearchCommingVersion(token, mVersionType, mVersionSeqno, OnSearchVersion);
        }
        DontDestroyOnLoad(this);
    }

    IEnumerator Start() {
        StartCoroutine(NetworkTime());
        yield return 0;
    }
    /// <summary>
    /// 获取服务器时间
    /// </summary>
    IEnumerator NetworkTime() {
        UnityWebRequest www = UnityWebRequest.Get("http://www.baidu.com");
        yield return www.SendWebRequest();
        if (www.isDone && string.IsNullOrEmpty(www.error) )  {
            Dictionary<string, string> resHeaders = www.GetResponseHeaders();     // 拿到返回的所有标头  
            string timeKey = "DATE";//DATE标头里面有时间  
            string fullTime = null;
            if (resHeaders != null && resHeaders.ContainsKey(timeKey))
            {
                resHeaders.TryGetValue(timeKey, out fullTime);   //HTTP头中DATE表示当前的UTC时间  
            }
            if (fullTime == null)
            {
                Debug.Log("DATE is null");
                www.Dispose();
                yield break;
            }
            Debug.Log(fullTime);
            decimal second = GetTimeSqite(FormattingGMT(fullTime).ToString("yyyy/M/d H:m:s", CultureInfo.InvariantCulture));
            mNetworkTime = (double)second;
        }
        www.Dispose();
       
        
    }

    /// <summary>
    /// 获得标准的GMT时间
    /// </summary>
    /// <param name="gmt">http头DATE中的时间</param>
    private DateTime FormattingGMT(string gmt) {
        DateTime defaultTime = DateTime.MinValue;
        try
        {
            string format = "";
            if (gmt.IndexOf("+0") != -1)
            {
                gmt = gmt.Replace("GMT", "");
                format = "ddd, dd MMM yyyy HH':'mm':'ss zzz";      //根据具体的HTTP头的格式化
            }
            if (gmt.ToUpper().IndexOf("GMT") != -1)
            {
                format = "ddd, dd MMM yyyy HH':'mm':'ss 'GMT'";      //根据具体的HTTP头的格式化
            }
 
 
            if (format != "")
            {
                defaultTime = DateTime.ParseExact(gmt, format, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
                defaultTime = defaultTime.ToLocalTime();                  //转成本地时间。
            }
            else
            {
                defaultTime = Convert.ToDateTime(gmt);    //如果不是上面两种情况，只能"裸奔"转换了。
            }
        }
        catch (Exception ex)
        {
            Debug.Log(ex.StackTrace);
        }
        return defaultTime;
    }
    /// <summary>
    /// 分解时间
    /// </summary>
    private decimal GetTimeSqite(string _str)
    {
        string regexStr = "[ ]|[/]|[:]";
        string[] Str_Arry = Regex.Split(_str, regexStr);
        int[] TimeArry = new int[Str_Arry.Length];
        for (int i = 0; i < Str_Arry.Length; i++)
        {
            TimeArry[i] = int.Parse(Str_Arry[i]);
        }
        return GetTimeStamp(TimeArry);//获取时间
    }
    /// <summary>
    /// 获取时间戳
    /// </summary>
    private decimal GetTimeStamp(int[] time)
    {
        DateTime dtime = DateTime.MinValue;
        dtime = new DateTime(time[0], time[1], time[2], time[3], time[4], time[5]);
        Debug.Log(dtime);
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0));
        return (dtime.Ticks - startTime.Ticks) / 10000000;
    }
    /// <summary>
    /// 转换时间
    /// </summary>
    public DateTime GetNetworkTime() {
        long time = (long)mNetworkTime;
        time -=  28800;
        return TimeUtility.ConvertToDateTime(time.ToString());
    }

    private void FixedUpdate() {
        mNetworkTime += Time.fixedDeltaTime;
    }

    private void SearchCommingVersion(string token, int type, int seqno, OnPostCallback postCB) {
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
		formData.Add(new MultipartFormDataSection("token", token));
		formData.Add(new MultipartFormDataSection("type", type.ToString()));
		formData.Add(new MultipartFormDataSection("seqno", seqno.ToString()));
		formData.Add(new MultipartFormDataSection("orderDescCol", "lastUrlTm"));
		StartCoroutine(Post(req_searchComming, formData, postCB));
    }
    
    private IEnumerator Post(string url, List<IMultipartFormSection> formData, OnPostCallback postCB) {
#if !UNITY_EDITOR
        if (!isRelease) {
#endif
            string logs = "->" + "<color=#00FF00>requestUrl</color> = " + url + ", \n";
            foreach (var field in formData)
            {
                string value = field.sectionName == "token" ? "***" : System.Text.Encoding.UTF8.GetString(field.sectionData);
                logs += "<color=#00FF00>" + field.sectionName + "</color> = " + value + ",\n";
            }
            Debug.Log(logs);
#if !UNITY_EDITOR
        }
#endif
 		var httpUrl = requestHead + (isRelease ? requestFac : requestSbox) + url;
        UnityWebRequest request = UnityWebRequest.Post(httpUrl, formData);
        yield return request.SendWebRequest();
        while (!request.isDone)
        {
            Debug.Log(request.uploadProgress);
        }
        
        if (request.isHttpError || request.isNetworkError)
        {
            Debug.Log(request.error);
            if (postCB != null) postCB("", request.error);
        }
        else
        {
            string json = request.downloadHandler.text;

            if (postCB != null) postCB(json, "");
        }
        request.Dispose();
    }

    /// <summary>
    /// 搜寻近期改动的版本信息
    /// </summary>
    private void OnSearchVersion(string ret, string error) {
        Debug.Log(ret);
        if (string.IsNullOrEmpty(ret))  {
            return;    
        }
        ResultSearchComming resultSearchComming = JsonUtility.FromJson<ResultSearchComming>(ret);
        if (resultSearchComming.ret == 0)  {
            if (resultSearchComming.info.list.Count > 0) {
                ResultSearchComming.SearchComming.CommingInfo commingInfo = resultSearchComming.info.list[0];
                mRemoteVersion = commingInfo.param;
                mDownloadUrl = commingInfo.url;
                if (mLocalVersion  != mRemoteVersion) {
                    Debug.Log("App Main Version Check,Has Upgrade Version");
                    MessageBoxUI.Create("有新版本啦，快更新吧", OnUpgradeVersion);

                }
            }
        }  else {
            Debug.LogError(resultSearchComming.retMsg);
        }
        
    }
    
    private string mDownloadUrl;
    private void OnUpgradeVersion() {
        Application.OpenURL(mDownloadUrl);
    }
    private delegate void OnPostCallback(string ret, string error);
}
