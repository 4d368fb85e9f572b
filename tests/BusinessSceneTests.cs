// The business app, driven through the example host's scene and the stand-in server.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every test starts the business scene with TestScene.Business, either directly or through
/// AdminAt. Each then checks the result in TestScene.Screen text, in TestScene.Logs or in the
/// caches of the Businesses singleton.
/// </summary>
public class BusinessSceneTests
{
    /// <summary>
    /// These are scene paths of the login, admin and staff panels. Tests append child names to them
    /// to click buttons, type into inputs or check which children are active.
    /// </summary>
    const string Login = "Canvas/Business/UserLogin/";
    const string Admin = "Canvas/Business/AdminManager/";
    const string Staff = "Canvas/Business/UserManager/";
    /// <summary>
    /// Confirm button of the spawned message box. It is used both to dismiss notices and to accept
    /// questions such as overwrite, switch login or quit.
    /// </summary>
    const string Sure = "MessageBox(Clone)/ButtonSure";

    /// <summary>
    /// Imported from user32.dll with no managed body. Only the window test reads it, right after
    /// clicking the minimise button.
    /// </summary>
    [DllImport("user32.dll")]
    static extern int LastShowWindowCommand();

    /// <summary>
    /// Static, so within one test process the three paid accounts reach TestScene.Server once,
    /// however many tests call EnsurePaid. Each test that reads them calls EnsurePaid itself.
    /// </summary>
    static bool s_Paid;

    // The paying customer's API accounts on price 11: unbound, expired, bound (calls beyond the rest).
    static void EnsurePaid()
    {
        if (s_Paid) return;
        // The flag is set before the server calls, so a call that throws part way is not repeated
        // by a later test.
        s_Paid = true;
        TestScene.Server.AddPaidApiAccount(7, 11, 0, 0, "2099-12-31T00:00:00");
        TestScene.Server.AddPaidApiAccount(7, 11, 0, 0, "2020-01-01T00:00:00");
        TestScene.Server.AddPaidApiAccount(7, 11, 2, 3, "2099-12-31T00:00:00");
    }

    /// <summary>
    /// A panel counts as shown when SceneHost.FindActive returns it. Tests chain several calls with
    /// &amp;&amp; to pin down which panels are open and which are closed at one moment.
    /// </summary>
    static bool On(string path) { return SceneHost.FindActive(path) != null; }

    /// <summary>
    /// Counts log lines that name the request path followed by a comma, so a path never also counts
    /// a longer one it is a prefix of. The count grows until TestScene.Logs is cleared, and the
    /// retry test expects one line per send.
    /// </summary>
    static int Sent(string path) { return TestScene.Logs.Count(l => l.Contains("requestUrl</color> = " + path + ",")); }

    /// <summary>
    /// Calls the click handler directly, so the button's own active and interactable checks still
    /// apply. It then runs the engine loop to idle, so the work the click starts has run before the
    /// asserts.
    /// </summary>
    static void Press(Button button)
    {
        button.OnPointerClick(new PointerEventData(EventSystem.current));
        EngineLoop.RunUntilIdle();
    }

    /// <summary>
    /// Returns the first component of type T in the scene that satisfies match. When none does,
    /// Enumerable.First throws InvalidOperationException and the test fails there.
    /// </summary>
    static T Row<T>(System.Func<T, bool> match) where T : Component { return Object.FindObjectsOfType<T>().First(match); }

    /// <summary>
    /// Rows are found by the text they show, so after a list reload a test looks a row up again
    /// instead of keeping the old component.
    /// </summary>
    static CustomerItem Customer(string phone) { return Row<CustomerItem>(c => c.m_textPhone.text == phone); }

    static AdminUserItem Staffer(string name) { return Row<AdminUserItem>(r => r.m_textNickName.text == name); }

    /// <summary>
    /// Starts the scene and logs in as admin. A null tab stays on the section the login opens,
    /// which the staff-list tests read as UserInfo; any other tab clicks that title button.
    /// </summary>
    static void AdminAt(string tab)
    {
        TestScene.Business();
        TestScene.LoginAdmin();
        if (tab != null) TestScene.Click(Admin + "Title/" + tab);
    }

