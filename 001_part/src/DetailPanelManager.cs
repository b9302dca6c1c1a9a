/*
 * Opens and closes the detail card for the cloth item in ClothItem. createDetailItem instantiates
 * the card and plays its scale-in tween. It then copies the item's attributes into the card's
 * cloth_attribute and drives DetailItemSelfManager to lay out the marks, name, price and size
 * buttons. Color buttons and the card image need the atlas, so createDetailItem only raises
 * IsNeedShow; Update checks every frame and builds them once the atlas is present.
 * DestroyDetailItem removes the card, and calls RefreshColletShow first when the card's collect
 * icon uses the favorite_fittingpage sprite.
 */
using UnityEngine;

public class DetailPanelManager : MonoBehaviour
{
    public GameObject ClothItem;                //传入按钮引用

    public GameObject DetailItemPrefab;	        // prfab of cloth item
    public GameObject ToBasketBtn;              //No Used
    public Transform ViewRootParent_Old;
    public Transform ToBasketParent_Old;        //No Used
    public GameObject DetailItem;

    /// <summary>
    /// Set by createDetailItem and cleared by UpdateAtlasShow, so the color buttons are built once
    /// per created card.
    /// </summary>
    private bool IsNeedShow= false;
    public string[] temp_materialdata;

    void Start()
    {
    }
    void Update()
    {
        // Runs every frame and reads ClothItem's atlas each time, so ClothItem must be assigned
        // whenever this component is active.
        UpdateAtlasShow();
    }

    public void DestroyDetailItem()
    {
        try {

       
        // Failures are only logged; if one happens before the reference is cleared, DetailItem
        // stays set.
        if (DetailItem != null)
        {
            if (DetailItem.GetComponent<DetailItemSelfManager>().DetailCollect.GetComponent<UISprite>().spriteName=="favorite_fittingpage")
            {
                FindObjMgr.getMain().RefreshColletShow();
            }
            Object.Destroy(DetailItem.gameObject);
            DetailItem = null;
        }
        }catch(System.Exception e)
        {
            Debug.LogWarning("DestroyDetailItem>>>e:"+e.Message);
        }
    }
    private void UpdateAtlasShow()//根据不同的类型来处理
    {
        UIAtlas ClothAtlas = ClothItem.GetComponent<cloth_attribute>().clothAtlas;
        if (IsNeedShow && ClothAtlas != null && DetailItem != null)
        {
            // Clearing the flag first means a later frame never builds the color buttons twice for
            // the same card.
            IsNeedShow = false;
            //创建颜色按钮
            DetailItem.transform.GetComponent<DetailItemSelfManager>().creatClolorButton();
            DetailItem.transform.GetComponent<DetailItemSelfManager>().Labelloading.SetActive(false);

            UIButton thisButton = DetailItem.GetComponent<UIButton>();
            UISprite thissprite = DetailItem.GetComponent<UISprite>();
            thissprite.atlas = ClothAtlas;
            BetterList<string> MyColorSprites = ClothAtlas.GetListOfSprites();
            // The card image is the atlas sprite at the item's own color index, taken from the
            // same sprite list that creatClolorButton uses for its buttons.
            int colorIndex = ClothItem.GetComponent<cloth_attribute>().getSelfColorID();
            thissprite.spriteName = MyColorSprites[colorIndex];
            thisButton.normalSprite = MyColorSprites[colorIndex];
        }
    }
    
