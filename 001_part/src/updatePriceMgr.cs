/*
 * Syncs stored prices for a list of clothing items, one item at a time. On start it requests the
 * "male" clothes list, page 1. When the response code is 1, it stores the list and sets the state
 * to normal. Each frame, mainUpdate takes the head item, removes it and waits in the doing state.
 * Meanwhile mainLogic looks up the item's product price and posts it back through updateprice.
 * That post's callback returns the state to normal, so the next item starts only after the
 * previous one finishes.
 */
using System.Collections.Generic;
using UnityEngine;


public class updatePriceMgr : MonoBehaviour
{
    public List<goodsItemData> clothesDataList;

    public const int normalState = 0;
    public const int doingState = 1;
    public const int finishState = 2;
    public const int errorState = 3;
    public singleGoodsInfo _singleGoodsInfo;
    private string sexstr = "male";
    /// <summary>
    /// -1 matches no case in mainUpdate, so Update does nothing until the clothes list has loaded.
    /// </summary>
    public int curState = -1;

    private void Start()
    {
        getinfo(sexstr);
    }

    // Update is called once per frame
    void Update()
    {
        mainUpdate();

    }


    private void getinfo(string sexstr)
    {
        NordedexApi.getInstance(this).clothesDataforserver(sexstr, 1, string.Empty, (result) =>
        {
            Debug.Log("clothesDataforserver>>>clothesData:" + result);
            DeClothesData mydata = JsonUtility.FromJson<DeClothesData>(result);
            if (mydata.code == 1)
            {
                clothesDataList = mydata.data;
                Debug.LogError("clothesDataList.Count:" + clothesDataList.Count);
                // If the code is not 1, curState stays -1 and no item is ever processed.
                setState(normalState);
            }
        });
    }




    public void setState(int newstate)
    {
        curState = newstate;
    }

    public void mainUpdate()
    {
        switch (curState)
        {
            case normalState:
                if (clothesDataList.Count > 0)
                {//get a print,set a state
                    // The item is removed right after mainLogic starts its request. The callbacks
                    // keep their own reference, so removal does not affect them.
                    mainLogic(clothesDataList[0]);
                    clothesDataList.RemoveAt(0);
                    // No case acts in doingState, so the loop pauses here until an updateprice
                    // callback sets normalState again.
                    setState(doingState);
                }
                else
                {
                    setState(finishState);

                }
                break;
            case doingState:

                break;

            case finishState:

                break;
            case errorState:

                break;
        }
    }


    private void mainLogic(goodsItemData _goodsItemData)
    {


        string info = UserInfo.getJson_GoodsInfo(_goodsItemData.itemno);
        NordedexApi.getInstance(this).getPdByProductCodeSix(_goodsItemData.itemno, (result) =>
        {
            Debug.Log("getPdByProductCodeSix>>>result:" + result);
            _singleGoodsInfo = JsonUtility.FromJson<singleGoodsInfo>(result);
            string code = _singleGoodsInfo.code;
            if (code == "1")
            {
                // Only the first data entry's price is used; the float is sent as its string form.
                string resultstr = _singleGoodsInfo.data[0].price.ToString();
                NordedexApi.getInstance(this).updateprice(sexstr, _goodsItemData.itemno, resultstr, (result2) =>
                {
                    Debug.Log("updateprice>>>itemno:" + _goodsItemData.itemno + " result2:" + result2);
                    setState(normalState);
                });
            }
            else
            {
                // Any code other than "1" posts a price of "0" for the item, and the loop still
                // advances.
                NordedexApi.getInstance(this).updateprice(sexstr, _goodsItemData.itemno, "0", (result2) =>
                {
                    Debug.LogError("updateprice>>>itemno:" + _goodsItemData.itemno + " result2:" + result2);
                    setState(normalState);
                });
            }
        });

    }

}

/// <summary>
/// JsonUtility fills fields by name, so these field names must match the response's JSON keys.
/// </summary>
[System.Serializable]
public class singleGoodsInfo
{
    public string code = string.Empty;
    public string msg = string.Empty;
    public List<singleGoodsInfo2> data = new List<singleGoodsInfo2>();
}



[System.Serializable]
public class singleGoodsInfo2
{
    public float price;
}
