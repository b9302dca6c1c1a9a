/*
 * Runs the SMS registration panel. The user must tick the agreement mark (Duihao), request a code
 * and then register with a password generated on the device. A send-code reply is verified by MD5
 * over SetLoginMgr.yan plus its fields and by a 300-second age limit. Only then are its mobileCode
 * and timestamp kept. The register reply is checked against those kept values in the same way.
 * Here those two values are per-instance fields, while the countdown state is static. On success
 * the panel stores the token and account, closes both the login and register panels and opens the
 * personal panel.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;

public class SetRegisterMgr : MonoBehaviour
{
    public RegisterYSMgr _registerYSMgr;

    /// <summary>
    /// Active means the agreement box is ticked. toRegister refuses to continue while it is
    /// inactive.
    /// </summary>
    public GameObject Duihao;
    public UIInput mobileInput;
    public UIInput msgcodeInput;


    /// <summary>
    /// Static, and separate from SetLoginMgr's countdown, so the two panels run independent
    /// 60-second timers.
    /// </summary>
    public static float msgTime = 60;
    public static bool IsCanClickMsgBtn = true;

    private string mobileCode = string.Empty;
    private string sms_timestamp = string.Empty;
    public UILabel getMsgBtnLabel;
    /// <summary>
    /// The password used by the last register attempt. It is copied into UserInfo and curAccount
    /// only on success.
    /// </summary>
    public string remembpassword = string.Empty;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (!IsCanClickMsgBtn)
        {
            updategetMsgBtnLabel();
        }

    }


    public RegisterYSMgr getRegisterYSMgr()
    {
        // Creates RegisterYSPanel from Resources under tempUIRoot on first use and caches the
        // component.
        if (_registerYSMgr == null)
        {
            GameObject xprefab = (GameObject)Instantiate(Resources.Load("UI/RegisterYSPanel"));

            xprefab.transform.SetParent(FindObjMgr.getConstantMgr().tempUIRoot);
            xprefab.transform.localPosition = new Vector3(0, 0, 0);
            xprefab.transform.localScale = new Vector3(1, 1, 1);
            _registerYSMgr = xprefab.GetComponent<RegisterYSMgr>();

        }
        return _registerYSMgr;
    }


    private void updategetMsgBtnLabel()
    {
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
        // Each show unticks the mark and opens the agreement panel. The callback registered after
        // it sets the mark from the user's answer and replaces any earlier callback.
        Duihao.SetActive(false);
        gameObject.SetActive(true);

        getRegisterYSMgr().toShow();
        getRegisterYSMgr()._registerYSCallback = new RegisterYSMgr.RegisterYSCallback(registerYSCallback);
    }
    private void registerYSCallback(bool result)
    {
        if (result)
        {
            Duihao.SetActive(true);
        }
        else
        {
            Duihao.SetActive(false);
        }
    }


    public void toClose()
    {
        gameObject.SetActive(false);

        // Resets the shared countdown and clears the stored code values and the code input. The
        // mobile input keeps its value.
        IsCanClickMsgBtn = true;
        msgTime = 60;
        clearLabelData();

    }

    public void backBtn_Click()
    {

        toClose();
    }

    public void toggleBtn_click()
    {

        Duihao.SetActive(!Duihao.activeSelf);
    }
    public void useragtBtn_Click()
    {
        FindObjMgr.getConstantMgr().getUserAgreementMgr().toShow();
    }

    public void ysBtn_Click()
    {
        FindObjMgr.getConstantMgr().getUserAgreementMgr().toShow(true);
    }

    /// <summary>
    /// 获取密码
    /// </summary>
    /// <returns></returns>
    public string getTempPass()
    {

        // Reuses an existing UserInfo password. Otherwise it draws a six-digit one: the random
        // 32-bit value modulo 899999 gives 0 to 899998, and adding 100000 gives 100000 to 999998.
        // For example, 1000000 % 899999 = 100001, which gives 200001.
        if (UserInfo.uniq_password != string.Empty)
        {
            return UserInfo.uniq_password;
        }
        else
        {
            byte[] rnd = new byte[4];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(rnd);
            }
            string tpassword = (100000 + (int)(BitConverter.ToUInt32(rnd, 0) % 899999)).ToString();
            return tpassword;
        }
    }


    public void registerBtn_Click()
    {

        toRegister();
    }




    /// <summary>
    /// Strips a leading 86 from a 13-character entry, leaving the 11 digits that follow. Any other
    /// input stays as typed.
    /// </summary>
    public void onSubmit_phone()
    {
        string mobilestr = mobileInput.value;
        if (mobilestr.ToCharArray().Length == 13)
        {
            string tstr = mobilestr.Substring(0, 2);
            if (tstr == "86")
            {
                string tstr2 = mobilestr.Substring(2, 11);
                mobileInput.value = tstr2;
            }
        }
    }

    public void onSubmit_msgcode()
    {
        string msgcodestr = msgcodeInput.value;
        if (msgcodestr.ToCharArray().Length == 13)
        {
            string tstr = msgcodestr.Substring(0, 2);
            if (tstr == "86")
            {
                string tstr2 = msgcodestr.Substring(2, 11);
                msgcodeInput.value = tstr2;
            }
        }
    }

    //====================================================================================
    //注册>>>>
    //====================================================================================
    private void toRegister()
    {
        string mobilenum = mobileInput.value;
        // The password is generated before validation, so remembpassword is set on every click
        // even when a check below fails.
        remembpassword = getTempPass();
        string password = remembpassword;
        string getmsg = msgcodeInput.value;

        if (!Duihao.activeSelf)
        {
            FindObjMgr.getConstantMgr()._toastMgr.toShow("请勾选下方的“我已阅读并同意《用户协议》和《Uniqlo隐私政策》", -300.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);
            return;
        }
        // The prompt text counts as no number. Any other value still has to be 11 characters long.
        if (mobilenum == "请输入手机号")
        {
            FindObjMgr.getConstantMgr()._toastMgr.toShow("请输入手机号！", -300.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);
            return;
        }

        char[] getchar = mobilenum.ToCharArray();
        if (getchar.Length != 11)
        {
            FindObjMgr.getConstantMgr()._toastMgr.toShow("请输入正确的手机号！", -300.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);
            return;
        }

        FindObjMgr.getConstantMgr()._loadMgr.toShow(string.Empty);
        {
            // The check and register requests use pos smsregister, while the code itself was
            // requested with pos register.
            string pos = "smsregister";
            string checkjsonstr = nortevelApi.getJson_checkSms(mobilenum, getmsg, mobileCode, pos);
            nortevelApi.getInstance().checkSms(checkjsonstr, (result_sms) =>
          {
              Debug.Log("checkSms>>>result_sms:" + result_sms);
              // Any reply that is neither ERROR nor empty proceeds to registration without its
              // code being parsed. The checks on the register reply decide the outcome.
              if (result_sms == "ERROR")
              {

                  FindObjMgr.getConstantMgr()._loadMgr.toClose();
                  return;
              }
              else if (result_sms == string.Empty)
              {
                  FindObjMgr.getConstantMgr()._loadMgr.toClose();
                  FindObjMgr.getConstantMgr()._toastMgr.toShow("验证码无效！", -300.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);
                  return;
              }
              else
              {
                  Debug.LogError("checkSms>>>result_sms222:" + result_sms);
                  // Captures mobileCode and sms_timestamp as they stand when the check reply
                  // arrives.
                  string QW_registerStr_u = nortevelApi.getJson_Register(mobilenum, password, getmsg, mobileCode, pos, sms_timestamp);

                nortevelApi.getInstance().registerByMobile(QW_registerStr_u, (result) =>
                  {

                      try
                      {
                          Debug.LogError("registerByMobile>>>result");
                          FindObjMgr.getConstantMgr()._loadMgr.toClose();
                          if (result == "ERROR")
                          {
                              return;
                          }


                          uDeClass _ude = JsonUtility.FromJson<uDeClass>(result);

                          string code = string.Empty;
                          string mcode = string.Empty;

                          string ret_timestamp = string.Empty;
                          string sms_auth = string.Empty;
                          string token = string.Empty;

                          code = _ude.resultCode;
                          mcode = mobileCode;

                          ret_timestamp = _ude.timestamp;
                          sms_auth = _ude.auth;
                          token = _ude.resultObject.accesstoken;

                          // Hash order is yan, resultCode, the number currently in the input, the
                          // stored mobileCode, the access token, the reply timestamp and pos.
                          // Editing the number while waiting breaks the match and reports a failed
                          // registration.
                          string srcstr = SetLoginMgr.yan + code + mobileInput.value + mcode + token + ret_timestamp + pos;

                          string daa_auth = myTools.MD5(srcstr);

                          if (sms_auth != daa_auth)
                          {

                              mobileCode = string.Empty;
                              sms_timestamp = string.Empty;
                              FindObjMgr.getConstantMgr()._toastMgr.toShow("注册失败！", -300.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);
                              return;
                          }

                          // The reply's timestamp must equal the one kept from the send-code
                          // reply.
                          if (mobileCode != mcode || sms_timestamp != ret_timestamp)
                          {
                              mobileCode = string.Empty;
                              sms_timestamp = string.Empty;
                              FindObjMgr.getConstantMgr()._toastMgr.toShow("验证码无效！", -300.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);
                              return;
                          }


                          DateTime smsDateTime = myTools.utcStrToDateTime(ret_timestamp);
                          DateTime tnowUtc = DateTime.UtcNow;
                          TimeSpan timeSpan = DateTime.UtcNow - smsDateTime;
                          float sds = (float)timeSpan.TotalSeconds;

                          // Same 300-second limit as the send-code check, measured from the
                          // register reply's timestamp by the device's UTC clock.
                          if (sds > 300)
                          {

                              mobileCode = string.Empty;
                              sms_timestamp = string.Empty;
                              FindObjMgr.getConstantMgr()._toastMgr.toShow("验证码无效！", -300.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);
                              return;
                          }



                          if (_ude.resultCode == "200")
                          {

                              UserInfo.setLoginType("nordedex");

                              // The tokens are stored before the upload below, which reads
                              // nortevelApi.accesstoken.
                              nortevelApi.set_accesstoken(_ude.resultObject.accesstoken, _ude.resultObject.refreshtoken);

                              //>>>>>>>>>重置验证码变量
                              IsCanClickMsgBtn = true;
                              msgTime = 60;


                              UserInfo.uniq_user_name = mobilenum;
                              FindObjMgr.getConstantMgr()._setMgr.setusername(mobilenum);
                              UserInfo.uniq_password = remembpassword;

                              // Saves curAccount as number_password, without the user id that the
                              // login path appends.
                              PlayerPrefs.SetString("curAccount", mobilenum + "_" + remembpassword);

                              clearLabelData();
                              toClose();
                              FindObjMgr.getConstantMgr()._setMgr._setLoginMgr.toClose();
                              // Closes the login panel and then calls toShow(true), which sets the
                              // logged-in flag and opens the personal panel.
                              FindObjMgr.getConstantMgr()._setMgr.toShow(true);


                              // The upload runs after every registration, whatever
                              // bodydata_nordedex holds. A 200 sets that key, and any other code
                              // refreshes the token.
                              updateMobileDatajsonClass _updatemobilejsonClass = new updateMobileDatajsonClass();
                              _updatemobilejsonClass.accesstoken = nortevelApi.accesstoken;
                              _updatemobilejsonClass.pos = "uniqloregister";
                              string updatemobiledata_u = JsonUtility.ToJson(_updatemobilejsonClass);

                              nortevelApi.getInstance().updateMobileData(updatemobiledata_u, (result2) =>
                              {

                                  try
                                  {
                                      if (result2 == "ERROR")
                                      {
                                          return;
                                      }

                                      uDeClass _ude1 = JsonUtility.FromJson<uDeClass>(result2);

                                      if (_ude1.resultCode == "200")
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
                          else if (_ude.resultCode == "101")
                          {
                              // Code 101 and unknown codes only show the server's message, placed
                              // higher at -500. Code 403 also refreshes the token.
                              if (_ude.resultMsg != string.Empty)
                              {
                                  FindObjMgr.getConstantMgr()._toastMgr.toShow(_ude.resultMsg, -500.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);


                              }

                          }
                          else if (_ude.resultCode == "403")
                          {
                              if (_ude.resultMsg != string.Empty)
                              {
                                  FindObjMgr.getConstantMgr()._toastMgr.toShow(_ude.resultMsg, -500.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);
                              }
                              nortevelApi.getInstance().refreshToken();

                          }
                          else
                          {
                              if (_ude.resultMsg != string.Empty)
                              {
                                  FindObjMgr.getConstantMgr()._toastMgr.toShow(_ude.resultMsg, -500.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);

                              }
                          }
                      }
                      catch
                      {
                          // An exception, such as a reply without resultObject, clears the stored
                          // code values. The overlay was already closed at the start of this
                          // handler.
                          mobileCode = string.Empty;
                          sms_timestamp = string.Empty;
                      }



                  });
              }
          });
        }
    }

    /// <summary>
    /// Clears the values tied to the last code request along with the typed code, so the next
    /// attempt needs a new code.
    /// </summary>
    private void clearLabelData()
    {
        mobileCode = string.Empty;
        sms_timestamp = string.Empty;
        msgcodeInput.value = string.Empty;
    }


    //======================================================================================

    public void smscodeBtn_click()
    {
        getMsgOnClick();


    }

    /// <summary>
    /// 获得验证码
    /// </summary>
    private void getMsgOnClick()
    {
        Debug.LogError("getMsgOnClick>>>>");
        // Ignores clicks while the countdown runs.
        if (!IsCanClickMsgBtn)
        {
            return;
        }

        Debug.LogError("getMsgOnClick>>>>22222222");

        string mobileno = mobileInput.value;

        // An empty value or the prompt text is rejected before the length check.
        if (mobileno == "请输入手机号" || mobileno == string.Empty)
        {
            FindObjMgr.getConstantMgr()._toastMgr.toShow("请输入手机号！", -300.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);
            return;
        }
        char[] getchar = mobileno.ToCharArray();
        if (getchar.Length != 11)
        {
            FindObjMgr.getConstantMgr()._toastMgr.toShow("请输入正确的手机号！", -300.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);
            return;
        }

        // The button locks and the timer restarts before sending, so even a refused request waits
        // out the 60 seconds.
        IsCanClickMsgBtn = false;
        msgTime = 60;
        // This pos must match the one hashed in sendSmsCodeResult, or every reply fails the auth
        // check.
        string pos = "register";
        string getmsgjson = nortevelApi.getJson_sendSmsCode(mobileno, pos);

        nortevelApi.getInstance().sendSmsCode(getmsgjson, (result) =>
        {

            sendSmsCodeResult(result);
        });
    }

    //====================
    private void sendSmsCodeResult(string getMsgReturn)
    {
        // Same verification as SetLoginMgr.sendSmsCodeResult but with pos register and this
        // instance's fields. The local sms_timestamp shadows the field, so the field is written as
        // this.sms_timestamp. Any exception clears both values.
        try
        {
        if (getMsgReturn == "ERROR")
        {

            return;
        }

        DeSmsReturnClass _deGetSmsClass = JsonUtility.FromJson<DeSmsReturnClass>(getMsgReturn);

        string code = _deGetSmsClass.code;
        string msg = _deGetSmsClass.msg;
        string mcode = _deGetSmsClass.mobileCode;
        string sms_timestamp = _deGetSmsClass.timestamp;
        string sms_auth = _deGetSmsClass.auth;

        string pos = "register";
        // Concatenates yan, the number currently in the input, the reply's mobileCode, its
        // timestamp and pos with no separators. Editing the number before the reply arrives makes
        // the reply fail.
        string srcstr = SetLoginMgr.yan + mobileInput.value + mcode + sms_timestamp + pos;

        string daa_auth = myTools.MD5(srcstr);



        if (sms_auth != daa_auth)
        {
            mobileCode = string.Empty;
            this.sms_timestamp = string.Empty;
            return;
        }

        DateTime smsDateTime = myTools.utcStrToDateTime(sms_timestamp);
        DateTime tnowUtc = DateTime.UtcNow;
        TimeSpan timeSpan = DateTime.UtcNow - smsDateTime;
        float sds = (float)timeSpan.TotalSeconds;
        Debug.LogError("sds:" + sds);
        // For example, a timestamp 301 seconds old is dropped, while one exactly 300 seconds old
        // passes.
        if (sds > 300)
        {
            mobileCode = string.Empty;
            this.sms_timestamp = string.Empty;
            return;
        }

        // Code 0 clears both values and shows the server's message. Code 1 stores the reply's
        // values. Any other code leaves the earlier values in place.
        if (code == "0")
        {
            mobileCode = string.Empty;
            this.sms_timestamp = string.Empty;
            if (msg != string.Empty)
            {
                FindObjMgr.getConstantMgr()._toastMgr.toShow(msg, -300.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);
            }


        }
        else if (code == "1")
        {
            mobileCode = mcode;
            this.sms_timestamp = sms_timestamp;

            if (msg != string.Empty)
            {
                FindObjMgr.getConstantMgr()._toastMgr.toShow(msg, -300.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);
            }
        }
        }
        catch(Exception e)
        {
            mobileCode = string.Empty;
            sms_timestamp = string.Empty;
        }

    }
}
