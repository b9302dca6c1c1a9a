using System;
using System.Collections.Generic;

/// <summary>
/// One garment of the catalogue, as the clothes calls return it (JsonUtility fills the public
/// fields by name). colorIndex and sizeIndex hold the colour and size the user picked, and
/// skuList the SKU prices once getSkuInfo has loaded them.
/// </summary>
[Serializable]
public class goodsItemData
{
    public string itemno = string.Empty;
    /// <summary>
    /// "" for a single garment; a suit's pieces are "_K" and "_C".
    /// </summary>
    public string stuffix = string.Empty;
    public string name = string.Empty;
    public string shortname = string.Empty;
    public string sex = string.Empty;
    /// <summary>
    /// 1 is worn in the bottom (ku) slot, anything else in the top slot.
    /// </summary>
    public int up;
    public string mainIcon = string.Empty;
    public string url = string.Empty;
    public string sellStatus = string.Empty;
    public string price = string.Empty;
    public string priceRange = string.Empty;
    public int detailsCount;
    public string assetversion = string.Empty;
    public List<colorItemData> clothesColorList = new List<colorItemData>();
    public List<sizeItemData> clothesSizeList = new List<sizeItemData>();

    public int colorIndex;
    public int sizeIndex;
    public bool isSkuLoad;
    public List<skuItemData> skuList = new List<skuItemData>();

    /// <summary>
    /// The cache files of this garment start with it; "A0" when none is given.
    /// </summary>
    public string getAssetVersion()
    {
        if (assetversion != string.Empty)
        {
            return assetversion;
        }
        return "A0";
    }

    /// <summary>
    /// The garment's full name, as the try-on names it: itemno plus the suit piece suffix.
    /// </summary>
    public string getFullName()
    {
        return itemno + stuffix;
    }

    /// <summary>
    /// The name, and with IsWithItemno the item number after it. The detail card shows the item
    /// number on its own label, so it asks for the name alone.
    /// </summary>
    public string getTitle(bool IsWithItemno)
    {
        if (IsWithItemno)
        {
            return name + " " + itemno;
        }
        return name;
    }

    /// <summary>
    /// The picked size, or the first one when the pick is outside the size list.
    /// </summary>
    public int getSizeIndex()
    {
        if (sizeIndex < 0 || sizeIndex >= clothesSizeList.Count)
        {
            return 0;
        }
        return sizeIndex;
    }

    /// <summary>
    /// The price of the SKU of the picked colour and size; "" when the SKU list has none.
    /// </summary>
    public string getskuprice()
    {
        if (colorIndex < 0 || colorIndex >= clothesColorList.Count || clothesSizeList.Count == 0)
        {
            return string.Empty;
        }
        string color = clothesColorList[colorIndex].color;
        string size = clothesSizeList[getSizeIndex()].sizedesc;
        for (int i = 0; i < skuList.Count; i++)
        {
            if (skuList[i].color == color && skuList[i].size == size)
            {
                return skuList[i].price;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// True unless a measure of GlobalData lies outside the picked size's bodylimit. No sizes, or
    /// fewer than 14 limit numbers, set no limit.
    /// </summary>
    public bool JudgeLimidBySzie()
    {
        if (clothesSizeList.Count == 0 || clothesSizeList[getSizeIndex()].bodylimit == string.Empty)
        {
            return true;
        }
        float[] l = myTools.StrArrToFloatArr(clothesSizeList[getSizeIndex()].bodylimit.Split(','));
        if (l.Length < 14)
        {
            return true;
        }
        float[] body = new float[] { GlobalData.G_Height, GlobalData.abdomen, GlobalData.breast, GlobalData.hip, GlobalData.leg, GlobalData.shoulder, GlobalData.legW };
        for (int i = 0; i < body.Length; i++)
        {
            if (body[i] < l[i * 2] || body[i] > l[i * 2 + 1])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// A copy that keeps its own picks. With IsNewList it also gets its own lists.
    /// </summary>
    public goodsItemData toClone(bool IsNewList)
    {
        goodsItemData clone = (goodsItemData)MemberwiseClone();
        if (IsNewList)
        {
            clone.clothesColorList = new List<colorItemData>(clothesColorList);
            clone.clothesSizeList = new List<sizeItemData>(clothesSizeList);
            clone.skuList = new List<skuItemData>(skuList);
        }
        return clone;
    }
}
