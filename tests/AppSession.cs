using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using ServerStandIn;
using UnityEngine;

/// <summary>The README's two commands in one test: the server stand-in on a free port, then the app's start on it,
/// with the user's lines carried out as the start carries them out.</summary>
public sealed class AppSession : IDisposable
{
    public readonly StandInServer Server;
    public readonly string Data;
    public readonly StringWriter Output = new StringWriter();

    public AppSession(string data = null)
    {
        Data = data ?? NewData();
        // The render server takes the next port too; a port taken meanwhile is tried again with another.
        for (int tries = 0; Server == null; tries++)
        {
            StandInServer server = new StandInServer(FreePort(), Path.Combine(Data, "server"));
            try
            {
                server.Start();
                Server = server;
            }
            catch (Exception) when (tries < 10)
            {
                server.Stop();
            }
        }
        Launch();
    }

    /// <summary>A new data folder for a session.</summary>
    public static string NewData() => Path.Combine(Path.GetTempPath(), "fittingroom-test-" + Guid.NewGuid().ToString("N"));

    /// <summary>A new data folder whose server holds the shipped catalogue as edit leaves it.</summary>
    public static string Catalogue(Action<JsonObject> edit)
    {
        string data = NewData();
        JsonObject root = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "catalogue.json"))).AsObject();
        edit(root);
        Directory.CreateDirectory(Path.Combine(data, "server"));
        File.WriteAllText(Path.Combine(data, "server", "catalogue.json"), root.ToJsonString());
        return data;
    }

    /// <summary>A loopback port free at the moment of asking.</summary>
    public static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>Starts the app again on the same data folder (a restart).</summary>
    public void Launch()
    {
        // A new process: the API singletons are made afresh on this server, and consent is asked for again.
        NordedexApi.instance = null;
        PhpElravexApi.instance = null;
        nortevelApi.instance = null;
        ConstantMgr.IsNeedSowFirstYS = true;
        // The model turns by drag again (no body sliders or head picker up yet), and no outfit's frames are up.
        mainMgr.IsRotate = true;
        mainMgr.IsCanRotate = false;
        UIHeadMgr.IsShow = false;
        // No account or tokens in memory yet, the code buttons free, the token refreshed at the first log-in check.
        UserInfo.LoginType = "bigodata";
        UserInfo.uniq_user_name = UserInfo.uniq_password = UserInfo.uniq_user_id = string.Empty;
        nortevelApi.accesstoken = nortevelApi.refreshtoken = string.Empty;
        SetLoginMgr.IsCanClickMsgBtn = SetRegisterMgr.IsCanClickMsgBtn = pwdMgr.IsCanClickMsgBtn = RegisterOnClick.IsCanClickMsgBtn = ForgetPassword.IsCanClicksubBtn = true;
        typeof(UserInfo).GetField("isFirst", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, true);
        AppStart.Launch(Server.Base, Path.Combine(Data, "app"));
        Engine.RunFor(0.5f);
    }

    /// <summary>Carries out the lines and gives back what they printed; a line "replies" waits for the server's answers.</summary>
    public string Run(params string[] lines)
    {
        StringWriter text = new StringWriter();
        foreach (string line in lines)
            if (line == "replies")
                Replies();
            else
                AppStart.Execute(line, text);
        Output.Write(text);
        return text.ToString();
    }

    /// <summary>Frames until the condition holds or the seconds run out.</summary>
    public bool Until(Func<bool> done, float seconds = 10) { return Engine.RunUntil(done, seconds); }

    /// <summary>Frames until no web request has been waiting for a fifth of a second: the server's answers arrived, and
    /// what they started has been asked and answered too.</summary>
    public void Replies()
    {
        System.Diagnostics.Stopwatch quiet = new System.Diagnostics.Stopwatch();
        Until(() =>
        {
            if (Engine.RequestsInFlight > 0)
                quiet.Reset();
            else
                quiet.Start();
            return quiet.Elapsed.TotalSeconds >= 0.2;
        });
    }

    /// <summary>Logs in from the personal centre as the server stand-in's test account (whose code the app does not
    /// check), the code sent once the reply to its request has come, and waits until the app keeps the account.</summary>
    public void LogIn()
    {
        Run("call mainMgr.meBtn_OnClick", "input SetLoginMgr.mobileInput " + Accounts.TestMobile, "call SetLoginMgr.getsmsBtn_OnClick", "replies",
            "input SetLoginMgr.smsInput " + Accounts.TestCode, "call SetLoginMgr.loginBtn_OnClick");
        Xunit.Assert.True(Until(() => PlayerPrefs.HasKey("curAccount")));
    }

    /// <summary>Frames until the screen shows the text (a server's answer arrived), then the screen.</summary>
    public string ShowWhen(string text, float seconds = 10)
    {
        Until(() => Run("show").Contains(text), seconds);
        return Run("show");
    }

    public void Dispose()
    {
        // As the process ends: a render under way fails with its server and its thread ends before the next session starts.
        Server.Stop();
        System.Threading.SpinWait.SpinUntil(() => !U3DClient.connected, 5000);
    }
}
