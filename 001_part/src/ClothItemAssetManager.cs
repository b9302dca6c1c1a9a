using UnityEngine;

/// <summary>
/// Pooled display item of a grid tile: the tile it shows (ClothItem), its price and sale state, its
/// buy button and, in the bookmark list, its delete button.
/// </summary>
public class ClothItemAssetManager : MonoBehaviour
{
    public GameObject ClothItem;
    public GameObject DeletCollectbtn;
    public GameObject buyBtn;
    public GameObject saleoutLabel;
    public UILabel ClothItemPriceLabel;

    /// <summary>
    /// Opens the shop page of the cloth.
    /// </summary>
    public void buyBtn_OnClick()
    {
        Application.OpenURL(ClothItem.GetComponent<cloth_attribute>().clothURL);
    }
}
