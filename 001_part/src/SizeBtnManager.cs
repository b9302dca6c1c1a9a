/*
 * Size button for one entry (index_num) of a cloth's sizes, shown beside sibling SizeBtn_ buttons.
 * On Start it parses that size's comma-separated body limits and paints the button red when the
 * stored body measurements fall outside them. Clicking selects this size among the siblings and
 * writes it to the cloth's cloth_attribute. For a size where JudgeLimidByIndex is false and whose
 * basket item is checked, it also refreshes the basket view. Sizes for which JudgeLimidByIndex is
 * true are selected without changing selfSizeId.
 */
using UnityEngine;
using System.Collections.Generic;

public class SizeBtnManager : MonoBehaviour {
    public int index_num = 0;

    public UILabel Labelself;
    public GameObject clothItemButton;
    public GameObject DetailItem;
    public DetailItemSelfManager SizeBtn_Manager;
    private bool bodyout;
    private cloth_attribute CA;
    private string[] bodylimited;
    private string[] tempSTR;
    public bool BeSelected;
    public GameObject limitSprite;
    private UIAtlas AT;
    List<float> LimitData = new List<float>();
	// Use this for initialization
	void Start () {
        initdata();
	}

    public void initdata()
    {
        CA = clothItemButton.GetComponent<cloth_attribute>();
        bodylimited = CA.body_limited;
        // body_limited[index_num] must hold at least 14 numbers, parsed with float.Parse, which
        // throws on any non-numeric entry.
        tempSTR = bodylimited[index_num].Split(',');
        for (int i = 0; i < tempSTR.Length;i++ ) 
        {
            LimitData.Add(float.Parse(tempSTR[i]));
        }
        JudgeLimit();
    }

    private bool getBodyLimit()
    {
        // Values come in min/max pairs for height, abdomen, breast, hip, leg, shoulder and legW,
        // and any one value outside its pair returns true. Example: limits starting 150,190 with
        // G_Height 145 give true, whatever the rest.
        if (GlobalData.G_Height < LimitData[0] || GlobalData.G_Height > LimitData[1] || 
            GlobalData.abdomen  < LimitData[2] || GlobalData.abdomen  > LimitData[3] ||
            GlobalData.breast  < LimitData[4] || GlobalData.breast  > LimitData[5] ||
            GlobalData.hip  < LimitData[6] || GlobalData.hip  > LimitData[7] ||
            GlobalData.leg  < LimitData[8] || GlobalData.leg  > LimitData[9] ||
            GlobalData.shoulder  < LimitData[10] || GlobalData.shoulder  > LimitData[11] ||
            GlobalData.legW  < LimitData[12] || GlobalData.legW  > LimitData[13] )
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    public void JudgeLimit()
    {
       if (getBodyLimit())
        {     
            // An out-of-range size gets the unselected sprite and a red label; an in-range one is
            // left as it is until updateNormalSprite runs.
            gameObject.GetComponent<UIButton>().normalSprite = "sizeBG";
            Labelself.color = new Vector4(1, 0, 0, 1);
            bodyout = true;
        }
        else
        {
            bodyout = false;

        }
    }



    public void updateShow()
    {
        updateNormalSprite();
    }

    /// <summary>
    /// 尺码OnClick()触发的方法，以改变sprite
    /// </summary>
    void updateNormalSprite()
    {
        // Unselected buttons turn red whether or not they are out of range, so JudgeLimit's red
        // marking is not kept apart after a later selection change.
        if (!BeSelected)
        {
            gameObject.GetComponent<UIButton>().normalSprite = "sizeBG";
            Labelself.color = new Vector4(1, 0, 0, 1);

        }
        else
        {
            gameObject.GetComponent<UIButton>().normalSprite = "sizeokBG";
            Labelself.color = new Vector4(1, 1, 1, 1);
        }
    }

    /// <summary>
    /// 根据一下序号选择尺码
    /// </summary>
    /// <param name="selectIndex"></param>
    public void setSelectSize(int selectIndex, bool _islimit = false)
    {
        // Only siblings named with SizeBtn_ take part; the matching one is selected and the rest
        // cleared. The global size label and the size ids come from this button, so callers pass
        // their own index_num.
        foreach (Transform t in transform.parent)
        {
            if (t.name.Contains("SizeBtn_"))
            {
                if (t.gameObject.GetComponent<SizeBtnManager>().index_num == selectIndex)
                {
                    Global.G_SizeSelect = Labelself.text;
                    t.gameObject.GetComponent<SizeBtnManager>().BeSelected = true;
                    t.gameObject.GetComponent<SizeBtnManager>().updateShow();
                    if (!_islimit)
                    {
                        this.clothItemButton.GetComponent<cloth_attribute>().selfSizeId = this.index_num;
                    }
                    this.clothItemButton.GetComponent<cloth_attribute>().buySizeId = this.index_num;
                }
                else
                {
                    t.gameObject.GetComponent<SizeBtnManager>().BeSelected = false;
                    t.gameObject.GetComponent<SizeBtnManager>().updateShow();
                }
            }
        }
    }
    #region 鼠标事件

    /// <summary>
    /// 鼠标单击的方法
    /// </summary>
    void OnClick()
    {
        // Both branches act only on an unselected button. The second passes _islimit, so buySizeId
        // changes but selfSizeId keeps its earlier value, and no toast close or basket refresh
        // happens.
        if (!clothItemButton.GetComponent<cloth_attribute>().JudgeLimidByIndex(index_num))
        {
            //点击事件，关闭弹出的提示相关
            if (!BeSelected)
            {
                FindObjMgr.getConstant().CloseToastPanel();
                setSelectSize(index_num);
                //判断是否已经是属于购物车里面的商品，是的话需要拖入购物车进行修改
                if (clothItemButton.GetComponent<ClothItemManager>().curAssetClothItem != null)
                {
                    if (clothItemButton.GetComponent<ClothItemManager>().curAssetClothItem.GetComponent<ClothItemClick>().DuiHaoObj.activeSelf)
                    {
                        //点击尺码的时候，若是已经拖入，更新购物车
                        CreateBasketItem.IsUpdateBasket = true;
                        FindObjMgr.getConstant().CreateBasketViewObj.GetComponent<ClothBasketShow>().UpdateBasketView();
                    }
                }
            }
        }
        else
        {
            if (!BeSelected)
            {
                setSelectSize(index_num, true);
            }
        }
    }
    #endregion
}
