using UnityEngine;
using System;

/// <summary>
/// Pages the goods list: when a drag leaves the scroll bar at the end, the next page of the same
/// list (clothes by tag, or a keyword search) is fetched and added to the grid.
/// </summary>
public class refreshGoodsMgr : MonoBehaviour
{
    /// <summary>
    /// Grid position of the next item; GoodsMgr.generateClothItem reads and moves it.
    /// </summary>
    public int initIndex = 0;
    public int curPage = 1;
    public string curTagid = string.Empty;
    public string curKey = string.Empty;
    public bool IsSearchKey = false;
    public bool IsCanRefresh = false;
    public bool IsLoading = false;

    /// <summary>
    /// How near the end the bar must be for the next page: 0.95 of the way.
    /// </summary>
    float refreshValue = 0.95f;

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// Page 1 of the clothes with this tag ("" for all) is shown.
    /// </summary>
    public void startRefresh(string tagid = "")
    {
        initIndex = 0;
        curPage = 1;
        curTagid = tagid;
        curKey = string.Empty;
        IsSearchKey = false;
        IsCanRefresh = true;
        IsLoading = false;
    }

    /// <summary>
    /// Page 1 of the search for this keyword is shown.
    /// </summary>
    public void startRefresh_key(string key)
    {
        initIndex = 0;
        curPage = 1;
        curTagid = string.Empty;
        curKey = key;
        IsSearchKey = true;
        IsCanRefresh = true;
        IsLoading = false;
    }

    /// <summary>
    /// The list shown has no further pages.
    /// </summary>
    public void closeRefresh()
    {
        IsCanRefresh = false;
        IsLoading = false;
    }

    public void updateRefresh(UIScrollBar scrollBar)
    {
        if (!IsCanRefresh || IsLoading || scrollBar.value < refreshValue)
        {
            return;
        }
        getNextPage(true);
    }

    /// <summary>
    /// "ERROR" is tried once more. A page with no clothes ends the paging; a page for another sex
    /// or another list (the user moved on meanwhile) is dropped.
    /// </summary>
    void getNextPage(bool isfirstpost)
    {
        IsLoading = true;
        int page = curPage + 1;
        string sexstr = FittingMgr.sexStr;
        string tagid = curTagid;
        string key = curKey;
        Action<string> callback = (string result) =>
        {
            if (sexstr != FittingMgr.sexStr || tagid != curTagid || key != curKey || !IsLoading)
            {
                return;
            }
            IsLoading = false;
            if (result == "ERROR")
            {
                if (isfirstpost)
                {
                    getNextPage(false);
                }
                return;
            }
            try
            {
                DeClothesData tmpdata = JsonUtility.FromJson<DeClothesData>(result);
                if (tmpdata.code == 1 && tmpdata.data.Count > 0)
                {
                    curPage = page;
                    GoodsMgr _goodsMgr = FindObjMgr.getConstantMgr()._GoodsMgr;
                    _goodsMgr.clothesDataList.AddRange(tmpdata.data);
                    _goodsMgr.generateClothItem(tmpdata.data, true);
                }
                else
                {
                    closeRefresh();
                }
            }
            catch (Exception e)
            {
                Debug.LogError("refreshGoodsMgr>>>e.Message:" + e.Message);
            }
        };
        if (IsSearchKey)
        {
            NordedexApi.getInstance().Search(sexstr, page, key, callback);
        }
        else
        {
            NordedexApi.getInstance().clothesData(sexstr, page, tagid, callback);
        }
    }
}
