using UnityEngine;

/// <summary>
/// One manager per grid tile. Like MatchItemManager, it borrows a pooled display item (price, buy
/// button, basket tick) while near the centre of the list and returns it when far away.
/// </summary>
public class ClothItemManager : MonoBehaviour
{
    public CreateClothItem ClothMenu;
    public GameObject ClothItemAssetprefab;
    public GameObject curAssetClothItem;

    Transform _transform;
    cloth_attribute curClothCA;
    public static int curAssetClothItemNum = 0;

    public void setTransformAndCA()
    {
        _transform = transform;
        curClothCA = GetComponent<cloth_attribute>();
    }

    /// <summary>
    /// The first tiles of the list ask for their price and picture before they are scrolled to.
    /// </summary>
    public void FirstUpdateGoodsInfo()
    {
        curClothCA.UpdateGoodsInfo(true);
        GameObject.Find("Main Camera").GetComponent<Global>().reDownloadClothAltas(curClothCA.AtlasIndex);
    }

    public void tofalse()
    {
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
        Global.curActiveClothItem.Remove(gameObject);
        moveAssetClothItem();
    }

    /// <summary>
    /// Same thresholds as MatchItemManager.updatecActive: past 2 the tile is hidden and keeps its
    /// item, past 5 the item goes back to the pool. A tile the current type or search left out
    /// (not scroll-controllable) stays hidden. A shown tile is on the list whose atlases Global
    /// loads.
    /// </summary>
    public void updateclothbtnActive()
    {
        if (!curClothCA.IsScrolControllable | _transform.position.y > 2 | _transform.position.y < -2)
        {
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
            Global.curActiveClothItem.Remove(gameObject);
            if (_transform.position.y > 5 | _transform.position.y < -5)
            {
                moveAssetClothItem();
            }
        }
        else
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
            if (!Global.curActiveClothItem.Contains(gameObject))
            {
                Global.curActiveClothItem.Add(gameObject);
            }
            createClothItem();
            curClothCA.UpdateGoodsInfo(false);
        }
    }

    /// <summary>
    /// Takes a display item from the pool (or makes one) and shows this cloth's price, sale state and
    /// basket tick on it.
    /// </summary>
    public void createClothItem()
    {
        if (curAssetClothItem != null)
        {
            return;
        }
        if (CreateClothItem.curManagerFreeList.Count <= 0)
        {
            curAssetClothItem = Object.Instantiate(ClothItemAssetprefab) as GameObject;
            curAssetClothItemNum++;
            curAssetClothItem.name = "clothitem_asset" + curAssetClothItemNum;
        }
        else
        {
            curAssetClothItem = CreateClothItem.curManagerFreeList[0];
            CreateClothItem.curManagerFreeList.RemoveAt(0);
        }
        CreateClothItem.curManagerActiveList.Add(curAssetClothItem);
        curAssetClothItem.transform.parent = transform;
        curAssetClothItem.transform.localScale = new Vector3(1, 1, 1);
        curAssetClothItem.transform.localPosition = new Vector3(0, 0, 0);
        curAssetClothItem.SetActive(true);

        ClothItemAssetManager asset = curAssetClothItem.GetComponent<ClothItemAssetManager>();
        asset.ClothItem = gameObject;
        asset.DeletCollectbtn.SetActive(false);
        asset.buyBtn.SetActive(curClothCA.isonsale);
        asset.saleoutLabel.SetActive(!curClothCA.isonsale);
        asset.ClothItemPriceLabel.gameObject.SetActive(curClothCA.isonsale);
        asset.ClothItemPriceLabel.text = curClothCA.pricelabel;

        ClothItemClick click = curAssetClothItem.GetComponent<ClothItemClick>();
        click.ItemType = 0;
        click.ClothItem = gameObject;
        click.ColorSelectIndex = curClothCA.getSelfColorID();
        // A tile in the basket shows its tick over an almost clear background, as CreateClothItem
        // sets it.
        bool inbasket = Global.JudgeRepeatBasket(curClothCA.AtlasIndex);
        click.DuiHaoObj.SetActive(inbasket);
        click.DuiHaoObj.transform.parent.GetComponent<UISprite>().color = inbasket ? new Color(1, 1, 1, 0.01f) : new Color(1, 1, 1, 1);
        click.updateClothItemToggleBtn(curClothCA.selfSizeId);
        if (curClothCA.clothAtlas != null)
        {
            click.UpdateUISprite(curClothCA.selfColorValue);
        }
    }

    public void moveAssetClothItem()
    {
        if (curAssetClothItem != null)
        {
            CreateClothItem.curManagerActiveList.Remove(curAssetClothItem);
            CreateClothItem.curManagerFreeList.Add(curAssetClothItem);
            curAssetClothItem.transform.parent = FindObjMgr.getConstant().FreeRoot;
            curAssetClothItem.transform.localPosition = new Vector3(0, 0, 0);
            curAssetClothItem.SetActive(false);
            curAssetClothItem = null;
        }
    }
}
