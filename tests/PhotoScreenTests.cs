using System;
using System.IO;
using System.Linq;
using ICODES.STUDIO.WWebView;
using UnityEngine;
using Xunit;

public class PhotoScreenTests
{
    /// <summary>
    /// Path prefix of the customer-login screen. Every click and toggle path in these tests is
    /// built on it.
    /// </summary>
    const string P = "Canvas/Business/UserManager/CustomerLogin/";

    /// <summary>
    /// Builds the business scene, then logs in as staff account "1001". LoginStaff performs an
    /// admin login first and needs the scene in place, so Business must come first. Returns the
    /// screen's singleton.
    /// </summary>
    static TakePhotoUI Staff()
    {
        TestScene.Business();
        TestScene.LoginStaff("1001");
        return TakePhotoUI.Instance;
    }

    /// <summary>
    /// Writes a w×h JPEG whose red rises along x and green along y, so every position has its own
    /// colour for the rotation checks. The file name carries the size, so a later picture of the
    /// same size overwrites the earlier one.
    /// </summary>
    static string Jpg(int w, int h)
    {
        var t = new Texture2D(w, h);
        for (int x = 0; x < w; x++)
            for (int y = 0; y < h; y++)
                t.SetPixel(x, y, new Color(x / (float)w, y / (float)h, 0.5f));
        string path = Path.Combine(Path.GetTempPath(), "tphoto_" + w + "x" + h + ".jpg");
        File.WriteAllBytes(path, t.EncodeToJPG());
        return path;
    }

    /// <summary>
    /// Reads the frame's sizeDelta, which the screen fits to the shown picture's aspect at a height
    /// of 800.
    /// </summary>
    static Vector2 Size(UnityEngine.UI.RawImage image) { return image.GetComponent<RectTransform>().sizeDelta; }

    [Fact]
    public void GalleryPictureFillsTheFrontAtItsAspect()
    {
        var ui = Staff();
        // The next gallery or camera pick returns this file.
        DevicePictures.PicturePath = Jpg(300, 200);
        TestScene.Click(P + "Page1/FromPhoto/ButtonGallery");
        Assert.Equal((300, 200), (ui.m_RawImage.texture.width, ui.m_RawImage.texture.height));
        // 300×200 at height 800 gives a width of 800 × 300 / 200 = 1200.
        Assert.Equal(new Vector2(1200, 800), Size(ui.m_RawImage));
    }

    [Fact]
    public void SamplesSidesCameraAndRotation()
    {
        var ui = Staff();
        // Start chose photos (no saved source): the 360x640 sample in all three frames.
        Assert.Equal(new Vector2(450, 800), Size(ui.m_RawImage));
        Assert.Equal(new Vector2(450, 800), Size(ui.m_RawImageRight));
        DevicePictures.PicturePath = Jpg(200, 400);
        TestScene.Click(P + "Page1/FromPhoto/ButtonGalleryLeft");
        // 200×400 in the left frame gives 800 × 200 / 400 = 400. The centre frame keeps the
        // sample's 800 × 360 / 640 = 450.
        Assert.Equal(new Vector2(400, 800), Size(ui.m_RawImageLeft));
        Assert.Equal(new Vector2(450, 800), Size(ui.m_RawImage));
        DevicePictures.PicturePath = Jpg(400, 200);
        TestScene.Click(P + "Page1/FromPhoto/ButtonGalleryRight");
        // 400×200 gives 800 × 400 / 200 = 1600.
        Assert.Equal(new Vector2(1600, 800), Size(ui.m_RawImageRight));
        DevicePictures.PicturePath = Jpg(300, 200);
        TestScene.Click(P + "Page1/FromPhoto/ButtonCamera");
        // Kept so its pixels can be compared with the rotated textures.
        var photo = (Texture2D)ui.m_RawImage.texture;
        Assert.Equal(new Vector2(1200, 800), Size(ui.m_RawImage));

        TestScene.Click(P + "Page1/FromPhoto/ButtonRotateLeft");
        var left = (Texture2D)ui.m_RawImage.texture;
        // Rotating left swaps the width and height, 300×200 to 200×300.
        Assert.Equal((200, 300), (left.width, left.height));
        // 800 × 200 / 300 ≈ 533.333, compared to three decimal places.
        Assert.Equal(800f * 200 / 300, Size(ui.m_RawImage).x, 3);
        // Together with the next check, this shows that pixel (x, y) moves to (h−1−y, x) with h =
        // 200. (0,0) goes to (199,0) and (299,0) goes to (199,299).
        Assert.Equal(photo.GetPixel(0, 0), left.GetPixel(199, 0));
        Assert.Equal(photo.GetPixel(299, 0), left.GetPixel(199, 299));
        TestScene.Click(P + "Page1/FromPhoto/ButtonRotateRight");
        // Right after left gives back the exact pixels. The texture is never re-encoded, so no
        // JPEG loss builds up.
        Assert.Equal(photo.GetPixels32(), ((Texture2D)ui.m_RawImage.texture).GetPixels32());
        Assert.Equal(new Vector2(1200, 800), Size(ui.m_RawImage));
    }

