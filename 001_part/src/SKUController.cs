using System;
using UnityEngine;

/// <summary>
/// The size and colour window for a worn cloth (curCloth, its grid tile). Opening it lays out the
/// cloth's size and colour buttons; the buttons publish the choice in Global.G_SizeSelect and
/// Global.G_ColorSelect, and setSizeAndColor puts it on the cloth.
/// </summary>
public class SKUController : MonoBehaviour
{
    public static int curSelectColorIndex = 0;
    public GameObject curCloth;
    public UILabel NameLabel;
    public UISprite iconSprite;
    public GameObject SizePrefab;
    public Transform SizeRoot;
    public GameObject ColorPrefab;
    public Transform ColorRoot;

    void OnEnable()
    {
        if (curCloth == null)
        {
            return;
        }
        cloth_attribute ca = curCloth.GetComponent<cloth_attribute>();
        NameLabel.text = myTools.getLabelDesc(ca.clothlabel, myTools.getIDFromclothlabel(ca.clothlabel));
        Global.G_SizeSelect = ca.selfSizeId >= 0 ? ca.clothsize[ca.selfSizeId] : string.Empty;
        Global.G_ColorSelect = ca.selfColorValue;
        curSelectColorIndex = ca.getSelfColorID();
        createSizeBtn(ca);
        createColorBtn(ca);
    }

    void createSizeBtn(cloth_attribute ca)
    {
        myTools.DestroyChildFromParent(SizeRoot);
        for (int i = 0; i < ca.clothsize.Length; i++)
        {
            GameObject btn = UnityEngine.Object.Instantiate(SizePrefab) as GameObject;
            SizeBtnManager sizebtn = btn.GetComponent<SizeBtnManager>();
            sizebtn.index_num = i;
            sizebtn.Labelself.text = ca.clothsize[i];
            sizebtn.clothItemButton = curCloth;
            // SizeBtnManager.setSelectSize finds its siblings by this prefix.
            btn.name = "SizeBtn_" + ca.clothsize[i];
            btn.transform.parent = SizeRoot;
            btn.transform.localScale = new Vector3(1f, 1f, 1f);
            btn.transform.localPosition = new Vector3(112 + (i % 6) * 85, -(i / 6) * 70, 0);
            sizebtn.BeSelected = i == ca.selfSizeId;
            sizebtn.updateShow();
        }
    }

    /// <summary>
    /// One button per colour of the cloth; its basket strip item, if any, follows the colour chosen.
    /// </summary>
    void createColorBtn(cloth_attribute ca)
    {
        myTools.DestroyChildFromParent(ColorRoot);
        if (ca.clothAtlas == null)
        {
            return;
        }
        BetterList<string> sprites = ca.clothAtlas.GetListOfSprites();
        iconSprite.atlas = ca.clothAtlas;
        iconSprite.spriteName = sprites[curSelectColorIndex];
        for (int i = 0; i < sprites.size; i++)
        {
            SKUColorBtn colorbtn = addColorBtn(ColorPrefab, ColorRoot, ca, sprites[i], i, curCloth, iconSprite, i == curSelectColorIndex);
            colorbtn.basktButton = Global.getBasketItem(ca.AtlasIndex);
            colorbtn.IsMatchSKU = false;
        }
    }

    /// <summary>
    /// The i-th colour button of a size/colour window (six a row), its outline marking the colour chosen.
    /// </summary>
    public static SKUColorBtn addColorBtn(GameObject ColorPrefab, Transform ColorRoot, cloth_attribute ca, string sprite, int i, GameObject cloth, UISprite iconSprite, bool isSelect)
    {
        GameObject btn = UnityEngine.Object.Instantiate(ColorPrefab) as GameObject;
        btn.transform.parent = ColorRoot;
        btn.transform.localScale = new Vector3(1f, 1f, 1f);
        btn.transform.localPosition = new Vector3(112 + (i % 6) * 85, -(i / 6) * 70, 0);
        btn.GetComponent<UISprite>().atlas = ca.clothAtlas;
        btn.GetComponent<UISprite>().spriteName = sprite;
        SKUColorBtn colorbtn = btn.GetComponent<SKUColorBtn>();
        colorbtn.index = i;
        colorbtn.colorvalue = ca.getColorValue(i);
        colorbtn.clothButton = cloth;
        colorbtn.iconSprite = iconSprite;
        colorbtn.At = ca.clothAtlas;
        colorbtn.IsBeSelect = isSelect;
        btn.transform.Find("Outline").GetComponent<UISprite>().spriteName = isSelect ? "colorokBG" : "colorBG";
        return colorbtn;
    }

    int getSelectSizeIndex()
    {
        return Array.IndexOf(curCloth.GetComponent<cloth_attribute>().clothsize, Global.G_SizeSelect);
    }

    /// <summary>
    /// True when no size is chosen or the chosen one does not fit the model's body.
    /// </summary>
    public bool judgeSizeLimit()
    {
        int sizeindex = getSelectSizeIndex();
        if (sizeindex < 0)
        {
            return true;
        }
        return curCloth.GetComponent<cloth_attribute>().JudgeLimidByIndex(sizeindex);
    }

    /// <summary>
    /// The chosen size becomes the cloth's try-on and buy size and the chosen colour its colour; the
    /// basket follows.
    /// </summary>
    public void setSizeAndColor()
    {
        cloth_attribute ca = curCloth.GetComponent<cloth_attribute>();
        int sizeindex = getSelectSizeIndex();
        if (sizeindex >= 0)
        {
            ca.selfSizeId = sizeindex;
            ca.buySizeId = sizeindex;
        }
        if (Global.G_ColorSelect != string.Empty)
        {
            ca.setColorValue(Global.G_ColorSelect);
        }
        CreateBasketItem.IsUpdateBasket = true;
        FindObjMgr.getConstant().CreateBasketViewObj.GetComponent<ClothBasketShow>().UpdateBasketView();
    }
}
