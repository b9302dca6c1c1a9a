/*
 * Drives a panel that shows outfit-match items either as a horizontal card carousel centered by
 * UICenterOnChild or as a two-column vertical tile grid. Each toShow_ entry point sets the title,
 * clears both roots, spawns one card per data entry and re-arms centering. The show button and
 * matchBtnLogic switch layouts through resetPos, which moves the same spawned objects between
 * cardRoot and tileRoot instead of rebuilding them. The fit and buy buttons act on the centered
 * card, fetching its clothes lists on demand when they are empty and not yet loaded.
 * _matchItemSelf holds one active item, which is destroyed before it is replaced and on close.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MatchDisPlayMgr : MonoBehaviour, IMatchMgrInterface
{
    public GameObject endSprite;
    public GameObject fitBtn;
    public GameObject buyBtn;
    public GameObject collectBtn;
    public GameObject showBtn;

    public GameObject tileVertical;
    public GameObject cardHorizontal;
	
    public Transform tileRoot;
    public Transform cardRoot;
    public GameObject matchItemprefab;

    public UIScrollView tileScrollView;
    public UIScrollView cardScrollView;
    public GameObject cardBar;
    public UILabel titleLabel;

    public UICenterOnChild _UICenterOnChild;

    /// <summary>
    /// Source list for toShow_clothmatch; arsearchMatchDataList below feeds toShow_arsearch the
    /// same way.
    /// </summary>
    public List<matchItemData> displaymatchDataList = new List<matchItemData>();
    public List<matchItemData> arsearchMatchDataList = new List<matchItemData>();
    /// <summary>
    /// Spawned items in creation order, so entry i is the card built from data index i and laid out
    /// at slot i by resetPos.
    /// </summary>
    public List<GameObject> matchItemList = new List<GameObject>();

    /// <summary>
    /// Set true by every toShow_ method and false by toClose; being static, it is readable without
    /// a reference to this panel.
    /// </summary>
    public static bool IsShow = false;
    public static bool IsCardMove = false;

    /// <summary>
    /// Vertical spacing between tile rows, used for both the item rows and the end sprite.
    /// </summary>
    private int Dis_H = 500;

    // Use this for initialization
    void Start()
    {
    }

    private void onDragFinished()
    {
        updateLoad("onDragFinished");
        updateRelease();
    }
    private void onMomentumMove()
    {
        
    }
    private void onStoppedMoving()
    {
        Debug.LogError("onStoppedMoving>>>>>>>");
        updateLoad("onStoppedMoving");
        updateRelease();
    }

    /// <summary>
    /// Asks every spawned item to refresh its loading; destroyed entries compare equal to null
    /// under Unity's rules, so they are logged and skipped rather than throwing.
    /// </summary>
    public void updateLoad(string msg)
    {
        Debug.LogError("updateLoad>>>>msg" + msg);
        for (int i = 0;i < matchItemList.Count;i++)
        {
            if(matchItemList[i]!=null)
            {
                matchItemList[i].GetComponent<matchItemSelf>().refeshLoad();
            }
            else
            {
                Debug.LogError("updateLoad>matchItemList[i]=null>i:"+i);
            }
        }
    }
    /// <summary>
    /// Lets each item release what it holds, or everything when isallforce is true, then unloads
    /// assets nothing references any more so the release actually frees memory.
    /// </summary>
    public void updateRelease(bool isallforce = false)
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

    public matchItemSelf _matchItemSelf;
    void Update()
    {

    }

    public void toRotateMatch(float dir)
    {
        if (_matchItemSelf != null)
        {
            _matchItemSelf.toRotateFrame(dir, false);
        }
    }
    
	/// <summary>
	/// Only one item is active at a time: the previous one is torn down before the new one is
	/// stored.
	/// </summary>
	public void set_matchItemSelf(matchItemSelf tempmatchItemSelf)
	{
		if (_matchItemSelf != null)
		{
			_matchItemSelf.toDestoy();
		}
		_matchItemSelf = tempmatchItemSelf;
	}
    
	public string getClassName()
	{
		return "MatchDisPlayMgr";
	}
    
	public void OnCenterFinish()
	{
        GameObject centeredObject = _UICenterOnChild.centeredObject;
        if (centeredObject != null)
        {
            print("OnCenterFinish:" + centeredObject.name);
        }
    }

    /// <summary>
    /// The centering component is disabled and re-enabled so its OnEnable runs again with the
    /// freshly spawned cards; the finish callback is reassigned because clearcardRoot cleared it.
    /// </summary>
    public void toShow_clothmatch()
    {
		titleLabel.text = "搭配";
        gameObject.SetActive(true);
        IsShow = true;
        clearcardRoot();
        generateMatchItem_card(displaymatchDataList);
        _UICenterOnChild.enabled = false;
        _UICenterOnChild.enabled = true;
        _UICenterOnChild.onFinished = OnCenterFinish;
    }

    public void toShow_arsearch()
    {
		titleLabel.text = "专属推荐";
        gameObject.SetActive(true);
        IsShow = true;
        clearcardRoot();
        generateMatchItem_card(arsearchMatchDataList);
        _UICenterOnChild.enabled = false;
        _UICenterOnChild.enabled = true;
        _UICenterOnChild.onFinished = OnCenterFinish;
    }

    public void toShow_matchcollect(List<matchItemData> tempmatchDataList)
    {
		titleLabel.text = "我的收藏";
        gameObject.SetActive(true);
        IsShow = true;
        clearcardRoot();
        generateMatchItem_card(tempmatchDataList);
        _UICenterOnChild.enabled = false;
        _UICenterOnChild.enabled = true;
        _UICenterOnChild.onFinished = OnCenterFinish;
    }

    /// <summary>
    /// Leaves the panel in card layout with both scroll views rewound, so the next toShow_ starts
    /// from the first card regardless of how it was closed.
    /// </summary>
    public void toClose()
    {
        if (_matchItemSelf != null)
        {
            _matchItemSelf.toDestoy();
            _matchItemSelf = null;
        }

        cardBar.GetComponent<UIScrollBar>().value = 0;
        cardScrollView.UpdatePosition();
        tileScrollView.ResetPosition();

        clearcardRoot();

        tileVertical.SetActive(false);
        cardHorizontal.SetActive(true);
        myTools.setBtnSprite(showBtn, "tileshow");

        gameObject.SetActive(false);
        IsShow = false;
    }

    public void clearcardRoot()
    {
        // Both roots are cleared because items may sit under either one depending on the last
        // layout.
        myTools.DestroyChildFromParent(tileRoot);
        myTools.DestroyChildFromParent(cardRoot);
        matchItemList.Clear();
        _UICenterOnChild.onFinished = null;
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Precondition: matchItemList is empty, since each new card is linked to matchItemList[i - 1];
    /// all callers shown clear it first. Cards are placed 760 units apart, e.g. i = 3 gives x =
    /// 2280.
    /// </summary>
    public void generateMatchItem_card(List<matchItemData> tempmatchDataList)
    {
        int i = 0;
        for (; i < tempmatchDataList.Count; i++)
        {
            matchItemData _matchItemData = tempmatchDataList[i];
            GameObject card = Instantiate(matchItemprefab);
            card.transform.parent = cardRoot;
            card.name = _matchItemData.match_ids;
            card.transform.localScale = new Vector3(2.1f, 2.1f, 2.1f);
            card.transform.localPosition = new Vector3(760 * i, 0f, 0f);
            card.GetComponent<matchItemSelf>().toInit2021(_matchItemData, i, MatchMgr.MatchShowStyle.CARD, this);
            card.GetComponent<matchItemSelf>().uIScrollView_card = cardScrollView;
            if (i > 0)
            {
                // Links the previous card to this one, forming a forward chain through the list in
                // data order.
                matchItemList[i - 1].GetComponent<matchItemSelf>().setNextmatchItemSelf(card.GetComponent<matchItemSelf>());
            }
            matchItemList.Add(card);
        }
    }

    /// <summary>
    /// Reparents the existing items rather than respawning them. Card mode restores scale 2.1 and x
    /// = 760 * i; tile mode uses two columns, e.g. i = 5 gives row 2, col 1, position (180, -1000).
    /// </summary>
    public void resetPos(MatchMgr.MatchShowStyle _style)
    {
        for (int i = 0; i < matchItemList.Count; i++)
        {
            GameObject matchItem = matchItemList[i];
            if (_style == MatchMgr.MatchShowStyle.CARD)
            {
                matchItem.GetComponent<matchItemSelf>().setShowStyle(_style);
                // Only card mode reports centering; tile mode clears the callback because the tile
                // view is not centered.
                _UICenterOnChild.onFinished = OnCenterFinish;
                matchItem.transform.parent = cardRoot;
                matchItem.transform.localScale = new Vector3(2.1f, 2.1f, 2.1f);
                matchItem.transform.localPosition = new Vector3(760 * i, 0f, 0f);
            }
            else
            {
                matchItem.GetComponent<matchItemSelf>().setShowStyle(_style);
                _UICenterOnChild.onFinished = null;
                matchItem.transform.parent = tileRoot;
                int row = i / 2;
                int col = i % 2;
                matchItem.transform.localScale = new Vector3(1f, 1f, 1f);
                matchItem.transform.localPosition = new Vector3((col == 0) ? (-180) : 180, 0 - row * Dis_H, 0f);
            }
        }
        if (_style == MatchMgr.MatchShowStyle.TILE)
        {
            // Places the end marker on the last row, e.g. 5 items gives lastRow (5 - 1) / 2 = 2
            // and y = -1000; with no items it is row 0.
            int lastRow = (matchItemList.Count - 1) / 2;
            endSprite.transform.localPosition = new Vector3(0f, 0 - lastRow * Dis_H, 0f);
        }
        // Runs after reparenting, and callers have already switched the active layout, so
        // closeAllModelShow walks the root that now holds the items.
        closeAllModelShow();
        FindObjMgr.getConstantMgr().setMatchCameraActive(false);
    }

    public void closeAllModelShow()
    {
        // The root follows whichever layout is active; every child is assumed to carry
        // matchItemSelf.
        Transform root = cardRoot;
        if (tileVertical.activeSelf)
        {
            root = tileRoot;
        }
        foreach (Transform item in root)
        {
            matchItemSelf itemSelf = item.GetComponent<matchItemSelf>();
            itemSelf.backIcon();
        }
        if (_matchItemSelf != null)
        {
            _matchItemSelf.toDestoy();
        }
    }

    public void backBtn_OnClick()
    {
        toClose();
    }

    /// <summary>
    /// Three outcomes: clothes already present goes straight to fitting; never loaded triggers a
    /// fetch; no centered card shows a toast. A loaded card with an empty list does nothing.
    /// </summary>
    public void fitBtn_OnClick()
    {
        GameObject centeredObject = _UICenterOnChild.centeredObject;
        if (centeredObject != null)
        {
            matchItemSelf _matchItemSelf = centeredObject.GetComponent<matchItemSelf>();
            List<goodsItemData> models_clothesList = _matchItemSelf._matchItemData.models_clothesList;
            if (models_clothesList != null && models_clothesList.Count > 0)
            {
                toClose();
                FindObjMgr.getMainMgr().toFit(true);
                FindObjMgr.getConstantMgr()._fittingMgr.matchtoFitting(_matchItemSelf._matchItemData, FittingMgr.FitPreType.MatchFitPre);
            }
            else if (_matchItemSelf._matchItemData.ishaveload == 0)
            {
                FindObjMgr.getConstantMgr()._loadMgr.toShow();
                // The callback captures the local _matchItemSelf, not the field, so the result is
                // written to the card that was centered when the button was pressed.
                NordedexApi.getInstance(null).getMatchData(FittingMgr.sexStr, _matchItemSelf._matchItemData.match_ids, delegate(string result)
                {
                    FindObjMgr.getConstantMgr()._loadMgr.toClose();
                    // An "ERROR" result only closes the loading indicator; parse failures, a non-1
                    // code and empty data all show the same toast.
                    if (!(result == "ERROR"))
                    {
                        try
                        {
                            DeMatchData deMatchData = JsonUtility.FromJson<DeMatchData>(result);
                            if (deMatchData.code == 1)
                            {
                                if (deMatchData.data.Count > 0)
                                {
                                    // Caching both lists and setting ishaveload = 1 means later
                                    // fit or buy clicks on this card use the stored lists and
                                    // never request again.
                                    _matchItemSelf._matchItemData.ishaveload = 1;
                                    _matchItemSelf._matchItemData.match_clothesList = deMatchData.data[0].match_clothesList;
                                    _matchItemSelf._matchItemData.models_clothesList = deMatchData.data[0].models_clothesList;
                                    List<goodsItemData> models_clothesList2 = _matchItemSelf._matchItemData.models_clothesList;
                                    if (models_clothesList2 != null && models_clothesList2.Count > 0)
                                    {
                                        toClose();
                                        FindObjMgr.getMainMgr().toFit(true);
                                        FindObjMgr.getConstantMgr()._fittingMgr.matchtoFitting(_matchItemSelf._matchItemData, FittingMgr.FitPreType.MatchFitPre);
                                    }
                                    else
                                    {
                                        FindObjMgr.getConstantMgr()._toastMgr.toShow("当前服装制作中", -300f);
                                    }
                                }
                                else
                                {
                                    FindObjMgr.getConstantMgr()._toastMgr.toShow("当前服装制作中", -300f);
                                }
                            }
                            else
                            {
                                FindObjMgr.getConstantMgr()._toastMgr.toShow("当前服装制作中", -300f);
                            }
                        }
                        catch (System.Exception)
                        {
                            FindObjMgr.getConstantMgr()._toastMgr.toShow("当前服装制作中", -300f);
                        }
                    }
                });
            }
        }
        else
        {
            FindObjMgr.getConstantMgr()._toastMgr.toShow("当前服装制作中", -300f);
        }
    }

    /// <summary>
    /// Same lazy-load pattern as fitBtn_OnClick, but failures show nothing, and the fetch also
    /// fills models_clothesList for a later fit click.
    /// </summary>
    public void buyBtn_OnClick()
    {
        GameObject centeredObject = _UICenterOnChild.centeredObject;
        if (centeredObject != null)
        {
            Debug.Log("OnCenterFinish:" + centeredObject.name);
            matchItemSelf _matchItemSelf = centeredObject.GetComponent<matchItemSelf>();
            List<goodsItemData> match_clothesList = _matchItemSelf._matchItemData.match_clothesList;
            if (match_clothesList != null && match_clothesList.Count > 0)
            {
                FindObjMgr.getConstantMgr()._buyMgr.toShow(match_clothesList);
            }
            else if (_matchItemSelf._matchItemData.ishaveload == 0)
            {
                FindObjMgr.getConstantMgr()._loadMgr.toShow();
                NordedexApi.getInstance(null).getMatchData(FittingMgr.sexStr, _matchItemSelf._matchItemData.match_ids, delegate(string result)
                {
                    FindObjMgr.getConstantMgr()._loadMgr.toClose();

                    try
                    {
                        if (!(result == "ERROR"))
                        {
                            DeMatchData deMatchData = JsonUtility.FromJson<DeMatchData>(result);
                            if (deMatchData.code == 1)
                            {
                                if (deMatchData.data.Count > 0)
                                {
                                    _matchItemSelf._matchItemData.ishaveload = 1;
                                    _matchItemSelf._matchItemData.match_clothesList = deMatchData.data[0].match_clothesList;
                                    _matchItemSelf._matchItemData.models_clothesList = deMatchData.data[0].models_clothesList;
                                    List<goodsItemData> match_clothesList2 = _matchItemSelf._matchItemData.match_clothesList;
                                    if (match_clothesList2 != null && match_clothesList2.Count > 0)
                                    {
                                        FindObjMgr.getConstantMgr()._buyMgr.toShow(match_clothesList2);
                                    }
                                }
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                });
            }
        }
    }


	/// <summary>
	/// Forces card layout, then centers on the tapped item; toggling cardHorizontal reruns its
	/// OnDisable/OnEnable after the items were reparented into it.
	/// </summary>
	public void matchBtnLogic(GameObject target)
	{
		tileVertical.SetActive(false);
		cardHorizontal.SetActive(true);
		myTools.setBtnSprite(showBtn, "tileshow");			
		resetPos(MatchMgr.MatchShowStyle.CARD);

		cardHorizontal.SetActive(false);
		cardHorizontal.SetActive(true);

		StartCoroutine(delayCenterOnTarget(target));
	}	

	/// <summary>
	/// Centering is paused while the scroll view is moved by hand: for index 3 the view shifts to x
	/// = -2280 and the clip offset to 2280 so the clipped window lands on that card. Two
	/// end-of-frame waits let the panel settle before CenterOn runs.
	/// </summary>
	private IEnumerator delayCenterOnTarget(GameObject target)
	{
		_UICenterOnChild.enabled = false;
		int index = target.GetComponent<matchItemSelf>().index;
		cardScrollView.transform.localPosition = new Vector3(-760*index, 0, 0);
		cardScrollView.GetComponent<UIPanel>().clipOffset = new Vector3(760*index, 0, 0);
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		_UICenterOnChild.enabled = true;
		_UICenterOnChild.CenterOn(target.transform);
		OnCenterFinish();
	}

    /// <summary>
    /// Toggles layouts. Going to tiles, the card scrollbar is rewound first so the carousel starts
    /// at the beginning when shown again; the tile view is reset after its reactivation so it
    /// starts at the top.
    /// </summary>
    public void showBtn_OnClick()
    {
        if (tileVertical.activeSelf)
        {
            tileVertical.SetActive(false);
            cardHorizontal.SetActive(true);
            myTools.setBtnSprite(showBtn, "tileshow");			
			resetPos(MatchMgr.MatchShowStyle.CARD);

			cardHorizontal.SetActive(false);
			cardHorizontal.SetActive(true);
        }
        else
        {
            cardBar.GetComponent<UIScrollBar>().value = 0;
            cardScrollView.UpdatePosition();

            tileVertical.SetActive(true);
            cardHorizontal.SetActive(false);
            myTools.setBtnSprite(showBtn, "cardshow");
            resetPos(MatchMgr.MatchShowStyle.TILE);

			tileVertical.SetActive(false);
			tileVertical.SetActive(true);
			tileScrollView.ResetPosition();
        }
    }
}
