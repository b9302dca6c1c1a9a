/*
 * Forgot-password panel. toShow clears the three inputs and opens it, getMsgBtn_OnClick requests
 * an SMS code, and submitBtn_OnClick sends the reset request. The SMS request disables the code
 * button through the static IsCanClickMsgBtn and msgTime. Update counts these down into the button
 * label until the button re-enables after 60 seconds. A successful SMS reply stores mobileCode,
 * which the later reset request sends along with the phone, new password and typed code.
 */
using UnityEngine;
using System;
using LitJson;
public class pwdMgr : MonoBehaviour
{

    public UIInput mobileInput;
    public UIInput msgcodeInput;
    public UIInput newpasswordInput;
    public UILabel getMsgBtnLabel;
    /// <summary>
    /// Static, so the countdown and click lock are shared by every instance of this panel.
    /// </summary>
    public static float msgTime = 60;

    public static bool IsCanClickMsgBtn = true;


    public string mobileCode = string.Empty;//发送验证码获取的参数，注册会用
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


    /// <summary>
    /// 展示忘记密码面板
    /// </summary>
    public void toShow()
    {
        mobileInput.value = string.Empty;
        msgcodeInput.value = string.Empty;
        newpasswordInput.value = string.Empty;

        this.gameObject.SetActive(true);
    }
    /// <summary>
    /// 关闭忘记密码面板
    /// </summary>
    public void toClose()
    {
        this.gameObject.SetActive(false);
    }



    /// <summary>
    /// 更新获取验证码按钮的显示
    /// </summary>
    void updategetMsgBtnLabel()
    {
        if (msgTime > 0)
        {
            // Counts down in seconds; the label shows the truncated integer.
            msgTime -= Time.deltaTime;
            // Example: msgTime 59.7 shows 59. Once it reaches 0 or below, the else branch restores
            // the label and the 60-second budget.
            getMsgBtnLabel.text = ((int)msgTime).ToString() + string.Empty;
        }
        else
        {
            IsCanClickMsgBtn = true;
            msgTime = 60f;
            getMsgBtnLabel.text = "获取验证码";
        }
    }



    #region 按钮事件

    /**
     * 关闭登录面板
     *
     * */
    public void XBtn_OnClick()
    {

        toClose();
    }
    /// <summary>
    /// 提交重置密码请求
    /// </summary>
    public void submitBtn_OnClick()
    {
        string data = nortevelApi.getJson_forgetPwd(mobileInput.value, newpasswordInput.value, msgcodeInput.value, mobileCode);

        // The loading indicator QuanObj is raised to depth 120 while the request runs. The
        // callback hides it and sets it back to 35 before the reply is parsed.
        FindObjMgr.getConstant().QuanObj.GetComponent<UIPanel>().depth = 120;
        FindObjMgr.getConstant().QuanObjShow(2);
        nortevelApi.getInstance().forgetPwd(data, (string result) =>
        {
            FindObjMgr.getConstant().QuanObj.SetActive(false);
            FindObjMgr.getConstant().QuanObj.GetComponent<UIPanel>().depth = 35;
            forgetPwdResult(result);
        });
    }



    void forgetPwdResult(string forgetPwdReturn)
    {
        try
        {
            string phoneStr = mobileInput.value;
            // The placeholder text counts as an empty number. Here a wrong length is only logged,
            // and the reply is still handled.
            if (phoneStr == "请输入手机号")
            {
                phoneStr = string.Empty;
            }
            char[] charArr = phoneStr.ToCharArray();

            if (charArr.Length != 11)
            {
                Debug.LogError("getMsgOnClick >>> mobilenum format is error !!!");
            }


            string[] _strArr = myTools.getJsonStringArr(forgetPwdReturn);

                string code = myTools.getJsonValue(_strArr, "code", 0);
                string msg = myTools.getJsonValue(_strArr, "msg", 0);
                // Code 1 closes the panel and shows msg as a toast; code 0 keeps the panel open
                // with the toast. An empty msg shows nothing, and other codes are ignored.
                if (code == "1")
                {
                    toClose();
                    if (msg != string.Empty)
                    {
                        FindObjMgr.getConstant().ShowToastPanel(msg, new Vector3(0, -500, 0));
                    }
                }
                else if (code == "0")
                {
                    if (msg != string.Empty)
                    {
                        FindObjMgr.getConstant().ShowToastPanel(msg, new Vector3(0, -500, 0));
                    }
                }
        }
        catch (Exception e)
        {
            Debug.LogError("forgetPwdResult>>>e.Message:" + e.Message);
        }
    }

    /// <summary>
    /// 获取验证码按钮单击方法
    /// </summary>
    public void getMsgBtn_OnClick()
    {
        if (!IsCanClickMsgBtn)
        {
            return;
        }
        string phoneStr = mobileInput.value;
        if (phoneStr == "请输入手机号")
        {
            phoneStr = string.Empty;
        }
        char[] charArr = phoneStr.ToCharArray();

        // The check is only on length: exactly 11 characters, digits or not.
        if (charArr.Length != 11)
        {
            FindObjMgr.getConstant().ShowToastPanel("请输入正确的手机号！", new Vector3(0, -500, 0));
            return;
        }

        //根据手机号获取验证码
        IsCanClickMsgBtn = false;
        msgTime = 60;
        ForgetPassword.IsCanClicksubBtn = false;
        string data = nortevelApi.getJson_sendSmsCode(phoneStr, "fogetpwd");
        nortevelApi.getInstance().sendSmsCode(data, (string result) =>
        {
            sendSmsCodeResult(result);
        });
    }


    void sendSmsCodeResult(string getMsgReturn)
    {
        try
        {
            // An ERROR reply, any code other than 0 or 1, and any exception are all dropped
            // silently, leaving mobileCode unchanged.
            if (getMsgReturn == "ERROR")
            {
                return;
            }

            string[] _strArr = myTools.getJsonStringArr(getMsgReturn);

            string code = myTools.getJsonValue(_strArr, "code", 0);
            string msg = myTools.getJsonValue(_strArr, "msg", 0);
            if (code == "0")
            {
                FindObjMgr.getConstant().ShowToastPanel(msg, new Vector3(0, -500, 0));
            }
            else if (code == "1")
            {
                string codenum = myTools.getJsonValue(_strArr, "mobileCode", 0);
                mobileCode = codenum;
                if (msg != string.Empty)
                {
                    FindObjMgr.getConstant().ShowToastPanel(msg, new Vector3(0, -500, 0));
                }
            }
        }
        catch (Exception)
        {

        }
    }





    #endregion
}
