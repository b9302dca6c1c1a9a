/*
 * Privacy consent panel: accepting stores ConstantMgr.curysVersion under "firstys", and declining
 * clears user info and removes that key. Either choice is reported to _firstYSCallback when one is
 * set. On a first showing with GlobalData.SEX at 0, either choice also opens a body-style panel
 * that is created on demand.
 */
using UnityEngine;

public class FirstYSMgr : MonoBehaviour
{
    public BodyStyleMgr _bodyStyleMgr;
    public delegate void FirstYSCallback(bool result);
    public FirstYSCallback _firstYSCallback;

    bool IsFirst = true;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void toShow(bool _isfirst = false)
    {
        IsFirst = _isfirst;
        gameObject.SetActive(true);
    }


    /// <summary>
    /// A copy whose parent is named tempUIRoot is destroyed on close; any other instance is only
    /// hidden, so it can be reused.
    /// </summary>
    public void toClose()
    {
        gameObject.SetActive(false);

        if(this.transform.parent.name == "tempUIRoot")
        {
            Destroy(this.gameObject);
        }
    }


    public void XBtn_OnClick()
    {
        UserInfo.clearUserInfo_2020();
        // Without this key, ConstantMgr.judgeYS shows the panel again the next time it runs.
        PlayerPrefs.DeleteKey("firstys");
        if (_firstYSCallback != null)
        {
            _firstYSCallback(false);
        }

        if (IsFirst && GlobalData.SEX == 0) {
            getBodyStyleMgr().toShow();
        }

        toClose();
    }

    public void okBtn_OnClick()
    {
        // Matches curysVersion, so judgeYS skips the panel until that version string changes.
        PlayerPrefs.SetString("firstys", ConstantMgr.curysVersion);
        if (_firstYSCallback != null)
        {
            _firstYSCallback(true);
        }

        if (IsFirst && GlobalData.SEX == 0)
        {
            getBodyStyleMgr().toShow();
        }
        //增加AR目标识别初始化2020.09.03
        easyar.EasyARController.GlobalInitialization();

        // This share setup and the EasyAR initialisation before it repeat the already-consented
        // branch of ConstantMgr.judgeYS.
        if (PlayerPrefs.HasKey("sharetip"))
        {
            FindObjMgr.getConstantMgr()._shareDemo.toInit();
        }

        toClose();
    }


    public void ysBtn_Click()
    {
        FindObjMgr.getConstantMgr().getUserAgreementMgr().toShowYS();
    }

    public void userAagreeBtn_Click()
    {
        FindObjMgr.getConstantMgr().getUserAgreementMgr().toShowAgree();
    }

    public BodyStyleMgr getBodyStyleMgr()
    {
        if (_bodyStyleMgr == null)
        {
            ConstantMgr _constantMgr = FindObjMgr.getConstantMgr();
            GameObject obj = (GameObject)Instantiate(Resources.Load("UI/BodyStylePanel"));
            obj.transform.SetParent(_constantMgr.tempUIRoot);
            obj.transform.localPosition = new Vector3(0, 0, 0);
            obj.transform.localScale = new Vector3(1, 1, 1);
            _bodyStyleMgr = obj.GetComponent<BodyStyleMgr>();
            // A newly created panel takes the global scale that ConstantMgr computed in AdaptUI.
            _bodyStyleMgr.setScale(_constantMgr.G_Scale);
        }
        return _bodyStyleMgr;
    }
}
