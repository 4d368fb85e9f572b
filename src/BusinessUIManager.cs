/*
 * Acts as the central switch for the business screens. It turns the login, user manager, admin
 * manager, network error, machine name and start help panels on and off, and it handles window
 * size and minimising. Awake sets the static Instance and starts at 1920x1080 full screen.
 * OnWindowClick then toggles between that and a 1280x720 window. Most Show methods activate one
 * main panel and deactivate the others. The customer and software methods first activate their
 * panel, then call into it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BusinessUIManager : MonoBehaviour
{
    public static BusinessUIManager Instance;

    public GameObject m_objCanvas;
    public Button m_buttonMin;
    public Button m_buttonWindow;
    [SerializeField]
    private UserLoginUI m_UserLoginUI;
    [SerializeField]
    private UserManagerUI m_UserManagerUI;
    [SerializeField]
    private AdminManagerUI m_AdminManagerUI;
    [SerializeField]
    private NetworkErrorUI m_NetworkErrorUI;
    [SerializeField]
    private AdminMachNameUI m_AdminMachNameUI;
    [SerializeField]
    private GameObject m_StartHelpUI;

    public Text m_textEnvironment;
    public ScrollImage m_scrollImage;

    /// <summary>
    /// Starts false to match the full-screen mode set in Awake. OnWindowClick flips it on each
    /// click.
    /// </summary>
    public bool mWindowed = false;
    private void Awake()
    {
        Instance = this;
        // 锁定窗口分辨率为16:9(1920*1080)
        Screen.SetResolution(1920, 1080, true);
        // 是否全屏
        Screen.fullScreen = true;
    }

    private void Start()
    {
        m_buttonMin.onClick.AddListener(OnMinClick);
        m_buttonWindow.onClick.AddListener(OnWindowClick);

        // Release builds show no label. Other builds show a test marker.
        m_textEnvironment.text = AppMain.Instance.isRelease ? "" : "测试";
    }

    public void OnCloseClick()
    {
        MessageBoxUI.Create("是否退出程序？", delegate()
        {
            Application.Quit();
        });
    }

    public void OnMinClick()
    {
        SetWindowSize.Instance.MinimizeWindow();
    }

    public void OnWindowClick()
    {
        if (!mWindowed)
        {
            // Example: from full screen, one click gives a 1280x720 window and the next click
            // returns to 1920x1080 full screen.
            Screen.SetResolution(1280, 720, false);
            Screen.fullScreen = false;
            mWindowed = true;
        }
        else
        {
            // 锁定窗口分辨率为16:9(1920*1080)
            Screen.SetResolution(1920, 1080, true);
            // 是否全屏
            Screen.fullScreen = true;
            mWindowed = false;
        }
    }

    public void ShowWindowButton(bool show)
    {
        m_buttonWindow.gameObject.SetActive(show);
    }

    public void ShowBusinessUI(bool show)
    {
        m_objCanvas.SetActive(show);
    }

    public void ShowUserLogin(int type = 0)
    {
        // The login panel gets its mode, the two manager panels are hidden and the start help is
        // shown.
        m_UserLoginUI.Show(type);
        m_UserManagerUI.gameObject.SetActive(false);
        m_AdminManagerUI.gameObject.SetActive(false);
        m_StartHelpUI.gameObject.SetActive(true);
    }

    public void HideUserLogin()
    {
        m_UserLoginUI.gameObject.SetActive(false);
    }

    public void ShowUserManagerUI()
    {
        m_UserManagerUI.gameObject.SetActive(true);
        m_UserLoginUI.gameObject.SetActive(false);
        m_AdminManagerUI.gameObject.SetActive(false);
    }

    public void ShowCustomerLoginUI()
    {
        // The user manager panel is activated first, so the sub-view switch runs on an active
        // panel.
        ShowUserManagerUI();
        m_UserManagerUI.ShowCustomerLogin();
    }

    public void ShowCustomerControlUI()
    {
        ShowUserManagerUI();
        m_UserManagerUI.ShowCustomerControl();
    }

    public void ShowCustomerSearchUI()
    {
        ShowUserManagerUI();
        m_UserManagerUI.ShowCustomerSearch();
    }

    public void HideUserManagerUI()
    {
        m_UserManagerUI.gameObject.SetActive(false);
    }

    public void ShowAdminManagerUI()
    {
        m_AdminManagerUI.gameObject.SetActive(true);
        m_UserLoginUI.gameObject.SetActive(false);
        m_UserManagerUI.gameObject.SetActive(false);
        // The start help is hidden only here. ShowUserLogin shows it again.
        m_StartHelpUI.gameObject.SetActive(false);
    }

    public void ShowSoftInfoUI()
    {
        ShowAdminManagerUI();
        // ShowSoftwareInfo hides all three admin pages, so the admin panel shows no page here.
        m_AdminManagerUI.ShowSoftwareInfo();
    }

    public void ShowNetwrokErrorUI()
    {
        m_NetworkErrorUI.gameObject.SetActive(true);
        // Waiting also ends, so the error panel does not sit behind a waiting state.
        BusinessWebMgr.Instance.EndWaiting();
    }

    public void ShowAdminMachNameUI()
    {
        m_AdminMachNameUI.gameObject.SetActive(true);
    }

    public void HideAdminMachNameUI()
    {
        m_AdminMachNameUI.gameObject.SetActive(false);
    }

    public void ShowStartHelpUI(bool show)
    {
        m_StartHelpUI.gameObject.SetActive(show);
    }
}
