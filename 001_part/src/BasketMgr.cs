/*
 * Builds the basket list for the outfit being fitted. updateBasket clones the goods data of the
 * fitted top and bottom, adds each clone to basketDataList and silently to BasketSKUMgr, then
 * calls generatebasketItem. That method replaces the old rows with one row per entry and mirrors
 * the entries into buybasketDataList, which fitbuyBtn_OnClick hands to the buy manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class BasketMgr : MonoBehaviour
{
    public Transform basketRoot;
    public GameObject basketItempref;

    public List<goodsItemData> basketDataList = new List<goodsItemData>();

    public List<goodsItemData> buybasketDataList = new List<goodsItemData>();

    void Start()
    {

    }

    void Update()
    {

    }

    public void updateBasket(GameObject upCloth, GameObject kuCloth)
    {
        // Rebuilt on every call, so only the garments passed in this time are listed.
        basketDataList.Clear();
        if (upCloth != null)
        {
            goodsItemData updata = upCloth.GetComponent<fitclothItemSelf>()._fitInfo._goodsItemData.toClone(true);
            basketDataList.Add(updata);
            // With needtip false, BasketSKUMgr skips its 20-item cap and its toasts, and an itemno
            // already present is not added twice.
            FindObjMgr.getConstantMgr()._basketSKUMgr.addBasket(updata, false);
        }
        if (kuCloth != null)
        {
            goodsItemData kudata = kuCloth.GetComponent<fitclothItemSelf>()._fitInfo._goodsItemData.toClone(true);
            // A bottom whose stuffix is "_C" is left out of both lists.
            if (kudata.stuffix != "_C")
            {
                basketDataList.Add(kudata);
                FindObjMgr.getConstantMgr()._basketSKUMgr.addBasket(kudata, false);
            }
        }
        generatebasketItem(basketDataList);
    }

    void clearBasket()
    {
        myTools.DestroyChildFromParent(basketRoot);

    }

    public void generatebasketItem(List<goodsItemData> _basketDataList)
    {
        clearBasket();
        int i = 0;
        // Only the non-empty branch refills this list, so an empty input leaves nothing to buy and
        // fitbuyBtn_OnClick does nothing.
        buybasketDataList.Clear();
        if (_basketDataList.Count > 0)
        {
            for (int dataIndex = 0; dataIndex < _basketDataList.Count; dataIndex++)
            {
                GameObject basketItem = GameObject.Instantiate(basketItempref);
                basketItem.transform.parent = basketRoot;
                basketItem.transform.localScale = new Vector3(1, 1, 1);
                // Rows stack downward 180 apart: index 2 sits at y = -360.
                basketItem.transform.localPosition = new Vector3(0, -dataIndex * 180, 0);
                buybasketDataList.Add(_basketDataList[dataIndex]);
                basketItem.GetComponent<basketItemSelf>().toInit(_basketDataList[dataIndex], dataIndex);
            }
        }
        else
        {
            GameObject basketItem = GameObject.Instantiate(basketItempref);

            basketItem.transform.parent = basketRoot;
            basketItem.transform.localScale = new Vector3(1, 1, 1);
            basketItem.transform.localPosition = new Vector3(0, 0, 0);

            // With no entries, a single placeholder row is built instead.
            basketItem.GetComponent<basketItemSelf>().toInit_add(0);
        }
    }



    public void fitbuyBtn_OnClick()
    {
        if (buybasketDataList != null && buybasketDataList.Count > 0)
        {
            FindObjMgr.getConstantMgr()._buyMgr.toShow(buybasketDataList);
        }
    }
}
