using System;
using UnityEngine;

/// <summary>
/// One pair of shoes, as getShoesInfo returns it. The left and right meshes are
/// assetname + "_L.obj" and "_R.obj" under shoes/; map is the map file there ("" for none);
/// color is "r,g,b" in 0..255 ("" for white).
/// </summary>
[Serializable]
public class shoesItemData
{
    public string assetname = string.Empty;
    public string sex = string.Empty;
    public string assetversion = string.Empty;
    public string map = string.Empty;
    public string color = string.Empty;
    public float matallic;
    public float gloss;

    public string getobjName(ShoesMgr.shoesFlg _shoesFlg)
    {
        return assetname + (_shoesFlg == ShoesMgr.shoesFlg.Left ? "_L" : "_R") + ".obj";
    }

    public string getmapName()
    {
        return map;
    }

    public Color getColor()
    {
        if (color == string.Empty)
        {
            return Color.white;
        }
        return myTools.getStringColor(color);
    }
}
