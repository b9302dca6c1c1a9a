/*
 * Builds and lays out the small basket preview. Entries come from Global.G_ClothBasketListArr,
 * indexed by the current sex. addBasketview takes the last entry in the list for GlobalData.SEX.
 * It instantiates a preview button, copies the clothing item's cloth_attribute values onto it and
 * stores the button back in the entry. UpdateBasketView later re-lays out every entry and
 * refreshes its size, colour and sprite from the source item. setBasketViewRootShow hides the
 * preview when the list for a sex is empty and activates only that sex's root.
 */
using UnityEngine;


/// <summary>
/// 购物车小预览界面脚本类,负责初始化购物车小预览界面和购物车预览之下的选项操作列表
/// </summary>
public class ClothBasketShow : MonoBehaviour {

	public GameObject TouchTabel;

    public GameObject ScrollView;

    public GameObject ScrollViewBG;

    public GameObject delbasketBtn;

	public GameObject button_prefab = null;

	public int ClothTypeID;
	
	/// <summary>
	/// One parent per sex, indexed like G_ClothBasketListArr; preview buttons for the current sex
	/// are parented under the matching root.
	/// </summary>
	public Transform[] BasketViewRoot = new Transform[2];

	public static bool IsCreateBasketShow = false;

	public static bool IsUpdateBasketView;	

	public Transform AnchorTrans;	
	// Use this for initialization
	void Start () {
	
	}
   
    /// <summary>
    /// 根据购物车个数，判断是否显示购物车小预览界面
    /// </summary>
    /// <param name="isshow">If set to <c>true</c> isshow.</param>
    public void setBasketViewShow(bool isshow)
    {
		this.TouchTabel.SetActive(isshow);
		this.ScrollView.SetActive(isshow);
		this.ScrollViewBG.SetActive(isshow);
		this.delbasketBtn.SetActive(isshow);
	}	

	/// <summary>
	/// 设置购物车显示方式
	/// </summary>
	/// <param name="sexindex">0-女 1-男.</param>
	public void setBasketViewRootShow(int sexindex)
	{    
		// sexindex also indexes the basket array, so a value outside it throws here before the
		// switch is reached; other in-range values fall to default and leave both roots unchanged.
		if (Global.G_ClothBasketListArr [sexindex].Count <= 0)
		{
			setBasketViewShow(false);
		}
		else 
		{
			setBasketViewShow(true);
		}		

		switch(sexindex)
		{
		case 0:
			this.BasketViewRoot [0].gameObject.SetActive (true);
			this.BasketViewRoot [1].gameObject.SetActive (false);
                break;
		case 1:
			this.BasketViewRoot [0].gameObject.SetActive (false);
			this.BasketViewRoot [1].gameObject.SetActive (true);
                break;
            default:
                break;
	    }
    }

