/*
 * Jumps from a cloth detail card to the outfit-matching view for that cloth. On click it asks
 * MatchManager to set a match link by the cloth's name. Only if that returns true does it switch
 * the main state, hide the detail and cloth panels, record a back entry and show the link panel.
 */
using UnityEngine;

public class DetailMatchLinkOnClick : MonoBehaviour
{
  public GameObject DetailItem;
	void Start () 
    {
	
	}
	
	void Update () 
    {
	
	}
    void OnClick()
    {
        try { 
        string ClothName = DetailItem.GetComponent<cloth_attribute>().clothName;
        if (FindObjMgr.getConstant().MatchManager.GetComponent<MatchManager>().setMatchLink(ClothName))
        {
            FindObjMgr.getMain().curMainState = main.MatchState;
            FindObjMgr.getConstant().DetailPanel.SetActive(false);               //set DetailPanel false
            FindObjMgr.getConstant().ClothItemPanel.SetActive(false);            //set ClothItemPanel false
            FindObjMgr.getConstant().ClothPanel.SetActive(false);                //set ClothPanel false

            GameObject goItem=  Global.getClothfromClothItemArr(ClothName);
            // The back entry holds the cloth object, flagged ClothSKUFlg, on the static
            // matchlinkbackList. Any exception in the handler is caught and ignored, so steps
            // already done stay in effect.
            matchlinkGS backusMatchLink = new matchlinkGS(goItem, null);
            backusMatchLink.curLinkPreFlag = Global.preLinkStateFlags.ClothSKUFlg;
            MatchLinkManager.matchlinkbackList.Add(backusMatchLink);
            FindObjMgr.getConstant().MatchManager.GetComponent<MatchManager>().MatchLinkPanel.GetComponent<MatchLinkManager>().setMatchLinkShoW(goItem);
        }
        else
        {
        }
        }catch(System.Exception)
        {
        }
            
    }
}
