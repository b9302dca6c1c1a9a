using UnityEngine;

/// <summary>
/// One close-up picture in the detail view: the DTindex-th sprite of the current cloth's detail
/// atlas (Global.DTAltasAll[Global.curClothIndex]).
/// </summary>
public class UpdateDTAts : MonoBehaviour
{
    public int DTindex = 0;

    void Start()
    {
        DTAtlasData dtdata = Global.DTAltasAll[Global.curClothIndex];
        UISprite sprite = GetComponent<UISprite>();
        sprite.atlas = dtdata.DTAtlas;
        sprite.spriteName = dtdata.Spnames[DTindex];
    }
}
