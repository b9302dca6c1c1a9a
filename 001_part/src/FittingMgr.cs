using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityExtension;

/// <summary>
/// The fitting screen: the model with what it wears (upCloth on top, kuCloth below) and the basket
/// strip. A garment goes on by having the render server fit it to the body (U3DClient's
/// WorkThread, on a thread of its own) and then loading the mesh the render made. An outfit's
/// pieces go on one after the other.
/// </summary>
public class FittingMgr : MonoBehaviour
{
    /// <summary>
    /// Where the fitting screen was entered from, which its back button returns to.
    /// </summary>
    public enum FitPreType
    {
        BasketFitPre,
        BasketPre,
        GoodsDetail,
        GoodsPre,
        MatchFitPre,
        MatchPre
    }

    public static string sexStr = "female";

    public BasketMgr _basketMgr;//试衣篮
    public GameObject togoodsPanel;//试衣篮为空时去添加衣服的提示

    //穿在模特身上的衣服
    [NonSerialized] public GameObject upCloth;
    [NonSerialized] public GameObject kuCloth;

    public FitPreType curFitPreType = FitPreType.MatchPre;
    private string preItemno = string.Empty;

    //等待试穿的衣服（搭配的各件）
    private List<goodsItemData> fitQueue = new List<goodsItemData>();
    private FitInfo curFitInfo;
    private string curObjURL = string.Empty;
    private int curFitSex;
    private Thread renderThread;
    private bool IsRendering = false;
    //由渲染线程设置
    private volatile bool IsConnected = false;
    private volatile bool IsFailConnect = false;

    private UnityDownLoad objDownLoad = new UnityDownLoad();
    private UnityDownLoad mapDownLoad = new UnityDownLoad();

    void Start()
    {

    }

    /// <summary>
    /// Follows the render while its thread runs; once the thread has ended, every value it sets is
    /// final, and a Done from the renderer (U3DClient.renderisDone) loads the result.
    /// </summary>
    void Update()
    {
        if (!IsRendering)
        {
            return;
        }
        if (renderThread.IsAlive)
        {
            if (IsConnected)
            {
                int progress = (int)(Mathf.Clamp01(U3DClient.rendProgress) * 100);
                FindObjMgr.getConstantMgr()._loadMgr.updateContent("试穿中..." + progress + "%");
            }
            return;
        }
        IsRendering = false;
        // Left clear, as main's own render leaves it, so that main's next render waits for its own.
        GlobalData.renderisDone = false;
        // A render asked for before a sex switch does not fit the new model.
        if (curFitSex != GlobalData.SEX)
        {
            fitQueue.Clear();
            FindObjMgr.getConstantMgr()._loadMgr.toClose();
            return;
        }
        if (U3DClient.renderisDone)
        {
            loadRenderCloth(curFitInfo, curObjURL);
        }
        else
        {
            Debug.LogError("FittingMgr>>>GlobalData.Error:" + GlobalData.Error);
            fitFail(IsFailConnect ? "网络连接失败，请重试！" : "试穿失败，请重试！");
        }
    }

    public void setScale(float scale = 1f)
    {
        transform.localScale = new Vector3(scale, scale, scale);
    }

    public void toShow()
    {
        gameObject.SetActive(true);
    }

