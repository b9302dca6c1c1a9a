/*
 * Drives one detail image in the detail panel's two-column grid, loaded as a chain rather than all
 * at once. toInit starts a download only for index 0, and each image's download callback calls
 * loadctr on the next image linked by setnextdetailItemSelf. The link is followed for every state
 * the callback receives, so a failed or timed-out image does not stop the later ones. destroyTex
 * clears the texture, resets IsActive and stops the downloader.
 */
using UnityEngine;
/// <summary>
/// 商品详情界面下的详情图展示
/// </summary>
public class detailItemSelf : MonoBehaviour
{
    /// <summary>
    /// 当前详情图对应商品的序列
    /// </summary>
    public int index;
    /// <summary>
    /// 对应商品的信息对象
    /// </summary>
    public goodsItemData _goodsItemData;
    /// <summary>
    /// 下一张详情图，为了渐进加载
    /// </summary>
    public detailItemSelf nextdetailItemSelf;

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

    #region 初始化
    //	 <summary>
    //	 初始化商品详情中的细节图片
    //	 </summary>
    //	 <param name="_tempgoodsItemData">商品的信息对象</param>
    //	 <param name="_tempgoodsMgr">商品详情界面的脚本对象</param>
    public void toInit(goodsItemData _tempgoodsItemData, int i, GoodsMgr _tempgoodsMgr)
    {
        _goodsItemData = _tempgoodsItemData;
        index = i;
        // Later images wait until their predecessor's callback calls loadctr on them.
        if (index == 0)//只让第一张优先加载
        {
            loadctr();
        }
    }

    public void setnextdetailItemSelf(detailItemSelf _nextdetailItemSelf)
    {

        // generateDetaiitem sets this link on the previous image right after creating the next
        // one.
        nextdetailItemSelf = _nextdetailItemSelf;
    }
    #endregion

    #region 详情图动态加载
    /// <summary>
    /// 当前的detailItemSelf是否被激活过
    /// </summary>
    public bool IsActive = false;
    /// <summary>
    /// 延时加载图片的方法
    /// </summary>
    public void loadctr()
    {
        // IsActive keeps a second trigger from restarting a download already begun.
        if (!IsActive)
        {
            IsActive = true;
            downLoadDetailIcon();
        }
    }

    public UnityDownLoad unityDownLoadTex = new UnityDownLoad();
    /// <summary>
    /// 加载对应详情图的图片
    /// </summary>
    private void downLoadDetailIcon()
    {
        MonoBehaviour _this = FindObjMgr.getConstantMgr();
        // Unlike icons, no asset version is used: itemno "A1" and index 2 give local
        // "clothes/A1_detail_2.jpg" and remote "clothes/A1/details/detail_2.jpg".
        string _tempIcon = ConstantMgr.getLocalTempFoldPath() + "clothes/" + _goodsItemData.itemno + "_detail_" + index + ".jpg";
        string _net_iconUrl = ConstantMgr.url_data + "clothes/" + _goodsItemData.itemno + "/details/detail_" + index + ".jpg";

        unityDownLoadTex.toStartLoadTex(_this, _tempIcon, _net_iconUrl,
       (UnityDownLoad.LoadStateType result, Texture2D loadTex) =>
       {
           switch (result)
           {
               case UnityDownLoad.LoadStateType.LoadSuccess:
                   {
                       // Needs a UITexture on this same GameObject.
                       UITexture tempUITexture = this.GetComponent<UITexture>();
                       tempUITexture.mainTexture = loadTex;
                       tempUITexture.color = myTools.getColor255To1(new Color(255f, 255f, 255f, 255f));
                   }
                   break;
               case UnityDownLoad.LoadStateType.LoadFailed:
                   break;
               case UnityDownLoad.LoadStateType.Loading:
                   break;
               case UnityDownLoad.LoadStateType.Overtime:
                   break;

           }
           // The image at index 49 still triggers index 50, and index 50 stops, so the chain loads
           // at most 51 images (0–50).
           if (nextdetailItemSelf != null && index < 50)
           {
               nextdetailItemSelf.loadctr();
           }

       }
           , true);
    }
    #endregion

    #region 销毁对象
    public void destroyTex(bool IsDestroyImmediate = false)
    {
        // Resetting IsActive allows this image to be loaded again after being cleared.
        IsActive = false;
        UITexture tempTex = this.GetComponent<UITexture>();
        tempTex.mainTexture = null;
        if (unityDownLoadTex != null)
        {
            unityDownLoadTex.toDestroy();
        }
    }
    #endregion
}
