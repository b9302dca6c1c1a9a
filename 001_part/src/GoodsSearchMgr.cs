/*
 * Shows the search panel with the saved keyword history and sends a submitted keyword to
 * GoodsMgr.toSearchByKey. History is read back from PlayerPrefs each time the panel opens. Every
 * add or remove rewrites the whole stored string.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Keyword search panel; history is kept in PlayerPrefs under "searchhistory" as one '_'-joined
/// string, oldest first ('%' and '_' in a keyword written as %25 and %5F).
/// </summary>
public class GoodsSearchMgr : MonoBehaviour {

    public UIInput SearchInput;
    public GameObject HistoryPref;
    public Transform HistoryRoot;
    /// <summary>
    /// Oldest keyword first; the newest is at the end.
    /// </summary>
    public List<string> historydata = new List<string>();

    void Start()
    {

    }


    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Reloads history from storage before drawing its rows, then clears the input and focuses it.
    /// </summary>
    public void toShow()
    {
        G_readHistoryData();
        GenerateHistroy();

        this.gameObject.SetActive(true);
        SearchInput.value = string.Empty;
        SearchInput.isSelected = true;
    }

    public void toClose()
    {
        this.gameObject.SetActive(false);
        SearchInput.isSelected = false;
    }

    public void submit_search()
    {
        Debug.LogError("submit_search>>>");
        string tmpstr = SearchInput.value;
        // Empty input only shows a toast and keeps the panel open. Otherwise the keyword is
        // recorded before the search request goes out.
        if (tmpstr != string.Empty)
        {
            toClose();
            G_addSearchHistory(tmpstr);
            FindObjMgr.getConstantMgr()._GoodsMgr.toSearchByKey( tmpstr);
        }
        else
        {
            FindObjMgr.getConstantMgr()._toastMgr.toShow("请输入搜索内容", -300);
        }
    }

    void clearHistory()
    {
        myTools.DestroyChildFromParent(HistoryRoot);
    }

    public void GenerateHistroy()
    {
        clearHistory();
        for (int i = 0; i < historydata.Count; i++)
        {
            GameObject obj = Instantiate(HistoryPref) as GameObject;
            obj.transform.parent = HistoryRoot;
            obj.transform.localScale = new Vector3(1, 1, 1);
            // Draws the newest entry at the top. With 3 entries, i = 2 lands at y -80 and i = 0 at
            // y -240.
            obj.transform.localPosition = new Vector3(-45, (historydata.Count - 1 - i) * -80-80, 0);
            obj.GetComponent<historyItemSelf>().toInit(this, historydata[i]);
        }
    }

    #region 按钮响应函数
    public void cancelBtn_OnClick()
    {
        toClose();
    }

    #endregion

    //本地历史细节管理
    void G_readHistoryData()
    {
        historydata.Clear();
        string data_str = string.Empty;
        if (PlayerPrefs.HasKey("searchhistory"))
        {
            data_str = PlayerPrefs.GetString("searchhistory");
            string[] tmpstrs = data_str.Split('_');
            for (int i = 0; i < tmpstrs.Length; i++)
            {
                // Decodes %5F before %25. A stored "%255F" therefore contains no "%5F", survives
                // the first replace, and becomes the literal "%5F" the user typed.
                historydata.Add(tmpstrs[i].Replace("%5F", "_").Replace("%25", "%"));
            }
        }
    }

    //本地详情管理
    void G_saveHistoryData()
    {
        string data_str = string.Empty;
        if (historydata.Count > 0)
        {
            for (int i = 0; i < historydata.Count; i++)
            {
                // Encodes '%' before '_' so the inserted %5F is not encoded again. For example,
                // "a_b%" is stored as "a%5Fb%25".
                string keyword = historydata[i].Replace("%", "%25").Replace("_", "%5F");
                if (data_str != string.Empty)
                {
                    data_str = data_str + "_" + keyword;
                }
                else
                {
                    data_str += keyword;
                }
            }
        }
        if (data_str != string.Empty)
        {
            PlayerPrefs.SetString("searchhistory", data_str);
        }
        else
        {
            // An empty history deletes the key, so a later read yields no entries rather than one
            // empty one.
            PlayerPrefs.DeleteKey("searchhistory");
        }
    }

    public void G_addSearchHistory(string h_info)
    {
        // A repeated keyword moves to the end instead of appearing twice.
        if (historydata.Contains(h_info))
        {
            historydata.Remove(h_info);
        }
        // Trimming happens before the add, so the list stops growing at 13 entries; at 13, the
        // oldest is dropped and the new one takes its place.
        if (historydata.Count > 12)
        {
            historydata.RemoveAt(0);
        }
        historydata.Add(h_info);
        G_saveHistoryData();
    }

    public void G_removeSearchHistory(string h_info)
    {
        if (historydata.Contains(h_info))
        {
            historydata.Remove(h_info);
        }
        // Saves only. The shown rows are redrawn the next time GenerateHistroy runs.
        G_saveHistoryData();
    }



}
