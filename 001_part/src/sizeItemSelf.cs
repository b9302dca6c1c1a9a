/*
 * Drives one size button in a row of sibling buttons under the same parent. toInit binds it to a
 * goods detail view and toInit_basketsku to a basket entry. Either one highlights the button when
 * its index equals the goods item's stored size index. UpdateSelect, which also runs on click,
 * restyles every sibling and writes the chosen index back to the owner's goods data.
 */
using UnityEngine;

public class sizeItemSelf : MonoBehaviour
{
    public int index = 0;
    public goodsDetailSelf _goodsDetailSelf;
    public basketskuItemSelf _basketskuItemSelf;

    public UILabel sizeLabel;
    public sizeItemData _sizeItemData;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 重置显示位置
    /// </summary>
    /// <param name="_index"></param>
    public void toInit(int _index, sizeItemData _tempsizeItemData, goodsDetailSelf tempgoodsDetailSelf)
    {
        index = _index;
        _sizeItemData = _tempsizeItemData;

        _goodsDetailSelf = tempgoodsDetailSelf;
        this.sizeLabel.text = _sizeItemData.size;
        if (tempgoodsDetailSelf._goodsItemData.getSizeIndex() == index)
        {
            this.UpdateSelect(index);
        }
    }

    /// <summary>
    /// 重置显示位置
    /// </summary>
    /// <param name="_index"></param>
    public void toInit_basketsku(int _index, sizeItemData _tempsizeItemData, basketskuItemSelf tempbasketskuItemSelf)
    {
        index = _index;
        _sizeItemData = _tempsizeItemData;

        _basketskuItemSelf = tempbasketskuItemSelf;

        this.sizeLabel.text = _sizeItemData.size;
        if (tempbasketskuItemSelf._goodsItemData.getSizeIndex() == index)
        {
            this.UpdateSelect(index);
        }
    }

    public void UpdateSelect(int _index)
    {
        // Every child of the parent must have sizeItemSelf and UISprite components and a UILabel
        // child, or these lookups return null.
        foreach (Transform tran in this.transform.parent)
        {
            sizeItemSelf oneitemSelf = tran.GetComponent<sizeItemSelf>();
            if (oneitemSelf.index != _index)
            {
                // Unselected siblings get the "colorBG" sprite and a red label; the selected one
                // gets "sizeokBG" and a white label. Colors are given on a 0–255 scale and
                // converted by getColor255To1.
                tran.GetComponent<UISprite>().spriteName = "colorBG";
                tran.GetComponentInChildren<UILabel>().color = myTools.getColor255To1(new Color(255, 0, 0, 255));
            }
            else
            {
                tran.GetComponent<UISprite>().spriteName = "sizeokBG";
                tran.GetComponentInChildren<UILabel>().color = myTools.getColor255To1(new Color(255, 255, 255, 255));
                // The goods detail owner takes priority and also refreshes its price; a basket
                // entry only stores the index.
                if (this._goodsDetailSelf != null)
                {
                    this._goodsDetailSelf._goodsItemData.sizeIndex = _index;
                    this._goodsDetailSelf.updatePrice();
                }
                else if (this._basketskuItemSelf != null)
                {
                    this._basketskuItemSelf._goodsItemData.sizeIndex = _index;
                }
            }
        }
    }

    public void Btn_OnClick()
    {
        this.UpdateSelect(index);
    }
}
