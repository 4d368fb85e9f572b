// Businesses' licence, trial and renewal checks against AppMain's network time (the server's
// Date header, which AppMain.GetNetworkTime shifts by 8 hours).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LicenceTests
{
    /// <summary>
    /// Returns the shared Businesses instance; each test first resets the scene with
    /// TestScene.Business().
    /// </summary>
    static Businesses Biz { get { return Businesses.Instance; } }

    /// <summary>
    /// Local time shifted by the given days, in the "yyyy-MM-dd HH:mm:ss" form that licence and
    /// trial rows carry.
    /// </summary>
    static string Days(double days) { return DateTime.Now.AddDays(days).ToString("yyyy-MM-dd HH:mm:ss"); }

    /// <summary>
    /// The machine key the checks compare against: the unique identifier and the cached account,
    /// joined by an underscore.
    /// </summary>
    static string MachKey { get { return Biz.UniqueIdentify + "_" + Biz.BusinessAccountCache; } }

    static ColicenseInfo Licence(int id, string pkgCode, string machKey, string expireTm)
    {
        return new ColicenseInfo { id = id, pkgCode = pkgCode, machKey = machKey, expireTm = expireTm };
    }

    static ResultSearchColicense Licences(params ColicenseInfo[] rows)
    {
        return new ResultSearchColicense { info = new ResultSearchColicense.Info { list = rows.ToList() } };
    }

    static ResultSearchTryCode TryCode(int type, string bindTm, int validDays)
    {
        var row = new ResultSearchTryCode.SearchTryCodeInfo { type = type, bindTm = bindTm, validDays = validDays };
        return new ResultSearchTryCode { info = new ResultSearchTryCode.Info { list = new List<ResultSearchTryCode.SearchTryCodeInfo> { row } } };
    }

    /// <summary>
    /// Sends a request whose callback keeps the reply text, runs the loop until idle, and returns
    /// that text, which stays null if no callback came.
    /// </summary>
    static string Reply(Action<BusinessWebMgr.OnPostCallback> send)
    {
        string ret = null;
        send((r, e) => ret = r);
        EngineLoop.RunUntilIdle();
        return ret;
    }

    [Fact]
    public void NoMachineBoundWithTheServersLicenceAndTrialReplies()
    {
        TestScene.Business();
        var web = BusinessWebMgr.Instance;
        string phone = TestScene.AdminPhone;
        Reply(cb => web.GetChkCode(phone, cb));
        // The check code for the login is read back from the test server after GetChkCode.
        var login = JsonUtility.FromJson<ResultLoginUser>(Reply(cb => web.AdminLogin(phone, TestScene.Server.LastCheckCode(phone), -1, 2, cb)));
        string token = login.info.token;
        Biz.mSearchColicense = JsonUtility.FromJson<ResultSearchColicense>(Reply(cb => web.SearchCoLicense(token, 7, cb)));
        Biz.mSearchTryCode = JsonUtility.FromJson<ResultSearchTryCode>(Reply(cb => web.SearchTryCode(token, cb)));
        Assert.False(Biz.HasBindMachine());
        Assert.False(Biz.IsTryCodeValid());
        // Nothing valid, so nothing to renew.
        typeof(Businesses).GetMethod("RenewTips", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(Biz, null);
        EngineLoop.RunUntilIdle();
        Assert.DoesNotContain("MessageBox", TestScene.Screen);
    }

    // The licence service always refuses, so no licence or trial passes; these rows only show that
    // each rule of the check turns one down (expired, another machine, another package).
    [Fact]
    public void LicencesOfOtherMachinesPackagesOrExpiredNeverCount()
    {
        TestScene.Business();
        Biz.BusinessAccountCache = TestScene.AdminPhone;
        Biz.mSearchColicense = Licences(
            Licence(1, "FaceLiftIng-101", MachKey, Days(-2)),
            Licence(2, "FaceLiftIng-101", "other_" + TestScene.AdminPhone, Days(30)),
            Licence(3, "Other-1", MachKey, Days(30)));
        // Row 1 expired two days ago, row 2 carries another machine's key, and row 3 belongs to
        // another package.
        Assert.False(Biz.HasBindMachine());
        Assert.Empty(Biz.mValidColicenseMap);
    }

    [Fact]
    public void TrialCodesExpiredUnboundOrOfOtherTypesAreNotValid()
    {
        TestScene.Business();
        // A type 2 trial bound ten days ago with 7 valid days has run out.
        Biz.mSearchTryCode = TryCode(2, Days(-10), 7);
        Assert.False(Biz.IsTryCodeValid());
        Assert.False(Biz.HasBindMachine());
        // A null bind time means the trial was never bound.
        Biz.mSearchTryCode = TryCode(2, null, 7);
        Assert.False(Biz.IsTryCodeValid());
        // This trial is bound 3 days ago with 7 valid days, so only its type 1 turns it down.
        Biz.mSearchTryCode = TryCode(1, Days(-3), 7);
        Assert.False(Biz.IsTryCodeValid());
    }

    [Fact]
    public void ValidToBindWhileRestExceedsCalls()
    {
        TestScene.Business();
        // With no API account data, binding is refused.
        Assert.False(Biz.IsValidToBind(1));
        Biz.mSearchApiAccount = new ResultSearchApiAccount { info = new ResultSearchApiAccount.Info { list = new List<ApiAccountInfo>
        {
            new ApiAccountInfo { apiId = 1, restCnt = 10, callCnt = 4 },
            new ApiAccountInfo { apiId = 1, restCnt = 0, callCnt = 5 },
            new ApiAccountInfo { apiId = 2, restCnt = 3, callCnt = 3 },
        } } };
        // Api 1 has a row with 10 rest against 4 calls; api 2's only row has rest equal to calls,
        // and api 3 has no row at all.
        Assert.True(Biz.IsValidToBind(1));
        Assert.False(Biz.IsValidToBind(2));
        Assert.False(Biz.IsValidToBind(3));
    }

    [Fact]
    public void TimesComparedWithTheServersTime()
    {
        TestScene.Business();
        Assert.True(Biz.CompareTimeWithUtcNow(Days(1)));
        Assert.False(Biz.CompareTimeWithUtcNow(Days(-1)));
        // An empty time string counts as true.
        Assert.True(Biz.CompareTimeWithUtcNow(""));
        Assert.Equal(3, Biz.CompareDayWithUtcNow(Days(3)));
        // Traced with the network time about 8 hours behind local time: 3 days ahead is 3 days 8
        // hours, which gives 3, and 3 days back is -2 days 16 hours, which truncates to -2.
        Assert.Equal(-2, Biz.CompareDayWithUtcNow(Days(-3)));
        // The network time must be within two minutes of local time minus 8 hours.
        Assert.InRange((DateTime.Now.AddHours(-8) - MonoSingleton<AppMain>.Instance.GetNetworkTime()).TotalMinutes, -2, 2);
    }
}
