/*
 * Shows a notice image once and remembers it in PlayerPrefs. toShow stores the four values, then
 * skips an empty name or the last name already seen. Otherwise it calls loadImg, which fetches the
 * image through UnityDownLoad using a local cache path built from the notice name. Only on a
 * successful load does the callback size the texture, place the close button and activate the
 * panel. toClose hides the panel, detaches the texture and asks the downloader to release it.
 */
using System;
using UnityEngine;

public class NoticeMgr : MonoBehaviour
{
    public UITexture selfTexture;
    public GameObject closeBtn;
    public UnityDownLoad unityDownLoadTex;
    public string noticename = string.Empty;
    public string noticetype = string.Empty;
    public string noticeurl = string.Empty;
    public string noticeclosepos = string.Empty;

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// The fields are stored before the early returns, so the values from the latest call are kept
    /// even when nothing is shown.
    /// </summary>
    public void toShow(string _noticename, string _noticetype, string _noticeurl, string _noticeclosepos)
    {
        this.noticename = _noticename;
        this.noticetype = _noticetype;
        this.noticeurl = _noticeurl;
        this.noticeclosepos = _noticeclosepos;

        if (noticename == string.Empty)
            return;
        // Only one name is remembered, so any notice with a different name replaces it and is
        // shown.
        if (PlayerPrefs.HasKey("noticename"))
        {
            string localname = PlayerPrefs.GetString("noticename");
            if (localname == noticename)
            {
                return;
            }
        }
        loadImg(noticename, noticeurl);
    }

    public void toClose()
    {
        this.gameObject.SetActive(false);
        selfTexture.mainTexture = null;
        if (unityDownLoadTex != null)
        {
            unityDownLoadTex.toDestroy(false, true);
        }
    }

    public void closeBtn_OnClick()
    {
        toClose();
    }

    private void loadImg(string _noticename, string url)
    {

        MonoBehaviour mono = FindObjMgr.getConstantMgr();
        string localurl = "";
        string netWorkUrl = "";

        if (unityDownLoadTex == null)
        {
            unityDownLoadTex = new UnityDownLoad();
        }
        unityDownLoadTex.toReset();
        // The cached copy is named after the notice, so a new notice name never reuses an older
        // image.
        localurl = Application.persistentDataPath + "/" + _noticename + ".png";
        netWorkUrl = url;

        unityDownLoadTex.toStartLoadTex(mono, localurl, netWorkUrl, (UnityDownLoad.LoadStateType result, Texture2D loadTex) =>
        {
            // Any result other than LoadSuccess leaves the panel and the close button as they
            // were.
            if (result == UnityDownLoad.LoadStateType.LoadSuccess)
            {
                selfTexture.mainTexture = loadTex;
                selfTexture.width = loadTex.width;
                selfTexture.height = loadTex.height;
                selfTexture.gameObject.SetActive(true);
                try
                {
                    if (noticeclosepos != string.Empty)
                    {
                        // A non-numeric value throws here. The catch logs it and the button keeps
                        // its previous position, and the panel still opens.
                        int posy = int.Parse(noticeclosepos);
                        closeBtn.transform.localPosition = new Vector3(0, posy, 0);
                    }
                    else
                    {
                        // Without a configured position the button goes 50 units past half the
                        // texture height below the origin. For example, a height of 600 gives
                        // whiteH 300, posy 350, and y -350.
                        int whiteH = selfTexture.height / 2;
                        int posy = whiteH + 50;
                        closeBtn.transform.localPosition = new Vector3(0, -posy, 0);
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex.Message);
                }
                closeBtn.SetActive(true);
                this.gameObject.SetActive(true);
                // "loop" notices are never recorded, so they appear every time toShow runs.
                if (noticetype != "loop")
                {
                    PlayerPrefs.SetString("noticename", noticename);
                }
                else
                {
                    Debug.LogError("noticetype:" + noticetype);
                }
            }
        }, true);
    }
}