    [Fact]
    public void CancelledPickKeepsThePicture()
    {
        var ui = Staff();
        var sample = ui.m_RawImage.texture;
        // A null path means the pick returns nothing.
        DevicePictures.PicturePath = null;
        TestScene.Click(P + "Page1/FromPhoto/ButtonGallery");
        TestScene.Click(P + "Page1/FromPhoto/ButtonCamera");
        // Same reference: neither failed pick replaced or reloaded the texture.
        Assert.Same(sample, ui.m_RawImage.texture);
    }

    [Fact]
    public void SourceIsSavedAndRestoredAtStart()
    {
        var ui = Staff();
        // Choosing scan stores 1 under "ModelDataSources" and hides the from-photo panel.
        SceneHost.Toggle(P + "Source/ToggleScan");
        Assert.Equal(1, PlayerPrefs.GetInt("ModelDataSources"));
        Assert.False(ui.m_objFromPhoto.activeSelf);
        SceneHost.Toggle(P + "Source/ToggleUser");
        Assert.True(ui.m_page2.activeSelf && !ui.m_page1.activeSelf);

        // Business calls New, which clears PlayerPrefs, so the source has to be written again
        // before the login that starts the screen.
        TestScene.Business();
        PlayerPrefs.SetInt("ModelDataSources", 1);
        // A screen without the QR code button starts all the same.
        var staff = (UserManagerUI)typeof(BusinessUIManager).GetField("m_UserManagerUI", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(BusinessUIManager.Instance);
        staff.m_goCustomerLogin.GetComponent<TakePhotoUI>().m_buttonQRCode = null;
        TestScene.LoginStaff("1001");
        ui = TakePhotoUI.Instance;
        // The stored 1 is restored at start: scan is on, its panel shows and the OK button stays
        // hidden.
        Assert.True(ui.m_toggleScan.isOn);
        Assert.True(ui.m_objFromScan.activeSelf && !ui.okbutton.gameObject.activeSelf);
    }

    [Fact]
    public void QrCodeEncodesTheLoggedInStaff()
    {
        var ui = Staff();
        // The button is inactive, so its onClick is invoked directly.
        Assert.False(ui.m_buttonQRCode.gameObject.activeSelf);
        ui.m_buttonQRCode.onClick.Invoke();
        EngineLoop.RunUntilIdle();
        var tex = (Texture2D)ui.m_imageQRCode.texture;
        Color32[] px = tex.GetPixels32();
        int w = tex.width, h = tex.height;
        // Rebuilds the pixels as top-row-first RGB24 for ZXing. Texture rows run bottom-up, so row
        // i / w from the top is texture row h−1−i/w. With w = h = 10, i = 0 reads px[90].
        var rgb = new byte[w * h * 3];
        for (int i = 0; i < w * h; i++)
        {
            Color32 c = px[(h - 1 - i / w) * w + i % w];
            rgb[i * 3] = c.r; rgb[i * 3 + 1] = c.g; rgb[i * 3 + 2] = c.b;
        }
        var source = new ZXing.RGBLuminanceSource(rgb, w, h, ZXing.RGBLuminanceSource.BitmapFormat.RGB24);
        var result = new ZXing.QrCode.QRCodeReader().decode(new ZXing.BinaryBitmap(new ZXing.Common.HybridBinarizer(source)));
        // The staff account "1001" joined to the admin phone TestScene logs in with.
        Assert.Equal("1001@13800000000", result.Text);
        // With the host unreachable, the same click ends in the network-error message box.
        TestScene.Offline(() => { ui.m_buttonQRCode.onClick.Invoke(); EngineLoop.RunUntilIdle(); });
        Assert.Contains("MessageBox(Clone)/Content: 获取信息失败，请检查网络", TestScene.Screen);
        TestScene.Click(P + "QRCode/ButtonClose");
        Assert.False(ui.m_uiQRCode.activeSelf);

        // With no employee account, the check happens at once. No engine run is needed before the
        // message box shows, and the QR panel stays hidden.
        Businesses.Instance.EmployeeAccountCache = "";
        ui.m_buttonQRCode.onClick.Invoke();
        Assert.Contains("MessageBox(Clone)/Content: 请先登录客户账户", TestScene.Screen);
        Assert.False(ui.m_uiQRCode.activeSelf);
    }

    /// <summary>
    /// Only types the phone and clicks. The caller decides when the engine runs.
    /// </summary>
    static void Load(string phone)
    {
        SceneHost.Type(P + "Page2/InputPhone", phone);
        SceneHost.Click(P + "Page2/ButtonLoad");
    }

    /// <summary>
    /// Counts logged request URLs, so a test can tell whether a click sent anything.
    /// </summary>
    static int Requests() { return TestScene.Logs.Count(l => l.Contains("requestUrl")); }

    [Fact]
    public void PhoneLoadsTheCustomersRoleData()
    {
        var ui = Staff();
        SceneHost.Toggle(P + "Source/ToggleUser");
        int before = Requests();
        // An empty phone sends no request, so the count doesn't change.
        Load("");
        EngineLoop.RunUntilIdle();
        Assert.Equal(before, Requests());

        // The sex toggle starts on. The loaded role data switches it off, and the wait tip is
        // hidden once the reply is applied.
        Assert.True(ui.m_toggleMale.isOn);
        Load("13700000001");
        EngineLoop.RunUntilIdle();
        Assert.Equal("role", UploadPhoto.instance.m_RoleData.name);
        Assert.False(ui.m_toggleMale.isOn);
        Assert.False(ui.m_objTips3.activeSelf);
    }

    [Fact]
    public void NewPhoneIsRegisteredAsCustomer()
    {
        Staff();
        SceneHost.Toggle(P + "Source/ToggleUser");
        // An account of the business's app that is not on its customer list yet.
        string phone = "13700000005";
        // Loading an unknown phone registers it. The search below then finds exactly that one
        // phone.
        Load(phone);
        EngineLoop.RunUntilIdle();
        ResultSearchCustomer found = null;
        BusinessWebMgr.Instance.SearchCustomer(Businesses.Instance.LoginTokenCache, null, phone, -1, 1, 100, true,
            (ret, error) => found = JsonUtility.FromJson<ResultSearchCustomer>(ret));
        EngineLoop.RunUntilIdle();
        Assert.Equal(phone, found.info.list.Single().phone);
    }

    [Fact]
    public void TimeoutHidesTheWaitAndDropsTheLateReply()
    {
        var ui = Staff();
        SceneHost.Toggle(P + "Source/ToggleUser");
        Load("13700000001");
        // Runs frames of 1 ms real sleep until the wait tip shows, for at most 5000 frames. If it
        // never shows, the next assertion fails.
        for (int i = 0; i < 5000 && !ui.m_objTips3.activeSelf; i++)
        {
            System.Threading.Thread.Sleep(1);
            EngineLoop.RunFrame();
        }
        Assert.True(ui.m_objTips3.activeSelf);
        // The user data reply is still on its way: one frame of 301 s runs Update before it lands.
        EngineLoop.FrameTime = 301f;
        // finally puts back the 1/60 s frame even if the frame throws, so later frames in the run
        // aren't 301 s long.
        try { EngineLoop.RunFrame(); }
        finally { EngineLoop.FrameTime = 1f / 60f; }
        // The timeout hid the wait. The reply still arrives (its "strval" is logged), but its role
        // data is not applied.
        Assert.False(ui.m_objTips3.activeSelf);
        EngineLoop.RunUntilIdle();
        Assert.Contains(TestScene.Logs, l => l.Contains("\"strval\""));
        Assert.NotEqual("role", UploadPhoto.instance.m_RoleData?.name);
    }

    [Fact]
    public void WebViewShowAndHideDriveTheBrowser()
    {
        // A bare scene with no business scene around the manager.
        TestScene.New();
        var mgr = new GameObject("WebViewMgr").AddComponent<WebViewMgr>();
        mgr.mWWebViewObject = new GameObject("WWebView", typeof(WWebView), typeof(WWebViewDemo));
        mgr.mWebViewUI = new GameObject("WebViewUI");
        // Both objects start inactive, so the asserts show that Show itself activates them.
        mgr.mWWebViewObject.SetActive(false);
        mgr.mWebViewUI.SetActive(false);
        mgr.Show("https://shop.example/item?id=5");
        var view = mgr.mWWebViewObject.GetComponent<WWebView>();
        var demo = mgr.mWWebViewObject.GetComponent<WWebViewDemo>();
        Assert.Equal("https://shop.example/item?id=5", view.Url);
        Assert.True(demo.Visible && mgr.mWWebViewObject.activeSelf && mgr.mWebViewUI.activeSelf);
        // Hide turns off the view and both objects that Show turned on.
        mgr.Hide();
        Assert.False(demo.Visible || mgr.mWWebViewObject.activeSelf || mgr.mWebViewUI.activeSelf);
    }

    [Fact]
    public void ToastShowsOneAtATimeAndGoes()
    {
        TestScene.Business();
        Toast_box.Create("已保存");
        // Created while the first is still up. After one frame only the first toast exists.
        Toast_box.Create("第二条");
        EngineLoop.RunFrame();
        var toasts = UnityEngine.Object.FindObjectsOfType<Toast_box>();
        var animator = Assert.Single(toasts).GetComponent<Animator>();
        Assert.Equal("已保存", toasts[0].message.text);
        Assert.Equal("In", animator.CurrentState);
        // After 2.6 s the toast plays "Out". One more second later it is destroyed.
        EngineLoop.Run(2.6f);
        Assert.Equal("Out", animator.CurrentState);
        EngineLoop.Run(1f);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Toast_box>());
        // A new toast appears right away, without a frame, once the last one is gone.
        Toast_box.Create("第三条");
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Toast_box>());
    }

    [Fact]
    public void OperationTipPlaysInThenOutAndHelpButtonsHide()
    {
        TestScene.Business();
        var tip = new GameObject("Tip", typeof(Animator), typeof(Toast_operationTip));
        // Still "In" at 4.9 s and "Out" at 5.1 s, so the switch falls between them.
        EngineLoop.Run(4.9f);
        Assert.Equal("In", tip.GetComponent<Animator>().CurrentState);
        EngineLoop.Run(0.2f);
        Assert.Equal("Out", tip.GetComponent<Animator>().CurrentState);

        // Both the OK and the close buttons take the start help screen off.
        foreach (var button in new[] { "ButtonOk", "ButtonClose" })
        {
            BusinessUIManager.Instance.ShowStartHelpUI(true);
            TestScene.Click("Canvas/Business/StartHelp/" + button);
            Assert.Null(SceneHost.FindActive("Canvas/Business/StartHelp"));
        }
    }
}
