/*
 * Runs the SMS-code login panel. It requests a code and runs a 60-second resend countdown in
 * Update. It then asks the server to check the code, confirms that an account exists for the
 * number, and logs in. Server replies come back through callbacks passed to nortevelApi. Each
 * reply is verified by recomputing myTools.MD5 over yan plus the reply's fields and comparing the
 * result with its auth value. Replies whose timestamp is more than 300 seconds old are rejected. A
 * send-code reply that passes these checks stores mobileCode and sms_timestamp, and the login step
 * sends these values and compares them with its own reply. After a successful login it stores the
 * tokens and account, closes itself and opens SetMgr's personal panel.
 */
using System;
using UnityEngine;

public class SetLoginMgr : MonoBehaviour
{

    public SetMgr _setMgr;


    public SetRegisterMgr _setRegisterMgr;

    public UIInput mobileInput;
    public UIInput smsInput;

    /// <summary>
    /// Seconds left on the resend countdown. It is static, so every instance shares it and it keeps
    /// running after the panel closes until toClose sets it back to 60.
    /// </summary>
    public static float msgTime = 60;
    /// <summary>
    /// False while the countdown runs. Update ticks the label only in that state, and
    /// getsmsBtn_OnClick refuses a new request until it is true again.
    /// </summary>
    public static bool IsCanClickMsgBtn = true;
    public UILabel getMsgBtnLabel;
    /// <summary>
    /// Holds the mobileCode from the last send-code reply that passed the auth and age checks. It
    /// is sent with the check and login requests and compared with the login reply. Every failed
    /// check clears it to empty.
    /// </summary>
    private static string mobileCode = string.Empty;
    /// <summary>
    /// Holds the timestamp of that same accepted send-code reply. A login reply must carry exactly
    /// this value, so clearing it makes the next login fail unless a new code is requested.
    /// </summary>
    private static string sms_timestamp = string.Empty;
    /// <summary>
    /// Prefix of every string hashed to verify server replies. SetRegisterMgr reads it too, so both
    /// panels verify with the same prefix.
    /// </summary>
    public static string yan = "YOUR_AUTH_SALT";

    

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // The label ticks only between a send-code click and the point where the 60 seconds run
        // out.
        if (!IsCanClickMsgBtn)
        {
            updategetMsgBtnLabel();
        }
    }

    private void updategetMsgBtnLabel()
    {
        // Subtracts each frame's time and shows the whole seconds, truncated, so 59.7 shows as 59.
        // Once the value reaches 0 or below, the button unlocks, the timer resets to 60 and the
        // prompt text returns.
        if (msgTime > 0)
        {
            msgTime = msgTime - (Time.deltaTime);
            getMsgBtnLabel.text = ((int)msgTime).ToString() + (string.Empty);
        }
        else
        {
            IsCanClickMsgBtn = true;
            msgTime = 60;
            getMsgBtnLabel.text = "获取验证码";
        }

    }

    public void toShow()
    {
        gameObject.SetActive(true);

        // The key firstys is checked here but never written here. While it is absent, every show
        // opens the first-run consent panel and registers firstYSCallback as the receiver of the
        // answer.
        if (!PlayerPrefs.HasKey("firstys"))
        {
            FindObjMgr.getConstantMgr()._firstYSMgr.toShow();
            FindObjMgr.getConstantMgr()._firstYSMgr._firstYSCallback = new FirstYSMgr.FirstYSCallback(firstYSCallback);
        }
            
    }

    /// <summary>
    /// A declined consent closes the whole settings view, rotates the body back to the front and
    /// warns that the app is in browse mode. An accepted consent changes nothing here.
    /// </summary>
    private void firstYSCallback(bool result)
    {
        if (!result)
        {
            FindObjMgr.getConstantMgr()._toastMgr.toShow("当前为浏览模式，部份功能受限制", -300.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);
            _setMgr.toClose();
            BodyUIManager.getInstance().toRoateFront();
        }

    }



    /// <summary>
    /// Resets the shared countdown and drops the stored mobileCode and timestamp, so any later
    /// login needs a new code. The mobile input keeps its value.
    /// </summary>
    public void toClose()
    {
        gameObject.SetActive(false);
        smsInput.value = string.Empty;

        IsCanClickMsgBtn = true;
        msgTime = 60;
        getMsgBtnLabel.text = "获取验证码";
        mobileCode = string.Empty;
        sms_timestamp = string.Empty;
    }


    public void XBtn_OnClick()
    {
        _setMgr.toClose();
        BodyUIManager.getInstance().toRoateFront();
    }



    /// <summary>
    /// Strips a leading 86 from a 13-character entry, so 86 followed by 11 digits becomes those 11
    /// digits. Any other length or prefix is left as typed.
    /// </summary>
    public void onSubmit_phone()
    {
        string mobilestr = mobileInput.value;
        if (mobilestr.ToCharArray().Length == 13)
        {
            string prefix = mobilestr.Substring(0, 2);
            if (prefix == "86")
            {
                string localNumber = mobilestr.Substring(2, 11);
                mobileInput.value = localNumber;
            }
        }
    }

    public void onSubmit_msgcode()
    {
        string msgcodestr = smsInput.value;
        if (msgcodestr.ToCharArray().Length == 13)
        {
            string prefix = msgcodestr.Substring(0, 2);
            if (prefix == "86")
            {
                string localNumber = msgcodestr.Substring(2, 11);
                smsInput.value = localNumber;
            }
        }
    }


    /// <summary>
    /// Validates the inputs and asks the server to check the code. Only a reply whose parsed code
    /// is 1 continues to toSmsLogin, which performs the actual login.
    /// </summary>
    public void loginBtn_OnClick()
    {
        string mobileno = mobileInput.value;
        string smscode = smsInput.value;
        string pos = "smslogin";

        // Only the length is checked, so any 11 characters pass.
        if (mobileno.ToCharArray().Length != 11)
        {
            FindObjMgr.getConstantMgr()._toastMgr.toShow("请输入正确的手机号!", -300.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);
            return;
        }

        if (smscode == string.Empty)
        {
            FindObjMgr.getConstantMgr()._toastMgr.toShow("请输入正确的验证码！", -300.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);
            return;
        }
        // The loading overlay stays up until a callback closes it. Each failing branch below
        // closes it before returning.
        FindObjMgr.getConstantMgr()._loadMgr.toShow(string.Empty);
        // mobileCode is whatever the last accepted send-code reply stored, or empty if none was
        // accepted.
        string checkjsonstr = nortevelApi.getJson_checkSms(mobileno, smscode, mobileCode, pos);
        nortevelApi.getInstance().checkSms(checkjsonstr, (result_sms) =>
        {

            // ERROR closes the overlay without a toast. An empty reply, or a parsed code other
            // than 1, shows the invalid-code toast instead.
            if (result_sms == "ERROR")
            {

                FindObjMgr.getConstantMgr()._loadMgr.toClose();
                return;
            }
            else if (result_sms == string.Empty || JsonUtility.FromJson<DeSmsReturnClass>(result_sms).code != "1")
            {
                FindObjMgr.getConstantMgr()._loadMgr.toClose();
                FindObjMgr.getConstantMgr()._toastMgr.toShow("验证码无效！", -300.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);
                Debug.LogError("checkSms>>>:");
                return;
            }
            else
            {
                toSmsLogin();
                return;
            }
        });
    }

    public void toregisterBtn_Click()
    {
        _setRegisterMgr.toShow();
    }

    public void licenseBtn_click()
    {
        _setMgr.getLicenseMgr().toShow();
    }

    public void getsmsBtn_OnClick()
    {
        // Ignores clicks while the countdown runs, so at most one request goes out per 60 seconds.
        if (!IsCanClickMsgBtn)
        {
            return;
        }
        string mobileno = mobileInput.value;
        if (mobileno.ToCharArray().Length != 11)
        {
            FindObjMgr.getConstantMgr()._toastMgr.toShow("请输入正确的手机号!", -300.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);
            return;
        }

        // The button locks and the countdown restarts before the request is sent. A failed or
        // refused request therefore still waits out the full 60 seconds.
        IsCanClickMsgBtn = false;
        msgTime = 60;

        string pos = "smslogin";
        string getmsgjson = nortevelApi.getJson_sendSmsCode(mobileno, pos);

        Debug.Log("getsmsJson_u:" + getmsgjson);

        nortevelApi.getInstance().sendSmsCode(getmsgjson, (result) =>
        {

            sendSmsCodeResult(result);
        });


    }
    /// <summary>
    /// Verifies a send-code reply. Only when the reply passes the auth check, the age check and has
    /// code 1 are its mobileCode and timestamp kept for the login step.
    /// </summary>
    private void sendSmsCodeResult(string getMsgReturn)
    {
        if (getMsgReturn == "ERROR")
        {

            return;
        }

        // JsonUtility leaves any field missing from the reply at its DeSmsReturnClass default, so
        // a reply with no code reads as "0".
        DeSmsReturnClass _deGetSmsClass = JsonUtility.FromJson<DeSmsReturnClass>(getMsgReturn);

        string code = _deGetSmsClass.code;
        string msg = _deGetSmsClass.msg;
        string mcode = _deGetSmsClass.mobileCode;
        // This local shadows the static field with the same name, which is why the field is
        // written below through SetLoginMgr.sms_timestamp.
        string sms_timestamp = _deGetSmsClass.timestamp;
        string sms_auth = _deGetSmsClass.auth;

        string pos = "smslogin";
        // Concatenates yan, the mobile number currently in the input, the reply's mobileCode, its
        // timestamp and the fixed pos, with no separators. If the user edits the number before the
        // reply arrives, the hash no longer matches and the reply is dropped.
        string srcstr = SetLoginMgr.yan + mobileInput.value + mcode + sms_timestamp + pos;

        string daa_auth = myTools.MD5(srcstr);

      

        if (sms_auth != daa_auth)
        {
            Debug.LogError("auth:" + sms_auth);
            mobileCode = string.Empty;
            SetLoginMgr.sms_timestamp = string.Empty;
            return;
        }



        // Compares the reply timestamp with the device's UTC clock. For example, a timestamp 301
        // seconds old is discarded, while one exactly 300 seconds old passes.
        DateTime smsDateTime = myTools.utcStrToDateTime(sms_timestamp);
        DateTime tnowUtc = DateTime.UtcNow;
        TimeSpan timeSpan = DateTime.UtcNow - smsDateTime;
        float sds = (float)timeSpan.TotalSeconds;
        if (sds > 300)
        {
            Debug.LogError("smsDateTime:" + smsDateTime + " _UtcNow:" + tnowUtc + "  timeSpan:" + timeSpan + "  sds:" + sds);

            Debug.LogError("sds>300");
            mobileCode = string.Empty;
            SetLoginMgr.sms_timestamp = string.Empty;
            return;
        }

        // Code 0 is a refusal: both stored values are cleared and the server's message, if any, is
        // shown. Code 1 stores the values. Any other code only logs and leaves the earlier values
        // in place.
        if (code == "0")
        {

            Debug.LogError("code == 0");
            if (msg != string.Empty)
            {
                FindObjMgr.getConstantMgr()._toastMgr.toShow(msg, -300.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);
            }
            mobileCode = string.Empty;
            SetLoginMgr.sms_timestamp = string.Empty;
        }
        else if (code == "1")
        {
            mobileCode = mcode;
            SetLoginMgr.sms_timestamp = sms_timestamp;

            if (msg != string.Empty)
            {
                FindObjMgr.getConstantMgr()._toastMgr.toShow(msg, -300.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);
            }
        }
        else
        {
            Debug.LogError("code == null");
        }

    }


    //=============================================================================
    //登录>>>>>
    public void toSmsLogin()
    {
        // Repeats the input checks against the current field values, because the inputs may have
        // changed while the check request was pending.
        string mobileno = mobileInput.value;
        string smscode = smsInput.value;

        if (mobileno.ToCharArray().Length != 11)
        {
            FindObjMgr.getConstantMgr()._toastMgr.toShow("请输入正确的手机号!", -300.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);
            return;
        }

        if (smscode == string.Empty)
        {
            FindObjMgr.getConstantMgr()._toastMgr.toShow("请输入验证码！", -300.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);
            return;
        }

        FindObjMgr.getConstantMgr()._loadMgr.toShow(string.Empty);

        string pos = "smslogin";
        // The login request is built now, capturing mobileCode and sms_timestamp as they stand,
        // but it is sent only after the existence check succeeds.
        string smsloginString_u = nortevelApi.getJson_smsLogin(mobileno, smscode, mobileCode, pos, sms_timestamp);

        string json_u = nortevelApi.getJson_checkExists(mobileno, "smslogin");
        // Asks whether an account exists for the number. Only resultCode 200 with status true goes
        // on to loginBySms. Status false prompts the user to register, and any other code shows
        // the server's message.
        nortevelApi.getInstance().checkExistsByMobile(json_u, (checkExistsresult) =>
        {

            try
            {
                Debug.Log("checkExistsByMobile>>>checkExistsresult:" + checkExistsresult);
                if (checkExistsresult == "ERROR")
                {

                    FindObjMgr.getConstantMgr()._loadMgr.toClose();
                    return;
                }



                uDeClass _deClass = JsonUtility.FromJson<uDeClass>(checkExistsresult);

                if (_deClass.resultCode == "200")
                {

                    if (_deClass.resultObject.status)
                    {

                        nortevelApi.getInstance().loginBySms(smsloginString_u, (result) =>
                        {
                            try
                            {
                                Debug.LogError("loginBySms");
                                // The overlay closes as soon as the login reply arrives, whatever
                                // the reply turns out to be.
                                FindObjMgr.getConstantMgr()._loadMgr.toClose();

                                uDeClass _deSmsLoginClass = JsonUtility.FromJson<uDeClass>(result);


                                string code = string.Empty;
                                string userphone = string.Empty;
                                string mcode = string.Empty;
                                string ret_timestamp = string.Empty;
                                string sms_auth = string.Empty;
                                string token = string.Empty;

                                code = _deSmsLoginClass.resultCode;
                                mcode = mobileCode;
                                ret_timestamp = _deSmsLoginClass.timestamp;
                                sms_auth = _deSmsLoginClass.auth;
                                token = _deSmsLoginClass.resultObject.accesstoken;


                                // Verifies the login reply by hashing yan, resultCode, the number,
                                // the stored mobileCode, the access token, the reply timestamp and
                                // pos, in that order. A reply without resultObject throws here,
                                // and the catch below swallows the exception.
                                string srcstr = SetLoginMgr.yan + code + mobileno + mcode + token + ret_timestamp + pos;

                                string daa_auth = myTools.MD5(srcstr);

                                if (sms_auth != daa_auth)
                                {
                                    Debug.LogError("auth:" + sms_auth);
                                    mobileCode = string.Empty;
                                    sms_timestamp = string.Empty;

                                    FindObjMgr.getConstantMgr()._toastMgr.toShow("登录数据异常，请重新登录！", -300.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);
                                    return;
                                }

                                // For the number 13800000000, the stored-value match and the age
                                // check are skipped. The auth check above still applies.
                                if (mobileno != "13800000000")
                                {
                                    // The reply's timestamp must equal the one kept from the
                                    // send-code reply, which ties this login to the code that was
                                    // requested.
                                    if (mobileCode != mcode || sms_timestamp != ret_timestamp)
                                    {
                                        Debug.LogError("mobileCode:" + mobileCode + "  getmobileCode:" + mcode + "  sms_timestamp:" + ret_timestamp);
                                        mobileCode = string.Empty;
                                        sms_timestamp = string.Empty;

                                        FindObjMgr.getConstantMgr()._toastMgr.toShow("验证码无效！", -300.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);
                                        return;
                                    }

                                    // Uses the same 300-second limit as the send-code reply,
                                    // measured from the login reply's timestamp.
                                    DateTime smsDateTime = myTools.utcStrToDateTime(ret_timestamp);
                                    DateTime tnowUtc = DateTime.UtcNow;
                                    TimeSpan timeSpan = DateTime.UtcNow - smsDateTime;
                                    float sds = (float)timeSpan.TotalSeconds;


                                    if (sds > 300)
                                    {
                                        mobileCode = string.Empty;
                                        sms_timestamp = string.Empty;

                                        Debug.LogError(">>>>>>>>>>>>>>sds:" + sds);
                                        FindObjMgr.getConstantMgr()._toastMgr.toShow("验证码无效！", -300.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);
                                        return;
                                    }

                                }


                                // Only resultCode 200 logs in, even though auth was already
                                // verified for whatever code the reply carried.
                                if (_deSmsLoginClass.resultCode == "200")
                                {

                                    UserInfo.setLoginType("nordedex");

                                    // The tokens are stored before any further request, because
                                    // the body-data upload below reads nortevelApi.accesstoken.
                                    nortevelApi.set_accesstoken(_deSmsLoginClass.resultObject.accesstoken, _deSmsLoginClass.resultObject.refreshtoken);


                                    string msgStr = "登录成功！";
                                    UserInfo.uniq_user_name = mobileno;
                                    _setMgr.setusername(mobileno);



                                    FindObjMgr.getConstantMgr()._toastMgr.toShow(msgStr, -300.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);
                                    // Saves curAccount as number_password_userid, built from the
                                    // current UserInfo values.
                                    PlayerPrefs.SetString("curAccount", mobileno + "_" + UserInfo.uniq_password + "_" + UserInfo.uniq_user_id);

                                    FindObjMgr.getMainMgr()._matchMgr.UpdateCollectInfo(GlobalData.SEX);
                                    // toClose runs before _setMgr.toShow(true). That call marks
                                    // the user as logged in and opens the personal panel rather
                                    // than this one.
                                    toClose();
                                    _setMgr.toShow(true);

                                    // The body-data upload runs once per device. The key is
                                    // written only when the server answers 200. Any other code
                                    // refreshes the token, and the upload is tried again at the
                                    // next login.
                                    if (!PlayerPrefs.HasKey("bodydata_nordedex"))
                                    {

                                        updateMobileDatajsonClass _updatemobilejsonClass = new updateMobileDatajsonClass();
                                        _updatemobilejsonClass.accesstoken = nortevelApi.accesstoken;
                                        _updatemobilejsonClass.pos = "savebodydata";
                                        string updatemobiledata_u = JsonUtility.ToJson(_updatemobilejsonClass);

                                        nortevelApi.getInstance().updateMobileData(updatemobiledata_u, (result2) =>
                                          {
                                              try
                                              {

                                                  if (result2 == "ERROR")
                                                  {
                                                      return;
                                                  }

                                                  uDeClass _ude = JsonUtility.FromJson<uDeClass>(result2);

                                                  if (_ude.resultCode == "200")
                                                  {
                                                      PlayerPrefs.SetString("bodydata_nordedex", "1");
                                                  }
                                                  else
                                                  {
                                                      nortevelApi.getInstance().refreshToken();
                                                  }



                                              }
                                              catch
                                              {
                                              }
                                          });
                                    }




                                }
                                else
                                {
                                    // A non-200 login shows the server's message only when it is
                                    // non-empty.
                                    FindObjMgr.getConstantMgr()._loadMgr.toClose();
                                    if (_deSmsLoginClass.resultMsg != string.Empty)
                                    {
                                        FindObjMgr.getConstantMgr()._toastMgr.toShow(_deSmsLoginClass.resultMsg, -300.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);
                                    }
                                }



                            }
                            catch
                            {

                            }

                        });
                    }
                    else
                    {
                        FindObjMgr.getConstantMgr()._loadMgr.toClose();
                        FindObjMgr.getConstantMgr()._toastMgr.toShow("用户不存在，请先注册后登录！", -300.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);
                    }
                }
                else
                {
                    FindObjMgr.getConstantMgr()._loadMgr.toClose();
                    if (_deClass.resultMsg != string.Empty)
                    {
                        FindObjMgr.getConstantMgr()._toastMgr.toShow(_deClass.resultMsg, -300.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);
                    }
                }





            }
            catch
            {
                // Any exception while handling the existence reply, such as a reply that cannot be
                // parsed, drops both stored values and closes the overlay without a toast.
                mobileCode = string.Empty;
                sms_timestamp = string.Empty;

                FindObjMgr.getConstantMgr()._loadMgr.toClose();
            }

        });
    }
}


/// <summary>
/// Shape of the send-code and check-code replies read by JsonUtility. Fields missing from a reply
/// keep these defaults, so a missing code reads as the refusal "0".
/// </summary>
[Serializable]
public class DeSmsReturnClass
{
    public string code = "0";
    public string msg = string.Empty;
    public string timestamp = string.Empty;
    public string mobileCode = string.Empty;
    public string auth = string.Empty;
}
