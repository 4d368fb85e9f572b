// Stand-in for the product's web service host: Kestrel on 127.0.0.1, every POST under sbox/ or fac/
// dispatched to the handlers in Handlers.cs; also the calls tests use to play the paying customer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using StandIn.Server;

public partial class StandInServer : IDisposable
{
    WebApplication m_app;
    Store db;
    readonly object m_gate = new object();
    Dictionary<string, (char auth, Func<Req, object> fn)> m_routes;
    // mobile -> last code sent; codes still waiting to be used at login
    readonly Dictionary<string, string> m_sentCodes = new Dictionary<string, string>();
    readonly Dictionary<string, string> m_pendingCodes = new Dictionary<string, string>();
    int m_fileSeq;

    public string BaseUrl { get; private set; }

    public static StandInServer Start(int port, string seedPath = null)
    {
        StandInServer s = new StandInServer();
        s.db = Store.Load(seedPath ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
        s.m_routes = s.Routes();
        WebApplicationBuilder builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.WebHost.UseUrls("http://127.0.0.1:" + port);
        WebApplication app = builder.Build();
        app.MapGet("/files/{name}", (string name) => s.GetFile(name));
        app.MapPost("/{**path}", (RequestDelegate)s.HandlePost);
        app.MapFallback("{**path}", () => Results.Text("stand-in server\n"));
        app.StartAsync().GetAwaiter().GetResult();
        string addr = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
        string pub = Environment.GetEnvironmentVariable("STANDIN_SERVER_PUBLIC");
        s.BaseUrl = string.IsNullOrEmpty(pub) ? "http://127.0.0.1:" + new Uri(addr).Port : pub.TrimEnd('/');
        s.m_app = app;
        return s;
    }

    public void WaitForShutdown()
    {
        m_app.WaitForShutdown();
    }

    public void Stop()
    {
        if (m_app == null) return;
        m_app.StopAsync().GetAwaiter().GetResult();
        ((IDisposable)m_app).Dispose();
        m_app = null;
    }

    public void Dispose()
    {
        Stop();
    }

    #region test-only calls (no HTTP endpoint does these)
    public string LastCheckCode(string mobile)
    {
        lock (m_gate) return m_sentCodes.TryGetValue(mobile, out string code) ? code : null;
    }

    public void AddPaidApiAccount(int coid, int apiPriceId, int restCnt, int callCnt, string expireTm)
    {
        lock (m_gate)
        {
            ApiPriceRec price = db.apiPrices.Find(p => p.id == apiPriceId) ?? throw new ArgumentException("no api price " + apiPriceId);
            ApiPriceRec full = PriceOut(price);
            db.apiAccounts.Add(new ApiAccountRec
            {
                id = Store.NextId(db.apiAccounts, a => a.id), apiId = price.apiId, coid = coid, restCnt = restCnt, callCnt = callCnt,
                expireTm = expireTm, validDays = price.validDays, api = full.api?.name, apiPrice = full,
                coName = db.companies.Find(c => c.id == coid)?.name
            });
        }
    }

    public void SetOrderPaid(int orderId)
    {
        lock (m_gate)
        {
            OrderRec order = db.orders.Find(o => o.id == orderId) ?? throw new ArgumentException("no order " + orderId);
            order.status = 1;
        }
    }
    #endregion

    internal class Req
    {
        public IFormCollection Form;
        public UserRec User;
        public string S(string key)
        {
            if (Form == null || !Form.ContainsKey(key)) return null;
            string v = Form[key].ToString();
            return v.Length == 0 ? null : v;
        }
        public int I(string key, int def)
        {
            return int.TryParse(S(key), out int v) ? v : def;
        }
        public bool Has(string key)
        {
            return S(key) != null;
        }
        public byte[] File()
        {
            IFormFile f = Form?.Files.GetFile("fileUpload");
            if (f == null) return null;
            using (MemoryStream ms = new MemoryStream())
            {
                f.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }

    async Task HandlePost(HttpContext ctx)
    {
        List<string> parts = ctx.Request.Path.Value.Split('/', StringSplitOptions.RemoveEmptyEntries).ToList();
        if (parts.Count > 0 && (parts[0] == "sbox" || parts[0] == "fac")) parts.RemoveAt(0);
        string path = string.Join("/", parts);
        Req r = new Req();
        if (ctx.Request.HasFormContentType) r.Form = await ctx.Request.ReadFormAsync();
        object reply;
        lock (m_gate)
        {
            if (!m_routes.TryGetValue(path, out var route))
                reply = Fail("未知接口");
            else
            {
                string token = r.S("token");
                if (route.auth != 'N') r.User = TokenUser(token);
                if (route.auth != 'N' && r.User == null && (token != null || route.auth == 'R'))
                    reply = Fail("token无效");
                else
                    reply = route.fn(r);
            }
        }
        ctx.Response.ContentType = "application/json; charset=utf-8";
        await ctx.Response.WriteAsync(JsonSerializer.Serialize(reply, Store.Json));
    }

    IResult GetFile(string name)
    {
        byte[] data;
        lock (m_gate)
        {
            if (!db.files.TryGetValue(name, out data)) return Results.NotFound();
        }
        return Results.Bytes(data, name.EndsWith(".png") ? "image/png" : "image/jpeg");
    }

    static Dictionary<string, object> Ok(params object[] kv)
    {
        Dictionary<string, object> d = new Dictionary<string, object> { ["ret"] = 0, ["retMsg"] = "" };
        for (int i = 0; i + 1 < kv.Length; i += 2) d[(string)kv[i]] = kv[i + 1];
        return d;
    }

    static Dictionary<string, object> Fail(string msg)
    {
        return new Dictionary<string, object> { ["ret"] = 1, ["retMsg"] = msg };
    }

    static Dictionary<string, object> Page<T>(IEnumerable<T> items, Req r)
    {
        List<T> all = items.ToList();
        int size = r.I("pageSize", 20);
        if (size <= 0) size = 20;
        int page = Math.Max(1, r.I("which_page", 1));
        List<T> list = all.Skip((page - 1) * size).Take(size).ToList();
        int start = list.Count == 0 ? 0 : (page - 1) * size + 1;
        PageInfo info = new PageInfo
        {
            page_cnt = (all.Count + size - 1) / size, which_page = page, page_size = size,
            page_start = start, page_end = list.Count == 0 ? 0 : start + list.Count - 1, total_cnt = all.Count
        };
        return new Dictionary<string, object> { ["pageInfo"] = info, ["list"] = list };
    }

    // Tokens are derived from the user id, so a restarted server accepts tokens cached earlier.
    static string Token(int id)
    {
        byte[] h = SHA256.HashData(Encoding.UTF8.GetBytes("standin-token:" + id));
        return "tk" + id + "_" + Convert.ToHexString(h, 0, 6).ToLowerInvariant();
    }

    UserRec TokenUser(string token)
    {
        if (token == null || !token.StartsWith("tk")) return null;
        int cut = token.IndexOf('_');
        if (cut < 0 || !int.TryParse(token.Substring(2, cut - 2), out int id) || Token(id) != token) return null;
        return db.users.Find(u => u.id == id && u.isValid == 1);
    }

    string Abs(string url)
    {
        return url != null && url.StartsWith("/") ? BaseUrl + url : url;
    }

    string SaveFile(string stem, byte[] data)
    {
        return db.SaveFile(stem + "_" + (++m_fileSeq), data);
    }
}
