using System;
using UnityEngine;
using LitJson;
using System.Security.Cryptography;
using MyServerData;


public class YS2Mgr : MonoBehaviour
{
    public int flg;
    public UIScrollView scrollView;
    public GameObject LoginPanel;
    public GameObject RegisterPanel;
    public GameObject DuiHao;
    public GameObject ysPanel;
    public string mobileno = string.Empty;
    public string password = string.Empty;
    void Start()
    {
    }

    void Update()
    {
    }



    public void toShow(int _flg, string _mobileno = "", string _password = "")
    {
        flg = _flg;
        mobileno = _mobileno;
        password = _password;
        ysPanel.SetActive(false);
        gameObject.SetActive(true);
        scrollView.ResetPosition();
    }

    public void Loginregister_OnClick()
    {
      
        toShow(0, string.Empty, string.Empty);
    }

    public void ok_OnClick()
    {
        if (!DuiHao.activeSelf)
        {
            FindObjMgr.getConstant().ShowToastPanel("请勾选已阅读示例品牌用户协议！", new Vector3(0, -300, 0));
            return;
        }
        gameObject.SetActive(false);
        DuiHao.SetActive(false);
        if (flg == 1)
        {
            string registerString = nortevelApi.getJson_Register(mobileno, password, string.Empty, string.Empty, "forceregister", "sms_timestamp");
            nortevelApi.getInstance().registerByMobile(registerString, (string result) =>
            {
                try
                {
                    Debug.LogError("forceregister>>>mobileno:" + mobileno);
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

                        FindObjMgr.getConstant().ShowToastPanel("你的账号已转成示例品牌会员，请继续使用", new Vector3(-0, -300, 0));

                        LoginPanel.GetComponent<LoginMgr>().loginSuccess(mobileno);
                        string updateMobileDataString = JsonUtility.ToJson(new updateMobileDatajsonClass
                        {
                            accesstoken = nortevelApi.accesstoken,
                            pos = "vfruniqloregister"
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
                            catch (Exception e)
                            {
                                Debug.LogError(e.Message);
                            }
                        });
                    }
                    else if (ud.resultCode == "403")
                    {
                        
                        nortevelApi.getInstance().refreshToken();
                        if (ud.resultMsg != string.Empty)
                        {
                            FindObjMgr.getConstant().ShowToastPanel(ud.resultMsg, new Vector3(-0, -300, 0));
                        }
                    }
                    else
                    {
                        if (ud.resultMsg != string.Empty)
                        {
                            FindObjMgr.getConstant().ShowToastPanel(ud.resultMsg, new Vector3(-0, -300, 0));
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(e.Message);
                }
            });
        }
        else
        {
            RegisterPanel.SetActive(true);
        }
    }

    public void cancel_OnClick()
    {
        gameObject.SetActive(false);
        DuiHao.SetActive(false);
    }

    public void ToggleBtn_OnClick()
    {
        DuiHao.SetActive(!DuiHao.activeSelf);
    }

    public void ysBtn_OnClick()
    {
        ysPanel.SetActive(true);
    }

    public void ysbackbtn_OnClick()
    {
        ysPanel.SetActive(false);
    }

    public void toClose()
    {
        flg = 0;
        ysPanel.SetActive(false);
        gameObject.SetActive(false);
        DuiHao.SetActive(false);
    }

}
