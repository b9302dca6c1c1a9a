/*
 * Builds and lays out the grid of outfit cards for each sex index and switches it between four
 * views: all outfits, bookmarks, outfits containing a cloth, and search results. Each view is a
 * list in Global.MatchItemAll[sex, view], and matchType picks the one shown. CreateUpdate builds
 * every card from Global.G_MatchArr once: the current sex at once and the other sex three seconds
 * later. It also fills the all-outfits and bookmark lists. The resetPosition methods recompute
 * card positions, and LateUpdate refreshes the cards each frame. In line mode, only the first
 * FirstShowNum cards are refreshed until Load All is pressed. The scroll position of the
 * all-outfits view is saved on leaving it and restored on coming back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreateMatchItem : MonoBehaviour
{
	/// <summary>
	/// The views SetMatchType shows: all outfits, bookmarks, outfits with a cloth, search results.
	/// </summary>
	public static class G_SearchmatchFlag
	{
		/// <summary>
		/// These values are stored in matchType and also used as the second index of
		/// Global.MatchItemAll, for example [sex, 1] for bookmarks and [sex, 2] for cloth links.
		/// </summary>
		public const int match = 0;
		public const int matchCollect = 1;
		public const int matchLink = 2;
		public const int matchSearch = 3;
	}

	public UnityEngine.GameObject ScrollRootPanel;

	public UnityEngine.GameObject matchtakePanel;

	public MonoBehaviour curMatchManager;

	/// <summary>
	/// One root per sex index. Cards built for sex 0 go under [0] and for sex 1 under [1], and
	/// JudgeRootShow keeps only the current sex's root active.
	/// </summary>
	public Transform[] ItemRootTrans = new Transform[2];

	public UIPanel ScrollPanel;

	/// <summary>
	/// Holds 2 or 3. Start sets 3 on a pad, and matchcolbtn_OnClick toggles it for the all-outfits
	/// view.
	/// </summary>
	private int curColnum = 2;

	/// <summary>
	/// Per sex, the number of cards refreshed in line mode before Load All is pressed.
	/// setShowLoadAll replaces it with Global.matchLineShowNum and LoadAll_OnClick with the full
	/// card count.
	/// </summary>
	private int[] FirstShowNum = new int[]
	{
		21,
		21
	};

	/// <summary>
	/// Set to true just before a sex's cards are built, so neither CreateUpdate nor createNextSex
	/// builds them twice.
	/// </summary>
	public bool[] IsMatchBeCreate = new bool[2];

	public bool[] IsHaveLoadAll = new bool[2];

	public GameObject matchItemManagerPref;

	public GameObject matchItemPref_end;

	public GameObject LoadAllBtn;

	public GameObject matchbuyPref;

	public GameObject WeatherPanel;

	public GameObject MatchRootObj;

	public GameObject matchStart;

	public bool IsCreateMatchItem;

	/// <summary>
	/// Pools of card views. MatchMoveActiveListToFreelist moves every active entry to the free list
	/// after releasing its texture.
	/// </summary>
	public static List<GameObject> curMatchActiveList = new List<GameObject>();

	public static List<GameObject> curMatchFreeList = new List<GameObject>();

	public static List<GameObject> curMatchBuyActiveList = new List<GameObject>();

	public static List<GameObject> curMatchBuyFreeList = new List<GameObject>();

	public static bool IsSexChange = false;

	public static int matchType = 0;
	/// <summary>
	/// View index from before the last SetMatchType call. resetPosition restores the remembered
	/// scroll only when this is not 0, that is when coming back from another view.
	/// </summary>
	private int prematchType = 0;

	/// <summary>
	/// Added to every y position computed for end11.
	/// </summary>
	public static float endYasjust = 0f;

	/// <summary>
	/// Unscaled vertical step between rows. Dis_W is the unscaled horizontal step on a phone, while
	/// a pad uses 375.
	/// </summary>
	private int Dis_H = 590;

	private int Dis_W = 361;

	/// <summary>
	/// When true (line mode), only the first FirstShowNum cards are refreshed and positioned, and
	/// the Load All button ends the list.
	/// </summary>
	public static bool IsNeedLine = true;

	/// <summary>
	/// The end marker. It is created once and parented to the parent of the sex root, so both sexes
	/// share it and DestroyMatchAsset never sees it among the cards.
	/// </summary>
	private GameObject end11;

	private float inittime = 0f;

	public static bool IsFirstCreate = false;

	private Vector3 remembScrollPosition = new Vector3(0f, 0f, 0f);

	private Vector2 remembScrollOffset = new Vector2(0f, 0f);

	/// <summary>
	/// Looks in the current view's list for the card whose matchname equals matchid and opens it.
	/// Nothing happens if no card matches.
	/// </summary>
	public void QR(string matchid)
	{
		int i = 0;
		while (i < Global.MatchItemAll[GlobalData.SEX,matchType].Count)
		{
			if (Global.MatchItemAll[GlobalData.SEX,matchType][i].GetComponent<match_attribute>().matchname == matchid)
			{
				GameObject ClothItem = null;
				// A cloth item is recorded only in the cloth-link view, so going back can return
				// to that cloth's list; in the other views it stays null.
				if (MatchManager.G_curPreLinkFlag == Global.preLinkStateFlags.MatchLinkFlg)
				{
					ClothItem = FindObjMgr.getConstant().MatchManager.GetComponent<MatchManager>().MatchLinkPanel.GetComponent<MatchLinkManager>().ClothItem;
				}
				matchlinkGS matchlinkgs = new matchlinkGS(ClothItem, base.gameObject);
				matchlinkgs.curMatchShowPreFlag = MatchManager.G_curPreLinkFlag;
				// The back entry is pushed before ShowOnClick runs, so it is already there when
				// the card's own code runs.
				MatchManager.matchshowbackList.Add(matchlinkgs);
				Global.MatchItemAll[GlobalData.SEX,matchType][i].GetComponent<match_attribute>().ShowOnClick();
				return;
			}
			else
			{
				i++;
			}
		}
	}

	void Start()
	{
		// A pad starts with three columns. A phone keeps two columns and a row step of 590.
		if (FindObjMgr.getConstantMgr().IsPad)
		{
			curColnum = 3;
		}
		else
		{
			Dis_H = 590;
		}
	}

	private void Update()
	{
		CreateUpdate();
	}

	public void mainUpdateMatchCreate()
	{
		if (!IsMatchBeCreate[GlobalData.SEX])
		{
			CreateUpdate();
		}
	}

	/// <summary>
	/// Runs each frame from Update. It does work only once per request, because IsCreateMatchItem
	/// is cleared as soon as the match data is loaded.
	/// </summary>
	public void CreateUpdate()
	{
		if (IsCreateMatchItem && Global.IsLoadMatchDataOK)
		{
			IsCreateMatchItem = false;
			// JudgeRootShow first switches roots and frees views, so the build or relayout below
			// works on the current sex's root.
			JudgeRootShow();
			if (!IsMatchBeCreate[GlobalData.SEX])
			{
				int nextsex = ((GlobalData.SEX != 0) ? 0 : 1);
				// The coroutine runs on the object from FindObjMgr.getConstant(), not on this
				// component. It builds the other sex three seconds later, so both sexes are not
				// built in one frame.
				FindObjMgr.getConstant().StartCoroutine(createNextSex(nextsex));
				// The flag is set before the build. A second request in the same session then only
				// takes the sex-change branch.
				IsMatchBeCreate[GlobalData.SEX] = true;
				creatMatchItemManager(GlobalData.SEX);
				IsFirstCreate = true;
			}
			else if (IsSexChange)
			{
				// The cards already exist, so a sex change only needs the Load All button, end
				// marker and hidden cards put back for this sex.
				setShowLoadAll(GlobalData.SEX);
			}
			// Cleared in both branches, so the next request is not treated as a sex change.
			IsSexChange = false;
		}
	}

	/// <summary>
	/// Skips the build if the other sex became current and was already built during the wait.
	/// </summary>
	IEnumerator createNextSex(int nextsex)
	{
		yield return new WaitForSeconds(3f);
		if (!IsMatchBeCreate[nextsex])
		{
			IsMatchBeCreate[nextsex] = true;
			creatMatchItemManager(nextsex);
		}
	}


	private void LateUpdate()
	{
		updateMatchItemActive();
	}

	public static void MatchMoveActiveListToFreelist()
	{
		// Walks backwards so that removing entries does not shift the ones still to be visited.
		for (int i = curMatchActiveList.Count - 1; i >= 0; i--)
		{
			curMatchActiveList[i].transform.parent = FindObjMgr.getConstant().MatchFreeRoot;
			curMatchActiveList[i].transform.localPosition = new Vector3(0f, 0f, 0f);
			curMatchActiveList[i].GetComponent<MatchItemAssetmanger>().ParentMatchItem.GetComponent<MatchItemManager>().DestroyMainTextureAsset();
			curMatchActiveList[i].GetComponent<MatchItemAssetmanger>().ParentMatchItem.GetComponent<MatchItemManager>().curAssetMatchItem = null;
			curMatchFreeList.Add(curMatchActiveList[i]);
			curMatchActiveList.Remove(curMatchActiveList[i]);
		}
	}

	/// <summary>
	/// Called every frame from LateUpdate. In line mode, list positions at or above FirstShowNum
	/// are skipped; cards with IsScrolControllable false are skipped in both modes.
	/// </summary>
	private void updateMatchItemActive()
	{
		if (Global.MatchItemAll[GlobalData.SEX,matchType] == null)
		{
			return;
		}
		for (int i = 0; i < Global.MatchItemAll[GlobalData.SEX,matchType].Count; i++)
		{
			if (IsNeedLine)
			{
				if (i < FirstShowNum[GlobalData.SEX] && Global.MatchItemAll[GlobalData.SEX,matchType][i].GetComponent<match_attribute>().IsScrolControllable)
				{
					Global.MatchItemAll[GlobalData.SEX,matchType][i].GetComponent<MatchItemManager>().updatecActive();
				}
			}
			else if (Global.MatchItemAll[GlobalData.SEX,matchType][i].GetComponent<match_attribute>().IsScrolControllable)
			{
				Global.MatchItemAll[GlobalData.SEX,matchType][i].GetComponent<MatchItemManager>().updatecActive();
			}
		}
	}

	/// <summary>
	/// Hides every card from position FirstShowNum on in the current list. Does nothing outside
	/// line mode.
	/// </summary>
	private void updateotherMatchItemFalse()
	{
		if (!IsNeedLine)
		{
			return;
		}
		if (Global.MatchItemAll[GlobalData.SEX,matchType] == null)
		{
			return;
		}
		for (int i = 0; i < Global.MatchItemAll[GlobalData.SEX,matchType].Count; i++)
		{
			if (i >= FirstShowNum[GlobalData.SEX])
			{
				Global.MatchItemAll[GlobalData.SEX,matchType][i].GetComponent<MatchItemManager>().tofalse();
			}
		}
	}

	/// <summary>
	/// Switching to sex 0 releases the textures of sex 1's cards, and the reverse. Only the current
	/// sex's cards keep loaded textures.
	/// </summary>
	private void JudgeRootShow()
	{
		MatchMoveActiveListToFreelist();
		switch (GlobalData.SEX)
		{
		case 0:
			DestroyMatchAsset(1);
			ItemRootTrans[0].gameObject.SetActive(true);
			ItemRootTrans[1].gameObject.SetActive(false);
			if (IsSexChange)
			{
				resetPosition(curColnum);
			}
			break;
		case 1:
			if (IsSexChange)
			{
				resetPosition(curColnum);
			}
			ItemRootTrans[0].gameObject.SetActive(false);
			ItemRootTrans[1].gameObject.SetActive(true);
			DestroyMatchAsset(0);
			break;
		}
	}

	public void HideMatchItemBySex()
	{
		foreach (Transform item in ItemRootTrans[GlobalData.SEX])
		{
			item.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Calls GetComponent&lt;MatchItemManager&gt; on every child of the root, so each child must
	/// carry one; the cards built by creatMatchItemManager do.
	/// </summary>
	private void DestroyMatchAsset(int sexindex)
	{
		for (int i = ItemRootTrans[sexindex].childCount - 1; i >= 0; i--)
		{
			GameObject child = ItemRootTrans[sexindex].GetChild(i).gameObject;
			MatchItemManager manager = child.GetComponent<MatchItemManager>();
			manager.DestroyMainTextureAsset();
		}
	}

	public void ClearMatchItem()
	{
		DestroyMatchAsset(0);
		DestroyMatchAsset(1);
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Ignored unless sexindex is the current sex and line mode is on. Example on a phone with 2
	/// columns and FirstShowNum 21: lastRow = 20 / 2 = 10 and scale = 1, so the button goes to
	/// (180, 0 - 5900 - 10 - 590) = (180, -6500).
	/// </summary>
	public void setShowLoadAll(int sexindex)
	{
		if (GlobalData.SEX != sexindex)
		{
			return;
		}
		if (!IsNeedLine)
		{
			return;
		}
		LoadAllBtn.SetActive(true);
		FirstShowNum[GlobalData.SEX] = Global.matchLineShowNum[GlobalData.SEX];
		float scale = (float)2 / (float)curColnum;
		int lastRow = (FirstShowNum[GlobalData.SEX] - 1) / curColnum;
		if (FindObjMgr.getConstantMgr().IsPad)
		{
			// On a pad, scale is doubled: 2 columns give 2, and 3 columns give about 1.33.
			scale = (float)2 / (float)curColnum * 2f;
			setloadAllBtnLocalPos(new Vector3(370f, ((curColnum != 3) ? 0 : 60) - (float)lastRow * (float)Dis_H * scale - 450f - (float)Dis_H, 0f), sexindex);
		}
		else
		{
			setloadAllBtnLocalPos(new Vector3(180f, ((curColnum != 3) ? 0 : 60) - (float)lastRow * (float)Dis_H * scale - 10f - (float)Dis_H, 0f), sexindex);
		}

		if (end11 != null)
		{
			setend11LocalPos(new Vector3(100f, ((curColnum != 3) ? 0 : 60) - (float)lastRow * (float)Dis_H * scale - 120f - (float)Dis_H + endYasjust, 0f), sexindex);
		}
		// Hides the cards past the first batch, then restores the saved scroll.
		updateotherMatchItemFalse();
		resetScrollinfo();
	}

	public void setloadAllBtnLocalPos(Vector3 localpos, int sexindex)
	{
		if (sexindex == GlobalData.SEX)
		{
			LoadAllBtn.transform.localPosition = localpos;
		}
	}

	public void setend11LocalPos(Vector3 localpos, int sexindex)
	{
		if (sexindex == GlobalData.SEX)
		{
			end11.transform.localPosition = localpos;
		}
	}

	/// <summary>
	/// Widens FirstShowNum to every card of this sex, so updateMatchItemActive refreshes them all.
	/// It then moves the end marker below the real last row.
	/// </summary>
	public void LoadAll_OnClick()
	{
		if (!IsNeedLine)
		{
			return;
		}
		LoadAllBtn.SetActive(false);
		IsHaveLoadAll[GlobalData.SEX] = true;
		FirstShowNum[GlobalData.SEX] = Global.G_MatchArr[GlobalData.SEX].Count;
		float scale = (float)2 / (float)curColnum;
		int lastRow = (FirstShowNum[GlobalData.SEX] - 1) / curColnum;
		if (FindObjMgr.getConstantMgr().IsPad)
		{
			scale = (float)2 / (float)curColnum * 2f;
			LoadAllBtn.transform.localPosition = new Vector3(370f, ((curColnum != 3) ? 0 : 60) - (float)lastRow * (float)Dis_H * scale - 450f - (float)Dis_H, 0f);
		}
		else
		{
			LoadAllBtn.transform.localPosition = new Vector3(180f, ((curColnum != 3) ? 0 : 60) - (float)lastRow * (float)Dis_H * scale - 10f - (float)Dis_H, 0f);
		}
		if (end11 != null)
		{
			end11.transform.localPosition = new Vector3(100f, ((curColnum != 3) ? 0 : 60) - (float)lastRow * (float)Dis_H * scale - 120f - (float)Dis_H + endYasjust, 0f);
		}
	}

	/// <summary>
	/// Clears every view list of this sex, then builds one card per entry of
	/// Global.G_MatchArr[sexIndex]. Each entry is split on '|': 0 sex, 1 matchname, 2 '_'-joined
	/// cloth names, 3 pose, 4 '_'-joined colours, 6 update data, 7 '_'-joined points.
	/// </summary>
	public void creatMatchItemManager(int sexIndex)
	{
		for (int i = 0; i < Global.MatchItemAll.GetLength(1); i++)
		{
			Global.MatchItemAll[sexIndex,i] = new List<GameObject>();
		}
		float scale = (float)2 / (float)curColnum;
		if (FindObjMgr.getConstantMgr().IsPad)
		{
			scale = (float)2 / (float)curColnum * 2f;
		}
		WeatherPanel.GetComponent<WeatherShow>().Show(curColnum == 2);
		// Entries are walked from the last to the first. The card from the last entry is placed
		// first at the top left and added first to list 0, so list position equals slot.
		for (int index = Global.G_MatchArr[sexIndex].Count - 1; index >= 0; index--)
		{
			// k = Count-1-index is the slot number: col = k % curColnum, row = k / curColnum.
			int col = (Global.G_MatchArr[sexIndex].Count - 1 - index) % curColnum;
			int row = (Global.G_MatchArr[sexIndex].Count - 1 - index) / curColnum;
			// rowGap is 1 exactly when k % curColnum == 1, so the second column sits lower. With 2
			// columns on a phone, slot 0 is at (0, 0) and slot 1 is at (361, -110).
			int rowGap = (((Global.G_MatchArr[sexIndex].Count - 1 - index - 1 + curColnum) % curColnum == 0) ? 1 : 0);
			string[] fields = Global.G_MatchArr[sexIndex][index].Split('|');
			GameObject matchItem = UnityEngine.Object.Instantiate(matchItemManagerPref);
			matchItem.transform.parent = ItemRootTrans[sexIndex];
			if (FindObjMgr.getConstantMgr().IsPad)
			{
				matchItem.transform.localScale = new Vector3(scale, scale, scale);
				matchItem.transform.localPosition = new Vector3(((curColnum != 3) ? 0 : (-120)) + (float)col * 375f * scale, ((curColnum != 3) ? 0 : 60) - (float)row * (float)Dis_H * scale - (float)rowGap * 110f * 2f, 0f);
			}
			else
			{
				matchItem.transform.localScale = new Vector3(scale, scale, scale);
				// With 3 columns on a phone, scale is 2/3, giving x = -60 + col*361*2/3, so about
				// -60, 181 and 421, and every y is raised by 60.
				matchItem.transform.localPosition = new Vector3(((curColnum != 3) ? 0 : (-60)) + (float)col * (float)Dis_W * scale, ((curColnum != 3) ? 0 : 60) - (float)row * (float)Dis_H * scale - (float)rowGap * 110f, 0f);
			}
			matchItem.name = fields[1];
			match_attribute attribute = matchItem.GetComponent<match_attribute>();
			attribute.sex = fields[0];
			attribute.matchname = fields[1];
			attribute.modelname = fields[2];
			attribute.buycolor = fields[4].Split('_');
			string[] clothNames = fields[2].Split('_');
			attribute.IsScrolControllable = true;
			attribute.renderClothnameArr = clothNames;
			for (int i = 0; i < clothNames.Length; i++)
			{
				GameObject cloth = Global.getClothfromClothItemArrBySex(clothNames[i], sexIndex);
				string color = "0";
				// Cloth i takes colour i; it falls back to "0" when the colour list is shorter.
				if (attribute.buycolor.Length > i)
				{
					color = attribute.buycolor[i];
				}
				// Cloth names not found for this sex are skipped, so UsedItemClssList can be
				// shorter than renderClothnameArr.
				if (cloth != null)
				{
					UsedItemClss usedItem = new UsedItemClss(cloth, color);
					attribute.UsedItemClssList.Add(usedItem);
				}
			}
			string[] matchIds = fields[1].Split('_');
			// One BuyDataClass is made for each '_'-separated part of the matchname.
			attribute.allBuyDataClass = new BuyDataClass[matchIds.Length];
			for (int j = 0; j < matchIds.Length; j++)
			{
				attribute.allBuyDataClass[j] = new BuyDataClass(curMatchManager, matchIds[j]);
			}
			if (sexIndex == GlobalData.SEX)
			{
				int lastShowIndex = 0;
				if (IsNeedLine)
				{
					// Counting downwards, this index is the FirstShowNum-th card placed, the last
					// of the first batch. With Count 30 and FirstShowNum 21 it is 9. Without line
					// mode it is 0, the very last card, as it is when Count is below FirstShowNum.
					lastShowIndex = Mathf.Max(0, Global.G_MatchArr[sexIndex].Count - FirstShowNum[sexIndex]);
				}
				// The card at lastShowIndex is the last one of the first batch. The Load All
				// button and end marker are placed below its row.
				if (index == lastShowIndex)
				{

					// Only cards placed before this one are in the list yet, so
					// updateotherMatchItemFalse is called again after the loop for the rest.
					setShowLoadAll(sexIndex);
					if (end11 == null)
					{
						end11 = UnityEngine.Object.Instantiate(matchItemPref_end);
						end11.transform.parent = ItemRootTrans[sexIndex].parent;
						end11.transform.localScale = new Vector3(1f, 1f, 1f);
						setend11LocalPos(new Vector3(((curColnum != 3) ? 0 : (-60)) + (float)col * 375f * scale, ((curColnum != 3) ? 0 : 60) - (float)row * (float)Dis_H * scale - 120f - (float)Dis_H + endYasjust, 0f), sexIndex);
					}
					else
					{
						end11.transform.localScale = new Vector3(1f, 1f, 1f);
						setend11LocalPos(new Vector3(((curColnum != 3) ? 0 : (-60)) + (float)col * (float)Dis_W * scale, ((curColnum != 3) ? 0 : 60) - (float)row * (float)Dis_H * scale - 120f - (float)Dis_H + endYasjust, 0f), sexIndex);
					}
					// These positions come from this card's row and replace the ones
					// setShowLoadAll just computed from Global.matchLineShowNum.
					if (FindObjMgr.getConstantMgr().IsPad)
					{
						setloadAllBtnLocalPos(new Vector3(370f, ((curColnum != 3) ? 0 : 60) - (float)row * (float)Dis_H * scale - 450f - (float)Dis_H, 0f), sexIndex);
					}
					else
					{
						setloadAllBtnLocalPos(new Vector3(180f, ((curColnum != 3) ? 0 : 60) - (float)row * (float)Dis_H * scale - 10f - (float)Dis_H, 0f), sexIndex);
					}
				}
			}
			attribute.curMatchManager = curMatchManager;
			attribute.poseid = fields[3];
			// The update array and asset version are filled in only when field 6 is not empty.
			if (fields[6] != string.Empty)
			{
				attribute.updateArr = attribute.getlogicArr(fields[6]);
				attribute.AssetVersion = attribute.getAssetVersion();
			}
			attribute.pointsArr = fields[7].Split('_');
			matchItem.GetComponent<MatchItemManager>().setTransformAndCA();
			matchItem.GetComponent<MatchItemManager>().curMatchManager = curMatchManager;
			Global.MatchItemAll[sexIndex,0].Add(matchItem);
			setMatchCollectList(matchItem);
		}
		if (Global.JudgeNeedHelp("match1help"))
		{
			FindObjMgr.getConstant().HelpPanel.GetComponent<HelpPanelManager>().ShowMatch1Help();
		}
		// The scroll reset and hiding are done only for the sex on screen. The sex built later by
		// createNextSex keeps all its cards as built.
		if (sexIndex == GlobalData.SEX)
		{
			if (CreateClothItem.IsFirstCreate)
			{
				FindObjMgr.getConstant().LoadingPanel.SetActive(false);
			}
			resetScrollPanel();
			updateotherMatchItemFalse();
		}
	}

	/// <summary>
	/// Adds the card to the bookmark list of its sex when its matchname is among the '|'-separated
	/// ids saved for that sex. An id listed twice adds the card twice.
	/// </summary>
	private void setMatchCollectList(GameObject matchItem)
	{
		match_attribute attribute = matchItem.GetComponent<match_attribute>();
		if (attribute.sex == "female")
		{
			if (Global.MatchCollectData[0] == null)
			{
				return;
			}
			string[] collectIds = Global.MatchCollectData[0].Split('|');
			for (int i = 0; i < collectIds.Length; i++)
			{
				if (attribute.matchname == collectIds[i])
				{
					Global.MatchItemAll[0,1].Add(matchItem);
				}
			}
		}
		else
		{
			// Cards whose sex field is neither "female" nor "male", or whose sex has no saved ids,
			// are not bookmarked.
			if (!(attribute.sex == "male") || Global.MatchCollectData[1] == null)
			{
				return;
			}
			string[] collectIds = Global.MatchCollectData[1].Split('|');
			for (int j = 0; j < collectIds.Length; j++)
			{
				if (attribute.matchname == collectIds[j])
				{
					Global.MatchItemAll[1,1].Add(matchItem);
				}
			}
		}
	}

	/// <summary>
	/// Lays out the current view's list with curColnum columns and the column-two drop, using the
	/// same slot formulas as creatMatchItemManager. Scale is set on index and position on slot
	/// Count-1-index, so over the whole loop every card gets both.
	/// </summary>
	private void resetPosition(int colmum, bool isresetScroll = true)
	{
		if (Global.MatchItemAll[GlobalData.SEX,matchType] == null)
		{
			return;
		}
		float scale = (float)2 / (float)curColnum;
		if (FindObjMgr.getConstantMgr().IsPad)
		{
			scale = (float)2 / (float)curColnum * 2f;
		}
		WeatherPanel.GetComponent<WeatherShow>().Show(curColnum == 2);

		for (int index = Global.MatchItemAll[GlobalData.SEX,matchType].Count - 1; index >= 0; index--)
		{
			int col = (Global.MatchItemAll[GlobalData.SEX,matchType].Count - 1 - index) % curColnum;
			int row = (Global.MatchItemAll[GlobalData.SEX,matchType].Count - 1 - index) / curColnum;
			int rowGap = (((Global.MatchItemAll[GlobalData.SEX,matchType].Count - 1 - index - 1 + curColnum) % curColnum == 0) ? 1 : 0);

			if (FindObjMgr.getConstantMgr().IsPad)
			{
				Global.MatchItemAll[GlobalData.SEX,matchType][index].transform.localScale = new Vector3(scale, scale, scale);
				Global.MatchItemAll[GlobalData.SEX,matchType][Global.MatchItemAll[GlobalData.SEX,matchType].Count - 1 - index].transform.localPosition = new Vector3(((curColnum != 3) ? 0 : (-120)) + (float)col * 375f * scale, ((curColnum != 3) ? 0 : 60) - (float)row * (float)Dis_H * scale - (float)rowGap * 110f * 2f, 0f);
			}
			else
			{
				Global.MatchItemAll[GlobalData.SEX,matchType][index].transform.localScale = new Vector3(scale, scale, scale);
				Global.MatchItemAll[GlobalData.SEX,matchType][Global.MatchItemAll[GlobalData.SEX,matchType].Count - 1 - index].transform.localPosition = new Vector3(((curColnum != 3) ? 0 : (-60)) + (float)col * (float)Dis_W * scale, ((curColnum != 3) ? 0 : 60) - (float)row * (float)Dis_H * scale - (float)rowGap * 110f, 0f);
			}
			// Index 0 is the last slot. The Load All button is used until Load All is pressed,
			// after which only the end marker is moved under this row.
			if (index == 0)
			{
				if (!IsHaveLoadAll[GlobalData.SEX])
				{
					setShowLoadAll(GlobalData.SEX);
				}
				else
				{
					end11.transform.localPosition = new Vector3(((curColnum != 3) ? 0 : (-60)) + (float)col * (float)Dis_W * scale, ((curColnum != 3) ? 0 : 60) - (float)row * (float)Dis_H * scale - 120f - (float)Dis_H + endYasjust, 0f);
				}
			}
		}
        // A nonzero prematchType means the call comes from returning to the all-outfits view, so
        // its remembered scroll is restored.
        if (prematchType !=0)
        {
			resetScrollinfo();
		}        
	}
	/// <summary>
	/// Lays out the bookmark list with a fixed column count of 2 on a phone and 3 on a pad,
	/// ignoring curColnum, and without the column-two drop.
	/// </summary>
	private void resetPositionFormatchcollect(int colmum, bool isresetScroll = false)
	{
		if (Global.MatchItemAll[GlobalData.SEX,matchType] == null)
		{
			return;
		}
		if (isresetScroll)
		{
			resetScrollPanel();
		}
		int colnum = 2;
		float scale = (float)2 / (float)colnum;
		if (FindObjMgr.getConstantMgr().IsPad)
		{
			colnum = 3;
			scale = (float)2 / (float)colnum * 2f;
		}
		WeatherPanel.GetComponent<WeatherShow>().Show(colnum == 2);

		for (int index = Global.MatchItemAll[GlobalData.SEX,matchType].Count - 1; index >= 0; index--)
		{
			int col = (Global.MatchItemAll[GlobalData.SEX,matchType].Count - 1 - index) % colnum;
			int row = (Global.MatchItemAll[GlobalData.SEX,matchType].Count - 1 - index) / colnum;
			if (FindObjMgr.getConstantMgr().IsPad)
			{
				Global.MatchItemAll[GlobalData.SEX,matchType][index].transform.localScale = new Vector3(scale, scale, scale);
				Global.MatchItemAll[GlobalData.SEX,matchType][Global.MatchItemAll[GlobalData.SEX,matchType].Count - 1 - index].transform.localPosition = new Vector3(((colnum != 3) ? 0 : (-120)) + (float)col * 375f * scale, ((colnum != 3) ? 0 : 60) - (float)row * (float)Dis_H * scale, 0f);

			}
			else
			{
				Global.MatchItemAll[GlobalData.SEX,matchType][index].transform.localScale = new Vector3(scale, scale, scale);
				Global.MatchItemAll[GlobalData.SEX,matchType][Global.MatchItemAll[GlobalData.SEX,matchType].Count - 1 - index].transform.localPosition = new Vector3(((colnum != 3) ? 0 : (-60)) + (float)col * (float)Dis_W * scale, ((colnum != 3) ? 0 : 60) - (float)row * (float)Dis_H * scale, 0f);

			}
			if (index == 0)
			{
				// In any view other than all outfits, the Load All button is hidden and the end
				// marker is placed 500 below the last row.
				if (matchType != 0)
				{
					LoadAllBtn.SetActive(false);
					end11.transform.localPosition = new Vector3(((colnum != 3) ? 0 : (-60)) + (float)col * (float)Dis_W * scale, ((colnum != 3) ? 0 : 60) - (float)row * (float)Dis_H * scale - 500f + endYasjust, 0f);
				}
				else if (!IsHaveLoadAll[GlobalData.SEX])
				{
					setShowLoadAll(GlobalData.SEX);
				}
				else
				{
					end11.transform.localPosition = new Vector3(((colnum != 3) ? 0 : (-60)) + (float)col * (float)Dis_W * scale, ((colnum != 3) ? 0 : 60) - (float)row * (float)Dis_H * scale - 120f - (float)Dis_H + endYasjust, 0f);
				}
			}
		}
	}

	/// <summary>
	/// Same layout as the bookmark view, applied to the cloth-link list.
	/// </summary>
	private void resetPositionFormatchLink(int colmum, bool isresetScroll = false)
	{
		if (Global.MatchItemAll[GlobalData.SEX,matchType] == null)
		{
			return;
		}
		if (isresetScroll)
		{
			resetScrollPanel();
		}
		int colnum = 2;
		float scale = (float)2 / (float)colnum;
		if (FindObjMgr.getConstantMgr().IsPad)
		{
			colnum = 3;
			scale = (float)2 / (float)colnum * 2f;
		}
		WeatherPanel.GetComponent<WeatherShow>().Show(curColnum == 2);

		for (int index = Global.MatchItemAll[GlobalData.SEX,matchType].Count - 1; index >= 0; index--)
		{
			int col = (Global.MatchItemAll[GlobalData.SEX,matchType].Count - 1 - index) % colnum;
			int row = (Global.MatchItemAll[GlobalData.SEX,matchType].Count - 1 - index) / colnum;
			if (FindObjMgr.getConstantMgr().IsPad)
			{
				Global.MatchItemAll[GlobalData.SEX,matchType][index].transform.localScale = new Vector3(scale, scale, scale);
				Global.MatchItemAll[GlobalData.SEX,matchType][Global.MatchItemAll[GlobalData.SEX,matchType].Count - 1 - index].transform.localPosition = new Vector3(((colnum != 3) ? 0 : (-120)) + (float)col * 375f * scale, ((colnum != 3) ? 0 : 60) - (float)row * (float)Dis_H * scale, 0f);

			}
			else
			{
				Global.MatchItemAll[GlobalData.SEX,matchType][index].transform.localScale = new Vector3(scale, scale, scale);
				Global.MatchItemAll[GlobalData.SEX,matchType][Global.MatchItemAll[GlobalData.SEX,matchType].Count - 1 - index].transform.localPosition = new Vector3(((colnum != 3) ? 0 : (-60)) + (float)col * (float)Dis_W * scale, ((colnum != 3) ? 0 : 60) - (float)row * (float)Dis_H * scale, 0f);

			}
			if (index == 0)
			{
				if (matchType != 0)
				{
					LoadAllBtn.SetActive(false);
					end11.transform.localPosition = new Vector3(((colnum != 3) ? 0 : (-60)) + (float)col * (float)Dis_W * scale, ((colnum != 3) ? 0 : 60) - (float)row * (float)Dis_H * scale - 500f + endYasjust, 0f);
				}
				else if (!IsHaveLoadAll[GlobalData.SEX])
				{
					setShowLoadAll(GlobalData.SEX);
				}
				else
				{
					end11.transform.localPosition = new Vector3(((colnum != 3) ? 0 : (-60)) + (float)col * (float)Dis_W * scale, ((colnum != 3) ? 0 : 60) - (float)row * (float)Dis_H * scale - 120f - (float)Dis_H + endYasjust, 0f);
				}
			}
		}
	}

	/// <summary>
	/// Same layout as the bookmark view, applied to the search list.
	/// </summary>
	private void resetPositionFormatchSearch(int colmum, bool isresetScroll = false)
	{
		if (Global.MatchItemAll[GlobalData.SEX,matchType] == null)
		{
			return;
		}
		if (isresetScroll)
		{
			resetScrollPanel();
		}
		int colnum = 2;
		float scale = (float)2 / (float)colnum;
		if (FindObjMgr.getConstantMgr().IsPad)
		{
			colnum = 3;
			scale = (float)2 / (float)colnum * 2f;
		}
		WeatherPanel.GetComponent<WeatherShow>().Show(curColnum == 2);

		for (int index = Global.MatchItemAll[GlobalData.SEX,matchType].Count - 1; index >= 0; index--)
		{
			int col = (Global.MatchItemAll[GlobalData.SEX,matchType].Count - 1 - index) % colnum;
			int row = (Global.MatchItemAll[GlobalData.SEX,matchType].Count - 1 - index) / colnum;
			if (FindObjMgr.getConstantMgr().IsPad)
			{
				Global.MatchItemAll[GlobalData.SEX,matchType][index].transform.localScale = new Vector3(scale, scale, scale);
				Global.MatchItemAll[GlobalData.SEX,matchType][Global.MatchItemAll[GlobalData.SEX,matchType].Count - 1 - index].transform.localPosition = new Vector3(((colnum != 3) ? 0 : (-120)) + (float)col * 375f * scale, ((colnum != 3) ? 0 : 60) - (float)row * (float)Dis_H * scale, 0f);

			}
			else
			{
				Global.MatchItemAll[GlobalData.SEX,matchType][index].transform.localScale = new Vector3(scale, scale, scale);
				Global.MatchItemAll[GlobalData.SEX,matchType][Global.MatchItemAll[GlobalData.SEX,matchType].Count - 1 - index].transform.localPosition = new Vector3(((colnum != 3) ? 0 : (-60)) + (float)col * (float)Dis_W * scale, ((colnum != 3) ? 0 : 60) - (float)row * (float)Dis_H * scale, 0f);

			}
			if (index == 0)
			{
				if (matchType != 0)
				{
					LoadAllBtn.SetActive(false);
					end11.transform.localPosition = new Vector3(((colnum != 3) ? 0 : (-60)) + (float)col * (float)Dis_W * scale, ((colnum != 3) ? 0 : 60) - (float)row * (float)Dis_H * scale - 500f + endYasjust, 0f);
				}
				else if (!IsHaveLoadAll[GlobalData.SEX])
				{
					setShowLoadAll(GlobalData.SEX);
				}
				else
				{
					end11.transform.localPosition = new Vector3(((colnum != 3) ? 0 : (-60)) + (float)col * (float)Dis_W * scale, ((colnum != 3) ? 0 : 60) - (float)row * (float)Dis_H * scale - 120f - (float)Dis_H + endYasjust, 0f);
				}
			}
		}
	}

	/// <summary>
	/// Refills list 2 with every card of list 0 whose matchname contains clothname as a substring.
	/// It returns whether any was found.
	/// </summary>
	public bool getLink(string clothname)
	{
		Global.MatchItemAll[GlobalData.SEX, 2].Clear();
		for (int i = 0; i < Global.MatchItemAll[GlobalData.SEX, 0].Count; i++)
		{
			if (Global.MatchItemAll[GlobalData.SEX, 0][i].transform.GetComponent<match_attribute>().matchname.Contains(clothname))
			{
				Global.MatchItemAll[GlobalData.SEX, 2].Add(Global.MatchItemAll[GlobalData.SEX, 0][i]);
			}
		}
		if (Global.MatchItemAll[GlobalData.SEX, 2].Count > 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Marks as refreshable every card of list 0 whose matchname equals an id in ActiveIdList.
	/// </summary>
	public void resetClothItemByActiveList(List<string> ActiveIdList)
	{
		for (int i = 0; i < ActiveIdList.Count; i++)
		{
			for (int j = 0; j < Global.MatchItemAll[GlobalData.SEX, 0].Count; j++)
			{
				if (Global.MatchItemAll[GlobalData.SEX, 0][j].transform.GetComponent<match_attribute>().matchname == ActiveIdList[i])
				{
					Global.MatchItemAll[GlobalData.SEX, 0][j].GetComponent<match_attribute>().IsScrolControllable = true;
				}
			}
		}
	}

	public void resetMatchItemByType(int typeIndex)
	{
		for (int i = 0; i < Global.MatchItemAll[GlobalData.SEX,typeIndex].Count; i++)
		{
			Global.MatchItemAll[GlobalData.SEX,typeIndex][i].GetComponent<match_attribute>().IsScrolControllable = true;
		}
	}

	/// <summary>
	/// Frees active views and hides this sex's cards before switching, so no card from the previous
	/// view stays visible.
	/// </summary>
	public void toMatchSearch()
	{
		MatchMoveActiveListToFreelist();
		HideMatchItemBySex();
		SetMatchType(G_SearchmatchFlag.matchSearch, true);
	}

	public void ToMatchLink()
	{

		MatchMoveActiveListToFreelist();
		HideMatchItemBySex();
		SetMatchType(G_SearchmatchFlag.matchLink, true);
	}

	public void toSetMatch(bool isresetScroll = false)
	{
		MatchMoveActiveListToFreelist();
		HideMatchItemBySex();
		SetMatchType(G_SearchmatchFlag.matchCollect, isresetScroll);
		base.gameObject.SetActive(true);

	}

	public void setMatchBack()
	{
		SetMatchType(G_SearchmatchFlag.match);
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// The search view keeps its layout, so the toggle is ignored there. Elsewhere it swaps between
	/// 2 and 3 columns and lays out again with resetPosition.
	/// </summary>
	private void matchcolbtn_OnClick()
	{
		if (matchType == G_SearchmatchFlag.matchSearch)
		{
			return;
		}
		if (curColnum == 2)
		{
			curColnum = 3;
		}
		else
		{
			curColnum = 2;
		}
		resetPosition(curColnum);
		ScrollPanel.Refresh();
	}

	public void initremembScrollinfo()
	{
		remembScrollPosition = new Vector3(0f, 0f, 0f);
		remembScrollOffset = new Vector2(0f, 0f);
	}

	/// <summary>
	/// Saves the panel position and clipOffset together, so that restoring both keeps the visible
	/// region aligned with the panel.
	/// </summary>
	private void remembScrollinfo()
	{
		remembScrollPosition = ScrollPanel.transform.localPosition;
		remembScrollOffset = ScrollPanel.clipOffset;
	}

	private void resetScrollinfo()
	{
		if (FindObjMgr.getConstantMgr().IsPad)
		{
			if (curColnum == 2)
			{
				MatchRootObj.transform.localPosition = new Vector3(-375f, 470f, 0f);
				matchStart.transform.localPosition = new Vector3(0f, 440f, 0f);
			}
			else
			{
				MatchRootObj.transform.localPosition = new Vector3(-380f, 540f, 0f);
				matchStart.transform.localPosition = new Vector3(0f, 360f, 0f);
			}
		}
		ScrollPanel.clipOffset = remembScrollOffset;
		ScrollPanel.transform.localPosition = remembScrollPosition;
	}

	/// <summary>
	/// Saves the scroll position only when leaving the all-outfits view.
	/// </summary>
	public void tomatchshow()
	{
		base.gameObject.SetActive(false);
		if (matchType == 0)
		{
			remembScrollinfo();
		}
	}

	/// <summary>
	/// prematchType is written first, because resetPosition reads it to decide whether to restore
	/// the scroll. An unknown typeindex still hides the cards and changes nothing else.
	/// </summary>
	public void SetMatchType(int typeindex, bool isresetScroll = false)
	{
		prematchType = matchType;
		if (matchType!=0)
        {
			MatchMoveActiveListToFreelist();
		}       
        HideMatchItemBySex();
		// Saves the all-outfits scroll only when leaving that view for another one.
		if (typeindex != 0 && matchType == 0)
		{
			remembScrollinfo();
		}
		// Views 0 and 3 show matchtakePanel, so their scroll root is lowered by 160, or 200 on a
		// pad. Views 1 and 2 start at 0.
		float scrollY = -160f;
		if (FindObjMgr.getConstantMgr().IsPad)
		{
			scrollY = -200f;
		}
		switch (typeindex)
		{
		case 0:
			matchType = 0;
			resetPosition(curColnum, true);
			WeatherPanel.SetActive(true);
			matchtakePanel.SetActive(true);
			ScrollRootPanel.transform.localPosition = new Vector3(0f, scrollY, 0f);
			FindObjMgr.getConstant().MainPanel.SetActive(true);
			MatchManager.G_curPreLinkFlag = Global.preLinkStateFlags.MatchStateFlg;
			break;
		case 1:
			matchType = 1;
			resetPositionFormatchcollect(2, isresetScroll);
			WeatherPanel.SetActive(false);
			matchtakePanel.SetActive(false);
			ScrollRootPanel.transform.localPosition = new Vector3(0f, 0f, 0f);
			MatchManager.G_curPreLinkFlag = Global.preLinkStateFlags.MatchCollectFlg;
			break;
		case 2:
			matchType = 2;
			resetPositionFormatchLink(2, isresetScroll);
			WeatherPanel.SetActive(false);
			matchtakePanel.SetActive(false);
			ScrollRootPanel.transform.localPosition = new Vector3(0f, 0f, 0f);
			MatchManager.G_curPreLinkFlag = Global.preLinkStateFlags.MatchLinkFlg;
			break;
		case 3:
			matchType = 3;
			resetPositionFormatchSearch(2, isresetScroll);
			WeatherPanel.SetActive(false);
			matchtakePanel.SetActive(true);
			ScrollRootPanel.transform.localPosition = new Vector3(0f, scrollY, 0f);
			FindObjMgr.getConstant().MainPanel.SetActive(true);
			MatchManager.G_curPreLinkFlag = Global.preLinkStateFlags.MatchSearchFlg;
			break;
		default:
			break;
		}
	}
	/// <summary>
	/// Scrolls to the top. On a pad it also places MatchRootObj and matchStart for the current
	/// column count.
	/// </summary>
	private void resetScrollPanel()
	{
		if (FindObjMgr.getConstantMgr().IsPad)
		{
			if (curColnum == 2)
			{
				MatchRootObj.transform.localPosition = new Vector3(-375f, 470f, 0f);
				matchStart.transform.localPosition = new Vector3(0f, 440f, 0f);
			}
			else
			{
				MatchRootObj.transform.localPosition = new Vector3(-380f, 540f, 0f);
				matchStart.transform.localPosition = new Vector3(0f, 360f, 0f);
			}
		}
		ScrollPanel.transform.localPosition = new Vector3(0f, 0f, 0f);
		ScrollPanel.clipOffset = new Vector2(0f, 0f);
	}
}
