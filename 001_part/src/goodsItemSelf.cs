/*
 * A goods list cell. toInit fills the name and price labels from a goodsItemData, and
 * refreshBasketMark then shows the check mark if the basket manager holds the item. The icon loads
 * lazily: refeshLoad starts one download while the cell sits in a vertical band, and
 * refreshDestroy frees the texture outside another band. IsActive blocks repeat downloads until
 * destroyTex clears it. Clicks open the detail view, toggle the basket entry (taking off a
 * matching worn garment), or open a purchase page and log a buy record.
 */
using System;
using UnityEngine;

public class goodsItemSelf : MonoBehaviour
{
    public UnityDownLoad unityDownLoadTex = new UnityDownLoad();
    public GoodsMgr _goodsMgr;
    public int index;
    public UILabel nameLabel;
    public UILabel priceLabel;
    public UITexture mainTex;
    public GameObject DuiHao;
    public GameObject buyBtn;
    public goodsItemData _goodsItemData;
    private Transform _transform;
    public bool IsLook;
    public Vector3 poss;
    public bool IsActive;

    private void Start()
    {

    }

    private void Update()
    {
    }
    public void toInit(goodsItemData _tempgoodsItemData, int i,int count, GoodsMgr _tempgoodsMgr)
    {
        this._transform = this.transform;
        this._goodsItemData = _tempgoodsItemData;
        // index takes count, not i.
        this.index = count;
		this._goodsMgr = _tempgoodsMgr;
        // A non-empty shortname wins over the full name.
        if (this._goodsItemData.shortname != string.Empty)
        {
            this.nameLabel.text = this._goodsItemData.shortname;
        }
        else
        {
            this.nameLabel.text = this._goodsItemData.name;
        }
        // A price shows only when sellStatus is exactly "onsale", using priceRange when set and
        // the single price otherwise. Any other status shows the sold-out text and swaps the buy
        // button sprite.
        if (this._goodsItemData.sellStatus == "onsale")
        {
            if (this._goodsItemData.priceRange != string.Empty)
            {
                this.priceLabel.text = "¥ " + this._goodsItemData.priceRange;
            }
            else
            {
                this.priceLabel.text = "¥ " + this._goodsItemData.price;
            }
        }
        else
        {
            this.priceLabel.text = "售罄";
			myTools.setBtnSprite(buyBtn, "buynew2");

        }
        // Runs last so a cell that is set up again matches the current basket.
        this.refreshBasketMark();
    }

    public void refreshBasketMark()
    {
        // -1 means the item is not in the basket, and any other index shows DuiHao.
        int basketIndex = FindObjMgr.getConstantMgr()._basketSKUMgr.getIndex(this._goodsItemData);
        if (basketIndex == -1)
        {
            this.DuiHao.SetActive(false);
        }
        else
        {
            this.DuiHao.SetActive(true);
        }
    }

    public void refeshLoad()
    {
        this.poss = base.transform.position;
        if (this._transform == null)
        {
            this._transform = base.transform;
        }
        // Both bounds are strict. For example, y = 0 loads, while y = 2 or y = -2.3 does not.
        if (this._transform.position.y > -2.3f)
        {
            if (this._transform.position.y < 2f)
            {
                this.loadctr();
            }
        }
    }

    /// <summary>
    /// Passing true frees the texture wherever the cell is. Otherwise it is freed only outside
    /// ±1.5. This reads _transform, so toInit, setTransform or refeshLoad must have set it first.
    /// </summary>
    public void refreshDestroy(bool isallfalse = false)
    {
        this.poss = base.transform.position;
        if (isallfalse)
        {
            this.destroyTex(true);
        }
        else
        {
            // At y = 1.8 the texture is freed here, even though refeshLoad would still load it, so
            // the order in which the two are called decides the result.
            if (this._transform.position.y > 1.5f | this._transform.position.y < -1.5f)
            {
                this.destroyTex(true);
            }
        }
    }

    private void updateview()
    {
        this.poss = base.transform.position;
        Vector3 viewportPos = FindObjMgr.getConstantMgr().UICamera.WorldToViewportPoint(base.transform.position);
        // IsLook is true only when both viewport coordinates lie within 0..1, edges included.
        if (viewportPos.x < 0f | viewportPos.x > 1f | viewportPos.y < 0f | viewportPos.y > 1f)
        {
            this.IsLook = false;
        }
        else
        {
            this.IsLook = true;
        }
    }

    public void setTransform()
    {
        this._transform = base.transform;
    }

    public void OnPress(bool isPressed)
    {
        // Static flag shared by every cell: true while any cell is pressed, and false on release.
        GoodsMgr.IsNeedUpdate = isPressed;
    }

    public void toShowDetail()
    {
        Debug.LogError("mainTex.mainTexture:" + this.mainTex.mainTexture);
        FindObjMgr.getConstantMgr()._goodsDetailSelf.toShow(this._goodsItemData, this.mainTex.mainTexture,false);
    }

    public void Btn_OnClick()
    {
        // Clicks are ignored while the app is paused. The only difference from toShowDetail is the
        // last argument, true here.
        if (ConstantMgr.IsAppPause == true)
        {
            return;
        }
        FindObjMgr.getConstantMgr()._goodsDetailSelf.toShow(this._goodsItemData, this.mainTex.mainTexture,true);
    }

    public void loadctr()
    {
        // A second call does nothing until destroyTex resets IsActive.
        if (this.IsActive == false)
        {
            this.IsActive = true;
            this.downLoadgoodsIcon();
        }
    }

