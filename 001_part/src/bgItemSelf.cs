/*
 * Shows one background thumbnail that belongs to either a bgMgr or a SetBgMgr picker. toInit2
 * stores the data and the owning picker, then loadctr downloads the thumbnail once, guarded by
 * IsActive. setSelect shows or hides the DuiHao mark. destroyTex clears the texture, releases the
 * download and resets IsActive, so the next loadctr downloads again.
 */
using UnityEngine;

public class bgItemSelf : MonoBehaviour {

    public int index;
    public bgMgr curBgMgr;
    [HideInInspector]
    public SetBgMgr curSetBgMgr;
    public GameObject DuiHao;
    public bgData curBgData;
    bool isShowToggle;

    public bool IsActive = false;

    public UnityDownLoad unityDownLoadTex = new UnityDownLoad();

    // Use this for initialization
    void Start () {

    }
	
	// Update is called once per frame
	void Update () {
	
	}
    public void toInit2(bgData _bgData, bgMgr _bgMgr, SetBgMgr _setBgMgr = null)
    {
        curBgData = _bgData;
        curBgMgr = _bgMgr;
        curSetBgMgr = _setBgMgr;
        // The tile's index is copied from the data rather than from its position in the list.
        index = curBgData.index;

		loadctr();
    }

    public void setSelect(bool select)
    {
        isShowToggle = select;
        DuiHao.SetActive(select);
    }

    /// <summary>
    /// Tapping an already selected tile does nothing. Selection goes through the tile's picker (bgMgr
    /// or SetBgMgr) by assetname, so that picker decides which tiles show DuiHao.
    /// </summary>
    public void toggleBtn_click()
    {
        // bgMgr takes precedence: SetBgMgr is consulted only when no bgMgr was given.
        if (!DuiHao.activeSelf && curBgMgr != null)
        {
            curBgMgr.setSelect(curBgData.assetname);
        }
        else if (!DuiHao.activeSelf && curSetBgMgr != null)
        {
            curSetBgMgr.setSelect(curBgData.assetname);
        }
        else
        {
        }
    }
    public void loadctr()
    {
        if (IsActive)
        {

        }
        else
        {
            IsActive = true;
            downLoadbgTex();
        }

    }

    public void destroyTex()
    {
        IsActive = false;

        // The texture reference is cleared before the download is released, so the tile never
        // keeps showing a released texture.
        this.GetComponent<UITexture>().mainTexture = null;
        if (unityDownLoadTex != null)
        {
            unityDownLoadTex.toDestroy(false, true);
        }
    }
    void downLoadbgTex()
    {
        MonoBehaviour mb = FindObjMgr.getConstantMgr();
        string localPath = ConstantMgr.getLocalTempFoldPath() + "bg/bgIcon/" + curBgData.assetname + "_" + curBgData.assetversion + ".jpg";
        string url = ConstantMgr.url_data + "bg/bgIcon/" + curBgData.assetname + ".jpg";
        localPath = string.Empty;

        unityDownLoadTex.toStartLoadTex(mb, localPath, url, (UnityDownLoad.LoadStateType result, Texture2D loadTex) =>
        {
            if (result == UnityDownLoad.LoadStateType.LoadSuccess)
            {
                // Opaque white tint, so the loaded image appears in its own colours.
                this.GetComponent<UITexture>().color = new Color(1f, 1f, 1f, 1f);
                this.GetComponent<UITexture>().mainTexture = loadTex;
            }
            else
            {

            }
        }, true);
    }
}
