/*
 * Drives one size button under a cloth item, which sits under a tween object, the item and a
 * UITable. Start finds this button's size index by label text and loads that size's body limits.
 * Update recolours the button each frame depending on whether the body fits and whether it is
 * open. A click opens a grid of colour swatches from the item's atlas and tells sibling buttons to
 * close, and hovering shows the size description or an out-of-range message as a GUI tooltip.
 */
using UnityEngine;
using System.Collections.Generic;

public class cloth_button : MonoBehaviour {

	public GameObject prefab;
	public GameObject clothButton;
	private cloth_attribute CA;
	private int index = 0;
	/// <summary>
	/// Row of this size button in a grid of three per row.
	/// </summary>
	private float index1 = 0f;
	private UILabel Lab;
	private bool on = false;
	private bool myactive = false;
	private bool bodyout = false;
	private string[] body;
	private string alt;
	private string[] tempSTR;
	/// <summary>
	/// Body limits for this size as min/max pairs; Update reads only the first twelve values.
	/// </summary>
	public List <float> BA;
	public GameObject scenceTable;

	public GameObject tween;

	public bool ButtonIsOn = false;

	/// <summary>
	/// Set by a sibling button's click; Update then closes this button's swatches on the next
	/// frame.
	/// </summary>
	public bool OtherButtonIsOn = false;

	public GameObject details;

	public GUIStyle style;

	/// <summary>
	/// The hierarchy must be button → tween → cloth item → table. If no clothsize entry equals the
	/// label text, index stays 0.
	/// </summary>
	void Start () 
    {
		details = GameObject.Find ("details");
		tween = transform.parent.gameObject;
		clothButton = tween.transform.parent.gameObject;
		scenceTable = clothButton.transform.parent.gameObject;
		CA = clothButton.GetComponent<cloth_attribute>();
		Lab = GetComponentInChildren<UILabel>();
		string[] A = CA.clothsize;
		for (int i = 0; i<A.Length; i++)
		{
			if (A[i]  == Lab.text)
			{
				index = i;
				// i/3 is integer division, so sizes 0–2 get row 0 and sizes 3–5 row 1.
				index1 = Mathf.Floor(i/3);
			}
		}
		body = CA.body_limited;
		tempSTR = body[index].Split(new char[1] { ','});
		for (int i = 0; i<tempSTR.Length; i++)
		{
			BA.Add(float.Parse(tempSTR[i]));
		}
	}

	void Update () 
	{

		if ( OtherButtonIsOn == true)
		{
			Reset_BTN();
			OtherButtonIsOn = false;
			ButtonIsOn = false;
		}

		// An out-of-range body shows the "button1" sprite and blocks clicks. Otherwise the sprite
		// shows whether this button is open.
		if (GlobalData.G_Height < BA[0] || GlobalData.G_Height > BA[1] ||
		    GlobalData.abdomen < BA[2] || GlobalData.abdomen > BA[3] ||
		    GlobalData.breast < BA[4] || GlobalData.breast > BA[5] ||
		    GlobalData.hip < BA[6] || GlobalData.hip > BA[7] ||
		    GlobalData.leg < BA[8] || GlobalData.leg > BA[9] ||
		    GlobalData.shoulder < BA[10] || GlobalData.shoulder > BA[11])
		{
			GetComponent<UIButton>().normalSprite = "button1";
			bodyout = true;
		} else {
			if (myactive == false)
			{
				GetComponent<UIButton>().normalSprite = "button_outline";
			} else {
				GetComponent<UIButton>().normalSprite = "outline_confirm";
			}
			bodyout = false;
		}
	}

