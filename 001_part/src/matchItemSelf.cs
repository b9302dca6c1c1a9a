/*
 * Runs one match thumbnail in a scrolling list and the preview opened from it. The icon texture is
 * downloaded while the item sits near the centre and is swapped back to a white placeholder once
 * it scrolls far enough away. Clicking starts a multi-frame image load, and LoadHumanModel_v2020
 * with its coroutines builds a posed figure with clothing from asset bundles or OBJ pieces,
 * caching downloads under versioned local paths. These loads report progress only by writing
 * curState, which MainRun polls every frame from Update to show the result in a frameSelf child or
 * to raise an error toast. toDestoy and its helpers tear everything down and set flags that make a
 * coroutine still downloading discard its result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityExtension;
using UnityEngine;

public class matchItemSelf : MonoBehaviour
{
    /// <summary>
    /// Position in _LoadMatchFrameMgr2._unityDownLoads of the frame currently shown; toRotateFrame
    /// wraps it so it stays inside that array.
    /// </summary>
    public int frameIndex = 0;
    /// <summary>
    /// Created on the first 3D click and reused afterwards; MainRun polls it while curState is
    /// LoadFrameState.
    /// </summary>
    public LoadMatchFrameMgr _LoadMatchFrameMgr2 = null;
    public frameSelf curFrameSelf;
    /// <summary>
    /// The click handlers try curIMatchMgrInterface first, then curMatchMgr, then
    /// curMatchDisPlayMgr, and call only the first one that is set.
    /// </summary>
    public MatchMgr curMatchMgr;
    public MatchDisPlayMgr curMatchDisPlayMgr;
    public IMatchMgrInterface curIMatchMgrInterface;
    /// <summary>
    /// Position in the list; toInit2021 and toInit_display start the icon download at once only for
    /// index 0.
    /// </summary>
    public int index = 0;
    public UITexture mainUITex;
    public matchItemData _matchItemData;
    /// <summary>
    /// Item whose icon load is started from this item's download callback, so icons can load one
    /// after another down the list.
    /// </summary>
    public matchItemSelf nextmatchItemSelf;
    public GameObject icon3dBtn;
    //滚动管理
    public UIScrollView uIScrollView_card;
    private Transform _transform = null;
    //样式
    public MatchMgr.MatchShowStyle style;
    //加载状态
    private const int NormalState = 0;//无事件
    private const int LoadUnity3dState = 1;//加载unity3d
    private const int LoadOKState = 2;//加载完成
    private const int LoadErrorState = 3;//加载失败
    private const int LoadZipState = 4;//加载zip
    private const int LoadZipJudgeState = 5;//加载zip判断
    private const int LoadZipErrorState = 6;//加载失败
    private const int LoadFrameState = 7;//加载框
    //状态
    public int curState = NormalState;
    /// <summary>
    /// Counts down in LoadZipState so the zip loaders are checked at most about once per second.
    /// </summary>
    private float timer = 0f;
    private float DisW = 550f;
    //衣服
    private GameObject noneCloth;
    /// <summary>
    /// Guard for loadctr, so each icon download starts once until destroyTex clears it.
    /// </summary>
    public bool IsActive = false;
    public UnityDownLoad unityDownLoadTex = new UnityDownLoad();
    /// <summary>
    /// True while LoadClothModel is running; DestroyAllCloth sets IsNeedDestroyUpModel in that
    /// window so the coroutine unloads the bundle instead of building the clothing.
    /// </summary>
    public bool IsUpModelLoading = false;
    public bool IsNeedDestroyUpModel = false;
    public WWW www = null;
    public AssetBundle Upbundle = null;
    public GameObject UpObj = null;
    /// <summary>
    /// One loader per models_4dList entry in zip mode; LoadZipState waits until every loader
    /// reports "OK".
    /// </summary>
    public List<matchobjloadlogic> matchobjloadlogicList = new List<matchobjloadlogic>();

    //舞台
    public GameObject curMatchHuman = null;
    /// <summary>
    /// Same pair of flags as the clothing ones, used by LoadHumanModel and DestroyMatchModel.
    /// </summary>
    public bool IsMatchModelLoading = false;
    public bool IsNeedDestroyMatchModel = false;
    public AssetBundle matchmodelbundle = null;

    public string bgAssetName = string.Empty;
    public UnityDownLoad unityDownLoadTex_bg = new UnityDownLoad();
    public UnityDownLoad unityDownLoadTex_headmap = new UnityDownLoad();
    /// <summary>
    /// Compared in LoadHumanModel with the value stored in PlayerPrefs under the model name, to
    /// decide whether the cached bundle can be used.
    /// </summary>
    public string AssetVersion = string.Empty;
    public static string defaultBgAssetName = "BG19";
    public string poseid = string.Empty;

    public matchItemSelf()
    {

    }
    void Start()
    {
        // refeshLoad and refreshDestroy also fill _transform on demand, because they can run
        // before Start.
        _transform = transform;
    }

    void Update()
    {
        // Advances the load state machine once per frame.
        MainRun();
    }

    void MainRun2021()
    {
        // Handles only the frame, OK and error states; any other state leaves it idle.
        switch (curState)
        {
            case LoadFrameState:
                if (_LoadMatchFrameMgr2 != null)
                {
                    if (_LoadMatchFrameMgr2.getState() == LoadMatchFrameMgr.finishState)
                    {
                        frameIndex = 0;
                        BodyUIManager.getInstance().toRoateFront();//旋转人物模型
                        setFrameShow(_LoadMatchFrameMgr2._unityDownLoads[frameIndex].loadTex);
                        curState = LoadOKState;
                    }
                    else if (_LoadMatchFrameMgr2.curState == LoadMatchFrameMgr.errorState)
                    {
                        curState = LoadErrorState;
                    }
                }
                break;
            case LoadOKState:
                FindObjMgr.getConstantMgr()._loadMgr.toClose();
                curState = NormalState;
                break;
            case LoadErrorState:
                FindObjMgr.getConstantMgr()._toastMgr.toShow("加载失败，请重试！", -300, 2, 640, 70);
                FindObjMgr.getConstantMgr()._loadMgr.toClose();
                backIcon();
                curState = NormalState;
                break;
        }
    }

    void MainRun()
    {
        switch (curState)
        {
            // Waits for the frame loader. On finish it shows frame 0 and moves to OK, and on error
            // it moves to LoadErrorState. While the loader is null or still busy, the state stays
            // as it is and is checked again next frame.
            case LoadFrameState:
                if (_LoadMatchFrameMgr2 != null)
                {
                    if(_LoadMatchFrameMgr2.getState() == LoadMatchFrameMgr.finishState) {
                        frameIndex = 0;
                        BodyUIManager.getInstance().toRoateFront();//旋转人物模型
                        setFrameShow(_LoadMatchFrameMgr2._unityDownLoads[frameIndex].loadTex);
                        curState = LoadOKState;
                    }
                    else if (_LoadMatchFrameMgr2.curState == LoadMatchFrameMgr.errorState)
                    {
                        curState = LoadErrorState;
                    }   
                }
                break;
            // Waits until LoadhumanAsync has created curMatchHuman and LoadClothModel has created
            // UpObj. Both are left inactive by their loaders, so they are switched on here
            // together, and the match render texture is then shown in the frame.
            case LoadUnity3dState:
                if (curMatchHuman != null && UpObj != null)
                {
                    UpObj.SetActive(true);
                    curMatchHuman.SetActive(true);
                    BodyUIManager.getInstance().toRoateFront();//旋转人物模型
                    setFrameShow(FindObjMgr.getConstantMgr().getMatchRenderTexture());
                    curState = LoadOKState;
                }
                break;
            // Lasts a single frame: it closes the loading overlay and returns to idle.
            case LoadOKState:
                FindObjMgr.getConstantMgr()._loadMgr.toClose();
                curState = NormalState;
                break;
            // Shows the failure toast, closes the overlay and brings the icon back through
            // backIcon.
            case LoadErrorState:
                FindObjMgr.getConstantMgr()._toastMgr.toShow("加载失败，请重试！", -300, 2, 640, 70);
                FindObjMgr.getConstantMgr()._loadMgr.toClose();
                backIcon();
                curState = NormalState;
                break;
            case LoadZipState:
                // Throttle: with timer at 0 the first frame makes it negative, so it is reset to 1
                // and the check runs; the next frames return early until about a second has
                // passed.
                timer -= Time.deltaTime;
                if (timer < 0)
                {
                    timer = 1f;
                }
                else {
                    return;
                }
                // An "Error" state from any loader breaks the loop with LoadZipErrorState, and
                // okCount then stays below Count so that state is kept. If the list is empty,
                // okCount equals Count (both 0) and the code moves straight to the judge state.
                int okCount = 0;
                for (int i = 0; i < matchobjloadlogicList.Count;i++ )
                {
                    if (matchobjloadlogicList[i].getState() == "Error")
                    {
                        curState = LoadZipErrorState;
                        break;
                    }
                    else if (matchobjloadlogicList[i].getState() == "OK")
                    {
                        okCount++;
                    }
                }
                if (okCount == matchobjloadlogicList.Count)
                {
                    curState = LoadZipJudgeState;
                }
                break;
            case LoadZipJudgeState:
                // Waits for curMatchHuman. It then builds a container under the figure, mirrored
                // on x by the -1 scale, on the cloth layer and named after match_ids, holding one
                // mesh per loader.
                if (curMatchHuman != null)
                {
                    noneCloth = UnityEngine.Object.Instantiate(new GameObject());
                    noneCloth.name = _matchItemData.match_ids;
                    noneCloth.transform.parent = curMatchHuman.transform;
                    noneCloth.layer = LayerMask.NameToLayer("cloth");
                    noneCloth.transform.localScale = new Vector3(-1, 1, 1);
                    noneCloth.transform.localPosition = new Vector3(0, 0, 0);
                    noneCloth.name = _matchItemData.match_ids;

                    int len = matchobjloadlogicList.Count;
                    for (int i = 0; i < len;i++ )
                    {
                        // A primitive plane supplies the MeshFilter and MeshRenderer; its mesh is
                        // replaced with the loader's OBJ data, and its collider is removed.
                        GameObject go = GameObject.CreatePrimitive(PrimitiveType.Plane);
                        go.name = matchobjloadlogicList[i].objname;
                        if (go.GetComponent<BoxCollider>())
                        {
                            UnityEngine.Object.Destroy(go.GetComponent<BoxCollider>());
                        }

                        go.transform.parent = noneCloth.transform;
                        go.layer = LayerMask.NameToLayer("cloth");
                        go.transform.localScale = new Vector3(1, 1, 1);
                        go.transform.localPosition = new Vector3(0, 0, 0);
                        MeshFilter meshclothfilter = go.GetComponent<MeshFilter>();
                       
                        meshclothfilter.mesh.LoadOBJ(matchobjloadlogicList[i].lOBJData);
                        // Normals are recomputed from the geometry that was just loaded.
                        meshclothfilter.mesh.RecalculateNormals();

                        MeshRenderer mr = go.GetComponent<MeshRenderer>();
                        // Each piece takes the material built by its own loader.
                        mr.material = matchobjloadlogicList[i].getMaterail();
                    }
                    curMatchHuman.SetActive(true);
                    BodyUIManager.getInstance().toRoateFront();//旋转人物模型
                    setFrameShow(FindObjMgr.getConstantMgr().getMatchRenderTexture());
                    curState = LoadOKState;
                }
                break;
            case LoadZipErrorState:
                // Shows the toast and closes the overlay; unlike LoadErrorState it does not call
                // backIcon.
                FindObjMgr.getConstantMgr()._toastMgr.toShow("加载失败，请重试！", -300, 2, 640, 70);
                FindObjMgr.getConstantMgr()._loadMgr.toClose();
                curState = NormalState;
                break;
        }
    }

    /// <summary>
    /// Binds the item to an interface owner. When index is 0 the icon download starts at once, and
    /// its callback can then start the next item's download through nextmatchItemSelf.
    /// </summary>
    public void toInit2021(matchItemData tempmatchItemData, int count, MatchMgr.MatchShowStyle tempstyle, IMatchMgrInterface _IMatchMgrInterface)
    {
        _matchItemData = tempmatchItemData;
        curIMatchMgrInterface = _IMatchMgrInterface;
        index = count;
        gameObject.name = tempmatchItemData.match_ids;
        style = tempstyle;
        setShowStyle(tempstyle);
        if (index == 0)
        {
            loadctr();
        }
    }
    /// 设置参数
	public void toInit(matchItemData tempmatchItemData,int i,int count, MatchMgr.MatchShowStyle tempstyle,MatchMgr _MatchMgr)
	{
        // Stores the data and owner and applies the style, but does not start any download.
        _matchItemData = tempmatchItemData;
        curMatchMgr = _MatchMgr;
        index = count;
        gameObject.name = tempmatchItemData.match_ids;

        style = tempstyle;
        setShowStyle(tempstyle);
	}

    public void toInit_display(matchItemData tempmatchItemData, int i,MatchMgr.MatchShowStyle tempstyle, MatchDisPlayMgr _MatchDisPlayMgr)
    {
        // Like toInit2021, but the owner is stored in curMatchDisPlayMgr and index comes from i;
        // curIMatchMgrInterface is left unset.
        _matchItemData = tempmatchItemData;
        curMatchDisPlayMgr = _MatchDisPlayMgr;
        index = i;
        style = tempstyle;
        setShowStyle(tempstyle);
        if (index == 0)
        {
            loadctr();
        }
    }

    //////设置样式
	public void setShowStyle(MatchMgr.MatchShowStyle _style)
	{
		// The 3D button is visible only in CARD style.
		style = _style;
		if(style == MatchMgr.MatchShowStyle.CARD)
		{
			icon3dBtn.SetActive(true);
		}
		else
		{
			icon3dBtn.SetActive(false);
		}
	}

    ///设置下个预览图
    public void setNextmatchItemSelf(matchItemSelf _nextmatchItemSelf)
    {
        nextmatchItemSelf = _nextmatchItemSelf;
    }
    ///刷新加载效果
    public void refeshLoad()
    {
        if(_transform == null)
        {
            _transform = transform;
        }
        // Thumbnails load within ±2 world units of the centre and are freed only past ±2.5 (CARD)
        // or ±3 (TILE). The gap between the two bands keeps a card sitting near the edge from
        // loading and freeing on alternate refreshes.
        if(style == MatchMgr.MatchShowStyle.CARD && _transform.position.x > -2f && _transform.position.x < 2)
        {
            loadctr();
        }
        else if(style == MatchMgr.MatchShowStyle.TILE && _transform.position.y > -2.5f && _transform.position.y < 2)
        {
            loadctr();
        }
    }
    ///刷新销毁
    public void refreshDestroy(bool isallforce = false)
    {
        if (_transform == null)
        {
            _transform = transform;
        }
        // isallforce frees the icon wherever the item is. Otherwise a card at x = 2.7 is freed,
        // while a tile at y = 2.8 is kept because the TILE limit is 3.
        if (isallforce)
        {
            destroyTex();
        }
        else if (style == MatchMgr.MatchShowStyle.CARD && (_transform.position.x > 2.5f || _transform.position.x < -2.5f))
        {
            destroyTex();
        }
        else if (style == MatchMgr.MatchShowStyle.TILE && (_transform.position.y > 3f || _transform.position.y < -3))
        {
            destroyTex();
        }
    }

    public void loadctr()
    {
        // Sets IsActive before the download starts, so a second call made during the download does
        // not start another one.
        if (IsActive == false)
        {
            IsActive = true;
            downLoadmatchIcon();
        }
    }
    /// <summary>
    /// 获得线上Icon地址
    /// </summary>
    public string getIconUrl()
    {
        // Builds the same remote path that downloadmatchIcon uses.
        string url = ConstantMgr.url_data + "match_icon/" + getIconName();
        return url;
    }
    public string getIconName()
    {
        // Only an exactly empty mainIcon falls back to match_ids plus ".jpg".
        string name = _matchItemData.mainIcon;
        if (name == string.Empty)
        {
            name = _matchItemData.match_ids + ".jpg";
        }
        return name;
    }
	private void downLoadmatchIcon()
	{
        MonoBehaviour _MonoBehaviour = FindObjMgr.getConstantMgr();
        string assetname = getIconName();
        // The local cache path puts the asset version in front of the file name, so each version
        // is cached in its own file.
        string tempPath = ConstantMgr.getLocalTempFoldPath() + "match_icon/" + _matchItemData.getAssetVersion() + assetname;
        string url = ConstantMgr.url_data + "match_icon/" + assetname;
		unityDownLoadTex.toStartLoadTex(_MonoBehaviour,tempPath,url,(UnityDownLoad.LoadStateType result, Texture2D loadTex) =>
		{
            switch (result)
            {
                case UnityDownLoad.LoadStateType.LoadSuccess:
                    // On success the icon gets the texture and a full-white tint, passed through
                    // myTools.getColor255To1.
                    mainUITex.mainTexture = loadTex;
                    mainUITex.color = myTools.getColor255To1(new Color(255, 255, 255, 255));
                break;
            }
            ////可以加载下一个icon
            if(curIMatchMgrInterface != null && curIMatchMgrInterface.getClassName() == "MatchDisPlayMgr" && nextmatchItemSelf != null)
            {
                nextmatchItemSelf.loadctr();
            }
		}
		, true);
	}

    ///销毁图片
    public void destroyTex(bool IsDestroyImmediate = true)
    {
        // Clearing IsActive lets a later loadctr download the icon again.
        IsActive = false;
        if (unityDownLoadTex != null)
        {
            unityDownLoadTex.toDestroy(false);
        }
        // With IsDestroyImmediate the icon shows the shared white texture with a grey tint of 230
        // in place of the freed image.
        if (IsDestroyImmediate)
        {
            mainUITex.mainTexture = null;
            mainUITex.mainTexture = FindObjMgr.getConstantMgr().whiteTex;
            mainUITex.color = myTools.getColor255To1(new Color(230, 230, 230, 255));
        }
    }

    /// 单击事件
    public void matchBtn_OnClick()
	{
        // Clicks are ignored while ConstantMgr.IsAppPause is set. In CARD style the owner handles
        // the click; any other style opens the 3D preview directly.
        if (ConstantMgr.IsAppPause == false)
        {
            if (style == MatchMgr.MatchShowStyle.CARD)
            {
                
                if (curIMatchMgrInterface != null)
                {
                    curIMatchMgrInterface.matchBtnLogic(this.gameObject);
                }
                else if (curMatchMgr != null)
                {
                    curMatchMgr.matchBtnLogic(this.gameObject);
                }
                else if (curMatchDisPlayMgr != null)
                {
                    curMatchDisPlayMgr.matchBtnLogic(this.gameObject);
                }
            }
            else
            {
                icon3dBtn_OnClick();
            }
        }
	}

    /// 放大单击事件
    public void icon3dBtn_OnClick()
    {
        // Shows the loading overlay and has the owner close other previews and record this item.
        // It then resets the root rotation and starts the frame load. toRotateFrame(0, true)
        // indexes _unityDownLoads, so toLoad must have filled that array by this point. MainRun
        // then finishes the load through LoadFrameState.
        FindObjMgr.getConstantMgr()._loadMgr.toShow(string.Empty);
        if (curIMatchMgrInterface != null)
        {
            curIMatchMgrInterface.closeAllModelShow();
            curIMatchMgrInterface.set_matchItemSelf(this);
        }
        else if (curMatchMgr != null)
        {
            curMatchMgr.closeAllModelShow();
            curMatchMgr.set_matchItemSelf(this);
        }
        else if (curMatchDisPlayMgr != null)
        {
            curMatchDisPlayMgr.closeAllModelShow();
            curMatchDisPlayMgr.set_matchItemSelf(this);
        }
        FindObjMgr.getConstantMgr().MatchRoot.localEulerAngles = new Vector3(0, 0, 0);
        if (_LoadMatchFrameMgr2 == null)
        {
            _LoadMatchFrameMgr2 = new LoadMatchFrameMgr();
        }
        _LoadMatchFrameMgr2.toLoad(_matchItemData);
        toRotateFrame(0, true);
        curState = LoadFrameState;
    }

    ///返回主页
    public void iconrotateBtn_OnClick()
    {
        // Restores the icon, turns off the match camera, closes the frame, then frees clothing,
        // figure and frames through toDestoy.
        mainUITex.gameObject.SetActive(true);
        FindObjMgr.getConstantMgr().setMatchCameraActive(false);
        if(curFrameSelf != null)
        {
            curFrameSelf.toClose();
        }

        toDestoy();
    }

    public void backIcon()
    {
        // Restores the icon and closes the frame, but keeps the loaded assets and leaves the
        // camera as it is.
        mainUITex.gameObject.SetActive(true);
        if(curFrameSelf != null)
        {
            curFrameSelf.toClose();
        }
    }

    //设置框显示
    private void setFrameShow(Texture _t2d)
    {
        // The icon is hidden while the frame shows the texture, so exactly one of the two is
        // visible.
        mainUITex.gameObject.SetActive(false);
        getFrameSelf().toShow(_t2d, this);
    }
    //得到Frame
    private frameSelf getFrameSelf()
    {
        // Instantiates the "UI/FrameTexture" prefab under this item at zero offset and unit scale
        // on first use, then reuses it.
        if (curFrameSelf == null)
        {
            GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("UI/FrameTexture"));
            go.transform.SetParent(transform);
            go.transform.localPosition = new Vector3(0, 0, 0);
            go.transform.localScale = new Vector3(1, 1, 1);
            curFrameSelf = go.GetComponent<frameSelf>();
        }
        return curFrameSelf;
    }


    /// <summary>
    /// 加载背景图
    /// </summary>
    public void loadbg(string _assetname, string _imgurl = "")
    {
    }
    /// <summary>
    /// 下载背景图
    /// </summary>
    private void downLoadbgTEX(string _assetname, string _imgurl = "")
    {
        MonoBehaviour _MonoBehaviour = FindObjMgr.getConstantMgr();
        if (unityDownLoadTex_bg != null)
        {
            // The downloader is reset first so that a new request is not blocked by an earlier
            // one.
            unityDownLoadTex_bg.toReset();////为确保读取背景 先重置一下
        }
        string tempPath = ConstantMgr.getLocalTempFoldPath() + "bg/match_" + _assetname + ".jpg";
        string url = ConstantMgr.url_data + "bg/match_" + _assetname + ".jpg";
        tempPath = string.Empty;
        // When _imgurl is not empty, it replaces the URL built from the asset name.
        if (_imgurl != string.Empty)
        {
            url = _imgurl;
        }
        unityDownLoadTex_bg.toStartLoadTex(_MonoBehaviour, tempPath, url, (UnityDownLoad.LoadStateType result, Texture2D loadTex) =>
        {
            switch (result)
            {
                case UnityDownLoad.LoadStateType.LoadSuccess:

                    break;
            }
        }
        , true);
    }

    /// <summary>
    /// 加载衣服模型
    /// </summary>
    public IEnumerator LoadClothModel()
    {
        // A bundle from an earlier call is fully unloaded before the new download starts.
        if (Upbundle != null)
        {
            Upbundle.Unload(true);
            Upbundle = null;
        }
        IsUpModelLoading = true;
        string matchname = _matchItemData.match_ids;
		string matchclothname = matchname;
        
        string filepath = ConstantMgr.url_assets + "match_cloth/" + ConstantMgr.G_Platform + "/" + matchclothname + ".unity3d";
        string templocalpath = ConstantMgr.getLocalTempFoldPath() + _matchItemData.getAssetVersion() + matchclothname + ".unity3d";

        string folddir = Path.GetDirectoryName(templocalpath);
        // The cache directory is created up front so that CreateModelFile can write the bundle
        // after a network load.
        if (!FilesHelper.DirectoryIsExists(folddir))
        {
            FilesHelper.CreateDirectory(folddir);
        }
        string curPath = filepath;
        bool IsNetLoad = false;
        FileInfo sourceFileInfo = new FileInfo(templocalpath);
        if (!sourceFileInfo.Exists)
        {
            curPath = filepath;
            IsNetLoad = true;
        }
        else
        {
            curPath = myTools.getFileProtocol() + templocalpath;
        }
        // When ConstantMgr.IsZS is false the network copy is always used, even if a cached file
        // exists.
        if (!ConstantMgr.IsZS)
        {
            curPath = filepath;
            IsNetLoad = true;
        }
        Debug.Log("LoadUpModel>>>curPath:" + curPath);
        www = new WWW(curPath);
        yield return www;
        if (www.error == null)
        {
            try
            {
                Upbundle = www.assetBundle;
                if (IsNeedDestroyUpModel == false)
                {
                    // Nothing is built if a teardown was requested during the download. If
                    // curMatchHuman does not exist yet, LoadHumanModel attaches UpObj to the
                    // figure later.
                    GameObject go = (GameObject)Upbundle.LoadAsset(matchclothname);
                    UpObj = UnityEngine.Object.Instantiate(go);
                    UpObj.name = matchclothname;
                    if (curMatchHuman != null)
                    {
                        UpObj.transform.parent = curMatchHuman.transform;
                    }
                    UpObj.transform.localScale = new Vector3(1, 1, 1);
                    UpObj.transform.localPosition = new Vector3(0, 0, 0);
                    UpObj.layer = LayerMask.NameToLayer("cloth");

                    // Only direct children get the cloth layer and have their shader looked up
                    // again by name; deeper descendants are left as they are.
                    for (int i = 0; i < UpObj.transform.childCount; i++)
                    {
                        GameObject child = UpObj.transform.GetChild(i).gameObject;
                        child.layer = LayerMask.NameToLayer("cloth");
                        if (child.GetComponent<Renderer>())
                        {
                            if (Application.isMobilePlatform)
                            {
                                child.GetComponent<Renderer>().material.shader = Shader.Find(child.GetComponent<Renderer>().material.shader.name);
                            }
                            else
                            {
                                child.GetComponent<Renderer>().material.shader = Shader.Find(child.GetComponent<Renderer>().material.shader.name);
                            }
                        }
                    }

                    if (UpObj.GetComponent<Renderer>())
                    {
                        Material[] uppertempmatAtt = UpObj.GetComponent<Renderer>().materials;
                        for (int i = 0; i < uppertempmatAtt.Length; i++)
                        {
                            string str = uppertempmatAtt[i].name;
                            // A '$' in the material name carries a shader id: for example "coat$05
                            // (Instance)" splits so that its last part is "05 (Instance)", and the
                            // first two characters, "05", go to GlobalData.getShaderNameByIndex.
                            // If the last part is shorter than two characters, Substring throws
                            // and the catch sets LoadZipErrorState.
                            if (str.Contains("$"))
                            {
                                string[] strHZArr = str.Split(new char[] { '$' });
                                string curShaderID = strHZArr[strHZArr.Length - 1];
                                curShaderID = curShaderID.Substring(0, 2);
                                string curShaderName = GlobalData.getShaderNameByIndex(curShaderID);
                                uppertempmatAtt[i].shader = Shader.Find(curShaderName);
                            }
                            else if (uppertempmatAtt[i].shader.name == string.Empty)
                            {
                                uppertempmatAtt[i].shader = Shader.Find("Unlit/DoubleTexture");
                            }
                            else
                            {
                                uppertempmatAtt[i].shader = Shader.Find(uppertempmatAtt[i].shader.name);
                            }
                        }
                    }
                    // Left inactive until MainRun's LoadUnity3dState switches it on together with
                    // the figure.
                    UpObj.SetActive(false);
                    // Only bytes that came from the network are written to the cache.
                    if (www.isDone && IsNetLoad)
                    {
                        byte[] upperbytes = www.bytes;
                        myTools.CreateModelFile(templocalpath, upperbytes);
                    }
                }
                else
                {
                    IsNeedDestroyUpModel = false;
                    if (Upbundle != null)
                    {
                        // On this discard path the bundle is unloaded with false, which keeps any
                        // assets already loaded from it.
                        Upbundle.Unload(false);
                        Upbundle = null;
                    }
                }

            }
            catch (Exception e)
            {
                curState = LoadZipErrorState;
                Debug.LogError("e.Message:" + e.Message);
            }
        }
        else
        {
            curState = LoadErrorState;
            Debug.LogError("www.error:" + www.error);
        }
        // Both flags are reset on every path, so a teardown request only ever affects the download
        // that was running when it was made.
        IsNeedDestroyUpModel = false;
        IsUpModelLoading = false;

    }


    public void LoadHumanModel_v2020()
    {
        // Removes the previous figure. The head comes from the pose table unless the match data
        // supplies both head_id and headmap. The headmap download then continues in
        // LoadhumanAsync.
        if (curMatchHuman != null)
        {
            DestroyImmediate(curMatchHuman);
        }

        string pose = _matchItemData.action;
        headmapData _headmapData = getHeadInfoBypose(pose);
        string head_id = _headmapData.head_id;
        string headmap = _headmapData.headmap;

        if (_matchItemData.head_id != string.Empty && _matchItemData.headmap != string.Empty)
        {
            head_id = _matchItemData.head_id;
            headmap = _matchItemData.headmap;
        }

        downLoadheadmap(head_id, headmap);
    }

    void downLoadheadmap(string head_id, string assetname)
    {
        MonoBehaviour _MonoBehaviour = FindObjMgr.getConstantMgr();
        if (unityDownLoadTex_headmap != null)
        {
            // Any earlier headmap download is destroyed before this one starts.
            unityDownLoadTex_headmap.toDestroy(false, true);
        }
        /////////////////////检查人物图片
        string tempPath = Application.persistentDataPath + "/humanmap/" + _matchItemData.headmapversion + assetname;
        string url = ConstantMgr.url_data + "humanmap/" + assetname;
        unityDownLoadTex_headmap.toStartLoadTex(_MonoBehaviour, tempPath, url, (UnityDownLoad.LoadStateType result, Texture2D loadTex) =>
        {
            switch(result)
            {
                case UnityDownLoad.LoadStateType.LoadSuccess:
                    StartCoroutine(LoadhumanAsync(loadTex));
                    break;
                case UnityDownLoad.LoadStateType.LoadFailed:
                    // A failed headmap sends the state machine to LoadErrorState.
                    curState = matchItemSelf.LoadErrorState;
                    break;
            }
        }, true);
    }
    IEnumerator LoadhumanAsync(Texture2D loadTex)
    {
        // Loads the Resources prefab named after the sex plus "_Match_Animation", places it under
        // MatchRoot at a uniform scale of 80, and passes the pose and head texture to its
        // MatchHumanMgr.
        string loadname =  _matchItemData.sex + "_Match_Animation";
        ResourceRequest request = Resources.LoadAsync(loadname);
        yield return request;
        GameObject humanprefab = request.asset as GameObject;
        if (humanprefab)
        {
            string pose = _matchItemData.action;
            
            curMatchHuman = GameObject.Instantiate(humanprefab);
            curMatchHuman.name = pose;
            curMatchHuman.transform.parent = FindObjMgr.getConstantMgr().MatchRoot;
            curMatchHuman.transform.localPosition = new Vector3(0, 0, 0);
            curMatchHuman.transform.localScale = new Vector3(80, 80, 80);

            MatchHumanMgr humanmgr = curMatchHuman.GetComponent<MatchHumanMgr>();
            humanmgr.toShow(pose, GlobalData.SEX, loadTex);
            // The branch is chosen by modeltype. "unity" loads a clothing bundle, and "zip" or
            // empty loads OBJ pieces. curState is set before the coroutine starts, so MainRun
            // begins polling at once. For any other modeltype, curState is left unchanged.
            if (_matchItemData.modeltype == "unity")
            {
                curState = LoadUnity3dState;
                //加载衣服
                StartCoroutine(LoadClothModel());
            }
            else if(_matchItemData.modeltype == "zip" || _matchItemData.modeltype == string.Empty)
            {
                curState = LoadZipState;
                //加载
                matchobjloadlogicList.Clear();
                // With an empty models_4dList the item falls back to bundle mode and rewrites
                // modeltype to "unity" on the shared match data.
                List<models4dData> mdList = _matchItemData.models_4dList;
                if (mdList.Count > 0)
                {
                    for (int i = 0; i < mdList.Count;i++ )
                    {
                        matchobjloadlogic mml = new matchobjloadlogic();
                        mml.toLoad(_matchItemData, mdList[i]);
                        matchobjloadlogicList.Add(mml);
                    }
                }
                else
                {
                    //以防万一
                    Debug.Log("以防万一");
                    _matchItemData.modeltype = "unity";
                    curState = LoadUnity3dState;
                    //加载衣服
                    StartCoroutine(LoadClothModel());
                }
            }
        }
        else
        {
            // A missing prefab leaves no figure and reports LoadErrorState.
            curState = LoadErrorState;
        }
    }

    private headmapData getHeadInfoBypose(string pose)
    {
        // Defaults depend on FittingMgr.sexStr. A listed pose overrides them whatever the sex
        // string is; for example "match_1_C" gives head_id "1981". An unlisted pose keeps the
        // default.
        string head_id = "26";
        string headmap = "female_head_26.png";
        if (FittingMgr.sexStr == "male")
        {
            head_id = "26";
            headmap = "male_head_3574.jpg";
        }
        switch (pose)
        {
            case "match_0_E":
                head_id = "26";
                headmap = "female_head_26.png";
                break;
            case "match_0_F":
                head_id = "160";
                headmap = "female_head_160.png";
                break;
            case "match_0_I":
                head_id = "257";
                headmap = "female_head_257.png";
                break;
            case "match_0_H":
                head_id = "437";
                headmap = "female_head_437.png";
                break;
            case "match_0_B":
                head_id = "498";
                headmap = "female_head_498.png";
                break;
            case "match_0_C":
                head_id = "574";
                headmap = "female_head_574.png";
                break;
            case "match_0_G":
                head_id = "582";
                headmap = "female_head_582.png";
                break;
            case "match_0_A":
                head_id = "909";
                headmap = "female_head_909.png";
                break;
            case "match_1_B":
                head_id = "1438";
                headmap = "male_head_1438.jpg";
                break;
            case "match_1_H":
                head_id = "3574";
                headmap = "male_head_3574.jpg";
                break;
            case "match_1_C":
                head_id = "1981";
                headmap = "male_head_1981.png";
                break;
            case "match_1_D":
                head_id = "2035";
                headmap = "male_head_2035.jpg";
                break;
            case "match_1_E":
                head_id = "2270";
                headmap = "male_head_2270.png";
                break;
            case "match_1_A":
                head_id = "2952";
                headmap = "male_head_2952.png";
                break;
            case "match_1_F":
                head_id = "3295";
                headmap = "male_head_3295.jpg";
                break;
            case "match_1_G":
                head_id = "3303";
                headmap = "male_head_3303.jpg";
                break;
        }
        headmapData _headmapData = new headmapData();
        _headmapData.head_id = head_id;
        _headmapData.headmap = headmap;
        return _headmapData;
    }

    /// <summary>
    /// 加载模特模型
    /// </summary>
    public IEnumerator LoadHumanModel()
    {
        // The cache is trusted only if the file exists and PlayerPrefs holds AssetVersion under
        // the model name. Otherwise the bundle is fetched and the stored version is updated. For
        // example, a stored "v1" with AssetVersion "v2" means a network load, and "v2" is stored.
        if (matchmodelbundle != null)
        {
            matchmodelbundle.Unload(true);
            matchmodelbundle = null;
        }
        IsMatchModelLoading = true;
        string modelname = _matchItemData.action;
        string filepath = ConstantMgr.url_assets + "match_cloth/" + ConstantMgr.G_Platform + "/" + modelname + ".unity3d";
        string templocalpath = ConstantMgr.getLocalTempFoldPath() + "match_cloth/" + _matchItemData.getAssetVersion() + modelname + ".unity3d";
        string folddir = Path.GetDirectoryName(templocalpath);
        if (!FilesHelper.DirectoryIsExists(folddir))
        {
            FilesHelper.CreateDirectory(folddir);
        }
        string curPath = filepath; bool IsNetLoad = true;
        FileInfo sourceFileInfo = new FileInfo(templocalpath);
        if (!sourceFileInfo.Exists)
        {
            IsNetLoad = true;
            curPath = filepath;
            PlayerPrefs.SetString(modelname, AssetVersion);
        }
        else
        {
            if (PlayerPrefs.HasKey(modelname))
            {
                string localstr = PlayerPrefs.GetString(modelname);
                if (AssetVersion != localstr)
                {
                    curPath = filepath;
                    IsNetLoad = true;
                    PlayerPrefs.SetString(modelname, AssetVersion);
                }
                else
                {
                    curPath = myTools.getFileProtocol() + templocalpath;
                }
            }
            else
            {
                curPath = filepath;
                IsNetLoad = true;
                PlayerPrefs.SetString(modelname, AssetVersion);
            }
        }
        Debug.Log("model curPath:" + curPath);
        WWW www = new WWW(curPath);
        yield return www;
        if (www.error == null)
        {
            Debug.LogError("modelname:" + modelname);
            try
            {
                matchmodelbundle = www.assetBundle;
                if (IsNeedDestroyMatchModel == false)
                {
                    // The bundle's main asset is used when it has one; otherwise the asset named
                    // after the model is loaded.
                    if (matchmodelbundle.mainAsset != null)
                    {
                        curMatchHuman = (GameObject)UnityEngine.Object.Instantiate(matchmodelbundle.mainAsset);
                    }
                    else
                    {
                        curMatchHuman = (GameObject)UnityEngine.Object.Instantiate(matchmodelbundle.LoadAsset(modelname));
                    }
                    curMatchHuman.transform.parent = FindObjMgr.getConstantMgr().MatchRoot;
                    curMatchHuman.transform.localScale = new Vector3(80, 80, 80);
                    curMatchHuman.layer = LayerMask.NameToLayer("cloth");
                    // Only direct children are moved to the cloth layer, while the shader pass
                    // below covers every MeshRenderer in the hierarchy.
                    for (int i = 0; i < curMatchHuman.transform.childCount; i++)
                    {
                        GameObject child = curMatchHuman.transform.GetChild(i).gameObject;
                        child.layer = LayerMask.NameToLayer("cloth");
                    }
                    MeshRenderer[] meshs = curMatchHuman.transform.GetComponentsInChildren<MeshRenderer>();
                    foreach (MeshRenderer mesh in meshs)
                    {
                        Material[] tempmatAtt = mesh.materials;
                        for (int j = 0; j < tempmatAtt.Length; j++)
                        {
                            string str = tempmatAtt[j].name;
                            if (str.Contains("$"))
                            {
                                string[] strHZArr = str.Split(new char[] { '$' });
                                string curShaderID = strHZArr[strHZArr.Length - 1];
                                curShaderID = curShaderID.Substring(0, 2);
                                string curShaderName = GlobalData.getShaderNameByIndex(curShaderID);
                                tempmatAtt[j].shader = Shader.Find(curShaderName);
                            }
                            else if (tempmatAtt[j].shader.name == string.Empty)
                            {
                                tempmatAtt[j].shader = Shader.Find("Unlit/DoubleTexture");
                            }
                            else
                            {
                                // Shader.ToString returns the name followed by a space and the
                                // type in parentheses, so cutting at the last space leaves the
                                // bare shader name to look up.
                                tempmatAtt[j].shader = Shader.Find(tempmatAtt[j].shader.ToString().Substring(0, tempmatAtt[j].shader.ToString().LastIndexOf(' ')));
                            }
                        }
                    }

                    //加上衣服
                    if (UpObj != null)
                    {
                        UpObj.transform.parent = curMatchHuman.transform;
                        UpObj.transform.localScale = new Vector3(1, 1, 1);
                        UpObj.transform.localPosition = new Vector3(0, 0, 0);
                    }
                    // Kept inactive until MainRun shows it.
                    curMatchHuman.SetActive(false);
                    if (www.isDone && IsNetLoad)
                    {
                        byte[] matchmodelbytes = www.bytes;
                        myTools.CreateModelFile(templocalpath, matchmodelbytes, IsNetLoad);
                    }
                }
                else
                {
                    IsNeedDestroyMatchModel = false;
                    if (matchmodelbundle != null)
                    {
                        // Unlike the clothing discard, this one unloads the bundle together with
                        // its loaded assets.
                        matchmodelbundle.Unload(true);
                        matchmodelbundle = null;
                    }
                }

            }
            catch (Exception e)
            {
                curState = LoadErrorState;
                Debug.LogError("e.Message:" + e.Message);
            }
            Debug.Log("modelname2222:" + modelname);
        }
        else
        {
            curState = LoadErrorState;
            Debug.LogError("www.error:" + www.error);
        }
        IsNeedDestroyMatchModel = false;
        IsMatchModelLoading = false;

    }

    public void toDestoy()
    {
        // Frees clothing first, then the figure, then the frame images.
        DestroyAllCloth();
        DestroyMatchModel();
        DestroyFrameImg();
    }

    //销毁图片集合
    void DestroyFrameImg()
    {
        if (_LoadMatchFrameMgr2 != null)
        {
            _LoadMatchFrameMgr2.toDestroy();
        }
    }

    //销毁衣服
    void DestroyAllCloth()
    {
        // If the clothing coroutine is still downloading, the flag makes it discard its bundle
        // when the download finishes.
        if (IsUpModelLoading)
        {
            IsNeedDestroyUpModel = true;
        }
        if (UpObj != null)
        {
            DestroyImmediate(UpObj);
            UpObj = null;
        }
        if (Upbundle != null)
        {
            Upbundle.Unload(true);
            Upbundle = null;
        }
        // Each zip loader is told to destroy its data, but the list keeps its entries until
        // LoadhumanAsync clears it.
        if (matchobjloadlogicList.Count > 0)
        {
            for (int i = 0; i < matchobjloadlogicList.Count; i++)
            {
                matchobjloadlogicList[i].toDestory();
            }
        }
        myTools.UnloadUnusedAssets(string.Empty);
    }
    void DestroyMatchModel()
    {
        // Once destroyed, Unity's overloaded null check treats curMatchHuman as null, and the zip
        // clothing container parented to it is destroyed along with it.
        if (curMatchHuman != null)
        {
            DestroyImmediate(curMatchHuman);
        }
        if (IsMatchModelLoading)
        {
            IsNeedDestroyMatchModel = true;
        }
        if (matchmodelbundle != null)
        {
            matchmodelbundle.Unload(true);
            matchmodelbundle = null;
        }
        myTools.UnloadUnusedAssets(string.Empty);
    }


    public void toRotateFrame(float dir, bool isfront = false)
    {
        // A positive dir steps back and a negative dir steps forward, wrapping at both ends; for
        // example, with 8 frames at index 0 a positive dir gives index 7. isfront then forces
        // index 0. _LoadMatchFrameMgr2 must not be null here.
        if (dir > 0)
        {
            frameIndex--;
        }
        else if (dir < 0)
        {
            frameIndex++;
        }
        if (frameIndex < 0)
        {
            frameIndex = _LoadMatchFrameMgr2._unityDownLoads.Length - 1;
        }
        if (frameIndex >= _LoadMatchFrameMgr2._unityDownLoads.Length)
        {
            frameIndex = 0;
        }
        if (isfront)
        {
            frameIndex = 0;
        }
        getFrameSelf().updateFrameTex(_LoadMatchFrameMgr2._unityDownLoads[frameIndex].loadTex);

    }
}
