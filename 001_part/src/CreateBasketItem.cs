/*
 * Builds and arranges the row of basket buttons, one per entry in Global.G_ClothBasketListArr for
 * the current GlobalData.SEX. addBasketItem clones button_prefab for the newest list entry, copies
 * the source item's cloth_attribute data onto it, sets its icon if the atlas is loaded, and links
 * the button and the source item to each other through the list entry. UpdateBasketItem
 * repositions every button and copies size and colour again from each source item. It runs from
 * Update when some code sets the static IsUpdateBasket flag. setBasketRootShow picks which of the
 * two roots is visible.
 */
using UnityEngine;
public class CreateBasketItem : MonoBehaviour
{
    public static bool IsCreateBasket=false;
    public GameObject ClothBasket; 
    public int ClothTypeID;
    public GameObject button_prefab;
    public Transform ParentObjTrans;
    public GameObject scrollBar;
    public static bool IsUpdateBasket=false;
    /// <summary>
    /// Indexed by sex value 0 or 1 in setBasketRootShow and addBasketItem, so it needs at least two
    /// entries.
    /// </summary>
    public Transform[] BasketRoot=new Transform[2];  
    
	// Use this for initialization
	void Start ()
	{

	}
    /// <summary>
    /// Only 0 and 1 are handled; the chosen root goes to the origin and the other drops to y -300.
    /// Any other value leaves both roots where they are.
    /// </summary>
    public void setBasketRootShow(int sexindex)
    {
        switch (sexindex)
        {
            case 0:
                BasketRoot[0].transform.localPosition = new Vector3(0, 0, 0);
                BasketRoot[1].transform.localPosition = new Vector3(0, -300, 0);
                break;
            case 1:
                BasketRoot[0].transform.localPosition = new Vector3(0, -300, 0);
                BasketRoot[1].transform.localPosition = new Vector3(0, 0, 0); 
                break;
        }
    }
	// Update is called once per frame
	void Update () {
        // Clearing the flag before the refresh means each request causes one refresh, on the next
        // frame.
        if (IsUpdateBasket)
        {
            IsUpdateBasket = false;
            UpdateBasketItem();

        }
	}
    #region 更新衣车位置
    public void addBasketItem()
    {
        // The new entry must already be appended to the list for the current sex, since the last
        // index is used. An empty list gives -1, and the lookup below throws.
        int addIndex = Global.G_ClothBasketListArr[ GlobalData.SEX ].Count - 1;
        int j = addIndex;
        cloth_attribute tempAtr =  Global.G_ClothBasketListArr[ GlobalData.SEX ][ addIndex ].selfClothItem.GetComponent<cloth_attribute>();
        var clonetrans = GameObject.Instantiate(button_prefab) as GameObject;
        clonetrans.transform.parent = BasketRoot[ GlobalData.SEX ];
        if (FindObjMgr.getConstantMgr().IsPad)
        {
            clonetrans.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
            // Pad layout uses scale 1.4 and a 200-unit step; otherwise scale 1, a 140-unit step
            // and a 10-unit offset. For example, index 2 gives x 400 on a pad and x 290 otherwise.
            // UpdateBasketItem later uses the reversed index, so the newest item moves to the
            // first slot once a refresh runs.
            clonetrans.transform.localPosition = new Vector3(j * 200, 0, 0);
        }
        else
       {
        clonetrans.transform.localScale = new Vector3(1f,1f,1f);
        clonetrans.transform.localPosition = new Vector3(10 + j * 140, 0, 0);
       }
        // Copies the source item's cloth data so the basket button describes the same garment,
        // size and colour.
        cloth_attribute atr = clonetrans.GetComponent<cloth_attribute>();
        atr.colorNum = tempAtr.colorNum;
        atr.clothType = tempAtr.clothType;
        atr.clothlabel = tempAtr.clothlabel;
        atr.clothURL = tempAtr.clothURL;
        atr.serverID = tempAtr.serverID;
        atr.body_limited = tempAtr.body_limited;
        atr.clothsize = tempAtr.clothsize;
        atr.sizeDetail = tempAtr.sizeDetail;
        atr.materialData = tempAtr.materialData;

        atr.logicidArr = tempAtr.logicidArr;
        atr.curTypeFlag = tempAtr.curTypeFlag;
        atr.updateArr = tempAtr.updateArr;
        atr.AssetVersion = tempAtr.AssetVersion;
        atr.Sex = tempAtr.Sex;
        atr.clothName = tempAtr.clothName;
        atr.realclothName = tempAtr.realclothName;
        atr.realclothType = tempAtr.realclothType;
        clonetrans.name = tempAtr.clothName;
        atr.AtlasIndex = tempAtr.AtlasIndex;
        atr.pricelabel = tempAtr.pricelabel;
        atr.selfSizeId = tempAtr.selfSizeId;
        atr.buySizeId = tempAtr.buySizeId;
        atr.setColorValue(tempAtr.selfColorValue);
        atr.isonsale = tempAtr.isonsale;
        // The icon is set only when the global atlas for this AtlasIndex is loaded, and then the
        // loading label is hidden. Otherwise no icon is assigned here and IsNeedShow is set to
        // true.
        if (Global.ClothAltasAll[atr.AtlasIndex].clothAtlas != null)
        {
            atr.clothAtlas = Global.ClothAltasAll[tempAtr.AtlasIndex].clothAtlas;
            UIButton btn = clonetrans.GetComponent<UIButton>();
            UISprite iconSprite = clonetrans.GetComponent<UISprite>();

            UIAtlas item_atlas = Global.ClothAltasAll[atr.AtlasIndex].clothAtlas;
            iconSprite.atlas = item_atlas;
            BetterList<string> sprs = item_atlas.GetListOfSprites();
            // The sprite is chosen by the colour ID of the copied colour value, used as an index
            // into the atlas sprite list, so that ID must be below the list's count.
            iconSprite.spriteName = sprs[tempAtr.getColorID(atr.selfColorValue)];
            btn.normalSprite = iconSprite.spriteName;
        
            clonetrans.transform.Find("Labelloading").gameObject.SetActive(false);
            clonetrans.GetComponent<ClothBasketManger>().IsNeedShow = false;
            
        }
        else
        {
            clonetrans.GetComponent<ClothBasketManger>().IsNeedShow = true;
        }
        clonetrans.transform.Find("basketX_Button").gameObject.SetActive(Global.IsShowBasketX);
        clonetrans.GetComponent<ClothBasketManger>().setShake(Global.IsShowBasketX);
        // A negative selfSizeId is logged as an error and the size label is left unchanged. A
        // valid one indexes clothsize for the label text.
        if (atr.selfSizeId >= 0)
        {
            clonetrans.transform.Find("SizeBtn").Find("LabelSize").GetComponent<UILabel>().text = atr.clothsize[atr.selfSizeId];
        }
        else
        {
            Debug.LogError("addBasketItem()>>>ERROR!!!!!!!!!!! tempAtr.selfSizeId:" + atr.selfSizeId);
        }
        // Two-way link: the clone points at the source item, and the list entry stores the clone
        // as selfBasketItem, which UpdateBasketItem reads for every entry.
        clonetrans.GetComponent<ClothBasketManger>().ClothItem = Global.G_ClothBasketListArr[ GlobalData.SEX ][ addIndex ].selfClothItem;
        Global.G_ClothBasketListArr[ GlobalData.SEX ][ addIndex ].selfBasketItem = clonetrans;
        clonetrans.transform.GetComponent<ClothItemClick>().ClothItem = Global.G_ClothBasketListArr[ GlobalData.SEX ][ addIndex ].selfClothItem;

        //显示衣车数量
        if (Global.G_ClothBasketListArr[ GlobalData.SEX ].Count > 0)
        {
			// Both count labels show the list size, and the basket view background is turned on.
			FindObjMgr.getConstant().basketNumLabel2.text = Global.G_ClothBasketListArr[ GlobalData.SEX ].Count.ToString();
			FindObjMgr.getConstant().basketNumLabel.text = Global.G_ClothBasketListArr[ GlobalData.SEX ].Count.ToString();
			FindObjMgr.getConstant().basketNumLabel.gameObject.SetActive(true);
			FindObjMgr.getConstant().CreateBasketViewObj.GetComponent<ClothBasketShow>().setBasketViewShow(true);//显示view背景
        }
    }

