using System.Collections;
using UnityEngine;

/// <summary>
/// One entry of Global.ClothAltasAll: the colour atlas of one cloth and its grid tile. The atlas
/// stays null until LoadClothAtlas has fetched it.
/// </summary>
public class ClothAtlasData
{
    public UIAtlas clothAtlas = null;
    public GameObject clothItem = null;
    public string atlasName = string.Empty;
    public bool IsLoading = false;

    public ClothAtlasData(string atlasname)
    {
        atlasName = atlasname;
    }

    /// <summary>
    /// The bundle is Constant.AltasURL + atlasName + ".unity3d"; the tile gets the atlas at once. A
    /// failure leaves the atlas null, and a call three seconds later tries again.
    /// </summary>
    public IEnumerator LoadClothAtlas()
    {
        IsLoading = true;
        WWW www = new WWW(Constant.AltasURL + atlasName + ".unity3d");
        yield return www;
        AssetBundle bundle = string.IsNullOrEmpty(www.error) ? www.assetBundle : null;
        if (bundle != null)
        {
            IsLoading = false;
            clothAtlas = Global.createAtlas(bundle, atlasName);
            bundle.Unload(false);
            if (clothItem != null)
            {
                Global.setClothItemAtlas(clothItem, clothAtlas);
            }
        }
        else
        {
            Debug.LogError("LoadClothAtlas>>>atlasName:" + atlasName + "  www.error:" + www.error);
            yield return new WaitForSeconds(3f);
            IsLoading = false;
        }
    }
}
