/*
 * Lays out one product detail card: a row of mark tags, a grid of color buttons built from the
 * linked cloth item's atlas sprites, a grid of size buttons, and the name, ID and price labels.
 * Vertical positions come from shared base heights (ColorInitH, SizeInitH, PriceInitH). To these
 * are added the heights taken by the button grids (ColorBtn_H, SizeBtn_H) and by extra wrapped
 * name lines (LabelnameLines). generateMarks resets the bases through adjustHbyMarks, and
 * createSizeBtn then places the price. creatClolorButton, which DetailPanelManager calls after the
 * other two, re-places the color, size and price rows once both grid heights are known. Picking a
 * size writes back to the linked cloth item's cloth_attribute and to Global.G_SizeSelect.
 */
using UnityEngine;

public class DetailItemSelfManager : MonoBehaviour
{
    public GameObject goodsname;
    public GameObject markPrefab;
    public Transform markRoot;
    public UILabel buybtnLabel;
    /// <summary>
    /// Copied onto every color button that creatClolorButton creates; as a bool it is copied by
    /// value, so changing it later does not reach buttons already built.
    /// </summary>
    public bool IsMatchSKU;
    public GameObject ClothItem;
    public GameObject SizePrefab;
    public Transform SizeRoot;              //尺码按钮的根节点
    public GameObject ColorPrefab;
    public Transform ColorRoot;             //颜色按钮根节点
    public bool IsSelectSizeBtn = false;       //判断user是否选择了某个SizeBtnIndex
    public GameObject DuiHaoObj;            //Update 判断该商品是否已经在购物篮
    public GameObject HaveDT;              //是否有DT
    public GameObject BtnRoot;              //加入购物篮 Root
    public UISprite SpriteBG;               //DetailItem背景图片
    public GameObject LabelStatus;          //已售磬
    public GameObject LabelPrice;           //商品价格
    public GameObject LabelName;            //商品名字
    public GameObject LabelID;              //商品ID
    public GameObject Labelloading;         //加载中。。。

    public GameObject EndPrefab;//绝版

    public GameObject DetailCollect;

