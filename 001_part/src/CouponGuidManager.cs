/*
 * Shows a coupon guide image and decides what its confirm button does. init splits a coupon string
 * into an image URL and a link, then starts LoadTexture as a coroutine on the caller's
 * MonoBehaviour. LoadTexture prefers a cached copy under the temp folder's coupon subfolder and
 * falls back to the given URL. It shows this object on success and saves network downloads to the
 * cache. OK_Click always hides the object, then acts on LinkURL.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;

public class CouponGuidManager : MonoBehaviour
{
    public UITexture GuidTexture;
    public string[] couponInfo;
    public string LinkURL = "";
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The string is split on '_' and its second part on '|'. For example "x_p.png|close" gives
    /// ["p.png","close"], so "p.png" is loaded and LinkURL becomes "close". With fewer than two
    /// parts at either step nothing happens and LinkURL keeps its previous value.
    /// </summary>
    public void init(MonoBehaviour th,string couponstring)
    {
        couponInfo = couponstring.Split('_');
        if (couponInfo.Length > 1)
        {
            string[] infotemp = couponInfo[1].Split('|');
            if(infotemp.Length>1)
            {
                th.StartCoroutine(LoadTexture(infotemp[0]));
                LinkURL = infotemp[1];
            }
        }
    }

    public void setCouponGuidTexture(MonoBehaviour th, string textureurl)
    {
        th.StartCoroutine(LoadTexture(textureurl));
    }

    public  IEnumerator LoadTexture(string textureurl)
    {
        // The cache path uses only the file name, so two URLs ending in the same name share one
        // cached file.
        string localpath = Constant.getLocalTempFoldPath() + "coupon/" + Path.GetFileName(textureurl);
        string curPath = string.Empty;
        bool IsNetLoad = false;

        FileInfo filemanager = new FileInfo(localpath);
        if (filemanager.Exists == false)
        {
            curPath = textureurl;
            IsNetLoad = true;
        }
        else if (filemanager.Exists == true)
        {
            curPath = "file:///" + localpath;
        }

        string filepath = curPath;

        WWW uiasset = new WWW(filepath);
        yield return uiasset;
        if (uiasset.error == null)
        {
            try
            {
                GuidTexture.mainTexture = uiasset.texture;
                gameObject.SetActive(true);
                //下载
                if (uiasset.isDone && IsNetLoad)
                {
                    byte[] textureBytes = uiasset.bytes;
                    int lenght = textureBytes.Length;
                    myTools.CreateModelFile(localpath, textureBytes, true);
                }
            }
            catch
            {
                gameObject.SetActive(false);
            }

        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// "close" only hides the object. Any other value except empty or "null" is opened as a URL.
    /// Empty or "null" closes the help panel, calls setSetState and stores a non-empty
    /// Global.eventID in PlayerPrefs under "eventID".
    /// </summary>
    public void OK_Click()
    {
        if(LinkURL=="close")
        {
            gameObject.SetActive(false);
        }
        else if (LinkURL != "" && LinkURL!="null")
        {
            gameObject.SetActive(false);
            Application.OpenURL(LinkURL);
        }
        else
        {
            gameObject.SetActive(false);
            FindObjMgr.getConstant().HelpPanel.GetComponent<HelpPanelManager>().ClosehelpBtn_OnClick();
            FindObjMgr.getMain().setSetState();
            ////将eventid保存，换购后进入应用赠送优惠券
            if (Global.eventID != "")
            {
                PlayerPrefs.SetString("eventID", Global.eventID);
            }
        }
    }
}
