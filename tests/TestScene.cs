// Test helper: a new scene on the engine stand-in for each test, talking to one in-process web
// service stand-in for the whole run.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestScene
{
    static StandInServer s_Server;
    public static readonly List<string> Logs = new List<string>();

    static TestScene()
    {
        Application.logMessageReceived += (message, stack, type) => Logs.Add(type + ": " + message);
    }

    public static StandInServer Server
    {
        get
        {
            if (s_Server == null)
            {
                s_Server = StandInServer.Start(0);
                foreach (var host in new[] { "m.service-host.example", "m.service.example", "www.baidu.com" })
                    UnityWebRequest.HostMap[host] = s_Server.BaseUrl;
            }
            return s_Server;
        }
    }

    /// <summary>An empty scene, empty PlayerPrefs and an empty log.</summary>
    public static void New()
    {
        Debug.Echo = false;
        EngineLoop.Reset();
        PlayerPrefs.DeleteAll();
        Logs.Clear();
    }

    /// <summary>The business scene as the host loads it, run until its start-up requests are answered.</summary>
    public static void Business()
    {
        _ = Server;
        New();
        BusinessScene.Build();
        EngineLoop.RunUntilIdle();
    }

    /// <summary>The business scene started again with the PlayerPrefs the last run left (a new start of the app).</summary>
    public static void Restart()
    {
        EngineLoop.Reset();
        Logs.Clear();
        BusinessScene.Build();
        EngineLoop.RunUntilIdle();
    }

    public const string AdminPhone = "13800000000";

    /// <summary>Business admin login through the login screen with the check code the server sent.</summary>
    public static void LoginAdmin()
    {
        SceneHost.Type("Canvas/Business/UserLogin/Admin/InputPhone", AdminPhone);
        SceneHost.Click("Canvas/Business/UserLogin/Admin/ButtonGetChkCode");
        EngineLoop.RunUntilIdle();
        SceneHost.Type("Canvas/Business/UserLogin/Admin/InputChkCode", Server.LastCheckCode(AdminPhone));
        SceneHost.Click("Canvas/Business/UserLogin/Admin/ButtonLogin");
        EngineLoop.RunUntilIdle();
    }

    /// <summary>Staff login (after an admin login cached the business) through the login screen.</summary>
    public static void LoginStaff(string account)
    {
        LoginAdmin();
        Businesses.Instance.mCurrentLogin = null;
        BusinessUIManager.Instance.ShowUserLogin(0);
        SceneHost.Type("Canvas/Business/UserLogin/Staff/InputAccount", account);
        SceneHost.Click("Canvas/Business/UserLogin/Staff/ButtonLogin");
        EngineLoop.RunUntilIdle();
    }

    public static string Screen { get { return SceneHost.Screen(); } }

    /// <summary>Runs act while the web service host answers nothing (a closed port), as with the network down.</summary>
    public static void Offline(System.Action act)
    {
        UnityWebRequest.HostMap["m.service-host.example"] = "http://127.0.0.1:1";
        try { act(); }
        finally { UnityWebRequest.HostMap["m.service-host.example"] = Server.BaseUrl; }
    }

    public static void Click(string path)
    {
        SceneHost.Click(path);
        EngineLoop.RunUntilIdle();
    }
}
