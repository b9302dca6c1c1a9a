/*
 * Color swatch button in a row of sibling swatches. Clicking an unselected swatch marks every
 * sibling whose colorvalue matches as selected and all others as not. For the matching swatch it
 * publishes the color to Global.G_ColorSelect and SKUController.curSelectColorIndex and refreshes
 * the basket button and icon sprite. When IsMatchSKU is set, it also writes the color to the cloth
 * and refreshes the basket view if the match panel's check mark is shown.
 */
using UnityEngine;

public class SKUColorBtn : MonoBehaviour {
    public int index;
    public string colorvalue;
    public bool IsBeSelect;
    public GameObject clothButton;
    public GameObject basktButton;

    public UISprite iconSprite;
    public UIAtlas At;

    public bool IsMatchSKU = false;

    public string ClothNme = string.Empty;

    public bool IsTryWindow = true;
    // Use this for initialization
    void Start()
    {

    }

    void OnClick(){
        if (!IsBeSelect)
        {
            UpdateSelect(colorvalue);
        }

    }

    public void UpdateSelect(string selectvalue)
    {
        // Every sibling under the parent must carry an SKUColorBtn and an Outline child. The
        // cloth, basket, icon and atlas used below are this button's fields, not the sibling's.
        foreach (Transform t in transform.parent)
        {
            if (t.GetComponent<SKUColorBtn>().colorvalue != selectvalue)
            {
                t.GetComponent<SKUColorBtn>().IsBeSelect = false;
                t.Find("Outline").GetComponent<UISprite>().spriteName = "colorBG";
            }
            else
            {   
                Global.G_ColorSelect = selectvalue;
                t.GetComponent<SKUColorBtn>().IsBeSelect = true;
                t.Find("Outline").GetComponent<UISprite>().spriteName = "colorokBG";

                int _index =  Global.getClothfromClothItemArr(clothButton.GetComponent<cloth_attribute>().realclothName).GetComponent<cloth_attribute>().getColorID(selectvalue);

                SKUController.curSelectColorIndex = _index;
                #region 若是衣服 则去更新已选中的颜色背景贴图
                if (basktButton != null)
                {
                    basktButton.GetComponent<ClothItemClick>().UpdateUISprite(selectvalue);
    
                }

               
                if (iconSprite != null && At != null)
                {
                    var spriteNames = At.GetListOfSprites();

                    // The color index from getColorID is used directly as a position in the atlas
                    // sprite list, so it must lie within that list.
                    iconSprite.spriteName = spriteNames[_index];
                }

                #endregion


                //更新已经拉入面板，若已拉入，还需要修正添加到购物车的衣服
                #region 若是衣服 则去更新已拉入的机构信息
                if (IsMatchSKU)
                {
                    clothButton.GetComponent<cloth_attribute>().setColorValue(selectvalue);
                    //判断是否已经是属于购物车里面的商品，是的话需要拖入购物车进行修改
                    if (FindObjMgr.getConstant().MatchShowPanel.GetComponent<MatchShowManager>().MatchSKU.GetComponent<MatchSKU>().DuiHaoObj.activeSelf)
                    {
                        //点击颜色的时候，若是已经拖入，更新购物车
                        CreateBasketItem.IsUpdateBasket = true;
                        FindObjMgr.getConstant().CreateBasketViewObj.GetComponent<ClothBasketShow>().UpdateBasketView();
                    }
                }
                #endregion
            }
        }
    }
}
