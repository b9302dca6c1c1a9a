/*
 * Handles clicks on clothing buttons in a try-on interface. OnClick picks one of four handlers by
 * ItemType. Type 0 opens the shared detail panel for the item's cloth, starts its atlas and
 * detail-image loading, and reports a scan. Type 1 copies the item's cloth_attribute values into
 * static fields of Global and GlobalData, then runs the main try-on logic. Types 2 and 3 remove
 * the parent item from the basket list and refresh the basket view. Helper methods swap the button
 * sprite for a chosen color, show the chosen size, and store the selected color index.
 */
using UnityEngine;

public class ClothItemClick : MonoBehaviour {

    public string ButtonName = string.Empty;        //按钮名称

    public GameObject ColorPrefab;                  //颜色按钮对象

    /// <summary>
    /// Cloth object whose cloth_attribute UpdateUISprite and UpdateBasketSizeShow read; it must be
    /// assigned before either is called.
    /// </summary>
    public GameObject ClothItem;                    //该衣服对象

    public Vector2 ColorScrollOffset = new Vector2(0.0f, 0.0f);         //某UIScrollView偏移量
    public Vector3 ColorScrollPosition = new Vector3(0.0f, 0.0f,0.0f);  //UIScrollView位置

    public UIPanel SizeHPrefabPanel;                                    //获取某UIScrollView的值

    public UIPanel ColorHPrefabPanel;                                   //获颜色按钮值

    public GameObject BasketXBtn;                   //试衣篮中的X按钮
    public GameObject CollectBtn;                   //收藏按钮

    /// <summary>
    /// Static, so every instance shares one detail item; DestroyDetailItem destroys it and clears
    /// it.
    /// </summary>
    public static GameObject ItemDetail = null;     //详细面板预设

    //BtnType(0按钮为服装左边菜单单个衣服类别按钮,1按钮为以缩略图为UISprite的试衣篮按钮，2按钮为详细面板中的试衣篮按钮，3X按钮【包括试衣篮和小面板】）
    public int ItemType = 0;
    /// <summary>
    /// Must be the child of an object carrying a UIButton, because updateClothItemToggleBtn changes
    /// that parent's sprite.
    /// </summary>
    public GameObject DuiHaoObj;
    public bool IsSelectColorBtn = false;           //是否已经载入UISprite
    public int ColorSelectIndex = 0;                //选中颜色Index
    public static bool IsDetailShow = false;        //动态面板是否显示      
    public GameObject DetailDuiHao;                 //详细面板对号标志

    private Transform _transform;                   

    // Use this for initialization
    void Start()
    {
    
    }

    //按钮触发执行的方法
    void OnClick()
    {
        // Case 2 goes to BasketViewOnClick and case 3 to BasketXOnClick; any value outside 0 to 3
        // makes the click do nothing.
        switch (this.ItemType)
        {
            case 0:
                this.ClothItemOnClick();
                break;
            case 1:
                this.BasketItemOnClick();
                break;
            case 2:
                this.BasketViewOnClick();
                break;
            case 3:
                this.BasketXOnClick();
                break;
            default:
                break;
        }

    }

    //删除详细面板中的衣服
    public static void resetItemDetail()
    { 
        // Calls DetailPanelManager's method, not this class's DestroyDetailItem, so the static
        // ItemDetail here is left as it is.
        FindObjMgr.getConstant().DetailPanel.GetComponent<DetailPanelManager>().DestroyDetailItem();
    }

    public void DestroyDetailItem()
    {
        if (ItemDetail != null)
        {
            Destroy(ItemDetail.gameObject);        //打开详细面板时，如果过ItemDetail资源不为空那么先删除
            // Clearing the field after Destroy makes a second call do nothing.
            ItemDetail = null;
        }
    }

    public void updateClothItemToggleBtn(int sizeid)
    {
        // A negative size id means no size fits, so the button shows the forbid sprite; zero or
        // more shows addcloth.
        if (sizeid >= 0)
        {
            DuiHaoObj.transform.parent.GetComponent<UIButton>().normalSprite = "addcloth";
        }
        else
        {
            DuiHaoObj.transform.parent.GetComponent<UIButton>().normalSprite = "forbid";
        }
    }