    /// <summary>
    /// 新添加购物车小预览界面上的显示
    /// </summary>
    public void addBasketview(GameObject DetailDuiHao_ = null)
    {
		// count is the index of the last entry, so the new item must already be appended for
		// GlobalData.SEX; with an empty list count is -1 and the indexing below throws.
		int count = Global.G_ClothBasketListArr [GlobalData.SEX].Count - 1;
		int localindex = count;

		cloth_attribute preItemdata = Global.G_ClothBasketListArr [GlobalData.SEX] [count].selfClothItem.GetComponent<cloth_attribute> ();

        GameObject button = (GameObject)Object.Instantiate(this.button_prefab);
		button.transform.parent = BasketViewRoot [GlobalData.SEX];
		ConstantMgr cstmgr = FindObjMgr.getConstantMgr ();	


		if(cstmgr.IsPad)
		{
			// Dividing by the anchor's x scale cancels that scale. Example: phone, localindex 2,
			// anchor scale 0.5 gives x = 2*140/0.5 = 560 and button scale 2.0; a pad uses 200
			// spacing and 1.4 scale instead.
			button.transform.localScale = new Vector3(1.4f/AnchorTrans.localScale.x,1.4f/AnchorTrans.localScale.x,1.0f);
			button.transform.localPosition = new Vector3 (localindex * 200f/AnchorTrans.localScale.x, 0,0);
		}
		else
		{
			button.transform.localScale = new Vector3(1.0f/AnchorTrans.localScale.x,1.0f/AnchorTrans.localScale.x,1.0f);
			button.transform.localPosition = new Vector3 (localindex * 140f/AnchorTrans.localScale.x, 0,0);
		}			
		        
		// The preview button gets the same attribute values as the function UI item, so its own
		// scripts can work from the button alone.
		cloth_attribute postItemdata = button.GetComponent<cloth_attribute>();
		postItemdata.isonsale = preItemdata.isonsale;

		postItemdata.colorNum = preItemdata.colorNum;
		postItemdata.clothType = preItemdata.clothType;
        postItemdata.clothlabel = preItemdata.clothlabel;
        postItemdata.pricelabel = preItemdata.pricelabel;
		postItemdata.clothURL = preItemdata.clothURL;
		postItemdata.serverID = preItemdata.serverID;
		postItemdata.body_limited = preItemdata.body_limited;
		postItemdata.clothsize = preItemdata.clothsize;
		postItemdata.sizeDetail = preItemdata.sizeDetail;		
		postItemdata.materialData = preItemdata.materialData;

		postItemdata.logicidArr = preItemdata.logicidArr;
		postItemdata.curTypeFlag = preItemdata.curTypeFlag;
		postItemdata.updateArr = preItemdata.updateArr;

		postItemdata.AssetVersion = preItemdata.AssetVersion;
        postItemdata.Sex = preItemdata.Sex;

        postItemdata.clothName = preItemdata.clothName;

		postItemdata.realclothName = preItemdata.realclothName;
		postItemdata.realclothType = preItemdata.realclothType;
		
		button.name = preItemdata.clothName;	
		postItemdata.AtlasIndex = preItemdata.AtlasIndex;
		postItemdata.pricelabel = preItemdata.pricelabel;

		postItemdata.selfSizeId = preItemdata.selfSizeId;
		postItemdata.buySizeId = preItemdata.buySizeId;
		postItemdata.setColorValue(preItemdata.selfColorValue);
		// When an atlas is already present, the sprite for the current colour shows at once and
		// the loading label hides. Otherwise IsNeedShow stays true for ClothBasketManger.
		if (preItemdata.clothAtlas != null)
		{
			postItemdata.clothAtlas = preItemdata.clothAtlas;
			UIAtlas temAtlas = preItemdata.clothAtlas;
			UISprite temSprite = button.GetComponent<UISprite>();
			temSprite.atlas = temAtlas;
			BetterList<string> spriteNames = temAtlas.GetListOfSprites();
			// The sprite is picked by using the item's colour id as an index into the atlas sprite
			// list, so that id must fall within the list.
			temSprite.spriteName = spriteNames[preItemdata.getSelfColorID()];
			
			button.transform.Find("Labelloading").gameObject.SetActive(false);
			button.GetComponent<ClothBasketManger>().IsNeedShow = false;
		}	
		else
		{
			button.GetComponent<ClothBasketManger>().IsNeedShow = true;
		}

		// The X button visibility and the shake both follow Global.IsShowBasketX, so a newly added
		// preview matches the current setting.
		button.transform.Find("basketview_Button").gameObject.SetActive(Global.IsShowBasketX);
	    button.GetComponent<ClothBasketManger>().setShake(Global.IsShowBasketX);
		// Links both ways: the preview's manager points to the function UI item, and the basket
		// entry records the preview, which clearData later destroys and UpdateBasketView
		// repositions.
		button.GetComponent<ClothBasketManger>().ClothItem = Global.G_ClothBasketListArr[GlobalData.SEX][count].selfClothItem;
        Global.G_ClothBasketListArr[GlobalData.SEX][count].selfBasketView = button;

        // The DetailDuiHao link is set only when a caller passes one; otherwise the prefab's value
        // stays.
        if (DetailDuiHao_ != null)
        {
            button.transform.Find("basketview_Button").GetComponent<ClothItemClick>().DetailDuiHao = DetailDuiHao_;
        }
	}


