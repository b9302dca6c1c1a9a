/*
 * Shows a titled text page. Each toShow_ entry point chooses a fixed title and content and sets
 * the content pivot: centered for the version, top-left for the longer contact and
 * account-cancellation texts. It then calls toShow. toClose clears both labels and restores the
 * centered pivot.
 */
using UnityEngine;

public class SetGeneralDescMgr : MonoBehaviour
{
    public UILabel titleLabel;
    public UILabel contentLabel;
	
    void Start()
    {

    }

    void Update()
    {

    }

    public void toShow(string title, string content)
    {
        titleLabel.text = title;
        contentLabel.text = content;
        this.gameObject.SetActive(true);
    }

    public void toClose()
    {
        titleLabel.text = string.Empty;
        contentLabel.text = string.Empty;
        contentLabel.pivot = UIWidget.Pivot.Center;
        this.gameObject.SetActive(false);
    }

    public void toShow_version()
    {
        string title = "软件版本";
        // The version text comes from ConstantMgr.curVersion.
        string content = "当前版本：" + ConstantMgr.curVersion;
        // The pivot is set before toShow, because toShow changes only the texts and visibility.
        contentLabel.pivot = UIWidget.Pivot.Center;
        toShow(title, content);
    }

    public void toShow_emali()
    {
        string title = "联系我们";
        string content = "地址: 示例市示例区示例路1号示例大厦100室\n电话: 000 - 00000000\n电子邮件：support@mail.example\n一般情况下，我们将在15天内回复。如果您对我们的回复不满意，特别是我们的个人信息处理行为损害了您的合法权益，还可以向上海市徐汇区市场监督管理局投诉或者向上海市徐汇区人民法院提起民事诉讼，也可以向相关监管部门举报。";
        contentLabel.pivot = UIWidget.Pivot.TopLeft;
        toShow(title, content);
    }

    public void toShow_logout()
    {
        string title = "注销会员";
        string content = "用户可以通过联系运营方提交会员注销申请。在注销会员之后，本公司将停止为用户提供以会员注册为前提的服务，并依据用户的要求，删除与会员注册相关的个人信息，法律法规另有规定的除外。";
        contentLabel.pivot = UIWidget.Pivot.TopLeft;
        toShow(title, content);
    }

    public void backBtn_Click()
    {
        toClose();
    }
}
