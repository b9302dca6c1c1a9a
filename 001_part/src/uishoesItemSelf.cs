/*
 * Shows one shoes icon tile. toInit2021 binds it to UIShoesMgr and toInit2 to UIHeadMgr, and both
 * start the icon download through loadctr. toInit instead shows a head icon texture already held
 * in its data. A click selects the shoes in UIShoesMgr and applies them through BodyUIManager, and
 * destroyTex clears the icon so loadctr can fetch it again.
 */
using UnityEngine;

/// <summary>
/// shoes图片
/// </summary>
public class uishoesItemSelf : MonoBehaviour
{
    public UIHeadMgr _uIHeadMgr;
    public UIShoesMgr _UIShoesMgr;
    public int index;
    public UITexture headUITex;
    public GameObject spriteOBJ;
    public uiheadItemData _uiheadItemData;
    public shoesItemData _shoesItemData;

    public string headname = string.Empty;

    public UnityDownLoad unityDownLoadTex = new UnityDownLoad();

    public bool IsActive = false;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 重置显示位置
    /// </summary>
    /// <param name="i"></param>
    public void toInit2021(shoesItemData temp_shoesItemData, int i, UIShoesMgr temp_UIShoesMgr)
    {
        this.index = i;
        this._shoesItemData = temp_shoesItemData;
        _UIShoesMgr = temp_UIShoesMgr;
        this.loadctr();
    }

    /// <summary>
    /// 重置显示位置
    /// </summary>
    /// <param name="i"></param>
    public void toInit2(shoesItemData temp_shoesItemData, int i, UIHeadMgr temp_uIHeadMgr)
    {
        this.index = i;
        this._shoesItemData = temp_shoesItemData;
        _uIHeadMgr = temp_uIHeadMgr;

        this.loadctr();
    }

    public void toInit(uiheadItemData temp_uiheadItemData, int i, UIHeadMgr temp_uIHeadMgr)
    {
        this.index = i;
        this._uIHeadMgr = temp_uIHeadMgr;
        this._uiheadItemData = temp_uiheadItemData;

        this.headUITex.mainTexture = this._uiheadItemData.headicon;
        this.headname = this._uiheadItemData.headname;
    }

    //shoes点击事件
    public void ShoesBtn_Click()
    {
        // Needs _UIShoesMgr, which only toInit2021 assigns.
        this._UIShoesMgr.setSelectshoes(this._shoesItemData.assetname);
        BodyUIManager.getInstance().setShoes2021(this._shoesItemData, true);
    }

    public void destroyTex()
    {
        this.IsActive = false;
        headUITex.mainTexture = null;

        if (unityDownLoadTex != null)
        {
            unityDownLoadTex.toDestroy(false, true);
        }
    }

    public void loadctr()
    {
        // IsActive makes repeated loadctr calls start only one download until destroyTex clears
        // the flag.
        if (this.IsActive == false)
        {
            this.IsActive = true;
            this.downLoadshoesIcon();
        }
    }

    void downLoadshoesIcon()
    {
        MonoBehaviour _monoBehaviour = FindObjMgr.getConstantMgr();

        // For asset version "2" and asset name "s1", the cache file is
        // ".../shoes/shoesIcon/2_s1.png" and the URL ".../shoes/shoesIcon/s1.png".
        string localPath = ConstantMgr.getLocalTempFoldPath() + "shoes/shoesIcon/" + _shoesItemData.assetversion + "_" + _shoesItemData.assetname + ".png";
        string filepath = ConstantMgr.url_data + "shoes/shoesIcon/" + _shoesItemData.assetname + ".png";

        unityDownLoadTex.toStartLoadTex(_monoBehaviour, localPath, filepath, (result, loadTex) =>
        {
            if (result == UnityDownLoad.LoadStateType.LoadSuccess)
            {
		       // A failed download leaves the tile's texture unchanged.
		       this.headUITex.mainTexture = loadTex;
            }
        }, true);
    }
}
