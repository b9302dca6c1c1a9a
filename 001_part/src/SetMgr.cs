/*
 * Controls the settings and personal-centre panel. Showing the panel opens either the SMS login
 * panel or, once the user is logged in, the personal panel. Closing it hides both and restores the
 * fitting doll. Login state is the IsHaveLogin flag, which becomes true when toShow is called with
 * isloginok true, as the login and register panels do after success. Buttons open child panels,
 * switch the model's sex and fetch collected items by id for display. The license panel is created
 * from a Resources prefab the first time it is needed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SetMgr : MonoBehaviour
{


    public LicenseMgr licenseMgr;

    public SetCollectMgr _setCollectMgr;
    public SetGeneralMgr _setGeneralMgr;
    public SetBodyDataMgr _setBodyDataMgr;
    public SetLoginMgr _setLoginMgr;
    public GameObject PersonalPanel;
    public UILabel sexLabel;
    public UILabel usernameLabel;
    /// <summary>
    /// Set to true by toShow(true). In the code shown, only toRelogin clears it.
    /// </summary>
    public bool IsHaveLogin;




    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void initsetbysex(int sex)
    {
        // 0 shows female; any other value shows male.
        sexLabel.text = sex == 0 ? "女" : "男";

    }


    public void setScale(float scale = 1)
    {
        transform.localScale = new Vector3(scale, scale, scale);
    }




    public void toShow(bool isloginok = false)
    {
        // The personal centre (the me tab, a login prompt) works on mainMgr's model, brought up as the tabs bring it.
        FindObjMgr.getMainMgr().followSexAndTakeBody();
        gameObject.SetActive(true);

        // In fitting state the doll is hidden while this panel is open. toClose shows it again
        // under the same condition.
        if (FindObjMgr.getMainMgr().curMainState == mainMgr.FittingState)
        {
            FindObjMgr.getMainMgr().Doll.SetActive(false);
        }

        // A user who is not logged in gets the login panel. Otherwise the local login time is
        // saved as yyyy-MM-dd HH:mm:ss, the flag is set, the login panel closes and the personal
        // panel opens.
        if (!isloginok && !IsHaveLogin)
        {
            _setLoginMgr.toShow();
        }
        else
        {
            PlayerPrefs.SetString(UserInfo.LoginTimekey, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            IsHaveLogin = true;
            _setLoginMgr.toClose();
            PersonalPanel.SetActive(true);
        }
    }

    public void toClose()
    {
        if (FindObjMgr.getMainMgr().curMainState == mainMgr.FittingState)
        {
            FindObjMgr.getMainMgr().Doll.SetActive(true);
        }

        BodyUIManager.getInstance().toRoateFront();
        gameObject.SetActive(false);

        _setLoginMgr.toClose();
        PersonalPanel.SetActive(false);

    }

    /// <summary>
    /// Closing first and then clearing the flag makes toShow open the login panel. The user info is
    /// cleared only after that panel is shown.
    /// </summary>
    public void toRelogin()
    {
        toClose();
        IsHaveLogin = false;
        toShow();



        UserInfo.clearUserInfo_2020();
    }

    //设置用户名
    public void setusername(string username)
    {
        if (username.Length == 11)
        {
            //转换手机号(格式：123****4567)
            string maskedMobile = username.Substring(0, 3) + "****" + username.Substring(7, 4);
            usernameLabel.text = maskedMobile;
        }
        else
        {
            // Names that are not 11 characters long are shown unmasked.
            usernameLabel.text = username;
        }
    }

    public void backBtn_OnClick()
    {
        toClose();
    }

    public void setbodyBtn_OnClick()
    {

        _setBodyDataMgr.toShow();
    }

    public void setcollectBtn_OnClick()
    {
        // Ids of collected matches held by matchMgr. An empty list shows the empty toast without
        // sending any request.
        List<string> _list = FindObjMgr.getMainMgr()._matchMgr.matchCollectInfo;
        if (_list.Count > 0)
        {
            FindObjMgr.getConstantMgr()._loadMgr.toShow(string.Empty);
            matchdataByIds _matchdataByIds = new matchdataByIds();
            _matchdataByIds.matchidsData = _list;

            string pardata = JsonUtility.ToJson(_matchdataByIds);
            NordedexApi.getInstance().getMatchDataByIds(FittingMgr.sexStr, pardata, (result) =>
            {
                try
                {
                    // The overlay is closed before the reply is inspected, so it closes on ERROR
                    // and on parse failures as well.
                    FindObjMgr.getConstantMgr()._loadMgr.toClose();
                    if (result == "ERROR")
                    {
                        return;
                    }
                    DeMatchData _deMatchData = JsonUtility.FromJson<DeMatchData>(result);
                    // Code 1 with items shows them. Code 1 with an empty list shows the same empty
                    // toast. Any other code is only logged.
                    if (_deMatchData.code == 1)
                    {

                        List<matchItemData> itemDatas = _deMatchData.data;
                        if (itemDatas.Count > 0)
                        {
                            FindObjMgr.getConstantMgr()._matchDisPlayMgr.toShow_matchcollect(itemDatas);
                        }
                        else
                        {
                            FindObjMgr.getConstantMgr()._toastMgr.toShow("收藏数据为空！", -300.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);
                        }

                    }
                    else
                    {
                        Debug.LogError("_deMatchData.code:" + _deMatchData.code);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("getMatchDataByIDs>>>e.Message:" + e.Message);
                }

            });

        }
        else
        {
            FindObjMgr.getConstantMgr()._toastMgr.toShow("收藏数据为空！", -300.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);
        }

    }


    public void setgeneralBtn_OnClick()
    {
        _setGeneralMgr.toShow();
    }

    public void setagreementBtn_OnClick()
    {
        FindObjMgr.getConstantMgr().getUserAgreementMgr().toShow();
    }

    public void setysBtn_OnClick()
    {
        FindObjMgr.getConstantMgr().getUserAgreementMgr().toShowYS();
    }

    public void sexswitchBtn_OnClick()
    {

        // Reads FittingMgr.sexStr rather than the label, so "female" switches to male (1) and any
        // other value switches to female (0).
        if (FittingMgr.sexStr == "female")
        {

            sexLabel.text = "男";

            FindObjMgr.getMainMgr().setModelBySex(1);

        }
        else
        {

            sexLabel.text = "女";
            FindObjMgr.getMainMgr().setModelBySex(0);
        }
    }

    public void licenseBtn_OnClick()
    {
        getLicenseMgr().toShow();
    }


    public void bgBtn_click()
    {

    }


    /// <summary>
    /// Instantiates UI/LicensePanel under tempUIRoot at zero position and unit scale on first use,
    /// then returns the cached component on later calls.
    /// </summary>
    public LicenseMgr getLicenseMgr()
    {
        if (licenseMgr == null)
        {
            GameObject xprefab = (GameObject)Instantiate(Resources.Load("UI/LicensePanel"));

            xprefab.transform.SetParent(FindObjMgr.getConstantMgr().tempUIRoot);
            xprefab.transform.localPosition = new Vector3(0, 0, 0);
            xprefab.transform.localScale = new Vector3(1, 1, 1);
            licenseMgr = xprefab.GetComponent<LicenseMgr>();
        }
        return licenseMgr;
    }
}
