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

    public void toShow()
    {
        gameObject.SetActive(true);
    }

    public void toClose()
    {
        gameObject.SetActive(false);
        BodyUIManager.getInstance().toRoateFront();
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
