using UnityEngine;

/// <summary>
/// The older screens' log-in panel. toShow opens it, clearing what was typed when asked;
/// loginSuccess takes the account in and goes on to the set screen.
/// </summary>
public class LoginMgr : MonoBehaviour
{
    public UIInput MobileInput;
    public UIInput PasswordInput;
    /// <summary>
    /// The main state to go back to, -1 for none.
    /// </summary>
    public int backState = -1;

    public void toShow(bool isclear, int _backState)
    {
        backState = _backState;
        if (isclear)
        {
            MobileInput.value = string.Empty;
            PasswordInput.value = string.Empty;
        }
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// The log-in type and tokens are set by the caller; this keeps the account name and shows it.
    /// </summary>
    public void loginSuccess(string mobileno)
    {
        UserInfo.uniq_user_name = mobileno;
        FindObjMgr.getConstant().UserNameLabel.text = mobileno;
        this.gameObject.SetActive(false);
        FindObjMgr.getMain().setSetState();
    }
}
