/*
 * A search-history entry. A click removes and re-adds its text in the global history, puts the
 * text in the search box and selects it. X_OnClick removes the entry and asks the search panel to
 * rebuild the list.
 */
using UnityEngine;

public class HistoryItem : MonoBehaviour
{
    public UILabel Showlabel;
    public GameObject SearchPanel;
    public UIInput SearchInput;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void init()
    {

    }

    void OnClick()
    {
        Global.G_removeSearchHistory(Showlabel.text);
        Global.G_addSearchHistory(Showlabel.text);
        SearchInput.value = Showlabel.text;
        SearchInput.isSelected = true;
    }

    public void X_OnClick()
    {
        Global.G_removeSearchHistory(Showlabel.text);
        SearchPanel.GetComponent<SearchPanelManager>().creatHistroy();
    }
}
