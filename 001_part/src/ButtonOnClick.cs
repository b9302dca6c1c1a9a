/*
 * On click, swaps which of BasketBtn and BasketBackButton is visible, chosen by ButtonnName; any
 * other name does nothing.
 */
using UnityEngine;

public class ButtonOnClick : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	public GameObject BasketBtn = null;
	public GameObject BasketBackButton = null;
	public string ButtonnName = string.Empty;
	void OnClick()
	{
		if( this.ButtonnName == "BasketButton")
		{
			BasketBtn.SetActive(false);
			BasketBackButton.SetActive(true);
		}
		else if( this.ButtonnName == "BasketBackButton")
		{
			BasketBackButton.SetActive(false);
			BasketBtn.SetActive(true);
		}
	}
}
