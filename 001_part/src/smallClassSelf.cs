/*
 * Shows one small category tab for GoodsTypeMgr. toInit binds the category and its label. A click
 * asks the manager to reset the selection highlight and search that category, and setBeSelect
 * switches the tab between its selected and normal look.
 */
using UnityEngine;

public class smallClassSelf : MonoBehaviour
{
    public GoodsTypeMgr _goodsTypeMgr;
    public int index;
    public UILabel viewLabel;
    private UIButton selfBtn;
    public smallClass _smallClass;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void toInit(smallClass tempsmallClass, int i, GoodsTypeMgr tempgoodsTypeMgr)
    {
        _smallClass = tempsmallClass;
        index = i;
        _goodsTypeMgr = tempgoodsTypeMgr;
        this.viewLabel.text = _smallClass.cateName;
        selfBtn = this.GetComponent<UIButton>();
    }

    public void OnClick()
    {
        Debug.Log("smallClassSelf>>>Btn_OnClick");
        this._goodsTypeMgr.resetSelectSprite_small(_smallClass);
        this._goodsTypeMgr.toSearch(_smallClass);
    }
    public void setBeSelect(bool isSelect)
    {
        myTools.setBtnSprite(this.gameObject, isSelect ? "tagbg2" : "roundcorner");

        // A selected tab gets a white label, an unselected one gray 108 on the 0–255 scale.
        viewLabel.color = isSelect ? new Color(1f, 1f, 1f, 1f) : myTools.getColor255To1(new Color(108, 108, 108, 255));
    }
}
