/*
 * Runs the whole app through AppSession against StandInServer. The server keeps users in
 * server/users.json and records in server/records.log under the session's data folder. Tests drive
 * the UI with AppSession.Run text commands such as "call Type.method", "input Type.field text",
 * "click name", "wait s" and "show", and check the screen text "show" returns. Replies come
 * asynchronously, so tests poll with Until or ShowWhen and read users.json to see what reached the
 * server. The helpers keep the order the app needs: consent first, then an SMS code taken from the
 * server's console, then log-in.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using ServerStandIn;
using UnityEngine;
using Xunit;

/// <summary>Start-up, consent, log-in, registration, password, session and the personal centre, through the scene the
/// start builds and the server stand-in.</summary>
[Collection("Engine")]
public class Jobs11Tests
{
    /// <summary>
    /// A number written into users.json by WithMember; the screen shows it masked as 139****0001.
    /// </summary>
    const string Member = "13900000001";

    /// <summary>A session whose server already knows Member (password 111111), consent given.</summary>
    static AppSession WithMember()
    {
        // users.json is written before AppSession is built, so the server starts already knowing
        // the member.
        string data = AppSession.NewData();
        Directory.CreateDirectory(Path.Combine(data, "server"));
        File.WriteAllText(Path.Combine(data, "server", "users.json"), "{\"" + Member + "\":{\"password\":\"111111\",\"created\":\"20240101000000\"}}");
        AppSession app = new AppSession(data);
        Assert.True(app.Until(() => UnityEngine.Object.FindObjectOfType<FirstYSMgr>() != null));
        // Consent is accepted here, so tests built on WithMember start past the consent prompt.
        app.Run("call FirstYSMgr.okBtn_OnClick");
        return app;
    }

    static JsonObject User(AppSession app, string mobile)
    {
        // The file is read again on every call, so it shows the server's latest write. It gives
        // null when the mobile has no entry.
        return JsonNode.Parse(File.ReadAllText(Path.Combine(app.Data, "server", "users.json")))[mobile]?.AsObject();
    }

    /// <summary>Carries out the lines and gives back the SMS code the server's console printed for mobile, once the app has the reply.</summary>
    static string Sms(AppSession app, string mobile, params string[] lines)
    {
        // Console.Out is redirected only while the lines run, and restored in finally even when
        // the wait fails. Synchronized is used because the server writes from its own thread.
        TextWriter was = Console.Out;
        StringWriter console = new StringWriter();
        Console.SetOut(TextWriter.Synchronized(console));
        try
        {
            app.Run(lines);
            Assert.True(app.Until(() => console.ToString().Contains("SMS to " + mobile + ": code ")));
            // Replies lets the app handle the server's answer before the test types the code.
            app.Replies();
        }
        finally
        {
            Console.SetOut(was);
        }
        // Takes the digits after the first "code " printed for this mobile.
        return Regex.Match(console.ToString(), "SMS to " + mobile + ": code (\\d+)").Groups[1].Value;
    }

    /// <summary>Consent given and logged in as the review account (whose code the app does not check).</summary>
    static void LogInAsTester(AppSession app)
    {
        Assert.True(app.Until(() => UnityEngine.Object.FindObjectOfType<FirstYSMgr>() != null));
        app.Run("call FirstYSMgr.okBtn_OnClick");
        // LogIn comes after the consent tap, because without consent the personal centre shows the
        // consent prompt again.
        app.LogIn();
    }

    [Fact]
    public void StartUpSignsInOffersTheUpdateAndRetriesTheConfigUntilTheServerAnswers()
    {
        string data = AppSession.Catalogue(root =>
        {
            // Sets a newer build and the update address "none" in the catalogue, so start-up shows
            // the update prompt.
            root["config"]["update_build"] = "37";
            root["config"]["update_url"] = "none";
        });
        string temp = Path.Combine(data, "app", "persistent", "temp");
        Directory.CreateDirectory(temp);
        File.WriteAllText(Path.Combine(temp, "old.jpg"), "x");
        // old.jpg was last opened 20 days ago and new.jpg just now. Start-up must delete only the
        // old one, so its age limit lies between the two.
        File.SetLastAccessTime(Path.Combine(temp, "old.jpg"), DateTime.Now.AddDays(-20));
        File.WriteAllText(Path.Combine(temp, "new.jpg"), "x");
        using (AppSession app = new AppSession(data))
        {
            // The wait covers both the update prompt and the deletion, since either can finish
            // first.
            Assert.True(app.Until(() => UnityEngine.Object.FindObjectOfType<PopUpdateVersion>() != null && !File.Exists(Path.Combine(temp, "old.jpg"))));
            string screen = app.Run("replies", "show");
            Assert.Contains("[FirstYSMgr]", screen);
            Assert.Contains("[NoticeMgr]", screen);
            Assert.Contains("titleLabel: 发现新版本", screen);
            Assert.True(File.Exists(Path.Combine(temp, "new.jpg")));
            // "none" closes the prompt and opens nothing.
            Assert.DoesNotContain("[PopUpdateVersion]", app.Run("call PopUpdateVersion.okBtn_click", "show"));
            Assert.Empty(Engine.OpenedURLs);
            string records = File.ReadAllText(Path.Combine(data, "server", "records.log"));
            // Each record is a tab-separated line; both a first sign-in and an ordinary sign-in
            // reach the server on the first start.
            Assert.Contains("\tFirstSignIn\t", records);
            Assert.Contains("\tSignIn\t", records);
            // A record's text goes into its JSON as it is, quotes, backslash and line break included.
            Assert.Equal("a \"b\" \\ c\nd", (string)JsonNode.Parse(PhpElravexApi.getInstance().getJson_ErrorRecord("a \"b\" \\ c\nd"))["info"]);

            // Restarted while the server is down: the config fails, and the retry 5 s later finds it up.
            app.Server.Stop();
            // With the server stopped, the config request fails and the loading text stays; one
            // second is too short for the retry.
            app.Launch();
            Assert.False(app.Until(() => UnityEngine.Object.FindObjectOfType<FirstYSMgr>() != null, 1));
            Assert.Contains("contentLabel: 加载中...", app.Run("show"));
            // A new server on the same port and data folder. The 8-second wait covers the 5-second
            // retry.
            StandInServer again = new StandInServer(app.Server.Port, Path.Combine(data, "server"));
            again.Start();
            try
            {
                Assert.True(app.Until(() => UnityEngine.Object.FindObjectOfType<FirstYSMgr>() != null, 8));
            }
            finally
            {
                // Stopped in finally so the port is released even when the wait fails.
                again.Stop();
            }
        }
    }

    [Fact]
    public void ConsentRefusedIsAskedAgainAtTheNextStartUntilAccepted()
    {
        using (AppSession app = new AppSession())
        {
            Assert.True(app.Until(() => UnityEngine.Object.FindObjectOfType<FirstYSMgr>() != null));
            // The agreement opens from the consent prompt, and its back button returns to the
            // prompt without deciding.
            Assert.Contains("[UserAgreementMgr]", app.Run("call FirstYSMgr.ysBtn_Click", "show"));
            Assert.DoesNotContain("[UserAgreementMgr]", app.Run("call UserAgreementMgr.backBtn_OnClick", "show"));
            string screen = app.Run("call FirstYSMgr.XBtn_OnClick", "show");
            Assert.DoesNotContain("[FirstYSMgr]", screen);
            Assert.Contains("您已进入浏览模式", screen);
            // Refusing stores nothing under "firstys", which is why the next launch asks again.
            Assert.False(PlayerPrefs.HasKey("firstys"));

            app.Launch();
            Assert.True(app.Until(() => UnityEngine.Object.FindObjectOfType<FirstYSMgr>() != null));
            app.Run("call FirstYSMgr.okBtn_OnClick");
            // Accepting stores the current consent version under "firstys".
            Assert.Equal(ConstantMgr.curysVersion, PlayerPrefs.GetString("firstys"));

            app.Launch();
            Assert.True(app.Until(() => FindObjMgr.getConstantMgr()._configData != null));
            // Half a second after the config arrives is when the prompt would have shown; its
            // absence shows the stored version is honoured.
            Assert.DoesNotContain("[FirstYSMgr]", app.Run("wait 0.5", "show"));
        }
    }

    [Fact]
    public void RefusingConsentAtTheLogInLeavesThePersonalCentre()
    {
        using (AppSession app = new AppSession())
        {
            Assert.True(app.Until(() => UnityEngine.Object.FindObjectOfType<FirstYSMgr>() != null));
            // Opening the personal centre without consent shows the log-in and the consent prompt
            // together.
            string screen = app.Run("call mainMgr.meBtn_OnClick", "show");
            Assert.Contains("[SetLoginMgr]", screen);
            Assert.Contains("[FirstYSMgr]", screen);
            screen = app.Run("call FirstYSMgr.XBtn_OnClick", "show");
            // Refusing closes them without opening the personal centre and shows the browse-mode
            // notice.
            Assert.DoesNotContain("[SetMgr]", screen);
            Assert.Contains("当前为浏览模式，部份功能受限制", screen);
        }
    }

    [Fact]
    public void SmsLogInRefusesAWrongCodeThenSignsInAndSendsTheBodyOnce()
    {
        using (AppSession app = WithMember())
        {
            string code = Sms(app, Member, "call mainMgr.meBtn_OnClick", "input SetLoginMgr.mobileInput " + Member, "call SetLoginMgr.getsmsBtn_OnClick");
            // Any six-digit code other than the real one will do; "000000" is used unless it is
            // the real code.
            string wrong = code == "000000" ? "000001" : "000000";
            app.Run("input SetLoginMgr.smsInput " + wrong, "call SetLoginMgr.loginBtn_OnClick");
            Assert.Contains("验证码无效！", app.ShowWhen("验证码无效！"));
            // A refused code leaves no "LoginType", so no log-in was stored.
            Assert.False(PlayerPrefs.HasKey("LoginType"));

            app.Run("input SetLoginMgr.smsInput " + code, "call SetLoginMgr.loginBtn_OnClick");
            string screen = app.ShowWhen("登录成功！");
            Assert.Contains("登录成功！", screen);
            Assert.Contains("usernameLabel: 139****0001", screen);
            Assert.DoesNotContain("[SetLoginMgr]", screen);
            // bodydata_nordedex turns "1" once the body measures have been sent after log-in.
            Assert.True(app.Until(() => PlayerPrefs.GetString("bodydata_nordedex") == "1"));
            // The token the app keeps is the one the server wrote for the member.
            Assert.Equal((string)User(app, Member)["accesstoken"], PlayerPrefs.GetString("accesstoken"));
            Assert.NotNull(User(app, Member)["mobiledata"]);
            // The log-in time reads back as now, afternoon or not.
            Assert.True(Math.Abs((Convert.ToDateTime(PlayerPrefs.GetString(UserInfo.LoginTimekey)) - DateTime.Now).TotalMinutes) < 1);
        }
    }

    [Fact]
    public void ALogInReplySignedWithAnotherSaltIsRefused()
    {
        // yan is static and outlives the session, so it is saved here and put back in finally.
        string yan = SetLoginMgr.yan;
        try
        {
            using (AppSession app = WithMember())
            {
                string code = Sms(app, Member, "call mainMgr.meBtn_OnClick", "input SetLoginMgr.mobileInput " + Member, "call SetLoginMgr.getsmsBtn_OnClick");
                // Changed after the code arrives but before the log-in, so only the log-in reply
                // is checked with a value the server did not use.
                SetLoginMgr.yan = "another-salt";
                app.Run("input SetLoginMgr.smsInput " + code, "call SetLoginMgr.loginBtn_OnClick");
                // The reply comes from the server stand-in, which may answer after the tap.
                string screen = app.ShowWhen("登录数据异常，请重新登录！");
                Assert.Contains("登录数据异常，请重新登录！", screen);
                Assert.Contains("[SetLoginMgr]", screen);
                // The log-in panel stays open and no log-in is stored.
                Assert.False(PlayerPrefs.HasKey("LoginType"));
            }
        }
        finally
        {
            SetLoginMgr.yan = yan;
        }
    }

    [Fact]
    public void ANewNumberIsRegisteredWithThePasswordTheAppKeeps()
    {
        using (AppSession app = new AppSession())
        {
            Assert.True(app.Until(() => UnityEngine.Object.FindObjectOfType<FirstYSMgr>() != null));
            app.Run("call FirstYSMgr.okBtn_OnClick", "call mainMgr.meBtn_OnClick", "call SetLoginMgr.toregisterBtn_Click");
            // Without the agreement box ticked, the register prompt only asks for it to be ticked.
            Assert.Contains("请勾选下方", app.Run("call RegisterYSMgr.okBtn_click", "show"));
            string code = Sms(app, "13911112222", "call RegisterYSMgr.toggleBtn_click", "call RegisterYSMgr.okBtn_click",
                "input SetRegisterMgr.mobileInput 13911112222", "call SetRegisterMgr.smscodeBtn_click");
            app.Run("input SetRegisterMgr.msgcodeInput " + code, "call SetRegisterMgr.registerBtn_Click");
            string screen = app.ShowWhen("usernameLabel: 139****2222");
            Assert.Contains("usernameLabel: 139****2222", screen);
            Assert.DoesNotContain("[SetRegisterMgr]", screen);
            // curAccount holds the mobile, an underscore, and the password the server stored for
            // it.
            Assert.Equal("13911112222_" + (string)User(app, "13911112222")["password"], PlayerPrefs.GetString("curAccount"));
            Assert.True(app.Until(() => PlayerPrefs.GetString("bodydata_nordedex") == "1"));

            // The older screens' register panel.
            app.Launch();
            code = Sms(app, "13722223333", "call SetPanelManager.ShowRegisterPanel", "input RegisterOnClick.mobileLabel 13722223333", "click getMsgBtn");
            app.Run("input RegisterOnClick.getmsgLabel " + code, "click registerBtn");
            Assert.Contains("UserNameLabel: 13722223333", app.ShowWhen("UserNameLabel: 13722223333"));
            Assert.Equal("13722223333_" + (string)User(app, "13722223333")["password"], PlayerPrefs.GetString("curAccount"));
        }
    }

    [Fact]
    public void ThePasswordIsResetByCodeAndThenChangedWithIt()
    {
        using (AppSession app = WithMember())
        {
            string code = Sms(app, Member, "call pwdMgr.toShow", "input pwdMgr.mobileInput " + Member, "call pwdMgr.getMsgBtn_OnClick");
            // After the code request the submit button is locked and its label counts down; a
            // value in the fifties shows the countdown has just started.
            Assert.False(ForgetPassword.IsCanClicksubBtn);
            Assert.Matches("getMsgBtnLabel: 5\\d", app.Run("show"));
            // A password with a quote and a backslash is sent as typed.
            const string reset = "2\"4\\680";
            app.Run("input pwdMgr.msgcodeInput " + code, "input pwdMgr.newpasswordInput " + reset, "call pwdMgr.submitBtn_OnClick");
            Assert.True(app.Until(() => UnityEngine.Object.FindObjectOfType<pwdMgr>() == null));
            // The server stores the password exactly as typed, quote and backslash included.
            Assert.Equal(reset, (string)User(app, Member)["password"]);

            app.Run("call changPwdOnClick.toShow", "input changPwdOnClick.mobileLabel " + Member, "input changPwdOnClick.oldpasswordInput 111111",
                "input changPwdOnClick.newpasswordInput 13579", "input changPwdOnClick.renewpasswordInput 13579", "call changPwdOnClick.ChnagePWD_onClick");
            // A wrong old password only shows the toast; the stored password stays the same and
            // the panel stays open.
            Assert.True(app.Until(() => FindObjMgr.getConstant().ToastPanel.GetComponentInChildren<UILabel>().text == "原密码错误"));
            Assert.Equal(reset, (string)User(app, Member)["password"]);
            Assert.True(UnityEngine.Object.FindObjectOfType<changPwdOnClick>() != null);
            app.Run("input changPwdOnClick.oldpasswordInput " + reset, "call changPwdOnClick.ChnagePWD_onClick");
            Assert.True(app.Until(() => UnityEngine.Object.FindObjectOfType<changPwdOnClick>() == null));
            Assert.Equal("13579", (string)User(app, Member)["password"]);

            // Logged in by SMS, after a restart the change asks for no old password (a code user never chose one).
            code = Sms(app, Member, "call mainMgr.meBtn_OnClick", "input SetLoginMgr.mobileInput " + Member, "call SetLoginMgr.getsmsBtn_OnClick");
            app.Run("input SetLoginMgr.smsInput " + code, "call SetLoginMgr.loginBtn_OnClick");
            Assert.True(app.Until(() => PlayerPrefs.HasKey("curAccount")));
            app.Launch();
            app.Run("call changPwdOnClick.toShow", "input changPwdOnClick.newpasswordInput 97531", "input changPwdOnClick.renewpasswordInput 97531", "call changPwdOnClick.ChnagePWD_onClick");
            Assert.True(app.Until(() => UnityEngine.Object.FindObjectOfType<changPwdOnClick>() == null));
            Assert.Equal("97531", (string)User(app, Member)["password"]);
        }
    }

    [Fact]
    public void LoggingOutEndsTheSession()
    {
        using (AppSession app = new AppSession())
        {
            LogInAsTester(app);
            // Log-out returns to the log-in panel and clears the log-in time and curAccount.
            string screen = app.Run("call SetMgr.setgeneralBtn_OnClick", "call SetGeneralMgr.exitloginBtn_OnClick", "show");
            Assert.Contains("[SetLoginMgr]", screen);
            Assert.DoesNotContain("[SetGeneralMgr]", screen);
            Assert.False(PlayerPrefs.HasKey(UserInfo.LoginTimekey));
            Assert.False(PlayerPrefs.HasKey("curAccount"));
            Assert.False(UserInfo.IsLogin_2020());

            // Logged in again, the older set panel's log-out forgets the account and opens its log-in.
            app.LogIn();
            // The older set panel's log-out clears uniq_user_name and curAccount and opens
            // LoginMgr.
            app.Run("click SetBtn", "click CancelLoginBtn");
            Assert.Equal(string.Empty, UserInfo.uniq_user_name);
            Assert.False(PlayerPrefs.HasKey("curAccount"));
            Assert.True(UnityEngine.Object.FindObjectOfType<LoginMgr>() != null);
        }
    }

    [Fact]
    public void ASessionEndsAfterFiveWholeDays()
    {
        using (AppSession app = new AppSession())
        {
            LogInAsTester(app);
            // A log-in made 5.9 days ago is kept and one made 6.1 days ago is dropped, so the
            // limit lies between the two.
            foreach ((double days, bool kept) in new[] { (5.9, true), (6.1, false) })
            {
                // Written in the current culture, as the app reads it back, and the relaunch
                // checks it.
                PlayerPrefs.SetString(UserInfo.LoginTimekey, DateTime.Now.AddDays(-days).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.CurrentCulture));
                app.Launch();
                Assert.Equal(kept, PlayerPrefs.HasKey("curAccount"));
                string screen = app.Run("call mainMgr.meBtn_OnClick", "show");
                // A kept session shows the masked account; a dropped one shows the log-in panel.
                Assert.Equal(kept, screen.Contains("usernameLabel: 138****0000"));
                Assert.Equal(!kept, screen.Contains("[SetLoginMgr]"));
            }
        }
    }

    [Fact]
    public void ThePersonalCentreShowsTheLicenceAndVersionAndClearsOldBundles()
    {
        using (AppSession app = new AppSession())
        {
            Assert.True(app.Until(() => UnityEngine.Object.FindObjectOfType<FirstYSMgr>() != null));
            string cache = Application.persistentDataPath;
            foreach (string name in new[] { "old.unity3d", "new.unity3d", "old.png" })
                File.WriteAllText(Path.Combine(cache, name), "x");
            foreach (string name in new[] { "old.unity3d", "old.png" })
                File.SetLastAccessTime(Path.Combine(cache, name), DateTime.Now.AddDays(-40));

            Assert.Contains("sexLabel: 女", app.Run("call FirstYSMgr.okBtn_OnClick", "call mainMgr.meBtn_OnClick", "show"));
            app.Run("call SetMgr.licenseBtn_OnClick", "call LicenseMgr.scaleBtn_Click");
            LicenseMgr licence = UnityEngine.Object.FindObjectOfType<LicenseMgr>();
            // The scale button switches the licence picture between 2 and 1.
            Assert.Equal(2f, licence.mainTex.localScale.x);
            app.Run("call LicenseMgr.scaleBtn_Click");
            Assert.Equal(1f, licence.mainTex.localScale.x);
            Assert.DoesNotContain("[LicenseMgr]", app.Run("call LicenseMgr.XBtn_Click", "show"));
            Assert.Contains("contentLabel: 当前版本：" + ConstantMgr.curVersion, app.Run("call SetMgr.setgeneralBtn_OnClick", "call SetGeneralMgr.versionBtn_OnClick", "show"));

            Assert.Contains("[ClearCacheMgr]", app.Run("call SetGeneralDescMgr.backBtn_Click", "call SetGeneralMgr.clearcacheBtn_OnClick", "show"));
            // Clearing the cache removes only .unity3d files past the age limit, so new.unity3d
            // and the old PNG stay.
            Assert.False(File.Exists(Path.Combine(cache, "old.unity3d")));
            Assert.True(File.Exists(Path.Combine(cache, "new.unity3d")));
            Assert.True(File.Exists(Path.Combine(cache, "old.png")));
            // The clear-cache panel closes itself within 1.2 seconds.
            Assert.DoesNotContain("[ClearCacheMgr]", app.Run("wait 1.2", "show"));

            // After the older home's sex button the personal centre shows the man, and its own switch turns to the woman.
            Assert.Contains("sexLabel: 男", app.Run("call mainMgr.fitBtn_OnClick", "click HomeBtn", "click SexButton", "call mainMgr.meBtn_OnClick", "show"));
            app.Run("call SetMgr.backBtn_OnClick");
            // The sex set on the older home also picks the male doll (model_1_A); the personal
            // centre's switch then picks model_0_A.
            Assert.Equal("model_1_A(Clone)", FindObjMgr.getMainMgr().Doll.name);
            Assert.Contains("sexLabel: 女", app.Run("call mainMgr.meBtn_OnClick", "call SetMgr.sexswitchBtn_OnClick", "show"));
            Assert.Equal("model_0_A(Clone)", FindObjMgr.getMainMgr().Doll.name);
        }
    }
}
