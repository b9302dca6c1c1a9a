/*
 * Toggles one garment in the per-sex clothing basket and keeps the check marks in step. Init reads
 * the garment's AtlasIndex and shows DuiHaoObj when Global already has that id in the basket.
 * OnClick removes or adds a BasketClass entry in Global.G_ClothBasketListArr and copies the mark
 * onto the garment's asset item when one exists. It then refreshes the basket view and item list
 * and raises CreateBasketItem.IsUpdateBasket.
 */
using UnityEngine;

public class matchAddClothClick : MonoBehaviour
{

    public  GameObject ClothItem;//选择的服装对象
    public GameObject DuiHaoObj;//对号

    // Use this for initialization
    void Start()
    {

    }
    public void Init(GameObject clothitem)
    {
        ClothItem = clothitem;
        int index = ClothItem.transform.GetComponent<cloth_attribute>().AtlasIndex;
        if (Global.JudgeRepeatBasket(index))
        {
            DuiHaoObj.SetActive(true);
        }
        else
        {
            DuiHaoObj.SetActive(false);
        }
    }
    void OnClick()
    {
       
        if (ClothItem == null)
        {
            Debug.LogError("matchAddClothClick>>>ClothItem == null");
            return;
        }

        Global.G_curClothId = ClothItem.transform.GetComponent<cloth_attribute>().AtlasIndex;
        // DuiHaoObj's active state stands for basket membership. Removal uses the id just stored
        // in Global.G_curClothId, and the parent sprite's colour is reset to opaque white.
        if (DuiHaoObj.activeSelf)
        {
            Global.BasketListArrRemove(Global.G_curClothId);
            DuiHaoObj.SetActive(false);
            DuiHaoObj.transform.parent.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 1f);
            FindObjMgr.getConstant().CreateBasketViewObj.GetComponent<ClothBasketShow>().UpdateBasketView();
            CreateBasketItem.IsUpdateBasket = true;
        }
        else
        {
            // Adds are refused without feedback when this sex's basket already holds 15 entries or
            // the garment's selfSizeId is negative.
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
                BasketClass tempbaketclass = new BasketClass();
                tempbaketclass.ClothId = ClothItem.transform.GetComponent<cloth_attribute>().AtlasIndex;
                // The entry's DuiHaoObj stays null when the garment has no current asset item.
                if (ClothItem.GetComponent<ClothItemManager>().curAssetClothItem!=null)
                tempbaketclass.DuiHaoObj = ClothItem.GetComponent<ClothItemManager>().curAssetClothItem.GetComponent<ClothItemClick>().DuiHaoObj;
                tempbaketclass.selfClothItem = ClothItem;
                Global.G_ClothBasketListArr[GlobalData.SEX].Add(tempbaketclass);
                DuiHaoObj.SetActive(true);

                if (ClothItem.GetComponent<ClothItemManager>().curAssetClothItem != null)
                {
                    ClothItem.GetComponent<ClothItemManager>().curAssetClothItem.GetComponent<ClothItemClick>().DuiHaoObj.SetActive(true);
                }

                FindObjMgr.getConstant().CreateBasketItemObj.GetComponent<CreateBasketItem>().addBasketItem();

                FindObjMgr.getConstant().CreateBasketViewObj.GetComponent<ClothBasketShow>().addBasketview(DuiHaoObj);
                FindObjMgr.getConstant().CreateBasketViewObj.GetComponent<ClothBasketShow>().UpdateBasketView();
                CreateBasketItem.IsUpdateBasket = true;
            }
        }
    }
}
