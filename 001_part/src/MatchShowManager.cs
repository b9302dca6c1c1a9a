/*
 * Shows a match as a flat picture with clickable markers for each cloth and manages the basket
 * view it shares with the collection screen. toShow loads the picture from an asset bundle, places
 * one MatchPointManager marker per cloth and moves the basket view under newParent; toBack clears
 * the markers and moves it back under OldParent. The collect button toggles the match in the
 * user's collection and keeps the check marks on this panel and on the list item in step.
 */
using UnityEngine;

public class MatchShowManager : MonoBehaviour
{
	public UITexture showtexture = null;
	public GameObject pointpref = null;
	public GameObject MatchSKU = null;
	public GameObject DuiHao = null;
	public UIPanel basketViewPanel = null;
	public GameObject OldParent = null;
	public GameObject newParent = null;
	/// <summary>
	/// 主界面穿搭位置不对切换回收藏视图
	/// </summary>
	public void setbasketViewRoot ()
	{
		// Depth 38 under newParent puts the basket view over the show panel; the y position
		// depends on whether the device is a pad.
		basketViewPanel.depth = 38;
		basketViewPanel.transform.parent = newParent.transform;
		if (FindObjMgr.getConstantMgr().IsPad) {
			basketViewPanel.clipOffset = new Vector2 (0, 0);
			basketViewPanel.transform.localPosition = new Vector3 (50, -925, 0);
		} else {
			basketViewPanel.clipOffset = new Vector2 (0, 0);
			basketViewPanel.transform.localPosition = new Vector3 (50, -595, 0);
		}

		basketViewPanel.clipOffset = new Vector2 (0, 0);
	}
	/// <summary>
	/// 退回时 还原收藏视图位置
	/// </summary>
	public void BacksetbasketViewRoot ()
	{
		// Restores depth 25 under OldParent, with a y position per device kind; the IPX check is
		// made before the pad check.
		basketViewPanel.depth = 25;
		basketViewPanel.transform.parent = OldParent.transform;
		if (FindObjMgr.getConstantMgr().IsIPX) {
			basketViewPanel.clipOffset = new Vector2 (0, 0);
			basketViewPanel.transform.localPosition = new Vector3 (50, -562, 0);
		} else if (FindObjMgr.getConstantMgr().IsPad) {
			basketViewPanel.clipOffset = new Vector2 (0, 0);
			basketViewPanel.transform.localPosition = new Vector3 (50, 0, 0);
		} else {
			basketViewPanel.clipOffset = new Vector2 (0, 0);
			basketViewPanel.transform.localPosition = new Vector3 (50, -490, 0);
		}

		basketViewPanel.clipOffset = new Vector2 (0, 0);
	}
	

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void toShow (AssetBundle bundle, GameObject matchitem)
	{		
		string name = matchitem.GetComponent<match_attribute> ().matchname;
		// The picture asset shares the match's name, and the check mark reflects whether the match
		// is already collected.
		showtexture.mainTexture = (Texture)bundle.LoadAsset (name);
		createPointBtn (matchitem);
		FindObjMgr.getConstant ().MainPanel.SetActive (false);
		this.gameObject.SetActive (true);
		if (Global.JudgeRepeatMatchCollect (name)) {
			DuiHao.SetActive (true);
		} else {
			DuiHao.SetActive (false);
		}
		setbasketViewRoot ();
		if (Global.JudgeNeedHelp ("matchshowhelp")) {
			FindObjMgr.getConstant ().HelpPanel.GetComponent<HelpPanelManager> ().ShowMatchShowHelp ();
		}

	}
 
	public void toBack ()
	{
		this.gameObject.SetActive (false);
		showtexture.mainTexture = null;
		clearPointBtn ();
		BacksetbasketViewRoot ();
		this.MatchSKU.GetComponent<MatchSKU> ().CloseSkuPanel ();
	}

	private void clearPointBtn ()
	{
		myTools.DestroyChildFromParent (showtexture.transform);
	}