    //衣服按钮点击hi触发的方法
    public void ClothItemOnClick()
    {
        //显示详细面板，并创建实例
        FindObjMgr.getConstant().DetailPanel.SetActive(true);

        // Only set true in this class; nothing here sets it back to false.
        IsDetailShow = true;

        // The panel's ClothItem must be set before createDetailItem so the new detail item is
        // built from this cloth.
        FindObjMgr.getConstant().DetailPanel.GetComponent<DetailPanelManager>().ClothItem = GetComponent<ClothItemAssetManager>().ClothItem;
        FindObjMgr.getConstant().DetailPanel.GetComponent<DetailPanelManager>().createDetailItem(); 

        // Finds the camera by its name on every click and passes the cloth's atlas index so that
        // atlas is downloaded again.
        GameObject.Find("Main Camera").GetComponent<Global>().reDownloadClothAltas(GetComponent<ClothItemAssetManager>().ClothItem.GetComponent<cloth_attribute>().AtlasIndex);

        //给底部的详细面板赋值
        FindObjMgr.getConstant().DetailBtn.GetComponent<DetailViewShow>().curClothItem = GetComponent<ClothItemAssetManager>().ClothItem;
        //下载里面的所有图片
        FindObjMgr.getConstant().DetailBtn.GetComponent<DetailViewShow>().LoadDTAts();

        cloth_attribute attr = GetComponent<ClothItemAssetManager>().ClothItem.GetComponent<cloth_attribute>();

        if (attr != null)
        {
            // Builds the scan request from the cloth name with an empty second argument, then
            // sends it.
            string scanJson = PhpElravexApi.getInstance().getJson_ClothScan(attr.clothName, string.Empty);
            PhpElravexApi.getInstance().ClothScan(scanJson);
        }

    }

    //试衣篮中的衣服按钮被点击后触发的方法
    public void BasketItemOnClick()
    {
        //当衣服专栏没有数据的时候不能试衣服
        if (this.GetComponent<cloth_attribute>().getInitLimitSizeId() < 0)
        {
            // Returns before any global is written, so an item without size data changes nothing.
            return;
        }

        // A null atlas means the cloth images are still downloading; the user gets a toast and the
        // try-on is skipped.
        if (Global.ClothAltasAll[this.GetComponent<cloth_attribute>().AtlasIndex].clothAtlas == null)
        {
            //如果衣服图片还在下载，那么不允许把衣服加入试衣篮（详细面板）
           FindObjMgr.getConstant().ShowToastPanel("资源加载中，请稍等！", new Vector3(-0f, -300f,0f));
            return;
        }

        cloth_attribute attr = this.GetComponent<cloth_attribute>();    /// 得到实例化衣服预设的衣服对象
        GlobalData.clothName = attr.clothName;                          /// 得到衣服名称
        Global.URL = attr.clothURL;                                     /// 试衣篮的衣服链接赋值给全局变量URl
        GlobalData.sizeID = attr.selfSizeId;                            /// 试衣篮的衣服Sizeid赋值给全局变量SizeID

        Global.curTypeFlag = attr.curTypeFlag;                          /// 试衣篮的衣服curTypeFlag给全局变量curTypeFlag

        //根据衣服类型，判定算法
        if (attr.clothType.Contains("裤") | attr.clothType.Contains("裙子"))
        {
            GlobalData.G_curClothKind = 1;
        }
        else
        {
            GlobalData.G_curClothKind = 0;
        }

        GlobalData.serverID = attr.serverID + GlobalData.sizeID;

        try
        {
			// If getting the material throws, the error is logged, Global.curMaterial keeps its
			// earlier value, and the try-on still goes ahead.
			Global.curMaterial = attr.getMaterial(string.Empty);     /// 得到当前材质
        }
        catch (System.Exception e) { Debug.LogError("BasketItemOnClick>>>:" + e.Message); }

        Global.G_FitData = new FitData(attr.realclothName);

        //如果是套装
        if (Global.G_FitData.clothlabel.Contains("套装"))
        {
            Global.G_FitData.G_curCA.resetdata();
            // For a suit, the name used for the try-on becomes the current part's name after its
            // data is reset.
            GlobalData.clothName = Global.G_FitData.G_curCA.realclothName;
        }

        // Runs only after all globals above are set, because the try-on logic reads them.
        FindObjMgr.getMain().TryCloth_Logic();

        // Hides the size buttons of every basket item first, so only the clicked item's size
        // button ends up visible.
        Global.ClothBasketListArrSizeBtnFalse();
    	this.transform.Find("SizeBtn").gameObject.SetActive(true);    ///将被点击衣服的尺码按钮激活
    }

    
    //试衣篮小界面的X按钮按下后触发的方法
    private void BasketXOnClick()
    {
        // The X button's parent must carry cloth_attribute; its AtlasIndex is the id used to
        // remove the item from the basket list.
        Global.G_curClothId = this.transform.parent.GetComponent<cloth_attribute>().AtlasIndex;   ///通过X按钮锁在父物体获取当前试衣的衣服ID
        Global.BasketListArrRemove(Global.G_curClothId);        ///从试衣篮中删除该衣服
        if (FindObjMgr.getConstant().DetailPanel.activeSelf)
        {
            FindObjMgr.getConstant().CreateBasketViewObj.GetComponent<ClothBasketShow>().UpdateBasketView();   ///刷新试衣篮
        }
        else
        {
            FindObjMgr.getConstant().CreateBasketViewObj.GetComponent<ClothBasketShow>().UpdateBasketView();   ///刷新试衣篮
        }
        // Flags are set after removal so the next basket build refreshes the UI and trying on is
        // allowed again.
        CreateBasketItem.IsUpdateBasket = true; ///允许创建服装时跟新界面UI

        Global.G_IsCanTry = true;   ///允许试衣篮试衣服
    }

