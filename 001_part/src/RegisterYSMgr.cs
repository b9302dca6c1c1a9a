/*
 * Shows the user-agreement and privacy dialog with two tabs and an agreement checkbox. toUser and
 * toYS swap the active tab's style, show its scroll view reset to the top, and hide the other.
 * DuiHao acts as the check mark, and toggleBtn_click flips it. OK requires it, then reports true
 * to _registerYSCallback, while Cancel reports false. Both then close, which clears the check,
 * returns to the user tab, and destroys the dialog when its parent is "tempUIRoot".
 */
using UnityEngine;

public class RegisterYSMgr : MonoBehaviour
{
    public UILabel Label_user;
    public UILabel Label_ys;
    public UIScrollView uIScrollView_user;
    public UIScrollView uIScrollView_ys;
    public GameObject DuiHao;

    public RegisterYSCallback _registerYSCallback;
    public delegate void RegisterYSCallback(bool result);

    void Start()
    {

    }

    void Update()
    {

    }

    public void toShow()
    {
        // The check mark is cleared on each showing, so agreement must be ticked anew.
        DuiHao.SetActive(false);
        this.gameObject.SetActive(true);
        toUser();
    }

    public void toClose()
    {
        DuiHao.SetActive(false);
        toUser();
        this.gameObject.SetActive(false);

        //如果是登陆界面拉起，则关闭自己
        if (transform.parent.name == "tempUIRoot")
        {
            Destroy(gameObject);
        }
    }

    private void toUser()
    {
        Label_user.fontSize = 32;
        Label_user.effectStyle = UILabel.Effect.Shadow;
        Label_ys.fontSize = 26;
        Label_ys.effectStyle = UILabel.Effect.None;
        uIScrollView_user.transform.parent.gameObject.SetActive(true);
        // ResetPosition scrolls the text back to the top whenever the tab is shown.
        uIScrollView_user.ResetPosition();
        uIScrollView_ys.transform.parent.gameObject.SetActive(false);
    }

    private void toYS()
    {
        Label_user.fontSize = 26;
        Label_user.effectStyle = UILabel.Effect.None;
        Label_ys.fontSize = 32;
        Label_ys.effectStyle = UILabel.Effect.Shadow;
        uIScrollView_ys.transform.parent.gameObject.SetActive(true);
        uIScrollView_ys.ResetPosition();
        uIScrollView_user.transform.parent.gameObject.SetActive(false);
    }

    public void topuserBtn_click()
    {
        toUser();
    }

    public void topysBtn_click()
    {
        toYS();
    }

    public void toggleBtn_click()
    {
        DuiHao.SetActive(!DuiHao.activeSelf);
    }

    public void okBtn_click()
    {
        // Without the check mark a toast is shown 300 units down, and the dialog stays open with
        // no callback.
        if (!DuiHao.activeSelf)
        {
            FindObjMgr.getConstantMgr()._toastMgr.toShow("请勾选下方的“我已阅读并同意《用户协议》和《示例服饰隐私政策》", -300);
            return;
        }
        if (_registerYSCallback != null)
        {
            _registerYSCallback(true);
        }
        toClose();
    }

    public void cancelBtn_click()
    {
        if (_registerYSCallback != null)
        {
            _registerYSCallback(false);
        }
        toClose();
    }

    public void ysBtn_click()
    {
        toYS();
    }
}
