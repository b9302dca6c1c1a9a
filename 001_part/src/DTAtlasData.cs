using System.Collections;
using UnityEngine;

/// <summary>
/// One entry of Global.DTAltasAll: the close-up pictures of one cloth. Spnames stays null until
/// LoadDTexAtals has fetched them; a cloth without a detail atlas name has none.
/// </summary>
public class DTAtlasData
{
    public bool HaveDT = false;
    public bool IsActive = false;
    public string DTName = string.Empty;
    public AssetBundle bundle = null;
    public UIAtlas DTAtlas = null;
    public BetterList<string> Spnames = null;

    public DTAtlasData(string dtname)
    {
        DTName = dtname;
        HaveDT = dtname != string.Empty;
    }

    /// <summary>
    /// The bundle is Constant.DTAltasURL + DTName + ".unity3d". It is kept, so the pictures load
    /// once; a failure clears IsActive so the next click tries again.
    /// </summary>
    public IEnumerator LoadDTexAtals()
    {
        WWW www = new WWW(Constant.DTAltasURL + DTName + ".unity3d");
        yield return www;
        bundle = string.IsNullOrEmpty(www.error) ? www.assetBundle : null;
        if (bundle != null)
        {
            DTAtlas = Global.createAtlas(bundle, DTName);
            Spnames = DTAtlas.GetListOfSprites();
        }
        else
        {
            Debug.LogError("LoadDTexAtals>>>DTName:" + DTName + "  www.error:" + www.error);
            IsActive = false;
        }
    }
}