	void OnClick()
	{
		// Works only when Global.mainState is 1 and the body fits this size.
		if (Global.mainState == 1 && bodyout == false) {
			OtherButtonIsOn = false;
			UIAtlas tempButtonAtlas = CA.clothAtlas;
			// Every sibling except the "Label" child whose label text differs is told to close,
			// which keeps only one size open.
			foreach (Transform child in tween.transform)
			{
				if (child.name != "Label")
				{
					UILabel labOther = child.gameObject.GetComponentInChildren<UILabel> ();
					UILabel labThis = GetComponentInChildren<UILabel> ();
					if (labOther.text != labThis.text) {
						child.gameObject.GetComponent<cloth_button> ().OtherButtonIsOn = true;
					}
				}
			}

			if (ButtonIsOn == false) 
			{
				UIAtlas clothUIAtlas = clothButton.GetComponent<cloth_attribute> ().clothAtlas;
				BetterList<string> templist2 = tempButtonAtlas.GetListOfSprites ();
				for (int i = 0; i < templist2.size; i++) 
				{
					GameObject tempos = Instantiate (prefab) as GameObject;
					UISprite iconsprite = tempos.GetComponent<UISprite> ();
					UIButton iconbtn = tempos.GetComponent<UIButton> ();
					iconsprite.atlas = clothUIAtlas;
					iconsprite.spriteName = templist2 [i];
					iconbtn.normalSprite = templist2 [i];
					iconbtn.GetComponent<UIWidget>().depth = 10; 
					tempos.transform.parent = transform;
					// Number of rows of size buttons: length/3 is an integer division, plus one
					// for a partial row. Example: 5 sizes give 2 rows, 6 sizes give 2.
					float tempindex1 = Mathf.Ceil (CA.clothsize.Length / 3) + 1;
					if (CA.clothsize.Length % 3 == 0) {
						tempindex1 = Mathf.Ceil (CA.clothsize.Length / 3);
					}
					// Swatches go three per row below the size rows, 50 units apart. Example: 5
					// sizes, button index 1, swatch 4 gives y = -10 - 40*2 - 50 = -140, and x = (4
					// - 3 - 1)*47 = 0.
					float tempY = (-10) - (40) * (tempindex1 - index1) - Mathf.Floor (i / 3) * 50;
					tempos.transform.localPosition = new Vector3 ((i - Mathf.Floor (i / 3) * 3 - index % 3) * 47, tempY, 0);
					tempos.transform.localScale = new Vector3 (0.25f, 0.25f, 0.25f);
					scenceTable.GetComponent<UITable> ().Reposition ();
				}
				ButtonIsOn = true;
				GetComponent<UISprite> ().spriteName = "button_outline_active";
                GetComponent<UIButton>().normalSprite = "button_outline_active";
                myactive = true;
			} 
			else 
			{
				Reset_BTN();
				ButtonIsOn = false;
			}
		}
	}

	/// <summary>
	/// Children are collected first so that destroying them does not change the collection being
	/// enumerated. The "Label" child is kept. Global.confirm is cleared because the selection was
	/// withdrawn.
	/// </summary>
	private void Reset_BTN()
	{
		List<Transform> templist = new List<Transform>();
		foreach (Transform child in transform)
		{
			templist.Add(child);
		}
		for(int i = 0; i<templist.Count; i++)
		{
			if (templist[i].gameObject.name != "Label")
			{
				Destroy(templist[i].gameObject);
			}
			scenceTable.GetComponent<UITable> ().Reposition ();
		}
		myactive = false;
		GetComponent<UISprite> ().spriteName = "button_outline";
        GetComponent<UIButton>().normalSprite = "button_outline";
		Global.confirm = false;
	}

	private void OnHover(bool isOver)
	{	
		if (isOver == true)
		{
			on = true;
			if (bodyout == false)
			{
				alt = CA.sizeDetail[index];
			} else {
				alt = "超出身材范围";
			}
		}
		else
			on = false;
	}

	void OnGUI(){
	    if (on)
        {
		    Vector3 pos = Input.mousePosition;
		    // Input y counts from the bottom while GUI y counts from the top, so it is flipped;
		    // the -20 puts the tooltip above the cursor.
		    GUI.Button(new Rect(pos.x,Screen.height - pos.y - 20, 70, 15), alt, style);
	    }
	}



}
