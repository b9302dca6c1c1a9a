/*
 * Drives one color swatch in a row of sibling swatches. A click on an unselected swatch marks it,
 * resets the other outlines, and pushes the color to the global selection, the detail preview and
 * the cloth's attributes. When the item is already checked into the basket, the basket view is
 * rebuilt so it shows the new color.
 */
using UnityEngine;
//单品
public class DetailColorBtnManager : MonoBehaviour {
    public int index;
    public string colorValue=string.Empty;
    public bool IsBeSelect;
    public GameObject clothButton;//点击的父物体
    public GameObject DetailItem = null;          // 控制当前颜色按钮列表不能有DetailItem 赋值
    public bool IsMatchSKU = false;           // 是否是发送试衣
    // Use this for initialization
    void Start () {
	
	}
    /// <summary>
    /// A click on the swatch that is already selected does nothing; otherwise the cloth's asset
    /// view, if there is one, is told that a color button was used.
    /// </summary>
    void OnClick()
    {
        if (!IsBeSelect)
        {
            if (clothButton.GetComponent<ClothItemManager>().curAssetClothItem != null)
            {
                clothButton.GetComponent<ClothItemManager>().curAssetClothItem.GetComponent<ClothItemClick>().IsSelectColorBtn = true;
            }
            UpdateSelect(colorValue);
        }
    }
    public void UpdateSelect(string selectvalue)
    {
        // Every sibling must carry a DetailColorBtnManager. The swatch whose value matches gets
        // colorokBG and all others get colorBG, and the updates for the match use this swatch's
        // DetailItem and clothButton.
        foreach (Transform child in this.transform.parent)
        {
            if (child.GetComponent<DetailColorBtnManager>().colorValue != selectvalue)
            {
                child.GetComponent<DetailColorBtnManager>().IsBeSelect = false;
                child.Find("Outline").GetComponent<UISprite>().spriteName = "colorBG";
            }
            else
            {
                Global.G_ColorSelect = selectvalue;
                child.GetComponent<DetailColorBtnManager>().IsBeSelect = true;
                child.Find("Outline").GetComponent<UISprite>().spriteName = "colorokBG";
                DetailItem.GetComponent<DetailItemSelfManager>().UpdateUISprite(selectvalue);
                
                clothButton.GetComponent<cloth_attribute>().setColorValue(selectvalue);

                // A match SKU checks the MatchSKU checkmark instead of the tile's own; either way,
                // the basket refreshes only when that checkmark is shown.
                if (IsMatchSKU)
                {       
                    if (FindObjMgr.getConstant().MatchShowPanel.GetComponent<MatchShowManager>().MatchSKU.GetComponent<MatchSKU>().DuiHaoObj.activeSelf)
                    {
                        CreateBasketItem.IsUpdateBasket = true;
                        FindObjMgr.getConstant().CreateBasketViewObj.GetComponent<ClothBasketShow>().UpdateBasketView();
                    }
                }
                else
                {

                    if ((clothButton.GetComponent<ClothItemManager>().curAssetClothItem != null) &&
                        (clothButton.GetComponent<ClothItemManager>().curAssetClothItem.GetComponent<ClothItemClick>().DuiHaoObj.activeSelf))
                    {
                        CreateBasketItem.IsUpdateBasket = true;
                        FindObjMgr.getConstant().CreateBasketViewObj.GetComponent<ClothBasketShow>().UpdateBasketView();
                    }
                }
            }
        }
    }
}
