/*
 * Shows a list of match items in one of two layouts: a two-column vertical tile grid under
 * tileRoot, or a horizontal card strip under cardRoot that UICenterOnChild keeps centered.
 * getMatchData fetches data from NordedexApi and copies up to three entries to the display
 * manager. It then destroys the old items and builds new ones through generateMatchItem, which
 * picks the layout from whether tileVertical is active. Drag, stop, recenter and layout-switch
 * events call updateLoad and updateRelease so that every item runs its load and release logic. The
 * centered card drives the collect mark, fitting, buying and previous/next navigation, and
 * collected ids are kept per sex in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MatchMgr : MonoBehaviour, IMatchMgrInterface
{
    public GameObject cardBottomRoot;
    public GameObject endSprite;
    public GameObject collectDuiHao;
    public Transform scaleSprite;
    public AISearchMgr _aISearchMgr;

    public GameObject matchItemprefab;
    public Transform tileRoot;
    public Transform cardRoot;
    public GameObject tileVertical;
    public GameObject cardHorizontal;
    public UIScrollView tileScrollView;
    public UIScrollView cardScrollView;
    public UIScrollBar tileVerticalBar;
    public UIScrollBar cardHorizontalBar;

    public GameObject showBtn;

    public UICenterOnChild _UICenterOnChild;

    /// <summary>
    /// Row pitch of the tile grid: grid row n is placed at y = -n * 500, so the third row (n = 2)
    /// sits at y = -1000.
    /// </summary>
    private int Dis_H = 500;
    private int Dis_W = 360;

    /// <summary>
    /// Replaced wholesale by each successful getMatchData reply; the spawned items carry their own
    /// matchItemData copies, so later detail loads write to those rather than to this list.
    /// </summary>
    public List<matchItemData> matchDataList = new List<matchItemData>();
    /// <summary>
    /// Spawned items in creation order. lastBtn_click, nextBtn_click and the setNextmatchItemSelf
    /// linking index this list with an item's index or indexcount, so those lookups assume an
    /// item's index equals its position here.
    /// </summary>
    public List<GameObject> matchItemList = new List<GameObject>();
    /// <summary>
    /// Collected match_ids for the current sex. Saved under PlayerPrefs key "matchcollect" + sex
    /// and read back through strToCollectList, which splits on '|'.
    /// </summary>
    public List<string> matchCollectInfo = new List<string>();


    /// <summary>
    /// Card that OnCenterFinish last handled; comparing against it stops repeated recenter
    /// callbacks on the same card from reloading items and resending the scan. resetPos(CARD)
    /// clears it so the next centering is handled again.
    /// </summary>
    public GameObject preCenteredObject;

    /// <summary>
    /// TILE is the two-column grid and CARD is the horizontal strip. Items receive it through
    /// toInit2021 and setShowStyle, while this class decides the active layout by checking
    /// tileVertical.activeSelf.
    /// </summary>
    public enum MatchShowStyle
    {
        TILE = 0,
        CARD = 1,
    }
    public MatchShowStyle mMatchShowStyle = MatchShowStyle.CARD;

    /// <summary>
    /// Holds GlobalData.SEX as recorded by OnDisable; -1 means the object has not been disabled
    /// yet, so the first OnEnable does nothing.
    /// </summary>
    int lastSex = -1;
    /// <summary>
    /// When the sex changed while this object was hidden, the visible layout is reset. The tile
    /// view snaps back at once; the card view recenters on the first item through a coroutine.
    /// </summary>
    void OnEnable()
    {
        if (lastSex != -1)
        {
            if (lastSex!=GlobalData.SEX)
            {
                if (tileVertical.activeSelf)
                {
                    tileScrollView.ResetPosition();
                }
                else
                {
                    //卡片式 重置位置
                    StartCoroutine(delaytarget());
                    Debug.LogError("222lastSex:" + lastSex + "  GlobalData.SEX:" + GlobalData.SEX);
                }
            }
        }
    }


    /// <summary>
    /// Centering runs only after the end of two frames, and only when a first item exists and has
    /// not been destroyed.
    /// </summary>
    IEnumerator delaytarget()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        if (matchItemList.Count > 0)
        {
            if (matchItemList[0] != null)
            {
                _UICenterOnChild.CenterOn(matchItemList[0].transform);
            }
        }
    }

    void OnDisable()
    {
        lastSex = GlobalData.SEX;
    }


    // Start is called before the first frame update
    void Start()
    {
        // Only the tile scroll view gets drag and stop handlers. The card view reports only
        // recenter starts, which go to OnCenterFinish.
        tileScrollView.onDragStarted += onDragStarted;
        tileScrollView.onDragFinished += onDragFinished;
        tileScrollView.onStoppedMoving += onStoppedMoving;
        // Together with the onFinished callback set in getMatchData and resetPos, OnCenterFinish
        // can run at both the start and the end of one recenter; the preCenteredObject check lets
        // only the first call for a new card do work.
        cardScrollView.onRecenterStarted += onRecenterStarted_card;
    }

    void onRecenterStarted_card()
    {
        OnCenterFinish();
    }


    /// <summary>
    /// Set while a drag on the tile view is in progress; Update uses it to reload items
    /// periodically during long drags.
    /// </summary>
    public bool IsDragStarted_tile = false;
    public float dragtime = 0f;
    /// <summary>
    /// Marks that a drag has ended, so the next onStoppedMoving also releases items; that handler
    /// clears it again.
    /// </summary>
    public bool IsDragFinished_tile = false;
    void onDragStarted()
    {
        dragtime = 0;
        IsDragStarted_tile = true;
    }
    void onMomentumMove()
    {
    }


    /// <summary>
    /// Tells the refresh manager which scroll bar is currently visible, then loads items right
    /// away. Releasing waits until the view stops moving.
    /// </summary>
    void onDragFinished()
    {
        IsDragStarted_tile = false;
        IsDragFinished_tile = true;
        if (tileVertical.activeSelf)
        {
            FindObjMgr.getConstantMgr()._refreshMatchMgr.updateRefresh(tileVerticalBar);
        }
        else
        {
            FindObjMgr.getConstantMgr()._refreshMatchMgr.updateRefresh(cardHorizontalBar);
        }

        updateLoad("onDragFinished");
    }

    /// <summary>
    /// Runs load and release once per finished drag by consuming the flag. Stops caused by anything
    /// other than a drag end do nothing here.
    /// </summary>
    void onStoppedMoving()
    {
        if (IsDragFinished_tile)
        {
            IsDragFinished_tile = false;

            updateLoad("onStoppedMoving");
            updateRelease("onStoppedMoving");
        }
    }

    // Update is called once per frame
    void Update()
    {
        // While the tile view is being dragged, items are reloaded each time more than one second
        // has accumulated. At 60 fps (about 0.0167 s per frame) this is roughly every 61 frames.
        // The timer is reset to 0, so any overshoot is dropped.
        if (IsDragStarted_tile)
        {
            if (tileScrollView.isDragging)
            {
                dragtime = dragtime + Time.deltaTime;
                if (dragtime > 1.0f)
                {
                    dragtime = 0;

                    updateLoad("Update");
                }
            }
        }
    }


    /// <summary>
    /// Both rotation calls are forwarded to the current detail item, if there is one; with none set
    /// they do nothing.
    /// </summary>
    public void setRotateFront()
    {
        if (_matchItemSelf != null)
            _matchItemSelf.toRotateFrame(0, true);
    }
    public void toRotateMatch(float dir)
    {
        if (_matchItemSelf != null)
            _matchItemSelf.toRotateFrame(dir);
    }

    public matchItemSelf _matchItemSelf = null;
    /// <summary>
    /// The previous detail item is destroyed before the new one is stored, so at most one is held
    /// at a time.
    /// </summary>
    public void set_matchItemSelf(matchItemSelf tempmatchItemSelf)
    {
        if (_matchItemSelf != null)
        {
            _matchItemSelf.toDestoy();
        }
        _matchItemSelf = tempmatchItemSelf;
    }



    public GameObject curMatchItem = null;
    public int curState;
    public string getClassName()
    {
        return "MatchMgr";
    }

    /// <summary>
    /// Work happens only when a different card is centered. If the old card had a frame open, model
    /// views are closed, the match camera is turned off and the body is turned to the front. The
    /// collect mark, the refresh manager and item load/release are then updated, and the new card's
    /// match_ids is reported through MatchScan.
    /// </summary>
    public void OnCenterFinish()
    {
        GameObject curCenteredObject = _UICenterOnChild.centeredObject;
        //判断是否完成居中
        if (curCenteredObject != null && curCenteredObject != preCenteredObject)
        {
            //curCenteredObject为当前居中的游戏对象
            Debug.Log("OnCenterFinish:" + curCenteredObject.name);

            if (preCenteredObject != null)
            {
                matchItemSelf preitemSelf = preCenteredObject.GetComponent<matchItemSelf>();
                if (preitemSelf.curFrameSelf != null)
                {
                    //正视图转回来
                    closeAllModelShow();
                    FindObjMgr.getConstantMgr().setMatchCameraActive(false);
                    BodyUIManager.getInstance().toRoateFront();
                }
            }

            preCenteredObject = curCenteredObject;
            RefreshDuiHao();
            //需要刷新本地图片
            if (tileVertical.activeSelf)
            {
                FindObjMgr.getConstantMgr()._refreshMatchMgr.updateRefresh(tileVerticalBar);
            }
            else
            {
                FindObjMgr.getConstantMgr()._refreshMatchMgr.updateRefresh(cardHorizontalBar);
            }


            updateLoad("OnCenterFinish");
            updateRelease("OnCenterFinish");


            string match_ids = curCenteredObject.GetComponent<matchItemSelf>()._matchItemData.match_ids;
            string getMatchScanURL = PhpElravexApi.getInstance().getJson_MatchScan(match_ids);
            PhpElravexApi.getInstance().MatchScan(getMatchScanURL);
        }
    }

    /// <summary>
    /// Shows collectDuiHao only when the centered card's match_ids is in matchCollectInfo. With
    /// nothing centered the mark keeps its current state.
    /// </summary>
    void RefreshDuiHao()
    {
        GameObject curCenteredObject = _UICenterOnChild.centeredObject;
        if (curCenteredObject != null)
        {
            string match_ids = curCenteredObject.GetComponent<matchItemSelf>()._matchItemData.match_ids;
            if (matchCollectInfo.Contains(match_ids))
            {
                collectDuiHao.SetActive(true);
            }
            else
            {
                collectDuiHao.SetActive(false);
            }
        }
    }




    /// <summary>
    /// Entry point that allows getMatchData one automatic retry.
    /// </summary>
    public void toInit(string sexstr)
    {
        getMatchData(sexstr, true);
    }

    public bool isInit = false;

    bool IsAppFirstOpen = true;
    private List<string> data = new List<string>() { "1", "2", "3", "4", "5", "6", "7", "8" };
    /// <summary>
    /// The reply arrives in a callback. "ERROR" clears the display list and retries once; the retry
    /// passes false, so a second error stops. Any other reply closes the loading screen once per
    /// app run, even if code is not 1. With code 1: e.g. 20 entries returned copies 3 to the
    /// display list, and 2 returned copies 2. Old items are destroyed, and new ones are built only
    /// while isInit is false. Exceptions from parsing or building are logged and swallowed.
    /// </summary>
    public void getMatchData(string sexstr, bool isfirstpost = true)
    {
        NordedexApi.getInstance().matchData(sexstr, 1, 20, (result) =>
        {
            //callback 
            try
            {
                if (result == "ERROR")
                {
                    FindObjMgr.getConstantMgr()._matchDisPlayMgr.arsearchMatchDataList.Clear();
                    if (isfirstpost)
                    {
                        this.getMatchData(sexstr, false);
                    }
                }
                else
                {
                    if (IsAppFirstOpen)
                    {
                        IsAppFirstOpen = false;
                        // IsAppFirstOpen is cleared here, so later replies leave the loading
                        // screen alone.
                        FindObjMgr.getConstantMgr()._loadMgr.toClose();
                    }

                    DeMatchData deMatchData = JsonUtility.FromJson<DeMatchData>(result);
                    if (deMatchData.code == 1)
                    {
                        cardBottomRoot.SetActive(true);
                        matchDataList = deMatchData.data;


                        FindObjMgr.getConstantMgr()._matchDisPlayMgr.arsearchMatchDataList.Clear();
                        for (int i = 0; i < 3 && i < matchDataList.Count; i++)
                        {
                            FindObjMgr.getConstantMgr()._matchDisPlayMgr.arsearchMatchDataList.Add(matchDataList[i]);
                        }
                        // startRefresh runs before clearMatchItesms and generateMatchItem, which
                        // then reads _refreshMatchMgr.initIndex as its starting index.
                        FindObjMgr.getConstantMgr()._refreshMatchMgr.startRefresh();

                        clearMatchItesms();
                        if (!isInit)
                        {
                            // Items are built through the instance reached by
                            // FindObjMgr.getMainMgr()._matchMgr, with _isneedfresh true, so
                            // indexes start at initIndex.
                            FindObjMgr.getMainMgr()._matchMgr.generateMatchItem(matchDataList, true);
                        }

                        //解决一启动就点击导致箭头异常
                        //启动进入时候第一个时候错位直接reset
                        _UICenterOnChild.enabled = false;
                        // Disabling and re-enabling UICenterOnChild makes NGUI run its enable
                        // logic again, which recenters the strip on the nearest child.
                        _UICenterOnChild.enabled = true;


                        //设置回调
                        _UICenterOnChild.onFinished = this.OnCenterFinish;

                    }
                }

            }
            catch (System.Exception e)
            {
                Debug.LogError("matchData>>>e:" + e.Message);
            }
        });
    }


    /// <summary>
    /// Scales this object uniformly and counter-scales scaleSprite by 1/scale, capped at 0.8 when
    /// scale &gt; 1. For example, scale 2 gives 0.5 (below the cap, kept), scale 1.1 gives 0.909,
    /// which becomes 0.8, and scale 0.5 gives 2, which is not capped because the cap applies only
    /// above 1.
    /// </summary>
    public void setScale(float scale = 1f)
    {
        this.transform.localScale = new Vector3(scale, scale, scale);

        float temp_scale = 1f / scale;

        if (scale > 1f)
        {
            if (temp_scale > 0.8f)
            {
                temp_scale = 0.8f;
            }
        }

        scaleSprite.localScale = new Vector3(temp_scale, temp_scale, temp_scale);
    }

    /// <summary>
    /// The recenter toggle is needed only for the card layout; loading then runs for every item
    /// whichever layout is visible.
    /// </summary>
    public void toShow()
    {
        this.gameObject.SetActive(true);
        if (cardHorizontal.activeSelf)
        {
            _UICenterOnChild.enabled = false;
            _UICenterOnChild.enabled = true;
        }
        updateLoad("toShow");

    }

    /// <summary>
    /// Deactivating the object triggers OnDisable, which records the current sex for the next
    /// OnEnable. The final release passes true, forcing every item to release before unused assets
    /// are unloaded.
    /// </summary>
    public void toClose()
    {
        closeAllModelShow();
        FindObjMgr.getConstantMgr().setMatchCameraActive(false);
        BodyUIManager.getInstance().toRoateFront();
        this.gameObject.SetActive(false);

        if (_matchItemSelf != null)
        {
            _matchItemSelf.toDestoy();
        }

        updateRelease("toClose", true);
    }


    /// <summary>
    /// Calls toDestoy on every live item and only logs null slots. clearMatchItesms calls it before
    /// the item GameObjects are destroyed.
    /// </summary>
    public void DestroyPreSexResource()
    {
        for (int i = 0; i < matchItemList.Count; i++)
        {
            if (matchItemList[i] != null)
            {
                matchItemList[i].GetComponent<matchItemSelf>().toDestoy();
            }
            else
            {
                Debug.LogError("DestroyPreSexResource>>>matchItemList[i]=null>i:" + i);
            }
        }
    }

    /// <summary>
    /// Order matters here: items get toDestoy first, then both scroll bars go to 0, the children of
    /// both roots are destroyed, and the list is emptied. Both scroll views are then reset and
    /// repositioned. Children are removed from both roots whichever layout is visible.
    /// </summary>
    public void clearMatchItesms()
    {
        DestroyPreSexResource();
        tileVerticalBar.value = cardHorizontalBar.value = 0;
        myTools.DestroyChildFromParent(cardRoot);
        myTools.DestroyChildFromParent(tileRoot);
        matchItemList.Clear();

        //卡片竖版重置
        tileScrollView.ResetPosition();
        cardScrollView.ResetPosition();
        tileScrollView.UpdatePosition();
        cardScrollView.UpdatePosition();
    }



    /// <summary>
    /// The layout is chosen by tileVertical.activeSelf, not by mMatchShowStyle.
    /// </summary>
    public void generateMatchItem(List<matchItemData> tempmatchDataList, bool _isneedfresh)
    {
        if (tileVertical.activeSelf)
        {
            generateMatchItem_title(tempmatchDataList, _isneedfresh);
        }
        else
        {
            generateMatchItem_card(tempmatchDataList, _isneedfresh);
        }
    }

    public void generateMatchItem_title(List<matchItemData> tempmatchDataList, bool _isneedfresh)
    {

        int indexcount = 0;
        if (_isneedfresh)
        {
            indexcount = FindObjMgr.getConstantMgr()._refreshMatchMgr.initIndex;
        }

        for (int i = 0; i < tempmatchDataList.Count; i++)
        {
            matchItemData _matchItemData = tempmatchDataList[i];
            int lineIndex = indexcount / 2;
            int rowIndex = indexcount % 2;

            GameObject tempTile = GameObject.Instantiate(matchItemprefab);
            tempTile.transform.parent = tileRoot;
            tempTile.transform.localScale = new Vector3(1, 1, 1);
            tempTile.transform.localPosition = new Vector3(rowIndex == 0 ? -180 : 180, -lineIndex * Dis_H, 0);
            tempTile.GetComponent<matchItemSelf>().toInit2021(_matchItemData, indexcount, MatchShowStyle.TILE, this);
            tempTile.GetComponent<matchItemSelf>().uIScrollView_card = this.cardScrollView;

            //设置上一个的右边
            if (indexcount > 0)
            {
                if (matchItemList[indexcount - 1] != null)
                {
                    // Links the previous item to this one, building a chain in index order.
                    matchItemList[indexcount - 1].GetComponent<matchItemSelf>().setNextmatchItemSelf(tempTile.GetComponent<matchItemSelf>());
                }
                else
                {
                    Debug.LogError(">>>>>>>>>matchItemList[Count - 1]=null");
                }
            }

            //最后增加到队列
            matchItemList.Add(tempTile);

            indexcount++;
        }

        // endSprite goes to the last row. 7 items give (7 - 1) / 2 = 3, so y = -1500. An empty
        // list gives (-1) / 2 = 0 in C# integer division, so y = 0.
        int line = (matchItemList.Count - 1) / 2;
        endSprite.transform.localPosition = new Vector3(0, -line * Dis_H, 0);



        if (_isneedfresh)
        {
            FindObjMgr.getConstantMgr()._refreshMatchMgr.initIndex = indexcount;
        }

        updateLoad("generateMatchItem_title");
    }


    /// <summary>
    /// Places cards in one row 760 units apart at scale 2.1, so index 3 lands at x = 2280. It
    /// shares the same initIndex numbering and previous-item linking rule as the tile builder, but
    /// does not move endSprite.
    /// </summary>
    public void generateMatchItem_card(List<matchItemData> tempmatchDataList, bool _isneedfresh)
    {

        int indexcount = 0;
        if (_isneedfresh)
        {
            indexcount = FindObjMgr.getConstantMgr()._refreshMatchMgr.initIndex;
        }

        for (int i = 0; i < tempmatchDataList.Count; i++)
        {
            matchItemData _matchItemData = tempmatchDataList[i];

            GameObject tempTile = GameObject.Instantiate(matchItemprefab);
            tempTile.transform.parent = cardRoot;
            tempTile.transform.localScale = new Vector3(2.1f, 2.1f, 2.1f);
            tempTile.transform.localPosition = new Vector3(760 * indexcount, 0, 0);
            tempTile.GetComponent<matchItemSelf>().toInit2021(_matchItemData, indexcount, MatchShowStyle.CARD, this);
            tempTile.GetComponent<matchItemSelf>().uIScrollView_card = this.cardScrollView;
            //设置上一个的右边
            if (indexcount > 0)
            {
                if (matchItemList[indexcount - 1] != null)
                {
                    matchItemList[indexcount - 1].GetComponent<matchItemSelf>().setNextmatchItemSelf(tempTile.GetComponent<matchItemSelf>());
                }
                else
                {
                    Debug.LogError("matchItemList[Count - 1]= null>i:" + i);
                }
            }
            //最后增加到队列
            matchItemList.Add(tempTile);
            indexcount++;
        }

        if (_isneedfresh)
        {
            FindObjMgr.getConstantMgr()._refreshMatchMgr.initIndex = indexcount;
        }

        updateLoad("generateMatchItem_card");
    }



    /// <summary>
    /// Reparents and repositions the existing items without rebuilding them, using list position i
    /// rather than each item's stored index. CARD clears preCenteredObject and attaches
    /// OnCenterFinish; TILE detaches the center callback. Both happen inside the loop, so with no
    /// items neither the callback nor preCenteredObject changes.
    /// </summary>
    public void resetPos(MatchShowStyle _style)
    {
        for (int i = 0; i < matchItemList.Count; i++)
        {
            GameObject tempitem = matchItemList[i];
            if (_style == MatchShowStyle.CARD)
            {
                preCenteredObject = null;
                tempitem.GetComponent<matchItemSelf>().setShowStyle(_style);
                _UICenterOnChild.onFinished = this.OnCenterFinish;
                tempitem.transform.parent = cardRoot;
                tempitem.transform.localScale = new Vector3(2.1f, 2.1f, 2.1f);
                tempitem.transform.localPosition = new Vector3(760 * (i), 0, 0);
            }
            else
            {
                tempitem.GetComponent<matchItemSelf>().setShowStyle(_style);
                _UICenterOnChild.onFinished = null;
                tempitem.transform.parent = tileRoot;
                int lineIndex = i / 2;
                int rowIndex = i % 2;
                tempitem.transform.localScale = new Vector3(1, 1, 1);
                tempitem.transform.localPosition = new Vector3(rowIndex == 0 ? -180 : 180, -lineIndex * Dis_H, 0);
            }

        }

        // Only the tile layout uses endSprite, so it is moved just for TILE, with the same row
        // formula as the builder.
        if (_style == MatchShowStyle.TILE)
        {
            int line = (matchItemList.Count - 1) / 2;
            endSprite.transform.localPosition = new Vector3(0, -line * Dis_H, 0);
        }

        closeAllModelShow();
        FindObjMgr.getConstantMgr().setMatchCameraActive(false);
        updateLoad("resetPos");
    }


    /// <summary>
    /// Calls refeshLoad on every live item and logs null slots. Callers invoke it after anything
    /// that changes which items are visible.
    /// </summary>
    public void updateLoad(string msg)
    {
        for (int i = 0; i < matchItemList.Count; i++)
        {
            if (matchItemList[i] != null)
            {
                matchItemList[i].GetComponent<matchItemSelf>().refeshLoad();
            }
            else
            {
                Debug.LogError("updateLoad>matchItemList[i]=null>i:" + i);
            }
        }
    }



    /// <summary>
    /// Every item runs refreshDestroy first, with isallforce passed through. Only after that does
    /// Unity unload assets that are no longer referenced, so assets dropped in this pass can be
    /// unloaded.
    /// </summary>
    public void updateRelease(string msg, bool isallforce = false)
    {
        for (int i = 0; i < matchItemList.Count; i++)
        {
            if (matchItemList[i] != null)
            {
                matchItemList[i].GetComponent<matchItemSelf>().refreshDestroy(isallforce);
            }
            else
            {
                Debug.LogError("updateRelease>>>matchItemList[i]=null>i:" + i);
            }

        }

        Resources.UnloadUnusedAssets();
    }


    /// <summary>
    /// Walks the children of whichever root is visible (cardRoot unless the tile layout is active).
    /// Each child must carry matchItemSelf for backIcon to be called. It then destroys the current
    /// detail item.
    /// </summary>
    public void closeAllModelShow()
    {
        Transform tempTransToar = cardRoot;
        if (tileVertical.activeSelf)
        {
            tempTransToar = tileRoot;
        }
        foreach (Transform temp in tempTransToar)
        {
            temp.GetComponent<matchItemSelf>().backIcon();
        }

        if (_matchItemSelf != null)
        {
            _matchItemSelf.toDestoy();
        }
    }


    /// <summary>
    /// Switches to the card layout the same way showBtn_OnClick does. It then hands the tapped item
    /// to a coroutine that scrolls directly to it instead of recentering from the start.
    /// </summary>
    public void matchBtnLogic(GameObject target)
    {
        Debug.LogError("target.transform.position111:" + target.transform.position.ToString("f4"));

        tileVertical.SetActive(false);
        cardHorizontal.SetActive(true);
        myTools.setBtnSprite(showBtn, "tileshow");
        showBtn.GetComponentInChildren<UILabel>().text = "平铺式排列";
        resetPos(MatchShowStyle.CARD);

        // Deactivating and reactivating the card container makes the components under it run their
        // disable and enable handling again, after the items have been reparented.
        cardHorizontal.SetActive(false);
        cardHorizontal.SetActive(true);

        //重置位置到当前选择的
        StartCoroutine(delayCenterOnTarget(target));

    }

    /// <summary>
    /// Disables centering, then jumps the scroll panel so the target is in view. Index 2 moves the
    /// view to x = -1520 and sets clipOffset x to 1520; the two values cancel, so the clip region
    /// lands on the card at x = 1520. After two frames it re-enables centering, centers on the
    /// target and calls OnCenterFinish directly. The jump uses the stored index, which matches the
    /// card's x only when index equals its list position.
    /// </summary>
    IEnumerator delayCenterOnTarget(GameObject target)
    {
        //关闭重置
        _UICenterOnChild.enabled = false;

        int index = target.GetComponent<matchItemSelf>().index;
        cardScrollView.transform.localPosition = new Vector3(-760 * index, 0, 0);
        cardScrollView.GetComponent<UIPanel>().clipOffset = new Vector3(760 * (index), 0, 0);

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();


        _UICenterOnChild.enabled = true;
        _UICenterOnChild.CenterOn(target.transform);
        OnCenterFinish();
    }

    /// <summary>
    /// Toggles the layout: it swaps the visible container, the button sprite and label, reparents
    /// items through resetPos and toggles the new container off and on. Going to tiles also copies
    /// the card bar's value to the tile bar and runs load and release at once.
    /// </summary>
    public void showBtn_OnClick()
    {
        if (tileVertical.activeSelf)
        {
            tileVertical.SetActive(false);
            cardHorizontal.SetActive(true);
            myTools.setBtnSprite(showBtn, "tileshow");
            showBtn.GetComponentInChildren<UILabel>().text = "平铺式排列";
            resetPos(MatchShowStyle.CARD);
            cardHorizontal.SetActive(false);
            cardHorizontal.SetActive(true);

        }
        else
        {
            tileVertical.SetActive(true);
            cardHorizontal.SetActive(false);
            myTools.setBtnSprite(showBtn, "cardshow");
            showBtn.GetComponentInChildren<UILabel>().text = "卡片式排列";
            resetPos(MatchShowStyle.TILE);
            tileVertical.SetActive(false);
            tileVertical.SetActive(true);
            // Both bars hold a 0..1 scroll value, so the tile view opens at the same relative
            // position the card strip had.
            tileVerticalBar.value = cardHorizontalBar.value;
            tileScrollView.UpdatePosition();
            updateLoad("onStoppedMoving");
            updateRelease("onStoppedMoving");
        }
    }

    /// <summary>
    /// The QR scanner is started only on mobile platforms; elsewhere the click does nothing.
    /// </summary>
    public void scanBtn_OnClick()
    {
        if (Application.isMobilePlatform)
        {
            FindObjMgr.getQRScanManager().StartQRScanner();
        }
        else
        {

        }
    }

    /// <summary>
    /// Returns early when the login pop tip is shown, or, with a toast, when PlayerPrefs has no
    /// "firstys" key. Otherwise it shows the AI search panel, creating it on first use.
    /// </summary>
    public void aisearchBtn_OnClick()
    {
        if (FindObjMgr.getConstantMgr()._popTipMgr.IsLoginPopTip())
        {
            return;
        }

        if (
             !PlayerPrefs.HasKey("firstys"))
        {
            FindObjMgr.getConstantMgr()._toastMgr.toShow("当前为浏览模式，此功能不能使用！");
            return;
        }

        getAISearchMgr().toShow(false);
    }


    /// <summary>
    /// Uses the same two gates as the AI search button. The toggle direction comes from
    /// collectDuiHao's current state, which RefreshDuiHao keeps matching matchCollectInfo each time
    /// a new card is centered.
    /// </summary>
    public void collectBtn_click()
    {
        if (FindObjMgr.getConstantMgr()._popTipMgr.IsLoginPopTip())
        {
            return;
        }

        if (!PlayerPrefs.HasKey("firstys"))
        {
            FindObjMgr.getConstantMgr()._toastMgr.toShow("浏览模式不能使用当前功能！");
            return;
        }

        GameObject curCenteredObject = _UICenterOnChild.centeredObject;
        if (curCenteredObject != null)
        {
            matchItemSelf _matchItemSelf = curCenteredObject.GetComponent<matchItemSelf>();
            string match_id = _matchItemSelf._matchItemData.match_ids;

            if (collectDuiHao.activeSelf)
            {
                collectDuiHao.SetActive(false);
                MatchCollectRemove(GlobalData.SEX, match_id);
            }
            else
            {
                collectDuiHao.SetActive(true);
                AddMatchCollectData(GlobalData.SEX, match_id);
            }
        }
    }



    /// <summary>
    /// On acceptance it stores "fitYsTip" with an "ok_" prefix. The key's presence alone lets later
    /// fitBtn_OnClick calls through.
    /// </summary>
    void fitysTipCallback(bool result)
    {
        if (result)
        {
            //写入接受条款的备忘录
            PlayerPrefs.SetString("fitYsTip", "ok_" + myTools.getTimeFlg());
        }
    }


    /// <summary>
    /// With neither "firstys" nor "fitYsTip" stored, it shows the terms pop tip and returns.
    /// Otherwise, for the centered card: a non-empty models_clothesList opens fitting right away.
    /// With ishaveload 0 it fetches the details, closes the loading screen on any reply, copies
    /// both lists and sets ishaveload to 1. It then opens fitting if models_clothesList is
    /// non-empty, and shows a toast on empty data, non-1 code or an exception. With ishaveload
    /// already 1 and an empty list, only the toast appears.
    /// </summary>
    public void fitBtn_OnClick()
    {
        if (!PlayerPrefs.HasKey("firstys")

        && !PlayerPrefs.HasKey("fitYsTip")
        )
        {
            FindObjMgr.getConstantMgr()._popTipMgr.toShow(PopTipMgr.PopTipType.FitYsTip);
            FindObjMgr.getConstantMgr()._popTipMgr._popTipCallback = this.fitysTipCallback;
            return;
        }


        GameObject curCenteredObject = _UICenterOnChild.centeredObject;
        if (curCenteredObject != null)
        {
            matchItemSelf _matchItemSelf = curCenteredObject.GetComponent<matchItemSelf>();

            //是否目前有customitemdata数据
            List<goodsItemData> models_clothesList = _matchItemSelf._matchItemData.models_clothesList;

            if (models_clothesList != null)
            {
                if (models_clothesList.Count > 0)
                {

                    FindObjMgr.getMainMgr().toFit(true);
                    FindObjMgr.getConstantMgr()._fittingMgr.matchtoFitting(_matchItemSelf._matchItemData, FittingMgr.FitPreType.MatchFitPre);
                    return;
                }
            }

            if (_matchItemSelf._matchItemData.ishaveload == 0)
            {
                FindObjMgr.getConstantMgr()._loadMgr.toShow();
                NordedexApi.getInstance().getMatchData(FittingMgr.sexStr, _matchItemSelf._matchItemData.match_ids, (result) =>
                 {
                     //接收数据后关闭loading
                     FindObjMgr.getConstantMgr()._loadMgr.toClose();
                     try
                     {
                         DeMatchData deMatchData = JsonUtility.FromJson<DeMatchData>(result);
                         if (deMatchData.code == 1)
                         {
                             List<matchItemData> tempmatchDataList = deMatchData.data;
                             if (deMatchData.data.Count > 0)
                             {
                                 // ishaveload is set before the list is checked, so a card whose
                                 // details came back empty is not requested again; later clicks go
                                 // straight to the toast.
                                 _matchItemSelf._matchItemData.ishaveload = 1;
                                 _matchItemSelf._matchItemData.match_clothesList = deMatchData.data[0].match_clothesList;
                                 _matchItemSelf._matchItemData.models_clothesList = deMatchData.data[0].models_clothesList;


                                 List<goodsItemData> models_clothesList1 = _matchItemSelf._matchItemData.models_clothesList;

                                 if (models_clothesList1 != null)
                                 {
                                     if (models_clothesList1.Count > 0)
                                     {
                                         FindObjMgr.getMainMgr().toFit(true);
                                         FindObjMgr.getConstantMgr()._fittingMgr.matchtoFitting(_matchItemSelf._matchItemData, FittingMgr.FitPreType.MatchFitPre);
                                         return;
                                     }
                                     else
                                     {
                                         FindObjMgr.getConstantMgr()._toastMgr.toShow("当前服装制作中");
                                     }
                                 }
                                 else
                                 {
                                     FindObjMgr.getConstantMgr()._toastMgr.toShow("当前服装制作中");
                                 }
                             }
                             else
                             {
                                 FindObjMgr.getConstantMgr()._toastMgr.toShow("当前服装制作中");
                             }
                         }
                         else
                         {
                             FindObjMgr.getConstantMgr()._toastMgr.toShow("当前服装制作中");
                         }

                     }
                     catch (System.Exception)
                     {
                         FindObjMgr.getConstantMgr()._toastMgr.toShow("当前服装制作中");
                     }
                 });
            }
            else
            {
                FindObjMgr.getConstantMgr()._toastMgr.toShow("当前服装制作中");
            }
        }
    }

    /// <summary>
    /// Same flow as fitBtn_OnClick but with no gates, using match_clothesList and the buy manager.
    /// A failed or empty reply shows nothing. Only an exception resets ishaveload to 0, which makes
    /// the next click request the details again.
    /// </summary>
    public void buyBtn_OnClick()
    {
        GameObject curCenteredObject = _UICenterOnChild.centeredObject;
        //判断是否完成居中
        //判断下centre对象时候的非空 

        if (curCenteredObject != null)
        {
            //curCenteredObject为当前居中的游戏对象
            Debug.Log("OnCenterFinish:" + curCenteredObject.name);
            matchItemSelf _matchItemSelf = curCenteredObject.GetComponent<matchItemSelf>();
            //是否目前有customitemdata数据
            List<goodsItemData> match_clothesList = _matchItemSelf._matchItemData.match_clothesList;

            if (match_clothesList != null)
            {
                if (match_clothesList.Count > 0)
                {
                    FindObjMgr.getConstantMgr()._buyMgr.toShow(match_clothesList);
                    return;
                }
            }

            if (_matchItemSelf._matchItemData.ishaveload == 0)
            {
                FindObjMgr.getConstantMgr()._loadMgr.toShow();
                NordedexApi.getInstance().getMatchData(FittingMgr.sexStr, _matchItemSelf._matchItemData.match_ids, (result) =>
                {
                    //接收数据后关闭loading
                    FindObjMgr.getConstantMgr()._loadMgr.toClose();
                    try
                    {
                        DeMatchData deMatchData = JsonUtility.FromJson<DeMatchData>(result);
                        if (deMatchData.code == 1)
                        {
                            List<matchItemData> tempmatchDataList = deMatchData.data;
                            if (deMatchData.data.Count > 0)
                            {
                                _matchItemSelf._matchItemData.ishaveload = 1;
                                _matchItemSelf._matchItemData.match_clothesList = deMatchData.data[0].match_clothesList;
                                _matchItemSelf._matchItemData.models_clothesList = deMatchData.data[0].models_clothesList;

                                List<goodsItemData> match_clothesList1 = _matchItemSelf._matchItemData.match_clothesList;

                                if (match_clothesList1 != null)
                                {
                                    if (match_clothesList1.Count > 0)
                                    {
                                        FindObjMgr.getConstantMgr()._buyMgr.toShow(match_clothesList1);
                                    }
                                }
                            }
                        }

                    }
                    catch (System.Exception)
                    {
                        _matchItemSelf._matchItemData.ishaveload = 0;
                    }
                });
            }
        }
    }



    /// <summary>
    /// An empty id is ignored. Removing an id that is absent still rewrites PlayerPrefs and sends
    /// the record request.
    /// </summary>
    public void MatchCollectRemove(int sexindex, string match_id)
    {
        if (match_id == string.Empty)
        {
            return;
        }
        matchCollectInfo.Remove(match_id);
        MatchCollectClass cc = new MatchCollectClass(sexindex, this.matchCollectInfo);
        string json1 = JsonUtility.ToJson(cc);

        PlayerPrefs.SetString("matchcollect" + sexindex, cc.toString());

        string getMatchSaveURL = PhpElravexApi.getInstance().getJson_MatchCollectRecord2020(1);
        PhpElravexApi.getInstance().MatchCollectRecord(getMatchSaveURL, (result) =>
        {
            MatchCollectSaveReturn(result);
        });
    }

  

    /// <summary>
    /// Only an id not already collected is added, saved and sent, so duplicates are neither stored
    /// nor sent twice.
    /// </summary>
    public void AddMatchCollectData(int sexindex, string match_id)
    {
        if (match_id == string.Empty)
        {
            return;
        }
        //写入本地
        if (!matchCollectInfo.Contains(match_id))
        {
            matchCollectInfo.Add(match_id);
            MatchCollectClass cc = new MatchCollectClass(sexindex, this.matchCollectInfo);
            string json1 = JsonUtility.ToJson(cc);
            PlayerPrefs.SetString("matchcollect" + sexindex, cc.toString());
            //服务器存储
            string getMatchSaveURL = PhpElravexApi.getInstance().getJson_MatchCollectRecord2020(1);
            PhpElravexApi.getInstance().MatchCollectRecord(getMatchSaveURL, (result) =>
            {
                MatchCollectSaveReturn(result);
            });
        }
    }


    void MatchCollectSaveReturn(string resultString)
    {
    }



    /// <summary>
    /// Splits on '|' and drops empty entries, walking backwards so RemoveAt does not shift entries
    /// not yet visited. "a||b|" becomes ["a", "", "b", ""] and then ["a", "b"]. An empty string
    /// returns an empty list. A null input makes Split throw; the exception is logged and an empty
    /// list is returned.
    /// </summary>
    public List<string> strToCollectList(string _collect)
    {
        try
        {
            if (_collect == string.Empty)
            {
                return new List<string>();
            }
            string[] temp = _collect.Split('|');
            List<string> tempList = new List<string>(temp);

            //判断带 |||||
            for (int j = tempList.Count - 1; j >= 0; j--)
            {
                if (tempList[j] == string.Empty)
                {
                    tempList.RemoveAt(j);
                }
                else if (tempList[j] == null)
                {
                    tempList.RemoveAt(j);
                }
            }

            return tempList;
        }
        catch (System.Exception e)
        {
            Debug.LogError("strToCollectList:" + e.Message);
        }

        return new List<string>();
    }

    /// <summary>
    /// Empties the in-memory list without touching PlayerPrefs, then updates the collect mark for
    /// the centered card.
    /// </summary>
    public void clearCollectInfo(int sex)
    {
        if (this.matchCollectInfo != null)
        {
            this.matchCollectInfo.Clear();
        }
        RefreshDuiHao();
    }

    /// <summary>
    /// A missing key makes PlayerPrefs.GetString return "", which strToCollectList turns into an
    /// empty list.
    /// </summary>
    public void UpdateCollectInfo(int sex)
    {

        string favor_ids = PlayerPrefs.GetString("matchcollect" + sex);
        this.matchCollectInfo = strToCollectList(favor_ids);

        RefreshDuiHao();
    }


    public void switchSex()
    {
    }




    /// <summary>
    /// Centers on the item one before the centered card's index and shows a toast at index 0. It
    /// reads matchItemList by that index, so it relies on index equal to list position.
    /// </summary>
    public void lastBtn_click()
    {
        GameObject curCenteredObject = _UICenterOnChild.centeredObject;
        //判断是否完成居中
        if (curCenteredObject != null && matchItemList.Count > 0)
        {
            matchItemSelf _matchItemSelf = curCenteredObject.GetComponent<matchItemSelf>();
            int selectindex = _matchItemSelf.index - 1;
            if (selectindex < 0)
            {
                FindObjMgr.getConstantMgr()._toastMgr.toShow("已经是第一套了");
                return;
            }
            else
            {
                _UICenterOnChild.CenterOn(matchItemList[selectindex].transform);
            }
        }
    }



    /// <summary>
    /// With 20 items, index 19 gives 20, which is greater than 19, so a toast is shown instead of
    /// moving. Any smaller index centers on the next item by list position.
    /// </summary>
    public void nextBtn_click()
    {
        GameObject curCenteredObject = _UICenterOnChild.centeredObject;
        //判断是否完成居中
        if (curCenteredObject != null && matchItemList.Count > 0)
        {
            matchItemSelf _matchItemSelf = curCenteredObject.GetComponent<matchItemSelf>();
            int selectindex = _matchItemSelf.index + 1;
            if (selectindex > (matchItemList.Count - 1))
            {
                FindObjMgr.getConstantMgr()._toastMgr.toShow("已经是最后一套了");
                return;
            }
            else
            {
                _UICenterOnChild.CenterOn(matchItemList[selectindex].transform);
            }
        }
    }



    /// <summary>
    /// Created on first use from Resources "UI/AISearchPanel" under tempUIRoot, with local position
    /// zeroed and scale set to 1. The instance is cached in _aISearchMgr, which can also be
    /// assigned in the inspector.
    /// </summary>
    private AISearchMgr getAISearchMgr()
    {
        if (_aISearchMgr == null)
        {
            GameObject tempObj = (GameObject)(GameObject.Instantiate(Resources.Load("UI/AISearchPanel")));
            tempObj.transform.SetParent(FindObjMgr.getConstantMgr().tempUIRoot);
            tempObj.transform.localPosition = new Vector3(0, 0, 0);
            tempObj.transform.localScale = new Vector3(1f, 1f, 1f);
            _aISearchMgr = tempObj.GetComponent<AISearchMgr>();
        }
        return _aISearchMgr;
    }



    public string bgAssetName = string.Empty;
    /// <summary>
    /// Shared by all instances; "BG19" is used as given.
    /// </summary>
    public static string defaultBgAssetName = "BG19";
    public UnityDownLoad unityDownLoadTex_bg = new UnityDownLoad();
    public void loadbg(string _assetname, string _imgurl = "")
    {
    }

    //第二步加载
    static System.Action<UnityDownLoad.LoadStateType, Texture2D> aid;
    /// <summary>
    /// The download coroutine is hosted on the ConstantMgr instance rather than on this object. The
    /// downloader is reset before each start. The URL is url_data + "bg/match_" + name + ".jpg", so
    /// "BG19" gives url_data + "bg/match_BG19.jpg", and a non-empty _imgurl replaces that URL.
    /// </summary>
    void downLoadbgTEX(string _assetname, string _imgurl = "")
    {
        MonoBehaviour bghost = FindObjMgr.getConstantMgr();
        if (unityDownLoadTex_bg != null)
            unityDownLoadTex_bg.toReset();
        string savepath = ConstantMgr.getLocalTempFoldPath() + "bg/match_" + _assetname + ".jpg";
        string loadurl = ConstantMgr.url_data + "bg/match_" + _assetname + ".jpg";

        savepath = string.Empty;
        if (_imgurl != string.Empty)
        {
            loadurl = _imgurl;
        }
       
        unityDownLoadTex_bg.toStartLoadTex(bghost, savepath, loadurl,
            (result, loadTex) =>
            {
                if (result == UnityDownLoad.LoadStateType.LoadSuccess)
                {
                }
            }, true);
    }
}
