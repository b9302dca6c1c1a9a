using UnityEngine;

/// <summary>
/// Share panel. Every share button, like cancel, only closes it, and closing also turns the body
/// back to face the front.
/// </summary>
public class ShareMgr : MonoBehaviour {
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    public void setScale(float scale = 1f)
    {
        transform.localScale = new Vector3(scale, scale, scale);
    }

    /// <summary>
    /// The first time, the user is asked to agree to third-party sharing; agreeing is kept under
    /// "sharetip", which starts the share platforms now and at every later launch.
    /// </summary>
    public void toShow()
    {
        if (!PlayerPrefs.HasKey("sharetip"))
        {
            FindObjMgr.getConstantMgr()._popTipMgr.toShow(PopTipMgr.PopTipType.ShareTip);
            FindObjMgr.getConstantMgr()._popTipMgr._popTipCallback = shareTipCallback;
            return;
        }
        gameObject.SetActive(true);
    }

    void shareTipCallback(bool result)
    {
        PlayerPrefs.SetString("sharetip", "true");
        FindObjMgr.getConstantMgr()._shareDemo.toInit();
        toShow();
    }

    public void toClose()
    {
        gameObject.SetActive(false);
        // The body manager may hold main's model (the older home opened over the tabs); the share panel turns mainMgr's.
        BodyUIManager.getInstance().onModel(FindObjMgr.getMainMgr().Doll, BodyUIManager.getInstance().toRoateFront);
    }

    public void cancelBtn_OnClick()
    {
        toClose();
    }

    public void sinaBtn_click()
    {
        toClose();
    }

    public void wechatBtn_click()
    {
        toClose();
    }

    public void wechatmomentBtn_click()
    {
        toClose();
    }
}
