/*
 * Drives one colour swatch in a row of swatches, owned either by the goods detail panel or by a
 * basket SKU item. Whichever of _goodsDetailSelf or _basketskuItemSelf is set decides where the
 * selected colorIndex is written and whose main icon changes. Each init method stores the index
 * and item data, then starts a one-time thumbnail download through loadctr. When that download
 * succeeds and this swatch's index equals the item's colorIndex, the swatch clicks itself, so the
 * preselected colour is highlighted and sent to the owner only once its texture exists.
 * UpdateSelect walks every sibling under the same parent, and toDestory clears IsActive and stops
 * the downloader.
 */
using UnityEngine;

/// <summary>
/// 颜色spirite子集脚本
/// </summary>
public class colorItemSelf : MonoBehaviour
{
    /// <summary>
    /// 当前颜色List的序列
    /// </summary>
    public int index;
    /// <summary>
    /// 展示详情界面的脚本对象
    /// </summary>
    public goodsDetailSelf _goodsDetailSelf;
    /// <summary>
    /// 试衣篮SKU的脚本对象
    /// </summary>
    public basketskuItemSelf _basketskuItemSelf;
    /// <summary>
    /// 当前item自身的贴图组件
    /// </summary>
    public UITexture selfUITex;
    /// <summary>
    /// 所属商品信息对象
    /// </summary>
    public goodsItemData _goodsItemData;
    /// <summary>
    /// 当前颜色的对象
    /// </summary>
    public colorItemData _colorItemData;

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

    #region 展示详情界面使用
    public void toInit_goodsdetail(int _index, colorItemData tempcolorItemData, goodsDetailSelf tempgoodsDetailSelf)
    {
        index = _index;
        _colorItemData = tempcolorItemData;
        _goodsDetailSelf = tempgoodsDetailSelf;
        // The item data comes from the owner, so the owner's _goodsItemData must be set before
        // this runs; goodsDetailSelf.toShow assigns it before generateColors.
        _goodsItemData = _goodsDetailSelf._goodsItemData;
        loadctr();
    }

    #endregion

    #region 试衣篮使用 
    /// <summary>
    /// 修改选中框实例化对象
    /// </summary>
    /// <param name="tempcolorItemData">所属商品的内部颜色属性信息对象</param>
    /// <param name="tempbasketskuItemSelf">传输过来的试衣篮的脚本对象</param>
    public void toInit_basketsku(int _index, colorItemData tempcolorItemData, basketskuItemSelf tempbasketskuItemSelf)
    {
        index = _index;
        _colorItemData = tempcolorItemData;
        _basketskuItemSelf = tempbasketskuItemSelf;
        // Same rule for the basket owner: its _goodsItemData must already be set.
        _goodsItemData = _basketskuItemSelf._goodsItemData;
        loadctr();
    }
    #endregion

    #region 缩略图延时加载及滚出屏幕后销毁
    /// <summary>
    /// 当前的colorItemSelf是否被激活过
    /// </summary>
    public bool IsActive = false;

    #region 缩略图动态加载


    /// <summary>
    /// 延时加载方法提供给外部的方法
    /// </summary>
    public void loadctr()
    {
        // Guarded by IsActive so repeated calls start only one download until toDestory resets the
        // flag.
        if (!IsActive)
        {
            IsActive = true;
            downLoadcolorIcon();
        }
    }

    #endregion

