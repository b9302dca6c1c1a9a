/*
 * Marker placed on a match picture for one cloth; init hands it the SKU panel, the cloth item and
 * its colour, and a click opens that cloth's detail and reports the view.
 */
using UnityEngine;

public class MatchPointManager : MonoBehaviour
{
	public GameObject MatchSKU;
	public GameObject ClothItem;
	public GameObject DtailtailPref;
	public string ColorValue = string.Empty;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void init (GameObject matchsku, GameObject clothitem, string _colorvalue)
	{
		this.MatchSKU = matchsku;
		ClothItem = clothitem;
		ColorValue = _colorvalue;
		// An empty colour leaves the cloth's colour untouched; any other value, including "null",
		// is applied.
		if (ClothItem != null && ColorValue != string.Empty) {
			ClothItem.GetComponent<cloth_attribute> ().setColorValue (ColorValue);
		}
	}

	void OnClick ()
	{
		if (ClothItem == null) {
			return;
		}
		if (MatchSKU == null | ClothItem == null)
			return;
		MatchSKU.GetComponent<MatchSKU> ().ShowMatchDetail (ClothItem, false);
		string strpa = PhpElravexApi.getInstance ().getJson_ClothScan (ClothItem.GetComponent<cloth_attribute> ().clothName, "match_sku");
		PhpElravexApi.getInstance ().ClothScan (strpa);
	}

	void create ()
	{
	}
}
