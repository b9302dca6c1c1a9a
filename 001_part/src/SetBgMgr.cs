/*
 * Lets the user pick an app background and restores the saved one. initdata migrates an old
 * integer "BGID" preference to an asset name and reloads the saved name and url. loadbg stores
 * both in PlayerPrefs and downloads the texture into BGMaterial through UnityDownLoad. toShow lays
 * out item prefabs from curBgDataList, or fetches the list through NordedexApi.getBgInfo.
 * setSelect is reached from items given this in toInit2, and it marks the chosen one and loads it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class bgDataClass
{
    public int index;
    public string name = string.Empty;
    public string assetName = string.Empty;
}

public class SetBgMgr : MonoBehaviour
{
    public Transform Root;
    public GameObject bgItempref;
    public Material BGMaterial;
    public string bgAssetName = string.Empty;
    public UILabel bgnameLabel;
    public List<bgDataClass> bgdataList = new List<bgDataClass>();
    public List<GameObject> bgItemList = new List<GameObject>();
    public List<bgData> curBgDataList;
    public UnityDownLoad unityDownLoadTex = new UnityDownLoad();

    public void initdata()
    {
        // The old integer key is converted once and then deleted, so this migration runs at most
        // one time.
        if (PlayerPrefs.HasKey("BGID"))
        {
            int bgid = PlayerPrefs.GetInt("BGID");
            string tempbgassetname = getAssetNamebyId(bgid);
            Debug.Log("bgassetname:" + tempbgassetname);
            PlayerPrefs.DeleteKey("BGID");
            PlayerPrefs.SetString("bgassetname", tempbgassetname);

        }
        if (PlayerPrefs.HasKey("bgassetname"))
        {
            string _bgassetname = PlayerPrefs.GetString("bgassetname");
            // A missing "bgurl" reads as empty, so loadbg falls back to the default remote path.
            string localurl = PlayerPrefs.GetString("bgurl");
            loadbg(_bgassetname, localurl);
        }
    }

    public string getAssetNamebyId(int bgid)
    {
        // For example, 0 gives "BG1" and 11 gives "BG12". Any other id, such as -1 or 12, also
        // yields "BG12".
        int index = bgid + 1;
        if (index >= 1 && index <= 12)
        {
            string lastname = "BG" + index;
            return lastname;
        }
        else
        {
            return "BG12";
        }
    }

    public void loadbg(string _assetname, string _imgurl = "")
    {
        if (_assetname == string.Empty)
        {
            _assetname = "BG12";
        }
        this.bgAssetName = _assetname;
        // The name and url are saved before the download, so they persist even if loading fails.
        PlayerPrefs.SetString("bgassetname", _assetname);
        PlayerPrefs.SetString("bgurl", _imgurl);
        downLoadbgTEX(_assetname, _imgurl);
    }

    private void downLoadbgTEX(string _assetname, string _imgurl = "")
    {

        MonoBehaviour mono = FindObjMgr.getConstantMgr();
        if (unityDownLoadTex != null)
        {
            unityDownLoadTex.toReset();
        }
        // The local cache path and the default remote path share the asset name. A non-empty
        // _imgurl replaces only the remote one.
        string localurl = ConstantMgr.getLocalTempFoldPath() + "bg/" + _assetname + ".jpg";
        string netWorkUrl = ConstantMgr.url_data + "bg/" + _assetname + ".jpg";
        if (_imgurl != string.Empty)
        {
            netWorkUrl = _imgurl;
        }
        unityDownLoadTex.toStartLoadTex(mono, localurl, netWorkUrl, (UnityDownLoad.LoadStateType result, Texture2D loadTex) =>
        {
            if (result == UnityDownLoad.LoadStateType.LoadSuccess)
            {
                // On failure BGMaterial keeps its previous texture.
                BGMaterial.mainTexture = loadTex;
            }
        }, true);
    }

    void Start()
    {
    }

    void Update()
    {

    }

    public void toShow()
    {
        this.gameObject.SetActive(true);
        // The server list is fetched only while nothing is cached, and later showings reuse it.
        if (curBgDataList.Count > 0)
        {
            generatebgItem(curBgDataList);
        }
        else
        {
            getBgData();
        }
    }

    public void toClose()
    {
        this.gameObject.SetActive(false);
        clearbgItem();
        Resources.UnloadUnusedAssets();
    }

    private void getBgData(bool isfirstpost = true)
    {
        // The loading overlay opens before the request and closes at the start of the callback, on
        // every outcome.
        FindObjMgr.getConstantMgr()._loadMgr.toShow(string.Empty);
        NordedexApi.getInstance().getBgInfo((_result) =>
        {
            Debug.Log("getBgInfo>result:" + _result);
            FindObjMgr.getConstantMgr()._loadMgr.toClose();
            if (_result == "ERROR")
            {
                // An "ERROR" reply is retried once with isfirstpost false. A second failure
                // returns with no items built.
                if (isfirstpost)
                {
                    getBgData(false);
                }
                return;
            }
            DeBgInfo _json = JsonUtility.FromJson<DeBgInfo>(_result);
            // Items are built only for code "1" with at least one entry, so any other reply leaves
            // the panel empty.
            if (_json.code == "1" && _json.data.Count > 0)
            {
                curBgDataList = _json.data;
                generatebgItem(curBgDataList);
            }
            else
            {
            }
        });
    }

    public void clearbgItem()
    {
        // Each item's texture is released before its GameObject is destroyed.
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
        // Lays items out in three columns 230 units apart and rows 390 units apart. For example,
        // i=4 gives row 1, column 1, at (0, -390). The loop runs backwards, so bgItemList holds
        // items in reverse data order.
        for (int i = _BgDataList.Count - 1; i >= 0; i--)
        {
            int hang = i / 3;
            int lie = i % 3;
            GameObject item = GameObject.Instantiate(bgItempref) as GameObject;
            item.transform.parent = Root;
            item.transform.localScale = new Vector3(1, 1, 1);
            item.transform.localPosition = new Vector3(-230 + (lie * 230), 0 - hang * 390, 0f);
            item.GetComponent<bgItemSelf>().toInit2(_BgDataList[i], null, this);
            // The item matching the current background starts selected.
            if (_BgDataList[i].assetname == this.bgAssetName)
            {
                item.GetComponent<bgItemSelf>().setSelect(true);
            }
            bgItemList.Add(item);
        }
    }

    public void setSelect(string _assetname)
    {
        for (int i = 0; i < bgItemList.Count; i++)
        {
            bgItemSelf _itemSelf = bgItemList[i].GetComponent<bgItemSelf>();
            if (_assetname == _itemSelf.curBgData.assetname)
            {
                _itemSelf.setSelect(true);
                // Every item whose asset name matches is selected and loaded, and all others are
                // deselected.
                loadbg(_itemSelf.curBgData.assetname, _itemSelf.curBgData.imgurl);
            }
            else
            {
                _itemSelf.setSelect(false);
            }
        }
    }

    public void backBtn_click()
    {
        toClose();
    }

    public void okBtn_click()
    {

    }
}
