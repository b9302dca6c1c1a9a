/*
 * Face editor panel with hair, skin and shape tabs that share one sliding drawer, HSPanel, moved
 * by a TweenPosition. Choices are kept per sex in the static hairid and skinid arrays and mirrored
 * into FacePanelManager.tempFaceDataArr, so unsaved edits survive reopening. Saving writes the
 * choices to PlayerPrefs, stores the face image as a jpg and sends a save request built by
 * getJson_FaceGen. Loading reads the PlayerPrefs values back. Both need a login and confirm
 * through a Resources dialog before overwriting.
 */
using UnityEngine;

public class facemainMgr : MonoBehaviour {
    public GameObject HSPanel;
    public GameObject hairSelectIcon;
    public GameObject skinSelectIcon;
    public GameObject facePanel;

    public GameObject hairRoot;
    public GameObject skinRoot;
    public GameObject LXPanel;
    public GameObject hairBtn;
    public GameObject skinBtn;

    public UISprite[] hairSprite;
    public UISprite[] skinSprite;

    /// <summary>
    /// Static flag for whether the drawer is open: tab handlers set it when they tween forward, and
    /// Xclose_OnClick and ToClose clear it.
    /// </summary>
    public static bool IsShowFaceDownPanel = false;

    /// <summary>
    /// When false, the next hairBtn_OnClick switches to the hair tab without sliding the drawer,
    /// then sets the flag back to true.
    /// </summary>
    bool isneedtween = true;

    /// <summary>
    /// Two rows, one per sex, of ten width-height pairs.
    /// </summary>
    Vector2[,] hairiconize = new Vector2[,] { 
                                              {
                                                  new Vector2(53,76),
                                                  new Vector2(52, 71),
                                                  new Vector2(55, 78),
                                                  new Vector2(59, 74),
                                                  new Vector2(51, 92),
                                                  new Vector2(89, 69),
                                                  new Vector2(64, 75),
                                                  new Vector2(57, 79),
                                                  new Vector2(86, 88),
                                                  new Vector2(45, 64)
                                              }, 
                                              {
                                                  new Vector2(46, 70), 
                                                  new Vector2(52, 70),
                                                  new Vector2(52, 74),
                                                  new Vector2(46, 74),
                                                  new Vector2(46, 73),
                                                  new Vector2(51, 78),
                                                  new Vector2(51, 72),
                                                  new Vector2(51, 74),
                                                  new Vector2(48, 67),
                                                  new Vector2(50, 68)
                                              }
                                                
                                            };

    /// <summary>
    /// Two rows of ten colours, indexed [sex, swatch]; components are written on a 0-255 scale and
    /// passed through getColor255To1 before being assigned.
    /// </summary>
    Color[,] skincolor = new Color[,] { {       new Color(239,203,179,255),
                                                new Color(248,215,206,255),
                                                new Color(244,206,183,255),
                                                new Color(230,179,150,255),
                                                new Color(212,165,137,255),
                                                new Color(254,224,216,255),
                                                new Color(238,186,162,255),
                                                new Color(231,172,154,255),
                                                new Color(213,160,142,255),
                                                new Color(201,138,123,255) },
                                                {
                                                new Color(222,195,183,255),
                                                new Color(234,217,200,255),
                                                new Color(222,186,162,255),
                                                new Color(206,170,144,255),
                                                new Color(192,150,126,255),
                                                new Color(234,215,208,255),
                                                new Color(212,184,173,255),
                                                new Color(187,148,135,255),
                                                new Color(165,131,122,255),
                                                new Color(153,123,111,255)
                                                }
                                      };

