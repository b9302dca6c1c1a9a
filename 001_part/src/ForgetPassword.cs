using UnityEngine;

public class ForgetPassword : MonoBehaviour
{
    public int index; //0-h后台验证码请求，1-nordedex
    public UILabel submitBtnLabel;       //注册按钮上的文字
    /// <summary>
    /// Static, so the countdown is shared by all instances and survives panel changes.
    /// </summary>
    public static float msgTime = 60; //计时器生成60倍时间
    public static bool IsCanClicksubBtn = true;//是否可以点击“注册”按钮
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Only the index 1 instance advances the shared countdown.
        if (!IsCanClicksubBtn && index == 1)
        {
            updategetMsgBtnLabel();
        }
    }
    //更改该界面“获取验证码”界面文字
    private void updategetMsgBtnLabel()
    {
        if (msgTime > 0)
        {
            // Counts down in seconds. The label shows the truncated value.
            msgTime -= Time.deltaTime;
            submitBtnLabel.text = ((int)msgTime).ToString() + "";
        }
        else
        {
            ForgetPassword.IsCanClicksubBtn = true;
            msgTime = 60;
            submitBtnLabel.text = "获取验证码";
        }
    }
}
