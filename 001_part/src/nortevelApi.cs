//验证api 
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

    /// <summary>
    /// 接口测试工具类
    /// 这个工具类是运行在U3D自带的协程里的
    /// 所以在用这个类之前你得在你的U3D场景里创建一个空的GameObject用来启动协程
    /// </summary>
    public class nortevelApi
    {

        /// <summary>
        /// Static fields are initialised once per type, so this URL takes ConstantMgr.domain as it
        /// is when nortevelApi is first touched.
        /// </summary>
        public static string acpfurl = ConstantMgr.domain + "/api/nordedex.php";//正式地址

        /// <summary>
        /// clientid is copied into every payload built here except getJson_checkExists.
        /// </summary>
        private static string clientid = "YOUR_CLIENT_ID";

        /// <summary>
        /// client_key is included only by getJson_sendSmsCode, getJson_checkSms, getJson_Register
        /// and getJson_smsLogin.
        /// </summary>
        private static string client_key = "YOUR_CLIENT_KEY";

        /// <summary>
        /// data_source is sent only by getJson_sendSmsCode, getJson_checkSms and getJson_Register.
        /// </summary>
        private static string data_source = "9999_1";

        /// <summary>
        /// apiversion is the first key of every payload built in this class.
        /// </summary>
        private static string apiversion = "v2020";

        //用来执行协程的MonoBehaviour
        private static MonoBehaviour thread = null;
        //这个类的实例
        public static nortevelApi instance = null;
        /// <summary>
        /// The access token is held in memory and mirrored to PlayerPrefs by set_accesstoken;
        /// initToken reloads it from there.
        /// </summary>
        public static string accesstoken = string.Empty;
        /// <summary>
        /// getJson_refreshToken inserts this value as it stands, so initToken or set_accesstoken
        /// has to fill it first; otherwise the request carries an empty refreshtoken.
        /// </summary>
        public static string refreshtoken = string.Empty;

        //获取acpfApi类的实例（单例）
        public static nortevelApi getInstance()
        {
            // This follows the same lazy pattern as PhpElravexApi.getInstance. u_Api relies on the
            // static thread set here, so getInstance must run before any sender that goes through
            // u_Api.
            if (instance == null)
            {
                instance = new nortevelApi();
            }

            //判断执行协程的MonoBehaviour是否为空
            if (thread == null)
            {
                //初始化MonoBehaviour
                thread = FindObjMgr.getConstantMgr();
            }

            return instance;
        }

        public void csrftoken()
        {
            string json = getJson_csrftoken();
            // The reply is dropped by the empty lambda, so any csrfToken it returns is not kept by
            // this class.
            u_Api("csrftoken", json, (string result) => { });
        }

        public void registerByMobile(string json, System.Action<string> result)
        {
            // The callback receives the raw reply text, or the literal "ERROR" when the request
            // fails. The payload for this call can come from getJson_Register.
            u_Api("registerByMobile", json, result);
        }

        public void loginByMobile(string json, System.Action<string> result)
        {
            // This uses the same dispatch as registerByMobile; only the funtype string changes, as
            // it does for every sender down to checkSms.
            u_Api("loginByMobile", json, result);
        }

        public void updateMobileData(string json, System.Action<string> result)
        {
            u_Api("updateMobileData", json, result);
        }

        public void updatePassword(string json, System.Action<string> result)
        {
            u_Api("updatePassword", json, result);
        }

        public void checkExistsByMobile(string json, System.Action<string> result)
        {
            u_Api("checkExistsByMobile", json, result);
        }

        public void sendSmsCode(string json, System.Action<string> result)
        {
            u_Api("sendSmsCode", json, result);
        }

        public void forgetPwd(string json, System.Action<string> result)
        {
            u_Api("forgetPwd", json, result);
        }

        public void loginByMobileOnly(string json, System.Action<string> result)
        {
            u_Api("loginByMobileOnly", json, result);
        }

        public void loginBySms(string json, System.Action<string> result)
        {
            u_Api("loginBySms", json, result);
        }

        public void checkSms(string json, System.Action<string> result)
        {
            u_Api("checkSms", json, result);
        }

        public void MobileLogin(MonoBehaviour thread, string type, string value, Action<string> result)
        {
            // Unlike u_Api, the caller supplies both the coroutine host and the operation name.
            // The parameter hides the static thread, so this works even before getInstance has
            // run.
            thread.StartCoroutine(OnPost(type, value, result));
        }

        public void CheckMobile(MonoBehaviour thread, string type, string value, Action<string> result)
        {
            // The body is identical to MobileLogin; which request goes out depends only on type,
            // not on which of the two methods is called.
            thread.StartCoroutine(OnPost(type, value, result));
        }

        public void refreshToken()
        {
            // This uses the refreshtoken currently in memory, and the reply is handled here rather
            // than handed to a caller.
            string json = getJson_refreshToken();
            u_Api("refreshToken", json, (string result) =>
            {
                try
                {
                    // JsonUtility throws on text that is not JSON, such as the "ERROR" string
                    // OnPost passes on failure. That lands in the catch below and leaves the
                    // tokens and user info unchanged.
                    uDeClass _json = JsonUtility.FromJson<uDeClass>(result);
                    // resultCode is compared as the string "200".
                    if (_json.resultCode == "200")
                    {
                        // Both new tokens are stored first, and then the login time is written in
                        // local time as yyyy-MM-dd HH:mm:ss.
                        set_accesstoken(_json.resultObject.accesstoken, _json.resultObject.refreshtoken);
                        // 设置登录时间
                        PlayerPrefs.SetString(UserInfo.LoginTimekey, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    }
                    else
                    {
                        // Any other resultCode clears the user's info through
                        // UserInfo.clearUserInfo_2020.
                        UserInfo.clearUserInfo_2020();
                    }
                }
                catch (Exception e)
                {
                    // Only the exception message is logged; the callback returns without retrying.
                    Debug.LogError("e.Message:" + e.Message);
                }
            });
        }

        private void u_Api(string type, string value, Action<string> result)
        {
            // This uses the static thread set by getInstance.
            thread.StartCoroutine(OnPost(type, value, result));
        }

        IEnumerator OnPost_2021(string type, string value, Action<string> result)
        {
            //post
            WWWForm form = new WWWForm();
            form.AddField("funtype", type);
            form.AddField("value", value);
            UnityWebRequest uwr = UnityWebRequest.Post(acpfurl, form);//实例化WWW类
            yield return uwr.SendWebRequest();//开始请求WWW
            // Network and HTTP failures both send "ERROR" before logging, so callers see one
            // marker for either kind.
            if (uwr.isNetworkError || uwr.isHttpError)
            {
                //如果请求返回的是错误信息
                if (result != null)
                {
                    result("ERROR");
                }

                Debug.LogError("php请求错误:" + uwr.error + "  type:" + type + " acpfurl:" + acpfurl);
            }
            else
            {
                //请求成功

                //www将返回数据转化为字符串
                string returnData = uwr.downloadHandler.text;
                if (result != null)
                {
                    //www.text也就是返回回来的值                
                    result(returnData);
                }
            }
            uwr.Dispose();
        }

        IEnumerator OnPost(string type, string value, Action<string> result)
        {
            //post
            WWWForm form = new WWWForm();
            form.AddField("funtype", type);
            form.AddField("value", value);
            WWW www = new WWW(acpfurl, form);//实例化WWW类
            yield return www;//开始请求WWW
            // Unlike PhpElravexApi.OnPost, a failure here still reaches the callback, as the
            // literal "ERROR", and the null check lets senders pass no callback.
            if (www.error != null)
            {
                //如果请求返回的是错误信息
                if (result != null)
                {
                    result("ERROR");
                }

                Debug.LogError("php请求错误:" + www.error + "  type:" + type + " acpfurl:" + acpfurl);
            }
            else
            {
                //请求成功

                //www将返回数据转化为字符串
                byte[] responseData = www.bytes;
                // GetString(byte[]) decodes the whole array as UTF-8.
                string returnData = System.Text.Encoding.UTF8.GetString(responseData);

                if (result != null)
                {
                    //www.text也就是返回回来的值                
                    result(returnData);
                }
            }
            // Dispose runs after both branches and frees the WWW request.
            www.Dispose();
        }

        public static void set_accesstoken(string _accesstoken, string _refreshtoken)
        {
            // Memory is updated even when the strings are empty, but PlayerPrefs then keeps its
            // earlier values, so a later initToken brings the older tokens back.
            accesstoken = _accesstoken;
            refreshtoken = _refreshtoken;
            if (_accesstoken != string.Empty) PlayerPrefs.SetString("accesstoken", accesstoken);
            if (_refreshtoken != string.Empty) PlayerPrefs.SetString("refreshtoken", refreshtoken);
        }

        public void initToken()
        {
            // A stored value replaces the in-memory one only when it is non-empty.
            // PlayerPrefs.GetString returns an empty string for a missing key, so with nothing
            // stored the statics keep what they had.
            if (PlayerPrefs.GetString("accesstoken") != string.Empty) accesstoken = PlayerPrefs.GetString("accesstoken");
            if (PlayerPrefs.GetString("refreshtoken") != string.Empty) refreshtoken = PlayerPrefs.GetString("refreshtoken");
        }

        public static string getJson_forgetPwd(string mobileno, string pass, string smscode, string mobileCode)
        {
            string json;

            // This payload carries the identity and SMS fields but neither client_key nor
            // data_source.
            json = "{\"apiversion\":\"" + apiversion + "\",\"clientid\":\"" + clientid + "\",\"api\":\"apcf\",\"mobileno\":\"" + myTools.jsonEscape(mobileno) + "\",\"pass\":\"" + myTools.jsonEscape(pass) + "\",\"smscode\":\"" + myTools.jsonEscape(smscode) + "\",\"mobileCode\":\"" + myTools.jsonEscape(mobileCode) + "\"}";

            return json;
        }

        public static string getJson_sendSmsCode(string mobileno, string pos)
        {
            string json;

            // pos is the caller's value and is escaped like the mobile number.
            json = "{\"apiversion\":\"" + apiversion + "\",\"clientid\":\"" + clientid + "\",\"client_key\":\"" + client_key + "\",\"data_source\":\"" + data_source + "\",\"api\":\"apcf\",\"mobileno\":\"" + myTools.jsonEscape(mobileno) + "\",\"pos\":\"" + myTools.jsonEscape(pos) + "\"}";
            return json;
        }

        public static string getJson_refreshToken()
        {
            // The payload is apiversion, clientid and api plus the refreshtoken currently held in
            // memory.
            string json = "{\"apiversion\":\"" + apiversion + "\",\"clientid\":\"" + clientid + "\",\"api\":\"apcf\",\"refreshtoken\":\"" + refreshtoken + "\"}";

            return json;
        }

        public static string getJson_csrftoken()
        {
            string json;

            // Only apiversion, clientid and the fixed api value "apcf" are sent; nothing here
            // depends on the user.
            json = "{\"apiversion\":\"" + apiversion + "\",\"clientid\":\"" + clientid + "\",\"api\":\"apcf\"}";
            return json;
        }

        public static string getJson_checkSms(string mobileno, string smscode, string mobileCode, string pos)
        {
            string json;

            json = "{\"apiversion\":\"" + apiversion + "\",\"clientid\":\"" + clientid + "\",\"client_key\":\"" + client_key + "\",\"data_source\":\"" + data_source + "\",\"api\":\"apcf\",\"mobileno\":\"" + myTools.jsonEscape(mobileno) + "\",\"smscode\":\"" + myTools.jsonEscape(smscode) + "\",\"mobileCode\":\"" + myTools.jsonEscape(mobileCode) + "\",\"pos\":\"" + myTools.jsonEscape(pos) + "\"}";

            return json;
        }

        public static string getJson_Register(string mobileno, string password, string smscode, string mobileCode, string pos, string timestamp)
        {
            string json;

            json = "{\"apiversion\":\"" + apiversion + "\",\"clientid\":\"" + clientid + "\",\"client_key\":\"" + client_key + "\",\"data_source\":\"" + data_source + "\",\"api\":\"apcf\",\"mobileno\":\"" + myTools.jsonEscape(mobileno) + "\",\"password\":\"" + myTools.jsonEscape(password) + "\",\"smscode\":\"" + myTools.jsonEscape(smscode) + "\",\"mobileCode\":\"" + myTools.jsonEscape(mobileCode) + "\",\"pos\":\"" + myTools.jsonEscape(pos) + "\",\"timestamp\":\"" + myTools.jsonEscape(timestamp) + "\"}";

            return json;
        }

        public static string getJson_Login(string user_name, string password, string api)
        {
            string json;

            // api comes from the caller and is escaped, unlike the other builders, where it is
            // fixed to "apcf". user_name is sent under the key mobileno.
            json = "{\"apiversion\":\"" + apiversion + "\",\"clientid\":\"" + clientid + "\",\"api\":\"" + myTools.jsonEscape(api) + "\",\"mobileno\":\"" + myTools.jsonEscape(user_name) + "\",\"password\":\"" + myTools.jsonEscape(password) + "\"}";

            return json;
        }

        public static string getJson_smsLogin(string mobileno, string smscode, string mobileCode, string pos, string timestamp)
        {
            string json;

            // This adds pos and timestamp to the SMS credentials and carries client_key but not
            // data_source.
            json = "{\"apiversion\":\"" + apiversion + "\",\"apiversion\":\"" + apiversion + "\",\"clientid\":\"" + clientid + "\",\"client_key\":\"" + client_key + "\",\"api\":\"apcf\",\"mobileno\":\"" + myTools.jsonEscape(mobileno) + "\",\"smscode\":\"" + myTools.jsonEscape(smscode) + "\",\"mobileCode\":\"" + myTools.jsonEscape(mobileCode) + "\",\"pos\":\"" + myTools.jsonEscape(pos) + "\",\"timestamp\":\"" + myTools.jsonEscape(timestamp) + "\"}";

            return json;
        }

        public static string getJson_checkExists(string mobileno, string pos)
        {
            string json;

            // Only apiversion, api and mobileno are sent, without clientid.
            json = "{\"apiversion\":\"" + apiversion + "\",\"api\":\"apcf\",\"mobileno\":\"" + myTools.jsonEscape(mobileno) + "\"}";

            return json;
        }
    }


    /// <summary>
    /// The class is Serializable so that JsonUtility can fill its public fields by name from a
    /// reply. refreshToken reads resultCode and the tokens inside resultObject.
    /// </summary>
    [Serializable]
    public class uDeClass
    {
        /// <summary>
        /// This nested object holds the reply's token data; JsonUtility matches its fields, such as
        /// accesstoken and refreshtoken, by name.
        /// </summary>
        public resultObjectClass resultObject = null;

        public string resultCode = string.Empty;

        public string resultMsg = string.Empty;

        public string mobileCode = string.Empty;

        public string timestamp = string.Empty;

        public string auth = string.Empty;
    }

    [Serializable]
    public class resultObjectClass
    {
        public bool status = default;

        public string csrfToken = string.Empty;

        public string expire = string.Empty;

        public string accesstoken = string.Empty;

        public string refreshtoken = string.Empty;
    }

    [Serializable]
    public class updateMobileDatajsonClass
    {
        public mobiledataClass mobiledata = null;

        public string accesstoken = string.Empty;

        public string pos = string.Empty;

        public updateMobileDatajsonClass()
        {
            // mobiledata is created in the constructor, so a new object already carries the body
            // data current at that moment.
            mobiledata = new mobiledataClass();
        }
    }

    [Serializable]
    public class mobiledataClass
    {
        /// <summary>
        /// Field initialisers run before the constructor body, so with new these starting strings
        /// are always replaced by the GlobalData values below.
        /// </summary>
        public string stature_sex = "0";  //性别

        public string stature_weight = "10";  //体重

        public string stature_height = "20";  //身高

        public string stature_hipline = "30";  //臀围

        public string stature_waistline = "40";  //腰围

        public string stature_leg_length = "50";  //腿长

        public string stature_shoulder_width = "60";  //肩宽

        public string stature_thigh = "70";  //大腿围

        public string stature_rump_length = "80";  //臂长

        public string stature_cup_upper_bust = "90";  //胸围

        public string stature_cup_under_bust = "100";  //胸下围

        public string stature_cup_size = string.Empty;  //罩杯字母

        public string stature_cup_length = string.Empty;  //罩杯

        public mobiledataClass()
        {
            // f0 formats with no decimal places and rounds, so a height of 165.6 becomes "166".
            stature_sex = GlobalData.SEX.ToString("f0");  //性别

            stature_weight = GlobalData.G_Weight.ToString("f0");  //体重

            stature_height = GlobalData.G_Height.ToString("f0");  //身高

            stature_hipline = GlobalData.hip.ToString("f0");  //臀围

            stature_waistline = GlobalData.abdomen.ToString("f0");  //腰围

            stature_leg_length = GlobalData.leg.ToString("f0");  //腿长

            stature_shoulder_width = GlobalData.shoulder.ToString("f0");  //肩宽

            stature_thigh = GlobalData.legW.ToString("f0");  //大腿围

            stature_rump_length = GlobalData.arm.ToString("f0");  //臂长

            stature_cup_upper_bust = GlobalData.breast.ToString("f0");  //胸围

            stature_cup_under_bust = GlobalData.lowerbreast.ToString("f0");  //胸下围

            // stature_cup_size holds the letter from getCupType, while stature_cup_length keeps
            // the rounded number.
            stature_cup_size = getCupType(GlobalData.cup);  //罩杯字母

            stature_cup_length = GlobalData.cup.ToString("f0");  //罩杯
        }

        /// <summary>
        /// Bands are open at the bottom and closed at the top except the last: (17.5,20] gives E,
        /// (15,17.5] D, (12.5,15] C, (9,12.5] B and [7.5,9] A. So 16 gives D, 15 gives C and 9
        /// gives A.
        /// </summary>
        public string getCupType(float cup)
        {
            if (cup <= 20 && cup > 17.5)
            {
                return "E";
            }
            else if (cup <= 17.5 && cup > 15)
            {
                return "D";
            }
            else if (cup <= 15 && cup > 12.5)
            {
                return "C";
            }
            else if (cup <= 12.5 && cup > 9)
            {
                return "B";
            }
            else if (cup <= 9 && cup >= 7.5)
            {
                return "A";
            }
            // Anything above 20 or below 7.5 gets an empty string, not null, so stature_cup_size
            // then holds "".
            return string.Empty;
        }
    }
