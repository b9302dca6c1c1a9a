/*
 * Drives one tile in the basket list. toInit stores the goods data, switches between card and list
 * style, starts the icon download once, and flags whether the item pairs with a garment now being
 * fitted. In card style, Update rescales the tile each frame by its horizontal distance from the
 * scroll panel's centre, so tiles near the middle look larger. Deleting the tile releases its
 * download and asks the basket manager to remove the item and redraw. It then removes a fitted
 * garment whose full name matches this item: kuCloth when up is 1, otherwise upCloth.
 */
using UnityEngine;
using System;

public class basketskuItemSelf : MonoBehaviour
{
    public GameObject fitsign;
    public GameObject skuBtn;
    public UITexture mainTex;

    public UIScrollView mScrollView;
    public goodsItemData _goodsItemData;
    private Transform _transform;
    public Vector3 panelCenter; //屏幕的中心中心点
    public Vector3 cp;
    public Vector3 cc;
    public Vector3 InverseTransPoint;
    public Vector3 _pos;

    public int colorSelectIndex = 0;         //选中色的索引

    private float g_Scael;
    public bool IsFitSignFlg;

    public BasketSKUMgr.SKUShowStyle skustyle;

    public Texture2D iconTex;
    public bool IsActive ;
    

    public UnityDownLoad unityDownLoadTex = new UnityDownLoad();

    /// <summary>
    /// Horizontal distance, in the panel's local units, at which the card scale falls to 0.9;
    /// nearer tiles scale toward 1.
    /// </summary>
    private float DisW = 500f;
    // Use this for initialization
    void Start()
    {
        _transform = transform;

        // g_Scael changes only when G_Scale exceeds 1; for example, a G_Scale of 1.6 gives 0.3,
        // and otherwise it keeps its default of 0.
        if(FindObjMgr.getConstantMgr().G_Scale>1f)
        {
            g_Scael = (FindObjMgr.getConstantMgr().G_Scale - 1f) / 2f;
        }
    }

    void Update_()
    {

    }

    void Update()
    {
        // Only card style animates, so list-style tiles keep whatever scale they last had.
        if (skustyle == BasketSKUMgr.SKUShowStyle.CARD)
        {
            updateDragEffect();
        }
 
    }

    public void updateDragEffect()
    {
        // Any exception is logged with the tile's name rather than thrown, and it is logged again
        // every frame while the cause persists.
        try
        {
            Vector3[] corners = mScrollView.panel.worldCorners;
            // In NGUI, worldCorners[0] is the bottom-left and [2] the top-right corner, so their
            // midpoint is the panel centre in world space.
            panelCenter = (corners[2] + corners[0]) * 0.5f;

            Transform ctrans = mScrollView.panel.cachedTransform;

            cp = ctrans.InverseTransformPoint(this.transform.position);
            cc = ctrans.InverseTransformPoint(panelCenter);
            // Both points are converted into the panel's local space, so the offset is in panel
            // units and does not depend on world scaling.
            InverseTransPoint = (cp - cc);

            float distX = Mathf.Abs(InverseTransPoint.x);

            // Worked values: distX 0 gives 1.0, 250 gives 0.95 and 500 gives 0.9. Nothing clamps
            // the result, so 1000 gives 0.8.
            float scalef = 0.9f + ((DisW - distX) / DisW) * 0.1f;
            this.transform.localScale = new Vector3(scalef, scalef, scalef);
        }
        catch (Exception e)
        {
            Debug.LogError("e.Message:" + this.gameObject.name);

            Debug.LogError("e.Message:" + e.Message);
        }
    }

    void setUIdepth(int value)
    {
    }
    public void toInit(goodsItemData _tempgoodsItemData, BasketSKUMgr.SKUShowStyle _style)
    {
        _goodsItemData = _tempgoodsItemData;
        // Each tile's GameObject name becomes its item number.
        this.gameObject.name = _goodsItemData.itemno;

        setShowStyle(_style);

        // loadctr starts the download only when IsActive is false, so calling toInit again on a
        // live tile does not reload the icon.
        loadctr();

        // This must run after _goodsItemData is assigned above, because IsFitSign reads up and
        // getFullName from it.
        IsFitSignFlg = IsFitSign();
        fitsign.SetActive(IsFitSignFlg);
    }


