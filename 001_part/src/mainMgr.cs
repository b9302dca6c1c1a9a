/*
 * Drives the main screen. It switches among three states (fitting, match and goods), each entered
 * and left through its manager's show and close calls. It keeps the sex-specific doll model, the
 * body sliders and the dependent managers in step with GlobalData.SEX, and turns horizontal drags
 * into rotation of the model or the match view. setMainState always calls followSexAndTakeBody
 * first, then exits the current state and inits the new one. Touches are read in Update on mobile,
 * and mouse events are read in OnGUI elsewhere, with the same guards and rotation rules. A sex
 * switch starts as a rotation tween on the sex button whose finish handler decides whether to
 * switch, and a saved head map is loaded by coroutine from the cache or the network.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using LitJson;

public class mainMgr : MonoBehaviour
{
    public UILabel debugLabel1;
    public UILabel debugLabel2;

    public GameObject sexBtn;
    public GameObject tip360_2;
    public GameObject mainBtns;
    public GameObject forskugoodsBtns;
    /// <summary>
    /// Static so other classes can set them: IsRotate false stops all drag handling, while
    /// IsCanRotate gates only the match-view rotation.
    /// </summary>
    public static bool IsCanRotate;
    public static bool IsRotate = true;
    public GameObject BdoySliderPanel;
    public GameObject ModelCamera;
    public GameObject FollowCube;

    public FittingMgr _fittingMgr;
    public MatchMgr _matchMgr;
    public GoodsMgr _goodsMgr;

    public UILabel fitLabel;
    public UILabel matchLabel;
    public UILabel goodsLabel;

    /// <summary>
    /// These are the values of curMainState; its start value, -1, matches none of them, so the
    /// first setMainState has nothing to exit.
    /// </summary>
    public const int FittingState = 1;
    const int MatchState = 2;
    public const int GoodsState = 3;

    public GameObject Doll;
    public Transform ModelRoot;

    public int curMainState = -1;
    public int preMainState = -1;
    /// <summary>
    /// Starts at -1 so the first setModelBySex, with 0 or 1, never returns early and always builds
    /// a model.
    /// </summary>
    int curSex = -1;

    /// <summary>
    /// Set by toGoods just before it enters goods state, and read by init_GoodsState along with
    /// goodsdetail_itemno.
    /// </summary>
    bool IsBasketSkuToGoods = false;

    /// <summary>
    /// Drag anchors shared by the touch and mouse paths; after each drag step first takes second's
    /// value, so every rotation uses only the movement since the previous event.
    /// </summary>
    Vector2 first = UnityEngine.Vector2.zero;
    Vector2 second = UnityEngine.Vector2.zero;

    float defaultH = 680;
    float firstX;
    string goodsdetail_itemno = string.Empty;
    Vector2 firstV2 = new UnityEngine.Vector2(0, 0);

    void Start()
    {

    }

    void Update()
    {
        touch_mobile();
    }

    public void setScale(float scale = 1f)
    {
        transform.localScale = new UnityEngine.Vector3(scale, scale, scale);
    }

    public void toInit()
    {
        UserInfo.init_UserInfo_2020();

        int tempsex = 0;

        // The stored sex is used only when both keys exist and the value is 0 or 1; otherwise 0 is
        // used, so a stored 2 becomes 0.
        if (PlayerPrefs.HasKey("firstys") && PlayerPrefs.HasKey("sexhistory"))
        {
            tempsex = PlayerPrefs.GetInt("sexhistory");
            if (tempsex != 0 && tempsex != 1)
            {
                tempsex = 0;
            }
        }

        Debug.Log("tempsex:" + tempsex);

        // isFirst true skips the goods and match toInit calls here; setMainState then finds
        // GlobalData.SEX equal to curSex, so its follow step rebuilds nothing, and match state is
        // entered from -1 with no exit.
        setModelBySex(tempsex, true);
        setMainState(MatchState);

        if (!ConstantMgr.IsNeedSowFirstYS)
        {
            FindObjMgr.getConstantMgr()._bodyMgr.IsToBodyStyle = false;
        }

    }

    void setMainState(int newstate, string msg = "")
    {
        // Before the old state's exit turns the model.
        followSexAndTakeBody();
        // The old state's exit runs before the new state's init even when both are the same state,
        // so re-entering a state closes and reopens its panel.
        preMainState = curMainState;

        switch (curMainState)
        {
            case FittingState:
                exit_FittingState();
                break;
            case MatchState:
                exit_MatchState();
                break;
            case GoodsState:
                exit_GoodsState();
                break;
        }

        curMainState = newstate;

        switch (newstate)
        {
            case FittingState:
                init_FittingState();
                break;
            case MatchState:
                init_MatchState();
                break;
            case GoodsState:
                init_GoodsState();
                break;
        }
    }

    void init_FittingState()
    {
        _fittingMgr.toShow();
        // The doll and the model camera are shown only while fitting; leaving fitting hides both.
        ModelShow(true);
    }

    void exit_FittingState()
    {
        _fittingMgr.toClose();
        ModelShow(false);
    }

    void init_MatchState()
    {
        _matchMgr.toShow();
    }

    void exit_MatchState()
    {
        _matchMgr.toClose();
    }

    void init_GoodsState()
    {
        _goodsMgr.toShow(IsBasketSkuToGoods, goodsdetail_itemno);
    }

    void exit_GoodsState()
    {
        // Restores the tabs and the sex button that toGoods hides on the basket SKU route.
        mainBtns.SetActive(true);
        sexBtn.SetActive(true);
        forskugoodsBtns.SetActive(false);
        _goodsMgr.toClose();
    }

    public void closeskugoodsTip()
    {
        mainBtns.SetActive(true);
        sexBtn.SetActive(true);
        forskugoodsBtns.SetActive(false);
    }

    public string getSexStr()
    {
        return (curSex == 0 ? "female" : "male");
    }

    /// <summary>
    /// Both screens keep one sex, GlobalData.SEX, which the older screens may have changed: this screen follows it, then
    /// its model takes the body manager it shares with main's.
    /// </summary>
    public void followSexAndTakeBody()
    {
        setModelBySex(GlobalData.SEX, false, true);
        BodyUIManager.getInstance().bone_assign(Doll);
    }

    public void setModelBySex(int sexvalue, bool isFirst = false, bool isFollow = false)
    {
        // With the same sex nothing is rebuilt, so followSexAndTakeBody changes nothing when
        // GlobalData.SEX already matches the model.
        if (sexvalue == curSex)
        {
            return;
        }

        curSex = sexvalue;

        GlobalData.SEX = curSex;

        FittingMgr.sexStr = (curSex == 0 ? "female" : "male");

        _fittingMgr.setSex(curSex);
        FindObjMgr.getConstantMgr()._setMgr.initsetbysex(curSex);

        PlayerPrefs.SetInt("sexhistory", curSex);

        BodyUIManager.getInstance().setWeightchange(false);

        if (Doll != null)
        {
            // DestroyImmediate removes the old model at once, before the new one is created and
            // its bones are assigned.
            DestroyImmediate(Doll);
            Doll = null;
        }

        // The prefab name comes from the sex, giving model_0_A or model_1_A.
        Doll = GameObject.Instantiate(
            Resources.Load("model_" + curSex + "_A"), 
            new Vector3(0f, 0f, 0f), 
            Quaternion.identity
            ) as GameObject;

        Doll.transform.parent = ModelRoot;
        Doll.transform.localScale = new Vector3(80.0f, 80.0f, 80.0f);

        // A new model starts hidden unless the fitting state is current.
        Doll.SetActive(curMainState == FittingState);     


        _fittingMgr._basketMgr.updateBasket(null, null);

        BodyUIManager.getInstance().bone_assign(Doll);


        GlobalData.G_curPoseID = "P0";

        // A screen that only follows the sex the other one switched to keeps the measures; a switch starts the sex's body.
        if (!isFollow)
        {
            BodyUIManager.getInstance().initBodyData(curSex);
        }

        // The sliders are rebuilt after the body data is set, so on a switch they take the new
        // sex's freshly initialised values.
        resetBodyVertical();

        BodyUIManager.getInstance().UpdateSliderData(curSex);

        _goodsMgr._GoodsTypeMgr.generateLargeClass(FittingMgr.sexStr);

        // During the first build from toInit, the goods and match managers are not reinitialised.
        if (!isFirst)
        {
            _goodsMgr.toInit(FittingMgr.sexStr);

            _matchMgr.toInit(FittingMgr.sexStr);
        }

        if (UserInfo.IsLogin_2020())
        {
            _matchMgr.UpdateCollectInfo(curSex);
        }

        PlayerPrefs.SetInt("sexhistory", curSex);

        tip360_2.SetActive(true);

        //设置下捏脸
        string headmapidsave = "head" + GlobalData.SEX;

        string headidstr = string.Empty;
        if (PlayerPrefs.HasKey(headmapidsave))
        {
            headidstr = PlayerPrefs.GetString(headmapidsave);

        }

        string headmapsave = "headmap" + GlobalData.SEX;

        string tempheadmaptxtname = PlayerPrefs.GetString(headmapsave);

        if (headidstr != string.Empty && tempheadmaptxtname != string.Empty)
        {
            StartCoroutine(Loadheadmap(headidstr, tempheadmaptxtname));
        }

        FindObjMgr.getConstantMgr()._UIShoesMgr.getShoesInfo(curSex, true);
    }

    void resetBodyVertical()
    {
        // The slider items are cleared and recreated before set_slidersValue fills them for
        // curSex.
        BdoySliderPanel.GetComponent<Creat_Slider>().ClearSlidersItem();

        BdoySliderPanel.GetComponent<Creat_Slider>().createSliders_mxh();

        BodyUIManager.getInstance().set_slidersValue(curSex);
    }

    public void ModelShow(bool _isshow)
    {
        if (Doll != null)
        {
            Doll.SetActive(_isshow);
            ModelCamera.SetActive(_isshow);
        }
    }

    void setMainBtnSelectEffect(UILabel _label, bool beslect, float newX)
    {
        if (beslect)
        {
            // Colours are given on a 0-255 scale for myTools.getColor255To1; the selected tab is
            // bold, at size 40, with its line child shown.
            _label.color = myTools.getColor255To1(new Color(54f,57f,75f,255f));
            _label.fontSize = 40;
            _label.fontStyle = FontStyle.Bold;
            _label.transform.Find("line").gameObject.SetActive(true);
        }
        else {
            _label.color = myTools.getColor255To1(new Color(147f,154f,157f,255f));
            _label.fontSize = 30;
            _label.fontStyle = FontStyle.Normal;
            _label.transform.Find("line").gameObject.SetActive(false);
        }

        // x shifts with the active tab: the match label sits at -175 when fitting is selected,
        // -163 when match is selected and -185 in goods.
        _label.transform.localPosition = new Vector3(newX, defaultH, 0);
    }



    #region main btn_Click
    public void skugoodsbackBtn_OnClick()
    {
        // ismain false makes toFit open the basket SKU panel after it enters fitting.
        toFit(false);
    }

    public void fitBtn_OnClick()
    {
        // Records where fitting was entered from; when entered from fitting itself, the previous
        // type is left unchanged.
        if (curMainState == MatchState)
        {
            _fittingMgr.setFitPreType(FittingMgr.FitPreType.MatchPre);
        }
        else if (curMainState == GoodsState)
        {
            _fittingMgr.setFitPreType(FittingMgr.FitPreType.GoodsPre);
        }

        toFit();
    }

    public void toFit(bool ismain = true)
    {
        // Until firstys or fitYsTip is saved, fitting waits for the tip's answer in
        // fitysTipCallback instead of being entered now.
        if (!PlayerPrefs.HasKey("firstys") && !PlayerPrefs.HasKey("fitYsTip"))
        {
            FindObjMgr.getConstantMgr()._popTipMgr.toShow(PopTipMgr.PopTipType.FitYsTip);

            FindObjMgr.getConstantMgr()._popTipMgr._popTipCallback = fitysTipCallback;
            return;
        }

        if (FindObjMgr.getConstantMgr()._setMgr.gameObject.activeSelf)
        {
            FindObjMgr.getConstantMgr()._setMgr.toClose();           
        }

        setMainBtnSelectEffect(fitLabel, true, -310f);
        setMainBtnSelectEffect(matchLabel, false, -175f);
        setMainBtnSelectEffect(goodsLabel, false, -55f);

        setMainState(FittingState);

        if (!ismain)
        {
            FindObjMgr.getConstantMgr()._basketSKUMgr.toShow(null, true);
        }
    }

    void fitysTipCallback(bool result)
    {
        if (result)
        {
            // Saving fitYsTip keeps the tip from showing again; the retried toFit uses ismain
            // true.
            PlayerPrefs.SetString("fitYsTip", "ok_" + myTools.getTimeFlg());
            toFit();
        }
    }

    public void matchBtn_OnClick()
    {
        toMatch();
    }

    public void goodsBtn_OnClick()
    {
        toGoods();
    }

    public void meBtn_OnClick()
    {        
        if (UserInfo.IsLogin_2020())
        {
            // The set panel gets the current login state as its argument.
            FindObjMgr.getConstantMgr()._setMgr.toShow(true);
        }
        else {
            FindObjMgr.getConstantMgr()._setMgr.toShow(false);
        }
    }



    public void toMatch()
    {
        setMainBtnSelectEffect(fitLabel, false, -310f);
        setMainBtnSelectEffect(matchLabel, true, -163f);
        setMainBtnSelectEffect(goodsLabel, false, -17f);

        setMainState(MatchState);
    }

    public void toGoods(bool isbasketskutogoods = false, string rem_itemno = "")
    {
        IsBasketSkuToGoods = isbasketskutogoods;

        goodsdetail_itemno = rem_itemno;

        // The basket SKU route hides the tabs and the sex button and shows the SKU goods buttons
        // instead; exit_GoodsState or closeskugoodsTip puts them back.
        mainBtns.SetActive(!isbasketskutogoods);
        sexBtn.SetActive(!isbasketskutogoods);
        forskugoodsBtns.SetActive(isbasketskutogoods);

        setMainBtnSelectEffect(fitLabel, false, -310f);
        setMainBtnSelectEffect(matchLabel, false, -185f);
        setMainBtnSelectEffect(goodsLabel, true, -50f);


        setMainState(GoodsState);
    }

    #endregion

    private void OnGUI()
    {
        // Any exception from myTouch2 is caught and dropped, so a failing event does not stop
        // later OnGUI calls.
        try
        {
            myTouch2();
        }
        catch (System.Exception)
        {

        }
    }

    /// <summary>
    /// Mobile drag handling, read once per frame from the first touch.
    /// </summary>
    void touch_mobile() {
        if (!Application.isMobilePlatform)
        {
            return;
        }

        if (!IsRotate)
        {
            return;
        }

        if (Input.touchCount < 1)
        {
            return;
        }

        if (FindObjMgr.getConstantMgr()._loadMgr.gameObject.activeSelf)
        {
            return;
        }

        // Returns unless fitting or match is current or the match display is open.
        if (curMainState != FittingState & curMainState != MatchState & (!MatchDisPlayMgr.IsShow))
        {
            return;
        }

        if (Doll == null)
        {
            return;
        }

        Touch touch = Input.GetTouch(0);

        if (touch.phase == TouchPhase.Began)
        {
            first = touch.position;
            firstV2 = first;
        }

        if (touch.phase == TouchPhase.Moved)
        {
            second = touch.position;

            // Only mostly horizontal moves rotate: a move of (10, 4) counts and (3, 8) does not,
            // yet first still advances in both cases.
            if (Mathf.Abs(second.x - first.x) >= Mathf.Abs(second.y - first.y))
            {
                firstX = second.x - first.x;

                // The match-view rotation gets first.x - second.x, so a 12 px drag to the right
                // sends -12 to both the match manager and its display.
                if ((curMainState == MatchState | MatchDisPlayMgr.IsShow) && IsCanRotate)
                {
                    _matchMgr.toRotateMatch((first.x - second.x));

                    FindObjMgr.getConstantMgr()._matchDisPlayMgr.toRotateMatch((first.x - second.x));
                }
                else if (curMainState == FittingState && (!UIHeadMgr.IsShow))
                {
                    // When fitting, the global model turns by second.x - first.x degrees about its
                    // local x axis, so the same 12 px drag turns it 12 degrees; the 360 tip hides
                    // on the first turn.
                    BodyUIManager.getInstance().getmodelGlobal().transform.Rotate(new Vector3((second.x - first.x), 0, 0));

                    if (tip360_2.activeSelf)
                    {
                        tip360_2.SetActive(false);
                    }
                }
            }

            first = second;
        }
    }

    /// <summary>
    /// Desktop counterpart of touch_mobile, driven by mouse down and drag events from OnGUI, with
    /// the same guards and rotation rules.
    /// </summary>
    void myTouch2() {

        if (Application.isMobilePlatform)
        {
            return;
        }

        if (!IsRotate)
        {
            return;
        }



        if (curMainState != FittingState & curMainState != MatchState & (!MatchDisPlayMgr.IsShow))
        {
            return;
        }

        if (FindObjMgr.getConstantMgr()._loadMgr.gameObject.activeSelf)
        {
            return;
        }

        if ((Application.isMobilePlatform && Input.touchCount != 1))
        {
            return;
        }

        if (Input.touchCount > 1)
        {
            return;
        }

        if (Doll == null)
        {
            return;
        }

        if (Event.current.type == EventType.MouseDown)
        {
            first = Event.current.mousePosition;
            firstV2 = first;
        }

        if (Event.current.type == EventType.MouseDrag)
        {
            second = Event.current.mousePosition;

            if (Mathf.Abs(second.x - first.x) >= Mathf.Abs(second.y - first.y))
            {
                firstX = second.x - first.x;

                if ((curMainState == MatchState | MatchDisPlayMgr.IsShow) && IsCanRotate)
                {
                    _matchMgr.toRotateMatch((first.x - second.x));

                    FindObjMgr.getConstantMgr()._matchDisPlayMgr.toRotateMatch((first.x - second.x));
                }
                else if (curMainState == FittingState && (!UIHeadMgr.IsShow))
                {
                    BodyUIManager.getInstance().getmodelGlobal().transform.Rotate(new Vector3((second.x - first.x), 0, 0));

                    if (tip360_2.activeSelf)
                    {
                        tip360_2.SetActive(false);
                    }
                }
            }

            first = second;
        }

    }

    public void sexBtn_OnClick()
    {
        // Only starts the button's rotation tween and the loading overlay; the switch itself waits
        // for TweenRotation_Finish.
        sexBtn.GetComponent <TweenRotation>().PlayForward();

        FindObjMgr.getConstantMgr()._loadMgr.toShow();
    }

    void toSwitchSex()
    {
        FindObjMgr.getConstantMgr()._loadMgr.toShow();

        // From the model's sex: the older screens may have changed GlobalData.SEX while the model on show kept its own.
        if (curSex == 0)
        {            
            // A curSex of -1 also leads to 0 here; setModelBySex returns after rebuilding, so the
            // overlay is closed right after.
            FindObjMgr.getMainMgr().setModelBySex(1);
        }
        else
        {            
            FindObjMgr.getMainMgr().setModelBySex(0);
        }

        FindObjMgr.getConstantMgr()._loadMgr.toClose();
    }

    public void TweenRotation_Finish()
    {
        // Angles above 200 are shifted down by 360: 300 becomes -60 and starts the reverse play,
        // while 0 or 350 (that is, -10) runs toSwitchSex.
        var value = sexBtn.transform.localEulerAngles.z;

        if (value > 200f)
        {
            value -= 360;
        }

        if (value < -10)
        {
            sexBtn.GetComponent<TweenRotation>().PlayReverse();
        }
        else
        {
            toSwitchSex();
        }
    }

    public IEnumerator Loadheadmap(string head_id, string assetname)
    {
        // The cache file lives under persistentDataPath/humanmap, and its folder is created before
        // any download can be written there.
        string localpath = Application.persistentDataPath + "/humanmap/" + assetname;

        string folddir = System.IO.Path.GetDirectoryName(localpath);
        if (!FilesHelper.DirectoryIsExists(folddir))
        {
            FilesHelper.CreateDirectory(folddir);
        }
        string filepath = ConstantMgr.url_data + "humanmap/" + assetname;



        string curPath = filepath;
        bool IsNetLoad = true;
        System.IO.FileInfo reportfileInfo = new System.IO.FileInfo(localpath);
        // The network is used when no cached file exists or caching is off; otherwise the cached
        // file is read through the file protocol.
        if (!reportfileInfo.Exists || !ConstantMgr.IsNeedCache())
        {
            curPath = filepath;
            IsNetLoad = true;
        }
        else
        {
            curPath = myTools.getFileProtocol() + localpath;
            IsNetLoad = false;
        }


        using (UnityWebRequest uwr = new UnityWebRequest(curPath))
        {
            uwr.downloadHandler = new DownloadHandlerTexture(IsNetLoad);

            yield return uwr.SendWebRequest();

            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.Log(uwr.error);
            }
            else
            {
                try
                {
                    Texture2D headTex = DownloadHandlerTexture.GetContent(uwr);

                    // The texture goes to the head display, and only a network load then writes
                    // the raw bytes to the cache path for next time.
                    BodyUIManager.getInstance().showMainHead_2021(head_id, headTex);

                    if (IsNetLoad && uwr.downloadHandler != null)
                    {
                        myTools.CreateModelFile(localpath, uwr.downloadHandler.data, true);
                    }

                }
                catch (System.Exception e)
                {
                    Debug.LogError("e.Message:" + e.Message);
                }
            }


            uwr.Dispose();

        }
    }
}
