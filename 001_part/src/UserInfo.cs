/*
 * Keeps the signed-in account in static fields and PlayerPrefs, decides whether a saved login is
 * still valid, and builds the JSON bodies for account and lookup requests. setLoginType stamps the
 * login time, which both login checks later parse back, expiring anything more than five whole
 * days away. init_UserInfo_2020 then restores the name, password and id from the saved
 * "curAccount" string. clearUserInfo drops only the account keys. clearUserInfo_2020 also removes
 * the login type and time and clears collected match data for the current sex.
 */
using UnityEngine;
using System;
using LitJson;

public class UserInfo : MonoBehaviour {



    /// <summary>
    /// Sent as the first two fields of every request body built below.
    /// </summary>
    public static string uname = "YOUR_API_UNAME";
    public static string upass = "YOUR_API_UPASS";

    public static string uniq_user_id = string.Empty;//帐号信息
    public static string uniq_user_name = string.Empty;//帐号信息

    public static string uniq_password = string.Empty;//上传数据


   public static  string LoginType = "bigodata";//好像这个木有啥用
   public static string LoginTimekey = "LoginTime";
   /// <summary>
   /// Makes IsLogin_2020 call refreshToken only on its first successful check in a process.
   /// </summary>
   private static bool isFirst = true;


   public static int preLoginTime;

public static void init_UserInfo_2020()
    {
        // Does nothing unless the saved login is still valid; that check can itself expire and
        // clear the account.
        if (!IsLogin_2020())
        {
            return;
        }
        if (PlayerPrefs.HasKey("curAccount"))
        {
            string CurAccount = PlayerPrefs.GetString("curAccount");
            // Fields are positional: name, password, id. Example: "abc_pw_42" yields name abc,
            // password pw and id 42. A string with fewer parts leaves the later fields at their
            // current values.
            string[] infos = CurAccount.Split('_');
            if (infos.Length > 0)
            {
                UserInfo.uniq_user_name = infos[0];
            }
            if (infos.Length > 1)
            {
                UserInfo.uniq_password = infos[1];
            }
            if (infos.Length > 2)
            {
                UserInfo.uniq_user_id = infos[2];
            }
            // LoginType keeps its current value when no type was saved.
            LoginType = PlayerPrefs.GetString("LoginType", LoginType);
            FindObjMgr.getConstantMgr()._setMgr.setusername(UserInfo.uniq_user_name);
        }
        else
        {

        }
    }

    //判断是否在登陆的状态
    public static bool IsLogin_2020()
    {
        if (!PlayerPrefs.HasKey(LoginTimekey))//判断是否存在登陆key
        {
            return false;
        }
        string currentTime = PlayerPrefs.GetString(LoginTimekey);
        // Parses the "yyyy-MM-dd HH:mm:ss" stamp written by setLoginType; Convert.ToDateTime
        // throws a FormatException if the stored text cannot be parsed.
        DateTime dt1 = Convert.ToDateTime(currentTime);
        // Days counts whole days, so a stamp 5 days 23 hours old still passes while one 6 days old
        // clears the account; Math.Abs makes a stamp in the future expire the same way.
        if (Math.Abs((DateTime.Now - dt1).Days) > 5)
        {
            Debug.LogError("IsLogin_2020>>>>22222");
            clearUserInfo_2020();      
            return false;

        }

        if (isFirst)
        {
            isFirst = false;
            nortevelApi.getInstance().refreshToken();
        }

        return true;
    }





