// Stand-in for the app's servers: the account calls (nortevelApi's funtypes), users kept in a file, SMS codes printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace ServerStandIn;

public class Accounts
{
    /// <summary>
    /// The review account, there from the start: its SMS code is always TestCode (and so is its
    /// password), and the app skips its code checks.
    /// </summary>
    public const string TestMobile = "13800000000";
    public const string TestCode = "123456";
    const int SmsSeconds = 300;
    static readonly TimeSpan TokenLife = TimeSpan.FromDays(1);

    class Sms
    {
        public string code;
        public string mobileCode;
        public DateTime sent;
    }

    readonly string file;
    readonly string yan;
    readonly JsonObject users;
    readonly Dictionary<string, Sms> sms = new Dictionary<string, Sms>();
    readonly object sync = new object();

    public Accounts(string file, string yan)
    {
        this.file = file;
        this.yan = yan;
        users = File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)).AsObject() : new JsonObject();
        if (users[TestMobile] == null)
        {
            users[TestMobile] = new JsonObject { ["password"] = TestCode, ["created"] = stamp(DateTime.UtcNow) };
        }
    }

    /// <summary>
    /// The reply to an account funtype, or null when funtype is not one.
    /// </summary>
    public string Answer(string funtype, JsonObject a)
    {
        lock (sync)
        {
            string mobile = Catalogue.str(a, "mobileno");
            switch (funtype)
            {
                case "sendSmsCode":
                    return sendSmsCode(mobile, Catalogue.str(a, "pos"));
                case "checkSms":
                    return smsValid(mobile, Catalogue.str(a, "smscode"), Catalogue.str(a, "mobileCode")) ? flat("1", "验证码正确") : string.Empty;
                case "checkExistsByMobile":
                    return result("200", string.Empty, new JsonObject { ["status"] = users[mobile] != null });
                case "registerByMobile":
                    return register(a, mobile);
                case "loginBySms":
                    if (!smsValid(mobile, Catalogue.str(a, "smscode"), Catalogue.str(a, "mobileCode")))
                    {
                        return result("102", "验证码无效");
                    }
                    if (users[mobile] == null)
                    {
                        return result("104", "用户不存在，请先注册后登录！");
                    }
                    sms.Remove(mobile);
                    return signedIn(a, mobile);
                case "loginByMobile":
                    if (users[mobile] == null || Catalogue.str(users[mobile].AsObject(), "password") != Catalogue.str(a, "password"))
                    {
                        return result("105", "手机号或密码错误");
                    }
                    return signedIn(a, mobile);
                case "refreshToken":
                    string owner = ownerOf("refreshtoken", Catalogue.str(a, "refreshtoken"), false);
                    return owner == null ? result("401", "登录已过期，请重新登录") : signedIn(a, owner);
                case "updateMobileData":
                    string user = ownerOf("accesstoken", Catalogue.str(a, "accesstoken"), true);
                    if (user == null)
                    {
                        return result("403", "登录已过期");
                    }
                    users[user]["mobiledata"] = a["mobiledata"]?.DeepClone();
                    save();
                    return result("200", "保存成功");
                case "updatePassword":
                    string who = ownerOf("accesstoken", Catalogue.str(a, "accesstoken"), true);
                    if (who == null)
                    {
                        return result("403", "登录已过期");
                    }
                    users[who]["password"] = Catalogue.str(a, "new_password");
                    save();
                    return result("200", "修改密码成功！");
                case "changePwd":
                    string named = Catalogue.str(a, "uniq_user_name");
                    if (users[named] == null || Catalogue.str(users[named].AsObject(), "password") != Catalogue.str(a, "old_password"))
                    {
                        return flat("0", "原密码错误");
                    }
                    users[named]["password"] = Catalogue.str(a, "new_password");
                    save();
                    return flat("1", "修改密码成功！");
                case "forgetPwd":
                    if (!smsValid(mobile, Catalogue.str(a, "smscode"), Catalogue.str(a, "mobileCode")))
                    {
                        return flat("0", "验证码无效");
                    }
                    if (users[mobile] == null)
                    {
                        return flat("0", "用户不存在");
                    }
                    sms.Remove(mobile);
                    users[mobile]["password"] = Catalogue.str(a, "pass");
                    save();
                    return flat("1", "密码重置成功");
                case "csrftoken":
                    return result("200", string.Empty, new JsonObject { ["status"] = true, ["csrfToken"] = token() });
            }
        }
        return null;
    }

    /// <summary>
    /// The code goes to the console (the SMS gateway's stand-in); the reply carries mobileCode, the
    /// UTC timestamp and auth = MD5(yan + mobileno + mobileCode + timestamp + pos).
    /// </summary>
    string sendSmsCode(string mobile, string pos)
    {
        if (mobile.Length != 11)
        {
            return refused(mobile, pos, "请输入正确的手机号！");
        }
        if (pos == "register" && users[mobile] != null)
        {
            return refused(mobile, pos, "该手机号已注册");
        }
        if (pos == "fogetpwd" && users[mobile] == null)
        {
            return refused(mobile, pos, "用户不存在");
        }
        Sms s = new Sms
        {
            code = mobile == TestMobile ? TestCode : RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6"),
            mobileCode = token().Substring(0, 8),
            sent = DateTime.UtcNow,
        };
        sms[mobile] = s;
        Console.WriteLine("SMS to " + mobile + ": code " + s.code);
        string timestamp = stamp(s.sent);
        JsonObject reply = new JsonObject
        {
            ["code"] = "1",
            ["msg"] = "验证码已发送",
            ["timestamp"] = timestamp,
            ["mobileCode"] = s.mobileCode,
            ["auth"] = md5(yan + mobile + s.mobileCode + timestamp + pos),
        };
        return Catalogue.Write(reply);
    }

    /// <summary>
    /// A refusal is signed the same way, with no mobileCode, so the app takes its message.
    /// </summary>
    string refused(string mobile, string pos, string msg)
    {
        string timestamp = stamp(DateTime.UtcNow);
        return Catalogue.Write(new JsonObject { ["code"] = "0", ["msg"] = msg, ["timestamp"] = timestamp, ["mobileCode"] = string.Empty, ["auth"] = md5(yan + mobile + timestamp + pos) });
    }

    /// <summary>
    /// The code last sent to mobile, within five minutes, with the mobileCode sent along with it
    /// when the app sends one; the test number's code always holds.
    /// </summary>
    bool smsValid(string mobile, string code, string mobileCode)
    {
        if (mobile == TestMobile && code == TestCode)
        {
            return true;
        }
        return sms.TryGetValue(mobile, out Sms s) && s.code == code
            && (mobileCode == string.Empty || mobileCode == s.mobileCode)
            && (DateTime.UtcNow - s.sent).TotalSeconds <= SmsSeconds;
    }

    string register(JsonObject a, string mobile)
    {
        string pos = Catalogue.str(a, "pos");
        if (mobile.Length != 11)
        {
            return result("103", "请输入正确的手机号！");
        }
        if (users[mobile] != null)
        {
            return result("101", "该手机号已注册，请直接登录");
        }
        // A forced registration turns an account of the old log-in into a member: no SMS code.
        if (pos != "forceregister" && !smsValid(mobile, Catalogue.str(a, "smscode"), Catalogue.str(a, "mobileCode")))
        {
            return result("102", "验证码无效");
        }
        sms.Remove(mobile);
        users[mobile] = new JsonObject { ["password"] = Catalogue.str(a, "password"), ["created"] = stamp(DateTime.UtcNow) };
        return signedIn(a, mobile);
    }

    /// <summary>
    /// New tokens for mobile; timestamp and mobileCode are the request's, and auth =
    /// MD5(yan + resultCode + mobileno + mobileCode + accesstoken + timestamp + pos).
    /// </summary>
    string signedIn(JsonObject a, string mobile)
    {
        JsonObject user = users[mobile].AsObject();
        DateTime expire = DateTime.UtcNow + TokenLife;
        // A refreshed session's previous access token stays good until it expires, as a request may be on its way.
        user["previousaccesstoken"] = user["accesstoken"]?.DeepClone();
        user["accesstoken"] = token();
        user["refreshtoken"] = token();
        user["expire"] = stamp(expire);
        save();
        string access = (string)user["accesstoken"];
        string mobileCode = Catalogue.str(a, "mobileCode");
        string timestamp = Catalogue.str(a, "timestamp");
        JsonObject reply = new JsonObject
        {
            ["resultCode"] = "200",
            ["resultMsg"] = string.Empty,
            ["mobileCode"] = mobileCode,
            ["timestamp"] = timestamp,
            ["auth"] = md5(yan + "200" + mobile + mobileCode + access + timestamp + Catalogue.str(a, "pos")),
            ["resultObject"] = new JsonObject
            {
                ["status"] = true,
                ["accesstoken"] = access,
                ["refreshtoken"] = (string)user["refreshtoken"],
                ["expire"] = stamp(expire),
            },
        };
        return Catalogue.Write(reply);
    }

    string ownerOf(string kind, string value, bool checkExpiry)
    {
        if (string.IsNullOrEmpty(value))
        {
            return null;
        }
        foreach (KeyValuePair<string, JsonNode> u in users)
        {
            if (Catalogue.str(u.Value.AsObject(), kind) == value || (kind == "accesstoken" && Catalogue.str(u.Value.AsObject(), "previousaccesstoken") == value))
            {
                if (checkExpiry && DateTime.ParseExact(Catalogue.str(u.Value.AsObject(), "expire"), "yyyyMMddHHmmss", CultureInfo.InvariantCulture) < DateTime.UtcNow)
                {
                    return null;
                }
                return u.Key;
            }
        }
        return null;
    }

    static string result(string code, string msg, JsonObject resultObject = null)
    {
        return Catalogue.Write(new JsonObject { ["resultCode"] = code, ["resultMsg"] = msg, ["resultObject"] = resultObject ?? new JsonObject() });
    }

    static string flat(string code, string msg)
    {
        return Catalogue.Write(new JsonObject { ["code"] = code, ["msg"] = msg });
    }

    void save()
    {
        File.WriteAllText(file, Catalogue.Write(users));
    }

    static string stamp(DateTime utc)
    {
        return utc.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
    }

    static string token()
    {
        return Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
    }

    static string md5(string text)
    {
        return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
    }
}
