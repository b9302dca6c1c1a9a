using UnityEngine;

/// <summary>
/// The cloth window of an outfit's picture: name, price, colours and the basket toggle
/// (DuiHaoObj shows the cloth is in the basket), and a button to the outfits that use the cloth.
/// </summary>
public class MatchSKU : MonoBehaviour
{
    public GameObject DuiHaoObj;
    public GameObject AddClothBtn;
    public UILabel NameLabel;
    public UILabel PriceLabel;
    public UISprite iconSprite;
    public GameObject ColorPrefab;
    public Transform ColorRoot;
    public GameObject curClothItem;

    /// <summary>
    /// isFromLink is true when the window opens again on the way back from the outfits of a cloth;
    /// it shows the same either way.
    /// </summary>
    public void ShowMatchDetail(GameObject clothitem, bool isFromLink)
    {
        curClothItem = clothitem;
        gameObject.SetActive(true);
        cloth_attribute ca = clothitem.GetComponent<cloth_attribute>();
        NameLabel.text = myTools.getLabelDesc(ca.clothlabel, myTools.getIDFromclothlabel(ca.clothlabel));
        PriceLabel.text = ca.pricelabel;
        AddClothBtn.GetComponent<matchAddClothClick>().DuiHaoObj = DuiHaoObj;
        AddClothBtn.GetComponent<matchAddClothClick>().Init(clothitem);
        GameObject.Find("Main Camera").GetComponent<Global>().reDownloadClothAltas(ca.AtlasIndex);
        createColorBtn(ca);
    }

    void createColorBtn(cloth_attribute ca)
    {
        myTools.DestroyChildFromParent(ColorRoot);
        if (ca.clothAtlas == null)
        {
            return;
        }
        BetterList<string> sprites = ca.clothAtlas.GetListOfSprites();
        int selectindex = ca.getSelfColorID();
        iconSprite.atlas = ca.clothAtlas;
        iconSprite.spriteName = sprites[selectindex];
        for (int i = 0; i < sprites.size; i++)
        {
            SKUColorBtn colorbtn = SKUController.addColorBtn(ColorPrefab, ColorRoot, ca, sprites[i], i, curClothItem, iconSprite, i == selectindex);
            colorbtn.IsMatchSKU = true;
            colorbtn.IsTryWindow = false;
        }
    }

    /// <summary>
    /// Shows the outfits that use this cloth; the back button of that list comes back here.
    /// </summary>
    public void MatchLink_OnClick()
    {
        // setMatchLink closes the outfit picture and this window with it, so both are kept first.
        MatchManager matchmanager = FindObjMgr.getConstant().MatchManager.GetComponent<MatchManager>();
        GameObject matchitem = matchmanager.curMatchItem;
        GameObject clothitem = curClothItem;
        if (!matchmanager.setMatchLink(clothitem.GetComponent<cloth_attribute>().clothName))
        {
            FindObjMgr.getConstant().ShowToastPanel(Constant.Toast_matchlinkfalse, new Vector3(0f, -300f, 0f));
            return;
        }
        matchlinkGS backlink = new matchlinkGS(clothitem, matchitem);
        backlink.curLinkPreFlag = Global.preLinkStateFlags.MatchSKUFlg;
        MatchLinkManager.matchlinkbackList.Add(backlink);
        matchmanager.MatchLinkPanel.GetComponent<MatchLinkManager>().setMatchLinkShoW(clothitem);
    }

    public void CloseSkuPanel()
    {
        myTools.DestroyChildFromParent(ColorRoot);
        curClothItem = null;
        gameObject.SetActive(false);
    }
}