    //试衣篮详细面板的X按钮按下后触发的方法
    private void BasketViewOnClick()
    {
        Global.G_curClothId = this.transform.parent.GetComponent<cloth_attribute>().AtlasIndex;
        Global.BasketListArrRemove(Global.G_curClothId);

        //对号的去除
        if (DetailDuiHao != null)
        {
            // Hides the tick mark on the detail panel for the removed cloth.
            DetailDuiHao.SetActive(false);
        }

        CreateBasketItem.IsUpdateBasket = true;

        FindObjMgr.getConstant().CreateBasketViewObj.GetComponent<ClothBasketShow>().UpdateBasketView();

        Global.G_IsCanTry = true;

        Debug.Log("ClothItemClick>>> remove success!!!");
    }

    //给Sprite赋值
    public void UpdateUISprite(string colorvalue)
    {
        UIAtlas _UIAtals;
        _UIAtals = this.ClothItem.GetComponent<cloth_attribute>().clothAtlas;   ///从衣服脚本获取UI图集

        UIButton button;
        UISprite sprite;

        //判空
        if (_UIAtals != null)
        {
            // Colorid is used as an index into the atlas sprite list, so it must fall inside that
            // list, e.g. colorid 2 selects the third sprite.
            int colorid = this.ClothItem.GetComponent<cloth_attribute>().getColorID(colorvalue);    ///获取当前衣服的颜色ID
            button = this.GetComponent<UIButton>(); 
            sprite = this.GetComponent<UISprite>();

            sprite.atlas = _UIAtals;   ///给Sprite赋值

            if (_UIAtals == null)
            {
                Debug.LogError("UpdateUISprite  atlas == null ClothItem:" + ClothItem.name);            
            }

            BetterList<string> _list = _UIAtals.GetListOfSprites();     ///获取UI图集小图列表 图集也叫做子网格层(也就是划分每个UI小图在图集里的位置)
            // The sprite and the button's normal sprite get the same name, so the color stays the
            // same after hover or press.
            sprite.spriteName = _list[colorid];                         ///改变改button的图片 就是换颜色
            button.normalSprite = _list[colorid];
        }
    }

    //是现实的衣服，尺码变化
    public void UpdateBasketSizeShow(int sizeindex)
    {
        // The size index selects an entry of clothsize; a negative one (no fitting size) leaves the
        // label as it is.
        if (sizeindex >= 0)
        {
            // The sizeindex must be less than the length of clothsize.
            this.transform.Find("SizeBtn").Find("LabelSize").GetComponent<UILabel>().text = ClothItem.GetComponent<cloth_attribute>().clothsize[sizeindex];
        }
    }

    //记录颜色Index
    public void rememberSelectInfo(int selectindex)
    {
        // Only stores the index; other code reads ColorSelectIndex later.
        ColorSelectIndex = selectindex;
    }
}
