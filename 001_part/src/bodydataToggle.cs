/*
 * One toggle in a group of body-default buttons: clicking it shows only its own checkmark and
 * saves its index as the starting body for the current sex.
 */
using UnityEngine;

public class bodydataToggle : MonoBehaviour
{
    /// <summary>
    /// 对号的按钮
    /// </summary>
    public GameObject[] Togglebtn = new GameObject[5];
    public GameObject DuiHaoSprite;
    public int index;


    /// <summary>
    /// Holds the last index passed to setdefaultBodydata; it is 5 before any call.
    /// </summary>
    public static int curDefaultBody = 5;
    // Use this for initialization
    void Start()
    {

    }

    void OnClick()
    {
        setdefaultBodydata(index);
        //改变默认数据 这种状态只有在性别选题界面才可设置
        Global.InitBodyImportIndex[GlobalData.SEX] = index;
        // The key includes the sex index, so each sex keeps its own choice.
        PlayerPrefs.SetInt("InitBodyImportIndex" + GlobalData.SEX, index);
       FindObjMgr.getConstant().ShowToastPanel("身材初始值设置成功！", new Vector3(0, -300, 0));

    }

    public void setdefaultBodydata(int _index)
    {

        // Every Togglebtn entry needs a bodydataToggle component, and _index must be below
        // Togglebtn.Length or the lookup throws.
        for (int i = 0; i < Togglebtn.Length; i++)
        {
            Togglebtn[i].GetComponent<bodydataToggle>().DuiHaoSprite.SetActive(false);
        }
        Togglebtn[_index].GetComponent<bodydataToggle>().DuiHaoSprite.SetActive(true);

        curDefaultBody = _index;
    }
}
