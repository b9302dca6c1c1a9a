using UnityEngine;
using ServerData;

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

    void clearHistory()
    {
        myTools.DestroyChildFromParent(HistoryRoot);
    }
}
