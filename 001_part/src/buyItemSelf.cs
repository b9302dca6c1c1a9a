/*
 * Drives one product row with a buy button. toInit stores a goodsItemData and list index, fills
 * the name and price labels, and decides on-sale or sold-out from sellStatus before starting the
 * icon download. The icon is fetched at most once through loadctr, and only a successful load
 * changes the texture. buyBtn_click reads the selected colour and size from the same
 * goodsItemData, opens a purchase page with Application.OpenURL, then sends a buy record whose
 * position tag depends on the main manager's state.
 */
using UnityEngine;

public class buyItemSelf : MonoBehaviour
{
    /// <summary>
    /// 商品List的序列
    /// </summary>
    public int index;
    /// <summary>
    /// 商品的贴图
    /// </summary>
    public UITexture mainTex;
    /// <summary>
    /// 商品的名称
    /// </summary>
    public UILabel nameLabel;
    /// <summary>
    /// 商品的价格
    /// </summary>
    public UILabel priceLabel;
    /// <summary>
    /// 购买按钮的父物体
    /// </summary>
    public GameObject buyBtn;
    /// <summary>
    /// 商品的详细信息
    /// </summary>
    public goodsItemData _goodsItemData;
    /// <summary>
    /// 是否在售状态
    /// </summary>
    public bool isonsale;

    private string buyURL = string.Empty;
    #region Unity3D事件
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    #endregion

    #region 清衣柜与公开搭配
    public void toInit(goodsItemData tempgoodsItemData, int i)
    {
        _goodsItemData = tempgoodsItemData;
        index = i;
        nameLabel.text = _goodsItemData.getTitle(true);
        // Only the exact text "onsale" counts as on sale; any other status, null included, takes
        // the sold-out branch.
        if (_goodsItemData.sellStatus == "onsale") //在售
        {
            isonsale = true;
            priceLabel.text = "¥ " + _goodsItemData.price;
        }
        else //售罄
        {
            isonsale = false;
            priceLabel.text = "商品已售罄";
            myTools.setBtnSprite(buyBtn, "buynew2");
        }
        // loadctr runs after _goodsItemData is assigned, because the download path is built from
        // it; a second toInit on the same row does not download again because IsActive stays true.
        loadctr();
    }
    #endregion

    #region 缩略图延时加载及滚出屏幕后销毁
    public bool IsActive = false;

    #region 缩略图动态加载
    /// <summary>
    /// 延时加载缩略图的方法，给外界调用
    /// </summary>
    public void loadctr()
    {
        // This class only ever sets IsActive to true, so one instance starts the icon download at
        // most once.
        if (!IsActive)
        {
            IsActive = true;
            downLoadIcon();
        }
    }
    #endregion

    #region 海报图加载Logic

    public UnityDownLoad unityDownLoadTex = new UnityDownLoad();
    //下载图片
    private void downLoadIcon()
    {
        MonoBehaviour _this = FindObjMgr.getConstantMgr();
        if (unityDownLoadTex != null)
        {
            // Resets the downloader before each start, so it begins from a reset state.
            unityDownLoadTex.toReset();
        }

        // The cache name flattens the remote path: itemno "A1" and mainIcon "m.png" give a local
        // file ending in "clothes/" + asset version + "A1_icons_m.png" and a remote
        // "clothes/A1/icons/m.png".
        string _tempIcon = ConstantMgr.getLocalTempFoldPath() + "clothes/" +_goodsItemData.getAssetVersion()+ _goodsItemData.itemno + "_icons_" + _goodsItemData.mainIcon;
        string _net_iconUrl = ConstantMgr.url_data + "clothes/" + _goodsItemData.itemno + "/icons/" + _goodsItemData.mainIcon;
        unityDownLoadTex.toStartLoadTex(_this, _tempIcon, _net_iconUrl,
         (UnityDownLoad.LoadStateType result, Texture2D loadTex) =>
         {
             switch (result)
             {
                 case UnityDownLoad.LoadStateType.LoadSuccess:
                     {
                         mainTex.mainTexture = loadTex;
                         // On success the tint goes to full white, given as 0–255 channels to
                         // getColor255To1.
                         mainTex.color = myTools.getColor255To1(new Color(255f, 255f, 255f, 255f));
                     }
                     break;
                 // Failed, loading and overtime results leave the texture and tint as they were.
                 case UnityDownLoad.LoadStateType.LoadFailed:
                     break;
                 case UnityDownLoad.LoadStateType.Loading:
                     break;
                 case UnityDownLoad.LoadStateType.Overtime:

                     break;
             }

         }
             , true);
    }
    #endregion

    #endregion

    #region 清衣柜按钮点击
    public void toggleBtn_OnClick()
    {
    }

    public void buyBtn_click()
    {
        // A sold-out row only shows a toast and sends no buy record.
        if (!isonsale)
        {
            FindObjMgr.getConstantMgr()._toastMgr.toShow("商品已售罄！", -300, 2f);
            return;
        }
        // The colour id is the text before the first space of the selected colour entry, so "1c
        // 深蓝" gives "1c"; a colorIndex outside the list throws here.
        string colorStr = _goodsItemData.clothesColorList[_goodsItemData.colorIndex].color.Split(' ')[0];
        string sizeStr = _goodsItemData.clothesSizeList[_goodsItemData.getSizeIndex()].sizedesc;
        string ysuid = myTools.getIDValue(_goodsItemData.url);
        string goods_id = _goodsItemData.itemno;

        string gd = U3DClient.myID;
        // gd is the first five characters of myID, so "abcdefgh" gives "abcde"; IDs of five
        // characters or fewer pass whole.
        if (U3DClient.myID.Length > 5)
        {
            gd = U3DClient.myID.Substring(0, 5);
        }
        string _pos = "match_buy";
        // "fit_buy" in fitting state, otherwise "match_buy"; the same tag goes into the URL and
        // the buy record.
        if (FindObjMgr.getMainMgr().curMainState == mainMgr.FittingState)
        {
            _pos = "fit_buy";
        }
        // ysuid is placed between two '&' with no key of its own.
        string newurl = ConstantMgr.domain + "/app/pcbuy.html?goods_id=" + goods_id + "&" + ysuid + "&gd="+gd+"&vn="+ ConstantMgr.curVersion + "&pos=" + _pos + "&cid=" + colorStr + "&sid=" + sizeStr + "&pla=" + ConstantMgr.G_Platform;
        Application.OpenURL(newurl);

        // The record is sent after the browser is opened and carries empty colour and size, unlike
        // the detail panel's record.
        string tempJson_BuyRecord = PhpElravexApi.getInstance().getJson_BuyRecord(goods_id, "", "", _pos);
        PhpElravexApi.getInstance().BuyRecord(tempJson_BuyRecord);
    }
    #endregion
}
