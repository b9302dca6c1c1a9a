/*
 * Clicking toggles the linked slider and switches the parent's background between "bodyBG" and
 * "bodyBG1"; hover only records IsOnHover.
 */
using UnityEngine;

public class BodyItemOnClick : MonoBehaviour {

	public GameObject SelfSlider = null;

	public bool IsOnHover = false;

	// Use this for initialization
	void Start () {
				
	}

	void OnClick()
	{
		if (this.SelfSlider.activeSelf == true) 
		{
			this.SelfSlider.SetActive(false);
			// The UIButton's normalSprite changes along with the sprite; otherwise NGUI would put
			// back the old sprite on the next button state change.
			SelfSlider.transform.parent.GetComponent<UISprite>().spriteName = "bodyBG";
			SelfSlider.transform.parent.GetComponent<UIButton>().normalSprite  = "bodyBG";
		}
		else
		{
			// Runs before this slider is activated, so this slider's own SetActive(true) comes
			// last.
			GlobalData.setAcruSliderALLFalse();
			this.SelfSlider.SetActive(true);
			SelfSlider.transform.parent.GetComponent<UISprite>().spriteName = "bodyBG1";
			SelfSlider.transform.parent.GetComponent<UIButton>().normalSprite = "bodyBG1";
		}			
	}

	void OnHover (bool isOver)
	{
		if (isOver)
		{
			IsOnHover = true;
		}
		else            
		{
			IsOnHover = false;
		}
	}
}
