// The host's part: the business scene as the player would load it (objects, components and the
// references between them), built on the engine stand-in. Everything is built inactive, wired,
// then woken, as a scene load sets fields before Awake.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class BusinessScene
{
    /// <summary>
    /// Build copies this into AppMain.mLocalVersion before AppMain wakes.
    /// </summary>
    public const string LocalVersion = "1.0.0";

    /// <summary>
    /// Builds the whole tree before anything wakes: prefab templates first, then each root with its
    /// children, then every reference wired by assignment or through Set, and only at the end are
    /// the roots switched on. Node and Comp leave every parentless object inactive, so no component
    /// here reaches Awake or Start while its fields are unset. Moving the activation loop earlier
    /// would let components wake with references still unassigned.
    /// </summary>
    public static void Build()
    {
        // Template holder. It has no parent, so Node leaves it inactive, and it is not in the
        // activation loop, so the templates under it stay inactive in hierarchy and are not seen
        // by SceneHost.FindActive or Screen.
        var prefabs = Node("Prefabs", null, false).transform;
        // MessageBoxUI.Create loads this same path with Resources.Load and instantiates it, so the
        // two strings must match.
        Resources.Register("TipTools/MessageBox", MessageBox(prefabs));
        Resources.Register("TipTools/Toast", Toast(prefabs));

        // Each manager is its own parentless root, and its fields are set here while it is still
        // inactive.
        var app = Comp<AppMain>("AppMain", null);
        app.mLocalVersion = LocalVersion;
        app.mVersionType = 1;
        var businesses = Comp<Businesses>("Businesses", null);
        var web = Comp<BusinessWebMgr>("BusinessWebMgr", null);
        var window = Comp<SetWindowSize>("SetWindowSize", null);
        var events = Comp<UnityEngine.EventSystems.EventSystem>("EventSystem", null);

        // The Canvas root carries the UI manager, and every visible panel hangs below it.
        var ui = Comp<BusinessUIManager>("Canvas", null);
        var canvas = ui.transform;
        ui.m_textEnvironment = Label(canvas, "Environment", "");
        ui.m_buttonMin = Btn(canvas, "ButtonMin", "—");
        ui.m_buttonWindow = Btn(canvas, "ButtonWindow", "□");
        // The close button has no field on the manager; its click goes straight to OnCloseClick.
        Btn(canvas, "ButtonClose", "×").onClick.AddListener(ui.OnCloseClick);
        // Business is active itself but stays inactive in hierarchy until the Canvas root is
        // switched on.
        var business = Node("Business", canvas).transform;
        ui.m_objCanvas = business.gameObject;
        // Set writes through reflection, so it also reaches fields that are not public; the string
        // must be the exact field name.
        Set(ui, "m_UserLoginUI", UserLogin(business));
        Set(ui, "m_UserManagerUI", UserManager(business));
        Set(ui, "m_AdminManagerUI", AdminManager(business));
        // Panel builds the inactive panel with its message and hands back the close button through
        // the out parameter, which is then stored on the panel.
        var netError = Panel<NetworkErrorUI>(business, "NetworkError", "网络连接失败，请检查网络", out var netClose);
        netError.m_buttonClose = netClose;
        Set(ui, "m_NetworkErrorUI", netError);
        // Built inactive, like the other panels under Business, so it shows only once something
        // activates it.
        var machName = Comp<AdminMachNameUI>("AdminMachName", business, false);
        Label(machName.transform, "Title", "请输入设备名称");
        machName.m_inputMachName = Input(machName.transform, "InputMachName");
        machName.m_textAdminMachName = Label(machName.transform, "MachName", "");
        machName.m_btnSure = Btn(machName.transform, "ButtonSure", "确定");
        Set(ui, "m_AdminMachNameUI", machName);
        var help = Comp<IntroUI_standalone>("StartHelp", business, false);
        Label(help.transform, "Title", "使用帮助：商家先用手机验证码登录，员工再用工号登录");
        help.closeButton = Btn(help.transform, "ButtonClose", "关闭");
        help.okButton = Btn(help.transform, "ButtonOk", "知道了");
        // This slot takes the GameObject, not the component.
        Set(ui, "m_StartHelpUI", help.gameObject);
        var scroll = Comp<ScrollImage>("ScrollImage", business, false);
        scroll.m_rawImage = Comp<RawImage>("Image", scroll.transform);
        scroll.m_buttonClose = Btn(scroll.transform, "ButtonClose", "关闭");
        ui.m_scrollImage = scroll;
        // The wait mask starts hidden, and only BusinessWebMgr holds a reference to it.
        var mask = Comp<Image>("WaitMask", canvas, false);
        Label(mask.transform, "Text", "请稍候…");
        web.m_imageMask = mask.gameObject;

        // Created last, after every panel reference is in place.
        var root = Comp<BusinessManagerRoot>("BusinessManagerRoot", null);

        // Activation follows this array order, so AppMain's tree wakes first and
        // BusinessManagerRoot's last; the Prefabs root is not in the list.
        foreach (Component c in new Component[] { app, businesses, web, window, events, ui, root })
            c.gameObject.SetActive(true);
    }

    /// <summary>
    /// Builds two login sections under one inactive panel: phone plus check code for the merchant,
    /// an account number for staff, and a switch button outside both sections.
    /// </summary>
    static UserLoginUI UserLogin(Transform parent)
    {
        var login = Comp<UserLoginUI>("UserLogin", parent, false);
        var t = login.transform;
        var admin = Node("Admin", t).transform;
        Label(admin, "Title", "商家登录");
        login.m_inputPhone = Input(admin, "InputPhone");
        login.m_inputChkCode = Input(admin, "InputChkCode");
        login.m_buttonGetChkCode = Btn(admin, "ButtonGetChkCode", "获取验证码");
        login.m_buttonAdminLogin = Btn(admin, "ButtonLogin", "登录");
        var staff = Node("Staff", t).transform;
        Label(staff, "Title", "员工登录");
        login.m_inputAccount = Input(staff, "InputAccount");
        login.m_buttonStaffLogin = Btn(staff, "ButtonLogin", "登录");
        // Stores the section roots themselves as well as the controls inside them.
        login.m_objAdmin = admin.gameObject;
        login.m_objStaff = staff.gameObject;
        login.m_buttonSwitch = Btn(t, "ButtonSwitch", "切换登录方式");
        return login;
    }

    /// <summary>
    /// The title bar is active within the panel, while each content section below starts hidden:
    /// Section, CustomerList and the explicit false flag all create inactive objects.
    /// </summary>
    static UserManagerUI UserManager(Transform parent)
    {
        var mgr = Comp<UserManagerUI>("UserManager", parent, false);
        var t = mgr.transform;
        var title = Comp<BusinessUserTitle>("Title", t);
        var tt = title.transform;
        title.m_imagePhoto = Comp<RawImage>("Photo", tt);
        title.m_textName = Label(tt, "Name", "");
        // The customer info and setting buttons live under this Manager node, so hiding the node
        // hides both.
        title.m_goUserManager = Node("Manager", tt);
        title.m_buttonCustomerInfo = Btn(title.m_goUserManager.transform, "ButtonCustomerInfo", "客户信息");
        title.m_buttonSetting = Btn(title.m_goUserManager.transform, "ButtonSetting", "设置");
        title.m_buttonControl = Btn(tt, "ButtonControl", "管理");
        title.m_buttonCustomerLogin = Btn(tt, "ButtonCustomerLogin", "交给客户");
        title.m_buttonQuit = Btn(tt, "ButtonQuit", "退出账号");
        title.m_buttonQuitApp = Btn(tt, "ButtonQuitApp", "退出程序");
        // TakePhoto builds its root active, but it still sits inside the hidden UserManager panel.
        mgr.m_goCustomerLogin = TakePhoto(t).gameObject;
        mgr.m_goCustomerControl = Section(t, "CustomerControl", "客户管理");
        mgr.m_goCustomerSearch = Section(t, "CustomerSearch", "客户查询");
        mgr.m_goCustomerInfo = CustomerList(t, "CustomerInfo").gameObject;
        mgr.m_goSetting = Section(t, "Setting", "设置");
        mgr.m_goVerification = Node("Verification", t, false);
        Label(mgr.m_goVerification.transform, "Title", "请输入员工账号验证身份");
        mgr.m_inputVerifyAccount = Input(mgr.m_goVerification.transform, "InputAccount");
        mgr.m_buttonVerify = Btn(mgr.m_goVerification.transform, "ButtonVerify", "验证");
        return mgr;
    }

    /// <summary>
    /// Same shape as UserManager: active title tabs and user list, then hidden customer list,
    /// customer detail and software sections.
    /// </summary>
    static AdminManagerUI AdminManager(Transform parent)
    {
        var mgr = Comp<AdminManagerUI>("AdminManager", parent, false);
        var t = mgr.transform;
        var title = Comp<BusinessAdminTitle>("Title", t);
        var tt = title.transform;
        title.m_imagePhoto = Comp<RawImage>("Photo", tt);
        title.m_textName = Label(tt, "Name", "");
        // Tab gives each tab button an Image and a hidden Select child.
        title.m_buttonUser = Tab(tt, "ButtonUser", "员工管理");
        title.m_buttonCustomer = Tab(tt, "ButtonCustomer", "客户管理");
        title.m_buttonDataMgr = Tab(tt, "ButtonDataMgr", "软件管理");
        title.m_buttonQuit = Btn(tt, "ButtonQuit", "切换员工");

        var users = Comp<AdminUserInfoUI>("UserInfo", t);
        var ut = users.transform;
        users.m_textName = Label(ut, "Name", "");
        users.m_textCertification = Label(ut, "Certification", "");
        users.m_buttonAddUser = Btn(ut, "ButtonAddUser", "添加员工");
        users.m_buttonPrevious = Btn(ut, "ButtonPrevious", "上一页");
        users.m_buttonNext = Btn(ut, "ButtonNext", "下一页");
        users.m_textCurrentPage = Label(ut, "CurrentPage", "");
        users.m_textTotalPage = Label(ut, "TotalPage", "");
        users.m_tranContainer = Node("Container", ut).transform;
        // Inactive row template with a back reference to the list that owns it; the list keeps it
        // in m_goUserItem.
        var item = Comp<AdminUserItem>("UserItem", ut, false);
        item.m_uiUserInfo = users;
        item.m_textPhone = Label(item.transform, "Phone", "");
        item.m_textNickName = Label(item.transform, "NickName", "");
        item.m_textStatus = Label(item.transform, "Status", "");
        item.m_buttonOperate = Btn(item.transform, "ButtonOperate", "");
        users.m_goUserItem = item.gameObject;
        users.m_goAddUser = Section(ut, "AddUser", "添加员工");
        users.m_goAddUser.SetActive(false);
        // The field receives the AdminUserInfoUI component itself.
        mgr.m_goUserInfo = users;

        mgr.m_goCustomerInfo = CustomerList(t, "CustomerInfo").gameObject;
        var detail = Comp<CustomerDetail>("CustomerDetail", t, false);
        // Each label is named after its field with the six-letter m_text prefix cut off, so
        // m_textRevisitPlan gives a child named RevisitPlan; Set fills the fields by reflection.
        foreach (var f in new[] { "m_textName", "m_textSex", "m_textAge", "m_textDemand", "m_textRevisitPlan" })
            Set(detail, f, Label(detail.transform, f.Substring(6), ""));
        detail.m_buttonClose = Btn(detail.transform, "ButtonClose", "关闭");
        mgr.m_goCustomerDetail = detail.gameObject;

        var software = Comp<SoftwareInfoUI>("DataManager", t, false);
        Label(software.transform, "Title", "软件账户");
        // Built inactive under the software panel, which is inactive too, and given a back
        // reference to it.
        var accounts = Comp<ApiAccountDetail>("ApiAccountDetail", software.transform, false);
        var at = accounts.transform;
        accounts.m_softwareUI = software;
        accounts.m_btnClose = Btn(at, "ButtonClose", "关闭");
        accounts.m_tranContainer = Node("Container", at).transform;
        // Template row: a plain inactive node with three labels and a button; it has no component
        // of its own and is kept only as a GameObject.
        var row = Node("Item", at, false).transform;
        foreach (var n in new[] { "Name", "Status", "ExpireTm" }) Label(row, n, "");
        Btn(row, "Button", "绑定");
        accounts.m_itemObj = row.gameObject;
        accounts.m_noRestObj = Section(at, "NoRest", "剩余次数不足，请前往商城购买");
        software.m_apiAccountDetail = accounts;
        mgr.m_goDataManagerUI = software.gameObject;
        return mgr;
    }

    /// <summary>
    /// Called once for each manager panel, so each list gets its own Content container and its own
    /// inactive CustomerItem template; name becomes the root's name.
    /// </summary>
    static CustomerInfoUI CustomerList(Transform parent, string name)
    {
        var list = Comp<CustomerInfoUI>(name, parent, false);
        list.m_tranContent = Node("Content", list.transform).transform;
        var item = Comp<CustomerItem>("CustomerItem", list.transform, false);
        var it = item.transform;
        // Same prefix cut as in AdminManager: m_textLoginTime becomes a child named LoginTime.
        foreach (var f in new[] { "m_textName", "m_textPhone", "m_textSex", "m_textLoginTime", "m_textLeader" })
            Set(item, f, Label(it, f.Substring(6), ""));
        item.m_buttonDetail = Btn(it, "ButtonDetail", "详情");
        item.m_btnUpload = Btn(it, "ButtonUpload", "上传");
        item.m_btnSearch = Btn(it, "ButtonSearch", "查看");
        list.m_goCustomerItem = item.gameObject;
        return list;
    }

    /// <summary>
    /// Photo intake panel. Page one holds the photo and scan sources, previews, gender choice and
    /// sample toggles; page two, hidden, holds the phone lookup; a hidden QR code box sits beside
    /// them.
    /// </summary>
    static TakePhotoUI TakePhoto(Transform parent)
    {
        var ui = Comp<TakePhotoUI>("CustomerLogin", parent);
        var t = ui.transform;
        ui.m_page1 = Node("Page1", t);
        ui.m_page2 = Node("Page2", t, false);
        var p1 = ui.m_page1.transform;
        var p2 = ui.m_page2.transform;
        ui.m_objTips = Section(t, "Tips", "请上传正脸照片，左右侧脸可选");
        ui.m_objTips2 = Section(t, "Tips2", "拍摄时请保持正确身高距离");
        ui.m_objTips3 = Section(t, "Tips3", "等待同步模型数据…");
        ui.m_objTips.SetActive(false);
        ui.m_objTips3.SetActive(false);
        ui.m_btnCloseTips2 = Btn(ui.m_objTips2.transform, "ButtonClose", "关闭");
        // The three source toggles share this ToggleGroup.
        var sources = Comp<ToggleGroup>("Source", t);
        ui.m_togglePhoto = Tog(sources.transform, "TogglePhoto", "照片", sources);
        ui.m_toggleScan = Tog(sources.transform, "ToggleScan", "扫描仪", sources);
        ui.m_toggleUser = Tog(sources.transform, "ToggleUser", "用户登录", sources);
        // Only a toggle turning on calls InitUI: photo selects mode 0 and scan selects mode 1; the
        // user toggle gets no listener here.
        ui.m_togglePhoto.onValueChanged.AddListener(on => { if (on) ui.InitUI(0); });
        ui.m_toggleScan.onValueChanged.AddListener(on => { if (on) ui.InitUI(1); });
        ui.m_objFromPhoto = Node("FromPhoto", p1);
        ui.m_objFromScan = Node("FromScan", p1, false);
        var fp = ui.m_objFromPhoto.transform;
        ui.m_OpenCameraBtn = Btn(fp, "ButtonCamera", "拍照");
        ui.m_OpenGalleryBtn = Btn(fp, "ButtonGallery", "正脸照片");
        ui.m_OpenGalleryLeftBtn = Btn(fp, "ButtonGalleryLeft", "左侧照片");
        ui.m_OpenGalleryRightBtn = Btn(fp, "ButtonGalleryRight", "右侧照片");
        // The rotation buttons call the panel directly rather than through a field.
        Btn(fp, "ButtonRotateLeft", "左转").onClick.AddListener(ui.OnRotateLeft);
        Btn(fp, "ButtonRotateRight", "右转").onClick.AddListener(ui.OnRotateRight);
        ui.m_RawImage = Photo(fp, "Front");
        ui.m_RawImageLeft = Photo(fp, "Left");
        ui.m_RawImageRight = Photo(fp, "Right");
        ui.okbutton = Btn(p1, "ButtonOk", "修补模型");
        ui.introButton = Btn(p1, "ButtonIntro", "说明");
        ui.loadText = Label(p1, "LoadText", "");
        var gender = Comp<ToggleGroup>("Gender", p1);
        ui.m_toggleMale = Tog(gender.transform, "ToggleMale", "男", gender);
        ui.m_toggleFemale = Tog(gender.transform, "ToggleFemale", "女", gender);
        // Both lists are filled together below, so listToggle[i] and listTexture[i] belong to the
        // same sample.
        ui.listToggle = new List<Toggle>();
        ui.listTexture = new List<RawImage>();
        foreach (var n in new[] { "SamplePhoto", "SampleFemale", "SampleScan" })
        {
            // Sample toggles have no group and use their name as label; each gets a hidden Select
            // child and a RawImage holding a 360 by 640 texture.
            var toggle = Tog(p1, n, n, null);
            Node("Select", toggle.transform, false);
            ui.listToggle.Add(toggle);
            var sample = Comp<RawImage>("Texture", toggle.transform);
            sample.texture = new Texture2D(360, 640);
            ui.listTexture.Add(sample);
        }
        ui.m_inputPhone = Input(p2, "InputPhone");
        Btn(p2, "ButtonLoad", "读取客户数据").onClick.AddListener(ui.GetUserDataW);
        ui.m_uiQRCode = Node("QRCode", t, false);
        ui.m_imageQRCode = Comp<RawImage>("Image", ui.m_uiQRCode.transform);
        ui.m_buttonClose = Btn(ui.m_uiQRCode.transform, "ButtonClose", "关闭");
        ui.m_buttonClose2 = Btn(ui.m_uiQRCode.transform, "ButtonClose2", "完成");
        // The QR button sits outside the hidden QR box, while close, done and generate sit inside
        // it.
        ui.m_buttonQRCode = Btn(t, "ButtonQRCode", "App二维码");
        ui.m_buttonGenerate = Btn(ui.m_uiQRCode.transform, "ButtonGenerate", "生成");
        ui.m_btnLoadModel = Btn(p1, "ButtonLoadModel", "预览模型");
        var upload = Comp<UploadPhoto>("UploadPhoto", t);
        // UploadPhoto reads the same male toggle that the panel uses.
        upload.maleToggle = ui.m_toggleMale;
        return ui;
    }

    /// <summary>
    /// Adds a RawImage with the given name and fixes its rect at 600 by 800; it is used for the
    /// front, left and right previews.
    /// </summary>
    static RawImage Photo(Transform parent, string name)
    {
        var image = Comp<RawImage>(name, parent);
        image.GetComponent<RectTransform>().sizeDelta = new Vector2(600f, 800f);
        return image;
    }

    /// <summary>
    /// Template for MessageBoxUI.Create, which fills m_textContent and may relabel a button through
    /// the Text child that Btn adds.
    /// </summary>
    static GameObject MessageBox(Transform parent)
    {
        var box = Comp<MessageBoxUI>("MessageBox", parent);
        box.m_textContent = Label(box.transform, "Content", "");
        box.m_buttonSure = Btn(box.transform, "ButtonSure", "确定");
        box.m_buttonCancel = Btn(box.transform, "ButtonCancel", "取消");
        return box.gameObject;
    }

    /// <summary>
    /// Toast template: an Animator on the root, with the message label nested under the Image
    /// child.
    /// </summary>
    static GameObject Toast(Transform parent)
    {
        var toast = Comp<Toast_box>("Toast", parent);
        toast.gameObject.AddComponent<Animator>();
        toast.image = Comp<Image>("Image", toast.transform);
        toast.message = Label(toast.image.transform, "Message", "");
        return toast.gameObject;
    }

    /// <summary>
    /// Generic over the panel component, so the close button comes back through out instead of
    /// being assigned to a known field.
    /// </summary>
    static T Panel<T>(Transform parent, string name, string text, out Button close) where T : Component
    {
        var panel = Comp<T>(name, parent, false);
        Label(panel.transform, "Text", text);
        close = Btn(panel.transform, "ButtonClose", "确定");
        return panel;
    }

    /// <summary>
    /// Returns an inactive node holding a Title label.
    /// </summary>
    static GameObject Section(Transform parent, string name, string title)
    {
        var go = Node(name, parent, false);
        Label(go.transform, "Title", title);
        return go;
    }

    static Button Tab(Transform parent, string name, string label)
    {
        var button = Btn(parent, name, label);
        Comp<Image>("Image", button.transform);
        Node("Select", button.transform, false);
        return button;
    }

    /// <summary>
    /// Deactivates the new object before parenting and leaves it active only when active is true
    /// and it has a parent, so a root is always inactive. For example, Node("Prefabs", null, false)
    /// stays off, and Node("Business", canvas) is active itself but waits for its root.
    /// </summary>
    static GameObject Node(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        // false keeps the new object's local position, rotation and scale instead of preserving
        // its world placement.
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active && parent != null);
        return go;
    }

    /// <summary>
    /// The component is added while its object is inactive, so it cannot wake before the caller
    /// assigns its fields; the requested state is applied afterwards, and a root is still never
    /// left active.
    /// </summary>
    static T Comp<T>(string name, Transform parent, bool active = true) where T : Component
    {
        var go = Node(name, parent, false);
        T c = go.AddComponent<T>();
        go.SetActive(active && parent != null);
        return c;
    }

    static Text Label(Transform parent, string name, string text)
    {
        var label = Comp<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// Every button gets a child Text named Text holding its label; SceneHost.Screen skips empty
    /// labels.
    /// </summary>
    static Button Btn(Transform parent, string name, string label)
    {
        var button = Comp<Button>(name, parent);
        Label(button.transform, "Text", label);
        return button;
    }

    static InputField Input(Transform parent, string name)
    {
        var input = Comp<InputField>(name, parent);
        // The input shows its text through its own child label.
        input.textComponent = Label(input.transform, "Text", "");
        return input;
    }

    static Toggle Tog(Transform parent, string name, string label, ToggleGroup group)
    {
        var toggle = Comp<Toggle>(name, parent);
        Label(toggle.transform, "Label", label);
        // group may be null, as for the sample toggles, which leaves the toggle independent.
        toggle.group = group;
        return toggle;
    }

    /// <summary>
    /// Finds an instance field, public or not, on the target's runtime type by exact name and
    /// writes the value; an unknown name makes GetField return null, so SetValue throws.
    /// </summary>
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
