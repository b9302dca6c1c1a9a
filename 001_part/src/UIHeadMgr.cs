/*
 * Runs the dressing picker with head, shoes and background tabs; the shoes and background tabs are
 * the UIShoesMgr and bgMgr components on the same GameObject. Head data is cached per sex string
 * in basketSkuDict and fetched from NordedexApi only when the cached list is empty. Each head is
 * instantiated into a two-row grid under Root. The chosen head id and map are saved in PlayerPrefs
 * under "head" or "headmap" plus the GlobalData.SEX number. Closing slides TweenRoot back, and
 * TweenFinish then hides the picker and clears every tab.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
/// <summary>
/// Serializable, so Unity can show and store it in the inspector.
/// </summary>
[System.Serializable]
public class uiheadItemData
{
    public Texture2D headicon;
    public string headname = string.Empty;
}

public class UIHeadMgr : MonoBehaviour {
    public UIScrollView bgUIScrollView;
    public GameObject uiheadprefab;
    public Transform Root;
    public List<GameObject> uiheadItemList;
    /// <summary>
    /// Static, so other code can check whether the picker is open; toShow sets it and toClose
    /// clears it.
    /// </summary>
    public static bool IsShow = false;
    public Transform TweenRoot;
    public UILabel Label_head;
    public UILabel Label_shoes;
    public UILabel Label_bg;
    public GameObject line_head;
    public GameObject line_shoes;
    public GameObject line_bg;
    public List<headmapData> curHeadMapDataList;
    public Dictionary<string, List<headmapData>> basketSkuDict;
    /// <summary>
    /// Both sex keys exist from construction, so toShow can index basketSkuDict directly; a
    /// FittingMgr.sexStr other than "female" or "male" would throw KeyNotFoundException there.
    /// </summary>
    public UIHeadMgr()
    {
        uiheadItemList = new List<GameObject>();
        basketSkuDict = new Dictionary<string, List<headmapData>>
        {
            { "female", new List<headmapData>()},
            { "male", new List<headmapData>()}
        };
    }
    /// <summary>
	/// Use this for initialization.
	/// </summary>
	void Start () {
		
	}

    /// <summary>
    /// Update is called once per frame.
    /// </summary>
    void Update () {
		
	}

    public void toShow(bool isfirstpost = true)
    {
        // The picker turns and dresses (heads, shoes) mainMgr's model, which takes the body manager from main's as the
        // tabs do.
        BodyUIManager.getInstance().bone_assign(FindObjMgr.getMainMgr().Doll);
        BodyUIManager.getInstance().toRoateFront();
        gameObject.SetActive(true);
        IsShow = true;
        int sex = GlobalData.SEX;
        if (isfirstpost)
        {
            // Only the first opening slides the panel in; tab switches through headbtn_click pass
            // false.
            TweenRoot.GetComponent<TweenPosition>().PlayForward();
        }
        setLabelEffect(Label_head, line_head, true);
        setLabelEffect(Label_shoes, line_shoes);
        setLabelEffect(Label_bg, line_bg);
        // An empty list means the data was never fetched, or a fetch failed or returned nothing,
        // so it is requested again.
        if (basketSkuDict[FittingMgr.sexStr].Count <= 0)
        {
            getHeadMapData(FittingMgr.sexStr);
        }
        else
        {
            // Resetting before and after the rebuild brings the scroll view back to its start for
            // the new content.
            bgUIScrollView.ResetPosition();
            generateUIHead_2021(GlobalData.SEX, basketSkuDict[FittingMgr.sexStr]);
            bgUIScrollView.ResetPosition();
        } 
    }

    public void toClose()
    {
        gameObject.SetActive(false);
        IsShow = false;
        // Closing clears the shoes and background tabs along with the head grid.
        GetComponent<bgMgr>().toClose();
        GetComponent<UIShoesMgr>().toClose();
        clearUIHead();
    }
    void getHeadMapData(string sexstr,bool isfirstpost = true)
    {
        FindObjMgr.getConstantMgr()._loadMgr.toShow();
        // isfirstpost allows one retry: a first "ERROR" calls again with false, and a second
        // "ERROR" gives up with nothing cached.
        NordedexApi.getInstance(null).getHeadMapInfo(sexstr, (result) =>
        {
            FindObjMgr.getConstantMgr()._loadMgr.toClose();
            if (result == "ERROR")
            {
                if (isfirstpost)
                {
                    getHeadMapData(sexstr,false);
                }
                return;
            }

            // Only code "1" with at least one entry replaces the cache; anything else leaves it
            // empty, so the next toShow fetches again.
            DeHeadMapInfo ldeHeadMapInfo = JsonUtility.FromJson<DeHeadMapInfo>(result);
            if (ldeHeadMapInfo.code == "1" && ldeHeadMapInfo.data.Count > 0)
            {
                basketSkuDict[sexstr] = ldeHeadMapInfo.data;
                Debug.LogError("FittingMgr.sexStr:" + FittingMgr.sexStr + "  sexstr:" + sexstr);
                // The reply may arrive after the user's sex has changed; the data is cached either
                // way, but the grid is built only if the sex still matches.
                if (FittingMgr.sexStr == sexstr)
                {
                    
                    bgUIScrollView.ResetPosition();
                    generateUIHead_2021(GlobalData.SEX, basketSkuDict[sexstr]);
                    bgUIScrollView.ResetPosition();
                }
            }
        });
    }
    public void clearUIHead()
    {
        myTools.DestroyChildFromParent(Root);
        uiheadItemList.Clear();

    }
    public void generateUIHead_2021(int sex,List<headmapData> _headMapDataList)
    {
        clearUIHead();
        for (int i = 0; i < _headMapDataList.Count; i++)
        {
            // Items fill each column two at a time: i = 3 gives column 1, row 1, placed at (170,
            // -260).
            int column = i / 2;
            int row = i % 2;
            GameObject uiobj = Instantiate(uiheadprefab) as GameObject;
            uiobj.transform.parent = Root;
            uiobj.transform.localScale = new Vector3(1f, 1f, 1f);
            uiobj.transform.localPosition = new Vector3(column * 170, -90 - row * 170, 0);
            uiobj.GetComponent<uiheadItemSelf>().toInit_2021(_headMapDataList[i], i, this);
            uiheadItemList.Add(uiobj);
        }

        string _headId = getData("head", sex);
        string _headmap = getData("headmap", sex);
        // Falls back to the first item when either saved value is missing; callers pass only
        // non-empty lists, so index 0 exists.
        if (_headId == string.Empty | _headmap == string.Empty)
        {
            _headId = uiheadItemList[0].GetComponent<uiheadItemSelf>().curHeadMapData.head_id;
            _headmap = uiheadItemList[0].GetComponent<uiheadItemSelf>().curHeadMapData.headmap;
        }
        setSelect(_headId, _headmap);
    }
    public void setSelect(string head_id,string head_map)
    {
        try
        {
            // The selection is saved before the grid is updated, and it is keyed by GlobalData.SEX
            // rather than by the sex argument of generateUIHead_2021.
            saveData("head", GlobalData.SEX, head_id);
            saveData("headmap", GlobalData.SEX, head_map);
            Debug.LogError("head_id:" + head_id);
            // Only items with a matching head_id show their highlight; an exception is logged and
            // stops the remaining updates.
            for (int i =0;i< uiheadItemList.Count;i++)
            {
                if (uiheadItemList[i].GetComponent<uiheadItemSelf>().curHeadMapData.head_id == head_id)
                {
                    uiheadItemList[i].GetComponent<uiheadItemSelf>().spriteOBJ.SetActive(true);
                }else {
                    uiheadItemList[i].GetComponent<uiheadItemSelf>().spriteOBJ.SetActive(false);
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("setSelect>e.Message:" + e.Message);

        }
    }

   

    public void headbtn_click()
    {
        GetComponent<bgMgr>().toClose();
        GetComponent<UIShoesMgr>().toClose();
        // Passing false skips the slide-in tween because the panel is already open.
        toShow(false);
    }
    public void shoesbtn_click()
    {
        setLabelEffect(Label_head, line_head);
        setLabelEffect(Label_shoes, line_shoes, true);
        setLabelEffect(Label_bg, line_bg);

        GetComponent<bgMgr>().toClose();
        clearUIHead();

        int sex = GlobalData.SEX;
        GetComponent<UIShoesMgr>().toShow(sex);
    }
    public void bgbtn_click()
    {
        setLabelEffect(Label_head, line_head);
        setLabelEffect(Label_shoes, line_shoes);
        setLabelEffect(Label_bg, line_bg, true);
        GetComponent<UIShoesMgr>().toClose();
        clearUIHead();
        GetComponent<bgMgr>().toShow();
    }

    //关闭按钮
    public void XBtn_Click()
    {
        TweenRoot.GetComponent<TweenPosition>().PlayReverse();
    }

    /// <summary>
    /// Colours are given as 0-255 channels and passed to myTools.getColor255To1; the selected tab
    /// is bold, darker and marked by its line.
    /// </summary>
    void setLabelEffect(UILabel _label,GameObject _line,bool isSelect = false)
    {
        if (isSelect)
        {
            _label.fontStyle = FontStyle.Bold;
            _label.color = myTools.getColor255To1(new Color(54f, 57f, 75f, 255f));
            _line.SetActive(true);
        }
        else
        {
            _label.fontStyle = FontStyle.Normal;
            _label.color = myTools.getColor255To1(new Color(147f, 154f, 157f, 255f));
            _line.SetActive(false);
        }
    }

    //页面关闭之前，先用动画关闭
    public void TweenFinish()
    {
        // Closes the picker only when TweenRoot stopped below -700 on y; any other end position
        // leaves it open.
        if (TweenRoot.localPosition.y < -700)
        {
            toClose();
        }
    }

    public void saveData(string flg,int sex,string value)
    {
        // The key is the flag plus the sex number, so "head" and 1 give "head1"; getData returns
        // an empty string when the key is absent.
        string key = flg + sex;
        PlayerPrefs.SetString(key, value);
    }

    public string getData(string flg, int sex)
    {
        string key = flg + sex;
        string headValue = string.Empty;
        if (PlayerPrefs.HasKey(key))
        {
            headValue = PlayerPrefs.GetString(key);
        }
        return headValue;
    }

}
