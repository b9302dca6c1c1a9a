using System.Collections.Generic;
using UnityEngine;
using MyServerData;

public class SearchPanelManager : MonoBehaviour
{
    public GameObject ClothTypeButton;
    /// <summary>
    /// 搜索物体
    /// </summary>
    public UIInput SearchInput;
    /// <summary>
    /// 历史条目
    /// </summary>
    public GameObject HistoryPref;
    /// <summary>
    /// 历史条目父物体
    /// </summary>
    public Transform HistoryRoot;

    void Start()
    {

    }

    public void ToSearch_OnClick()
    {
        ClothTypeButton.GetComponent<TypeOnClick>().ToClose();
        
        creatHistroy();
        gameObject.SetActive(true);
        SearchInput.value = string.Empty;
        SearchInput.isSelected = true;
    }

    public void CloseSearch_OnClick()
    {
        gameObject.SetActive(false);
        SearchInput.isSelected = false;
    }

    /// <summary>
    /// 创建历史记录条目
    /// </summary>
    public void creatHistroy()
    {
        clearHistory();
        for (int i = 0; i < Global.historydata.Count; i++)
        {
            GameObject t_historyItem = GameObject.Instantiate(HistoryPref) as GameObject;

            t_historyItem.transform.parent = HistoryRoot;
            t_historyItem.transform.localScale = new Vector3(1, 1, 1);
            t_historyItem.transform.localPosition = new Vector3(0, -80 * (Global.historydata.Count - 1 - i), 0);
            t_historyItem.transform.Find("viewLabel").GetComponent<UILabel>().text = Global.historydata[i];
            t_historyItem.GetComponent<HistoryItem>().SearchPanel = gameObject;
            t_historyItem.GetComponent<HistoryItem>().SearchInput = SearchInput;
        }
    }

    /// <summary>
    /// The search box's submit: the current sex's clothes whose label, type or name holds the text
    /// are laid out alone, the text joins the history and a toast tells whether any was found.
    /// </summary>
    public void Search_OnClick()
    {
        string key = SearchInput.value.Trim();
        if (key == string.Empty)
        {
            return;
        }
        Global.G_addSearchHistory(key);
        List<string> found = new List<string>();
        foreach (GameObject item in Global.G_ClothItemArr[GlobalData.SEX][0])
        {
            cloth_attribute ca = item.GetComponent<cloth_attribute>();
            if (!ca.IsHide && (ca.clothlabel.Contains(key) | ca.clothType.Contains(key) | ca.clothName.Contains(key)))
            {
                found.Add(ca.clothName);
            }
        }
        if (found.Count == 0)
        {
            FindObjMgr.getConstant().ShowToastPanel(Constant.Toast_searchNone, new Vector3(0, -300, 0));
            creatHistroy();
            return;
        }
        CreateClothItem grid = FindObjMgr.getMain().ClothMenu.GetComponent<CreateClothItem>();
        grid.HideClothItemBySex();
        grid.resetClothItemByActiveList(found);
        grid.GetComponent<JudgeScrollView>().PannelReset();
        FindObjMgr.getConstant().searchLabel.text = key;
        FindObjMgr.getConstant().ShowToastPanel(Constant.Toast_searchOk, new Vector3(0, -300, 0));
        CloseSearch_OnClick();
    }

    void clearHistory()
    {
        myTools.DestroyChildFromParent(HistoryRoot);
    }
}
