// Stand-in for the web service's endpoints (paths of BusinessWebMgr and AppMain): replies computed
// from the in-memory store with the shapes of BusinessWebResult.cs. Licence and billing refuse.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using StandIn.Server;

public partial class StandInServer
{
    // auth: 'N' token not checked (SMS gets the app id), 'O' optional, 'R' required
    Dictionary<string, (char auth, Func<Req, object> fn)> Routes()
    {
        return new Dictionary<string, (char, Func<Req, object>)>
        {
            ["msg/sendSms"] = ('N', SendSms),
            ["msg/getChkCode"] = ('N', GetChkCode),
            ["usr/login"] = ('N', Login),
            ["third/register"] = ('O', Register),
            ["usr/newBkUser"] = ('R', NewBkUser),
            ["usr/updateUsr"] = ('R', UpdateUsr),
            ["usr/updatePass"] = ('R', r => r.Has("oldPass") && r.Has("pass") ? Ok() : Fail("密码不能为空")),
            ["usr/searchUsr"] = ('R', SearchUsr),
            ["usr/searchUserData"] = ('R', SearchUserData),
            ["usr/getAppId"] = ('R', GetAppId),
            ["usr/getAppQRCode"] = ('R', GetAppQRCode),
            ["com/newCompany"] = ('O', NewCompany),
            ["com/searchCompany"] = ('O', SearchCompany),
            ["com/searchCommImg"] = ('R', SearchCommImg),
            ["com/uploadCommImg"] = ('R', UploadCommImg),
            ["com/delCommImg"] = ('R', DelCommImg),
            ["third/searchApi"] = ('R', SearchApi),
            ["third/searchApiPrice"] = ('R', r => Ok("info", Page(db.apiPrices.Where(p => !r.Has("id") || p.id == r.I("id", 0)).Select(PriceOut), r))),
            ["third/searchApiAccount"] = ('R', SearchApiAccount),
            ["third/searchCoLicense"] = ('R', r => Ok("info", Page(new object[0], r))),
            ["third/getAccessToken"] = ('N', GetAccessToken),
            ["third/genTryCode"] = ('R', r => Fail("试用码服务拒绝：暂无可用的试用码")),
            ["third/bindTryCode"] = ('R', r => Fail("试用码无效或已被使用")),
            ["third/searchTryCode"] = ('R', r => Ok("info", Page(new object[0], r))),
            ["third/searchUcMap"] = ('R', SearchUcMap),
            ["order/newOrder"] = ('R', NewOrder),
            ["order/searchOrder"] = ('R', SearchOrder),
        };
    }

    object SendSms(Req r)
    {
        if (!r.Has("mobile")) return Fail("手机号不能为空");
        Console.WriteLine("[SMS] to " + r.S("mobile") + ": " + r.S("msgInfo"));
        return Ok();
    }

    object GetChkCode(Req r)
    {
        string mobile = r.S("mobile");
        if (mobile == null) return Fail("手机号不能为空");
        string code = RandomNumberGenerator.GetInt32(100000, 1000000).ToString();
        m_sentCodes[mobile] = code;
        m_pendingCodes[mobile] = code;
        Console.WriteLine("[SMS] to " + mobile + ": 验证码 " + code);
        return Ok();
    }

    object Login(Req r)
    {
        string ucode = r.S("ucode"), chk = r.S("chkCode");
        int type = r.I("type", 0);
        if (ucode == null) return Fail("账号不能为空");
        if (type != 2 && type != 3) return Fail("账号类型错误");
        UserRec u = db.users.Find(x => x.ucode == ucode && (type == 3) == (x.type == 3));
        if (u == null) return Fail("账号不存在");
        if (u.isValid != 1) return Fail("账号已禁用");
        if (type == 2 && chk != null)
        {
            if (!m_pendingCodes.TryGetValue(ucode, out string code) || code != chk) return Fail("验证码错误");
            m_pendingCodes.Remove(ucode);
        }
        else if (type == 2 && u.isAdmin == 1)
            return Fail("请输入验证码");
        return Ok("info", new { token = Token(u.id), token_expire = Store.Now(7), uinfo = UserOut(u) });
    }

    object Register(Req r)
    {
        string ucode = r.S("ucode");
        if (ucode == null) return Fail("账号不能为空");
        UserRec u = db.users.Find(x => x.ucode == ucode);
        bool join = u != null && u.type == 3 && r.User != null && !db.customers.Any(c => c.uid == u.id && c.coid == r.User.coid);
        if (u != null && !join) return Fail("账号已存在");
        u = u ?? new UserRec
        {
            id = Store.NextId(db.users, x => x.id), ucode = ucode, phone = r.S("phone"), name = r.S("nickName"),
            isValid = 1, createTm = Store.Now(), uptm = Store.Now()
        };
        if (r.User != null)
        {
            u.type = 3;
            u.coid = r.User.coid;
            u.pid = r.User.id;
            db.customers.Add(new CustomerRec
            {
                id = Store.NextId(db.customers, x => x.id), pid = u.pid, uid = u.id, coid = u.coid, type = 3, isValid = 1,
                name = u.name, phone = u.phone, opTm = Store.Now()
            });
        }
        else
        {
            u.type = 2;
            u.isAdmin = 1;
        }
        if (!join) db.users.Add(u);
        return Ok("info", u.id);
    }

