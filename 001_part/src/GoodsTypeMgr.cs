/*
 * Builds the category menu. toInit reads the category JSON, preferring a downloaded copy in
 * persistent storage over the bundled one, into curTypeCate. It then puts a "全部" group that merges
 * every small class at the front of each sex's list and draws the large classes for the current
 * sex. A parallel download, started when ConstantMgr.AppCatejsonVersion is not "v0", saves the
 * server copy and replaces curTypeCate when its version differs. generateSmallClass lays a large
 * class's small classes out in two columns, and toSearch closes the panel and asks GoodsMgr to
 * search by the chosen small class's ids.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GoodsTypeMgr : MonoBehaviour {
    public UIScrollBar uIScrollBar_smalls;
    public UIScrollView scrollView_smalls;
    public GameObject endSprite;
    public GameObject largeClassItemPref;
    public Transform TypeRoot_large;
    public GameObject smallClassItemPref;
    public Transform TypeRoot_small;

    /// <summary>
    /// Null until a category file parses; generateLargeClass returns early while it is null.
    /// </summary>
    public TypeCate curTypeCate;

	void Start () {
        gettype();
	}

    // Update is called once per frame

    void Update()
    {
	
	}

    void gettype()
    {
        // The response is only logged and does not feed curTypeCate.
        NordedexApi.getInstance(null).clothesType(string.Empty, delegate (string result) {
            Debug.Log ("clothesType>>>result:"+result);
        });
    }



    public void toInit( )
    {
        // Hosting the coroutine on ConstantMgr keeps it running even if this panel is inactive,
        // since a coroutine stops when its host object is deactivated.
        FindObjMgr.getConstantMgr().StartCoroutine(ReadappCatejson());
    }


    public void toShow()
    {
        this.gameObject.SetActive(true);
    }

    public void toClose()
    {
        this.gameObject.SetActive(false);
    }

    public void toSearch( smallClass _smallClass)
    {
        toClose();
        FindObjMgr.getConstantMgr()._GoodsMgr.toSearchByTags(_smallClass.getids(),_smallClass.cateName);
    }

    public void clearLargeClass()
    {
        myTools.DestroyChildFromParent(TypeRoot_large);
        myTools.UnloadUnusedAssets(string.Empty);
    }


    public void generateLargeClass(string sexstr)
    {
        if (curTypeCate == null)
            return;
        List<largeClass> tempList = curTypeCate.female;
        // "female" selects the female list; any other string selects the male list. Rows are 80
        // units apart.
        if (sexstr!="female")
        {
            tempList = curTypeCate.male;
        }
        clearLargeClass();
        for (int i = 0; i < tempList.Count; i++)
        {
            largeClass tmplargeClass = tempList[i];
            GameObject obj = Instantiate(largeClassItemPref) as GameObject;
            obj.transform.parent = TypeRoot_large;
            obj.transform.localPosition = new Vector3(0, -i * 80, 0);
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            obj.GetComponent<largeClassSelf>().toInit(tmplargeClass, i, this);
        }
    }

    public void clearSmallClass()
    {
        myTools.DestroyChildFromParent(TypeRoot_small);
        myTools.UnloadUnusedAssets(string.Empty);
    }

    public void generateSmallClass(largeClass _largeClass)
    {
        clearSmallClass();
        int Dis_H = 250;
        int Dis_V = 80;
        int hnum = 2;
        for (int i = 0; i < _largeClass.sortClass.Count; i++)
        {
            // Two columns, 250 apart, and rows 80 apart. For example, i = 3 gives row 1 and column
            // 1, at (250, -80).
            int hIndex = i / hnum;
            int wIndex = i % hnum;
            smallClass tmpsmallClass = _largeClass.sortClass[i];
            GameObject obj = Instantiate(smallClassItemPref) as GameObject;
            obj.transform.parent = TypeRoot_small;
            obj.transform.localPosition = new Vector3(wIndex * Dis_H, -hIndex * Dis_V, 0);
            obj.transform.localScale = new Vector3(1, 1, 1);
            obj.GetComponent<smallClassSelf>().toInit(tmpsmallClass, i, this);
        }
        // Five entries put the last row at (5 - 1) / 2 = 2, so the end marker sits at -160 + 600 =
        // 440. The scroll view is then reset to fit the new content.
        int endIndex_h = (_largeClass.sortClass.Count-1) / hnum;
        endSprite.transform.localPosition = new Vector3(0, -endIndex_h* Dis_V+600, 0);
        scrollView_smalls.ResetPosition();
    }


    public void resetSelectSprite_small(smallClass tempsmallClass)
    {

    }

    public void resetSelectSprite_large(string cateName)
    {
        foreach (Transform _transform in TypeRoot_large)
        {
            // Compares by cateName: every matching entry is selected and every other entry is
            // deselected.
            if (_transform.GetComponent<largeClassSelf>().curlargeClass.cateName == cateName)
            {
                _transform.GetComponent<largeClassSelf>().setBeSelect(true);
            }
            else
            {
                _transform.GetComponent<largeClassSelf>().setBeSelect(false);
            }
        }
    }
    #region json解析，读取分类菜单

    IEnumerator ReadappCatejson()
    {
        string filename = "appCate_new";
        string localpath = myTools.getStreamingAssetsPath() + filename + ".json";
        string curPath = myTools.getFileProtocol() + localpath;
        curPath = localpath;
        string localpath_p = Application.persistentDataPath + "/" + filename + ".json";
        System.IO.FileInfo savedFile = new System.IO.FileInfo(localpath_p);
        // A previously downloaded copy in persistent storage takes priority over the bundled
        // StreamingAssets file.
        if (savedFile.Exists)
        {
            curPath = myTools.getFileProtocol() + localpath_p;
        }
        if (ConstantMgr.AppCatejsonVersion !="v0")
        {
            // The download runs alongside this read and may redraw the menu later if its version
            // differs.
            FindObjMgr.getConstantMgr().StartCoroutine(DownappCatejson());
        }

        UnityEngine.Networking.UnityWebRequest uwr = new UnityEngine.Networking.UnityWebRequest(curPath);
        uwr.downloadHandler = new UnityEngine.Networking.DownloadHandlerBuffer();
        yield return uwr.SendWebRequest();

        if (uwr.isNetworkError || uwr.isHttpError)
        {
            Debug.LogError("ReadappCatejson>>>uwr.error:" + uwr.error + " curPath:" + curPath);
        }
        else
        {
            // Show results as text
            try
            {
                string result = UnityEngine.Networking.DownloadHandlerBuffer.GetContent(uwr);

                curTypeCate = JsonUtility.FromJson<TypeCate>(result);

                largeClass maleAll = getlargeClassAll(curTypeCate.male);
                largeClass femaleAll = getlargeClassAll(curTypeCate.female);
                // The merged "全部" group is placed at index 0 of each sex's list before the large
                // classes are drawn.
                curTypeCate.female.Insert(0, femaleAll);
                curTypeCate.male.Insert(0, maleAll);
                generateLargeClass(FittingMgr.sexStr);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }

            uwr.downloadHandler.Dispose();
        }
        uwr.Dispose();
    }

    //下载最新分类表
    IEnumerator DownappCatejson()
    {
        string filepath = string.Empty;
        string filename = "appCate_new";
        string localpath_p = Application.persistentDataPath + "/" + filename + ".json";
        // The random p value in the query gives each request a different URL.
        filepath = ConstantMgr.url_data + "/config/appCate_new.json?p=" + UnityEngine.Random.Range(10, 10000);
        UnityEngine.Networking.UnityWebRequest webrequest = UnityEngine.Networking.UnityWebRequest.Get(filepath);
        yield return webrequest.SendWebRequest();
        try
        {
            if (!webrequest.isNetworkError)
            {
                string result = webrequest.downloadHandler.text;
                // Only a complete body that has no "html" and contains both '{' and '[' is
                // accepted, so a returned web page is not saved as the category file.
                if (webrequest.isDone && !result.Contains("html") && result.Contains("{") && result.Contains("["))
                {
                    //下载成功
                    byte[] bytes = webrequest.downloadHandler.data;
                    // The file is written before parsing, so the next ReadappCatejson picks it up
                    // even if parsing fails here.
                    myTools.CreateModelFile(localpath_p, bytes, true);
                    try
                    {
                        TypeCate _TypeCate = JsonUtility.FromJson<TypeCate>(result);
                        // Replaces the menu only when nothing is loaded yet or the version string
                        // differs.
                        if (curTypeCate == null || _TypeCate.version != curTypeCate.version)
                        {
                            curTypeCate = _TypeCate;
                            largeClass maleAll = getlargeClassAll(curTypeCate.male);
                            largeClass femaleAll = getlargeClassAll(curTypeCate.female);
                            curTypeCate.female.Insert(0, femaleAll);
                            curTypeCate.male.Insert(0, maleAll);
                            generateLargeClass(FittingMgr.sexStr);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.Message);
                    }
                }
            }
            else
            {
                Debug.LogError("DownappCatejson>>>webrequest.error:" + webrequest.error);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("DownappCatejson>>>e.Message" + e.Message);
        }
        webrequest.Dispose();
    }

    public largeClass getlargeClassAll(List<largeClass> largeClassList)
    {
        List<smallClass> tmpsmalllist = new List<smallClass>();
        for (int i = 0; i < largeClassList.Count; i++)
        {
            List<smallClass> _templist = largeClassList[i].sortClass;
            for (int j = 0; j < _templist.Count; j++)
            {
                smallClass _smallClass = _templist[j];
                bool _isadd = false;
                // Small classes are merged by cateName across all large classes. A later entry
                // with the same name and id 7 appends ",7" to the first entry's ids.
                for (int k = 0; k < tmpsmalllist.Count; k++)
                {
                    if (tmpsmalllist[k].cateName == _smallClass.cateName)
                    {
                        tmpsmalllist[k].ids = tmpsmalllist[k].getids()+"," + _smallClass.id;
                        _isadd = true;
                        break;
                    }
                }
                if (!_isadd)
                {
                    tmpsmalllist.Add(_smallClass);
                }
            }
        }
        // The "全部" entry with id 0 is put first in the merged group's list.
        smallClass all = new smallClass( 0,"全部");
        tmpsmalllist.Insert(0, all);
        largeClass _largeClass = new largeClass("全部", tmpsmalllist);
        return _largeClass;
    }
    #endregion
    #region 按钮响应函数

    public void backBtn_OnClick()
    {
        toClose();
    }

    #endregion
}
