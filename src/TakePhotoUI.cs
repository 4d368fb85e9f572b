/*
 * Runs a photo-selection screen with three sources: phone photos, scanner data and a customer
 * looked up by phone number. The chosen source is saved in PlayerPrefs and restored on start.
 * PhotoSelector supplies the front, left and right textures, and each RawImage is resized to the
 * picture's aspect ratio. For the customer source, a successful login starts a 300-second wait;
 * OnGetUserDataW loads the returned model data unless Update has already stopped the wait. The
 * same login also searches for the phone number and registers a customer when none matches. A
 * separate panel fetches an app QR code image for the logged-in employee.
 */
using UnityEngine;
using UnityEngine.UI;

public class TakePhotoUI : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to whichever instance awoke last, so other components can reach this screen.
    /// </summary>
    public static TakePhotoUI Instance;
    public GameObject m_page1;
    public GameObject m_page2;
    public GameObject m_objTips;        //顶部提示
    public GameObject m_objTips2;       //高度身高
    public GameObject m_objTips3;       //等待同步模型数据
    public Button m_OpenCameraBtn;      // 进入拍摄
    public Button m_OpenGalleryLeftBtn;      //打开左侧本地图片
    public Button m_OpenGalleryRightBtn;      //打开右侧本地图片
    public Button m_OpenGalleryBtn;      //打开本地图片
    public RawImage m_RawImage;          //正面照 照片
    public RawImage m_RawImageLeft;     //侧面照 左侧
    public RawImage m_RawImageRight;    //侧面照 右侧
    public Button okbutton;              //修补模型
    public Button introButton;           //介绍按钮 
    public Text loadText;                //表情语句

    public System.Collections.Generic.List<Toggle> listToggle;      //模型列表
    public System.Collections.Generic.List<RawImage> listTexture;   //模型样图,1张男，一张女
    public Toggle m_toggleMale;                                             // 性别按钮 男
    public Toggle m_toggleFemale;                                           //性别按钮 女

    public GameObject m_uiQRCode;           // Appq二维码，显示
    public Button m_buttonQRCode;           // Appq二维码，一键生成
    public Button m_buttonGenerate;         //Appq二维码，生成按钮
    public Button m_buttonClose;            //关闭
    public Button m_buttonClose2;           //关闭2
    public RawImage m_imageQRCode;          // Appq二维码
    
    public Button m_btnLoadModel;               // 显示预览模型

    public Toggle m_togglePhoto;    // 图片来源，照片
    public Toggle m_toggleScan;     // 图片来源，扫描仪
    public Toggle m_toggleUser;     // 图片来源，用户登录
    public GameObject m_objFromPhoto;
    public GameObject m_objFromScan;
    public Button m_btnCloseTips2;      // 文字描述，关闭
    public InputField m_inputPhone;     // 手机号输入栏
    /// <summary>
    /// PlayerPrefs key that holds the type last passed to InitUI: 0 means phone photos and 1 means
    /// scanner.
    /// </summary>
    string ModelDataSources = "ModelDataSources";       //模型来源
    /// <summary>
    /// True while customer model data is awaited. Update stops the wait after 300 seconds, and
    /// OnGetUserDataW ignores any response that arrives once this is false.
    /// </summary>
    bool startTimer; // 开始计时
    public float timer; // 计时器

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        m_OpenCameraBtn.onClick.AddListener(OnOpenCamera);
        m_OpenGalleryBtn.onClick.AddListener(OnOpenGallery);
        // The side-photo buttons are optional, and both are wired only when the left one is
        // assigned.
        if (m_OpenGalleryLeftBtn != null)
        {
            m_OpenGalleryLeftBtn.onClick.AddListener(OnOpenGalleryLeft);
            m_OpenGalleryRightBtn.onClick.AddListener(OnOpenGalleryRight);
        }
        introButton.onClick.AddListener(OnOpenIntroUI);
        m_btnCloseTips2.onClick.AddListener(OnCloseTips2);

        // The QR-code buttons are optional. The one-click button starts hidden even when it is
        // assigned.
        if(m_buttonQRCode!=null)
        {
            m_buttonQRCode.onClick.AddListener(OnQRCodeShow);
            m_buttonClose.onClick.AddListener(OnQRCodeClose);
            m_buttonClose2.onClick.AddListener(OnQRCodeClose);
            m_buttonQRCode.gameObject.SetActive(false);
        }

        // The user-login toggle swaps page1 out for page2, and swaps them back when it is turned
        // off.
        m_toggleUser.onValueChanged.AddListener((bool select) =>
        {
            m_page1.SetActive(!select);
            m_page2.SetActive(select);
        });

        // GetInt returns 0 for a missing key, so the phone-photo source is the default on first
        // run.
        if (PlayerPrefs.GetInt(ModelDataSources) == 0)
            m_togglePhoto.isOn = true;
        else
            m_toggleScan.isOn = true;
    }

    private void OnEnable()
    {
        // Logs only whether a login token is present and never its value.
        Debug.Log("token=" + (string.IsNullOrEmpty(Businesses.Instance.mCurrentLogin.info.token) ? "<none>" : "***"));
        m_objTips2.SetActive(true);

        // Each time the screen is enabled, the wait timer resets and storage-read permission is
        // requested again if it is currently denied.
        startTimer = false;
        timer = 0;
        var permission = AndroidRuntimePermissions.CheckPermission("android.permission.READ_EXTERNAL_STORAGE");
        if (permission == AndroidRuntimePermissions.Permission.Denied)
        {
            AndroidRuntimePermissions.RequestPermission("android.permission.READ_EXTERNAL_STORAGE");
        }
    }


    /// <summary>
    ///  关闭高度提示，如果是修补模式，则打开顶部描述
    /// </summary>
    private void OnCloseTips2()
    {
        // When neither source toggle is on, the top tip keeps its current state.
        if (m_togglePhoto.isOn)
        {
            m_objTips.gameObject.SetActive(true);
        }
        else if (m_toggleScan.isOn)
        {
            m_objTips.gameObject.SetActive(false);
        }
    }

    private void OnQRCodeShow()
    {
        // A cached employee account is required. The panel opens before the request finishes, and
        // the image arrives later through OnGetAppQRCode and OnDownloadCallback.
        if (string.IsNullOrEmpty(Businesses.Instance.EmployeeAccountCache))
        {
            MessageBoxUI.Create("请先登录客户账户");
            return;
        }
        m_uiQRCode.SetActive(true);
        // The account string is built as employee@business; for example, employee "e1" and
        // business "b1" give "e1@b1".
        string account = Businesses.Instance.EmployeeAccountCache + "@" + Businesses.Instance.BusinessAccountCache;
        BusinessWebMgr.Instance.GetAppQRCode(Businesses.Instance.LoginTokenCache,
            account, OnGetAppQRCode);
    }

    private void OnQRCodeClose()
    {
        m_uiQRCode.SetActive(false);
    }

    private void OnGetAppQRCode(string ret, string error)
    {
        // A transport error stops the flow here. Otherwise a ret of 0 leads to a texture download
        // from the URL carried in info.
        if (!string.IsNullOrEmpty(error))
        {
            MessageBoxUI.Create("获取信息失败，请检查网络" + error);
            return;
        }
        ResultUpload rsp = JsonUtility.FromJson<ResultUpload>(ret);
        // ret 0 means success and info carries the image URL.
        if (rsp.ret == 0)
        {
            Debug.Log("获取成功,url=" + rsp.info);
            BusinessWebMgr.Instance.DownloadTexture(rsp.info, OnDownloadCallback);
        }
        else
        {
            MessageBoxUI.Create("获取信息失败，请检查网络" + rsp.retMsg);
        }
    }

    private void OnDownloadCallback(Texture2D texture)
    {
        // A null download leaves the previous QR image in place.
        if (texture != null)
        {
            m_imageQRCode.texture = texture;
        }
    }

    private void OnDisable()
    {
        m_objTips2.SetActive(false);
    }

    public void OnOpenCamera()
    {
        // The camera result goes to the same handler as the front-photo gallery pick.
        PhotoSelector.Instance.OpenCamera(OnGetTexture);
    }

    /// <summary>
    /// 打开UI界面，并设置相关参数
    /// </summary>
    /// <param name="type">0手机照片来源;1扫描仪文件夹</param>
    public void InitUI(int type)
    {
        // Type 0 shows the photo controls, selects male and loads sample 0 into the front and both
        // sides. Type 1 shows the scanner controls and loads sample 2 into the front only. Any
        // other value changes no UI but is still saved.
        switch (type)
        {
            case 0:     //从手机照片预览
                m_objFromPhoto.gameObject.SetActive(true);
                m_objFromScan.gameObject.SetActive(false);
                okbutton.gameObject.SetActive(true);
                loadText.gameObject.SetActive(true);

                m_toggleMale.isOn = true;
                CreateTexture(0);
                break;
            case 1:     //从PGZ文件夹下读取模型数据
                m_objFromPhoto.gameObject.SetActive(false);
                m_objFromScan.gameObject.SetActive(true);
                okbutton.gameObject.SetActive(false);
                loadText.gameObject.SetActive(false);
                CreateTexture(2);
                break;
        }
        PlayerPrefs.SetInt(ModelDataSources, type);
    }

    /// <summary>
    /// 打开模型的时候调用
    /// </summary>
    /// <param name="index"></param>
    public void CreateTexture(int index)
    {
        // The index must be valid for both listToggle and listTexture. This turns on the toggle's
        // "Select" child and never clears the marker on the others.
        listToggle[index].transform.Find("Select").gameObject.SetActive(true);
        Texture tex = listTexture[index].texture;
        PhotoSelector.Instance.LoadFromTexture(tex, OnGetTexture);

        // Only sample 0 also fills the two side images, using the same texture.
        if (index == 0)
        {
            PhotoSelector.Instance.LoadFromTextureLeft(tex, OnGetTextureLeft);
            PhotoSelector.Instance.LoadFromTextureRight(tex, OnGetTextureRight);
        }
    }


    public void OnOpenGallery()
    {
        // The second argument distinguishes the slot: 0 for front, 1 for left and 2 for right.
        PhotoSelector.Instance.OpenGallery(OnGetTexture, 0);
    }

    public void OnOpenGalleryLeft()
    {

        PhotoSelector.Instance.OpenGallery(OnGetTextureLeft, 1);
    }
    public void OnOpenGalleryRight()
    {
        PhotoSelector.Instance.OpenGallery(OnGetTextureRight, 2);
    }

    public void OnGetTexture(Texture2D tex)
    {
        // A fresh material copy is made on every call, so material changes here do not reach other
        // images that share the old material.
        m_RawImage.material = new Material(m_RawImage.material);
        m_RawImage.texture = tex;

        // The height is kept and the width follows the texture's aspect ratio. For example, a
        // 1200x1600 texture in a 400-high rect gives a width of 400*1200/1600 = 300.
        float newH = m_RawImage.transform.GetComponent<RectTransform>().sizeDelta.y;
        float newW = newH * tex.width / tex.height;
        Vector2 newSize = new Vector2(newW, newH);
        m_RawImage.transform.GetComponent<RectTransform>().sizeDelta = newSize;

        // A loaded front photo is what enables the confirm button.
        okbutton.interactable = true;
        loadText.text = "图片上传成功，请确定";
    }

    public void OnGetTextureLeft(Texture2D tex)
    {
        // The side images are optional and use the same aspect-ratio resize as the front one.
        if (m_RawImageLeft != null)
        {
            m_RawImageLeft.material = new Material(m_RawImageLeft.material);
            m_RawImageLeft.texture = tex;

            float newH = m_RawImageLeft.transform.GetComponent<RectTransform>().sizeDelta.y;
            float newW = newH * tex.width / tex.height;
            Vector2 newSize = new Vector2(newW, newH);
            m_RawImageLeft.transform.GetComponent<RectTransform>().sizeDelta = newSize;
        }
    }
    public void OnGetTextureRight(Texture2D tex)
    {
        if (m_RawImageRight != null)
        {
            m_RawImageRight.material = new Material(m_RawImageRight.material);
            m_RawImageRight.texture = tex;

            float newH = m_RawImageRight.transform.GetComponent<RectTransform>().sizeDelta.y;
            float newW = newH * tex.width / tex.height;
            Vector2 newSize = new Vector2(newW, newH);
            m_RawImageRight.transform.GetComponent<RectTransform>().sizeDelta = newSize;
        }
    }

    /// <summary>
    /// 顶部描述提示
    /// </summary>
    private void OnOpenIntroUI()
    {
        // Toggles the top tip on and off.
        m_objTips.SetActive(!(m_objTips.activeSelf));
    }

    /// <summary>
    /// 获取用女数据
    /// </summary> 
    public void GetUserDataW()
    {
        // An empty phone field sends no request.
        if (string.IsNullOrEmpty(m_inputPhone.text))
            return;

        BusinessWebMgr.Instance.LoginCustomer(m_inputPhone.text, OnLoginUserCallback);
    }

    private void OnLoginUserCallback(string ret, string error)
    {
        if (!string.IsNullOrEmpty(error))
        {
            MessageBoxUI.Create("获取信息失败，请检查网络" + error);
            return;
        }
        ResultLoginUser rsp = JsonUtility.FromJson<ResultLoginUser>(ret);
        // On a non-zero ret nothing is shown. On success the customer's sex sets UploadPhoto's
        // male toggle (1 means male), role data is requested for the uid, the wait begins and a
        // customer search by phone follows.
        if (rsp.ret == 0)
        {
            int uid = rsp.info.uinfo.id;
            UploadPhoto.instance.maleToggle.isOn = rsp.info.uinfo.sex == 1 ? true : false;

            BusinessWebMgr.Instance.GetCustomerData(Businesses.Instance.LoginTokenCache, -1, uid,
                EDataType.E_ROLEDATATYPE, -1, true,
                OnGetUserDataW, null);

            //等有数据再关闭
            m_objTips3.gameObject.SetActive(true);
            // Resetting the timer gives each login a full 300-second window.
            timer = 0;
            startTimer = true;

            //手机号不为空
            BusinessWebMgr.Instance.SearchCustomer(Businesses.Instance.LoginTokenCache, null, m_inputPhone.text,
                -1, 1, 100, true, OnSearchCustomer);
        }
    }

    private void Update()
    {
        if (startTimer == true)
        {
            // Time.deltaTime accumulates real frame time. At 300 seconds the waiting tip closes,
            // and any data that arrives afterwards is dropped.
            timer += Time.deltaTime;
            if (timer >= 300.0f)
            {
                startTimer = false;
                timer = 0;
                m_objTips3.SetActive(false);
            }
        }
    }

    // 查找顾客列表的消息回调
    void OnSearchCustomer(string ret, string error)
    {
        if (!string.IsNullOrEmpty(error))
        {
            MessageBoxUI.Create("获取信息失败，请检查网络" + error);
            return;
        }
        ResultSearchCustomer rsp = JsonUtility.FromJson<ResultSearchCustomer>(ret);
        if (rsp.ret == 0)
        {
            // Only an exact match on the phone string counts as an existing account. Without one,
            // a customer is registered with the typed number passed as both the first and third
            // argument. Success is silent; only failures show a message.
            bool hasAccount = false;
            for (int i = 0; i < rsp.info.list.Count; i++)
            {
                if (rsp.info.list[i].phone == m_inputPhone.text)
                {
                    //已经有账户了
                    hasAccount = true;
                    break;
                }
            }
            //没有账户就注册新账号
            if (!hasAccount)
            {
                BusinessWebMgr.Instance.RegisterCustomer(m_inputPhone.text, "", m_inputPhone.text,
                    (string ret2, string error2) =>
                    {
                        Debug.Log(ret2);
                        ResultBase rsp2 = JsonUtility.FromJson<ResultBase>(ret2);
                        if (!string.IsNullOrEmpty(error2))
                            MessageBoxUI.Create("注册客户账号失败，请检查网络" + error2);
                        else if (rsp2.ret != 0)
                            MessageBoxUI.Create("注册客户账号失败，请检查网络" + rsp2.retMsg);
                    });
            }
        }
    }
    private void OnGetUserDataW(string ret, string error)
    {
        Debug.Log(ret);
        // A response that arrives after the timeout, or after another response has already ended
        // the wait, is ignored.
        if (startTimer == false)
            return;

        // An empty response is treated as a refusal of authorization. Otherwise the JSON is parsed
        // twice: once as ResultBase to check ret, then as ResultSearchW to read the item list.
        if (!string.IsNullOrEmpty(ret))
        {
            ResultBase rb = JsonUtility.FromJson<ResultBase>(ret);
            if (rb.ret == 0)
            {
                ResultSearchW rsp = JsonUtility.FromJson<ResultSearchW>(ret);
                if (rsp.ret == 0)
                {
                    foreach (var item in rsp.info)
                    {
                        // Role and scanner-role items are passed to LoadFromString, and deform
                        // items are stored as raw JSON. Other types are skipped, and a later item
                        // of the same kind overwrites an earlier one.
                        if (item.type == EDataType.E_ROLEDATATYPE || item.type == EDataType.E_SCANNER_ROLEDATATYPE)
                        {
                            UploadPhoto.instance.LoadFromString(item.strval);
                        }
                        else if (item.type == EDataType.E_DEFORMDATATYPE)
                        {
                            UploadPhoto.instance.m_DeformJson = item.strval;
                        }
                    }
                }
            }
        }
        else
        {
            MessageBoxUI.Create("用户拒绝授权！");
        }
        // The tip closes and the wait ends whether or not any data was loaded.
        m_objTips3.SetActive(false);
        startTimer = false;
    }

    public void OnRotateLeft()
    {
        // Rotation runs only when a texture is selected. Calling OnGetTexture again recomputes the
        // width for the new aspect ratio; for example, a rotated 1600x1200 texture in a 400-high
        // rect becomes about 533 wide.
        if (PhotoSelector.Instance.GetSelectedTexture() != null)
        {
            PhotoSelector.Instance.RotateLeftImage(m_RawImage);
            OnGetTexture(PhotoSelector.Instance.GetSelectedTexture());
        }
    }

    public void OnRotateRight()
    {
        if (PhotoSelector.Instance.GetSelectedTexture() != null)
        {
            PhotoSelector.Instance.RotateRightImage(m_RawImage);
            OnGetTexture(PhotoSelector.Instance.GetSelectedTexture());
        }
    }

}
