/*
 * Keeps the scene background texture and a picker for choosing it. initdata chooses a name,
 * version and image URL from PlayerPrefs or the defaults, and loadbg saves the choice and
 * downloads the texture onto bgQuad's material. The picker list is fetched through NordedexApi
 * once, cached in curBgDataList and laid out as tiles with the current background marked.
 * setSelect marks the picked tile and loads its background.
 */
using UnityEngine;
using System.Collections.Generic;

public class bgMgr : MonoBehaviour
{
    public UIScrollView bgUIScrollView;
    public Transform Root;

    /// <summary>
    /// Static, so the default is shared by all instances; initdata overwrites it whenever a
    /// non-empty name arrives.
    /// </summary>
    public static string defaultBgAssetName = "BG21";
    public static string defaultBgVersion = string.Empty;

    public GameObject bgItempref;

    public GameObject bgQuad;

    public UILabel bgnameLabel;
    public List<bgData> curBgDataList;

    public string bgAssetName = string.Empty;
    public List<GameObject> bgItemList = new List<GameObject>();

    public UnityDownLoad unityDownLoadTex = new UnityDownLoad();
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// A saved choice wins unless it names the same asset with a different version, in which case
    /// the incoming values replace it. Saved BG3 v1 with incoming BG3 v2 loads v2 from t_imgurl;
    /// saved BG5 with incoming BG3 keeps BG5. With nothing saved, the default name and version load
    /// with t_imgurl.
    /// </summary>
    public void initdata(string t_bgAssetName, string t_bgVersion, string t_imgurl)
    {
        if (t_bgAssetName != string.Empty)
        {
            defaultBgAssetName = t_bgAssetName;
            defaultBgVersion = t_bgVersion;
        }
        if (PlayerPrefs.HasKey("bgassetname"))
        {
            string curBgassetname = PlayerPrefs.GetString("bgassetname");
            string curBgversion = PlayerPrefs.GetString("bgversion");
            string curBgimgUrl = PlayerPrefs.GetString("bgurl");
            if (curBgassetname == t_bgAssetName && curBgversion != t_bgVersion)
            {
                curBgassetname = t_bgAssetName;
                curBgversion = t_bgVersion;
                curBgimgUrl = t_imgurl;
            }
            loadbg(curBgassetname, curBgversion, curBgimgUrl);
        }
        else
        {
            loadbg(defaultBgAssetName, defaultBgVersion, t_imgurl);
        }
    }

    /// <summary>
    /// Maps ids 0..11 to BG1..BG12, so id 4 gives BG5. Any other id returns defaultBgAssetName.
    /// </summary>
    public string getAssetNamebyId(int bgid)
    {
        int asset_id = bgid + 1;
        if (asset_id >= 1 && asset_id <= 12)
        {
            string assetname = "BG" + asset_id;
            return assetname;
        }
        return defaultBgAssetName;
    }

    public void loadbg(string _assetname, string _bgversion, string _imgurl)
    {
        // An empty name falls back to the default.
        if (_assetname == string.Empty)
        {
            _assetname = defaultBgAssetName;
        }
        // Saving to PlayerPrefs here is what initdata reads on the next start.
        bgAssetName = _assetname;
        PlayerPrefs.SetString("bgassetname", _assetname);
        PlayerPrefs.SetString("bgversion", _bgversion);
        PlayerPrefs.SetString("bgurl", _imgurl);
        downLoadbgTEX(_assetname, _bgversion, _imgurl);
    }

    void downLoadbgTEX(string _assetname, string _bgversion, string _imgurl)
    {
        MonoBehaviour _MonoBehaviour = FindObjMgr.getConstantMgr();

        if (unityDownLoadTex != null)
        {
            // The single downloader is reset before each request.
            unityDownLoadTex.toReset();
        }

        string localSavePath = ConstantMgr.getLocalTempFoldPath() + "bg/" + _bgversion + _assetname + ".jpg";
        string downloadurl = ConstantMgr.url_data + "bg/" + _assetname + ".jpg";
        // The download is started with an empty local save path.
        localSavePath = string.Empty;
        // A non-empty image URL replaces the address built from url_data.
        if (_imgurl != string.Empty)
        {
            downloadurl = _imgurl;
        }
        unityDownLoadTex.toStartLoadTex(_MonoBehaviour, localSavePath, downloadurl, (UnityDownLoad.LoadStateType result, Texture2D loadTex) =>
        {
            // Only a successful load replaces the texture; a failure leaves the current background
            // in place.
            if (result == UnityDownLoad.LoadStateType.LoadSuccess)
            {
                bgQuad.GetComponent<MeshRenderer>().material.mainTexture = loadTex;
            }
        }, true);

    }