    /// <summary>
    /// Current selection per sex, using slot 0 or 1 from GlobalData.SEX; static, so every instance
    /// and FacePanelManager see the same values.
    /// </summary>
    public static int[] faceid = new int[2];
    public static int[] hairid = new int[2];
    public static int[] skinid = new int[2];

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void toShow()
    {
        // The help overlay is shown first when Global.JudgeNeedHelp reports that this help key is
        // due.
        if (Global.JudgeNeedHelp("facemainhelp"))
        {
            FindObjMgr.getConstant().HelpPanel.GetComponent<HelpPanelManager>().ShowfacemainHelp();
        }

        // Switches to the hair tab below without playing the slide-in tween.
        isneedtween = false;

        hairBtn_OnClick();//显示发型界面

        sethairSpriteShow(GlobalData.SEX);//形状选择
        setSkinSpriteShow(GlobalData.SEX);//皮肤选择
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// 关闭，变成初始值
    /// </summary>
    public void ToClose()
    {
        // Rewinding the tween, then placing HSPanel at the device's closed position, makes the
        // next PlayForward start from closed.
        HSPanel.GetComponent<TweenPosition>().ResetToBeginning();
        this.gameObject.SetActive(false);
        IsShowFaceDownPanel = false;
        // Closed y depends on the device: -425 on IPX, -640 on Pad, -352 otherwise; IPX is checked
        // first, so it wins when both flags are set.
        if (FindObjMgr.getConstantMgr().IsIPX)
        {
            HSPanel.transform.localPosition = new Vector3(0, -425, 0);
        }
        else if (FindObjMgr.getConstantMgr().IsPad)
        {
            HSPanel.transform.localPosition = new Vector3(0, -640, 0);
        }
        else
        {
            HSPanel.transform.localPosition = new Vector3(0, -352, 0);   
        }
    }

    public void SwitchFace_OnClick()
    {
    }

    public void hairBtn_OnClick()
    {
        // A y above -1 counts as open, since every closed position lies far below it; tapping the
        // tab that is already showing closes the drawer instead of reopening it.
        if ((HSPanel.transform.localPosition.y > -1) && hairRoot.activeSelf == true)
        {
            Xclose_OnClick();
            return;
        }

        // Tabs are exclusive: the shape panel and skin root are hidden before hair is shown.
        LXPanel.GetComponent<LXPanelMgr>().toClose();
        skinRoot.SetActive(false);
        hairRoot.SetActive(true);

        hairBtn.SetActive(true);
        skinBtn.SetActive(false);
        if (isneedtween)
        {
            HSPanel.GetComponent<TweenPosition>().PlayForward();
            IsShowFaceDownPanel = true;
        }
        isneedtween = true;
    }

    public void skinBtn_OnClick()
    {
        // The skin tab is recognised as active through skinBtn, which this method turns on and the
        // hair and shape tabs turn off.
        if ((HSPanel.transform.localPosition.y > -1) && skinBtn.activeSelf == true)
        {
            Xclose_OnClick();
            return;
        }

        LXPanel.GetComponent<LXPanelMgr>().toClose();
        hairRoot.SetActive(false);
        skinRoot.SetActive(true);

        hairBtn.SetActive(false);
        skinBtn.SetActive(true);

        // Unlike the hair tab, this tab always tweens the drawer open.
        HSPanel.GetComponent<TweenPosition>().PlayForward();
        IsShowFaceDownPanel = true;
    }

    public void shapeBtn_OnClick()
    {
        // The shape tab counts as active while LXPanel is showing; hair and skin content and their
        // buttons are hidden before LXPanelMgr shows the shape panel.
        if ((HSPanel.transform.localPosition.y > -1) && LXPanel.activeSelf == true)
        {
            Xclose_OnClick();
            return;
        }

        hairRoot.SetActive(false);
        skinRoot.SetActive(false);

        hairBtn.SetActive(false);
        skinBtn.SetActive(false);

        LXPanel.GetComponent<LXPanelMgr>().toShow();
        HSPanel.GetComponent<TweenPosition>().PlayForward();
        IsShowFaceDownPanel = true;
    }

    public void Xclose_OnClick()
    {
        // Plays the tween back to its start, the closed position.
        HSPanel.GetComponent<TweenPosition>().PlayReverse();
        IsShowFaceDownPanel = false;
    }

    /// <summary>
    /// 载入头像
    /// </summary>
    void Loadfacedata()
    {
    }

    /// <summary>
    /// 显示male female
    /// </summary>
    /// <param name="sexindex"></param>
    public void sethairSpriteShow(int sexindex)
	{
    }

    //*设置发型显示
    public void sethairSelect(int index)
    {
        try
        {
            // An index at or past the sprite count returns before anything is stored, leaving the
            // earlier selection in place.
            if (index >= hairSprite.Length)
            {
                return;
            }
            hairid[GlobalData.SEX] = index;
            // Creates the per-sex cache entry on first use, so the first choice in a session
            // starts the cached face that FacePanelManager.toShow later prefers.
            if (FacePanelManager.tempFaceDataArr[GlobalData.SEX] == null)
            {
                tempFaceData temp = new tempFaceData();
                temp.setHairID(index);
                FacePanelManager.tempFaceDataArr[GlobalData.SEX] = temp;
            }
            else
            {
                FacePanelManager.tempFaceDataArr[GlobalData.SEX].setHairID(index);
            }

            for (int i = 0; i < hairSprite.Length; i++)
            {
                if (i == index)
                {
                    // Reparents the single highlight icon under the chosen sprite at local origin
                    // so it moves with that sprite.
                    hairSelectIcon.transform.parent = hairSprite[i].transform;
                    hairSelectIcon.transform.localPosition = new Vector3(0, 0, 0);

                    hairSelectIcon.SetActive(true);
                }
            }
        }
        catch
        { Debug.LogError("sethairSelect>>>catch>>>>>>>>>>>>>>>>"); }
    }

    /// <summary>
    /// 设置皮肤显示
    /// </summary>
    /// <param name="sexindex"></param>
    public void setSkinSpriteShow(int sexindex)
    {
        try
        {
            // skincolor has ten columns per row, so skinSprite must hold at most ten entries; any
            // exception here is caught and logged.
            for (int i = 0; i < skinSprite.Length; i++)
            {
                skinSprite[i].color = myTools.getColor255To1(skincolor[sexindex, i]);
            }
            // Reapplies the stored skin id, which also refreshes the highlight and the swatch
            // sizes.
            SetSkinSelect(skinid[GlobalData.SEX]);
        }
        catch { Debug.LogError("setSkinSpriteShow>>>catch>>>>>>>>>>>>>>>>"); }
    }

    //* 皮肤触发
    public void SetSkinSelect(int index)
	{
        try
        {
            if (index >= skinSprite.Length)
            {
                return;
            }
            skinid[GlobalData.SEX] = index;
            if (FacePanelManager.tempFaceDataArr[GlobalData.SEX] == null)
            {
                tempFaceData temp = new tempFaceData();
                temp.setSkinID(index);
                FacePanelManager.tempFaceDataArr[GlobalData.SEX] = temp;
            }
            else
            {
                FacePanelManager.tempFaceDataArr[GlobalData.SEX].setSkinID(index);
            }

            for (int i = 0; i < skinSprite.Length; i++)
            {
                if (i == index)
                {
                    // The selected swatch is drawn at 124×106 and the others at 128×110, making
                    // the chosen one 4 pixels smaller in each dimension.
                    skinSprite[i].width = 124;
                    skinSprite[i].height = 106;

                    skinSelectIcon.transform.parent = skinSprite[i].transform;
                    skinSelectIcon.transform.localPosition = new Vector3(0, 0, 0);

                    skinSelectIcon.SetActive(true);
                }
                else
                {
                    skinSprite[i].width = 128;
                    skinSprite[i].height = 110;
                }
            }
        }
        catch
        { Debug.LogError("SetSkinSelect>>>catch>>>>>>>>>>>>>>>>"); }
    }





    //*保存头像
    public void facesaveBtn_OnClick()
    {
        try
        {
            if (UserInfo.IsLogin())
            {
                // Overwriting an existing saved face needs confirmation; a first save goes
                // straight through.
                if (UserInfo.IsHaveFace(GlobalData.SEX))
                {
                    GameObject DialogPanel = (GameObject)Instantiate((GameObject)Resources.Load("DialogPanel"));
                    DialogPanel.GetComponent<DialogPanelMgr>().toShow("保存头像会覆盖已保存的结果，请确认");
                    DialogPanel.GetComponent<DialogPanelMgr>().SetOKBtnMethod(() =>
                    {
                        savefaceInfo();
                    });
                }
                else
                {
                    savefaceInfo();
                }
            }
            else
            {
                // Without a login, OK on this dialog closes the face panel and switches the main
                // view to its settings state.
                GameObject DialogPanel = (GameObject)Instantiate((GameObject)Resources.Load("DialogPanel"));
                DialogPanel.GetComponent<DialogPanelMgr>().toShow("你当前尚未登录，请登录后再使用保存头像功能。");
                DialogPanel.GetComponent<DialogPanelMgr>().SetOKBtnMethod(() =>
                {
                    facetologin();
                });
            }
        }
        catch { }
    }

    void facetologin()
    {
        facePanel.GetComponent<FacePanelManager>().toClose();
        FindObjMgr.getMain().setSetState();
    }

    void savefaceInfo()
    {
        try
        {
            // Prefs are written first, so the hair and skin ids read back below equal the values
            // just saved.
            saveFaceInfo(GlobalData.SEX);
            PlayerPrefs.SetInt("curfaceid" + GlobalData.SEX, 100);

            FindObjMgr.getConstant().ShowToastPanel("已成功保存！", new Vector3(-0, -300, 0));
            //截图保存到本地
            if ((FacePanelManager.tempFaceDataArr[GlobalData.SEX] != null) && FacePanelManager.tempFaceDataArr[GlobalData.SEX].facebytes != null)
            {
                // The jpg is written only when the cached entry has image bytes; its path is
                // recorded under facetex_v2 per sex, which FacePanelManager.toShow checks to set
                // IsHaveHead.
                string perfacetex = Application.persistentDataPath + "/facetex" + GlobalData.SEX + ".jpg";
                PlayerPrefs.SetString("facetex_v2" + GlobalData.SEX, perfacetex);
                myTools.CreateModelFile(perfacetex, FacePanelManager.tempFaceDataArr[GlobalData.SEX].facebytes, true);
            }

            // Locals shadow the static arrays; a missing key leaves 0.
            int hairid = 0;
            int skinid = 0;
            if (PlayerPrefs.HasKey("hairid" + GlobalData.SEX))
            {
                hairid = PlayerPrefs.GetInt("hairid" + GlobalData.SEX);
            }
            if (PlayerPrefs.HasKey("skinid" + GlobalData.SEX))
            {
                skinid = PlayerPrefs.GetInt("skinid" + GlobalData.SEX);
            }

            string facedata = string.Empty;
            // Morph data is sent as an empty string when none was saved.
            if (PlayerPrefs.HasKey("morphdata_v2" + GlobalData.SEX))
            {
                facedata = PlayerPrefs.GetString("morphdata_v2" + GlobalData.SEX);
            }
            // The request body carries the face name, morph data, hair and skin ids and the save
            // action, and is sent straight after.
            string finalstr = PhpElravexApi.getInstance().getJson_FaceGen(FacePanelManager.FaceName, facedata, hairid, skinid, "save");
            PhpElravexApi.getInstance().FaceGen(finalstr);
        }
        catch { }
    }

    /// <summary>
    /// 加载保存的头像数据
    /// </summary>
    public void loadfaceInfo(bool isshowtoast = true)
    {
        // The hair and skin saveFaceInfo kept for this sex; a missing key gives id 0.
        sethairSelect(PlayerPrefs.GetInt("hairid" + GlobalData.SEX));
        SetSkinSelect(PlayerPrefs.GetInt("skinid" + GlobalData.SEX));
        if (isshowtoast)
        {
            FindObjMgr.getConstant().ShowToastPanel("载入成功！", new Vector3(-0, -300, 0));
        }
    }

    /// <summary>
    /// 加载本地保存的头像数据
    /// </summary>
    /// <param name="isshowtoast"></param>
    public void loadfaceinfo_temp(bool isshowtoast = true)
    {

    }

    public void faceloadBtn_OnClick()
    {
        try
        {
            // Mirrors save: with a login and a saved face it asks before overwriting current
            // edits, with a login but no saved face it shows a toast, and without a login it
            // offers the way to log in.
            if (UserInfo.IsLogin())
            {
                if (UserInfo.IsHaveFace(GlobalData.SEX))
                {
                    GameObject DialogPanel = (GameObject)Instantiate((GameObject)Resources.Load("DialogPanel"));
                    DialogPanel.GetComponent<DialogPanelMgr>().toShow("载入头像会覆盖当前调整的结果，请确认");
                    DialogPanel.GetComponent<DialogPanelMgr>().SetOKBtnMethod(() =>
                    {
                        loadfaceInfo(true);
                    });
                }
                else
                {
                    FindObjMgr.getConstant().ShowToastPanel("无保存记录，无法载入！", new Vector3(-0, -300, 0));
                }
            }
            else
            {
                GameObject DialogPanel = (GameObject)Instantiate((GameObject)Resources.Load("DialogPanel"));
                DialogPanel.GetComponent<DialogPanelMgr>().toShow("你当前尚未登录，请登录后再使用载入头像功能。");
                DialogPanel.GetComponent<DialogPanelMgr>().SetOKBtnMethod(() =>
                {
                    facetologin();
                });
            }
        }
        catch { }

        
    }

    /// <summary>
    /// 保存头像信息
    /// </summary>
    /// <param name="sexindex"></param>
    public void saveFaceInfo(int sexindex)
    {
        // Kept per sex: the face's name (what UserInfo.IsHaveFace looks for) and the hair and skin
        // that savefaceInfo sends and loadfaceInfo brings back.
        PlayerPrefs.SetString("saveface_v2" + sexindex, FacePanelManager.FaceName);
        PlayerPrefs.SetInt("hairid" + sexindex, hairid[sexindex]);
        PlayerPrefs.SetInt("skinid" + sexindex, skinid[sexindex]);
    }

    public void importFaceInfo(int sexindex)
    {

    }
}
