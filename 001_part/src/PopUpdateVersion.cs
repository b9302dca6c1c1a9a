/*
 * Shows an update prompt with four texts and a target url. Unless updatetype is "loop", it appears
 * at most once per calendar day: toShow returns early when the stored date equals today, and
 * toClose stores today's date. OK opens the given url, falls back to updateURL, or closes. Under a
 * parent named "tempUIRoot" the prompt destroys itself on close.
 */
using System;
using UnityEngine;

public class PopUpdateVersion : MonoBehaviour
{
    /// <summary>
    /// Fallback address opened by okBtn_click when url is empty. It is built once from
    /// ConstantMgr.domain when the class initializes.
    /// </summary>
    public static string updateURL = ConstantMgr.domain + "/u2/download?kid=11727_51912_1114912_1690790";
    public UILabel titleLabel;
    public UILabel contentLabel;
    public UILabel cancelLabel;
    public UILabel okLabel;
    public string url = string.Empty;
    public string updatetype = string.Empty;

    void Start()
    {

    }

    void Update()
    {

    }

    public void toShow(string title, string content, string canceldec, string okdec, string _url, string _updatetype)
    {
        this.url = _url;
        this.updatetype = _updatetype;
        if (updatetype != "loop")
        {
            //检查上一次的弹出时间，如果是“今天”，就不再弹出
            if (PlayerPrefs.HasKey("updatetiptime"))
            {
                string preTime = PlayerPrefs.GetString("updatetiptime");
                // Dates are compared as local yyyy-MM-dd strings, so the prompt can return right
                // after midnight.
                string curTime = System.DateTime.Now.ToString("yyyy-MM-dd");
                if (preTime == curTime)
                {
                    return;
                }
            }
        }
        titleLabel.text = title;
        contentLabel.text = content;
        cancelLabel.text = canceldec;
        okLabel.text = okdec;
        this.gameObject.SetActive(true);
    }

    public void toClose()
    {
        this.gameObject.SetActive(false);
        // The date is written only on close. Opening a link through OK does not close, so it does
        // not by itself suppress the prompt for the day.
        if (updatetype != "loop")
        {
            //记录这次时间
            PlayerPrefs.SetString("updatetiptime", System.DateTime.Now.ToString("yyyy-MM-dd"));
        }

        // Under "tempUIRoot" the instance is destroyed, so it cannot be shown again.
        if (transform.parent.name == "tempUIRoot")
        {
            Destroy(gameObject);
        }
    }

    public void okBtn_click()
    {
        // A url other than "none" opens as given. An empty url falls back to updateURL, and "none"
        // only closes the prompt.
        if (url != string.Empty && url != "none")
            Application.OpenURL(url);
        else
        {
            if (url != "none")
            {
                Application.OpenURL(updateURL);
            }
            else
            {
                toClose();
            }
        }
    }

    public void cancelBtn_click()
    {
        toClose();
    }
}