    // create new detail item
    public void createDetailItem()
    {
        DetailItem                              = Object.Instantiate(DetailItemPrefab) as GameObject;
        // The tween's target scale matches the final scale set below: 1.5 on a pad, 1 otherwise.
        if (FindObjMgr.getConstantMgr().IsPad) {
            DetailItem.GetComponent<TweenScale>().to = new Vector3(1.5f, 1.5f, 1.5f);
        } else {
            DetailItem.GetComponent<TweenScale>().to = new Vector3(1f, 1f, 1f);
        }
        DetailItem.GetComponent<TweenScale>().PlayForward();    //播放进入动画
        // Assigning transform.parent keeps the world transform, so localScale and localPosition
        // are set afterwards. On non-pad screens the y is 350 in ClothState, otherwise 240 with
        // IsIPX and 200 without.
        DetailItem.transform.parent             = FindObjMgr.getConstant().DetailPanel.transform;
        if (FindObjMgr.getConstantMgr().IsPad) {
            DetailItem.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            DetailItem.transform.localPosition      = new Vector3(0, 485, 0);
        } else {
            DetailItem.transform.localScale         = new Vector3(1f, 1f, 1f);
            if (FindObjMgr.getMain().curMainState == main.ClothState) {
                DetailItem.transform.localPosition = new Vector3(0, 350, 0);
            } else if (FindObjMgr.getConstantMgr().IsIPX) {
                DetailItem.transform.localPosition = new Vector3(0, 240, 0);
            } else {
                DetailItem.transform.localPosition = new Vector3(0, 200, 0);
            }
        }
        cloth_attribute cloneCloth_attri        = this.DetailItem.GetComponent<cloth_attribute>();      //更新DetailItem属性
        cloth_attribute ClickItem_attri    = this.ClothItem.GetComponent<cloth_attribute>();
        DetailItemSelfManager DetailItemSelfScript = DetailItem.transform.GetComponent<DetailItemSelfManager>();
        // Attributes are copied by assignment, so array fields such as clothsize and marks end up
        // shared with the list item.
        cloneCloth_attri.IsHaveAltas                = true;//更新DetailItem属性
        cloneCloth_attri.colorNum                   = ClickItem_attri.colorNum;
        cloneCloth_attri.clothType                  = ClickItem_attri.clothType;
        cloneCloth_attri.clothlabel                 = ClickItem_attri.clothlabel;
        cloneCloth_attri.pricelabel                 = ClickItem_attri.pricelabel;

        cloneCloth_attri.clothURL                   = ClickItem_attri.clothURL;
        cloneCloth_attri.serverID                   = ClickItem_attri.serverID;
        cloneCloth_attri.body_limited               = ClickItem_attri.body_limited;
        cloneCloth_attri.clothsize                  = ClickItem_attri.clothsize;
        cloneCloth_attri.sizeDetail                 = ClickItem_attri.sizeDetail;
        cloneCloth_attri.materialData               = ClickItem_attri.materialData;
        cloneCloth_attri.Sex                        = ClickItem_attri.Sex;
        cloneCloth_attri.clothName                  = ClickItem_attri.clothName;
        cloneCloth_attri.realclothName              = ClickItem_attri.realclothName;
        DetailItem.transform.name                   = ClickItem_attri.clothName+"_detail";
        cloneCloth_attri.clothAtlas                 = ClickItem_attri.clothAtlas;
        cloneCloth_attri.AtlasIndex                 = ClickItem_attri.AtlasIndex;

        // When the XML data has loaded and the global atlas table has an atlas at this item's
        // AtlasIndex, that atlas replaces the one copied from the list item.
        if (Global.IsLoadXMLDataOK && Global.ClothAltasAll[cloneCloth_attri.AtlasIndex].clothAtlas != null)
        {
            cloneCloth_attri.clothAtlas = Global.ClothAltasAll[cloneCloth_attri.AtlasIndex].clothAtlas;
        }

        //创建上方的数字标签
        cloneCloth_attri.marks = ClickItem_attri.marks;
        // The selfSizeId copied here is what updateDetailItemToggleBtn reads at the end to choose
        // between the add and forbidden sprites.
        cloneCloth_attri.selfSizeId = ClickItem_attri.selfSizeId;
        cloneCloth_attri.buySizeId = ClickItem_attri.buySizeId;
        cloneCloth_attri.setColorValue(ClickItem_attri.selfColorValue);
        UIButton thisButton = DetailItem.GetComponent <UIButton>();
        UISprite thissprite = DetailItem.GetComponent <UISprite>();
        // generateMarks runs before the name is wrapped because it resets the base heights that
        // the line-count shift below subtracts from.
        DetailItemSelfScript.generateMarks(ClickItem_attri.marks);
        if (!ClickItem_attri.isonsale)
        {
            DetailItemSelfScript.setOnSaleFalse();
        }

        //------------显示SKU--------------
        string selfID = myTools.getIDFromclothlabel(cloneCloth_attri.clothlabel);
        string selfLabelDesc = myTools.getLabelDesc(cloneCloth_attri.clothlabel, selfID);
        string changhang = selfLabelDesc.Substring(selfLabelDesc.Length - 1, 1);  //获取常衡标志
        // Spaces are removed before wrapping, so the wrap and the line count work on the text
        // exactly as it is shown.
        selfLabelDesc = selfLabelDesc.Replace(" ", string.Empty);           //去掉字符中的所有空格

        //根据平板还是pad调节字体的大小
        if (FindObjMgr.getConstantMgr().IsPad)
        {
            DetailItemSelfScript.LabelName.GetComponent<UILabel>().text = selfLabelDesc;
            DetailItemSelfScript.LabelPrice.GetComponent<UILabel>().text = ClickItem_attri.pricelabel;
            DetailItemSelfScript.LabelID.GetComponent<UILabel>().text = selfID;

            string strNotUsed;
            //计算SKU的行数判断是否有多行换行
            DetailItemSelfScript.LabelName.GetComponent<UILabel>().Wrap(selfLabelDesc, out strNotUsed);
            string[] lines0 = strNotUsed.Split('\n');
            // When the wrap leaves exactly two lines and the second holds a closing bracket
            // without its opening one, the text is rejoined and broken just before the single '('
            // instead. For example, "CoatWool(Grey" / "Long)" becomes "CoatWool" / "(GreyLong)".
            // With more than one '(', the label keeps its text.
            if (lines0.Length == 2 && lines0[1].Contains(")") && !lines0[1].Contains("("))
            {
                strNotUsed = strNotUsed.Replace("\n", string.Empty);         //去掉换 行
                string[] sss = strNotUsed.Split('(');                        //去掉）右半部分
                if (sss.Length == 2)
                {
                    DetailItemSelfScript.LabelName.GetComponent<UILabel>().text = sss[0] + "\n(" + sss[1];      //添加>>偏移SKU一个字符行数
                }
            }
            // The count comes from the first wrap, even if the text was rebroken above. Each line
            // beyond one moves the color, size and price rows down 34; for a two-line name after
            // one line of marks, ColorRoot goes from -385 to -419.
            DetailItemSelfScript.LabelnameLines = lines0.Length;
            //检测SKU描述长度
            if (lines0.Length > 1)
            {
                DetailItemSelfScript.ColorRoot.localPosition = new Vector3(-300, DetailItemSelfScript.ColorInitH - (lines0.Length - 1) * 34, 0);
                DetailItemSelfScript.SizeRoot.localPosition = new Vector3(-300, DetailItemSelfScript.SizeInitH - (lines0.Length - 1) * 34, 0);
                DetailItemSelfScript.LabelPrice.transform.localPosition = new Vector3(-220, DetailItemSelfScript.PriceInitH - (lines0.Length - 1) * 34, 0);
            }
        }
        else
        {
            // Same steps as the pad branch, except the two-line check is split into two tests and
            // the lines are logged.
            DetailItemSelfScript.LabelName.GetComponent<UILabel>().text = selfLabelDesc;
            DetailItemSelfScript.LabelPrice.GetComponent<UILabel>().text = ClickItem_attri.pricelabel;
            DetailItemSelfScript.LabelID.GetComponent<UILabel>().text = selfID;

            string strNotUsed;
            //计算SKU的行数判断是否有多行换行
            DetailItemSelfScript.LabelName.GetComponent<UILabel>().Wrap(selfLabelDesc, out strNotUsed);
            string[] lines0 = strNotUsed.Split('\n');
            if (lines0.Length ==2)
            {
                Debug.LogError("lines0:" + lines0[0] + "  lines1:" + lines0[1]);
                if (lines0[1].Contains(")")&&!lines0[1].Contains("(")){
                    strNotUsed = strNotUsed.Replace("\n",string.Empty);         //去掉换 行
                    string[] sss = strNotUsed.Split('(');                        //去掉）右半部分
                    if (sss.Length == 2)
                    {
                        DetailItemSelfScript.LabelName.GetComponent<UILabel>().text = sss[0] + "\n(" + sss[1];      //添加>>偏移SKU一个字符行数
                    }
                }
            }
            DetailItemSelfScript.LabelnameLines = lines0.Length;
            //检测SKU描述长度
            if (lines0.Length > 1)
            {
                DetailItemSelfScript.ColorRoot.localPosition = new Vector3(-300, DetailItemSelfScript.ColorInitH - (lines0.Length - 1) * 34, 0);
                DetailItemSelfScript.SizeRoot.localPosition = new Vector3(-300, DetailItemSelfScript.SizeInitH - (lines0.Length - 1) * 34, 0);
                DetailItemSelfScript.LabelPrice.transform.localPosition = new Vector3(-220, DetailItemSelfScript.PriceInitH - (lines0.Length - 1) * 34, 0);
            }
        }

        // ClothItem must be set on the card before createSizeBtn, which reads its selfSizeId to
        // pre-select a size.
        DetailItemSelfScript.ClothItem = ClothItem;
        
        //创建 size button  
        DetailItemSelfScript.createSizeBtn(ClickItem_attri.clothsize,ClothItem);

        //根据是否加入购物篮地图不同的详情页加号
        DetailItemSelfScript.DuiHaoObj.SetActive(
            ClothItem.GetComponent<ClothItemManager>().curAssetClothItem.GetComponent<ClothItemClick>().DuiHaoObj.activeSelf);
        //根据详情页对号的开启同时开启其他的地方的对号
        if (ClothItem.GetComponent<ClothItemManager>().curAssetClothItem.GetComponent<ClothItemClick>().DuiHaoObj.activeSelf)
        {
            // When the list item is in the basket, the first basket entry of the current sex with
            // the same clothName gets this card's check mark as its DetailDuiHao.
            for (int i = 0; i < Global.G_ClothBasketListArr[GlobalData.SEX].Count; i++)
            {
                if (Global.G_ClothBasketListArr[GlobalData.SEX][i].selfBasketView.GetComponent<cloth_attribute>().clothName == ClothItem.transform.GetComponent<cloth_attribute>().clothName)
                {
                    Global.G_ClothBasketListArr[GlobalData.SEX][i].selfBasketView.transform.Find("basketview_Button").GetComponent<ClothItemClick>().DetailDuiHao = DetailItem.transform.GetComponent<DetailItemSelfManager>().DuiHaoObj;
                    break;
                }
            }
        }
        // Shows HaveDT according to the DT atlas table at the same AtlasIndex.
        DetailItemSelfScript.HaveDT.SetActive(Global.DTAltasAll[ClickItem_attri.AtlasIndex].HaveDT);
        DetailItemSelfScript.updateDetailItemToggleBtn();
        // Hands off to UpdateAtlasShow, which finishes the card on the first frame the atlas is
        // available.
        IsNeedShow = true;
    }
    
}
