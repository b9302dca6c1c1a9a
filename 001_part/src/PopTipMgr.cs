/*
 * Shows a two-button confirmation dialog. toShow picks the texts and layout for a PopTipType and
 * passes them to popTipShow on the shared instance at FindObjMgr.getConstantMgr()._popTipMgr,
 * which fills the labels and activates it. OK calls _popTipCallback(true) and then toClose, while
 * Cancel only closes. toClose clears the callback, so a caller sets it after toShow for each
 * showing, as IsLoginPopTip does.
 */
using UnityEngine;

public class PopTipMgr : MonoBehaviour
{
    public UILabel titleLabel;
    public UILabel contentLabel;
    public UILabel cancelLabel;
    public UILabel okLabel;
    public UISprite upSprite;
    /// <summary>
    /// Cleared by toClose, so it lasts for a single showing. It only ever receives true.
    /// </summary>
    public PopTipCallback _popTipCallback;
    public PopTipType curPopTipType = PopTipType.None;

    void Start()
    {

    }

    void Update()
    {

    }

    public void toShow(PopTipType _popTipType)
    {
        curPopTipType = _popTipType;

        // Defaults used by LoginTip and AlbumTip. None leaves every text empty with these
        // defaults.
        int tempUpSpriteH = 215;
        int tempContentLabelY = -80;
        string title = string.Empty;
        string content = string.Empty;
        string canceldec = string.Empty;
        string okdec = string.Empty;
        UIWidget.Pivot pivot = UIWidget.Pivot.Bottom;
        int tempFontSize = 30;
        if (_popTipType == PopTipType.LoginTip)
        {
            content = "你还未登录，请先登录再进行操作";
            canceldec = "再用看看";
            okdec = "现在登录";
        }
        else if (_popTipType == PopTipType.AlbumTip)
        {
            content = "你是否同意示例服饰搭配师访问你的相册";
            canceldec = "不同意";
            okdec = "同意";
        }
        else if (_popTipType == PopTipType.ShareTip)
        {
            title = "请问你是否同意使用第三方分享功能？";
            content = "为向你提供第三方分享功能,本App将根据《示例服饰隐私政策》获得你的设备信息并与第三方共享该些信息";
            canceldec = "不同意";
            okdec = "同意";

            // The long share text gets a taller backing sprite, a lower content label,
            // left-aligned layout and a smaller font.
            tempUpSpriteH = 320;
            tempContentLabelY = -100;
            pivot = UIWidget.Pivot.BottomLeft;
            tempFontSize = 24;
        }
        else if (_popTipType == PopTipType.FitYsTip)
        {
            // Unlike ShareTip, this keeps the default font size of 30.
            title = string.Empty;
            content = "为向您提供本APP的基本功能，本APP将依据《示例服饰隐私政策》收集、处理、使用和储存保障本APP基本功能正常运行所必需的个人信息。如您同意我们收集该些必需的个人信息，请点击“同意”并继续使用本APP。";
            canceldec = "不同意";
            okdec = "同意";
            tempUpSpriteH = 400;
            tempContentLabelY = -100;
            pivot = UIWidget.Pivot.BottomLeft;
        }

        // This goes through the shared instance rather than this, so calling toShow on any
        // PopTipMgr drives that single dialog.
        FindObjMgr.getConstantMgr()._popTipMgr.popTipShow(content, canceldec, okdec, tempUpSpriteH, title, tempContentLabelY, pivot, tempFontSize);
    }



    public void popTipShow(string content, string canceldec, string okdec, int upSpriteH, string title, int contentLabelY, UIWidget.Pivot pivot, int fontSize)
    {
        contentLabel.text = content;
        // The position and pivot are set on every showing, which overrides the values toClose
        // restores.
        contentLabel.transform.localPosition = new Vector3(0, contentLabelY, 0);
        cancelLabel.text = canceldec;
        okLabel.text = okdec;
        upSprite.height = upSpriteH;

        titleLabel.text = title;
        contentLabel.fontSize = fontSize;
        contentLabel.pivot = pivot;
        // The title label is hidden when there is no title, as for LoginTip and AlbumTip.
        this.titleLabel.gameObject.SetActive(title != string.Empty);
        this.gameObject.SetActive(true);
    }

    public void toClose()
    {
        curPopTipType = PopTipType.None;

        contentLabel.pivot = UIWidget.Pivot.Bottom;
        contentLabel.transform.localPosition = new Vector3(0, 70, 0);
        _popTipCallback = null;
        this.gameObject.SetActive(false);
    }

    public void okBtn_click()
    {
        if (_popTipCallback != null)
        {
            _popTipCallback(true);
        }
        // The callback runs before toClose clears it, so the callback may read curPopTipType.
        toClose();
    }

    public void cancelBtn_click()
    {
        toClose();
    }

    public enum PopTipType
    {
        None, LoginTip, AlbumTip, ShareTip, FitYsTip
    }

    /// <summary>
    /// Runs only through OK. It opens the settings manager with toShow(false).
    /// </summary>
    private void loginTipCallback(bool result)
    {
        Debug.LogError("result:" + result);
        if (result)
        {
            FindObjMgr.getConstantMgr()._setMgr.toShow(false);
        }
    }


    public delegate void PopTipCallback(bool result);

    /// <summary>
    /// Returns true after showing the login prompt when the user is not logged in, so a caller can
    /// stop its action. The callback is set after toShow because toClose from an earlier showing
    /// would have cleared it.
    /// </summary>
    public bool IsLoginPopTip()
    {
        //未登录
        if (!UserInfo.IsLogin_2020())
        {
            //显示登录弹窗提示
            FindObjMgr.getConstantMgr()._popTipMgr.toShow(PopTipType.LoginTip);
            FindObjMgr.getConstantMgr()._popTipMgr._popTipCallback = new PopTipMgr.PopTipCallback(loginTipCallback);
            return true;
        }
        else
        {
            return false;
        }
    }
}
