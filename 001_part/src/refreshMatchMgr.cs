using UnityEngine;
using System;

/// <summary>
/// Pages the outfit list: when the tile or card scroll bar reaches the end, the next page of
/// outfits is fetched and added after the ones shown.
/// </summary>
public class refreshMatchMgr : MonoBehaviour
{
    /// <summary>
    /// Index of the next outfit card; MatchMgr.generateMatchItem reads and moves it.
    /// </summary>
    public int initIndex = 0;
    public int curPage = 1;
    public int pagesize = 20;
    public bool IsCanRefresh = false;
    public bool IsLoading = false;

    float refreshValue = 0.95f;

    void Start()
    {

    }

    void Update()
    {

    }

    public void startRefresh()
    {
        initIndex = 0;
        curPage = 1;
        IsCanRefresh = true;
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
    /// "ERROR" is tried once more; a page with no outfits ends the paging, and a page that comes
    /// after a sex switch is dropped.
    /// </summary>
    void getNextPage(bool isfirstpost)
    {
        IsLoading = true;
        int page = curPage + 1;
        string sexstr = FittingMgr.sexStr;
        NordedexApi.getInstance().matchData(sexstr, page, pagesize, (result) =>
        {
            if (sexstr != FittingMgr.sexStr || !IsLoading)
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
                DeMatchData deMatchData = JsonUtility.FromJson<DeMatchData>(result);
                if (deMatchData.code == 1 && deMatchData.data.Count > 0)
                {
                    curPage = page;
                    MatchMgr _matchMgr = FindObjMgr.getMainMgr()._matchMgr;
                    _matchMgr.matchDataList.AddRange(deMatchData.data);
                    _matchMgr.generateMatchItem(deMatchData.data, true);
                }
                else
                {
                    IsCanRefresh = false;
                }
            }
            catch (Exception e)
            {
                Debug.LogError("refreshMatchMgr>>>e.Message:" + e.Message);
            }
        });
    }
}
