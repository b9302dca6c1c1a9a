using System;

/// <summary>
/// Response shape for NordedexApi.getConfig, parsed with JsonUtility, so field names must match the
/// JSON keys. An empty string means the app keeps its current value.
/// </summary>
[Serializable]
public class configData
{
    public string code = string.Empty;
    public string msg = string.Empty;
    public string[] faceip;
    public string[] webip;
    public int faceport = 1088;
    public int webport = 88;
    public string domain = string.Empty;
    public string url_data = string.Empty;
    public string url_assets = string.Empty;
    public string url_objdown = string.Empty;
    public string uploadurl = string.Empty;
    public string imguploadurl = string.Empty;
    public string downloadurl = string.Empty;
    public string uposturl = string.Empty;
    public string mposturl = string.Empty;
    public string ytfposturl = string.Empty;
    public string acpfurl = string.Empty;
    public string api_key_pic = string.Empty;
    public string secret_key_pic = string.Empty;
    public string yan = string.Empty;


    public string upimgstuff = string.Empty;
    /// <summary>
    /// Split on commas and each build compared with ConstantMgr.build; this default holds it, so it
    /// raises no update popup.
    /// </summary>
    public string update_build = "36";//更新版本
    public string update_title = "发现新版本";//更新标题
    public string update_content = "衣橱搭配师版本更新了，更多功能优化，赶快来体验吧";//更新内容
    public string update_okdec = "立即升级";//点击文字
    public string update_canceldec = "稍后再说";//取消点击文字
    public string update_url = string.Empty;//跳转链接
    public string update_type = "loop";//更新类型
    public string notice_name = string.Empty;//公告图片
    public string notice_type = string.Empty;//公告按键类型
    public string notice_url = string.Empty;//公告按钮链接
    public string notice_xpos = string.Empty;//公告X按钮位置

    public string defaultBgAssetName = string.Empty;//默认背景

    public string bg_version = string.Empty; //默认背景版本
    public string bg_imgurl = string.Empty; //默认背景图标


    public string appcatejsonversion = "v0";//appcatejsonVersion

    public float limitscore;

    /// <summary>
    /// Null, not an empty array, signals no addresses; the caller tests only for null.
    /// </summary>
    public string[] getfaceip()
    {
        if (faceip != null && faceip.Length > 0)
        {
            return faceip;
        }

        return null;
    }

    public string[] getwebip()
    {
        if (webip != null && webip.Length > 0)
        {
            return webip;
        }

        return null;
    }
}
