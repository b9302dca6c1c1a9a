/*
 * Drives the match (outfit) flow: opening a match item, loading its 3D model and clothes, moving
 * between the show, 3D and link panels, and copying an outfit from a string. Loading is split in
 * two: LoadMatchCloth and createMatchModel start coroutines on the item's match_attribute, and
 * Update polls curState until the model and its UpObj exist, then shows them and hides the QuanObj
 * indicator. The static matchshowbackList holds back-navigation entries that MatchShowback_OnClick
 * pops, and most exits clear it together with MatchLinkManager.matchlinkbackList.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class MatchManager : MonoBehaviour
{
	public GameObject MatchRoot;
	public GameObject matchPanel;
	public GameObject matchbackPanel;
	public GameObject matchshowPanel;
	public GameObject MatchLinkPanel;
	public GameObject curMatchItem;
	/// <summary>
	/// Poll state read by MainRun each frame: 0 idle, 1 waiting for the loaded model, 2 loaded and
	/// finishing up, 3 a failed load being unwound.
	/// </summary>
	public int curState = 0;
	/// <summary>
	/// Clothes of the current match, which addBasket walks. startLoad and PCCopy2 fill it in step
	/// with curRenderClassList.
	/// </summary>
	List<UsedItemClss> UsedClothItemClassList = new List<UsedItemClss>();
	public List<UsedItemClss> curRenderClassList = new List<UsedItemClss>();
	int LoadState = 1;
	public static string G_matchname = string.Empty;
	/// <summary>
	/// Back-navigation history for the show panel; its last entry decides where
	/// MatchShowback_OnClick returns to.
	/// </summary>
	public static List<matchlinkGS> matchshowbackList = new List<matchlinkGS>();
	public static Global.preLinkStateFlags G_curPreLinkFlag = Global.preLinkStateFlags.MatchStateFlg;
	/// <summary>
	/// Pose model index chosen by createMatchModel from the match's pose id and the player's sex.
	/// </summary>
	public static int curModelIndex = 1;
	/// <summary>
	/// Set by PCCopy2 once any copied cloth name resolves; nothing in this class sets it back to
	/// false.
	/// </summary>
	public static bool IsScanToFit = false;
	// Use this for initialization
	void Start ()
	{
	
	}

	// Update is called once per frame
	void Update ()
	{
		MainRun ();
	}

	void MainRun ()
	{
		// Case 1 moves to 2 only once both curMatchModel and UpObj are non-null, so it can stay in
		// 1 over many frames while the coroutines load. Case 2 runs for one frame and drops back
		// to 0.
		switch (curState) {
		case 0:
			break;
		case 1:
			if (curMatchItem) {
				match_attribute ma = curMatchItem.GetComponent<match_attribute> ();
				if (ma.curMatchModel != null && ma.UpObj != null) {
					curMatchItem.GetComponent<match_attribute> ().UpObj.SetActive (true);
					ma.curMatchModel.SetActive (true);
					curState = 2;
				}
			}
			break;
		case 2:
			{
				FindObjMgr.getConstant ().QuanObj.SetActive (false);
				curState = 0;
				// The help overlay is shown only while the show panel is hidden, that is when the
				// 3D view is in front.
				if (!matchshowPanel.activeSelf && Global.JudgeNeedHelp ("match2help")) {
					FindObjMgr.getConstant ().HelpPanel.GetComponent<HelpPanelManager> ().ShowMatch2Help ();
				}
			}
			break;
		// Unwinds a failed load: returns to the show panel, shows a retry toast and hides the
		// indicator.
		case 3:
			{			
				MatchbackpanelBack_OnClick ();
				FindObjMgr.getConstant ().ShowToastPanel ("加载失败，请重试！", new Vector3 (-0f, -300f, 0f));
				FindObjMgr.getConstant ().QuanObj.SetActive (false);
				curState = 0;
			}
			break;
		
		}
	}

	/// <summary>
	/// Makes matchitem current and resets the scene for it: MatchRoot children are destroyed and
	/// both cloth lists are refilled from the item's UsedItemClssList, so nothing from the previous
	/// match survives. It starts no loading; LoadMatchCloth and createMatchModel do that.
	/// </summary>
	public void startLoad (GameObject matchitem)
	{
		curMatchItem = matchitem;
		curMatchItem.GetComponent<match_attribute> ().MatchRoot = MatchRoot;
		myTools.DestroyChildFromParent (MatchRoot.transform);
		UsedClothItemClassList.Clear ();
		curRenderClassList.Clear ();
		List<UsedItemClss> curclass = matchitem.GetComponent<match_attribute> ().UsedItemClssList;
		for (int i = 0; i < curclass.Count; i++) {
			UsedClothItemClassList.Add (curclass [i]);
			curRenderClassList.Add (curclass [i]);
		}
		
		matchPanel.SetActive (false);
		MatchLinkPanel.SetActive (false);
		G_matchname = curMatchItem.GetComponent<match_attribute> ().matchname;
	}

	/// <summary>
	/// Opens the 3D view by showing the back panel and setting curState to 1, so MainRun starts
	/// polling for the model.
	/// </summary>
	public void LoadMatchCloth (GameObject matchitem)
	{
		matchbackPanel.SetActive (true);
		curState = 1;
		match_attribute matchattr = matchitem.GetComponent<match_attribute> ();

		// If the upper model is already loading, only IsNeedDestroyUpModel is cleared instead of
		// starting a second coroutine.
		if (matchattr.IsUpModelLoading) {

			matchattr.IsNeedDestroyUpModel = false;
			Debug.LogError ("LoadMatchCloth>>>>>>>>>>>>>>>ma.IsUpModelLoading:" + matchattr.IsUpModelLoading);
		} else {
			StartCoroutine (matchattr.LoadUpModel ());
		}	
		FindObjMgr.getConstant ().QuanObjShow (1);
	}

	public void toMatchShow (AssetBundle bundle, GameObject matchitem)
	{
		matchPanel.GetComponent<CreateMatchItem> ().tomatchshow ();
		FindObjMgr.getConstant ().MatchShowPanel.GetComponent<MatchShowManager> ().toShow (bundle, matchitem);
	}
	
	public void MatchShowback_OnClick ()
	{
		// Peeks at the newest history entry. The match, collection and search cases go back to the
		// list and clear both histories; the link case reopens the link view for the recorded
		// cloth item and keeps the older entries. The peeked entry is removed afterwards in every
		// case.
		if (matchshowbackList.Count > 0) {
			matchlinkGS mg = matchshowbackList [matchshowbackList.Count - 1];
			switch (mg.curMatchShowPreFlag) {
			case Global.preLinkStateFlags.MatchStateFlg:
				MatchShow_back (false);
				matchPanel.GetComponent<CreateMatchItem> ().SetMatchType (CreateMatchItem.G_SearchmatchFlag.match, false);			
				matchshowbackList.Clear ();		
				MatchLinkManager.matchlinkbackList.Clear ();
				break;
			case Global.preLinkStateFlags.MatchCollectFlg:
				MatchShow_back (true);
				matchPanel.GetComponent<CreateMatchItem> ().SetMatchType (CreateMatchItem.G_SearchmatchFlag.matchCollect, false);			
				matchshowbackList.Clear ();		
				MatchLinkManager.matchlinkbackList.Clear ();
				break;
			case Global.preLinkStateFlags.MatchLinkFlg:
				GameObject curClothItem = mg.ClothItem;	
				MatchLinkPanel.GetComponent<MatchLinkManager> ().setMatchLinkShoW (curClothItem);
				matchPanel.GetComponent<CreateMatchItem> ().SetMatchType (CreateMatchItem.G_SearchmatchFlag.matchLink, false);			
				break;
			case Global.preLinkStateFlags.MatchSearchFlg:
				MatchShow_back (false);
				matchPanel.GetComponent<CreateMatchItem> ().SetMatchType (CreateMatchItem.G_SearchmatchFlag.matchSearch, false);			
				matchshowbackList.Clear ();
				MatchLinkManager.matchlinkbackList.Clear ();

				break;
				
			}
			matchshowbackList.Remove (mg);
		}
	}


	/// <summary>
	/// Leaves the link view for the full match list and clears both histories; an open cloth detail
	/// has its cloth state exited before the main screen switches to match state.
	/// </summary>
	public void LinkToMatchAllBtn_OnClick ()
	{
		MatchLinkPanel.SetActive (false);
		MatchShow_back (false);
		matchPanel.GetComponent<CreateMatchItem> ().SetMatchType (CreateMatchItem.G_SearchmatchFlag.match, false);			
		matchshowbackList.Clear ();	
		MatchLinkManager.matchlinkbackList.Clear ();
		if (FindObjMgr.getConstant ().DetailPanel.GetComponent<DetailPanelManager> ().DetailItem != null) {
			FindObjMgr.getMain ().exit_ClothState (false, string.Empty);
		}
		FindObjMgr.getMain ().SetMatchState ();
	}

	public void MatchShow_back (bool issetmatchback = true)
	{
		FindObjMgr.getMain ().matchX_OnClick_old (issetmatchback);
		FindObjMgr.getConstant ().MatchShowPanel.GetComponent<MatchShowManager> ().toBack ();
	}

	/// <summary>
	/// Tears down the 3D view and show panel: returns active match items to the free list, destroys
	/// loaded models, hides the panels and restores the basket view. In set state the
	/// collection-to-show flag is cleared and the set-collection panel closed.
	/// </summary>
	public void MatchShowToHome (bool isshowsetmatch = true)
	{
		CreateMatchItem.MatchMoveActiveListToFreelist ();
		FindObjMgr.getConstant ().QuanObj.SetActive (false);
		Destroy ();
		matchbackPanel.SetActive (false);
		matchPanel.SetActive (false);
		FindObjMgr.getConstant ().MatchShowPanel.GetComponent<MatchShowManager> ().toBack ();

		if (FindObjMgr.getMain ().curMainState == main.SetState) {
			MatchCollectItem.IsMatchCollectToShow = false;
			FindObjMgr.getConstant ().SetMatchCollectPanel.GetComponent<setMatchCollectPanel> ().toFalse ();
		} 

		
	}

	/// <summary>
	/// Returns from the 3D view to the show panel: models are destroyed and the basket view is
	/// moved under the show panel before the panels swap.
	/// </summary>
	public void MatchbackpanelBack_OnClick ()
	{
		
		FindObjMgr.getConstant ().QuanObj.SetActive (false);
		Destroy ();
		matchshowPanel.GetComponent<MatchShowManager> ().setbasketViewRoot ();
		matchbackPanel.SetActive (false);
		matchshowPanel.SetActive (true);
		if (FindObjMgr.getMain ().curMainState == main.SetState) {
			MatchCollectItem.IsMatchCollectToShow = false;
		} 
	}

	/// <summary>
	/// Goes home from the show panel. The render list of the MatchManager registered with
	/// FindObjMgr is cleared first, then the views are torn down, any open cloth detail is exited,
	/// home opens and both histories are cleared.
	/// </summary>
	public void MatchShowToHome_OnClick ()
	{
		FindObjMgr.getConstant ().MatchManager.GetComponent<MatchManager> ().curRenderClassList.Clear ();
		int count = FindObjMgr.getConstant ().MatchManager.GetComponent<MatchManager> ().curRenderClassList.Count;
		Debug.LogError ("MatchShowToHome_OnClick>>>curRenderClassListCount111:" + count);
		MatchShowToHome (false);
		if (FindObjMgr.getConstant ().DetailPanel.GetComponent<DetailPanelManager> ().DetailItem != null) {
			FindObjMgr.getMain ().exit_ClothState (false, string.Empty);
		}
		FindObjMgr.getMain ().Home_OnClick ();
		matchshowbackList.Clear ();
		MatchLinkManager.matchlinkbackList.Clear ();
	}

	/// <summary>
	/// Same sequence as MatchShowToHome_OnClick, but passes msg to setHomeState instead of calling
	/// Home_OnClick.
	/// </summary>
	public void MatchShowToHome_OnClickNew (string msg)
	{
		FindObjMgr.getConstant ().MatchManager.GetComponent<MatchManager> ().curRenderClassList.Clear ();
		int count = FindObjMgr.getConstant ().MatchManager.GetComponent<MatchManager> ().curRenderClassList.Count;
		MatchShowToHome (false);
		if (FindObjMgr.getConstant ().DetailPanel.GetComponent<DetailPanelManager> ().DetailItem != null) {
			FindObjMgr.getMain ().exit_ClothState (false, string.Empty);
		}
		FindObjMgr.getMain ().setHomeState (msg);
		matchshowbackList.Clear ();
		MatchLinkManager.matchlinkbackList.Clear ();
	}

	/// <summary>
	/// Opens the 3D view for the current match: both loads start and the view is reported through
	/// the API singleton. Because LoadMatchCloth sets curState to 1, the help check below passes
	/// only when there was no current match; otherwise state 2 shows help once loading finishes.
	/// </summary>
	public void matchshow4D_OnClick ()
	{
		if (curMatchItem != null) {
			FindObjMgr.getConstant ().MatchManager.GetComponent<MatchManager> ().LoadMatchCloth (curMatchItem);
			FindObjMgr.getConstant ().MatchManager.GetComponent<MatchManager> ().createMatchModel (curMatchItem);
			string strpa = PhpElravexApi.getInstance ().getJson_Match4D (curMatchItem.GetComponent<match_attribute> ().matchname);
			PhpElravexApi.getInstance ().Match4D (strpa);
		}
		matchshowPanel.SetActive (false);
		matchbackPanel.SetActive (true);
		matchshowPanel.GetComponent<MatchShowManager> ().BacksetbasketViewRoot ();
		if (FindObjMgr.getMain ().curMainState == main.SetState) {
			MatchCollectItem.IsMatchCollectToShow = true;
		} 
		if (curState == 0 && Global.JudgeNeedHelp ("match2help")) {
			FindObjMgr.getConstant ().HelpPanel.GetComponent<HelpPanelManager> ().ShowMatch2Help ();
		}
	}

	public void TestBtn_OnClick ()
	{
		
	}
	/// <summary>
	/// 用于主界面从pc/h5端复制穿搭打开
	/// </summary>
	/// <param name="clothall">Clothall.</param>
	public void PCCopy2 (string clothall, string color = "", string bodydata = "", int faceid = -1)
	{
		// clothall holds underscore-joined cloth names. Colours pair with them by position and
		// default to "00" when color is empty or the literal "null", or has no entry there.
		UsedClothItemClassList.Clear ();
		curRenderClassList.Clear ();
		// Example: clothall "a_b_c" with color "01_02" gives colours "01", "02" and "00" for the
		// third cloth.
		string[] clothlist = clothall.Split ('_');
		string[] colorlist = new string[]{ "00", "00", "00", "00", "00" };
		if (color != string.Empty && color != "null") {
			colorlist = color.Split ('_');
		}
		// sexitem is the opposite of the current sex; if the first cloth is found in that sex's
		// list, the model switches to it before the clothes are added.
		int sexitem = GlobalData.SEX == 0 ? 1 : 0;
		GameObject clothobj = Global.getClothfromClothItemArrBySex (clothlist [0], sexitem);
		if (clothobj != null) {
			Debug.LogError ("aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa");
			FindObjMgr.getMain ().setModelSex (sexitem);
		}
		for (int i = 0; i < clothlist.Length; i++) {
			// Names that don't resolve are skipped; each found cloth has its atlas re-downloaded
			// and its goods info refreshed.
			GameObject item = Global.getClothfromClothItemArr (clothlist [i]);
			if (item != null) {
				IsScanToFit = true;
				UsedItemClss cloth = new UsedItemClss (item, i < colorlist.Length ? colorlist [i] : "00");
				UsedClothItemClassList.Add (cloth);
				curRenderClassList.Add (cloth);
				Debug.LogError ("bbbbbbbbbbbbbbbbbbbbbbbbbbb");
				GameObject.Find ("Main Camera").GetComponent<Global> ().reDownloadClothAltas (item.GetComponent<cloth_attribute> ().AtlasIndex);	
				item.GetComponent<cloth_attribute> ().UpdateGoodsInfo (true);

			}
		}
		//为主界面从pc/h5端复制穿搭设置参数
		if (IsScanToFit) {
			// Body data is applied only when given and not the literal "null"; the jump home
			// follows whenever IsScanToFit is set.
			if (bodydata != string.Empty && bodydata != "null") {
				BodyUIManager.getInstance ().setcurBodydta (bodydata);
				BodyUIManager.getInstance ().UpdateSliderData (GlobalData.SEX);

				BodyUIManager.getInstance ().setcurBodydta (bodydata);
				BodyUIManager.getInstance ().UpdateSliderData (GlobalData.SEX);
			}

			FindObjMgr.getMain ().Home_OnClick ();
		}
	}

	/// <summary>
	/// Returns false and changes nothing when the match list has no link for clothname; otherwise
	/// closes the show panel and switches to the link view.
	/// </summary>
	public bool setMatchLink (string clothname)
	{
		if (!matchPanel.GetComponent<CreateMatchItem> ().getLink (clothname)) {
			Debug.LogError ("TestBtn_OnClick>>>eeee");
			return false;
		}
		FindObjMgr.getMain ().matchX_OnClick_old (false);
		FindObjMgr.getConstant ().MatchShowPanel.GetComponent<MatchShowManager> ().toBack ();
		matchPanel.GetComponent<CreateMatchItem> ().ToMatchLink ();
		return true;
	}

	/// <summary>
	/// Destroys the current match's clothes and model, then anything left under MatchRoot.
	/// </summary>
	public void Destroy ()
	{
		if (curMatchItem != null) {
			curMatchItem.GetComponent<match_attribute> ().DestroyAllCloth ();
			curMatchItem.GetComponent<match_attribute> ().DestroyMatchModel ();
		}
		myTools.DestroyChildFromParent (MatchRoot.transform);
	}

	/// <summary>
	/// Starts the pose model download unless one is already loading, in which case
	/// IsNeedDestroyMatchModel is cleared. The pose id, read from curMatchItem, then sets
	/// curModelIndex: "A" gives 5 when SEX is 0 and 7 otherwise, and "D" and "I" both give 3. An
	/// unknown pose id leaves the index as it was, and any exception is swallowed.
	/// </summary>
	public void createMatchModel (GameObject matchitem)
	{
		try {
			match_attribute ma = matchitem.GetComponent<match_attribute> ();
			if (ma.IsMatchModelLoading) {
				Debug.LogError ("LoadMatchCloth>>>>>>>>>>>>>>>ma.IsUpModelLoading:" + ma.IsUpModelLoading);
				ma.IsNeedDestroyMatchModel = false;
			} else {
				StartCoroutine (ma.downloadMatchModel ());
			}	
			string poseid = curMatchItem.GetComponent<match_attribute> ().poseid;
			switch (poseid) {
			case "A":
				if (GlobalData.SEX == 0) {
					curModelIndex = 5;
				} else {
					curModelIndex = 7;
				}
				break;
			case "B":
				if (GlobalData.SEX == 0) {
					curModelIndex = 2;
				} else {
					curModelIndex = 7;
				}
				break;
			case "C":
				if (GlobalData.SEX == 0) {
					curModelIndex = 1;
				} else {
					curModelIndex = 2;
				}
				break;
			case "D":
			case "I":
				curModelIndex = 3;
				break;
			case "E":
				curModelIndex = 4;
				break;
			case "F":
				if (GlobalData.SEX == 0) {
					curModelIndex = 1;
				} else {
					curModelIndex = 5;
				}
				break;
			case "G":
				curModelIndex = 6;
				break;
			case "H":
				if (GlobalData.SEX == 0) {
					curModelIndex = 7;
				} else {
					curModelIndex = 1;
				}
				break;
			}
			Debug.Log ("createMatchModel>>>PoseId:" + poseid + "GlobalData.SEX:" + GlobalData.SEX);

		} catch {
		
		}

	}

	/// <summary>
	/// 获得穿搭购买数据
	/// </summary>
	public void addBasket ()
	{
		// Adds each cloth of the current match to the basket; addBasket2 skips nulls, duplicates
		// and anything past the cap.
		for (int i = 0; i < UsedClothItemClassList.Count; i++) {
			addBasket2 (UsedClothItemClassList [i].usedItem, UsedClothItemClassList [i].colorValue);
		}
	}

	/// <summary>
	/// Adds one cloth to the current sex's basket unless it is null, the basket already holds 15
	/// entries, or an entry with the same AtlasIndex exists. The cloth's colour is set, its list
	/// item's check mark is shown when it has one, and the basket item and view are rebuilt.
	/// </summary>
	void addBasket2 (GameObject clothitem, string colorvalue)
	{
		if (clothitem == null)
			return;
		if (Global.G_ClothBasketListArr [GlobalData.SEX].Count >= 15)
			return;
		if (!Global.JudgeRepeatBasket (clothitem.transform.GetComponent<cloth_attribute> ().AtlasIndex)) {
			BasketClass B = new BasketClass ();
			B.ClothId = clothitem.transform.GetComponent<cloth_attribute> ().AtlasIndex;
			if (clothitem.transform.GetComponent<ClothItemManager> ().curAssetClothItem != null) {
				B.DuiHaoObj = clothitem.transform.GetComponent<ClothItemManager> ().curAssetClothItem.GetComponent<ClothItemClick> ().DuiHaoObj;
				clothitem.transform.GetComponent<ClothItemManager> ().curAssetClothItem.GetComponent<ClothItemClick> ().DuiHaoObj.SetActive (true);
			}
			clothitem.GetComponent<cloth_attribute> ().setColorValue (colorvalue);
			B.selfClothItem = clothitem;
			Global.G_ClothBasketListArr [GlobalData.SEX].Add (B);
			FindObjMgr.getConstant ().CreateBasketItemObj.GetComponent <CreateBasketItem> ().addBasketItem ();
			FindObjMgr.getConstant ().CreateBasketViewObj.GetComponent <ClothBasketShow> ().addBasketview (null);
			FindObjMgr.getConstant ().CreateBasketViewObj.GetComponent <ClothBasketShow> ().UpdateBasketView ();
			CreateBasketItem.IsUpdateBasket = true;
		}
	}
	/// <summary>
	/// 录穿搭的分享数据
	/// </summary>
	/// <param name="platform_share">share</param>
	public void RecordMatchShare (string platform_share)
	{
		// With no current match the share is recorded under an empty match name.
		string matchname = string.Empty;
		if (curMatchItem != null) {
			matchname = curMatchItem.GetComponent<match_attribute> ().matchname;
		}
		string strpa = PhpElravexApi.getInstance ().getJson_MatchShare (matchname, platform_share);
		PhpElravexApi.getInstance ().MatchShare (strpa);
	}
}
