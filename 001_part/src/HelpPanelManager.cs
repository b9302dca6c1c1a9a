/*
 * Shows one help overlay at a time. Each Show method places the close button at a fixed height for
 * its panel, hides all panels through CloseAllHelpPanel, then activates this object and its own
 * panel. It then calls Global.savehelpdata with a key naming that panel. ClosehelpBtn_OnClick
 * hides the panels and this object, and a later Show call reactivates them.
 */
using UnityEngine;

public class HelpPanelManager : MonoBehaviour {
	public GameObject CloseHelpbtn;

	public GameObject HeadPanel;
	public GameObject facemainPanel;
	public GameObject Match1Panel;
	public GameObject Match2Panel;
	public GameObject MatchShowHelpPanel;

	public GameObject Homehelp;
	public GameObject Clothhelp;
	public GameObject ClothDetail;
	public GameObject BodyHelp;

	public static bool IsFirstHome = true;
	public static bool IsFirstCloth = true;
	public static bool IsFirstBasket = true;
	public static bool IsFirstTry = true;
	// Use this for initialization
	void Start () {
	
	}
	
	public void ShowfacemainHelp()
	{
		CloseHelpbtn.transform.localPosition = new Vector3 (0, 300f, 0);
		// Hiding everything first leaves only the requested panel visible, even when a different
		// help panel was already open.
		CloseAllHelpPanel();
		this.gameObject.SetActive (true);
		facemainPanel.SetActive (true);
		Global.savehelpdata ("facemainhelp");
	}
	public void ShowHeadHelp()
	{
		CloseHelpbtn.transform.localPosition = new Vector3 (0, -400f, 0);
		CloseAllHelpPanel();
		this.gameObject.SetActive (true);
		HeadPanel.SetActive (true);
		Global.savehelpdata ("headhelp");
	}

	public void ShowMatch1Help()
	{
		CloseHelpbtn.transform.localPosition = new Vector3 (0, -400f, 0);
		CloseAllHelpPanel();
		this.gameObject.SetActive (true);
		Match1Panel.SetActive (true);
		Global.savehelpdata ("match1help");
	}
	public void ShowMatch2Help()
	{
		CloseHelpbtn.transform.localPosition = new Vector3 (0, 0, 0);
		CloseAllHelpPanel ();
		this.gameObject.SetActive (true);
		Match2Panel.SetActive (true);
		Global.savehelpdata ("match2help");
	}
	public void ShowMatchShowHelp()
	{
		CloseHelpbtn.transform.localPosition = new Vector3 (0, 0, 0);
		CloseAllHelpPanel ();
		this.gameObject.SetActive (true);
		MatchShowHelpPanel.SetActive (true);
		Global.savehelpdata ("matchshowhelp");
	}


	public void ShowHomeHelp()
	{
		CloseHelpbtn.transform.localPosition = new Vector3 (0, -200f, 0);
		CloseAllHelpPanel();
		this.gameObject.SetActive (true);
		Homehelp.SetActive (true);
		Global.savehelpdata ("homehelp");
	}

	public void ShowClothHelp()
	{
		ConstantMgr cstmgr = FindObjMgr.getConstantMgr ();	
		// The cloth help places the close button at 480 on a pad and at 180 on a phone; every
		// other panel uses one fixed height.
		if(cstmgr.IsPad)
		{
			
			CloseHelpbtn.transform.localPosition = new Vector3 (0, 480f, 0);
		}
		else
		{
			CloseHelpbtn.transform.localPosition = new Vector3 (0, 180f, 0);
		}

		CloseAllHelpPanel();
		this.gameObject.SetActive (true);
		Clothhelp.SetActive (true);
		Global.savehelpdata ("clothhelp");
	}

	public void ShowClothDetailHelp()
	{
		CloseHelpbtn.transform.localPosition = new Vector3 (0, -200f, 0);
		CloseAllHelpPanel();
		this.gameObject.SetActive (true);
		ClothDetail.SetActive (true);
		Global.savehelpdata ("clothdetail");
	}

	public void ShowBodyHelp()
	{
		CloseHelpbtn.transform.localPosition = new Vector3 (0, -200f, 0);
		CloseAllHelpPanel();
		this.gameObject.SetActive (true);
		BodyHelp.SetActive (true);
		Global.savehelpdata ("bodyhelp");
	}

	public void ClosehelpBtn_OnClick()
	{
		CloseAllHelpPanel();
		this.gameObject.SetActive (false);
	}

	/// <summary>
	/// Covers all nine panel fields. Each Show and close call passes through here, so any one
	/// unassigned panel makes all of them throw.
	/// </summary>
	public void CloseAllHelpPanel()
	{
		Match1Panel.SetActive (false);
		Match2Panel.SetActive (false);
		MatchShowHelpPanel.SetActive (false);
        		
        Homehelp.SetActive (false);
		Clothhelp.SetActive (false);

		ClothDetail.SetActive (false);		
		
		BodyHelp.SetActive (false);

		HeadPanel.SetActive (false);
		facemainPanel.SetActive (false);

	}
}