    [Fact]
    public void StartWithCachedTokenOffersTheNewerVersionAndTakesServerTime()
    {
        TestScene.Business();
        TestScene.LoginAdmin();
        // Restarting with the token that LoginAdmin cached makes start-up take the cached-token
        // path, where the remote version and server time are checked.
        TestScene.Restart();
        Assert.Equal("1.0.1", AppMain.Instance.mRemoteVersion);
        Assert.Contains("MessageBox(Clone)/Content: 有新版本啦，快更新吧", TestScene.Screen);
        TestScene.Click(Sure);
        Assert.Contains("Log: Application.OpenURL: https://download.portal.example/app.zip", TestScene.Logs);
        // Server time is in unix seconds and must lie within a minute of the local clock.
        Assert.InRange(AppMain.Instance.mNetworkTime - System.DateTimeOffset.UtcNow.ToUnixTimeSeconds(), -60, 60);
    }

    [Fact]
    public void LoginTypeFollowsTheBusinessCacheAndCustomerCacheIsCleared()
    {
        TestScene.Business();
        Assert.True(On(Login + "Admin") && !On(Login + "Staff"));
        Assert.DoesNotContain("MessageBox", TestScene.Screen);
        // Caching a business account switches the next start to the staff login, and start-up
        // empties the customer account and token cached here.
        Businesses.Instance.BusinessAccountCache = TestScene.AdminPhone;
        Businesses.Instance.CustomerAccountCache = "13700000001";
        Businesses.Instance.CustomerTokenCache = "tk21";
        TestScene.Restart();
        Assert.True(On(Login + "Staff") && !On(Login + "Admin"));
        Assert.Equal("", Businesses.Instance.CustomerAccountCache);
        Assert.Equal("", Businesses.Instance.CustomerTokenCache);
    }

    [Fact]
    public void AdminLoginByCheckCodeCachesTheBusinessAndOpensTheAdminScreen()
    {
        TestScene.Business();
        // Requests with missing input must not reach the server. Login with empty fields, a code
        // request with no phone, and login with a phone but no code all send nothing.
        TestScene.Click(Login + "Admin/ButtonLogin");
        TestScene.Click(Login + "Admin/ButtonGetChkCode");
        SceneHost.Type(Login + "Admin/InputPhone", TestScene.AdminPhone);
        TestScene.Click(Login + "Admin/ButtonLogin");
        Assert.Equal(0, Sent("usr/login") + Sent("msg/getChkCode"));
        TestScene.Click(Login + "Admin/ButtonGetChkCode");
        SceneHost.Type(Login + "Admin/InputChkCode", "000000");
        TestScene.Click(Login + "Admin/ButtonLogin");
        Assert.Contains("MessageBox(Clone)/Content: 登录失败：验证码错误", TestScene.Screen);
        TestScene.Click(Sure);
        SceneHost.Type(Login + "Admin/InputChkCode", TestScene.Server.LastCheckCode(TestScene.AdminPhone));
        TestScene.Click(Login + "Admin/ButtonLogin");
        Assert.Contains(Admin + "Title/Name: 13800000000", TestScene.Screen);
        Assert.False(On(Login));
        // The token comes back with its prefix, and the account, company id and admin flag are all
        // cached from the login.
        Assert.StartsWith("tk1_", Businesses.Instance.LoginTokenCache);
        Assert.Equal(TestScene.AdminPhone, Businesses.Instance.BusinessAccountCache);
        Assert.Equal(7, Businesses.Instance.BusinessCoidCache);
        Assert.True(Businesses.Instance.m_isAdmin);
        // A fifteen-digit registration number and a tax code with letters are kept as sent.
        var company = Businesses.Instance.mSearchCompany.info.list.Single();
        Assert.Equal((110108012345678L, "91110108MA01ABCD2X"), (company.registerCode, company.taxCode));
    }

    [Fact]
    public void StaffLoginRefusesADisabledAccountAndOpensTheStaffScreen()
    {
        TestScene.Business();
        // Account 1003 is refused with a message box and the staff screen stays closed. After
        // confirming, the same login panel takes a retyped account.
        TestScene.LoginStaff("1003");
        Assert.Contains("MessageBox(Clone)/Content: 登录失败：账号已禁用", TestScene.Screen);
        Assert.False(On(Staff));
        TestScene.Click(Sure);
        SceneHost.Type(Login + "Staff/InputAccount", "1001");
        TestScene.Click(Login + "Staff/ButtonLogin");
        Assert.Contains(Staff + "Title/Name: 13900000001", TestScene.Screen);
        Assert.NotNull(Object.FindObjectOfType<BusinessUserTitle>());
        Assert.Equal("1001", Businesses.Instance.EmployeeAccountCache);
        Assert.False(Businesses.Instance.m_isAdmin);
    }

