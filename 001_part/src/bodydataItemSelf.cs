/*
 * Shows one saved body-data slot by name and lets the user rename, save or load it. Renaming goes
 * through the shared editor, which reports back through getcallback. Saving writes the slot,
 * persists the whole list through the settings manager and, when the user is logged in, notifies
 * the remote API. Loading pushes the stored measurements into BodyUIManager, refreshes the sliders
 * and discards dressed clothes through the fitting manager.
 */
using UnityEngine;
using System;

public class bodydataItemSelf : MonoBehaviour {

    public int index;
    public UILabel nameLabel;
    public bodysaveItem _bodysaveItem;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void toInit(bodysaveItem temp_bodysaveItem)
    {
        _bodysaveItem = temp_bodysaveItem;
        this.index = temp_bodysaveItem.index;

        this.nameLabel.text = temp_bodysaveItem.name;
    }
    void getcallback(string str)
    {
        // An empty editor result keeps the old name and skips the save.
        if (str != string.Empty)
        {
            this.nameLabel.text = str;
            _bodysaveItem.name = str;
            FindObjMgr.getConstantMgr()._setMgr._setBodyDataMgr.savebodydata();
        }
    }

    public void editorBtn_OnClick()
    {
        // The callback must be set before toShow; the editor is shared, so the slot that opened it
        // last receives the result.
        FindObjMgr.getConstantMgr()._editorMgr.callbackfunc = getcallback;
        FindObjMgr.getConstantMgr()._editorMgr.toShow(this.nameLabel.text);
    }

    public void saveBtn_click()
    {
        if (_bodysaveItem != null)
        {
            _bodysaveItem.toSave();

            FindObjMgr.getConstantMgr()._setMgr._setBodyDataMgr.savebodydata();
            if (UserInfo.IsLogin_2020())
            {
                this.savebodydata_nortevel();
            }
            FindObjMgr.getConstantMgr()._toastMgr.toShow("保存身材数据成功！", -300f, 2f, 640, 70, UIWidget.Pivot.Center);
        }
    }

    public void LoadBtn_click()
    {
        if (_bodysaveItem != null)
        {
            bodydataClass _curbodydata = this._bodysaveItem.bodydata;
            PhpElravexApi.getInstance().BodyRecord();
            // Arguments go in the order height, weight, shoulder, breast, cup, abdomen, hip, leg.
            BodyUIManager.getInstance().setBodyInfo_new(GlobalData.SEX, _curbodydata.H_curValue, _curbodydata.W_curValue
            , _curbodydata.shoulder, _curbodydata.breast, _curbodydata.cup, _curbodydata.abdomen, _curbodydata.hip, _curbodydata.leg);


            //总值
            BodyUIManager.getInstance().UpdateSliderData(GlobalData.SEX);
            FindObjMgr.getConstantMgr()._fittingMgr.BodyChang_DestroyAllDress(false);
            FindObjMgr.getConstantMgr()._toastMgr.toShow("载入身材数据成功！", -300f, 2f, 640, 70, UIWidget.Pivot.Center);
        }
        else
        {
            FindObjMgr.getConstantMgr()._toastMgr.toShow("未保存身材数据！", -300f, 2f, 640, 70, UIWidget.Pivot.Center);
        }
    }

    void savebodydata_nortevel()
    {       
        string jsonstr = JsonUtility.ToJson(new updateMobileDatajsonClass { accesstoken = nortevelApi.accesstoken, pos = "savebodydata"});
        nortevelApi.getInstance().updateMobileData(jsonstr, (result) =>
        {
            Debug.LogError("updateMobileData>>>result:"+result);
            try
            {
                // An ERROR reply is ignored.
                if (result == "ERROR")
                {
                    return;
                }
                uDeClass _uDeClass = JsonUtility.FromJson<uDeClass>(result);
                // Any resultCode other than "200" triggers refreshToken; nothing here retries the
                // update.
                if (_uDeClass.resultCode == "200")
                {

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
}