    #region 工服方案背景的 下载和加载
    /// <summary>
    /// Shows the loading overlay while fetching. On "ERROR" it retries once with isfirstpost false
    /// and then gives up. Only code "1" with at least one entry caches the list and builds the
    /// tiles.
    /// </summary>
    private void getBgData(bool isfirstpost = true)
    {
        FindObjMgr.getConstantMgr()._loadMgr.toShow(string.Empty);
        NordedexApi.getInstance().getBgInfo(delegate (string result)
        {
            FindObjMgr.getConstantMgr()._loadMgr.toClose();
            if (result == "ERROR")
            {
                if (isfirstpost)
                {
                    getBgData(false);
                }
                return;
            }
            DeBgInfo _DeBgInfo = JsonUtility.FromJson<DeBgInfo>(result);
            if (_DeBgInfo.code == "1")
            {
                if (_DeBgInfo.data.Count > 0)
                {
                    curBgDataList = _DeBgInfo.data;
                    bgUIScrollView.ResetPosition();
                    generatebgItem(curBgDataList);
                    bgUIScrollView.ResetPosition();
                }
            }
        });
    }

    public void toShow()
    {

        // A cached list is rebuilt without a new request; an empty list triggers the fetch.
        if (curBgDataList.Count > 0)
        {
            bgUIScrollView.ResetPosition();
            generatebgItem(curBgDataList);
            bgUIScrollView.ResetPosition();
        }
        else
        {
            getBgData();
        }
    }

    public void toClose()
    {

        clearbgItem();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Each tile's texture is released through destroyTex before the children are destroyed, then
    /// unused assets are unloaded.
    /// </summary>
    public void clearbgItem()
    {
        for (int i = 0; i < bgItemList.Count; i++)
        {
            if (bgItemList[i] != null)
            {
                bgItemList[i].GetComponent<bgItemSelf>().destroyTex();
            }
        }
        myTools.DestroyChildFromParent(Root);
        bgItemList.Clear();
        Resources.UnloadUnusedAssets();
    }

    private void generatebgItem(List<bgData> _BgDataList)
    {
        clearbgItem();
        // With no background chosen yet, the default name decides which tile is marked.
        if (bgAssetName == string.Empty)
        {
            bgAssetName = defaultBgAssetName;
        }
        Debug.Log("bgAssetName:" + bgAssetName);
        for (int dataIndex = 0; dataIndex < _BgDataList.Count; dataIndex++)
        {
            int col = dataIndex / 2;
            int row = dataIndex % 2;
            GameObject bgItem = GameObject.Instantiate(bgItempref);
            bgItem.transform.parent = Root;
            bgItem.transform.localScale = new Vector3(1, 1, 1);
            // Two tiles a column, so index 3 lands at (130, -190).
            bgItem.transform.localPosition = new Vector3(col * 130, -row * 190, 0);
            bgItem.GetComponent<bgItemSelf>().toInit2(_BgDataList[dataIndex], this);
            // The tile is marked only when its assetname equals the current bgAssetName exactly.
            if (_BgDataList[dataIndex].assetname == bgAssetName)
            {
                bgItem.GetComponent<bgItemSelf>().setSelect(true);
                Debug.Log("bgAssetName2:" + bgAssetName);
            }
            bgItemList.Add(bgItem);
        }
        bgUIScrollView.ResetPosition();
    }

    /// <summary>
    /// Marks tiles whose assetname matches and unmarks the rest; each match also calls loadbg with
    /// that tile's name, version and URL, which saves and downloads it.
    /// </summary>
    public void setSelect(string _assetname)
    {
        for (int i = 0; i < bgItemList.Count; i++)
        {
            bgItemSelf _bgItemSelf = bgItemList[i].GetComponent<bgItemSelf>();
            if (_assetname == _bgItemSelf.curBgData.assetname)
            {
                _bgItemSelf.setSelect(true);
                loadbg(_bgItemSelf.curBgData.assetname, _bgItemSelf.curBgData.assetversion, _bgItemSelf.curBgData.imgurl);
            }
            else
            {
                _bgItemSelf.setSelect(false);
            }
        }
    }
    #endregion
}
