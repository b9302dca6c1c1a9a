using UnityEngine;

/// <summary>
/// The cloth being tried on, taken by name from the current sex's grid tiles. The try-on code may
/// change clothName and clothType on it (a suit is worn as its trousers) without touching the tile.
/// </summary>
public class FitData
{
    public cloth_attribute G_curCA;
    public string realclothName = string.Empty;
    public string clothName = string.Empty;
    public string clothType = string.Empty;
    public string clothlabel = string.Empty;
    public int AtlasIndex;
    public Global.TypeFlags curTypeFlag = Global.TypeFlags.None;

    /// <summary>
    /// A name with no tile leaves G_curCA null and the strings empty.
    /// </summary>
    public FitData(string _realclothName)
    {
        realclothName = _realclothName;
        GameObject clothitem = Global.getClothfromClothItemArr(_realclothName);
        if (clothitem == null)
        {
            Debug.LogError("FitData>>>no cloth:" + _realclothName);
            return;
        }
        G_curCA = clothitem.GetComponent<cloth_attribute>();
        clothName = G_curCA.clothName;
        clothType = G_curCA.clothType;
        clothlabel = G_curCA.clothlabel;
        AtlasIndex = G_curCA.AtlasIndex;
        curTypeFlag = G_curCA.curTypeFlag;
    }

    /// <summary>
    /// cloth_attribute.IsKu's rule on this try-on's own strings, so a suit turned into its trousers
    /// (clothType "套装牛仔裤") counts as trousers.
    /// </summary>
    public bool IsKu()
    {
        if (clothlabel.Contains("套装") | (curTypeFlag == Global.TypeFlags.TZ && !clothType.Contains("套装牛仔裤")))
        {
            return false;
        }
        return clothlabel.Contains("裤") | clothType.Contains("裤") | clothType.Contains("裙子") | (clothlabel.Contains("裙") && !clothlabel.Contains("连衣裙"));
    }

    public Material getMaterial(string layerSort)
    {
        return G_curCA.getMaterial(layerSort);
    }
}
