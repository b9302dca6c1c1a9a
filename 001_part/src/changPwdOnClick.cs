/*
 * Runs a change-password panel. toShow resets and opens it, and ChnagePWD_onClick validates the
 * inputs and sends the request by one of two routes chosen by UserInfo.LoginType. "nordedex" posts
 * the access token and new password as JSON through updatePassword. Other types build a request
 * with UserInfo.getJson_changePwd and send it through MobileLogin, with change_pwdResult as the
 * callback. Both result paths hide the panel only on success.
 */
using System;
using UnityEngine;

public class changPwdOnClick : MonoBehaviour
{
    public GameObject lineObj;
    public GameObject[] pwdObjs;
    public UILabel mobileLabel;
    public UIInput oldpasswordInput;
    public UIInput newpasswordInput;
    public UIInput renewpasswordInput;
    // Use this for initialization
    void Start()
    {

    }

	// Update is called once per frame
	void Update ()
    {
		
	}

    /// <summary>
    /// For "nordedex" logins the first two rows are hidden and rows 2 and 3 move up into their
    /// place, so pwdObjs needs at least four entries. The inputs are cleared every time the panel
    /// opens.
    /// </summary>
    public void toShow()
    {
        if (UserInfo.LoginType == "nordedex")
        {
            pwdObjs[0].SetActive(false);
            pwdObjs[1].SetActive(false);
            // The moved rows take the y positions -136 and -212.
            pwdObjs[2].transform.localPosition = new Vector3(-50f, -136, 0f);
            pwdObjs[3].transform.localPosition = new Vector3(-50f, -212, 0f);
        }
        oldpasswordInput.value = string.Empty;
        newpasswordInput.value = string.Empty;
        renewpasswordInput.value = string.Empty;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Checks run in this order: mobile (only for "velsarex"), then a non-empty new password, then
    /// both new entries matching. Each failure shows a toast and stops.
    /// </summary>
    public void ChnagePWD_onClick()
    {
        string LastMobile = mobileLabel.text;
        // The old password and mobile are used only on the non-"nordedex" route. That route sends
        // the token and new password alone.
        string lastPassword = oldpasswordInput.value;
        string pwd = newpasswordInput.value;
        string repwd = renewpasswordInput.value;
        
        if(UserInfo.LoginType == "velsarex" && LastMobile==string.Empty)
        {
            FindObjMgr.getConstant().ShowToastPanel("请输入手机号!", new Vector3(0, -300, 0));
            return;
        }

        if (pwd == string.Empty)
        {
            FindObjMgr.getConstant().ShowToastPanel("请输入新密码!", new Vector3(0, -300, 0));
            return;
        }
        else if (pwd != string.Empty)
        {
            // The comparison is exact and ordinal, so entries that differ only in case or spacing
            // are rejected.
            if (pwd != repwd)
            {
                FindObjMgr.getConstant().ShowToastPanel("两次密码输入不同!", new Vector3(0, -300, 0));
                return;
            }
        }
        if (UserInfo.LoginType == "nordedex")
        {
            updatePasswordjsonClass jClass = new updatePasswordjsonClass();
            jClass.accesstoken = nortevelApi.accesstoken;
            jClass.new_password = pwd;
            string jsonstring = JsonUtility.ToJson(jClass);
            nortevelApi.getInstance().updatePassword(jsonstring, (result) =>
            {
                try
                {
                    // An "ERROR" result returns silently, with no toast and the panel left open.
                    if (result == "ERROR")
                    {
                        return;
                    }
                    uDeClass rClass = JsonUtility.FromJson<uDeClass>(result);
                    // resultCode is compared as the string "200".
                    if (rClass.resultCode == "200")
                    {
                        gameObject.SetActive(false);
                        // The server's message is shown when it has one, and a fixed success text
                        // otherwise.
                        if (rClass.resultMsg != string.Empty)
                        {
                            FindObjMgr.getConstant().ShowToastPanel(rClass.resultMsg, new Vector3(0, -300, 0));
                        }
                        else
                        {
                            FindObjMgr.getConstant().ShowToastPanel("修改密码成功！", new Vector3(0, -300, 0));
                        }
                    }
                    else
                    {
                        // Any other code triggers refreshToken and a generic failure toast. The
                        // panel stays open for a retry.
                        nortevelApi.getInstance().refreshToken();
                        FindObjMgr.getConstant().ShowToastPanel("修改密码失败,请重试", new Vector3(0, -300, 0));
                    }
                }
                catch (System.Exception)
                {
                }
            });
        }
        else
        {
            string jsonStr = UserInfo.getJson_changePwd(lastPassword, pwd, UserInfo.uniq_user_id, LastMobile);
            // Sent under the action name "changePwd". The response arrives in change_pwdResult.
            nortevelApi.getInstance().MobileLogin(this, "changePwd", jsonStr, change_pwdResult);
        }
    }

    //密码更改完成
    void change_pwdResult(string RegisterReturnString)
    {
        try
        {
            if (RegisterReturnString == "ERROR")
            {
                return;
            }
            // The reply is read through the JSON helpers. Code "1" means success, and the server's
            // msg is shown in both branches.
            string[] jsonData = myTools.getJsonStringArr(RegisterReturnString);
            string CodeString = myTools.getJsonValue(jsonData, "code", 0);
            string MsgString = myTools.getJsonValue(jsonData, "msg", 0);

            if (CodeString == "1")//成功
            {
                gameObject.SetActive(false);
                FindObjMgr.getConstant().ShowToastPanel(MsgString, new Vector3(0, -300, 0));
            }
            else
            {
                FindObjMgr.getConstant().ShowToastPanel(MsgString, new Vector3(0, -300, 0));
            }
        }
        catch (Exception ex)
        {
            // Parsing or UI errors are only logged, and the panel state is left as it was.
            Debug.LogError(ex.Message);
        }
    }
}