    public int ColorInitH = -385;          //这四个数值后面根据 containMarks布局
    public int SizeInitH = -475;
    /// <summary>
    /// Extra height, in steps of 70, taken by size button lines beyond the first; set by
    /// createSizeBtn and zeroed by resetHVale.
    /// </summary>
    public int SizeBtn_H = 0;           //Sizebtn占用的像素
    /// <summary>
    /// Extra height, in steps of 70, taken by color button lines beyond the first; set by
    /// creatClolorButton and zeroed by resetHVale.
    /// </summary>
    public int ColorBtn_H = 0;
    public int PriceInitH = -565;
    /// <summary>
    /// Written by DetailPanelManager from the wrapped name; each line beyond the first pushes the
    /// color, size and price rows down by 34.
    /// </summary>
    public int LabelnameLines = 1;     //SKU描述的行数
    private int LabelSpacingY = 10;      //SKU描述每行高度24+10=34
    void Start()
    {

    }
    // SKU描述长的时候需要动态调节下方三个Item的位置
    // type  1.有二行SKU描述2.有SizeBtn
    public void resetHVale(int ColorH,int sizeH,bool isresetScroll=false)
    {
        SizeBtn_H = 0;
        ColorBtn_H = 0;// reset
        ColorInitH = ColorH;
        SizeInitH = sizeH;
        Labelloading.SetActive(true);
        if (isresetScroll)
        {
            this.transform.Find("scroll_shelf").localPosition = new Vector3(0, -60, 0);
            this.transform.Find("scroll_shelf").GetComponent<UIPanel>().clipOffset = new Vector2(0, 10);
        }

    }
    private void clearMarks()
    {
        myTools.DestroyChildFromParent(markRoot);
    }
    // generate marks with string array
    public void generateMarks(string[] marks)
    {
        if (markRoot == null)
        {
            return;
        }
        clearMarks();
        // With no marks the tag row is hidden, and adjustHbyMarks(90) lifts the name, ID, color,
        // size and price up by 90; for example, ColorInitH becomes -295.
        if (marks.Length <= 0)
        {
            markRoot.gameObject.SetActive(false);
            adjustHbyMarks(90);
            return;
        }
        // A card laid out before with no marks gets its tag row and base heights back.
        if (!markRoot.gameObject.activeSelf)
        {
            markRoot.gameObject.SetActive(true);
            adjustHbyMarks(0);
        }
        for (int i = 0; i < marks.Length; i++)
        {
            // Marks fill four slots per line: row is the slot within a line and col is the line.
            // For i = 5, row 1 and col 1 give the position (270, -60).
            int row = i % 4;
            int col = i / 4;// 4 = x per line
            GameObject mark = Object.Instantiate(markPrefab) as GameObject;
            mark.transform.parent = markRoot;
            mark.transform.localScale = new Vector3(1f, 1f, 1f);
            mark.transform.localPosition = new Vector3(150 + row * 120, -col * 60, 0);
            mark.transform.Find("Label").GetComponent<UILabel>().text = marks[i];
            // Text of one or two characters gets spacingX 4; anything longer gets 0.
            if (marks[i].ToCharArray().Length > 2)
            {
                mark.transform.Find("Label").GetComponent<UILabel>().spacingX = 0;
            }
            else
            {
                mark.transform.Find("Label").GetComponent<UILabel>().spacingX = 4;
            }
        }
        // Counts lines beyond the first. For example, 5 marks gives (5-1)/4 = 1, so everything
        // below moves down 60. With one to four marks, adjustHbyMarks is not called here and the
        // current base heights stay.
        int offset_index = (marks.Length - 1) / 4;
        if (offset_index > 0)
        {
            adjustHbyMarks(-offset_index * 60);
        }
        else
        {
        }
    }
    /// <summary>
    /// Shifts the name row and the three base heights by aH. The bases are first put back to their
    /// defaults, so aH is an absolute offset and repeated calls do not add up; for aH = -60 the
    /// bases become -445, -535 and -625. Grid heights and name-line offsets are not applied here;
    /// createSizeBtn and creatClolorButton add them later.
    /// </summary>
    private void adjustHbyMarks(int aH)
    {
        Debug.LogError("adjustHbyMarks>>>>>>>");
        goodsname.transform.localPosition = new Vector3(-300, -295 + aH, 0);
        LabelName.transform.localPosition = new Vector3(-215, -284 + aH, 0);
        LabelID.transform.localPosition = new Vector3(248, -296 + aH, 0);

        ColorInitH = -385;//这四个数值后面根据 containMarks布局
        SizeInitH = -475;
		PriceInitH = -565;

        ColorInitH = ColorInitH + aH;       //这四个数值后面根据 containMarks布局
        SizeInitH = SizeInitH + aH;
        PriceInitH = PriceInitH + aH;
        ColorRoot.transform.localPosition = new Vector3(-300, ColorInitH, 0);
        SizeRoot.transform.localPosition = new Vector3(-300, SizeInitH, 0);
        LabelPrice.transform.localPosition = new Vector3(-300, PriceInitH, 0);
    }
    // generate sizebtns with string array
    public void createSizeBtn(string[] sizeBtnData,GameObject clothItem)
    {
        // If any size label is longer than four characters, every button is drawn wide and only
        // four fit per line; otherwise six fit per line.
        bool IsMutipleLine = false;
        for(int i=0;i<sizeBtnData.Length;i++){
            if (sizeBtnData[i].Length>4)
            {
                IsMutipleLine = true;
                break;
            }
        }
        int xnum_PreLine = 6;
        if (IsMutipleLine)
        {
            xnum_PreLine = 4;
        }
        // Integer division counts the lines after the first: 7 sizes at six per line give (7-1)/6
        // = 1, so 70. With no sizes, (0-1)/6 is 0 because C# division truncates toward zero. The
        // price then drops by this, plus the current ColorBtn_H, plus 34 per extra name line; for
        // a two-line name before any color buttons exist, that is -565 - 70 - 0 - 34 = -669.
        SizeBtn_H = (sizeBtnData.Length - 1) / xnum_PreLine * 70;       //计算占用的像素
        LabelPrice.transform.localPosition = new Vector3(-220, PriceInitH - (SizeBtn_H + ColorBtn_H)-(LabelnameLines-1)*(24+LabelSpacingY), 0);    //设置价格的位置
        for (int i = 0; i < sizeBtnData.Length; i++)
        {

            int row = i % xnum_PreLine;
            int col = i / xnum_PreLine;
            GameObject sizeBtn = Object.Instantiate(SizePrefab) as GameObject;
            SizeBtnManager child = sizeBtn.transform.GetComponent<SizeBtnManager>();
            child.index_num = i;
            child.Labelself.text = sizeBtnData[i];
            child.clothItemButton   = clothItem;
            child.SizeBtn_Manager   = this;
            child.DetailItem        = this.gameObject;
            // setSelectSize filters on this SizeBtn_ name prefix.
            sizeBtn.transform.name = "SizeBtn_" + sizeBtnData[i];
            sizeBtn.transform.parent = SizeRoot;
            sizeBtn.transform.localScale = new Vector3(1f, 1f, 1f);
            // Wide mode uses 120-pixel buttons on a 130 pitch, with font 16 for labels over seven
            // characters and 18 otherwise.
            if (IsMutipleLine)
            {
                sizeBtn.GetComponent<UISprite>().width = 120; 
                if (sizeBtnData[i].Length>7)
                {
                    child.GetComponentInChildren<UILabel>().fontSize = 16;
                }
                else
                {
                    child.GetComponentInChildren<UILabel>().fontSize = 18;
                }
                sizeBtn.transform.localPosition = new Vector3(138 + row * 130, -col * 70, 0);
                
            }else{
                sizeBtn.transform.localPosition = new Vector3(112 + row * 85, -col * 70, 0);
            }

        }
        // Highlights the size already chosen on the linked cloth item. This reads the ClothItem
        // field, so that field must be assigned before this call; the clothItem argument only goes
        // to the buttons.
        int index = ClothItem.GetComponent<cloth_attribute>().selfSizeId;
        setSelectSize(index);
    }
    //更新加号状态
    public void updateDetailItemToggleBtn()
    {
        // Reads the size id on this card's own cloth_attribute, not the linked item's. Zero or
        // more shows the add sprite and a negative id shows the forbidden sprite, both on the
        // button that parents DuiHaoObj.
        if (this.GetComponent<cloth_attribute>().selfSizeId >= 0)
        {
            DuiHaoObj.transform.parent.GetComponent<UIButton>().normalSprite = "detailadd";
        }
        else
        {
            DuiHaoObj.transform.parent.GetComponent<UIButton>().normalSprite = "detailforbid";
        }
    }
    // set 1 sizebtn to selected status and other to unselected status
    private void setSelectSize(int selectIndex,bool _islimit=false)//_islimit type 2 （买衣有优惠）和type 3（同仓异地）
    {
        // Selects the button whose index_num equals selectIndex and deselects every other SizeBtn_
        // child. The match also sets Global.G_SizeSelect and the linked item's buySizeId, and sets
        // selfSizeId unless _islimit is true. An index that matches no button, such as -1, leaves
        // all buttons unselected and the stored ids unchanged.
        foreach (Transform child in this.SizeRoot)
        {
            if (child.name.Contains("SizeBtn_"))
            {
                if (child.gameObject.GetComponent<SizeBtnManager>().index_num == selectIndex)
                {
                    Global.G_SizeSelect = child.gameObject.GetComponent<SizeBtnManager>().Labelself.text;
                    child.gameObject.GetComponent<SizeBtnManager>().BeSelected = true;
                    child.gameObject.GetComponent<SizeBtnManager>().updateShow();

                    if (!_islimit)
                    {
                        ClothItem.GetComponent<cloth_attribute>().selfSizeId = selectIndex;
                    }
                    ClothItem.GetComponent<cloth_attribute>().buySizeId = selectIndex;
                }
                else
                {
                    child.gameObject.GetComponent<SizeBtnManager>().BeSelected = false;
                    child.gameObject.GetComponent<SizeBtnManager>().updateShow();
                }
            }
        }
    }
    public void ClearColorAndSize()
    {
        // Removes all color and size buttons and clears the background sprite and atlas. The
        // sprite used is this object's UISprite component, found by GetComponent, not the SpriteBG
        // field.
        myTools.DestroyChildFromParent(ColorRoot);
        myTools.DestroyChildFromParent(SizeRoot);
        UISprite SpriteBG = this.GetComponent<UISprite>();
        SpriteBG.spriteName = string.Empty;
        SpriteBG.atlas = null;
    }
    public void creatClolorButton()
    {

        // Builds one color button per sprite in the linked item's atlas, six per line. For
        // example, 8 sprites give (8-1)/6*70 = 70, so the size row drops 70 below SizeInitH minus
        // the name-line offset.
        UIAtlas ClothAtlas = ClothItem.GetComponent<cloth_attribute>().clothAtlas;
        BetterList<string> Sprites = ClothAtlas.GetListOfSprites();
        ColorBtn_H = (Sprites.size - 1) / 6 * 70;
        SizeRoot.localPosition = new Vector3(-300, SizeInitH - (ColorBtn_H) -(LabelnameLines-1)*(24+LabelSpacingY), 0);
        // Color and price are re-placed only when some grid takes more than one line; the size row
        // was already set just above.
        if ((SizeBtn_H + ColorBtn_H) > 0)
        {
            ColorRoot.localPosition = new Vector3(-300, ColorInitH - (LabelnameLines - 1) * (24 + LabelSpacingY), 0);
            SizeRoot.localPosition = new Vector3(-300, SizeInitH - (ColorBtn_H) - (LabelnameLines - 1) * (24 + LabelSpacingY), 0);    //重新设置SizeRoot的位置
            LabelPrice.transform.localPosition = new Vector3(-220, PriceInitH - (SizeBtn_H + ColorBtn_H) - (LabelnameLines - 1) * (24 + LabelSpacingY), 0);    //设置价格的位置
        }   //还是需要重新设置一下位置

        // childClone starts as an empty object, and test keeps a reference to it so it can be
        // destroyed at the end after the loop has reassigned childClone.
        GameObject childClone = new GameObject();
        GameObject test = childClone;
        
        for (int i = 0; i < Sprites.size; i++)
        {

            int row = i % 6;
            int col = i / 6;// 6 = x per line

            childClone = Object.Instantiate(ColorPrefab) as GameObject;
            UISprite childcloneSprite = childClone.GetComponent<UISprite>();
            UIButton childcloneButton = childClone.GetComponent<UIButton>();
            childcloneSprite.atlas = ClothAtlas;
            childcloneSprite.spriteName = Sprites[i];
            childcloneButton.normalSprite = Sprites[i];

            childClone.transform.parent = ColorRoot;
            childClone.transform.localScale = new Vector3(1f, 1f, 1f);
            childClone.transform.localPosition = new Vector3(112 + row * 85, 0 - col * 70, 0);

            childClone.transform.GetComponent<DetailColorBtnManager>().index = i;
            childClone.transform.GetComponent<DetailColorBtnManager>().colorValue       = ClothItem.GetComponent<cloth_attribute>().getColorValue(i);
            childClone.transform.GetComponent<DetailColorBtnManager>().clothButton      = this.ClothItem;
            childClone.transform.GetComponent<DetailColorBtnManager>().DetailItem       = this.gameObject;
            childClone.transform.GetComponent<DetailColorBtnManager>().IsMatchSKU = IsMatchSKU;
            // The button whose index equals the list item's ColorSelectIndex is marked selected,
            // gets the colorokBG outline, and has its color value published to
            // Global.G_ColorSelect.
            if (ClothItem.GetComponent<ClothItemManager>().curAssetClothItem != null && i == ClothItem.GetComponent<ClothItemManager>().curAssetClothItem.GetComponent<ClothItemClick>().ColorSelectIndex)
            {
                Global.G_ColorSelect = ClothItem.GetComponent<cloth_attribute>().getColorValue(i);
                childClone.transform.GetComponent<DetailColorBtnManager>().IsBeSelect = true;
                childClone.transform.Find("Outline").GetComponent<UISprite>().spriteName = "colorokBG";

            }
        }

        // After the loop, childClone is the last button created. UpdateSelect is called on it with
        // the item's stored color value when the list item reports IsSelectColorBtn, or
        // unconditionally when there is no list item.
        if (ClothItem.GetComponent<ClothItemManager>().curAssetClothItem != null)
        {
            if (ClothItem.GetComponent<ClothItemManager>().curAssetClothItem.GetComponent<ClothItemClick>().IsSelectColorBtn)
            {
                string IDColorValue = ClothItem.transform.GetComponent<cloth_attribute>().selfColorValue;//获取选中的颜色值
                if (childClone!=null)
                {
                    //刷新颜色按钮
                    childClone.transform.GetComponent<DetailColorBtnManager>().UpdateSelect(IDColorValue);
                }
            }
        }
        else
        {
            childClone.transform.GetComponent<DetailColorBtnManager>().UpdateSelect(ClothItem.GetComponent<cloth_attribute>().selfColorValue);
        }
        Object.Destroy(test);
    }
    public void UpdateUISprite(string colorvalue)
    {
        // Turns a color value into an index with getColorID and shows that atlas sprite as this
        // card's image and button sprite; does nothing while the atlas is null.
        UIAtlas ClothAtlas = ClothItem.transform.GetComponent<cloth_attribute>().clothAtlas;
        if (ClothAtlas != null)
        {
            int colorID = ClothItem.transform.GetComponent<cloth_attribute>().getColorID(colorvalue);
            //根据颜色选择新的图片
            UIButton thisButton = this.GetComponent<UIButton>();
            UISprite thissprite = this.GetComponent<UISprite>();
            thissprite.atlas                = ClothAtlas;
            BetterList<string> MyColorSprites = ClothAtlas.GetListOfSprites();
            thissprite.spriteName = MyColorSprites[colorID];
            thisButton.normalSprite = MyColorSprites[colorID];
        }
    }
    public void setOnSaleFalse()
    {
        // Shows the status label, hides both price labels and, only when a buy button label is
        // assigned, changes its text.
        LabelStatus.SetActive(true);
        LabelPrice.GetComponent<UILabel>().enabled = false;
        LabelPrice.transform.Find("LabelPrice2").gameObject.SetActive(false);
        if(buybtnLabel!=null)
        buybtnLabel.text = "商品已售磬";
    }
    public void DetailBack_OnClick()
    {
        FindObjMgr.getMain().DetailBack_OnClick();
    }
    public void TweenScaleFinish() {
        // Shows the cloth-detail help panel only when Global.JudgeNeedHelp("clothdetail") returns
        // true.
        if (Global.JudgeNeedHelp("clothdetail")) {
            FindObjMgr.getConstant().HelpPanel.GetComponent<HelpPanelManager>().ShowClothDetailHelp();
        }
    }
}