    #region 缩略图资源加载
    public UnityDownLoad unityDownLoadTex = new UnityDownLoad();
    /// <summary>
    /// 加载颜色/尺码的缩略图
    /// </summary>
    private void downLoadcolorIcon()
    {
        MonoBehaviour _this = FindObjMgr.getConstantMgr();
        if (unityDownLoadTex != null)
        {
            unityDownLoadTex.toReset();
        }
        // Same path scheme as a product icon, but built from this colour's own itemno and icon;
        // the asset version still comes from the owning item.
        string _tempIcon = ConstantMgr.getLocalTempFoldPath() + "clothes/"+ _goodsItemData.getAssetVersion() + _colorItemData.itemno + "_icons_" + _colorItemData.icon;
        string _net_iconUrl = ConstantMgr.url_data + "clothes/" + _colorItemData.itemno + "/icons/" + _colorItemData.icon;
        unityDownLoadTex.toStartLoadTex(_this, _tempIcon, _net_iconUrl,
         (UnityDownLoad.LoadStateType result, Texture2D loadTex) =>
         {
             switch (result)
             {
                 case UnityDownLoad.LoadStateType.LoadSuccess:
                     {
                         selfUITex.color = myTools.getColor255To1(new Color(255f, 255f, 255f, 255f));
                         selfUITex.mainTexture = loadTex;
                         //判断是颜色是否点击---主要解决无法判断是否点击颜色
                         if (_goodsDetailSelf != null)
                         {
                             if (_goodsDetailSelf._goodsItemData.colorIndex == index)
                             {
                                 // Selecting only after the texture arrives means Btn_OnClick
                                 // hands a loaded texture to setMainIcon rather than an empty one.
                                 Btn_OnClick();
                             }
                         }
                         else if (_basketskuItemSelf != null)
                         {
                             if (_basketskuItemSelf._goodsItemData.colorIndex == index)
                             {
                                 this.Btn_OnClick();
                             }
                         }
                     }
                     break;
                 // Failed, loading and overtime results neither show a texture nor auto-select the
                 // swatch.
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

    #region 销毁对象
    /// <summary>
    /// 销毁对象的方法
    /// </summary>
    public void toDestory()
    {
        // Clearing IsActive lets loadctr download again if this instance is initialised anew.
        IsActive = false;
        if (unityDownLoadTex != null)
        {
            unityDownLoadTex.toDestroy();
        }
    }
    #endregion

    #endregion

    #region 消息响应
    /// <summary>
    /// 更新选中框状态
    /// </summary>
    /// <param name="_index">选中SKU的序列</param>
    public void UpdateSelect(int _index)
    {
        // Every sibling under the parent must carry colorItemSelf and UISprite, otherwise
        // GetComponent returns null and the call throws.
        foreach (Transform item in transform.parent)
        {
            // With indices 0..n-1 from generateColors, exactly one sibling matches and gets the
            // selected sprite; the rest are reset.
            if (item.GetComponent<colorItemSelf>().index != _index)
            {
                item.GetComponent<UISprite>().spriteName = "sizeBG";
            }
            else
            {
                item.GetComponent<UISprite>().spriteName = "colorokBG";

                if (_goodsDetailSelf != null)
                {
                    // Writes this swatch's own index; when called from Btn_OnClick it equals
                    // _index.
                    _goodsDetailSelf._goodsItemData.colorIndex = index;
                }
                else if (_basketskuItemSelf != null)
                {
                    _basketskuItemSelf._goodsItemData.colorIndex = index;
                }
            }
        }
    }

    /// <summary>
    /// 商品规格的颜色按钮点击
    /// </summary>
    public void Btn_OnClick()
    {
        //首先更新选中颜色状态
        UpdateSelect(index);
        //然后改变商品详情中的信息
        if (selfUITex != null)
        {
            // Only the detail panel refreshes the price after a colour change; the basket owner
            // just swaps its icon.
            if (_goodsDetailSelf != null)
            {
                _goodsDetailSelf.setMainIcon(selfUITex.mainTexture);
                // updatePrice runs after colorIndex has been written by UpdateSelect, so it reads
                // the newly chosen colour.
                _goodsDetailSelf.updatePrice();
            }
            else if (_basketskuItemSelf != null)
            {
                _basketskuItemSelf.setMainIcon(selfUITex.mainTexture);
            }
        }
    }
    #endregion
}
