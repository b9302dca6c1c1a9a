/*
 * Holds references to a type panel and its menu parts plus an IsOpen flag; Start and
 * UpdateLabelShow are empty.
 */
using UnityEngine;
//类型
public class CreateTypeItem : MonoBehaviour
{
    public GameObject typePanel;
    public GameObject TypeItemPref;
    public Transform TypeRoot;
    public GameObject NextTypeBtn;
    public GameObject DirObj;
    public bool IsOpen = false;
    // Use this for initialization
    void Start()
    {
    }
    public void UpdateLabelShow()
    {
    }
}