	private void createPointBtn (GameObject matchitem)
	{
		// Markers use fractional coordinates: on a 400 by 600 texture the point "0.25,0.5" lands
		// at (100, -300), with local y negated. A missing or partly empty point keeps the centre
		// default 0.5,0.5.
		int width = showtexture.width;
		int heigth = showtexture.height;

		string[] pointarr = matchitem.GetComponent<match_attribute> ().pointsArr;
		string matchname = matchitem.GetComponent<match_attribute> ().matchname;
		string[] matchnameArr = matchname.Split ('_');
		string[] buyclolor = matchitem.GetComponent<match_attribute> ().buycolor;
		for (int i = 0; i < matchnameArr.Length; i++) {
			GameObject item = Global.getClothfromClothItemArr (matchnameArr [i]);
			string colorvalue = string.Empty;
			float[] pointsvalue = new float[]{ 0.5f, 0.5f };
			try {
				// The colour is first looked up by the cloth's position in modelname; when that
				// yields "null", the buycolor entry at the same index in matchname is used.
				colorvalue = getMatchColorFormModelColor (matchitem, matchnameArr [i]);
				if (colorvalue == "null" && buyclolor.Length > i) {
					colorvalue = buyclolor [i];
					Debug.LogError ("colorvalue:" + colorvalue);
				}
				// An empty first point stops the loop before any marker is made, so the picture
				// then has no markers at all.
				if (pointarr [0] == string.Empty) {
					break;
				}
				if (pointarr != null) {
					string[] pointstrvalue = pointarr [i].Split (',');
					if (pointstrvalue [0] != string.Empty && pointstrvalue [1] != string.Empty) {
						pointsvalue = new float[]{ float.Parse (pointstrvalue [0]), float.Parse (pointstrvalue [1]) };
					}
				}
			} catch (System.Exception e) {
				// A failed entry is logged and its marker is still created, with its colour, at the
				// centre default.
				Debug.LogError ("createPointBtn>>>e.Message:" + e.Message + "  matchnameArr>>>" + i + ":" + matchnameArr [i]);
			}
			GameObject PointPref = Instantiate (pointpref) as GameObject;
			PointPref.name = matchnameArr [i];
			PointPref.transform.parent = showtexture.transform;
			PointPref.transform.localPosition = new Vector3 (width * pointsvalue [0], -heigth * pointsvalue [1], 0);
			PointPref.transform.localScale = new Vector3 (1, 1, 1);
			PointPref.GetComponent<MatchPointManager> ().init (MatchSKU, item, colorvalue);
		}
	}

	/// <summary>
	/// Returns the buycolor entry at the index where matchclothname appears in the underscore-split
	/// modelname, or "null" when it is absent, the colour list is too short, or a lookup throws.
	/// </summary>
	private string getMatchColorFormModelColor (GameObject matchitem, string matchclothname)
	{
		
		try {
			string[] buycolor = matchitem.GetComponent<match_attribute> ().buycolor;
			string matchnamenow = matchitem.GetComponent<match_attribute> ().modelname;
			string[] modelnamearr = matchnamenow.Split ('_');
			for (int i = 0; i < modelnamearr.Length; i++) {
				if (matchclothname == modelnamearr [i] && buycolor.Length > i) {
					return buycolor [i];
				}
			}
		} catch {
			Debug.LogError ("getMatchColorFormModelColor>>>>error!!!!!!!!!!");
		}
		return "null";
	}

	public void matchshowCollect_OnClick ()
	{
		// Collecting needs a logged-in user and a current match. The visible check mark decides
		// the direction: shown means remove, hidden means add.
		if (!UserInfo.IsLogin ()) {
			FindObjMgr.getConstant ().ShowToastPanel ("请登录后收藏！", new Vector3 (-0f, -300f, 0f));
			return;
		}
		GameObject curmatch = FindObjMgr.getConstant ().MatchManager.GetComponent<MatchManager> ().curMatchItem;
		if (curmatch == null) {
			return;
		}
		GameObject curasset = curmatch.GetComponent<MatchItemManager> ().curAssetMatchItem;
		string curname = curmatch.GetComponent<match_attribute> ().matchname;
		if (DuiHao.activeSelf) {
			Global.MatchCollectRemove (curname);
			DuiHao.SetActive (false);
			if (curasset != null) {
				curasset.GetComponent<MatchItemAssetmanger> ().Collectbtn.GetComponent<LikeOnclick> ().DuiHao.SetActive (false);
			}
			FindObjMgr.getConstant ().ShowToastPanel ("已取消收藏！", new Vector3 (-0f, -300f, 0f));
		} else {
			if (!Global.JudgeRepeatMatchCollect (curname)) {
				// Adding stops silently once the current sex's collected list holds 30 matches.
				if (Global.MatchItemAll [GlobalData.SEX, 1].Count >= 30) {
					return;
				}
				if (curmatch != null) {
					Global.MatchCollectAdd (curmatch);
					DuiHao.SetActive (true);
					if (curasset != null) {
						curasset.GetComponent<MatchItemAssetmanger> ().Collectbtn.GetComponent<LikeOnclick> ().DuiHao.SetActive (true);
					}
					FindObjMgr.getConstant ().ShowToastPanel ("已成功收藏！", new Vector3 (-0f, -300f, 0f));
				}

			}
		}
	}

}