    public void toClose()
    {
        togoodsPanel.SetActive(false);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The worn clothes belong to the model mainMgr is replacing, so they go with it.
    /// </summary>
    public void setSex(int sex)
    {
        fitQueue.Clear();
        destroyCloth(upCloth);
        destroyCloth(kuCloth);
        upCloth = null;
        kuCloth = null;
    }

    public void setFitPreType(FitPreType _fitPreType)
    {
        curFitPreType = _fitPreType;
    }

    /// <summary>
    /// Puts one garment on, in the colour and size picked in it. rem_itemno is the goods detail to
    /// reopen on the way back.
    /// </summary>
    public void goodsItemDataToFit(goodsItemData _goodsItemData, FitPreType _fitPreType, string rem_itemno = "")
    {
        setFitPreType(_fitPreType);
        preItemno = rem_itemno;
        if (IsRendering)
        {
            FindObjMgr.getConstantMgr()._toastMgr.toShow("正在试穿，请稍候！", -300f);
            return;
        }
        fitQueue.Clear();
        toFit(_goodsItemData.toClone(true));
    }

    /// <summary>
    /// Dresses the model in an outfit's pieces, in place of what it wears. An outfit whose pieces
    /// have not come yet fetches them once (getMatchData).
    /// </summary>
    public void matchtoFitting(matchItemData _matchItemData, FitPreType _fitPreType)
    {
        setFitPreType(_fitPreType);
        if (IsRendering)
        {
            FindObjMgr.getConstantMgr()._toastMgr.toShow("正在试穿，请稍候！", -300f);
            return;
        }
        List<goodsItemData> models_clothesList = _matchItemData.models_clothesList;
        if (models_clothesList != null && models_clothesList.Count > 0)
        {
            dressMatch(models_clothesList);
            return;
        }
        if (_matchItemData.ishaveload != 0)
        {
            FindObjMgr.getConstantMgr()._toastMgr.toShow("当前服装制作中", -300f);
            return;
        }
        FindObjMgr.getConstantMgr()._loadMgr.toShow();
        NordedexApi.getInstance().getMatchData(sexStr, _matchItemData.match_ids, (result) =>
        {
            FindObjMgr.getConstantMgr()._loadMgr.toClose();
            try
            {
                if (result != "ERROR")
                {
                    DeMatchData deMatchData = JsonUtility.FromJson<DeMatchData>(result);
                    if (deMatchData.code == 1 && deMatchData.data.Count > 0)
                    {
                        _matchItemData.ishaveload = 1;
                        _matchItemData.match_clothesList = deMatchData.data[0].match_clothesList;
                        _matchItemData.models_clothesList = deMatchData.data[0].models_clothesList;
                        if (_matchItemData.models_clothesList != null && _matchItemData.models_clothesList.Count > 0)
                        {
                            dressMatch(_matchItemData.models_clothesList);
                            return;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("matchtoFitting>>>e.Message:" + e.Message);
            }
            FindObjMgr.getConstantMgr()._toastMgr.toShow("当前服装制作中", -300f);
        });
    }

    void dressMatch(List<goodsItemData> models_clothesList)
    {
        destroyCloth(upCloth);
        destroyCloth(kuCloth);
        upCloth = null;
        kuCloth = null;
        setLeg();
        fitQueue.Clear();
        for (int i = 0; i < models_clothesList.Count; i++)
        {
            fitQueue.Add(models_clothesList[i].toClone(true));
        }
        fitNext();
    }

    void fitNext()
    {
        if (fitQueue.Count > 0)
        {
            goodsItemData next = fitQueue[0];
            fitQueue.RemoveAt(0);
            toFit(next);
        }
        else
        {
            FindObjMgr.getConstantMgr()._loadMgr.toClose();
        }
    }

    /// <summary>
    /// A bottom (up 1) goes to kuCloth, anything else to upCloth. The same garment in the same
    /// colour and size already worn is not rendered again.
    /// </summary>
    void toFit(goodsItemData _goodsItemData)
    {
        FitInfo _fitInfo = new FitInfo();
        _fitInfo._goodsItemData = _goodsItemData;
        _fitInfo.clothKind = _goodsItemData.up == 1 ? 1 : 0;
        _fitInfo.sizeIndex = _goodsItemData.getSizeIndex();
        _fitInfo.colorIndex = _goodsItemData.colorIndex;
        _fitInfo.clothName = _goodsItemData.getFullName();
        _fitInfo.curCoat = string.Empty;

        GameObject worn = _fitInfo.clothKind == 1 ? kuCloth : upCloth;
        if (worn != null)
        {
            FitInfo wornInfo = worn.GetComponent<fitclothItemSelf>()._fitInfo;
            if (wornInfo.clothName == _fitInfo.clothName && wornInfo.sizeIndex == _fitInfo.sizeIndex && wornInfo.colorIndex == _fitInfo.colorIndex)
            {
                fitNext();
                return;
            }
        }

        curFitInfo = _fitInfo;
        curFitSex = GlobalData.SEX;
        GlobalData.clothName = _fitInfo.clothName;
        GlobalData.sizeID = _fitInfo.sizeIndex;
        GlobalData.G_curClothKind = _fitInfo.clothKind;
        GlobalData.G_curCoat = _fitInfo.curCoat;
        GlobalData.serverID = 0; // the current goods carry no server id: 0, as updatePriceMgr's render list sends
        GlobalData.clothinfo = BodyUIManager.getInstance().getRenderInfo();
        curObjURL = BodyUIManager.getInstance().getObjURL();
        GlobalData.renderisDone = false;
        GlobalData.Error = "connect";
        U3DClient.renderisDone = false;
        U3DClient.rendProgress = 0;
        IsConnected = false;
        IsFailConnect = false;
        IsRendering = true;

        FindObjMgr.getConstantMgr()._loadMgr.toShow("连接中...");
        U3DClient.GetInstance().curFittingMgr = this;
        renderThread = new Thread(U3DClient.GetInstance().WorkThread);
        renderThread.IsBackground = true;
        renderThread.Start();
    }

    //渲染线程回调：已连上渲染服务器
    public void successconnect()
    {
        IsConnected = true;
    }

    //渲染线程回调：连接失败
    public void failconnect(string msg)
    {
        IsFailConnect = true;
    }

    /// <summary>
    /// The render's mesh (url_objdown) and the picked colour's map (url_assets) are loaded, then
    /// put on the model.
    /// </summary>
    void loadRenderCloth(FitInfo _fitInfo, string objurl)
    {
        objDownLoad.toStartLoadBuffer(this, string.Empty, objurl, (UnityDownLoad.LoadStateType result, byte[] bytes) =>
        {
            OBJData _objData = null;
            if (result == UnityDownLoad.LoadStateType.LoadSuccess)
            {
                _objData = OBJLoader.LoadOBJ(myTools.ByteToStream(bytes));
            }
            if (_objData == null)
            {
                fitFail("试穿失败，请重试！");
                return;
            }
            goodsItemData _goodsItemData = _fitInfo._goodsItemData;
            string mapname = getMapName(_fitInfo);
            string localPath = ConstantMgr.getLocalTempFoldPath() + "clothes/" + _goodsItemData.getAssetVersion() + _goodsItemData.itemno + "_map_" + mapname;
            string url = ConstantMgr.url_assets + "clothes/" + _goodsItemData.itemno + "/map/" + mapname;
            mapDownLoad.toStartLoadTex(this, localPath, url, (UnityDownLoad.LoadStateType mapResult, Texture2D mapTex) =>
            {
                if (mapResult != UnityDownLoad.LoadStateType.LoadSuccess)
                {
                    fitFail("试穿失败，请重试！");
                    return;
                }
                dressCloth(_fitInfo, _objData, mapTex);
                fitNext();
            }, true);
        });
    }

    /// <summary>
    /// The map of the picked colour, named by that colour's item number and the piece's suffix,
    /// e.g. "C1001_K.jpg"; a garment without colours uses its own item number.
    /// </summary>
    string getMapName(FitInfo _fitInfo)
    {
        goodsItemData _goodsItemData = _fitInfo._goodsItemData;
        string colorItemno = _goodsItemData.itemno;
        if (_fitInfo.colorIndex >= 0 && _fitInfo.colorIndex < _goodsItemData.clothesColorList.Count)
        {
            colorItemno = _goodsItemData.clothesColorList[_fitInfo.colorIndex].itemno;
        }
        return colorItemno + _goodsItemData.stuffix + ".jpg";
    }

    void dressCloth(FitInfo _fitInfo, OBJData _objData, Texture2D mapTex)
    {
        // The cube primitive brings the MeshFilter and MeshRenderer; its mesh becomes the render's.
        GameObject cloth = GameObject.CreatePrimitive(PrimitiveType.Cube);
        cloth.name = _fitInfo.clothName;
        if (cloth.GetComponent<BoxCollider>())
        {
            Destroy(cloth.GetComponent<BoxCollider>());
        }
        cloth.transform.parent = BodyUIManager.getInstance().getmodelGlobal().transform;
        cloth.layer = LayerMask.NameToLayer("cloth");
        cloth.transform.localScale = new Vector3(1, 1, 1);
        cloth.transform.localPosition = new Vector3(0, 0, 0);
        MeshFilter _mf = cloth.GetComponent<MeshFilter>();
        _mf.mesh.LoadOBJ(_objData);
        _mf.mesh.RecalculateNormals();
        Material _material = new Material(FindObjMgr.getConstantMgr()._doubleTextureMaterial);
        _material.mainTexture = mapTex;
        _material.SetTexture("_BackTex", mapTex);
        cloth.GetComponent<MeshRenderer>().material = _material;
        cloth.AddComponent<fitclothItemSelf>()._fitInfo = _fitInfo;

        if (_fitInfo.clothKind == 1)
        {
            destroyCloth(kuCloth);
            kuCloth = cloth;
        }
        else
        {
            destroyCloth(upCloth);
            upCloth = cloth;
        }
        setLeg();
        _basketMgr.updateBasket(upCloth, kuCloth);
    }

    void fitFail(string msg)
    {
        fitQueue.Clear();
        FindObjMgr.getConstantMgr()._loadMgr.toClose();
        FindObjMgr.getConstantMgr()._toastMgr.toShow(msg, -300f);
    }

    void destroyCloth(GameObject cloth)
    {
        if (cloth != null)
        {
            Destroy(cloth);
        }
    }

    /// <summary>
    /// A suit's bottom piece ("_C") is not in the basket on its own, so with isDestroySuitKu it
    /// comes off with its top.
    /// </summary>
    public void DestroyUpCloth(bool isDestroySuitKu)
    {
        destroyCloth(upCloth);
        upCloth = null;
        if (isDestroySuitKu && kuCloth != null && kuCloth.GetComponent<fitclothItemSelf>()._fitInfo._goodsItemData.stuffix == "_C")
        {
            destroyCloth(kuCloth);
            kuCloth = null;
            setLeg();
        }
        _basketMgr.updateBasket(upCloth, kuCloth);
    }

    public void DestroyKuCloth()
    {
        destroyCloth(kuCloth);
        kuCloth = null;
        setLeg();
        _basketMgr.updateBasket(upCloth, kuCloth);
    }

    /// <summary>
    /// A changed body no longer fits the rendered clothes, so they all come off; with isShowTip the
    /// user is told to fit them again.
    /// </summary>
    public void BodyChang_DestroyAllDress(bool isShowTip)
    {
        bool IsHaveDress = upCloth != null || kuCloth != null;
        fitQueue.Clear();
        destroyCloth(upCloth);
        destroyCloth(kuCloth);
        upCloth = null;
        kuCloth = null;
        setLeg();
        _basketMgr.updateBasket(upCloth, kuCloth);
        if (isShowTip && IsHaveDress)
        {
            FindObjMgr.getConstantMgr()._toastMgr.toShow("身材已修改，请重新试穿！", -300f);
        }
    }

    /// <summary>
    /// The legs hide under a worn bottom and show without one.
    /// </summary>
    public void setLeg()
    {
        if (kuCloth != null)
        {
            BodyUIManager.getInstance().toLegLess();
        }
        else
        {
            BodyUIManager.getInstance().toLegShow();
        }
    }

    #region 按钮响应函数
    public void backBtn_OnClick()
    {
        switch (curFitPreType)
        {
            case FitPreType.MatchPre:
            case FitPreType.MatchFitPre:
                FindObjMgr.getMainMgr().toMatch();
                break;
            case FitPreType.GoodsPre:
                FindObjMgr.getMainMgr().toGoods();
                break;
            case FitPreType.GoodsDetail:
                FindObjMgr.getMainMgr().toGoods(false, preItemno);
                break;
            case FitPreType.BasketFitPre:
            case FitPreType.BasketPre:
                FindObjMgr.getConstantMgr()._basketSKUMgr.toShow(null, true);
                break;
        }
    }

    //试衣篮为空：去添加衣服
    public void togoodsBtn_OnClick()
    {
        togoodsPanel.SetActive(false);
        FindObjMgr.getMainMgr().toGoods(true);
    }
    #endregion
}