    /// <summary>
    /// 存储当前登陆类型，并且更新登陆时间
    /// </summary>
    /// <param name="_logintype"></param>
    public static void setLoginType(string _logintype)
    {
        LoginType = _logintype;
        PlayerPrefs.SetString("LoginType", LoginType);
        // The stamp is local time, matching the DateTime.Now used in both expiry checks.
        PlayerPrefs.SetString(LoginTimekey,DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

    
    }

    //判断是否在登陆的状态
    public static bool IsLogin()
    {
        // Requires a saved login type, a non-empty user name in memory, and a login stamp no more
        // than five whole days away; a missing or expired stamp runs clearUserInfo.
        if (!PlayerPrefs.HasKey("LoginType"))
        {
            return false;
        }

        if (UserInfo.uniq_user_name==string.Empty)
        {
            return false;
        }

        



        

        if (PlayerPrefs.HasKey(LoginTimekey))
        {
            var currentTime = PlayerPrefs.GetString(LoginTimekey);
            DateTime dt1 = Convert.ToDateTime(currentTime);
            if (Math.Abs((DateTime.Now - dt1).Days) > 5)
            {
                clearUserInfo();
                return false;
            }
        }
        else
        {

            clearUserInfo();
            return false;

        }


        return true;
     
    }

    




    //判断是否存在用户头像信息
    public static bool IsHaveFace(int sexinsex)
    {
        // Both keys must exist for this sex index; their stored values are not examined.
        if (!PlayerPrefs.HasKey("facetex_v2" + sexinsex))
        {
            return false;
        }

        if (!PlayerPrefs.HasKey("saveface_v2" + sexinsex))
        {
            return false;
        }

       

            return true;
       

        
    }

    public static int getcurfaceid()
    {
        try
        {
            // Keyed by the current GlobalData.SEX; returns -1 when no id was saved for it or
            // reading fails.
            if (PlayerPrefs.HasKey("curfaceid" + GlobalData.SEX))
            {

                return PlayerPrefs.GetInt("curfaceid" + GlobalData.SEX);

            }
        }
        catch { }
        return -1;

    }











    /// <summary>
    /// Values are escaped as they go into the JSON (myTools.jsonEscape), here and in every getJson_
    /// builder below.
    /// </summary>
    public static string getJson_Login(string user_name, string password)
    {
        string json = "{\"uname\":\"" + UserInfo.uname + "\",\"upass\":\"" + UserInfo.upass +
                       "\",\"user_name\":\"" + myTools.jsonEscape(user_name) + "\",\"password\":\"" + myTools.jsonEscape(password) + "\"}";
        return json;
    }

    public static string getJson_smsLogin(string mobileno, string smscode, string mobileCode, string pos)
    {
        string keyValue = "YOUR_SMS_SIGN_KEY";
        // The timestamp is UTC in "yyyyMMddHHmmss" form, and temppass is myTools.MD5 of the mobile
        // number, timestamp and key joined in that order with no separator; the body carries both.
        DateTime now = DateTime.Now.ToUniversalTime();

        String timestamp = now.ToString("yyyyMMddHHmmss");

        string md5Value = mobileno + timestamp + keyValue;
        string temppass = myTools.MD5(md5Value);

        string json = "{\"uname\":\"" + UserInfo.uname + "\",\"upass\":\"" + UserInfo.upass + "\"" +
                      ",\"mobileno\":\"" + myTools.jsonEscape(mobileno) + "\""+",\"smscode\":\"" + myTools.jsonEscape(smscode) + "\"" + ",\"mobileCode\":\"" + myTools.jsonEscape(mobileCode) + "\""+","+
                      "\"timestamp\":\"" + timestamp + "\"" + ",\"temppass\":\"" + temppass + "\"" + ",\"pos\":\"" + myTools.jsonEscape(pos) + "\"}";
        return json;
    }


    public static string getJson_CheckMobile(string mobile,string pos)
    {
        string json = "{\"uname\":\"" + UserInfo.uname + "\",\"upass\":\"" + UserInfo.upass +
                       "\",\"mobile\":\"" + myTools.jsonEscape(mobile) + "\",\"pos\":\"" + myTools.jsonEscape(pos) + "\"}";
        return json;
    }

    public static string getJson_Msg(string mobilenum)
    {
        string json = "{\"uname\":\"" + UserInfo.uname + "\",\"upass\":\"" + UserInfo.upass +
                       "\",\"mobile\":\"" + myTools.jsonEscape(mobilenum) + "\"}";
        return json;
    }


    /// <summary>
    /// The body's field names differ from the parameter names: msgcode becomes very_code, mobilenum
    /// becomes mobile, and taobaoname becomes taobao_name.
    /// </summary>
    public static string getJson_Register(string msgcode, string mobileCode, string mobilenum, string pass, string repass, string taobaoname)
    {
        string json = "{\"uname\":\"" + UserInfo.uname + "\",\"upass\":\"" + UserInfo.upass +
                       "\",\"very_code\":\"" + myTools.jsonEscape(msgcode) + "\",\"mobileCode\":\"" + myTools.jsonEscape(mobileCode) + "\",\"mobile\":\"" + myTools.jsonEscape(mobilenum) +
                    "\",\"pass\":\"" + myTools.jsonEscape(pass) + "\",\"repass\":\"" + myTools.jsonEscape(repass) + "\"" +
                    ",\"taobao_name\":\"" + myTools.jsonEscape(taobaoname) + "\"}";
        return json;
    }

    public static string getJson_Weather(string cityName)
    {
        string json = "{\"uname\":\"" + UserInfo.uname + "\",\"upass\":\"" + UserInfo.upass +
                       "\",\"city\":\"" + myTools.jsonEscape(cityName) + "\"}";
        return json;
    }

    public static string getJson_Pwd(string mobilenum)
    {
        string json = "{\"uname\":\"" + UserInfo.uname + "\",\"upass\":\"" + UserInfo.upass +
                      "\",\"mobile\":\"" + myTools.jsonEscape(mobilenum) + "\"}";
        return json;
    }

    public static string getJson_GoodsInfo(string clothid)
    {
        string json = "{\"uname\":\"" + UserInfo.uname + "\",\"upass\":\"" + UserInfo.upass +
                      "\",\"cloth_id\":\"" + myTools.jsonEscape(clothid) + "\"}";
        return json;
    }

    public static string getJson_Getbarcode(string barcode)
    {
        string json = "{\"uname\":\"" + UserInfo.uname + "\",\"upass\":\"" + UserInfo.upass +
                      "\",\"barcode\":\"" + myTools.jsonEscape(barcode) + "\"}";

        return json;
    }

    /// <summary>
    /// The mibole argument fills uniq_user_name, and uniq_user_id here is the parameter, which
    /// shadows the static field of the same name.
    /// </summary>
    public static string getJson_changePwd(string old_password, string new_password, string uniq_user_id, string mibole)
    {
        string json = "{\"uname\":\"" + UserInfo.uname + "\",\"upass\":\"" + UserInfo.upass +
                      "\",\"old_password\":\"" + myTools.jsonEscape(old_password) + "\",\"new_password\":\"" + myTools.jsonEscape(new_password) +
                      "\",\"uniq_user_id\":\"" + myTools.jsonEscape(uniq_user_id) + "\"" + ",\"uniq_user_name\":\"" + myTools.jsonEscape(mibole) + "\"}";
        return json;
    }

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// 清除用户信息
    /// </summary>
    public static void clearUserInfo()
    {
        UserInfo.uniq_user_id = string.Empty;
        UserInfo.uniq_user_name = string.Empty;
        // Removes the saved account and agree_head_ys keys but leaves LoginType and the login
        // stamp in PlayerPrefs.
        PlayerPrefs.DeleteKey("curAccount");
        PlayerPrefs.DeleteKey("agree_head_ys");
    }
    /// <summary>
    /// 清除用户信息
    /// </summary>
    public static void clearUserInfo_2020()
    {
        Debug.Log("clearUserInfo_2020>>>>>1111");


        UserInfo.uniq_user_id = string.Empty;
        UserInfo.uniq_user_name = string.Empty;
        PlayerPrefs.DeleteKey("curAccount");
        PlayerPrefs.DeleteKey("agree_head_ys");
        PlayerPrefs.DeleteKey("LoginType");
        PlayerPrefs.DeleteKey(LoginTimekey);

        // Collected match data is cleared only for the sex index active at the moment of logout.
        FindObjMgr.getMainMgr()._matchMgr.clearCollectInfo(GlobalData.SEX);


    }
}