    class RegUser
    {
        public string ucode, name, phone;
        public int type, isEmp, roleid, isValid;
    }

    object NewBkUser(Req r)
    {
        RegUser ru;
        try { ru = JsonSerializer.Deserialize<RegUser>(r.S("ustr") ?? "", Store.Json); }
        catch (JsonException) { return Fail("用户信息格式错误"); }
        if (string.IsNullOrEmpty(ru.ucode)) return Fail("账号不能为空");
        if (db.users.Any(x => x.ucode == ru.ucode)) return Fail("账号已存在");
        UserRec u = new UserRec
        {
            id = Store.NextId(db.users, x => x.id), ucode = ru.ucode, name = ru.name, phone = ru.phone, type = ru.type,
            isEmp = ru.isEmp, roleid = ru.roleid.ToString(), isValid = ru.isValid, coid = r.User.coid, pid = r.User.id,
            createTm = Store.Now(), uptm = Store.Now()
        };
        db.users.Add(u);
        return Ok("info", u.id);
    }

    object UpdateUsr(Req r)
    {
        UserRec u = db.users.Find(x => x.id == r.I("uid", 0));
        if (u == null) return Fail("用户不存在");
        if (u.coid != r.User.coid) return Fail("无权修改该用户");
        if (r.Has("name")) u.name = r.S("name");
        if (r.Has("phone")) u.phone = r.S("phone");
        if (r.Has("param1")) u.param1 = r.S("param1");
        u.isValid = r.I("isValid", u.isValid);
        u.sex = r.I("sex", u.sex);
        byte[] photo = r.File();
        if (photo != null) u.userPhoto = SaveFile("u" + u.id, photo);
        u.uptm = Store.Now();
        return Ok("info", u.id);
    }

    object SearchUsr(Req r)
    {
        IEnumerable<UserRec> q = db.users.Where(x => x.coid == r.User.coid && x.type != 3);
        if (r.Has("isEmp")) q = q.Where(x => x.isEmp == r.I("isEmp", 0));
        if (r.I("getInvalid", 0) != 1) q = q.Where(x => x.isValid == 1);
        if (r.Has("phone")) q = q.Where(x => x.phone == r.S("phone"));
        q = q.OrderByDescending(x => x.createTm, StringComparer.Ordinal).ThenByDescending(x => x.id);
        return Ok("info", Page(q.Select(UserOut), r));
    }

    object SearchUserData(Req r)
    {
        IEnumerable<UserDataRec> q = db.userData.Where(x => x.uid == r.I("uid", 0));
        if (r.Has("type")) q = q.Where(x => x.type == r.I("type", 0));
        if (r.Has("id")) q = q.Where(x => x.id == r.I("id", 0));
        return Ok("info", q.Select(x => new { x.id, x.uid, x.type, x.strval }).ToList());
    }

    object GetAppId(Req r)
    {
        CompanyRec co = db.companies.Find(c => c.id == r.User.coid);
        if (co == null) return Fail("商户不存在");
        return Ok("appId", co.appId, "appSecret", co.appSecret);
    }

    object GetAppQRCode(Req r)
    {
        string ucode = r.S("ucode");
        if (ucode == null) return Fail("账号不能为空");
        return Ok("info", Abs(SaveFile("qr", Store.QrPng(ucode))));
    }

    object NewCompany(Req r)
    {
        string name = r.S("name"), tel = r.S("tel");
        if (name == null) return Fail("商户名称不能为空");
        CompanyRec co = new CompanyRec
        {
            id = Store.NextId(db.companies, c => c.id), name = name, tel = tel, type = 2, addTm = Store.Now(),
            appId = "app" + RandomNumberGenerator.GetHexString(12, true), appSecret = RandomNumberGenerator.GetHexString(32, true)
        };
        db.companies.Add(co);
        UserRec owner = r.User ?? db.users.Find(u => u.isAdmin == 1 && u.ucode == tel);
        if (owner != null && owner.coid == 0) owner.coid = co.id;
        return Ok("info", co.id);
    }

    object SearchCompany(Req r)
    {
        UserRec u = r.User ?? db.users.Find(x => r.Has("ucode") && x.ucode == r.S("ucode"));
        if (u == null) return Fail(r.Has("ucode") ? "账号不存在" : "token无效");
        IEnumerable<CompanyRec> q = r.S("myCo") == "1" ? db.companies.Where(c => c.id == u.coid) : db.companies;
        return Ok("info", Page(q.Select(c => { CompanyRec o = c.Copy(); o.appId = o.appSecret = null; return o; }), r));
    }

