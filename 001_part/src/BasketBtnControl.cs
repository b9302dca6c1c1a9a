/*
 * Holds inspector references to the basket panels, buttons and label, plus a static IsBasketOpen
 * flag that starts false and is shared by every instance.
 */
using UnityEngine;

public class BasketBtnControl : MonoBehaviour {

	public GameObject MainPanel;
	public GameObject StylePanel;
	public GameObject BasketBtn;
	public GameObject BasketBackButton;
	public GameObject BasketLabel;
	public GameObject ToClothBtn_;
	public static bool IsBasketOpen = false;

	// Use this for initialization
	void Start () {
	}

	public void OnFinish(){
		
	}

	public void OffFinish(){

	}

}
