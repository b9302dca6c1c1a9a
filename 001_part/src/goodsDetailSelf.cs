/*
 * Runs the product detail panel. toShow fills the labels from a goodsItemData, lays out the colour
 * and size grids and sizes the background around them, shows the panel, sends a view statistic and
 * requests SKU data once per item so the price can be refreshed from it. The colour swatches and
 * size items are created under ColorRoot and SizeRoot and are given this panel; the colour
 * swatches write the chosen colorIndex back into the shared goodsItemData, which the buy, basket
 * and fitting buttons read. Detail images are built only when the detail tab opens, chained to
 * download one after another, and destroyed by the info tab or toClose. toShow adds children
 * without clearing the roots, so it relies on toClose having run since the last show.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 商品详情界面的脚本类，放在商品详情界面的根物体上
/// </summary>
public class goodsDetailSelf : MonoBehaviour
{
    #region 界面相应控件

    /// <summary>
    /// 商品详情界面的主贴图
    /// </summary>
    public UITexture mainIcon;
    /// <summary>
    /// 与商品详情界面的商品名相关的文本框
    /// </summary>
    public UILabel nameLabel;
    /// <summary>
    /// 与商品详情界面的商品ID相关的文本框
    /// </summary>
    public UILabel IDLabel;
    /// <summary>
    /// 与商品详情界面的商品价格相关的文本框
    /// </summary>
    public UILabel priceLabel;
    /// <summary>
    /// 加入试衣篮文本
    /// </summary>
    public UILabel addbasketLabel;
    /// <summary>
    /// 加入试衣篮的背景框，更换颜色
    /// </summary>
    public UISprite addbasketBg;
    /// <summary>
    /// 立即购买按钮
    /// </summary>
    public UILabel detailbuyLabel;
    /// <summary>
    /// 立即购买的背景框，更换颜色
    /// </summary>
    public UISprite detailbuybg;
    /// <summary>
    /// 商品详情界面的颜色Root
    /// </summary>
    public Transform ColorRoot;
    /// <summary>
    /// 商品详情界面的颜色的预制物
    /// </summary>
    public GameObject colorPrefab;
    /// <summary>
    /// 商品详情界面的尺码Root
    /// </summary>
    public Transform SizeRoot;
    /// <summary>
    /// 商品详情界面的尺码的预制物
    /// </summary>
    public GameObject sizePrefab;
    /// <summary>
    /// 商品详情界面的详情图Root
    /// </summary>
    public Transform DetailRoot;
    /// <summary>
    /// 商品详情界面的详情图的预制物
    /// </summary>
    public GameObject detailPrefab;
    /// <summary>
    /// 商品详情界面的详情图存在的ScrollView
    /// </summary>
    public UIScrollView scrollView_d;
    /// <summary>
    /// 商品信息Label
    /// </summary>
    public UILabel goodsinfoLabel;
    /// <summary>
    /// 细节图Label
    /// </summary>
    public UILabel detailLabel;
    /// <summary>
    /// 详情图Body
    /// </summary>
    public GameObject detailTexBG;
    /// <summary>
    /// 商品详情背景图
    /// </summary>
    public GameObject goodsDetailBG;
    #endregion

    #region 变量
    /// <summary>
    /// 商品单件状态 true 在售 false售罄
    /// </summary>
    public bool isonsale;
    /// <summary>
    /// 颜色行数
    /// </summary>
    int colorH;
    /// <summary>
    /// 每行尺码个数
    /// </summary>
    int sizeLineCount = 6;
    /// <summary>
    /// 尺码行数
    /// </summary>
    int sizeH;
    /// <summary>
    /// 尺码是否可以横向展示
    /// </summary>
    bool IsLengthSize = false;
    /// <summary>
    /// 商品信息的相关类
    /// </summary>
    public goodsItemData _goodsItemData;



    #endregion

    #region 详情图存储List
    /// <summary>
    /// 商品详情图存储列表
    /// </summary>
    public List<GameObject> detailsObjList = new List<GameObject>();


    #endregion

    #region Unity3D事件

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    #endregion

    #region 商品单件详情动态展开及收放
    /// <summary>
    /// 展开商品详情界面的方法
    /// </summary>
    /// <param name="tempgoodsItemData">商品信息类的对象</param>
    /// <param name="iconTex">商品的主图缓存对象</param>
    /// <param name="isNeedTweenScale">是否需要Tween动画</param>
    public void toShow(goodsItemData tempgoodsItemData, Texture iconTex, bool isNeedTweenScale = true)
    {

        // Stored first because everything below, swatch init included, reads _goodsItemData.
        _goodsItemData = tempgoodsItemData;
        //将详情Label附赠
        detailLabel.gameObject.SetActive(_goodsItemData.detailsCount > 0);

        //商品名称，详情内部使用去掉版本号的名称使用如图：T恤 短袖
        nameLabel.text = _goodsItemData.getTitle(false);

        //商品ID
        IDLabel.text = _goodsItemData.itemno;
        //商品单价
        if (_goodsItemData.sellStatus == "onsale") //在售
        {
            // The caption is the UILabel on the price label's parent; it reads "价格" here and the
            // sold-out text otherwise, while the price label itself is hidden when sold out.
            isonsale = true;
            priceLabel.transform.parent.GetComponent<UILabel>().text = "价格";
            priceLabel.gameObject.SetActive(true);
            priceLabel.text = "¥ " + _goodsItemData.price;
            detailbuyLabel.text = "立即购买";
            detailbuybg.color = myTools.getColor255To1(new Color(255f, 0f, 0f, 255f));
        }
        else //售罄
        {
            isonsale = false;
            priceLabel.transform.parent.GetComponent<UILabel>().text = "商品已售罄";
            priceLabel.gameObject.SetActive(false);
            detailbuyLabel.text = "商品已售罄";
            detailbuybg.color = myTools.getColor255To1(new Color(222f, 222f, 222f, 255f));
        }
        //这里以后考虑归类方式放在对象中可以取尺码/颜色信息不用这样判断多次
        colorH = (_goodsItemData.clothesColorList.Count - 1) / 6;
        // These fields keep values from the last shown item, so they are reset before each scan.
        IsLengthSize = false;
        sizeLineCount = 6;
        for (int i = 0; i < _goodsItemData.clothesSizeList.Count; i++)
        {
            // A single size longer than 4 characters switches every size to the wide layout of 4
            // per row.
            if (_goodsItemData.clothesSizeList[i].size.Length > 4)
            {
                IsLengthSize = true;
                break;
            }
        }
        //如果长尺码 例如 S BIG
        if (IsLengthSize)
        {
            sizeLineCount = 4;
        }

        // colorH and sizeH count rows beyond the first: 7 colours give (7-1)/6 = 1, 6 give 0; 9
        // wide sizes give (9-1)/4 = 2; an empty list gives (0-1)/6 = 0 in integer division.
        sizeH = (_goodsItemData.clothesSizeList.Count - 1) / sizeLineCount;

        //修改商品信息位置
        SizeRoot.localPosition = new Vector3(-300, -180 - (colorH) * 85, 0);
        // Each extra row shifts content down by 85: with colorH 1 and sizeH 2 the size root sits
        // at y -265 and the price block at -525.
        priceLabel.transform.parent.localPosition = new Vector3(-300, -270 - (colorH + sizeH) * 85, 0);

        // The background grows 85 per extra row and moves up by half of it with integer division:
        // 3 extra rows give height 1117 and y 478 + 127 = 605.
        goodsDetailBG.GetComponent<UISprite>().height = 862 + (colorH + sizeH) * 85;
        goodsDetailBG.transform.localPosition = new Vector3(0, 478 + (colorH + sizeH) * 85 / 2, 0);
        //添加颜色
        generateColors(_goodsItemData);

        //添加尺码
        generateSizes(_goodsItemData);

        // Activated only after the swatches exist, so they are already in place when the panel
        // appears.
        this.gameObject.SetActive(true);

        //设置商品大图，添加判断防止主图未加载成功
        if (iconTex != null)
        {
            // A null texture leaves mainIcon as it was; after toClose that is empty.
            mainIcon.mainTexture = iconTex;
        }
        //判断是否加入试衣篮的文本显示
        int tempIndex = FindObjMgr.getConstantMgr()._basketSKUMgr.getIndex(_goodsItemData);
        // getIndex returns -1 when the item is not in the basket, which selects the add label and
        // red background.
        if (tempIndex == -1)
        {
            addbasketLabel.text = "加入试衣篮";
            addbasketBg.color = myTools.getColor255To1(new Color(255f, 0f, 0f, 255f));
        }
        else
        {
            addbasketLabel.text = "已加入试衣篮";
            addbasketBg.color = myTools.getColor255To1(new Color(222f, 222f, 222f, 255f));
        }

        // Either plays the opening tween or jumps straight to full scale.
        if (isNeedTweenScale == true)
        {
            goodsDetailBG.GetComponent<TweenScale>().PlayForward();
        }
        else
        {
            goodsDetailBG.transform.localScale = new Vector3(1, 1, 1);
        }
        //UI统计

        string tempJson_ClothScan = PhpElravexApi.getInstance().getJson_ClothScan(_goodsItemData.itemno,"");
        // A view statistic is sent on every show, whether or not SKU data is cached.
        PhpElravexApi.getInstance().ClothScan(tempJson_ClothScan);

        //为了不扎堆请求Sku信息，只请求一次
        if (!_goodsItemData.isSkuLoad)
        {
            // isSkuLoad is set only on code "1" with data. "ERROR" replies, parse errors and other
            // codes leave it false, so the next open asks again. The reply is the asked item's,
            // which may no longer be the one shown.
            NordedexApi.getInstance().getSkuInfo("", _goodsItemData.itemno, (string result) =>
            {
                if (result == "ERROR")
                {
                    return;
                }
                try
                {
                    //保存Sku信息
                    DeSkuInfo mSkuInfo = JsonUtility.FromJson<DeSkuInfo>(result);
                    if (mSkuInfo.code == "1" && (mSkuInfo.data != null))
                    {
                        tempgoodsItemData.skuList = mSkuInfo.data;
                        tempgoodsItemData.isSkuLoad = true;
                        //刷新价格
                        if (tempgoodsItemData == _goodsItemData)
                        {
                            // Compared by reference, so the price is refreshed only if this panel
                            // still holds the very object that was asked about.
                            updatePrice();
                        }
                    }
                }
                catch (System.Exception e)
                {
                    Debug.LogError(e.Message);
                }
            });
        }
        else
        {
            // SKU data is already cached, so the price is refreshed right away.
            updatePrice();
        }
    }

    /// <summary>
    /// 清掉商品信息，同时关闭商品详情界面
    /// </summary>
    public void toClose()
    {
        //清理商品详情界面颜色控件
        clearColorRoot();
        //清理商品详情界面尺码控件
        clearSizeRoot();
        //清理商品详情的主图缓存
        mainIcon.mainTexture = null;
        //清理商品详情的信息动态菜单
        setMainBtnSelectEffect(goodsinfoLabel, true);
        // Closing returns the tabs to the info tab selected.
        setMainBtnSelectEffect(detailLabel, false);

        //清理商品详情界面的详情控件
        clearDetails();

        //清理商品详情界面的详情缓存列表
        detailsObjList.Clear();

        //将详情图Body设置不显示
        detailTexBG.SetActive(false);
        //清理完成后关闭动画
        goodsDetailBG.GetComponent<TweenScale>().ResetToBeginning();

        //关闭界面
        this.gameObject.SetActive(false);

        // Frees assets no longer referenced, such as the main and detail textures cleared above.
        Resources.UnloadUnusedAssets();
    }
    #endregion

    #region 商品单件详情颜色控件的添加及清理
    /// <summary>
    /// 清理商品详情界面颜色控件
    /// </summary>
    public void clearColorRoot()
    {
        // Walks backwards because DestroyImmediate removes the child at once and would shift the
        // indices of a forward loop.
        for (int i = ColorRoot.childCount - 1; i >= 0; i--)
        {
            GameObject tempChild = ColorRoot.GetChild(i).gameObject;
            // The swatch stops its download before its GameObject is destroyed.
            tempChild.GetComponent<colorItemSelf>().toDestory();
            DestroyImmediate(tempChild);
            tempChild = null;
        }
    }
    /// <summary>
    /// 生成商品详情界面颜色控件
    /// </summary>
    /// <param name="temp_goodsItemData">商品信息类的对象</param>
    public void generateColors(goodsItemData temp_goodsItemData)
    {
        for (int i = 0, length = temp_goodsItemData.clothesColorList.Count; i < length; i++)
        {
            colorItemData colorItemdata = temp_goodsItemData.clothesColorList[i];
            // Six per row: i = 7 gives x 1, y 1 and a position of (197, -70).
            int x = i % 6;
            int y = i / 6;
            GameObject tmp = Instantiate(colorPrefab) as GameObject;
            tmp.transform.parent = ColorRoot;
            tmp.transform.localScale = new Vector3(1, 1, 1);
            tmp.transform.localPosition = new Vector3(112 + x * 85, (0 - y) * 70, 0);

            // Passing this lets the swatch read _goodsItemData and report clicks back here.
            tmp.GetComponent<colorItemSelf>().toInit_goodsdetail(i, colorItemdata, this);
        }
    }
    #endregion

    #region 商品详情界面尺码控件的添加及清理
    /// <summary>
    /// 清理商品详情界面尺码控件
    /// </summary>
    public void clearSizeRoot()
    {
        myTools.DestroyChildFromParent(SizeRoot);
    }
    /// <summary>
    /// 生成商品详情界面尺码控件
    /// </summary>
    /// <param name="temp_goodsItemData">商品信息类的对象</param>
    public void generateSizes(goodsItemData temp_goodsItemData)
    {
        for (int i = 0; i < temp_goodsItemData.clothesSizeList.Count; i++)
        {
            sizeItemData sizeitemdata = temp_goodsItemData.clothesSizeList[i];
            // In the wide layout i = 5 gives x 1, y 1 and a position of (268, -70).
            int x = i % sizeLineCount;
            int y = i / sizeLineCount;

            GameObject tmp = Instantiate(sizePrefab) as GameObject;
            tmp.transform.parent = SizeRoot;
            tmp.transform.localScale = new Vector3(1, 1, 1);
            //如果是繁复尺码请求此处
            if (IsLengthSize)
            {
                tmp.GetComponent<UISprite>().width = 120;
                // Sizes longer than 7 characters get the smaller 16 font to fit the 120-wide cell.
                if (sizeitemdata.size.Length > 7)
                {
                    tmp.transform.GetComponentInChildren<UILabel>().fontSize = 16;
                }
                else
                {
                    tmp.transform.GetComponentInChildren<UILabel>().fontSize = 18;
                }
                tmp.transform.localPosition = new Vector3(138 + x * 130, (0 - y) * 70, 0);
            }
            else
            {
                tmp.transform.localPosition = new Vector3(112 + x * 85, (0 - y) * 70, 0);
            }


            // Each size item gets its index, its data and this panel.
            tmp.GetComponent<sizeItemSelf>().toInit(i, sizeitemdata, this);
        }
    }
    #endregion

    #region 商品详情界面详情图控件的添加及清理

    /// <summary>
    /// 清理商品详情界面的详情控件
    /// </summary>
    public void clearDetails()
    {
        // Reverse order for the same reason as clearColorRoot; each image stops its download
        // before destruction.
        for (int i = DetailRoot.childCount - 1; i >= 0; i--)
        {
            GameObject tempChild = DetailRoot.GetChild(i).gameObject;
            tempChild.GetComponent<detailItemSelf>().destroyTex();
            DestroyImmediate(tempChild);
            tempChild = null;
        }
        // Puts the scroll view back to its start once the images are gone.
        scrollView_d.ResetPosition();
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// 生成商品详情界面详情控件
    /// </summary>
    /// <param name="temp_goodsItemData">对应商品的信息对象</param>
    public void generateDetaiitem(goodsItemData temp_goodsItemData)
    {
        // Clears earlier images first, so reopening the detail tab does not stack a second set.
        clearDetails();
        detailsObjList.Clear();
        int _temp = 0;
        for (int i = 0; i < temp_goodsItemData.detailsCount; i++)
        {
            _temp = i;
            // Two per row: i = 3 gives x 1, y 1 and a position of (160, -320).
            int y = _temp / 2;
            int x = _temp % 2;


            GameObject tmp = Instantiate(detailPrefab) as GameObject;
            tmp.transform.parent = DetailRoot;
            tmp.transform.localScale = new Vector3(1, 1, 1);
            tmp.transform.localPosition = new Vector3(x == 0 ? -160 : 160, (0 - y) * 320, 0);
            // Only index 0 starts downloading in toInit; the rest are started through the chain.
            tmp.GetComponent<detailItemSelf>().toInit(temp_goodsItemData, i, null);
            if (i > 0)
            {
                // Links the previous image to this one, so images download in list order.
                detailsObjList[i - 1].GetComponent<detailItemSelf>().setnextdetailItemSelf(tmp.GetComponent<detailItemSelf>());
            }
            detailsObjList.Add(tmp);

        }
        // Resets the scroll view after the new images are in place.
        scrollView_d.ResetPosition();
    }

    #endregion

    #region 详情界面信息的更新

    /// <summary>
    /// 设置商品详情界面的商品主图
    /// </summary>
    /// <param name="_tex">待设置的纹理</param>
    public void setMainIcon(Texture _tex)
    {
        mainIcon.mainTexture = _tex;
    }
    /// <summary>
    /// 刷新商品价格
    /// </summary>
    public void updatePrice()
    {
        // Nothing changes until SKU data has loaded with at least one entry; short-circuiting
        // keeps skuList from being read before then.
        if (_goodsItemData.isSkuLoad && _goodsItemData.skuList.Count > 0)
        {
            string _price = _goodsItemData.getskuprice();
            // An empty or "0" SKU price counts as sold out even when the status is "onsale".
            if (_goodsItemData.sellStatus == "onsale" && _price != string.Empty && _price != "0") //在售
            {
                isonsale = true;
                priceLabel.transform.parent.GetComponent<UILabel>().text = "价格";
                priceLabel.gameObject.SetActive(true);
                priceLabel.text = "¥ " + _price;
                detailbuyLabel.text = "立即购买";
                detailbuybg.color = myTools.getColor255To1(new Color(255f, 0f, 0f, 255f));
            }
            else //售罄
            {
                isonsale = false;
                priceLabel.transform.parent.GetComponent<UILabel>().text = "商品已售罄";
                priceLabel.gameObject.SetActive(false);

                detailbuyLabel.text = "商品已售罄";
                detailbuybg.color = myTools.getColor255To1(new Color(222f, 222f, 222f, 255f));
            }
        }
    }
    /// <summary>
    /// 设置商品信息看图界面的动态菜单按钮动态效果
    /// </summary>
    /// <param name="_label">待设置的文本框</param>
    /// <param name="beslect">true为选中，反之非选中</param>
    private void setMainBtnSelectEffect(UILabel _label, bool beslect = false)
    {
        if (beslect)
        {
            _label.color = myTools.getColor255To1(new Color(54f, 57f, 75f, 255f));
            _label.fontSize = 26;
            // Each tab label needs a child named "line"; Find returning null would throw here.
            _label.transform.Find("line").gameObject.SetActive(true);
        }
        else
        {
            _label.color = myTools.getColor255To1(new Color(147f, 154f, 157f, 255f));
            _label.fontSize = 20;
            _label.transform.Find("line").gameObject.SetActive(false);
        }
    }
    #endregion

    #region 商品详情界面自身按钮点击事件


    #region 商品详情界面的底部功能菜单多按钮控制
    /// <summary>
    /// 退出按钮的点击
    /// </summary>
    public void XBtn_OnClick()
    {
        // Closing goes through toClose, so all swatches and images are destroyed.
        toClose();
    }
    /// <summary>
    /// 商品信息按钮点击
    /// </summary>
    public void infoBtn_OnClick()
    {
        setMainBtnSelectEffect(goodsinfoLabel, true);
        setMainBtnSelectEffect(detailLabel, false);

        // The info tab destroys the detail images, so opening the detail tab again rebuilds them
        // and downloads anew.
        detailTexBG.SetActive(false);
        clearDetails();
        detailsObjList.Clear();
    }
    /// <summary>
    /// 商品看图按钮点击
    /// </summary>
    public void detailBtn_OnClick()
    {
        setMainBtnSelectEffect(goodsinfoLabel, false);
        setMainBtnSelectEffect(detailLabel, true);
        detailTexBG.SetActive(true);

        // Built from the panel's current item each time the tab is opened.
        generateDetaiitem(_goodsItemData);
    }

    /// <summary>
    /// 试衣间引导弹窗回调
    /// </summary>
    /// <param name="result"></param>
    private void fitysTipCallback(bool result)
    {
        if (result)
        {
            // Stores "ok_" plus getTimeFlg only on a positive answer; once the key exists the tip
            // is no longer shown.
            PlayerPrefs.SetString("fitYsTip","ok_"+ myTools.getTimeFlg());
        }
    }
    /// <summary>
    /// 商品试穿按钮点击（重大UI统计）
    /// </summary>
    public void detailfitBtn_OnClick()
    {
        //判断是否第一次试衣
        if (!PlayerPrefs.HasKey("firstys") && !PlayerPrefs.HasKey("fitYsTip"))
        {
            // The first-time tip appears while neither key exists; the fitting itself waits for
            // another press of the button.
            FindObjMgr.getConstantMgr()._popTipMgr.toShow(PopTipMgr.PopTipType.FitYsTip);
            FindObjMgr.getConstantMgr()._popTipMgr._popTipCallback = fitysTipCallback;
            return;
        }
        else if (!_goodsItemData.JudgeLimidBySzie())
        {
            // An item whose current size fails JudgeLimidBySzie cannot be tried on and the panel
            // stays open.
            FindObjMgr.getConstantMgr()._toastMgr.toShow("当前尺码不适合模特身材,请选择合适尺码！", -300, 2f);
            return;
        }

        //商品详情界面关闭
        toClose();
        //根据当前选择的尺码，加入试衣篮
        FindObjMgr.getConstantMgr()._basketSKUMgr.addBasket(_goodsItemData, false); //根据当前选择的尺码，加入试衣篮

        //切换场景
        FindObjMgr.getMainMgr().toFit(true);

        //对商品信息再做下解析
        FindObjMgr.getConstantMgr()._fittingMgr.goodsItemDataToFit(_goodsItemData, FittingMgr.FitPreType.GoodsDetail, _goodsItemData.itemno);
    }
    /// <summary>
    /// 商品搭配按钮的点击
    /// </summary>
    public void detailmatchBtn_OnClick()
    {
        //回到最新的搭配界面
        FindObjMgr.getConstantMgr()._loadMgr.toShow("");
        // A loading overlay is shown before the request and closed at the start of the callback.
        NordedexApi.getInstance().getmatchsByitemno(FittingMgr.sexStr, _goodsItemData.itemno, (string result) =>
        {
            Debug.Log("getmatchsByitemno>>>result:" + result);
            try
            {

                // Closed first inside the try, so it is removed even when parsing below throws.
                FindObjMgr.getConstantMgr()._loadMgr.toClose();
                DeMatchData m_DeMatchData = JsonUtility.FromJson<DeMatchData>(result);
                // This reply's code is compared as a number, while the SKU reply's code is
                // compared as the string "1".
                if (m_DeMatchData.code == 1)
                {
                    if (m_DeMatchData.data.Count > 0)
                    {
                        // The panel closes only when matches were found; otherwise it stays open
                        // with a toast.
                        toClose();
                        FindObjMgr.getConstantMgr()._matchDisPlayMgr.displaymatchDataList = m_DeMatchData.data;
                        FindObjMgr.getConstantMgr()._matchDisPlayMgr.toShow_clothmatch();
                    }
                    else
                    {
                        FindObjMgr.getConstantMgr()._toastMgr.toShow(m_DeMatchData.msg, -300, 2f);
                    }

                }
                else
                {
                    FindObjMgr.getConstantMgr()._toastMgr.toShow(m_DeMatchData.msg, -300, 2f);
                }
            }
            catch (System.Exception e)
            {
                // Any parse or display exception ends in a generic toast.
                FindObjMgr.getConstantMgr()._toastMgr.toShow("未找到合适搭配", -400, 2f);
                Debug.LogError("getmatchsByitemno>>>e.Message:" + e.Message);
            }
        });
    }
    #endregion
    /// <summary>
    /// 加入试衣篮的按钮点击
    /// </summary>
    public void addbasketBtn_OnClick()
    {

        // Same size check as the fitting button, made before the basket is touched.
        if (!_goodsItemData.JudgeLimidBySzie())
        {
            FindObjMgr.getConstantMgr()._toastMgr.toShow("当前尺码不适合模特身材,请选择合适尺码！", -300, 2f);
            return;
        }
        // The label changes only when addBasket added the cloth: not for a repeat, nor at the cap of 20.
        if (FindObjMgr.getConstantMgr()._basketSKUMgr.addBasket(_goodsItemData))
        {
            addbasketLabel.text = "已加入试衣篮";
            addbasketBg.color = myTools.getColor255To1(new Color(222f, 222f, 222f, 255f));
        }
    }

    /// <summary>
    /// 立即购买按钮的点击（重大统计）
    /// </summary>
    public void detailbuyBtn_OnClick()
    {
        //添加现货状态显示
        if (!isonsale)
        {
            // Sold out, either from sellStatus or from an SKU price that updatePrice found empty
            // or "0", blocks the purchase.
            FindObjMgr.getConstantMgr()._toastMgr.toShow("商品已售罄！", -500, 2f);
            return;
        }
        //再商品详情界面选择尺码
        //传输颜色 color=icon  + 对应SKU的color="1c 深蓝"
        //传输尺码 size=”S"----需要根据场景修改不同的SKU进行传输
        string colorStr = _goodsItemData.clothesColorList[_goodsItemData.colorIndex].color.Split(' ')[0];
        // The size is taken from getSizeIndex in the same item data the size items use.
        string sizeStr = _goodsItemData.clothesSizeList[_goodsItemData.getSizeIndex()].sizedesc;

        // When isNumberic rejects the colour prefix, an empty cid goes into both the URL and the
        // buy record.
        if (!myTools.isNumberic(colorStr))
        {
            colorStr = string.Empty;
        }

        string ysuid = myTools.getIDValue(_goodsItemData.url);
        string goods_id = _goodsItemData.itemno;

        //uuid 前5位
        string gd = U3DClient.myID;
        // Same five-character cut of myID as the row buy button.
        if (U3DClient.myID.Length > 5)
        {
            gd = U3DClient.myID.Substring(0, 5);
        }

        // The position tag here is fixed as "cloth_detail".
        string newurl = ConstantMgr.domain + "/app/pcbuy.html?goods_id=" + goods_id + "&" + ysuid + "&gd=" + gd + "&vn=" + ConstantMgr.curVersion + "&pos=cloth_detail" + "&cid=" + colorStr + "&sid=" + sizeStr + "&pla=" + ConstantMgr.G_Platform;
        Debug.LogError("newurl:" + newurl);

        Application.OpenURL(newurl);


        // Unlike the row buy button, this record carries the colour and size sent in the URL.
        string tempJson_BuyRecord = PhpElravexApi.getInstance().getJson_BuyRecord(goods_id, colorStr, sizeStr, "cloth_detail");
        PhpElravexApi.getInstance().BuyRecord(tempJson_BuyRecord);
    }




    #endregion

}
