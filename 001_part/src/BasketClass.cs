/*
 * Links one clothing item on the function UI to its basket preview object and basket list object.
 * clearData destroys those two objects and nulls their fields, so a second call skips them.
 */
using UnityEngine;

/// <summary>
/// 购物车工具类
/// </summary>
public class BasketClass
{
    public int ClothId; //功能UI上的衣物的标识id

    public GameObject DuiHaoObj;

    /// <summary>
    /// 功能UI上的衣物
    /// </summary>
    public GameObject selfClothItem = null;

    /// <summary>
    /// 购物车的小预览界面
    /// </summary>
    public GameObject selfBasketView = null;
    /// <summary>
    /// 购物车列表
    /// </summary>
    public GameObject selfBasketItem = null;

    /// <summary>
    /// 清理衣服数据
    /// </summary>
    public void clearData()
    {
        // Any exception raised while destroying is caught and dropped, so clearData never throws;
        // selfClothItem and DuiHaoObj are left as they are.
        try
        {
            if (this.selfBasketView != null)
            {
                GameObject.Destroy(this.selfBasketView.gameObject);
                this.selfBasketView = null;
            }
            if (this.selfBasketItem != null)
            {
                GameObject.Destroy(this.selfBasketItem.gameObject);
                this.selfBasketItem = null;
            }
        }
        catch
        { 
            
        }
    }
}
