/*
 * Runs the admin title bar: it shows the logged-in user's code and photo and switches the admin
 * pages from three tab buttons. Each tab click first recolours the tabs with OnButtonsShow, then
 * asks the parent AdminManagerUI to show the matching page. Every activation resets to the user
 * tab. The quit button, once confirmed, sends the app back to staff login.
 */
using UnityEngine;
using UnityEngine.UI;

public class BusinessAdminTitle : MonoBehaviour
{
    public RawImage m_imagePhoto;
    public Text m_textName;
    public Button m_buttonUser;
    public Button m_buttonCustomer;
    public Button m_buttonDataMgr;
    public Button m_buttonQuit;
    private AdminManagerUI m_adminManagerUI;

    private void Start()
    {
        // The AdminManagerUI is looked up from the parents, so this bar must sit under that panel.
        m_adminManagerUI = GetComponentInParent<AdminManagerUI>();
        m_buttonUser.onClick.AddListener(OnUserButtonClick);
        m_buttonCustomer.onClick.AddListener(OnCustomerButtonClick);
        m_buttonDataMgr.onClick.AddListener(OnDataManagerButtonClick);
        m_buttonQuit.onClick.AddListener(OnQuitClick);
        //默认不显示头像
        m_imagePhoto.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        // Unity runs OnEnable before Start, so the first time this object is enabled the field is
        // still null and the lookup must happen here.
        if (m_adminManagerUI == null)
        {
            m_adminManagerUI = GetComponentInParent<AdminManagerUI>();
        }
        // A download is started only when the login has a photo URL.
        if (!string.IsNullOrEmpty(Businesses.Instance.mCurrentLogin.info.uinfo.userPhoto))
        {
            BusinessWebMgr.Instance.DownloadTexture(Businesses.Instance.mCurrentLogin.info.uinfo.userPhoto, OnDownloadPhoto);
        }
        m_textName.text = Businesses.Instance.mCurrentLogin.info.uinfo.ucode;

        // Every time this bar is enabled, the user tab is selected and its page is shown.
        OnUserButtonClick();
    }

    private void OnDownloadPhoto(Texture2D texture)
    {
        // A null texture is skipped and the image keeps its current texture.
        if (texture != null)
        {
            if (m_imagePhoto != null)
            {
                m_imagePhoto.texture = texture;
            }
        }
    }

    private void OnUserButtonClick()
    {
        OnButtonsShow(1);
        m_adminManagerUI.ShowUserInfo();
    }

    private void OnCustomerButtonClick()
    {
        OnButtonsShow(2);
        m_adminManagerUI.ShowCustomerInfo();
    }

    private void OnDataManagerButtonClick()
    {
        OnButtonsShow(3);
        m_adminManagerUI.ShowDataManager();
    }

    private void OnQuitClick()
    {
        // These steps run only if the user confirms the dialog.
        MessageBoxUI.Create("是否切换到员工登录？", () =>
        {
            // Clears the employee check and shows login type 0, together with the start help and
            // window button.
            Businesses.Instance.m_isVerifyEmploy = false;
            BusinessUIManager.Instance.ShowUserLogin(0);
            BusinessUIManager.Instance.ShowStartHelpUI(true);
            BusinessUIManager.Instance.ShowWindowButton(true);
        });
    }

    /// <summary>
    /// Takes index 1 for users, 2 for customers and 3 for data manager. Any other index changes
    /// nothing.
    /// </summary>
    private void OnButtonsShow(int index)
    {
        switch (index)
        {
            case 1:
                // The selected tab's text and child named Image get the highlight colour (8, 255,
                // 234), and the others turn white.
                m_buttonUser.GetComponentInChildren<Text>().color = new Color(8/255.0f, 255/255.0f, 234/255.0f);
                m_buttonUser.transform.Find("Image").GetComponent<Image>().color = new Color(8 / 255.0f, 255 / 255.0f, 234 / 255.0f);
                m_buttonCustomer.GetComponentInChildren<Text>().color = Color.white;
                m_buttonCustomer.transform.Find("Image").GetComponent<Image>().color = Color.white;
                m_buttonDataMgr.GetComponentInChildren<Text>().color = Color.white;
                m_buttonDataMgr.transform.Find("Image").GetComponent<Image>().color = Color.white;
                // Only the selected tab's child named Select is active. All three buttons need
                // children named Image and Select.
                m_buttonUser.transform.Find("Select").gameObject.SetActive(true); ;
                m_buttonCustomer.transform.Find("Select").gameObject.SetActive(false);
                m_buttonDataMgr.transform.Find("Select").gameObject.SetActive(false);
                break;
            case 2:
                m_buttonCustomer.GetComponentInChildren<Text>().color = new Color(8 / 255.0f, 255 / 255.0f, 234 / 255.0f);
                m_buttonCustomer.transform.Find("Image").GetComponent<Image>().color = new Color(8 / 255.0f, 255 / 255.0f, 234 / 255.0f);
                m_buttonUser.GetComponentInChildren<Text>().color = Color.white;
                m_buttonUser.transform.Find("Image").GetComponent<Image>().color = Color.white;
                m_buttonDataMgr.GetComponentInChildren<Text>().color = Color.white;
                m_buttonDataMgr.transform.Find("Image").GetComponent<Image>().color = Color.white;
                m_buttonUser.transform.Find("Select").gameObject.SetActive(false);
                m_buttonCustomer.transform.Find("Select").gameObject.SetActive(true);
                m_buttonDataMgr.transform.Find("Select").gameObject.SetActive(false);
                break;
            case 3:
                m_buttonDataMgr.GetComponentInChildren<Text>().color = new Color(8 / 255.0f, 255 / 255.0f, 234 / 255.0f);
                m_buttonDataMgr.transform.Find("Image").GetComponent<Image>().color = new Color(8 / 255.0f, 255 / 255.0f, 234 / 255.0f);
                m_buttonCustomer.GetComponentInChildren<Text>().color = Color.white;
                m_buttonCustomer.transform.Find("Image").GetComponent<Image>().color = Color.white;
                m_buttonUser.GetComponentInChildren<Text>().color = Color.white;
                m_buttonUser.transform.Find("Image").GetComponent<Image>().color = Color.white;
                m_buttonUser.transform.Find("Select").gameObject.SetActive(false);
                m_buttonCustomer.transform.Find("Select").gameObject.SetActive(false);
                m_buttonDataMgr.transform.Find("Select").gameObject.SetActive(true);
                break;
        }
    }
}
