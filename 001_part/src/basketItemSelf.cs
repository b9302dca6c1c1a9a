using UnityEngine;

/// <summary>
/// One entry of the fitting screen's basket strip: a garment the model wears, with its icon, or
/// (toInit_add) the entry that opens the basket to add one.
/// </summary>
public class basketItemSelf : MonoBehaviour
{
    public UITexture mainTex;
    public UILabel nameLabel;
    public GameObject addSprite;

    public goodsItemData _goodsItemData;
    public int index;
    public bool IsAdd = false;

    public UnityDownLoad unityDownLoadTex = new UnityDownLoad();

    void Start()
    {

    }

    void Update()
    {

    }

    public void toInit(goodsItemData _tempgoodsItemData, int _index)
    {
        _goodsItemData = _tempgoodsItemData;
        index = _index;
        IsAdd = false;
        gameObject.name = _goodsItemData.itemno;
        addSprite.SetActive(false);
        mainTex.gameObject.SetActive(true);
        nameLabel.text = _goodsItemData.shortname != string.Empty ? _goodsItemData.shortname : _goodsItemData.name;
        downLoadgoodsIcon();
    }

    public void toInit_add(int _index)
    {
        _goodsItemData = null;
        index = _index;
        IsAdd = true;
        addSprite.SetActive(true);
        mainTex.gameObject.SetActive(false);
        nameLabel.text = string.Empty;
    }

    void downLoadgoodsIcon()
    {
        MonoBehaviour _mb = FindObjMgr.getConstantMgr();
        // Same cache file as the goods list's icon of this garment.
        string localPath = ConstantMgr.getLocalTempFoldPath() + "clothes/" + _goodsItemData.getAssetVersion() + _goodsItemData.itemno + "_icons_" + _goodsItemData.mainIcon;
        string url = ConstantMgr.url_data + "clothes/" + _goodsItemData.itemno + "/icons/" + _goodsItemData.mainIcon;
        unityDownLoadTex.toStartLoadTex(_mb, localPath, url, (UnityDownLoad.LoadStateType result, Texture2D loadTex) =>
        {
            if (result == UnityDownLoad.LoadStateType.LoadSuccess)
            {
                mainTex.mainTexture = loadTex;
            }
        }, true);
    }

    /// <summary>
    /// A worn garment opens the basket at its card; the add entry opens the basket, which points
    /// to the goods list when it is empty.
    /// </summary>
    public void Btn_OnClick()
    {
        FindObjMgr.getConstantMgr()._basketSKUMgr.toShow(IsAdd ? null : _goodsItemData, true);
    }

    void OnDestroy()
    {
        if (unityDownLoadTex != null)
        {
            unityDownLoadTex.toDestroy(false, true);
        }
    }
}
