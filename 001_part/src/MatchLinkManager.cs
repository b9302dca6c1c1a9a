/*
 * Handles the back button of the outfit-link screen using the static stack matchlinkbackList. Each
 * back press reads the last matchlinkGS entry. A MatchSKUFlg entry reshows that outfit and reopens
 * the garment detail, and an entry whose outfit is gone is skipped. A ClothSKUFlg entry clears
 * both back lists, returns pooled items and goes back to the cloth screens. MatchItemManager calls
 * IsRepeatMatchlinkbackList to keep bundles alive for outfits still in the stack.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

public class MatchLinkManager : MonoBehaviour
{
	void Start ()
	{
	}
	
	void Update ()
	{
	}



	/// <summary>
	/// Scans the stack in order, skipping entries whose outfit object is gone, and returns true on
	/// the first name match.
	/// </summary>
	public static bool IsRepeatMatchlinkbackList(string _matchname)
	{
		for (int i = 0; i < matchlinkbackList.Count; i++) {
			if (matchlinkbackList [i].MatchItem != null) {
				string  matchname = matchlinkbackList [i].MatchItem.GetComponent<match_attribute>().matchname;
				if (matchname == _matchname) {
					Debug.LogError ("IsRepeatMatchlinkbackList>>>>>>>>>>>>>>>>>>>>>_matchname:" + _matchname);
					return true;
				}
			}
		}
		return false;
	}

	public static List<matchlinkGS> matchlinkbackList = new List<matchlinkGS>();


	public GameObject testmatchitem;




	public GameObject MatchSKUPanel;

	public GameObject MatchPanel;

	public GameObject MatchManagerObj;
	public GameObject ClothItem;

	public void matchlinkback_OnClick()
	{
		if (matchlinkbackList.Count > 0)
		{
			matchlinkGS matchlinkg = matchlinkbackList[matchlinkbackList.Count-1];
			switch (matchlinkg.curLinkPreFlag)
			{

			case Global.preLinkStateFlags.MatchSKUFlg:
				if (matchlinkg.MatchItem != null)
				{
					gameObject.SetActive(false);
					testmatchitem = matchlinkg.MatchItem;
				

					matchlinkg.MatchItem.GetComponent<match_attribute>().ShowOnClick();

					// The garment is read before the entry is removed, because removal drops the
					// only reference to it here.
					GameObject curclothItem = matchlinkbackList[matchlinkbackList.Count - 1].ClothItem;
					matchlinkbackList.Remove(matchlinkg);

					if(curclothItem != null)
					{
						MatchSKUPanel.GetComponent<MatchSKU> ().ShowMatchDetail (curclothItem, true);
					}
				}
				else
				{
					// An outfit that is gone has nothing to show, so back goes on to the entry
					// before it.
					matchlinkbackList.Remove(matchlinkg);
					matchlinkback_OnClick();
				}
				break;

				// Both back lists are emptied and active pooled items freed, so the next entry
				// into the match screen starts clean.
				case Global.preLinkStateFlags.ClothSKUFlg:
				//退出match界面， 回到SKU界面		
				CreateMatchItem.MatchMoveActiveListToFreelist();
				matchlinkbackList.Clear ();
				MatchManager.matchshowbackList.Clear ();    
				gameObject.SetActive(false);
				MatchPanel.GetComponent<CreateMatchItem>().setMatchBack();


				FindObjMgr.getConstant ().MainPanel.SetActive (true);
				FindObjMgr.getConstant ().DetailPanel.SetActive (true);
				FindObjMgr.getConstant ().ClothItemPanel.SetActive (true);
				FindObjMgr.getConstant ().ClothPanel.SetActive (true);
				FindObjMgr.getMain ().curMainState = main.ClothState;
				FindObjMgr.getMain ().exit_MatchState (main.ClothState);
				break;
			}



		}
	}


	public void setMatchLinkShoW(GameObject clothobj)
	{
		// A null argument keeps the garment already stored; otherwise the argument replaces it.
		if (clothobj == null && ClothItem != null) {

		} else {
			ClothItem = clothobj;
		}
		gameObject.SetActive(true);
		MatchPanel.SetActive(true);
		MatchManagerObj.GetComponent<MatchManager>().MatchShow_back(false);
		FindObjMgr.getConstant().MainPanel.SetActive(false);

	}




}
