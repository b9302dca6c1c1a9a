/*
 * Shows the SKU basket in one of two layouts: horizontal cards centered by UICenterOnChild, or a
 * two-column tile grid. basketSkuDataList holds the data; addBasket and removeBasket keep it
 * unique by itemno and refresh the goods badge. toShow calls toInit, which rebuilds item objects
 * for whichever layout is active. In card mode, centering drives OnCenterFinish, which rebuilds
 * the color and size choices and the title and OK button for the centered item. Layout switches
 * move the existing objects through resetPos rather than re-instantiating them, and toClose tears
 * everything down and restores card mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BasketSKUMgr : MonoBehaviour
{
    public enum SKUShowStyle
    {
        TILE, CARD
    }

    public UILabel okLabel;

    public GameObject showBtn;
    public GameObject skutoggodsBtn;
    public GameObject okBtn;
    public GameObject tileVertical;
    public GameObject cardHorizontal;
    public GameObject skuHorizontal;

    public UILabel titleLabel;

    public GameObject basketskuItempref;
    public Transform cardRoot;
    public Transform tileRoot;

    public Transform ColorRoot;
    public GameObject colorPrefab;
    public Transform SizeRoot;
    public GameObject sizePrefab;

    public UIScrollView _uIScrollView;
    public UICenterOnChild _UICenterOnChild;

    public UIScrollView _uIScrollView_color;
    public UIScrollView _uIScrollView_size;

    /// <summary>
    /// Item to center on after a card rebuild: the one whose itemno matches the requested goods, or
    /// the first item when none was requested.
    /// </summary>
    public GameObject firstTarget;
    /// <summary>
    /// Last item OnCenterFinish handled; a repeat of the same item skips the rebuild. toClose nulls
    /// it so the next open rebuilds the color and size rows.
    /// </summary>
    public GameObject preCenteredObject;

    public List<goodsItemData> basketSkuDataList;

    public Dictionary<string, List<goodsItemData>> basketSkuDict = new Dictionary<string, List<goodsItemData>>()
    {
      {"female",new List<goodsItemData>() },
      { "male",new List<goodsItemData>()}
    };

    /// <summary>
    /// Live item objects in creation order; resetPos reparents these same objects when the layout
    /// changes.
    /// </summary>
    List<GameObject> basketSkuItemList = new List<GameObject>();

    public SKUShowStyle mSKUShowStyle = SKUShowStyle.CARD;

    public GameObject centeredObject;
    /// <summary>
    /// Vertical spacing between rows in the tile layout.
    /// </summary>
    float Dis_H = 470;

    // Use this for initialization

    void Start()
    {
        // Recentering start also refreshes the selection, in addition to the onFinished hook that
        // toInit attaches.
        _uIScrollView.onRecenterStarted += onRecenterStarted;
    }

    void onRecenterStarted()
    {
        OnCenterFinish();
    }

    public void OnCenterFinish()
    {
        centeredObject = _UICenterOnChild.centeredObject;
        if (centeredObject != null)
        {
            // Guards against rebuilding the color and size rows when the same item is centered
            // again.
            if (centeredObject != preCenteredObject)
            {
                if (preCenteredObject != null)
                {
                    // The previously centered item's main icon is reset before the new item takes
                    // over.
                    preCenteredObject.GetComponent<basketskuItemSelf>().setMainIcon(null);
                }
                preCenteredObject = centeredObject;
                Debug.Log("OnCenterFinish:" + centeredObject.name);
                basketskuItemSelf _basketskuItemSelf = centeredObject.GetComponent<basketskuItemSelf>();
                clearColorRoot();
                clearSizeRoot();
                generateColors(_basketskuItemSelf._goodsItemData, _basketskuItemSelf);
                generateSizes(_basketskuItemSelf._goodsItemData, _basketskuItemSelf);
                titleLabel.text = _basketskuItemSelf._goodsItemData.getTitle(true);
                // Caption and OK-button color both switch on IsFitSignFlg of the centered item.
                okLabel.text = _basketskuItemSelf.IsFitSignFlg ? "更换颜色尺码" : "试穿当前服装";
                myTools.setBtnColor(okBtn.GetComponent<UIButton>(), _basketskuItemSelf.IsFitSignFlg ? new Color(0, 0, 0, 255) : new Color(255, 0, 0, 255));
            }
        }
    }
    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Only scales above 1 take effect. InverseLerp clamps to 0..1, so the offset ranges from 0 to
    /// 33. At scale 1.1 the offset is about 0.46 * 33 = 15.2 and y is about 644.8; at 1.217391 or
    /// more, y is 627.
    /// </summary>
    public void setScale(float scale)
    {
        if (scale > 1)
        {
            tileRoot.transform.localScale = new Vector3(scale, scale, scale);
            float offsety = Mathf.InverseLerp(1, 1.217391f, scale) * 33;
            tileRoot.transform.localPosition = new Vector3(0, 660 - offsety, 0);
        }
    }

    /// <summary>
    /// Clears colors, sizes and items and blanks the title, then picks the layout from
    /// tileVertical.activeSelf. Only card mode wires OnCenterFinish and can center on a target.
    /// </summary>
    public void toInit(goodsItemData targetgoodsItemData, bool _isfreshUI)
    {
        clearColorRoot();
        clearSizeRoot();
        clearBasketSkuItems();
        titleLabel.text = string.Empty;
        if (tileVertical.activeSelf)
        {
            generateBasketskuItems_tile(basketSkuDataList);
        }
        else
        {
            _UICenterOnChild.onFinished = OnCenterFinish;
            generateBasketskuItems(basketSkuDataList, targetgoodsItemData);
            // Disabling and re-enabling the centering component makes it run its enable-time
            // recentering over the newly built cards.
            _UICenterOnChild.enabled = false;
            _UICenterOnChild.enabled = true;
            if (_isfreshUI)
            {
                StartCoroutine(delaytarget(targetgoodsItemData));
            }
        }

    }

    /// <summary>
    /// Waits two end-of-frame points so the new cards and scroll view have settled before CenterOn
    /// moves to the target.
    /// </summary>
    IEnumerator delaytarget(goodsItemData targetgoodsItemData)
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        if (firstTarget != null)
        {
            _UICenterOnChild.CenterOn(firstTarget.transform);
        }

    }
    /// <summary>
    /// fromState 1 shows the to-goods button. With fromState 1 and an empty basket, the panel
    /// closes and the fitting manager's goods panel opens instead of the basket.
    /// </summary>
    public void toShow(goodsItemData tempgoodsItemData, bool _isfreshUI, int fromState = 1)
    {
        skutoggodsBtn.SetActive(fromState == 1);
        if (fromState == 1 && FindObjMgr.getConstantMgr()._basketSKUMgr.basketSkuDataList.Count <= 0)
        {
            Debug.LogError(">>>>>>>>>>>>>>>>");
            toClose();
            FindObjMgr.getConstantMgr()._fittingMgr.togoodsPanel.SetActive(true);
        }
        else
        {
            gameObject.SetActive(true);
            toInit(tempgoodsItemData, _isfreshUI);
        }

    }

    /// <summary>
    /// Every close returns the view to card layout with the tile-show button, so the next toShow
    /// starts in card mode.
    /// </summary>
    public void toClose()
    {
        gameObject.SetActive(false);
        preCenteredObject = null;
        clearColorRoot();
        clearSizeRoot();
        clearBasketSkuItems();
        tileVertical.SetActive(false);
        cardHorizontal.SetActive(true);
        myTools.setBtnSprite(showBtn, "tileshow");
        showBtn.GetComponentInChildren<UILabel>().text = "平铺式排列";
        // The body manager may hold main's model (the older home opened over the tabs); the basket turns mainMgr's.
        BodyUIManager.getInstance().onModel(FindObjMgr.getMainMgr().Doll, BodyUIManager.getInstance().toRoateFront);
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Destroys items under both roots and detaches onFinished; toInit reattaches it only in card
    /// mode.
    /// </summary>
    public void clearBasketSkuItems()
    {
        myTools.DestroyChildFromParent(cardRoot);
        myTools.DestroyChildFromParent(tileRoot);
        _UICenterOnChild.onFinished = null;
        basketSkuItemList.Clear();
    }

    /// <summary>
    /// Cards are laid along x, 530 apart: index 3 sits at x = 1590. Each card gets the shared
    /// scroll view so dragging it scrolls the list.
    /// </summary>
    public void generateBasketskuItems(List<goodsItemData> tempbasketDataList, goodsItemData targetgoodsItemData)
    {
        basketSkuItemList.Clear();
        int dataIndex = 0;
        for (int i = 0; i < tempbasketDataList.Count; i++)
        {
            dataIndex = i;
            int row_index = dataIndex / 1;
            int col_index = dataIndex % 1;
            GameObject basketskuItem = GameObject.Instantiate(basketskuItempref);
            basketskuItem.transform.parent = cardRoot;
            basketskuItem.transform.localScale = new Vector3(1, 1, 1);
            basketskuItem.transform.localPosition = new Vector3(530 * i, 0, 0);
            basketskuItem.GetComponent<basketskuItemSelf>().toInit(tempbasketDataList[i], SKUShowStyle.CARD);
            basketskuItem.GetComponent<basketskuItemSelf>().mScrollView = _uIScrollView;
            // With a target, the card whose itemno matches becomes firstTarget; without one, the
            // first card does.
            if (targetgoodsItemData != null)
            {
                if (tempbasketDataList[i].itemno == targetgoodsItemData.itemno)
                {
                    firstTarget = basketskuItem;
                }
            }
            else
            {
                if (dataIndex == 0)
                {
                    firstTarget = basketskuItem;
                }
            }

            basketSkuItemList.Add(basketskuItem);
        }
    }

    /// <summary>
    /// Tiles go two per row at x = -180 and 180 and 0.65 scale, with rows Dis_H apart. Index 3 is
    /// row 1, column 1, at (180, -470); index 4 is at (-180, -940).
    /// </summary>
    public void generateBasketskuItems_tile(List<goodsItemData> tempbasketDataList)
    {
        basketSkuItemList.Clear();
        int dataIndex = 0;
        for (int i = 0; i < tempbasketDataList.Count; i++)
        {
            dataIndex = i;
            int row_index = dataIndex / 2;
            int col_index = dataIndex % 2;
            GameObject basketskuItem = GameObject.Instantiate(basketskuItempref);
            basketskuItem.transform.parent = tileRoot;
            basketskuItem.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
            basketskuItem.transform.localPosition = new Vector3(col_index == 0 ? -180 : 180, -row_index * Dis_H, 0);
            basketskuItem.GetComponent<basketskuItemSelf>().toInit(tempbasketDataList[i], SKUShowStyle.TILE);
            basketskuItem.GetComponent<basketskuItemSelf>().mScrollView = _uIScrollView;

            basketSkuItemList.Add(basketskuItem);
        }
    }

    /// <summary>
    /// Walks children from last to first because DestroyImmediate detaches each child at once,
    /// which would shift the indices of a forward loop. Each swatch gets toDestory before it is
    /// destroyed.
    /// </summary>
    public void clearColorRoot()
    {
        for (int i = ColorRoot.childCount - 1; i >= 0; i--)
        {
            GameObject childGO = ColorRoot.GetChild(i).gameObject;
            childGO.GetComponent<colorItemSelf>().toDestory();
            DestroyImmediate(childGO);
            childGO = null;
        }
    }
    /// <summary>
    /// One swatch per color of the goods, 110 apart at 1.5 scale, each tied to the given basket
    /// item. The scroll view is reset before and after so it fits the new content.
    /// </summary>
    public void generateColors(goodsItemData _goodsItemData, basketskuItemSelf _basketskuItemSelf)
    {
        _uIScrollView_color.ResetPosition();
        for (int dataIndex = 0; dataIndex < _goodsItemData.clothesColorList.Count; dataIndex++)
        {
            colorItemData _colorItemData = _goodsItemData.clothesColorList[dataIndex];
            int col_index = dataIndex;
            GameObject colroItem = GameObject.Instantiate(colorPrefab);
            colroItem.transform.parent = ColorRoot;
            colroItem.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            colroItem.transform.localPosition = new Vector3(col_index * 110, 0, 0);
            colroItem.GetComponent<colorItemSelf>().toInit_basketsku(dataIndex, _colorItemData, _basketskuItemSelf);
        }
        _uIScrollView_color.ResetPosition();
    }

    public void clearSizeRoot()
    {
        myTools.DestroyChildFromParent(SizeRoot);
    }

    /// <summary>
    /// A first pass checks whether any size label is longer than 4 characters; if so, every chip
    /// uses the wide layout. For example, sizes S, M and XL give 90x90 chips 110 apart. Adding
    /// 160/84A (7 characters) makes all chips 120 wide and 130 apart, with font 18 for it since
    /// only labels over 7 characters get 16.
    /// </summary>
    public void generateSizes(goodsItemData temp_goodsItemData, basketskuItemSelf _basketskuItemSelf)
    {
        _uIScrollView_size.ResetPosition();
        bool isLong = false;
        for (int i = 0; i < temp_goodsItemData.clothesSizeList.Count; i++)
        {
            if (temp_goodsItemData.clothesSizeList[i].size.Length > 4)
            {
                isLong = true;
                break;
            }
        }
        for (int dataIndex = 0; dataIndex < temp_goodsItemData.clothesSizeList.Count; dataIndex++)
        {
            sizeItemData _sizeItemData = temp_goodsItemData.clothesSizeList[dataIndex];
            GameObject sizeItem = GameObject.Instantiate(sizePrefab);
            sizeItem.transform.parent = SizeRoot;
            sizeItem.transform.localScale = new Vector3(1, 1, 1);
            if (isLong)
            {
                sizeItem.GetComponent<UISprite>().width = 120;
                if (_sizeItemData.size.Length > 7)
                {
                    sizeItem.transform.GetComponentInChildren<UILabel>().fontSize = 16;
                }
                else
                {
                    sizeItem.transform.GetComponentInChildren<UILabel>().fontSize = 18;
                }
                sizeItem.transform.localPosition = new Vector3(dataIndex * 130, 0, 0);
            }
            else
            {
                sizeItem.GetComponent<UISprite>().width = 90;
                sizeItem.GetComponent<UISprite>().height = 90;
                sizeItem.transform.localPosition = new Vector3(dataIndex * 110, 0, 0);
            }

            sizeItem.GetComponent<sizeItemSelf>().toInit_basketsku(dataIndex, _sizeItemData, _basketskuItemSelf);
        }
        _uIScrollView_size.ResetPosition();
    }

    /// <summary>
    /// Linear search by itemno; returns the first match or -1.
    /// </summary>
    public int getIndex(goodsItemData _goodsItemData)
    {
        for (int dataIndex = 0; dataIndex < basketSkuDataList.Count; dataIndex++)
        {
            if (basketSkuDataList[dataIndex].itemno == _goodsItemData.itemno)
            {
                return dataIndex;
            }
        }
        return -1;
    }
    /// <summary>
    /// The 20-item cap and the toasts apply only when needtip is true, so silent adds can go past
    /// 20. Returns true only when a new itemno is appended; an existing itemno returns false. A
    /// successful add refreshes the goods-panel count label and basket marks.
    /// </summary>
    public bool addBasket(goodsItemData _goodsItemData, bool needtip = true)
    {
        if (needtip && basketSkuDataList.Count >= 20)
        {
            FindObjMgr.getConstantMgr()._toastMgr.toShow("你添加的衣服数量已达上限，你可以先试穿体验", -300);
            return false;
        }
        if (getIndex(_goodsItemData) == -1)
        {
            basketSkuDataList.Add(_goodsItemData);
            FindObjMgr.getConstantMgr()._GoodsMgr.updatebasketTipLabel(basketSkuDataList.Count);
            FindObjMgr.getConstantMgr()._GoodsMgr.UpdateBasketMark();
            if (needtip)
            {
                FindObjMgr.getConstantMgr()._toastMgr.toShow("添加成功！", -200);
            }
            return true;
        }
        else
        {
            if (needtip)
            {
                FindObjMgr.getConstantMgr()._toastMgr.toShow("已经存在，请勿重复添加！", -200);
            }
        }
        return false;
    }

    /// <summary>
    /// Removes the first entry with the same itemno and refreshes the same goods-panel label and
    /// marks; returns false when nothing matches.
    /// </summary>
    public bool removeBasket(goodsItemData _goodsItemData)
    {
        int index = getIndex(_goodsItemData);
        if (index != -1)
        {
            basketSkuDataList.RemoveAt(index);
            FindObjMgr.getConstantMgr()._GoodsMgr.updatebasketTipLabel(basketSkuDataList.Count);
            FindObjMgr.getConstantMgr()._GoodsMgr.UpdateBasketMark();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Storing fitYsTip on acceptance stops okBtn_OnClick from showing the prompt again; a declined
    /// prompt stores nothing and returns next time.
    /// </summary>
    private void fitysTipCallback(bool result)
    {
        if (result)
        {
            PlayerPrefs.SetString("fitYsTip", "ok_" + myTools.getTimeFlg());
        }
    }
    /// <summary>
    /// When neither firstys nor fitYsTip is saved, only the prompt is shown and nothing is fitted,
    /// so the button must be pressed again. Otherwise the centered item is checked by
    /// JudgeLimidBySzie: a failing size shows a toast and keeps the panel open. A passing size is
    /// sent to fitting as BasketFitPre, and the panel then closes, even when no item is centered.
    /// </summary>
    public void okBtn_OnClick()
    {
        if (!PlayerPrefs.HasKey("firstys") && !PlayerPrefs.HasKey("fitYsTip"))
        {
            FindObjMgr.getConstantMgr()._popTipMgr.toShow(PopTipMgr.PopTipType.FitYsTip);
            FindObjMgr.getConstantMgr()._popTipMgr._popTipCallback = fitysTipCallback;
        }
        else
        {
            if (centeredObject != null)
            {
                basketskuItemSelf _basketskuItemSelf = centeredObject.GetComponent<basketskuItemSelf>();
                if (!_basketskuItemSelf._goodsItemData.JudgeLimidBySzie())
                {
                    FindObjMgr.getConstantMgr()._toastMgr.toShow("当前尺码不适合模特身材,请选择合适尺码！", -300);
                    return;
                }
                FindObjMgr.getMainMgr().toFit(true);
                FindObjMgr.getConstantMgr()._fittingMgr.goodsItemDataToFit(_basketskuItemSelf._goodsItemData, FittingMgr.FitPreType.BasketFitPre);
            }
            toClose();
        }



    }


    /// <summary>
    /// Closes and marks the fitting flow as coming back from the basket (BasketPre).
    /// </summary>
    public void backBtn_OnClick()
    {
        toClose();
        FindObjMgr.getMainMgr()._fittingMgr.setFitPreType(FittingMgr.FitPreType.BasketPre);
    }

    public void skutogoodsBtn()
    {
        toClose();
        FindObjMgr.getMainMgr().toGoods(true);
    }

    /// <summary>
    /// Switches between card and tile layouts, updating the button sprite and caption. The existing
    /// items are moved by resetPos, and then the container being shown is cycled off and on.
    /// </summary>
    public void showBtn_click()
    {
        if (tileVertical.activeSelf)
        {
            tileVertical.SetActive(false);
            cardHorizontal.SetActive(true);
            myTools.setBtnSprite(showBtn, "tileshow");
            showBtn.GetComponentInChildren<UILabel>().text = "平铺式排列";
            resetPos(SKUShowStyle.CARD);
            cardHorizontal.SetActive(false);
            cardHorizontal.SetActive(true);
        }
        else
        {
            tileVertical.SetActive(true);
            cardHorizontal.SetActive(false);
            myTools.setBtnSprite(showBtn, "cardshow");
            showBtn.GetComponentInChildren<UILabel>().text = "卡片式排列";
            resetPos(SKUShowStyle.TILE);
            tileVertical.SetActive(false);
            tileVertical.SetActive(true);

        }

    }

    /// <summary>
    /// Uses the same positions, scales and roots as the two generate methods, but moves the
    /// existing objects and updates their show style instead of creating new ones.
    /// </summary>
    public void resetPos(SKUShowStyle _style)
    {
        for (int i = 0; i < basketSkuItemList.Count; i++)
        {
            GameObject targetgo = basketSkuItemList[i];
            if (_style == SKUShowStyle.CARD)
            {
                int dataIndex = i;
                int row_index = i / 1;
                int col_index = i % 1;
                targetgo.transform.parent = cardRoot;
                targetgo.transform.localScale = new Vector3(1, 1, 1);
                targetgo.transform.localPosition = new Vector3(530 * i, 0, 0);
                targetgo.GetComponent<basketskuItemSelf>().setShowStyle(_style);
            }
            else
            {
                int dataIndex = i;
                int row_index = i / 2;
                int col_index = i % 2;
                targetgo.transform.parent = tileRoot;
                targetgo.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
                targetgo.transform.localPosition = new Vector3(col_index == 0 ? -180 : 180, -row_index * Dis_H, 0);
                targetgo.GetComponent<basketskuItemSelf>().setShowStyle(_style);
            }

        }
        FindObjMgr.getConstantMgr().setMatchCameraActive(false);
    }

    /// <summary>
    /// Forces card layout and centers the list on the given item.
    /// </summary>
    public void toCardLogic(GameObject target)
    {
        tileVertical.SetActive(false);
        cardHorizontal.SetActive(true);
        myTools.setBtnSprite(showBtn, "tileshow");
        showBtn.GetComponentInChildren<UILabel>().text = "平铺式排列";
        resetPos(SKUShowStyle.CARD);
        cardHorizontal.SetActive(false);
        cardHorizontal.SetActive(true);
        _UICenterOnChild.CenterOn(target.transform);
    }
}
