using UnityEngine;

/// <summary>
/// One step of the outfit back-navigation: the cloth and the outfit card shown at that step, and
/// the view it came from.
/// </summary>
public class matchlinkGS
{
    public GameObject ClothItem;
    public GameObject MatchItem;
    public Global.preLinkStateFlags curLinkPreFlag = Global.preLinkStateFlags.MatchSKUFlg;
    public Global.preLinkStateFlags curMatchShowPreFlag = Global.preLinkStateFlags.MatchStateFlg;

    public matchlinkGS(GameObject clothitem, GameObject matchitem)
    {
        ClothItem = clothitem;
        MatchItem = matchitem;
    }
}
