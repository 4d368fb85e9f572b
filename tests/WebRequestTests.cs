// BusinessWebMgr's requests as public calls, each answered by the web service stand-in.
// Tests that write data work in a business of their own, so the seed business stays as it was.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class WebRequestTests
{
    /// <summary>
    /// Never reset, so phones stay unique across the run. "D6" pads: 1 gives 19912000001.
    /// </summary>
    static int s_Seq;
    static BusinessWebMgr Web { get { return BusinessWebMgr.Instance; } }
    static Businesses Biz { get { return Businesses.Instance; } }

    static string NewPhone() { return "19912" + (++s_Seq).ToString("D6"); }

    // Sends a request, runs the engine until it is answered and returns the reply text.
    static string Call(Action<BusinessWebMgr.OnPostCallback> send)
    {
        string ret = null, error = null;
        send((r, e) => { ret = r; error = e; });
        EngineLoop.RunUntilIdle();
        // A successful reply passes "" as the error. If the callback never ran, error stays null
        // and this fails too.
        Assert.Equal("", error);
        return ret;
    }

    /// <summary>
    /// Parses the reply text with JsonUtility into T.
    /// </summary>
    static T Call<T>(Action<BusinessWebMgr.OnPostCallback> send) { return JsonUtility.FromJson<T>(Call(send)); }

    /// <summary>
    /// Requests a check code, reads it back from the server and logs in. It then copies the token,
    /// phone and company id into the Businesses caches. Calls without a token argument, such as
    /// AddUser, rely on those caches.
    /// </summary>
    static ResultLoginUser AdminLogin(string phone)
    {
        Call(cb => Web.GetChkCode(phone, cb));
        var login = Call<ResultLoginUser>(cb => Web.AdminLogin(phone, TestScene.Server.LastCheckCode(phone), -1, 2, cb));
        Assert.Equal(0, login.ret);
        Biz.mCurrentLogin = login;
        Biz.LoginTokenCache = login.info.token;
        Biz.BusinessAccountCache = phone;
        Biz.BusinessCoidCache = login.info.uinfo.coid;
        return login;
    }

    // A business of its own: admin registered, company created for that phone, admin logged in.
    static ResultLoginUser NewBusiness()
    {
        string phone = NewPhone();
        var reg = Call<ResultCommonInt>(cb => Web.AdminRegister(phone, cb));
        // info is the new account id. retMsg is shown if registration failed.
        Assert.True(reg.ret == 0 && reg.info > 0, reg.retMsg);
        Assert.Equal(0, Call<ResultCommonInt>(cb => Web.NewCompany(phone, "店" + phone, null, cb)).ret);
        return AdminLogin(phone);
    }

    [Fact]
    public void SmsSendsAndIssuesSixDigitCodes()
    {
        TestScene.Business();
        string phone = NewPhone();
        Assert.Equal(0, Call<ResultBase>(cb => Web.SendSMS(phone, "您好", cb)).ret);
        Assert.Equal(0, Call<ResultBase>(cb => Web.GetChkCode(phone, cb)).ret);
        Assert.Matches("^[0-9]{6}$", TestScene.Server.LastCheckCode(phone));
        // 200 draws all lie in 100000–999998, and they are not all the same.
        var codes = Enumerable.Range(0, 200).Select(i => Web.RandomSMS()).ToList();
        Assert.All(codes, c => Assert.InRange(int.Parse(c), 100000, 999998));
        Assert.True(codes.Distinct().Count() > 1);
    }

    [Fact]
    public void AccountsLoginAddUpdateAndSearch()
    {
        TestScene.Business();
        string phone = NewPhone();
        Assert.Equal(0, Call<ResultCommonInt>(cb => Web.AdminRegister(phone, cb)).ret);
        Assert.Equal(0, Call<ResultCommonInt>(cb => Web.NewCompany(phone, "店" + phone, null, cb)).ret);
        Call(cb => Web.GetChkCode(phone, cb));
        // A login with the wrong check code is answered with this message, not with a transport
        // error.
        var wrong = Call<ResultLoginUser>(cb => Web.AdminLogin(phone, "wrong", -1, 2, cb));
        Assert.Equal("验证码错误", wrong.retMsg);
        var admin = AdminLogin(phone);
        Assert.Equal(phone, admin.info.uinfo.ucode);
        int coid = admin.info.uinfo.coid;
        Assert.True(coid > 0);

        Assert.Equal(0, Call<ResultCommonInt>(cb => Web.AddUser("2001", "13600000001", "员工甲", 1, cb)).ret);
        Assert.Equal(0, Call<ResultCommonInt>(cb => Web.AddUser("2002", "13600000002", "员工乙", 1, cb)).ret);
        var all = Call<ResultSearchUser>(cb => Web.SearchUser(1, null, cb));
        // Newest first. A staff code is account@adminPhone_coid.
        Assert.Equal(new[] { "2002@" + phone + "_" + coid, "2001@" + phone + "_" + coid }, all.info.list.Select(u => u.ucode));
        var pi = all.info.pageInfo;
        // One page, page 1, size 100, rows 1 to 2 of 2.
        Assert.Equal(new[] { 1, 1, 100, 1, 2, 2 }, new[] { pi.page_cnt, pi.which_page, pi.page_size, pi.page_start, pi.page_end, pi.total_cnt });
        // A page past the end gives an empty list but still echoes page 2.
        var page2 = Call<ResultSearchUser>(cb => Web.SearchUser(2, null, cb));
        Assert.Empty(page2.info.list);
        Assert.Equal(2, page2.info.pageInfo.which_page);

        var staff = Call<ResultLoginUser>(cb => Web.UserLogin("2001", coid, cb));
        Assert.Equal(0, staff.ret);
        Assert.Equal("员工甲", staff.info.uinfo.name);
        int id = staff.info.uinfo.id;
        Assert.Equal(0, Call<ResultBase>(cb => Web.UpdateUserPass(staff.info.token, "old", "new", cb)).ret);

        var tex = new Texture2D(8, 4);
        // UpdateUserPhoto takes no token and reads mCurrentLogin, so the staff login is set first.
        Biz.mCurrentLogin = staff;
        Assert.Equal(0, Call<ResultBase>(cb => Web.UpdateUserPhoto(tex.EncodeToJPG(), cb)).ret);

        // Updated with the admin's token: name, isValid 0, sex 2 and a new phone. The search by
        // that phone then finds the same id.
        Assert.Equal(0, Call<ResultBase>(cb => Web.UpdateUser(admin.info.token, id, "员工丙", 0, null, 2, "13600000009", null, cb)).ret);
        var found = Call<ResultSearchUser>(cb => Web.SearchUser(1, "13600000009", cb)).info.list.Single();
        Assert.Equal(new object[] { id, "员工丙", 0, 2 }, new object[] { found.id, found.name, found.isValid, found.sex });

        Texture2D photo = null;
        // The photo URL from the search downloads as the 8×4 picture uploaded earlier.
        Web.DownloadTexture(found.userPhoto, t => photo = t);
        EngineLoop.RunUntilIdle();
        Assert.StartsWith("http", found.userPhoto);
        Assert.Equal((8, 4), (photo.width, photo.height));
    }

    [Fact]
    public void CompanyAndAppIdFoundButAccessTokenRefused()
    {
        TestScene.Business();
        var admin = NewBusiness();
        string token = admin.info.token, phone = Biz.BusinessAccountCache;
        var co = Call<ResultSearchCompany>(cb => Web.SearchCompany(token, phone, cb)).info.list.Single();
        Assert.Equal((admin.info.uinfo.coid, "店" + phone), (co.id, co.name));

        var app = Call<ResultGetAppID>(cb => Web.GetAppID(token, cb));
        Assert.False(string.IsNullOrEmpty(app.appId) || string.IsNullOrEmpty(app.appSecret));
        // AdminLoginByAppId takes no arguments and reads these cached values. It gets the same
        // refusal as the direct access-token request.
        Biz.AppID = app.appId;
        Biz.AppSecret = app.appSecret;
        var refused = Call<ResultBase>(cb => Web.GetAccessToken("FaceLiftIng-101", "机器", co.id, 1, cb));
        Assert.Equal("授权服务拒绝：设备未授权", refused.retMsg);
        Assert.Equal(refused.retMsg, Call<ResultBase>(cb => Web.AdminLoginByAppId(cb)).retMsg);
    }

    [Fact]
    public void CatalogueApiAccountsOnlyWhenPaid()
    {
        TestScene.Business();
        var admin = NewBusiness();
        string token = admin.info.token;
        int coid = admin.info.uinfo.coid;
        // Two APIs are in the catalogue, with prices 11 and 12. Filtering the prices by "12" gives
        // the one for API 2.
        var apis = Call<ResultSearchApi>(cb => Web.SearchApi(0, cb)).info.list;
        Assert.Equal(new[] { "FaceLiftIng-101", "FaceLiftIng-102" }, apis.Select(a => a.intfName));
        var prices = Call<ResultSearchApiPrice>(cb => Web.SearchApiPrice(token, null, cb)).info.list;
        Assert.Equal(new[] { 11, 12 }, prices.Select(p => p.id));
        var one = Call<ResultSearchApiPrice>(cb => Web.SearchApiPrice(token, "12", cb)).info.list.Single();
        Assert.Equal((2, "FaceLiftIng-102"), (one.apiId, one.api.intfName));

        // A new business has no API accounts until one is paid.
        Assert.Empty(Call<ResultSearchApiAccount>(cb => Web.SearchApiAccount(token, coid, 0, cb)).info.list);
        // Buys price 11 for this company with counts 10 and 2 and a far expiry. The account then
        // shows API 1, which price 11 belongs to.
        TestScene.Server.AddPaidApiAccount(coid, 11, 10, 2, "2099-01-01 00:00:00");
        var acc = Call<ResultSearchApiAccount>(cb => Web.SearchApiAccount(token, coid, 0, cb)).info.list.Single();
        Assert.Equal((1, 10, 2, "FaceLiftIng-101"), (acc.apiId, acc.restCnt, acc.callCnt, acc.apiPrice.api.intfName));
        // With 0 as the third argument the account is listed. With 2 nothing is.
        Assert.Empty(Call<ResultSearchApiAccount>(cb => Web.SearchApiAccount(token, coid, 2, cb)).info.list);

        var lic = Call<ResultSearchColicense>(cb => Web.SearchCoLicense(token, coid, cb));
        Assert.Equal(0, lic.ret);
        Assert.Empty(lic.info.list);
    }

    [Fact]
    public void CustomersRegisterLoginSearchAndData()
    {
        TestScene.Business();
        var admin = NewBusiness();
        string token = admin.info.token, a = NewPhone(), b = NewPhone();
        Assert.Equal(0, Call<ResultCommonInt>(cb => Web.RegisterCustomer(a, "客户甲", a, cb)).ret);
        Assert.Equal(0, Call<ResultCommonInt>(cb => Web.RegisterCustomer(b, "客户乙", b, cb)).ret);
        var login = Call<ResultLoginUser>(cb => Web.LoginCustomer(a, cb));
        // A customer login has user type 3.
        Assert.Equal((0, 3, a), (login.ret, login.info.uinfo.type, login.info.uinfo.phone));

        // Runs SearchCustomer with an optional name, phone and parent id, and returns the matching
        // names.
        Func<string, string, int, string[]> names = (name, phone, pid) =>
            Call<ResultSearchCustomer>(cb => Web.SearchCustomer(token, name, phone, pid, 1, 100, false, cb)).info.list.Select(c => c.name).ToArray();
        Assert.Equal(new[] { "客户甲" }, names(null, a, -1));
        // A name fragment matches. The admin's id as parent lists both customers, and an unknown
        // id lists none.
        Assert.Equal(new[] { "客户乙" }, names("乙", null, -1));
        Assert.Equal(2, names(null, null, admin.info.uinfo.id).Length);
        Assert.Empty(names(null, null, admin.info.uinfo.id + 1000));
        var row = Call<ResultSearchCustomer>(cb => Web.SearchCustomer(token, null, a, -1, 1, 100, false, cb)).info.list[0];
        // A customer's code is their phone joined to the business phone.
        Assert.Equal(a + "@" + Biz.BusinessAccountCache, row.u.ucode);

        // Customer 21 has role data whose strval holds a RoleData JSON. The newly registered
        // customer has none.
        var data = Call<ResultSearchW>(cb => Web.GetCustomerData(token, -1, 21, EDataType.E_ROLEDATATYPE, -1, true, cb)).info.Single();
        Assert.Equal(EDataType.E_ROLEDATATYPE, data.type);
        var role = JsonUtility.FromJson<RoleData>(data.strval);
        Assert.Equal(("role", 1), (role.name, role.role.vertices.Length));
        Assert.Empty(Call<ResultSearchW>(cb => Web.GetCustomerData(token, -1, login.info.uinfo.id, EDataType.E_ROLEDATATYPE, -1, true, cb)).info);
    }

    [Fact]
    public void OrderStaysUnpaidUntilPaid()
    {
        TestScene.Business();
        var admin = NewBusiness();
        string token = admin.info.token;
        int coid = admin.info.uinfo.coid;
        var order = Call<ResultNewOrder>(cb => Web.NewOrder(token, 1, 11, 1, 1, null, cb));
        Assert.True(order.ret == 0 && order.order.id > 0, order.retMsg);
        // Reads the order's status again on each call, so it sees the change the server makes.
        Func<int> status = () => Call<ResultSearchOrder>(cb => Web.SearchOrder(token, coid, order.order.id, cb)).info.list.Single().status;
        Assert.Equal(0, status());
        // Paid on the server side: status goes from 0 to 1.
        TestScene.Server.SetOrderPaid(order.order.id);
        Assert.Equal(1, status());
    }

    [Fact]
    public void TryCodesRefused()
    {
        TestScene.Business();
        string token = NewBusiness().info.token;
        // Generating and binding try codes are both refused, while the search succeeds with an
        // empty list.
        Assert.NotEqual(0, Call<ResultBase>(cb => Web.GenTryCode(token, 2, "13800000000", cb)).ret);
        Assert.NotEqual(0, Call<ResultBase>(cb => Web.BindTryCode(token, "ABCD", cb)).ret);
        var search = Call<ResultSearchTryCode>(cb => Web.SearchTryCode(token, cb));
        Assert.Equal(0, search.ret);
        Assert.Empty(search.info.list);
    }

    [Fact]
    public void DownloadTextureFailureGivesNull()
    {
        TestScene.Business();
        // Starts non-null, so the null afterwards shows that the callback ran with null on a
        // missing file.
        Texture2D tex = new Texture2D(1, 1);
        Web.DownloadTexture(TestScene.Server.BaseUrl + "/files/none.png", t => tex = t);
        EngineLoop.RunUntilIdle();
        Assert.Null(tex);
    }

    [Fact]
    public void FailedRequestsPassTheErrorAndEndTheWait()
    {
        TestScene.Business();
        var sends = new Action<BusinessWebMgr.OnPostCallback>[]
        {
            cb => Web.GetChkCode(NewPhone(), cb),
            cb => Web.UpCommingImage("tk", 700, 1, -1, new Texture2D(2, 2), cb),
        };
        foreach (var send in sends)
        {
            string error = null;
            TestScene.Offline(() =>
            {
                send((r, e) => error = e);
                // The wait mask is shown as soon as a request is sent, before any reply.
                Assert.True(Web.m_imageMask.activeSelf);
                EngineLoop.RunUntilIdle();
            });
            // A failed request passes a non-empty error and hides the mask again.
            Assert.False(string.IsNullOrEmpty(error));
            Assert.False(Web.m_imageMask.activeSelf);
        }
    }

    [Fact]
    public void RsaEncryptIsRandomisedOneKeyBlock()
    {
        TestScene.New();
        string a = BusinessWebMgr.RSAEncrypt("secret"), b = BusinessWebMgr.RSAEncrypt("secret");
        // 128 bytes is one block of a 1024-bit key. Encrypting the same text twice gives different
        // output, as the padding is random.
        Assert.Equal(128, Convert.FromBase64String(a).Length);
        Assert.NotEqual(a, b);
    }
}
