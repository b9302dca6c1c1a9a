using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The type button of the clothes grid. It opens a panel with the catalogue's types of the current
/// sex (one group, largeClassItemSelf, whose types are listed by creatsmallClass); picking a type
/// lays the grid out with that type's clothes.
/// </summary>
public class TypeOnClick : MonoBehaviour
{
    public GameObject TypePanel;
    public GameObject LargeItemPref;
    public Transform LargeRoot;
    public GameObject SmallItemPref;
    public Transform SmallRoot;
    bool IsOpen = false;

    void OnClick()
    {
        if (IsOpen)
        {
            ToClose();
        }
        else
        {
            ToOpen();
        }
    }

    /// <summary>
    /// The group holds every menu type but the bookmarks, which have their own screen.
    /// </summary>
    void ToOpen()
    {
        IsOpen = true;
        TypePanel.SetActive(true);
        myTools.DestroyChildFromParent(LargeRoot);
        List<smallClass> types = new List<smallClass>();
        for (int i = 0; i < Global.G_menu_name[GlobalData.SEX].Count - 1; i++)
        {
            types.Add(new smallClass(Global.G_menu_id[GlobalData.SEX][i], Global.G_menu_name[GlobalData.SEX][i]));
        }
        largeClass group = new largeClass(Global.G_menu_name[GlobalData.SEX].Count > 0 ? Global.G_menu_name[GlobalData.SEX][0] : string.Empty, types);
        GameObject obj = Instantiate(LargeItemPref) as GameObject;
        obj.transform.parent = LargeRoot;
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        obj.transform.localPosition = new Vector3(0, 0, 0);
        obj.GetComponent<largeClassItemSelf>().init(group);
        obj.GetComponent<largeClassItemSelf>().setBeSelect(true);
        creatsmallClass(group);
    }

    /// <summary>
    /// Two columns 250 apart, rows 80 apart, as the current type panel lays them out.
    /// </summary>
    public void creatsmallClass(largeClass _largeClass)
    {
        myTools.DestroyChildFromParent(SmallRoot);
        for (int i = 0; i < _largeClass.sortClass.Count; i++)
        {
            smallClass type = _largeClass.sortClass[i];
            GameObject obj = Instantiate(SmallItemPref) as GameObject;
            obj.name = "type_" + type.id;
            obj.transform.parent = SmallRoot;
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            obj.transform.localPosition = new Vector3((i % 2) * 250, -(i / 2) * 80, 0);
            obj.GetComponentInChildren<UILabel>().text = type.cateName;
            UIEventListener.Get(obj).onClick = (GameObject go) => { toType(type); };
        }
    }

    void toType(smallClass type)
    {
        int typeindex = Global.G_menu_id[GlobalData.SEX].IndexOf(type.id);
        ToClose();
        if (typeindex >= 0)
        {
            FindObjMgr.getMain().ClothMenu.GetComponent<CreateClothItem>().HideClothItemBySex();
            FindObjMgr.getMain().ClothMenu.GetComponent<CreateClothItem>().resetClothItemByType(typeindex);
            FindObjMgr.getMain().ClothMenu.GetComponent<JudgeScrollView>().PannelReset();
        }
    }

    public void ToClose()
    {
        IsOpen = false;
        myTools.DestroyChildFromParent(LargeRoot);
        myTools.DestroyChildFromParent(SmallRoot);
        TypePanel.SetActive(false);
    }
}