    [Fact]
    public void StaffListShowsPagesRowsAndStaysWithinItsPages()
    {
        AdminAt(null);
        string screen = TestScene.Screen;
        foreach (var line in new[] { "Name: 王店长", "Certification: 未实名", "CurrentPage: 1", "TotalPage: 1", "Container/UserItem(Clone)/NickName: 李美" })
            Assert.Contains(Admin + "UserInfo/" + line, screen);
        int count = Businesses.Instance.mSearchUsers.info.list.Count;
        Assert.Equal(count, Object.FindObjectsOfType<AdminUserItem>().Length);
        // Cleared so that Sent counts only the searches caused by the page buttons below.
        TestScene.Logs.Clear();
        // On a single page, previous and next both stay put and send no search.
        TestScene.Click(Admin + "UserInfo/ButtonPrevious");
        TestScene.Click(Admin + "UserInfo/ButtonNext");
        Assert.Equal(0, Sent("usr/searchUsr"));
        // Raising page_cnt in the cached result lets next move to page 2, where no rows come back.
        // Previous then reloads page 1, making two searches in all.
        Businesses.Instance.mSearchUsers.info.pageInfo.page_cnt = 2;
        TestScene.Click(Admin + "UserInfo/ButtonNext");
        Assert.Contains(Admin + "UserInfo/CurrentPage: 2", TestScene.Screen);
        Assert.Empty(Object.FindObjectsOfType<AdminUserItem>());
        TestScene.Click(Admin + "UserInfo/ButtonPrevious");
        Assert.Equal(count, Object.FindObjectsOfType<AdminUserItem>().Length);
        Assert.Equal(2, Sent("usr/searchUsr"));
        TestScene.Click(Admin + "UserInfo/ButtonAddUser");
        Assert.True(On(Admin + "UserInfo/AddUser"));
    }

    [Fact]
    public void StaffRowButtonTogglesTheAccountAndReloadsPageOne()
    {
        AdminAt(null);
        // The row button toggles the account and the list reloads page one, so the row is looked
        // up again before each check.
        Press(Staffer("张伟").m_buttonOperate);
        Assert.Equal("已禁用", Staffer("张伟").m_textStatus.text);
        Assert.Equal("启用", Staffer("张伟").m_buttonOperate.GetComponentInChildren<Text>().text);
        Assert.Equal("1", Object.FindObjectOfType<AdminUserInfoUI>().m_textCurrentPage.text);
        Press(Staffer("张伟").m_buttonOperate);
        Assert.Equal("已启用", Staffer("张伟").m_textStatus.text);
    }

    [Fact]
    public void CustomerListShowsTheAdminsCustomersAndTheDetail()
    {
        AdminAt("ButtonCustomer");
        var list = Businesses.Instance.mSearchCustomer.info.list;
        Assert.Equal(list.Count, Object.FindObjectsOfType<CustomerItem>().Length);
        // Every fetched customer has pid 1. The customer that the staff test later finds on the
        // staff screen is not among the admin's rows.
        Assert.All(list, c => Assert.Equal(1, c.pid));
        Assert.DoesNotContain("周女士", TestScene.Screen);
        Press(Customer("13700000002").m_buttonDetail);
        Assert.Contains(Admin + "CustomerDetail/Name: 刘先生", TestScene.Screen);
        Assert.Contains(Admin + "CustomerDetail/Sex: 男", TestScene.Screen);
    }

    [Fact]
    public void CustomerSearchShowsTheStoredImageOrSaysThereIsNone()
    {
        AdminAt("ButtonCustomer");
        Press(Customer("13700000001").m_btnSearch);
        ScrollImage view = BusinessUIManager.Instance.m_scrollImage;
        Assert.True(view.gameObject.activeSelf);
        Assert.Equal(16, view.m_rawImage.texture.width);
        TestScene.Click("Canvas/Business/ScrollImage/ButtonClose");
        // A customer without a stored image gets a message box instead, and the image view stays
        // closed.
        Press(Customer("13700000004").m_btnSearch);
        Assert.Contains("MessageBox(Clone)/Content: 未查询到数据，请先上传", TestScene.Screen);
        Assert.False(view.gameObject.activeSelf);
        TestScene.Click(Sure);
        // Offline, the search shows the network error panel and still leaves the view closed.
        TestScene.Offline(() => Press(Customer("13700000001").m_btnSearch));
        Assert.True(On("Canvas/Business/NetworkError"));
        Assert.False(view.gameObject.activeSelf);
    }

