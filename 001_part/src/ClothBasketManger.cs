using UnityEngine;

/// <summary>
/// On a basket strip item and on a basket preview: shows the cloth's picture once its atlas has
/// loaded (IsNeedShow), and shakes about its rest position (initLocalPos) in delete mode.
/// </summary>
public class ClothBasketManger : MonoBehaviour
{
    public bool IsNeedShow = false;
    public GameObject ClothItem;
    public Vector3 initLocalPos = Vector3.zero;
    bool IsShake = false;
    float shakeTime = 0f;

    void Update()
    {
        if (IsNeedShow && ClothItem != null)
        {
            cloth_attribute clothca = ClothItem.GetComponent<cloth_attribute>();
            UIAtlas atlas = Global.ClothAltasAll[clothca.AtlasIndex].clothAtlas;
            if (atlas != null)
            {
                IsNeedShow = false;
                GetComponent<cloth_attribute>().clothAtlas = atlas;
                UISprite sprite = GetComponent<UISprite>();
                sprite.atlas = atlas;
                BetterList<string> spriteNames = atlas.GetListOfSprites();
                sprite.spriteName = spriteNames[clothca.getColorID(GetComponent<cloth_attribute>().selfColorValue)];
                GetComponent<UIButton>().normalSprite = sprite.spriteName;
                transform.Find("Labelloading").gameObject.SetActive(false);
            }
        }
        if (IsShake)
        {
            // A small sideways wobble, 5 units either way, four times a second.
            shakeTime += Time.deltaTime;
            transform.localPosition = initLocalPos + new Vector3(Mathf.Sin(shakeTime * Mathf.PI * 8f) * 5f, 0, 0);
        }
    }

    /// <summary>
    /// Stopping puts the item back at its rest position; an item that was not shaking stays put.
    /// </summary>
    public void setShake(bool isshake)
    {
        if (IsShake && !isshake)
        {
            transform.localPosition = initLocalPos;
        }
        IsShake = isshake;
        shakeTime = 0f;
    }
}