    object SearchCommImg(Req r)
    {
        IEnumerable<CommingRec> q = db.comming;
        if (r.Has("type")) q = q.Where(c => c.type == r.I("type", 0));
        if (r.Has("uid")) q = q.Where(c => c.uid == r.I("uid", 0));
        if (r.Has("seqno")) q = q.Where(c => c.seqno == r.I("seqno", 0));
        q = q.OrderByDescending(c => c.lastUrlTm, StringComparer.Ordinal).ThenByDescending(c => c.id);
        return Ok("info", Page(q.Select(c => { CommingRec o = c.Copy(); o.url = Abs(o.url); return o; }), r));
    }

    object UploadCommImg(Req r)
    {
        byte[] data = r.File();
        if (data == null) return Fail("请选择上传文件");
        CommingRec c = new CommingRec
        {
            id = Store.NextId(db.comming, x => x.id), uid = r.I("uid", r.User.id), type = r.I("type", 0), seqno = r.I("seqno", 0),
            param = "", lastUrlTm = Store.Now()
        };
        c.url = SaveFile("c" + c.id, data);
        db.comming.Add(c);
        return Ok("info", Abs(c.url));
    }

    object DelCommImg(Req r)
    {
        CommingRec c = db.comming.Find(x => x.id == r.I("id", 0));
        if (c == null) return Fail("记录不存在");
        db.comming.Remove(c);
        if (c.url != null && c.url.StartsWith("/files/")) db.files.Remove(c.url.Substring(7));
        return Ok();
    }

    object SearchApi(Req r)
    {
        int type = r.I("type", 0);
        string seo = r.S("seo") ?? "";
        IEnumerable<ApiRec> q = db.apis.Where(a => (type == 0 ? a.type == 1 : a.type == type) && (a.intfName ?? "").StartsWith(seo));
        return Ok("info", Page(q, r));
    }

    ApiPriceRec PriceOut(ApiPriceRec p)
    {
        ApiPriceRec o = p.Copy();
        o.api = db.apis.Find(a => a.id == p.apiId);
        return o;
    }

    object SearchApiAccount(Req r)
    {
        int coid = r.I("coid", r.User.coid), apiId = r.I("apiId", 0);
        return Ok("info", Page(db.apiAccounts.Where(a => a.coid == coid && (apiId <= 0 || a.apiId == apiId)), r));
    }

    object GetAccessToken(Req r)
    {
        CompanyRec co = db.companies.Find(c => c.appId != null && c.appId == r.S("appId"));
        if (co == null || co.appSecret != r.S("appSecret")) return Fail("appId或appSecret错误");
        return Fail("授权服务拒绝：设备未授权");
    }

    object SearchUcMap(Req r)
    {
        IEnumerable<CustomerRec> q = db.customers.Where(c => c.coid == r.User.coid);
        if (r.Has("type")) q = q.Where(c => c.type == r.I("type", 0));
        if (r.Has("phone")) q = q.Where(c => c.phone == r.S("phone"));
        if (r.Has("name")) q = q.Where(c => (c.name ?? "").Contains(r.S("name")));
        if (r.Has("pid")) q = q.Where(c => c.pid == r.I("pid", 0));
        q = q.OrderByDescending(c => c.opTm, StringComparer.Ordinal).ThenByDescending(c => c.id);
        return Ok("info", Page(q.Select(c =>
        {
            CustomerRec o = c.Copy();
            UserRec u = db.users.Find(x => x.id == c.uid);
            o.u = u == null ? null : UserOut(u);
            return o;
        }), r));
    }

    object NewOrder(Req r)
    {
        int cnt = r.I("cnt", 0);
        if (cnt <= 0) return Fail("购买数量错误");
        OrderRec o = new OrderRec
        {
            id = Store.NextId(db.orders, x => x.id), uid = r.User.id, coid = r.User.coid, type = r.I("type", 0),
            rid = r.I("rid", 0), cnt = cnt, status = 0, opTm = Store.Now()
        };
        db.orders.Add(o);
        return Ok("payurl", "", "info", "未支付", "order", new { o.id });
    }

    object SearchOrder(Req r)
    {
        int coid = r.I("orderCoid", r.User.coid), id = r.I("id", 0);
        IEnumerable<OrderRec> q = db.orders.Where(o => o.coid == coid && (id <= 0 || o.id == id));
        return Ok("info", Page(q.OrderByDescending(o => o.opTm, StringComparer.Ordinal).ThenByDescending(o => o.id), r));
    }

    UserRec UserOut(UserRec u)
    {
        UserRec o = u.Copy();
        o.userPhoto = Abs(o.userPhoto);
        return o;
    }
}