    /// <summary>
    /// For each index i the slot is j = Count-1-i, so the newest entry sits at the left. With 3
    /// items, i=0 goes to x 290 and i=2 goes to x 10 in the non-pad layout. initLocalPos is stored
    /// with the same value.
    /// </summary>
    public void UpdateBasketItem()
    {
        for (int i = 0; i < Global.G_ClothBasketListArr[GlobalData.SEX].Count; i++)
        {
            GameObject tempCloth = Global.G_ClothBasketListArr[GlobalData.SEX][i].selfClothItem;
            Transform s_clonetrans = Global.G_ClothBasketListArr[GlobalData.SEX][i].selfBasketItem.transform;
            int j = i;
            j = Global.G_ClothBasketListArr[GlobalData.SEX].Count - 1 - i;
            if (FindObjMgr.getConstantMgr().IsPad) {
                Global.G_ClothBasketListArr[ GlobalData.SEX ][ i ].selfBasketItem.transform.localPosition = new Vector3(j * 200, 0, 0);
                Global.G_ClothBasketListArr[ GlobalData.SEX ][ i ].selfBasketItem.GetComponent<ClothBasketManger>().initLocalPos = new Vector3(j * 200, 0, 0);
            } else {
                Global.G_ClothBasketListArr[ GlobalData.SEX ][ i ].selfBasketItem.transform.localPosition = new Vector3(10 + j * 140, 0, 0);
                Global.G_ClothBasketListArr[ GlobalData.SEX ][ i ].selfBasketItem.GetComponent<ClothBasketManger>().initLocalPos = new Vector3(10 + j * 140, 0, 0);
            }
            // Size and colour are copied again from the source item, so changes made there show on
            // the basket button. The size label update uses the newly set selfSizeId.
            s_clonetrans.GetComponent<cloth_attribute>().selfSizeId = tempCloth.transform.GetComponent<cloth_attribute>().selfSizeId;
            s_clonetrans.GetComponent<ClothItemClick>().UpdateBasketSizeShow(s_clonetrans.GetComponent<cloth_attribute>().selfSizeId);
            s_clonetrans.GetComponent<cloth_attribute>().buySizeId = tempCloth.transform.GetComponent<cloth_attribute>().buySizeId;
            s_clonetrans.GetComponent<cloth_attribute>().setColorValue(tempCloth.transform.GetComponent<cloth_attribute>().selfColorValue);
            s_clonetrans.GetComponent<ClothItemClick>().ColorSelectIndex = tempCloth.GetComponent<cloth_attribute>().getSelfColorID();
        
            // Unlike addBasketItem, this checks the source item's own clothAtlas. Buttons whose
            // source has no atlas keep their current icon and loading label.
            if (tempCloth.GetComponent<cloth_attribute>().clothAtlas != null)
            {
                
                UIButton btn = s_clonetrans.GetComponent<UIButton>();
                UISprite iconSprite = s_clonetrans.GetComponent<UISprite>();
                UIAtlas item_atlas = tempCloth.GetComponent<cloth_attribute>().clothAtlas;
                BetterList<string> sprs = item_atlas.GetListOfSprites();
                
                iconSprite.atlas = item_atlas;
                int spriteIndex= tempCloth.GetComponent<cloth_attribute>().getColorID(s_clonetrans.GetComponent<cloth_attribute>().selfColorValue);
                iconSprite.spriteName = sprs[spriteIndex];
                btn.normalSprite = sprs[spriteIndex];
                s_clonetrans.Find("Labelloading").gameObject.SetActive(false);
                
            }
        }


    }
    #endregion
}
