/*
 * Adds the detail card's cloth to the basket or removes it, keeping the card's check mark and the
 * list item's check mark in step.
 */
using UnityEngine;

public class DetailToggleClick : MonoBehaviour
{

    public  GameObject ClothItem;
    public GameObject DuiHaoObj;
    public GameObject DetailItem;

    void Start()
    {
        // The card's manager must have ClothItem set before Start runs; createDetailItem assigns
        // it right after instantiating the card.
        ClothItem = DetailItem.GetComponent<DetailItemSelfManager>().ClothItem;

    }

    void OnClick()
    {
        // Global.G_curClothId is set to the item's AtlasIndex on every click, before either
        // branch.
        Global.G_curClothId = ClothItem.transform.GetComponent<cloth_attribute>().AtlasIndex;

        // A visible check mark means the item is in the basket: it is removed by id, the mark is
        // hidden, the parent sprite is tinted back to white, and the basket view is refreshed.
        if (DuiHaoObj.activeSelf)
        {
            Global.BasketListArrRemove(Global.G_curClothId);
            DuiHaoObj.SetActive(false);
            this.DuiHaoObj.transform.parent.GetComponent<UISprite>().color = new Color(1, 1, 1,1);

            (FindObjMgr.getConstant().CreateBasketViewObj.GetComponent<ClothBasketShow>()).UpdateBasketView();
            CreateBasketItem.IsUpdateBasket = true;     //设置需要更新》付款按钮的状态
        }
        else
        {
            // Adding stops at 15 or more items for the current sex, and when no size is chosen
            // (selfSizeId below zero). An item already in the basket is left as it is.
            if (Global.G_ClothBasketListArr[GlobalData.SEX].Count >= 15)
            {
				return;
            }
			if (ClothItem.transform.GetComponent<cloth_attribute>().selfSizeId<0)
			{
				return;
			}

			if (!Global.JudgeRepeatBasket(Global.G_curClothId))
			{
				// The entry records the id, the list item's check mark and the owning cloth item.
				// Both check marks are then shown, and the basket item and view are added.
				BasketClass TempBClass = new BasketClass();
				TempBClass.ClothId   = ClothItem.transform.GetComponent<cloth_attribute>().AtlasIndex;
				TempBClass.DuiHaoObj = ClothItem.GetComponent<ClothItemManager>().curAssetClothItem.transform.GetComponent<ClothItemClick>().DuiHaoObj;

				TempBClass.selfClothItem = this.DetailItem.transform.GetComponent<DetailItemSelfManager>().ClothItem;    //记录了这个DetailItems的父按钮为ClothItem
				Global.G_ClothBasketListArr[GlobalData.SEX].Add(TempBClass);
				DuiHaoObj.SetActive(true);
				ClothItem.GetComponent<ClothItemManager>().curAssetClothItem.transform.GetComponent<ClothItemClick>().DuiHaoObj.SetActive(true);
				(FindObjMgr.getConstant().CreateBasketItemObj.GetComponent<CreateBasketItem>()).addBasketItem();
				(FindObjMgr.getConstant().CreateBasketViewObj.GetComponent<ClothBasketShow>()).addBasketview(DuiHaoObj);

				(FindObjMgr.getConstant().CreateBasketViewObj.GetComponent<ClothBasketShow>()).UpdateBasketView();
				CreateBasketItem.IsUpdateBasket = true;     //设置需要更新》付款按钮的状态
			}
			else
			{
			}
        }
    }
}
