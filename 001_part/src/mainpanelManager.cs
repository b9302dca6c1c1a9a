using UnityEngine;

/// <summary>
/// The main menu panel and the panels it opens (background, face, shoes...). Closing the menu
/// closes them too.
/// </summary>
public class mainpanelManager : MonoBehaviour
{
    public GameObject[] ChildPanels;

    public void CloseAllChildPanel()
    {
        for (int i = 0; i < ChildPanels.Length; i++)
        {
            if (ChildPanels[i] != null)
            {
                ChildPanels[i].SetActive(false);
            }
        }
    }

    public void Close()
    {
        CloseAllChildPanel();
        this.gameObject.SetActive(false);
    }
}
