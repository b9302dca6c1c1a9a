/*
 * Lists shoes in a two-row grid and puts the chosen pair on the model. ShoesDatas caches one list
 * per sex index, and requests send 0 as "female" and any other value as "male". toShow builds the
 * grid from the cache or fetches through getShoesInfo. With isonlydata set, a fetch shows no
 * loading panel and, instead of building the grid, applies the saved shoes to the model through
 * setInitShoes. The selected assetname is stored in PlayerPrefs under "shoes_" plus the sex
 * string.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class UIShoesMgr : MonoBehaviour {
    public UIScrollView bgUIScrollView;

    public Transform Root;
    public GameObject uishoesprefab;
    public List<GameObject> uishoesItemList = new List<GameObject>();

    /// <summary>
    /// Indexed by sex, so only 0 and 1 are valid; any other value throws IndexOutOfRangeException.
    /// </summary>
    public List<shoesItemData>[] ShoesDatas = new List<shoesItemData>[2] { new List<shoesItemData>(), new List<shoesItemData>() };

    // Use this for initialization
    void Start () {
		
	}

    // Update is called once per frame
    void Update () {
		
	}

    public void toShow(int sex)
    {
        // An empty cache starts a fetch, and the grid is built when the reply arrives.
        if (ShoesDatas[sex].Count > 0)
        {
            bgUIScrollView.ResetPosition();
            generateShoesItem(sex,ShoesDatas[sex]);
            bgUIScrollView.ResetPosition();
        }
        else {
            getShoesInfo(sex,false);
        }
    }

    public void toClose()
    {
        // Item textures are released through clearShoes before Unity is asked to unload unused
        // assets.
        clearShoes();
        Resources.UnloadUnusedAssets();
    }

    public void clearShoes()
    {
        for (int i = 0; i < uishoesItemList.Count; i++)
        {
            // Items that were already destroyed compare equal to null under Unity's object
            // comparison and are skipped.
            if (uishoesItemList[i] != null)
            {
                uishoesItemList[i].GetComponent<uishoesItemSelf>().destroyTex();
            }
        }
        myTools.DestroyChildFromParent(Root);
        uishoesItemList.Clear();
        
    }

    public void getShoesInfo(int sex, bool isonlydata,bool isfirstpost = true)
    {
        // Any sex other than 0 is requested as "male", while ShoesDatas still uses the number.
        string sexstr = (sex == 0 ? "female" : "male");
        if (!isonlydata)
        {
            FindObjMgr.getConstantMgr()._loadMgr.toShow();
        }
        NordedexApi.getInstance(null).getShoesInfo(sexstr, (result) =>
        {
            if (!isonlydata)
            {
                FindObjMgr.getConstantMgr()._loadMgr.toClose();
            }
            if (result == "ERROR")
            {
                // One retry on "ERROR", keeping isonlydata; a second failure leaves the cache
                // empty.
                if (isfirstpost)
                {
                    getShoesInfo(sex, isonlydata, false);
                }
                return;
            }
            DeShoesInfo ldeShoesInfo = JsonUtility.FromJson<DeShoesInfo>(result);
            if (ldeShoesInfo.code == "1" && ldeShoesInfo.data.Count > 0)
            {
                //把本次从后台获取的鞋子数据，保存到全局变量
                ShoesDatas[sex] = ldeShoesInfo.data;
                // Data for a sex the user has since left is cached but neither applied nor shown.
                if (sex == GlobalData.SEX) //如果当前性别页面是刚请求数据的，则直接拿过来生成页面
                {
                    if (isonlydata) //如果本次请求只需要拿到数据，则初始化鞋子
                    {
                        setInitShoes(sexstr, ShoesDatas[sex]);
                    }
                    else {
                        generateShoesItem(sex,ShoesDatas[sex]);
                    }
                }
            }
        });
    }

    void setInitShoes(string sexstr,List<shoesItemData> _shoesItemDataList)
    {
        // Reads the saved shoes for the given sex string; nothing is applied when that value is
        // empty or not in the list.
        string _value = getData("shoes", sexstr);
        Debug.Log("setInitShoes>>>shoesvalue:" + _value);
        if (_value != string.Empty)
        {
            for (int i = 0; i < _shoesItemDataList.Count; i++)
            {
                if (_shoesItemDataList[i].assetname == _value)
                {
                    // Saves again under FittingMgr.sexStr, then applies the first matching pair.
                    saveData("shoes", FittingMgr.sexStr, _value);
                    BodyUIManager.getInstance().setShoes2021(_shoesItemDataList[i],false);
                    return;
                }
            }
         }
    }

    public void setShoesByName(int sex, string name)
    {
        // Linear search: the first item with that assetname is applied, and no match does nothing.
        for (int i = 0; i < ShoesDatas[sex].Count; i++)
        {
            if (ShoesDatas[sex][i].assetname == name)
            {
                setShoes(ShoesDatas[sex][i]);
                return;
            }
        }
    }

    void setShoes(shoesItemData _shoesItemData)
    {
        // Keyed by the item's own sex field, unlike the grid selection, which uses
        // FittingMgr.sexStr.
        saveData("shoes", _shoesItemData.sex, _shoesItemData.assetname);
        BodyUIManager.getInstance().setShoes2021(_shoesItemData,false);
    }

    public void generateShoesItem(int sex,List<shoesItemData> _shoesItemDataList)
    {
        Debug.Log("_shoesItemDataList.Count:" + _shoesItemDataList.Count);
        clearShoes();
        for (int i = 0; i < _shoesItemDataList.Count; i++)
        {
            int col = i / 2;
            int row = i % 2;
            GameObject uiobj = Instantiate(uishoesprefab) as GameObject;
            // Each object is named by its index in the list.
            uiobj.name = i.ToString();
            uiobj.transform.parent = Root;
            uiobj.transform.localScale = new Vector3(1f, 1f, 1f);
            uiobj.transform.localPosition = new Vector3(col * 170, -90 - row * 170, 0);
            uiobj.GetComponent<uishoesItemSelf>().toInit2021(_shoesItemDataList[i], i, this);

            uishoesItemList.Add(uiobj);
        }
        string _value = getData("shoes", FittingMgr.sexStr);
        // With nothing saved, the first item is selected and saved; callers build only non-empty
        // lists, so index 0 exists.
        if (_value == string.Empty)
        {
            _value = uishoesItemList[0].GetComponent<uishoesItemSelf>()._shoesItemData.assetname;
        }
        Debug.LogError("value:" + _value);
        setSelectshoes(_value);
    }

    public void setSelectshoes(string _assetname)
    {
        try
        {
            // Saved before highlighting, so the choice persists even if updating the grid throws;
            // any exception is only logged.
            saveData("shoes", FittingMgr.sexStr, _assetname);
            for (int i = 0; i < uishoesItemList.Count; i++)
            {
                if (uishoesItemList[i].GetComponent<uishoesItemSelf>()._shoesItemData.assetname == _assetname)
                {
                    uishoesItemList[i].GetComponent<uishoesItemSelf>().spriteOBJ.SetActive(true);
                }
                else
                {
                    uishoesItemList[i].GetComponent<uishoesItemSelf>().spriteOBJ.SetActive(false);
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("setSelectshoes>e.Message:" + e.Message);

        }
    }

    #region 保存数据相关
    public void saveData(string flg, string sex, string value)
    {
        // The key is flag, underscore and sex string, so "shoes" and "female" give "shoes_female";
        // getData returns an empty string when the key is absent.
        string key = flg + "_" + sex;
        PlayerPrefs.SetString(key, value);
    }

    public string getData(string flg,string sex)
    {
        string key = flg + "_" + sex;
        string shoesvalue = string.Empty;
        if (PlayerPrefs.HasKey(key))
        {
            shoesvalue = PlayerPrefs.GetString(key);
        }
        return shoesvalue;
    }
    #endregion
}
