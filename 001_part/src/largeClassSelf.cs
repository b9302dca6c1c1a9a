/*
 * A top-level category tab. At init only the first tab (index 0) marks itself selected and asks
 * GoodsTypeMgr to build its subcategories. A click asks the manager to reset the selection by
 * cateName and rebuild the subcategories. setBeSelect shows the underline with a red label, or
 * hides it with a dark grey label.
 */
using UnityEngine;

public class largeClassSelf : MonoBehaviour
{
    public GoodsTypeMgr _GoodsTypeMgr;
    public int index;
    public UILabel viewLabel;

    public GameObject line;
    public largeClass curlargeClass;
    private void Start()
    {

    }
    private void Update()
    {
    }

    public void toInit(largeClass _largeClass, int i,GoodsTypeMgr tempGoodsTypeMgr)
    {
		this.curlargeClass = _largeClass;
        this.viewLabel.text = _largeClass.cateName;
		this.index = i;
		this._GoodsTypeMgr = tempGoodsTypeMgr;
        if (this.index == 0)
        {
            this.setBeSelect(true);
			this._GoodsTypeMgr.generateSmallClass(curlargeClass);
        }
        else
        {
            this.setBeSelect(false);
        }
    }

    public void Btn_OnClick()
    {
		// Guards clicks that arrive before toInit has set a category.
		if (curlargeClass == null)
		{
			return;
		}
		this._GoodsTypeMgr.resetSelectSprite_large(curlargeClass.cateName);
		this._GoodsTypeMgr.generateSmallClass(curlargeClass);
	}

    public void setBeSelect(bool isSelect)
    {
        if (isSelect)
        {
            this.line.SetActive(true);

            // Colours are given on a 0–255 scale and passed through getColor255To1.
            this.viewLabel.color = myTools.getColor255To1(new Color(255f, 0f, 0f, 255f));
        }
        else
        {
            this.line.SetActive(false);

            this.viewLabel.color = myTools.getColor255To1(new Color(40f, 49f, 65f, 255f));
        }
    }
}
