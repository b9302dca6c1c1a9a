/*
 * Runs the goods-list screen: it asks the server for a clothes list by sex, by category tag or by
 * keyword, and lays the results out as a two-column grid of item prefabs under ItemRootTrans.
 * Before a new grid is built, the old items are destroyed and clothesDataList is replaced.
 * generateClothItem then tells the shared refresh manager where the next page starts.
 * clothesObjList records the spawned items, and updateLoad and updateRelease walk it so each item
 * loads or frees its images as scrolling starts and stops or the screen closes. Requests that
 * return "ERROR" are sent again once, through the isfirstpost flag.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Serializable holder for one fitting choice: cloth kind, size and colour indices, the item's data
/// and two names. The fields are public, so they are still serialized even though they are hidden
/// in the Inspector.
/// </summary>
[Serializable]
public class FitInfo
{
    [HideInInspector] public int clothKind = 0;
    [HideInInspector] public int sizeIndex;
    [HideInInspector] public int colorIndex;
    [HideInInspector] public goodsItemData _goodsItemData;
    [HideInInspector] public string clothName = string.Empty;
    [HideInInspector] public string curCoat = string.Empty;
}


public class GoodsMgr : MonoBehaviour
{
    public UILabel basketnumLabel;
    public GameObject typeTagRoot;
    public GameObject tagItempref;
    public Transform UIWrapContent;
    public GameObject zcSprite;
    public GameObject endSprite;
    public GoodsSearchMgr _GoodsSearchMgr;
    public GoodsTypeMgr _GoodsTypeMgr;
    public GameObject goodsVertical;
    public UILabel basketTipLabel;
    /// <summary>
    /// Vertical spacing between grid rows in local units; an item in row r sits at y = -r * 550.
    /// </summary>
    int Dis_H = 550;
    int Dis_W = 360;
    public static bool IsNeedUpdate = false;
    public GameObject goodsItemprefab;
    public Transform ItemRootTrans;
    public UIScrollView mUIScrollView;
    public UIScrollBar scrollBar;
    public Texture loadTex;
    /// <summary>
    /// Holds the items from the last successful list response. clothesObjList holds the spawned
    /// objects built from it, in grid order.
    /// </summary>
    public List<goodsItemData> clothesDataList = new List<goodsItemData>(); 
    public List<GameObject> clothesObjList = new List<GameObject>();
    /// <summary>
    /// Filled by getFirstClothdata and cleared before each of its requests, so it stays empty if
    /// the request fails or returns a code other than 1.
    /// </summary>
    public List<matchItemData> firstClothMatchList = new List<matchItemData>();
    //按类型推荐----单品，搭配，虚拟
    public List<goodsItemData>[] tuijianCoth = new List<goodsItemData>[3];
    public bool[] IsFirStLoadCloth = new bool[2];

    /// <summary>
    /// -1 means the panel has not been disabled yet, so the first OnEnable never resets the scroll
    /// view.
    /// </summary>
    private int lastSex = -1;

    void OnEnable()
    {
        // Resets the scroll view only when GlobalData.SEX differs from the value stored at the
        // last OnDisable.
        if (lastSex != -1 && lastSex != GlobalData.SEX)
        {
            mUIScrollView.ResetPosition();
        }
    }

    void OnDisable()
    {
        lastSex = GlobalData.SEX;
    }

    //此界面初始化
    public void toInit(string sexstr)
    {
        Debug.Log("GoodsMgr>toInit>sexstr:" + sexstr);
        // Sends the clothes-list request, starts the category menu load, then sends the
        // first-cloth match request; this method does not wait for any of them to finish.
        getClothesData(sexstr);
        _GoodsTypeMgr.toInit();
        getFirstClothdata(sexstr, true);
    }

    //加载页面，获取衣服列表
    public void getClothesData(string sexstr, bool isfirstpost = true)
    {
        // The old grid is removed before the request goes out, so nothing stale is shown while the
        // response is pending.
        clearClothItem();
        scrollBar.value = 0;
        mUIScrollView.ResetPosition();
        NordedexApi.getInstance(null).clothesData(sexstr, 1, string.Empty, delegate (string result)
        {
            try
            {
                BasketSKUMgr sm = FindObjMgr.getConstantMgr()._basketSKUMgr;
                // On "ERROR" the active basket list is emptied and the same request is sent once
                // more with isfirstpost false. A second failure just returns and leaves the grid
                // empty.
                if (result == "ERROR")
                {
                    //加载列表网络请求失败，请清除试衣篮缓存
                    FindObjMgr.getConstantMgr()._basketSKUMgr.basketSkuDataList.Clear();
                    if (isfirstpost)
                    {
                        getClothesData(sexstr, false);
                    }
                    return;
                }
                DeClothesData tmpdata = JsonUtility.FromJson<DeClothesData>(result);
                if (tmpdata.code == 1)
                {
                    clothesDataList = tmpdata.data;
                    // The per-sex basket list in basketSkuDict becomes the active
                    // basketSkuDataList, so changing sex swaps the basket contents shown in the
                    // tip and counter.
                    if (sm.basketSkuDict[sexstr] == null)
                    {
                        //不存在时添加
                        sm.basketSkuDict.Add(sexstr, new List<goodsItemData>());
                    }
                    FindObjMgr.getConstantMgr()._basketSKUMgr.basketSkuDataList = sm.basketSkuDict[sexstr];
                    if (FindObjMgr.getConstantMgr()._basketSKUMgr.basketSkuDataList != null)
                    {
                        Debug.Log("basketSkuDataList.Count:" + FindObjMgr.getConstantMgr()._basketSKUMgr.basketSkuDataList.Count);
                        updatebasketTipLabel(FindObjMgr.getConstantMgr()._basketSKUMgr.basketSkuDataList.Count);
                    }
                    // startRefresh runs before generateClothItem, which reads
                    // _refreshGoodsMgr.initIndex and then advances it.
                    FindObjMgr.getConstantMgr()._refreshGoodsMgr.startRefresh();
                    // Puts the list back into the plain layout at y -165, with the basket tip and
                    // tag strip hidden.
                    clearSpecialSet();
                    generateClothItem(clothesDataList, true);
                }
            }
            catch (Exception e)
            {
                Debug.LogError("clothesData111>>>e:" + e.Message);
                //json解析报错
            }
        });
    }
    void clearSpecialSet()
    {
        FindObjMgr.getMainMgr().closeskugoodsTip();
        goodsVertical.transform.localPosition = new Vector3(0,  -165, 0);
        basketTipLabel.gameObject.SetActive(false);
        toCloseTag();
    }
    /// <summary>
    /// Uses the same retry-once-on-"ERROR" pattern as getClothesData. A code other than 1 leaves
    /// firstClothMatchList empty.
    /// </summary>
    void getFirstClothdata(string sexstr, bool isfirstpost = true)
    {
        firstClothMatchList.Clear();
        NordedexApi.getInstance(null).getFirstClothMatch(sexstr, delegate (string result)
        {
            try
            {
                if (result == "ERROR")
                {
                    if (isfirstpost)
                    {
                        getFirstClothdata(sexstr, false);
                    }
                    return;
                }
                DeMatchData tmpdata = JsonUtility.FromJson<DeMatchData>(result);
                if (tmpdata.code == 1)
                {
                    firstClothMatchList = tmpdata.data;
                }
            }
            catch (Exception e)
            {
                Debug.LogError("getFirstClothdata>>>e.Message:" + e.Message);
            }
        });
    }

    private void Start()
    {
        // These three scroll events, together with Update, decide when item images are loaded or
        // released during scrolling.
        mUIScrollView.onDragStarted += onDragStarted;
        mUIScrollView.onDragFinished += onDragFinished;
        mUIScrollView.onStoppedMoving += onStoppedMoving;
    }
    private void onDragStarted()
    {
        dragtime = 0;
        IsDragStarted = true;
    }
    public bool IsonDragFinished = false;
    private void onDragFinished()
    {
        IsDragStarted = false;
        IsonDragFinished = true;
        // Gives the refresh manager the current scroll bar so it can react to where the drag
        // ended, then loads images for the items now in view.
        FindObjMgr.getConstantMgr()._refreshGoodsMgr.updateRefresh(scrollBar);
        updateLoad("onDragFinished");
    }
    private void onMomentumMove()
    {
    }
    private void onStoppedMoving()
    {
        // The flag limits this to the first stop after a finished drag, so stops from other
        // movement, such as ResetPosition, do not trigger loading and releasing.
        if (IsonDragFinished)
        {
            IsonDragFinished = false;
            updateLoad("onStoppedMoving");
            updateRelease("onStoppedMoving");
        }
    }
    public bool IsDragStarted = false;
    public float dragtime = 0;
    void Update()
    {
        // While a drag is in progress, dragtime adds up frame time. After more than 1 second it
        // restarts and updateLoad runs, so long drags load images in roughly one-second steps.
        if (IsDragStarted)
        {
            if (mUIScrollView.isDragging)
            {
                dragtime += Time.deltaTime;
                if (dragtime > 1)
                {
                    dragtime = 0;
                    updateLoad("Update");
                }
            }
        }
    }

    public void setScale(float scale = 1f)
    {
        this.transform.localScale = new Vector3(scale, scale, scale);
        // InverseLerp maps scale 1 to 0 and 1.217391 to 1, clamping outside that range, and the
        // result is multiplied by 21. For example, scale 1.1087 gives 0.5 * 21 = 10.5 as the wrap
        // content's y offset.
        float cell = Mathf.InverseLerp(1f, 1.217391f, scale)* 21;
        this.UIWrapContent.localPosition = new Vector3(0, cell, 0);

    }

    public void toShow(bool isbasketskutogoods, string rem_itemno = "")
    {
        if (!isbasketskutogoods && TutorialMgr.JudgeNeedHelp("goodshelp"))
        {
            FindObjMgr.getConstantMgr().getTutorialMgr().showGoodsHelp();
        }
        // Basket mode pushes the list down to -295 and shows the basket tip; otherwise the list
        // sits at -165. Any top below -165 puts zcSprite at 580 and the item root at 640;
        // otherwise they go to 635 and 600.
        float top = isbasketskutogoods ? -295 : -165;
        zcSprite.transform.localPosition = new Vector3(0, top < -165 ? 580 : 635, 0);
        ItemRootTrans.localPosition = new Vector3(0, top < -165 ? 640 : 600, 0);
        goodsVertical.transform.localPosition = new Vector3(0, top, 0);
        basketTipLabel.gameObject.SetActive(isbasketskutogoods);
        int basketCount = FindObjMgr.getConstantMgr()._basketSKUMgr.basketSkuDataList.Count;
        updatebasketTipLabel(basketCount);
        // Must run after basketTipLabel is toggled, because updateTypeTagRoot reads its activeSelf
        // to choose the offsets.
        updateTypeTagRoot(typeTagRoot.activeSelf);
        this.gameObject.SetActive(true);
        // Runs after activation, so items can load their images while visible.
        updateLoad("toShow");
        //展开衣服细节
        if (rem_itemno != string.Empty)
        {
            // Opens the detail of the first grid item whose itemno matches. Nothing happens if no
            // item matches.
            goodsItemSelf _goodsItemSelf = getGoodsItemSelfByItenno(rem_itemno);
            if (_goodsItemSelf != null)
            {
                _goodsItemSelf.toShowDetail();
            }
        }
    }

    public void toClose()
    {
        this.gameObject.SetActive(false);
        // isallfalse true is passed down to every item's refreshDestroy when the screen is hidden.
        updateRelease("toClose", true);
    }


    goodsItemSelf getGoodsItemSelfByItenno(string _itemno)
    {
        // Linear scan in grid order that returns the first match. Null entries are logged and
        // skipped, and the method returns null when nothing matches.
        for (int i = 0; i < clothesObjList.Count; i++)
        {
            if (clothesObjList[i] != null)
            {
                goodsItemSelf _goodsItemSelf = clothesObjList[i].GetComponent<goodsItemSelf>();
                if (_goodsItemSelf._goodsItemData.itemno == _itemno)
                    return _goodsItemSelf;
            }
            else
            {
                Debug.LogError("getGoodsItemSelfByItenno>>>clothesObjList[i]=null>i:" + i);
            }
        }
        return null;
    }

    public void updatebasketTipLabel(int basketCount)
    {
        try
        {
            // 20 is the basket limit shown to the user. A count of 20 or more shows the limit
            // message; anything lower shows the count against 20.
            if (basketCount >= 20)
            {
                basketTipLabel.text = "你添加的衣服数量已达上限，你可以先试穿体验";
            }
            else
            {
                basketTipLabel.text = "你已添加" + basketCount + "款，最多可添加20款";
            }
            basketnumLabel.text = "" + basketCount;
        }
        catch (Exception e)
        {
            // An exception from either label update is only logged.
            Debug.LogError("updatebasketTipLabel>e:" + e.Message);
        }
    }
    public void resetPos()
    {
        mUIScrollView.ResetPosition();
    }
    //清除衣服列表
    public void clearClothItem()
    {
        // Destroys the item objects and empties clothesObjList but leaves clothesDataList as it
        // is, then unloads assets that are no longer referenced.
        myTools.DestroyChildFromParent(ItemRootTrans);
        clothesObjList.Clear();
        myTools.UnloadUnusedAssets(string.Empty);
        scrollBar.value = 0;
        mUIScrollView.ResetPosition();
    }

    //生成衣服列表
    public void generateClothItem(List<goodsItemData> clothesDataInfo, bool _isneedfresh)
    {
        // In paging mode numbering continues from the refresh manager's initIndex, so appended
        // pages extend the grid; otherwise it starts at slot 0.
        int index = 0;
        if (_isneedfresh)
        {
            index = FindObjMgr.getConstantMgr()._refreshGoodsMgr.initIndex;
        }
        for (int i = 0; i < clothesDataInfo.Count; i++)
        {
            // Row is index / 2 and column is index % 2. For example, index 5 gives row 2 and
            // column 1, so the item lands at (178, -1100).
            int index_h = index / 2;
            int index_w = index % 2;
            GameObject obj = Instantiate(goodsItemprefab) as GameObject;
            obj.name = clothesDataInfo[i].itemno;
            obj.transform.parent = ItemRootTrans;
            obj.transform.localScale = new Vector3(1, 1, 1);
            obj.transform.localPosition = new Vector3(index_w == 0 ? -178 : 178, -index_h * Dis_H, 0);
            // The item receives its position in this batch (i) and its grid slot (index), which
            // differ when a page is appended.
            obj.GetComponent<goodsItemSelf>().toInit(clothesDataInfo[i], i, index, this);
            clothesObjList.Add(obj);
            index++;
        }
        // Places the end marker on the last row. Seven items give (7 - 1) / 2 = 3, so y is -1650.
        // An empty list gives -1 / 2 = 0 under C# integer division, so y is 0.
        int endIndex_h = (clothesObjList.Count - 1) / 2;
        endSprite.transform.localPosition = new Vector3(0, -endIndex_h * Dis_H, 0);
        if (_isneedfresh)
        {
            // Stores the next free grid slot for the following page.
            FindObjMgr.getConstantMgr()._refreshGoodsMgr.initIndex = index;
        }
        updateLoad("generateClothItem");
    }
    
    public void updateLoad(string msg)
    {
        for (int i = 0; i < clothesObjList.Count; i++)
        {
            if (clothesObjList[i] != null)
            {
                // Each item decides for itself whether to load its image; null entries are logged.
                clothesObjList[i].GetComponent<goodsItemSelf>().refeshLoad();
            }else{
                Debug.LogError("updateLoad>>>i:"+i);}
        }
    }
    public void updateRelease(string msg, bool isallfalse = false)
    {
        for (int i = 0; i < clothesObjList.Count; i++)
        {
            if (clothesObjList[i] != null)
            {
                // Each item frees its resources or keeps them according to isallfalse. Unused
                // assets are unloaded once after the loop rather than per item.
                clothesObjList[i].GetComponent<goodsItemSelf>().refreshDestroy(isallfalse);
            }
            else
            {
                Debug.LogError("updateRelease>>>i:" + i);
            }
        }
        myTools.UnloadUnusedAssets(string.Empty);
    }

    public void UpdateBasketMark()
    {
        for (int i = 0; i < clothesObjList.Count; i++)
        {
            // Redraws every item's in-basket marker, for example after the basket contents change.
            clothesObjList[i].GetComponent<goodsItemSelf>().refreshBasketMark();
        }
    }

    public void clearTagItem()
    {
        myTools.DestroyChildFromParent(typeTagRoot.transform);
    }
    public void generateTagItem(string tag)
    {
        // Only one tag item exists at a time; any previous tag is destroyed first.
        clearTagItem();
        GameObject obj = Instantiate(tagItempref) as GameObject;
        obj.transform.parent = typeTagRoot.transform;
        obj.transform.localScale = new Vector3(1, 1, 1);
        obj.transform.localPosition = new Vector3(100, 0, 0);
        obj.GetComponent<tagItemSelf>().toInit(tag);
    }

    void updateTypeTagRoot(bool typeTagRootActive)
    {
        // Runs only while the tag strip is shown. Within this branch the list offset is -395 if
        // the basket tip is visible and -295 if not, and the tag strip sits at -218 or -118.
        if (typeTagRootActive)
        {
            float rootY1 = basketTipLabel.gameObject.activeSelf ? -218 : -118;
            float rootY2 = basketTipLabel.gameObject.activeSelf ? (typeTagRoot.activeSelf ? -395 : -295) : (typeTagRoot.activeSelf ? -295 : -165);
            zcSprite.transform.localPosition = new Vector3(0, rootY2 < -165 ? 580 : 635, 0);
            ItemRootTrans.localPosition = new Vector3(0, rootY2 < -165 ? 640 : 600, 0);
            typeTagRoot.transform.localPosition = new Vector3(-188, rootY1, 0);
            goodsVertical.transform.localPosition = new Vector3(0, rootY2, 0);
        }        
    }


    public void toShowTag(string tag)
    {
        // The strip is activated first so that the offsets below include it. For example, with no
        // basket tip the list moves to -295 and the tag to -118.
        typeTagRoot.SetActive(true);
        float rootY1 = basketTipLabel.gameObject.activeSelf ? -218 : -118;
        float rootY2 = basketTipLabel.gameObject.activeSelf ? (typeTagRoot.activeSelf ? -395 : -295) : (typeTagRoot.activeSelf ? -295 : -165);
        zcSprite.transform.localPosition = new Vector3(0, rootY2 < -165 ? 580 : 635, 0);
        ItemRootTrans.localPosition = new Vector3(0, rootY2 < -165 ? 640 : 600, 0);
        typeTagRoot.transform.localPosition = new Vector3(-188, rootY1, 0);
        goodsVertical.transform.localPosition = new Vector3(0, rootY2, 0);
        generateTagItem(tag);
    }

    public void toCloseTag(bool isbasketskutogoods =false)
    {
        // The strip is hidden first, so the recomputed offset is -295 with the basket tip and -165
        // without it. Basket mode leaves the layout untouched.
        typeTagRoot.SetActive(false);
        if (!isbasketskutogoods)
        {
            float rootY2 = basketTipLabel.gameObject.activeSelf ? (typeTagRoot.activeSelf ? -395 : -295) : (typeTagRoot.activeSelf ? -295 : -165);
            zcSprite.transform.localPosition = new Vector3(0, rootY2 < -165 ? 580 : 635, 0);
            ItemRootTrans.localPosition = new Vector3(0, rootY2 < -165 ? 640 : 600, 0);
            goodsVertical.transform.localPosition = new Vector3(0, rootY2, 0);
        }
    }


    //新增版本，isfirstpost=true含有多次请求的功能
    public void toSearchByTags(string tagid, string cateName, bool isfirstpost = true)
    {
        // The loading mask stays up until the response arrives; the retry shows it again.
        FindObjMgr.getConstantMgr()._loadMgr.toShow();
        Debug.Log("tagid:" + tagid);
        NordedexApi.getInstance(null).clothesData(FittingMgr.sexStr, 1 , tagid, delegate (string result)
        {
            Debug.Log("toSearchByTags>>>clothesData:" + result);
            try
            {
                 FindObjMgr.getConstantMgr()._loadMgr.toClose();//要先关闭搜索遮罩
                if (result == "ERROR")
                {
                    //加载列表网络请求失败
                    if (isfirstpost)
                    {
                        toSearchByTags(tagid,cateName,false);
                    }
                    return;
                }
                DeClothesData tmpdata = JsonUtility.FromJson<DeClothesData>(result);
                // A code other than 1 changes nothing. An empty list only shows a toast and keeps
                // the previous grid.
                if (tmpdata.code == 1)
                {
                    clothesDataList = tmpdata.data;
                    if (clothesDataList.Count > 0)
                    {
                        clearClothItem();
                        scrollBar.value = 0;
                        mUIScrollView.ResetPosition();
                        // The tag strip shows the category name only for a real category. An empty
                        // name, tag id "0" and the "全部" entry all hide it instead.
                        if (cateName != string.Empty && tagid != "0"&&cateName!="全部")//带字符串的分类展示，全部除外
                        {
                            toShowTag(cateName);
                        }
                        else
                        {
                            toCloseTag();
                        }
                        //条件为>=20，可刷新
                        bool _isneedfresh = clothesDataList.Count >= 20 ? true : false;
                        // 20 or more results switch on paging for this tag through
                        // startRefresh(tagid); fewer results close paging, and the grid then
                        // starts at slot 0.
                        if (_isneedfresh)
                        {
                            FindObjMgr.getConstantMgr()._refreshGoodsMgr.startRefresh(tagid);
                        }
                        else
                        {
                            FindObjMgr.getConstantMgr()._refreshGoodsMgr.closeRefresh();
                        }
                        generateClothItem(clothesDataList, _isneedfresh);
                    }
                    else
                    {
                        FindObjMgr.getConstantMgr()._toastMgr.toShow("未搜索到你要找的衣服", -300);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("clothesData>>>e:" + e.Message);
                //json解析报错
            }
        });
    }

    //新增版本，isfirstpost=true含有多次请求的功能
    public void toSearchByKey( string key, bool isfirstpost = true)
    {
        // Same flow as toSearchByTags, except that the tag strip always shows the typed keyword
        // and paging is keyed by the keyword.
        FindObjMgr.getConstantMgr()._loadMgr.toShow();
        NordedexApi.getInstance(null).Search(FittingMgr.sexStr, 1, key, delegate (string result)
        {
            try
            {
                FindObjMgr.getConstantMgr()._loadMgr.toClose();//要先关闭搜索遮罩
                if (result == "ERROR")
                {
                    //加载列表网络请求失败
                    if (isfirstpost)
                    {
                        toSearchByKey(key, false);
                    }
                    return;
                }
                DeClothesData tmpdata = JsonUtility.FromJson<DeClothesData>(result);
                if (tmpdata.code == 1)
                {
                    clothesDataList = tmpdata.data;
                    if (clothesDataList.Count > 0)
                    {
                        clearClothItem();
                        scrollBar.value = 0;
                        mUIScrollView.ResetPosition();
                        toShowTag(key);

                        //条件为>=20，可刷新
                        bool _isneedfresh = clothesDataList.Count >= 20 ? true : false;
                        if (_isneedfresh)
                        {
                            FindObjMgr.getConstantMgr()._refreshGoodsMgr.startRefresh_key(key);
                        }
                        else
                        {
                            FindObjMgr.getConstantMgr()._refreshGoodsMgr.closeRefresh();
                        }
                        generateClothItem(clothesDataList, _isneedfresh);
                    }
                    else
                    {
                        FindObjMgr.getConstantMgr()._toastMgr.toShow("未搜索到你要找的衣服！", -300);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("clothesData>>>e:" + e.Message);
                //json解析报错
            }
        });
    }

    #region 按钮响应函数

    public void goodsTypeBtn_OnClick()
    {
        // Toggles the category panel open or closed.
        if (_GoodsTypeMgr.gameObject.activeSelf)
        {
            _GoodsTypeMgr.toClose();
        }
        else
        {
            _GoodsTypeMgr.toShow();
        }
    }

    public void scanBtn_OnClick()
    {
        // The QR scanner is started only on mobile platforms; elsewhere the click does nothing.
        if (Application.isMobilePlatform)
        {
            FindObjMgr.getQRScanManager().StartQRScanner();
        }
        else
        {
        }
    }

    public void searchBtn_OnClick()
    {
        _GoodsSearchMgr.toShow();
    }

    //试衣篮按钮
    public void goodsbasketBtnClick()
    {
        // With an empty basket the user only gets a toast, and the basket panel is not opened.
        if (FindObjMgr.getConstantMgr()._basketSKUMgr.basketSkuDataList.Count <= 0)
        {
            FindObjMgr.getConstantMgr()._toastMgr.toShow("你的试衣篮还没有衣服！请选择衣服加入试衣篮", -300);
            return;
        }
        Debug.LogError("goodsbasketBtnClick");
        FindObjMgr.getConstantMgr()._basketSKUMgr.toShow(null, false, 3);//goods试衣篮部分
    }
    #endregion
}
