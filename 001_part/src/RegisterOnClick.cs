using System;
using System.Text;
using UnityEngine;
using LitJson;
using System.Security.Cryptography;
using MyServerData;
using System.Runtime.InteropServices;


public class RegisterOnClick : MonoBehaviour
{
    public GameObject DuiHao;
    public GameObject LoginPanel;
    static string mobileCode = string.Empty;
    public static float msgTime = 60;
    public static bool IsCanClickMsgBtn = true;
    // 0:register;1:getMsg
    public int index;
    public UILabel mobileLabel;
    public UILabel getmsgLabel;
    public UILabel repasswordLabel;
    public UIInput passwordInput;
    public UILabel getMsgBtnLabel;
    string mobilenum = string.Empty;
    string password = string.Empty;
    string repassword = string.Empty;
    string taobaoname = string.Empty;
    string getmsg = string.Empty;
    public string remembpassword = string.Empty;
    void Start()
    {
    }

    void Update()
    {
        if (!IsCanClickMsgBtn&&index==1)
        {
            updategetMsgBtnLabel();
        }
    }

    void updategetMsgBtnLabel()
    {
        if (msgTime > 0)
        {
            msgTime -= Time.deltaTime;
            getMsgBtnLabel.text = ((int)msgTime).ToString()+string.Empty;
        }
        else
        {
            IsCanClickMsgBtn = true;
            msgTime = 60;
            getMsgBtnLabel.text = "获取验证码";
        }
    }

    /// <summary>
    /// 注册按钮点击方法
    /// </summary>
    void OnClick()
    {
        switch (index)
        {
            case 0:
                RegisterYesOnClick();
                break;
            case 1:
                getMsgOnClick();
                break;
        }
    }

    public void ToggleBtn_OnClick()
    {
        DuiHao.SetActive(!DuiHao.activeSelf);
    }

    public string getTempPass()
    {
        if (UserInfo.uniq_password != string.Empty)
        {
            return UserInfo.uniq_password;
        }
        byte[] randomBytes = new byte[4];
        using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
        {
            rng.GetBytes(randomBytes);
        }
        string temp = (100000 + (int)(BitConverter.ToUInt32(randomBytes, 0) % 899999)).ToString();

        return temp;
    }

    void RegisterYesOnClick()
    {
        mobilenum = mobileLabel.text;

        remembpassword = getTempPass();
        password = remembpassword;
        repassword = password;
        taobaoname = string.Empty;
        if (taobaoname == "请输入淘宝账户")
        {
            taobaoname = string.Empty;
        }
        getmsg = getmsgLabel.text;

        string jsonstring = nortevelApi.getJson_Register(mobilenum, password, getmsg, mobileCode, "smsregister", "sms_timestamp");

        nortevelApi.getInstance().registerByMobile(jsonstring, (string result) =>
        {
            try
            {
                Debug.LogError("registerByMobile>>>result received");
                if (result == "ERROR")
                {
                    return;
                }
                uDeClass ud = JsonUtility.FromJson<uDeClass>(result);
                if (ud.resultCode == "200")
                {
                    UserInfo.setLoginType("nordedex");
                    nortevelApi.set_accesstoken(ud.resultObject.accesstoken, ud.resultObject.refreshtoken);

                    IsCanClickMsgBtn = true;
                    msgTime = 60;
                    transform.parent.gameObject.SetActive(false);
                    LoginPanel.SetActive(false);
                    UserInfo.uniq_user_name = mobilenum;
                    FindObjMgr.getConstant().UserNameLabel.text = UserInfo.uniq_user_name;
                    UserInfo.uniq_password = remembpassword;
                    PlayerPrefs.SetString("curAccount", mobilenum + "_" + remembpassword);
                    clearLabelData();

                    FindObjMgr.getMain().setSetState();

                    string updateMobileDataString = JsonUtility.ToJson(new updateMobileDatajsonClass
                    {
                        accesstoken = nortevelApi.accesstoken,
                        pos = "uniqloregister"
                    });
                    nortevelApi.getInstance().updateMobileData(updateMobileDataString, (string result2) =>
                    {
                        try
                        {
                            if (result2 == "ERROR")
                            {
                                return;
                            }
                            uDeClass ud2 = JsonUtility.FromJson<uDeClass>(result2);
                            if (ud2.resultCode == "200")
                            {
                                PlayerPrefs.SetString("bodydata_nordedex", "1");
                            }
                            else
                            {
                                nortevelApi.getInstance().refreshToken();
                            }
                        }
                        catch (Exception)
                        {
                        }
                    });
                }
                else if (ud.resultCode == "101")
                {
                    if (ud.resultMsg != string.Empty)
                    {
                        FindObjMgr.getConstant().ShowToastPanel(ud.resultMsg, new Vector3(0, -500, 0));
                    }
                }
                else if (ud.resultCode == "403")
                {
                    if (ud.resultMsg != string.Empty)
                    {
                        FindObjMgr.getConstant().ShowToastPanel(ud.resultMsg, new Vector3(0, -500, 0));
                    }
                    nortevelApi.getInstance().refreshToken();
                }
                else // 失败
                {
                    if (ud.resultMsg != string.Empty)
                    {
                        FindObjMgr.getConstant().ShowToastPanel(ud.resultMsg, new Vector3(0, -500, 0));
                    }
                }
            }
            catch (Exception)
            {
            }
        });
    }