    [Fact]
    public void CustomerUploadStoresThePictureAndReplacesAnOldOneOnConfirm()
    {
        // DevicePictures.PicturePath is pointed at a temporary 40 by 30 JPEG. The finally block
        // restores the old path and deletes the directory for the tests that follow.
        string dir = Directory.CreateTempSubdirectory("tbiz").FullName, picked = DevicePictures.PicturePath;
        DevicePictures.PicturePath = Path.Combine(dir, "face.jpg");
        File.WriteAllBytes(DevicePictures.PicturePath, new Texture2D(40, 30).EncodeToJPG());
        try
        {
            AdminAt("ButtonCustomer");
            // The first upload for this customer succeeds straight away. The second finds the
            // stored picture and asks before overwriting it.
            Press(Customer("13700000002").m_btnUpload);
            Assert.Contains("MessageBox(Clone)/Content: 上传成功", TestScene.Screen);
            TestScene.Click(Sure);
            Press(Customer("13700000002").m_btnUpload);
            Assert.Contains("MessageBox(Clone)/Content: 已存在数据，是否覆盖？", TestScene.Screen);
            // Confirming the overwrite deletes the old image with exactly one delCommImg request,
            // and then uploads again.
            TestScene.Click(Sure);
            Assert.Contains("MessageBox(Clone)/Content: 上传成功", TestScene.Screen);
            Assert.Equal(1, Sent("com/delCommImg"));
            TestScene.Click(Sure);
            // A search now shows the 40-pixel-wide upload rather than an earlier picture.
            Press(Customer("13700000002").m_btnSearch);
            Assert.Equal(40, BusinessUIManager.Instance.m_scrollImage.m_rawImage.texture.width);

            // The network goes down once the customer's images were searched: the upload is not reported as done.
            int searched = Sent("com/searchCommImg");
            // The click is sent without running to idle, and single frames run until the image
            // search is logged. The rest of the upload then runs offline, so it fails after the
            // search.
            Customer("13700000004").m_btnUpload.OnPointerClick(new PointerEventData(EventSystem.current));
            while (Sent("com/searchCommImg") == searched) EngineLoop.RunFrame();
            TestScene.Offline(() => EngineLoop.RunUntilIdle());
            Assert.True(On("Canvas/Business/NetworkError"));
            Assert.DoesNotContain("上传成功", TestScene.Screen);
        }
        finally
        {
            DevicePictures.PicturePath = picked;
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void AdminTitleSwitchesSectionsAndQuitsToStaffLogin()
    {
        AdminAt("ButtonCustomer");
        Assert.True(On(Admin + "CustomerInfo") && !On(Admin + "UserInfo") && !On(Admin + "DataManager"));
        Assert.True(On(Admin + "Title/ButtonCustomer/Select") && !On(Admin + "Title/ButtonUser/Select"));
        var title = Object.FindObjectOfType<BusinessAdminTitle>();
        // The selected tab's label takes the colour (8, 255, 234) out of 255, while the other
        // labels stay white.
        Assert.Equal(new Color(8 / 255f, 1f, 234 / 255f), title.m_buttonCustomer.GetComponentInChildren<Text>().color);
        Assert.Equal(Color.white, title.m_buttonUser.GetComponentInChildren<Text>().color);
        TestScene.Click(Admin + "Title/ButtonDataMgr");
        Assert.True(On(Admin + "DataManager") && !On(Admin + "CustomerInfo") && On(Admin + "Title/ButtonDataMgr/Select"));
        TestScene.Click(Admin + "Title/ButtonUser");
        Assert.True(On(Admin + "UserInfo") && !On(Admin + "DataManager"));
        BusinessUIManager.Instance.ShowSoftInfoUI();
        Assert.True(On(Admin + "Title") && !On(Admin + "UserInfo") && !On(Admin + "CustomerInfo") && !On(Admin + "DataManager"));
        // Quit asks first. Confirming it leaves the admin screen for the staff login together with
        // the StartHelp panel.
        TestScene.Click(Admin + "Title/ButtonQuit");
        Assert.Contains("MessageBox(Clone)/Content: 是否切换到员工登录？", TestScene.Screen);
        TestScene.Click(Sure);
        Assert.True(On(Login + "Staff") && On("Canvas/Business/StartHelp") && !On(Admin));
    }

    [Fact]
    public void MachineNameIsStoredWithTheDeviceNameAndEmptyKeepsThePanel()
    {
        TestScene.Business();
        BusinessUIManager.Instance.ShowAdminMachNameUI();
        EngineLoop.RunUntilIdle();
        // Confirming with an empty name keeps the panel open.
        TestScene.Click("Canvas/Business/AdminMachName/ButtonSure");
        Assert.True(On("Canvas/Business/AdminMachName"));
        SceneHost.Type("Canvas/Business/AdminMachName/InputMachName", "front");
        TestScene.Click("Canvas/Business/AdminMachName/ButtonSure");
        Assert.False(On("Canvas/Business/AdminMachName"));
        // The stored name is the device name, an underscore, then the typed text.
        Assert.Equal(SystemInfo.deviceName + "_front", Businesses.Instance.AdminMachNameCache);
    }

    [Fact]
    public void SoftwareTabListsApiAccountsAndBindingIsRefused()
    {
        EnsurePaid();
        AdminAt("ButtonDataMgr");
        string screen = TestScene.Screen;
        Assert.Contains("Container/Item(Clone)/Name: 旗舰版 一年", screen);
        Assert.Contains("Container/Item(Clone)/ExpireTm: 2099-12-31", screen);
        Assert.DoesNotContain("已绑定", screen);
        Assert.True(On(Admin + "DataManager/ApiAccountDetail/NoRest"));
        // Only active rows are kept, since enumerating the container's Transform also yields
        // inactive children.
        var rows = Object.FindObjectOfType<ApiAccountDetail>().m_tranContainer.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
        Button Bind(string status) { return rows.First(t => t.Find("Status").GetComponent<Text>().text == status).Find("Button").GetComponent<Button>(); }
        Assert.False(Bind("已过期").interactable);
        Press(Bind("未绑定"));
        Assert.True(On("Canvas/Business/AdminMachName"));
        Businesses.Instance.AdminMachNameCache = "pc_front";
        Press(Bind("未绑定"));
        Assert.Contains("MessageBox(Clone)/Content: 绑定失败：", TestScene.Screen);
    }

    [Fact]
    public void StaffTitleBarVerifiesHandsOverAndQuits()
    {
        TestScene.Business();
        TestScene.LoginStaff("1001");
        Assert.NotNull(Object.FindObjectOfType<BusinessUserTitle>().m_imagePhoto.texture);
        Assert.False(On(Staff + "Title/Manager"));
        // ButtonControl opens Verification. Verifying with the logged-in account reveals the
        // Manager menu and closes Verification.
        TestScene.Click(Staff + "Title/ButtonControl");
        SceneHost.Type(Staff + "Verification/InputAccount", "1001");
        TestScene.Click(Staff + "Verification/ButtonVerify");
        Assert.True(On(Staff + "Title/Manager") && !On(Staff + "Verification"));
        TestScene.Click(Staff + "Title/ButtonControl");
        Assert.False(On(Staff + "Verification"));
        TestScene.Click(Staff + "Title/Manager/ButtonCustomerInfo");
        Assert.Contains(Staff + "CustomerInfo/Content/CustomerItem(Clone)/Name: 周女士", TestScene.Screen);
        TestScene.Click(Staff + "Title/Manager/ButtonSetting");
        Assert.True(On(Staff + "Setting") && !On(Staff + "CustomerInfo"));
        TestScene.Click(Staff + "Title/ButtonCustomerLogin");
        Assert.False(On(Staff));
        // Showing the staff screen again hides the Manager menu, so verification is needed once
        // more.
        BusinessUIManager.Instance.ShowUserManagerUI();
        Assert.False(On(Staff + "Title/Manager"));
        TestScene.Click(Staff + "Title/ButtonQuit");
        TestScene.Click(Sure);
        Assert.True(On(Login + "Staff") && !On(Staff));
        BusinessUIManager.Instance.ShowUserManagerUI();
        TestScene.Click(Staff + "Title/ButtonQuitApp");
        Assert.Contains("MessageBox(Clone)/Content: 是否退出程序？", TestScene.Screen);
        TestScene.Click(Sure);
        Assert.True(EngineLoop.QuitRequested);
    }

    [Fact]
    public void WindowControlsMinimiseToggleFullScreenAndConfirmClose()
    {
        TestScene.Business();
        Assert.Contains("Canvas/Environment: 测试", TestScene.Screen);
        SetWindowSize.Instance.RestoreWindow();
        TestScene.Click("Canvas/ButtonMin");
        Assert.Equal(2, LastShowWindowCommand());
        // The window button alternates between a 1280 by 720 window and full screen at 1920 wide.
        TestScene.Click("Canvas/ButtonWindow");
        Assert.True(!Screen.fullScreen && Screen.width == 1280 && Screen.height == 720);
        TestScene.Click("Canvas/ButtonWindow");
        Assert.True(Screen.fullScreen && Screen.width == 1920);
        // Close only asks. Quitting waits for the confirmation, which also logs Application.Quit.
        TestScene.Click("Canvas/ButtonClose");
        Assert.False(EngineLoop.QuitRequested);
        TestScene.Click(Sure);
        Assert.True(EngineLoop.QuitRequested);
        Assert.Contains("Log: Application.Quit", TestScene.Logs);
    }

    [Fact]
    public void FailingListLoadIsRetriedThenShowsNetworkErrorAndEndsTheWait()
    {
        AdminAt(null);
        // With two retries, the customer-map search is sent three times: the first attempt plus
        // two retries.
        BusinessWebMgr.Instance.RetryCount = 2;
        // Inside Offline every attempt fails. After the last one, the network error panel shows
        // and the waiting mask is hidden again.
        TestScene.Offline(() =>
        {
            TestScene.Logs.Clear();
            TestScene.Click(Admin + "Title/ButtonCustomer");
            Assert.Equal(3, Sent("third/searchUcMap"));
            Assert.True(On("Canvas/Business/NetworkError"));
            Assert.False(BusinessWebMgr.Instance.m_imageMask.activeSelf);
        });
    }

    [Fact]
    public void LookUpsAnswerFromTheDataTheScreensFetched()
    {
        EnsurePaid();
        AdminAt("ButtonCustomer");
        // Opening the data tab after the customer tab leaves both customer and API account data
        // fetched for the look-ups below.
        TestScene.Click(Admin + "Title/ButtonDataMgr");
        Businesses b = Businesses.Instance;
        Assert.True(b.IsRegisterCustomer("13700000002"));
        Assert.False(b.IsRegisterCustomer("13700000003"));
        Assert.Equal(1, b.GetApiPriceDataById(11).apiId);
        Assert.Null(b.GetApiPriceDataById(99));
        var accounts = b.mSearchApiAccount.info.list;
        var map = new Dictionary<int, ApiAccountInfo>();
        // SearchApiAccount fills the map with the fetched accounts of API 1, keyed by account id
        // in list order.
        b.SearchApiAccount(1, ref map);
        Assert.Equal(accounts.Where(a => a.apiId == 1).Select(a => a.id), map.Keys);
        // The account found by id is the very object held in the map, not a copy. An unknown id
        // gives null.
        Assert.Same(map.Values.Last(), b.SearchApiAccountByApiAccId(map.Keys.Last()));
        Assert.Null(b.SearchApiAccountByApiAccId(-1));
        var prices = new Dictionary<int, ApiPriceInfo>();
        b.SearchApiPrice(1, ref prices);
        Assert.Equal(new[] { 11 }, prices.Keys);
        var priceList = new List<ApiPriceInfo>();
        b.SearchApiPrice(2, ref priceList);
        Assert.Equal(12, Assert.Single(priceList).id);
        // Rest and call counts of price 11 are sums over every fetched account on that price. The
        // call count must reach 3 while the paid accounts are present.
        Assert.Equal(accounts.Where(a => a.apiPrice.id == 11).Sum(a => a.restCnt), b.GetApiRestCnt(11));
        Assert.Equal(accounts.Where(a => a.apiPrice.id == 11).Sum(a => a.callCnt), b.GetApiCallCnt(11));
        Assert.True(b.GetApiCallCnt(11) >= 3);
        Assert.Equal("3D面具旗舰版", b.GetApiNameByPkgCode("FaceLiftIng-101"));
        Assert.Null(b.GetApiNameByPkgCode("FaceLiftIng-999"));
        // GetUniqueIdentify is private, so it is called through reflection. It must equal the
        // physical address of the first network interface whose address string is not empty.
        string id = (string)typeof(Businesses).GetMethod("GetUniqueIdentify", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(b, null);
        Assert.Equal(NetworkInterface.GetAllNetworkInterfaces().Select(n => n.GetPhysicalAddress().ToString()).First(m => m != ""), id);
    }
}