    private void downLoadgoodsIcon()
    {
        MonoBehaviour constantMgr = FindObjMgr.getConstantMgr();
        // The cache path flattens the asset version, item number and icon name into one file name
        // under clothes/. The remote URL nests them as itemno/icons/mainIcon.
        string localImgPath = ConstantMgr.getLocalTempFoldPath() + "clothes/" + this._goodsItemData.getAssetVersion() + this._goodsItemData.itemno + "_icons_" + this._goodsItemData.mainIcon;
        string imgURL = ConstantMgr.url_data + "clothes/" + this._goodsItemData.itemno + "/icons/" + this._goodsItemData.mainIcon;
        this.unityDownLoadTex.toStartLoadTex(constantMgr, localImgPath, imgURL, delegate (UnityDownLoad.LoadStateType result, Texture2D loadTex)
        {
            // Only a successful load replaces the placeholder. On failure the grey white texture
            // stays.
            if (result == UnityDownLoad.LoadStateType.LoadSuccess)
            {
                this.mainTex.color = myTools.getColor255To1(new Color(255f, 255f, 255f, 255f));
                this.mainTex.mainTexture = loadTex;
            }
        }, true);
    }

    public void destroyTex(bool IsDestroyImmediate = true)
    {
        // Clearing IsActive lets the next loadctr download again.
        this.IsActive = false;
        if (this.unityDownLoadTex != null)
        {
            this.unityDownLoadTex.toDestroy(false,true);
        }
        // With false, the download is released but the widget keeps showing its current texture.
        if (IsDestroyImmediate)
        {
            this.mainTex.mainTexture = null;
            // The shared whiteTex, tinted light grey, acts as the empty placeholder.
            this.mainTex.mainTexture = FindObjMgr.getConstantMgr().whiteTex;
            this.mainTex.color = myTools.getColor255To1(new Color(230f, 230f, 230f, 255f));
        }
    }

    public void toggleBtn_OnClick()
    {
        // The visible check mark doubles as the basket-membership flag.
        if (this.DuiHao.activeSelf == true)
        {
            FindObjMgr.getConstantMgr()._basketSKUMgr.removeBasket(this._goodsItemData);
            GameObject upCloth = FindObjMgr.getConstantMgr()._fittingMgr.upCloth;
            GameObject kuCloth = FindObjMgr.getConstantMgr()._fittingMgr.kuCloth;
            // When up is 1 the item is compared with kuCloth, otherwise with upCloth. The worn
            // piece is removed only if its getFullName matches.
            if (this._goodsItemData.up == 1)
            {
                if (kuCloth != null)
                {
                    goodsItemData wornItemData = kuCloth.GetComponent<fitclothItemSelf>()._fitInfo._goodsItemData;
                    if (wornItemData.getFullName() == this._goodsItemData.getFullName())
                    {
                        FindObjMgr.getConstantMgr()._fittingMgr.DestroyKuCloth();
                    }
                }
            }
            else
            {
                if (upCloth != null)
                {
                    goodsItemData wornItemData = upCloth.GetComponent<fitclothItemSelf>()._fitInfo._goodsItemData;
                    if (wornItemData.getFullName() == this._goodsItemData.getFullName())
                    {
                        FindObjMgr.getConstantMgr()._fittingMgr.DestroyUpCloth(true);
                    }
                }
            }
        }
        else
        {
            FindObjMgr.getConstantMgr()._basketSKUMgr.addBasket(this._goodsItemData,true);
        }
    }
    public void buyBtn_OnClick()
    {
        // Items not on sale show a toast and never reach the purchase page.
        if (this._goodsItemData.sellStatus != "onsale")
        {
            FindObjMgr.getConstantMgr()._toastMgr.toShow("商品已售罄！", -300f, 2f, 640, 70, UIWidget.Pivot.Center);
            return;
        }
		// cid is the first space-separated token of the selected colour, for example "12 red"
		// gives "12". It is blanked when that token is not numeric.
		string cid = this._goodsItemData.clothesColorList[this._goodsItemData.colorIndex].color.Split(' ')[0];
		string sid = this._goodsItemData.clothesSizeList[this._goodsItemData.getSizeIndex()].sizedesc;
		if (myTools.isNumberic(cid) == false)
		{
			cid = string.Empty;
		}
		string itemid = myTools.getIDValue(this._goodsItemData.url);
		string mid = U3DClient.myID;
		// Only the first five characters of the user id are sent.
		if (U3DClient.myID.Length > 5)
		{
			mid = U3DClient.myID.Substring(0, 5);
		}
        // itemid is appended as a bare query segment, with no key of its own.
        string newurl = ConstantMgr.domain + "/app/pcbuy.html?goods_id=" + this._goodsItemData.itemno + "&" +  itemid + "&gd=" + mid + "&vn=" + ConstantMgr.curVersion + "&pos=cloth_buy&cid=" + cid + "&sid=" + sid + "&pla=" + ConstantMgr.G_Platform;
        Debug.LogError("newurl:"+newurl);
        Application.OpenURL(newurl);
        string nposStr = "cloth_buy";
        // The buy record reuses the same cid and sid sent in the URL, tagged with the position
        // string cloth_buy.
        string json = PhpElravexApi.getInstance().getJson_BuyRecord(this._goodsItemData.itemno, cid, sid, nposStr);
        PhpElravexApi.getInstance().BuyRecord(json);
	}
}