    void RegisterResult(string RegisterReturnString)
    {
        try
        {
            if (RegisterReturnString == "ERROR")
            {
                return;
            }
            string[] jsonObj_return = myTools.getJsonStringArr(RegisterReturnString);
            string code_return = myTools.getJsonValue(jsonObj_return, "code", 0);
            string msg_return = myTools.getJsonValue(jsonObj_return, "msg", 0);
            if (code_return == "0")
            {
                //注册失败
                FindObjMgr.getConstant().ShowToastPanel(msg_return, new Vector3(0, -500, 0));
            }
            else if (code_return == "1")
            {
                //注册成功
                IsCanClickMsgBtn = true;
                msgTime = 60;
                transform.parent.gameObject.SetActive(false);
                LoginPanel.SetActive(false);
                UserInfo.uniq_user_name = mobilenum;
                FindObjMgr.getConstant().UserNameLabel.text = UserInfo.uniq_user_name;
                remembpassword = getTempPass();
                UserInfo.uniq_password = remembpassword;
                PlayerPrefs.SetString("curAccount", mobilenum + "_" + remembpassword);
                clearLabelData();
                FindObjMgr.getMain().setSetState();
                FindObjMgr.getConstant().ShowToastPanel(msg_return, new Vector3(0, -500, 0));
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    void clearLabelData()
    {
        mobileCode = string.Empty;
        getmsgLabel.text = "请输入验证码";
        passwordInput.value = string.Empty;
    }

    /// <summary>
    /// 获取验证码
    /// </summary>
    void getMsgOnClick()
    {
        if (!IsCanClickMsgBtn)
        {
            return;
        }
        string mobileNum = mobileLabel.text;
        if (mobileNum == "请输入手机号")//请输入手机号
        {
            mobileNum = "0123456789";
        }
        char[] charArr_mobileNum = mobileNum.ToCharArray();
        if (charArr_mobileNum.Length != 11)//手机号为11位限制
        {
            FindObjMgr.getConstant().ShowToastPanel("请输入正确的手机号！", new Vector3(0, -500, 0));
        }
        else
        {
            Debug.LogWarning("getMsgOnClick >>> mobilenum format is right !!!");
            IsCanClickMsgBtn = false;
            msgTime = 60;
            string getmsgJsonString = nortevelApi.getJson_sendSmsCode(mobileNum, "register");
            nortevelApi.getInstance().sendSmsCode(getmsgJsonString, (string result)=>
            {
                sendSmsCodeResult(result);
            });
        }
    }

    void sendSmsCodeResult(string getMsgReturn)
    {
        try
        {
            if (getMsgReturn == "ERROR")
            {
                return;
            }

            string[] jsonObj_getmsg = myTools.getJsonStringArr(getMsgReturn);
            string code_getmsg = myTools.getJsonValue(jsonObj_getmsg, "code", 0);
            string msg_getmsg = myTools.getJsonValue(jsonObj_getmsg, "msg", 0);
            if (code_getmsg == "0")
            {
                //获取验证码失败
                if (msg_getmsg != string.Empty)
                {
                    FindObjMgr.getConstant().ShowToastPanel(msg_getmsg, new Vector3(0, -500, 0));
                }
            }
            else if (code_getmsg == "1")
            {
                //获取验证码成功
                string mobilecode = myTools.getJsonValue(jsonObj_getmsg, "mobileCode", 0);
                mobileCode = mobilecode;
                if (msg_getmsg != string.Empty)
                {
                    FindObjMgr.getConstant().ShowToastPanel(msg_getmsg, new Vector3(0, -500, 0));
                }
            }
        }
        catch (Exception)
        {
        }
    }

    void refrashLabelstring()
    {
    }

    /// <summary>
    /// 检测并过滤输入的数据
    /// </summary>
    bool CheckRegisterDataError()
    {
        refrashLabelstring();
        char[] charArr_mobilenum = mobilenum.ToCharArray();
        if (charArr_mobilenum.Length != 11)
        {
            return true;
        }

        if (password == string.Empty)
        {
            return true;
        }
        return false;
    }
}