	/// <summary>
	/// Assumes every entry for the current sex already has a selfBasketView; a null one throws when
	/// its transform is read.
	/// </summary>
	public void UpdateBasketView()
	{		
		for(int ibasket = 0; ibasket < Global.G_ClothBasketListArr[GlobalData.SEX].Count; ibasket++)
		{
			GameObject curClothItem = Global.G_ClothBasketListArr[GlobalData.SEX][ibasket].selfClothItem;			
			Transform curBasketViewTrans = Global.G_ClothBasketListArr[GlobalData.SEX][ibasket].selfBasketView.transform;

			int localindex = ibasket;
			// Slots run in reverse list order, so the newest entry sits at x=0. Example: 3 entries
			// on a phone with anchor scale 1 put entry 0 at 280, entry 1 at 140 and entry 2 at 0.
			localindex = Global.G_ClothBasketListArr[GlobalData.SEX].Count - 1 - ibasket;
			
			ConstantMgr cstmgr = FindObjMgr.getConstantMgr ();	
			if(cstmgr.IsPad)
			{				
				Global.G_ClothBasketListArr[GlobalData.SEX][ibasket].selfBasketView.transform.localPosition = new Vector3 (localindex * 200f/AnchorTrans.localScale.x, 0,0);
				// initLocalPos is stored with the same value as the position, so ClothBasketManger
				// has the new slot to return to.
				Global.G_ClothBasketListArr[GlobalData.SEX][ibasket].selfBasketView.GetComponent<ClothBasketManger>().initLocalPos = new Vector3 (localindex * 200f/AnchorTrans.localScale.x, 0,0);
			}
			else
			{
				Global.G_ClothBasketListArr[GlobalData.SEX][ibasket].selfBasketView.transform.localPosition = new Vector3 (localindex * 140f/AnchorTrans.localScale.x, 0,0);
				Global.G_ClothBasketListArr[GlobalData.SEX][ibasket].selfBasketView.GetComponent<ClothBasketManger>().initLocalPos = new Vector3 (localindex * 140f/AnchorTrans.localScale.x, 0,0);
			}			
			
			// Size ids and colour flow from the function UI item to the preview, so edits made
			// there show here on the next refresh.
			curBasketViewTrans.GetComponent<cloth_attribute>().selfSizeId = curClothItem.GetComponent<cloth_attribute>().selfSizeId;	
			curBasketViewTrans.GetComponent<cloth_attribute>().buySizeId = curClothItem.GetComponent<cloth_attribute>().buySizeId;
			curBasketViewTrans.GetComponent<cloth_attribute>().setColorValue(curClothItem.GetComponent<cloth_attribute>().selfColorValue);
			if (curClothItem.GetComponent<cloth_attribute>().clothAtlas != null)
			{
				UIButton temClothBtn = curBasketViewTrans.GetComponent<UIButton>();
				UISprite temclthsprite = curBasketViewTrans.GetComponent<UISprite>();
				UIAtlas temclthAtlas = curClothItem.GetComponent<cloth_attribute>().clothAtlas;
				BetterList<string> spriteNames = temclthAtlas.GetListOfSprites();
				temclthsprite.atlas = temclthAtlas;
				// The colour index comes from the source item's getColorID, given the preview's
				// colour value. Both sprite and normalSprite change so NGUI keeps the new image.
				int tempIndex = curClothItem.GetComponent<cloth_attribute>().getColorID(curBasketViewTrans.GetComponent<cloth_attribute>().selfColorValue);
				temclthsprite.spriteName = spriteNames[tempIndex];
				temClothBtn.normalSprite = spriteNames[tempIndex];
				
				curBasketViewTrans.transform.Find("Labelloading").gameObject.SetActive(false);		
			}		
		}	
	}
}
