/*
 * Drives a Unity header bar for a logged-in staff session: it shows the current user's phone
 * number and photo, and sends header button clicks either to the parent UserManagerUI or to the
 * shared Businesses and BusinessUIManager singletons. Start finds the parent UserManagerUI, wires
 * the buttons and calls Show. OnEnable shows or hides the user-manager object from
 * m_isVerifyEmploy and calls Show again. OnUpdateUser and OnUserLogin form a chain: a successful
 * update logs in again, and a successful login replaces Businesses.Instance.mCurrentLogin and
 * redraws through Show.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BusinessUserTitle : MonoBehaviour
{
    public RawImage m_imagePhoto;
    public Text m_textName;

    public GameObject m_goUserManager;
    public Button m_buttonCustomerInfo;
    public Button m_buttonSetting;
    public Button m_buttonControl;
    public Button m_buttonCustomerLogin;
    public Button m_buttonQuit;
    public Button m_buttonQuitApp;

    /// <summary>
    /// Filled in Start from the parents; the tab handlers dereference it, so this component must
    /// sit under a UserManagerUI.
    /// </summary>
    private UserManagerUI m_userManagerUI;
    // Start is called before the first frame update
    void Start()
    {
        m_userManagerUI = GetComponentInParent<UserManagerUI>();

        m_buttonControl.onClick.AddListener(OnControlClick);
        m_buttonCustomerInfo.onClick.AddListener(OnCustomerInfoClick);
        m_buttonSetting.onClick.AddListener(OnSettingClick);
        m_buttonQuit.onClick.AddListener(OnQuitClick);
        m_buttonQuitApp.onClick.AddListener(OnQuitAppClick);
        m_buttonCustomerLogin.onClick.AddListener(OnCustomerLoginClick);

        Show();
    }

    private void OnEnable()
    {
        // Unity runs OnEnable before Start on first activation, so mCurrentLogin must already be
        // set then, and Show runs twice on that first enable.
        m_goUserManager.SetActive(Businesses.Instance.m_isVerifyEmploy);
        Show();
    }

    public void Show()
    { 
        var info = Businesses.Instance.mCurrentLogin.info.uinfo;
        m_textName.text = info.phone;
        Debug.Log("param1 = " + info.param1);

        string userPhoto = info.userPhoto;

        // With no photo URL nothing is downloaded and any earlier texture stays in place.
        if (!string.IsNullOrEmpty(userPhoto))
        {
            BusinessWebMgr.Instance.DownloadTexture(userPhoto, OnDownloadPhoto);
        }
    }

    private void OnUpdateUser(string ret, string error)
    {
        Debug.Log(ret);
        ResultCommonInt result = JsonUtility.FromJson<ResultCommonInt>(ret);
        // ret 0 means success; the login account is the part of ucode before the first '@', so
        // "abc@x" gives "abc", and a ucode without '@' is passed whole.
        if (result.ret == 0)
        {
            //重新登录账号
            BusinessWebMgr.Instance.UserLogin(Businesses.Instance.mCurrentLogin.info.uinfo.ucode.Split('@')[0], Businesses.Instance.BusinessCoidCache,OnUserLogin);
        }
        else
        {
            Debug.LogError("更新员工信息失败！");
            MessageBoxUI.Create("更新员工信息失败，请检查网络" + result.retMsg);
        }
    }

    private void OnUserLogin(string ret,string error)
    {
        ResultLoginUser result = JsonUtility.FromJson<ResultLoginUser>(ret);
        if(result.ret==0)
        {
            // The whole login result is replaced, so the Show call that follows reads the fresh
            // uinfo.
            Businesses.Instance.mCurrentLogin = result;
            Show();
        }
        else
        {
            Debug.LogError("更新员工信息失败！");
            MessageBoxUI.Create("更新员工信息失败，请检查网络" + result.retMsg);
        }
    }
    private void OnDownloadPhoto(Texture2D texture)
    {
        // A null texture counts as a failed download and leaves the current image unchanged.
        if (texture!=null)
        {
            m_imagePhoto.texture = texture;
        }
        else
        {
            Debug.LogError("下载图片失败");
        }
    }

    public void OnControlClick()
    {
        // The verification panel opens only while unverified; once verified this click does
        // nothing.
        if (!Businesses.Instance.m_isVerifyEmploy)
        {
            UserManagerUI.Instance.ShowVerification(m_goUserManager);
        }
    }

    //客户扫码登录
    private void OnCustomerLoginClick()
    {
        // Clearing the flag makes the next OnEnable hide m_goUserManager.
        Businesses.Instance.m_isVerifyEmploy = false;
        BusinessUIManager.Instance.HideUserManagerUI();
    }

    //客户管理
    private void OnSearchClick()
    {
        OnButtonsShow(0);
        m_userManagerUI.ShowCustomerSearch();
    }

    private void OnCustomerInfoClick()
    {
        OnButtonsShow(1);
        m_userManagerUI.ShowCustomerInfo();
    }

    private void OnSettingClick()
    {
        OnButtonsShow(2);
        m_userManagerUI.ShowSetting();
    }

    private void OnQuitClick()
    {
        // The callback runs only when the user confirms.
        MessageBoxUI.Create("是否退出当前账号？", ()=> {
            Businesses.Instance.m_isVerifyEmploy = false;
            BusinessUIManager.Instance.ShowUserLogin(0);
        });
    }

    private void OnQuitAppClick()
    {
        MessageBoxUI.Create("是否退出程序？", () => {
            Application.Quit();
        });
    }

    //横排按钮
    private void OnButtonsShow(int index)
    {
        // Index 1 or 2 highlights its own button in the colour (8, 255, 234)/255 and sets the
        // other to white; index 0 sets both to white; any other index changes nothing.
        switch (index)
        {
            case 0:
                m_buttonCustomerInfo.GetComponentInChildren<Text>().color = Color.white;
                m_buttonSetting.GetComponentInChildren<Text>().color = Color.white;
                break;
            case 1:
                m_buttonCustomerInfo.GetComponentInChildren<Text>().color = new Color(8 / 255.0f, 255 / 255.0f, 234 / 255.0f);
                m_buttonSetting.GetComponentInChildren<Text>().color = Color.white;
                break;
            case 2:
                m_buttonSetting.GetComponentInChildren<Text>().color = new Color(8 / 255.0f, 255 / 255.0f, 234 / 255.0f);
                m_buttonCustomerInfo.GetComponentInChildren<Text>().color = Color.white;
                break;
            default:
                break;
        }
    }
}
