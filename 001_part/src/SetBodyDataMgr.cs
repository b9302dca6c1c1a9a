/*
 * Keeps body-measurement presets per sex in PlayerPrefs as JSON under "bodyjsondata" plus
 * GlobalData.SEX. bodydataClass.toSave copies the current GlobalData measurements, bodysaveItem
 * pairs such a snapshot with an index and name, and bodysaveItemAll is the JSON root. toShow loads
 * the list for the current sex, or creates six presets from the current measurements when there
 * are none. It then builds one row per preset, and savebodydata writes the list back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class bodysaveItemAll
{
    public int sex;
    public List<bodysaveItem> bodydata;

    public bodysaveItemAll(int sex, List<bodysaveItem> _bodydata)
    {
        this.sex = sex;
        this.bodydata = _bodydata;
    }
}

[Serializable]
public class bodysaveItem
{
    public int index;
    /// <summary>
    /// Null until toSave runs, so a preset without a snapshot has nothing to restore.
    /// </summary>
    public bodydataClass bodydata;
    public string name = string.Empty;

    public bodysaveItem(int _index, string name)
    {
        this.index = _index;
        this.name = name;
    }

    /// <summary>
    /// Replaces any earlier snapshot with a fresh copy of GlobalData.
    /// </summary>
    public void toSave()
    {
        bodydata = new bodydataClass();
        bodydata.toSave();
    }
}
[System.Serializable]
public class bodydataClass
{
    /// <summary>
    /// Each field mirrors the GlobalData value of the same meaning, with the height and weight in
    /// the first two.
    /// </summary>
    public float H_curValue;
    public float W_curValue;
    public float shoulder;
    public float arm;
    public float breast;
    public float lowerbreast;
    public float cup;
    public float abdomen;
    public float hip;
    public float legW;
    public float leg;

    public bodydataClass() { }

    /// <summary>
    /// Values are copied at the moment of the call. Later changes to GlobalData do not reach a
    /// saved preset.
    /// </summary>
    public void toSave()
    {
        H_curValue = GlobalData.G_Height;
        W_curValue = GlobalData.G_Weight;
        shoulder = GlobalData.shoulder;
        arm = GlobalData.arm;
        breast = GlobalData.breast;
        lowerbreast = GlobalData.lowerbreast;
        cup = GlobalData.cup;
        abdomen = GlobalData.abdomen;
        hip = GlobalData.hip;
        legW = GlobalData.legW;
        leg = GlobalData.leg;
    }
}

public class SetBodyDataMgr : MonoBehaviour
{
    public Transform Root;
    public GameObject bodydataItempref;
    public List<bodysaveItem> bodysaveItemList = new List<bodysaveItem>();

    void Start()
    {

    }

    void Update()
    {

    }

    public void toShow()
    {
        // One key per sex, so each sex keeps its own presets. A missing key reads as empty and the
        // sex has no presets yet.
        string jsonText = PlayerPrefs.GetString("bodyjsondata" + GlobalData.SEX);
        if (jsonText != null && jsonText != string.Empty)
        {
            bodysaveItemAll _json = JsonUtility.FromJson<bodysaveItemAll>(jsonText);
            bodysaveItemList = _json.bodydata;
        }
        else
        {
            bodysaveItemList = new List<bodysaveItem>();
        }
        // A stored but empty list is treated like a missing one, and six defaults are created.
        if (bodysaveItemList.Count <= 0)
        {
            bodysaveItemList.Clear();
            for (int i = 0; i < 6; i++)
            {
                // Names get suffixes 01 to 06, from "0" plus i+1.
                bodysaveItem _bodysaveItem = new bodysaveItem(i, "身材数据0" + (i + 1));
                _bodysaveItem.toSave();
                bodysaveItemList.Add(_bodysaveItem);
                // Saving goes through the instance held by the shared settings manager. It writes
                // that instance's list under the current sex's key, and runs once for each preset
                // added.
                FindObjMgr.getConstantMgr()._setMgr._setBodyDataMgr.savebodydata();
            }
        }
        this.gameObject.SetActive(true);
        generabodydataItem();
    }

    public void toClose()
    {
        clearbodydataItem();
        this.gameObject.SetActive(false);
    }

    public void clearbodydataItem()
    {
        myTools.DestroyChildFromParent(Root);
    }

    private void generabodydataItem()
    {
        clearbodydataItem();
        for (int i = 0; i < bodysaveItemList.Count; i++)
        {
            GameObject item = Instantiate(bodydataItempref) as GameObject;
            item.transform.parent = Root;
            // Rows are placed 165 units apart, going down from the root.
            item.transform.localPosition = new Vector3(0, 0 - i * 165, 0f);
            item.transform.localScale = new Vector3(1, 1, 1);
            item.GetComponent<bodydataItemSelf>().toInit(bodysaveItemList[i]);
        }
    }

    public void savebodydata()
    {
        // An empty list is not written, so any older stored entry stays.
        if (bodysaveItemList.Count > 0)
        {
            bodysaveItemAll _json = new bodysaveItemAll(GlobalData.SEX, bodysaveItemList);
            string jsonText = JsonUtility.ToJson(_json);
            PlayerPrefs.SetString("bodyjsondata" + GlobalData.SEX, jsonText);
        }
    }

    public void backBtn_OnClick()
    {
        toClose();
    }
}
