/*
 * Switches the three body-shape buttons between two sprite sets by sex index. 0 picks the plain
 * names, 1 picks the names ending in _male, and any other index leaves the sprites as they are.
 */
using UnityEngine;

public class BodyPanelManager : MonoBehaviour {

	public GameObject BodyStandBtn;
	public GameObject BodyFatBtn;
	public GameObject BodyThinBtn;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	

	}
	public void setBodyBtnShow(int sexindex)
	{
		switch(sexindex)
		{
			case 0:
				myTools.setBtnSprite(BodyStandBtn,"bodystand");
				myTools.setBtnSprite(BodyFatBtn,"bodyfat");
				myTools.setBtnSprite(BodyThinBtn,"bodythin");
				break;
			case 1:
				myTools.setBtnSprite(BodyStandBtn,"bodystand_male");
				myTools.setBtnSprite(BodyFatBtn,"bodyfat_male");
				myTools.setBtnSprite(BodyThinBtn,"bodythin_male");
				break;
		}
	}
	
	public void BodySave_OnClick()
	{

	}
	public void BodyImport_OnClick()
	{
	}
}