    bool IsFitSign()
    {
        // Either slot may be null when nothing is worn there, and then that branch returns false.
        GameObject UpCloth = FindObjMgr.getConstantMgr()._fittingMgr.upCloth;
        GameObject KuCloth = FindObjMgr.getConstantMgr()._fittingMgr.kuCloth;

        if (_goodsItemData.up == 1)
        {
            
            if(KuCloth!=null)
            {
                goodsItemData itemdata = KuCloth.GetComponent<fitclothItemSelf>()._fitInfo._goodsItemData;
                // A match is decided by equality of getFullName, not by object identity.
                if (itemdata.getFullName() == _goodsItemData.getFullName())
                {
                    return true;
                }
                
            }
        }else
        {
            if (UpCloth != null)
            {
                goodsItemData itemdata = UpCloth.GetComponent<fitclothItemSelf>()._fitInfo._goodsItemData;
                if (itemdata.getFullName() == _goodsItemData.getFullName())
                {
                    return true;
                }
                    
            }
        }

        return false;
    }

    public void setShowStyle(BasketSKUMgr.SKUShowStyle _style)
    {
        skustyle = _style;
        if (skustyle == BasketSKUMgr.SKUShowStyle.CARD)
        {
            skuBtn.SetActive(false);
        }else
        {
            skuBtn.SetActive(true);
        }
    }

    void toDestory()
    {
        IsActive = false;
        if (unityDownLoadTex != null)
        {
            unityDownLoadTex.toDestroy(false, true);
        }
    }

    public void setToggle(bool active)
    {
        
    }

    public void toggleBtn_OnClick()
    {

    }

    public void deleteBtn_click()
    {

        // toDestory clears IsActive before the basket manager removes the item, so a later loadctr
        // on this object would download again.
        toDestory();
        FindObjMgr.getConstantMgr()._basketSKUMgr.removeBasket(_goodsItemData);

        FindObjMgr.getConstantMgr()._basketSKUMgr.toShow(null, true, 1);

        GameObject UpCloth = FindObjMgr.getConstantMgr()._fittingMgr.upCloth;
        GameObject KuCloth = FindObjMgr.getConstantMgr()._fittingMgr.kuCloth;

        // This uses the same pairing rule as IsFitSign, but the matching garment is destroyed
        // instead of flagged.
        if (_goodsItemData.up == 1)
        {
            if (KuCloth != null)
            {
                goodsItemData itemdata = KuCloth.GetComponent<fitclothItemSelf>()._fitInfo._goodsItemData;
                if (itemdata.getFullName() == _goodsItemData.getFullName())
                {
                    FindObjMgr.getConstantMgr()._fittingMgr.DestroyKuCloth();
                }

            }
            
        }else
        {
            if (UpCloth != null)
            {
                goodsItemData itemdata = UpCloth.GetComponent<fitclothItemSelf>()._fitInfo._goodsItemData;
                if (itemdata.getFullName() == _goodsItemData.getFullName())
                {
                    FindObjMgr.getConstantMgr()._fittingMgr.DestroyUpCloth(true);
                }
            }
        }
    }

    public void skuBtn_click()
    {
        
        FindObjMgr.getConstantMgr()._basketSKUMgr.toCardLogic(this.gameObject);
    }
    public void setMainIcon(Texture _tex = null)
    {
        if(_tex==null)
        {
            Debug.LogError("_goodsItemData.itemno:" + _goodsItemData.itemno);
        }
        // With a null argument the cached iconTex is used if one exists; if neither exists the
        // texture is set to null, and the error above is logged on every such call.
        if (_tex == null&& iconTex != null)
        {
            mainTex.mainTexture = iconTex;
        }
        else
        {
            mainTex.mainTexture = _tex;
        }
    }

    public void loadctr()
    {
        if(IsActive)
        {

        }else
        {
            IsActive = true;
            downLoadgodsmainIcon_sku();
        }

    }

    void downLoadgodsmainIcon_sku()
    {
        MonoBehaviour _mb = FindObjMgr.getConstantMgr();
        // The cache path carries the asset version while the URL does not, so a new version is
        // stored under a new local file name.
        string localPath = ConstantMgr.getLocalTempFoldPath() + "clothes/" + _goodsItemData.getAssetVersion() + _goodsItemData.itemno + "_icons_" + _goodsItemData.mainIcon;
        string url = ConstantMgr.url_data + "clothes/" + _goodsItemData.itemno + "/icons/" + _goodsItemData.mainIcon;

        unityDownLoadTex.toStartLoadTex(_mb, localPath, url, (UnityDownLoad.LoadStateType result, Texture2D loadTex) =>
        {
            // On any result other than LoadSuccess nothing changes, and the tile keeps its current
            // texture.
            if (result == UnityDownLoad.LoadStateType.LoadSuccess)
            {
                this.iconTex = loadTex;
                this.mainTex.mainTexture = iconTex;
            }
            else
            {

            }
        }, true);
    }
}
