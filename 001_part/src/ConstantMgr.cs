/*
 * Adapts the NGUI layout to the screen's aspect ratio, fetches and applies the remote
 * configuration, and gates startup on privacy consent. Awake sets up the client singletons, scales
 * the panels through AdaptUI, then calls getconfig. Its callback overwrites the static URLs and
 * endpoints, runs judgeYS, and opens the update popup and notice page when needed. It also
 * initialises the background, goods and match data. A failed fetch sets IsReset, and Update
 * requests the config again five seconds later, with attempts counted in count. Start separately
 * sweeps old entries out of the temp folder and records sign-ins, while other panels are created
 * on demand from Resources under tempUIRoot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using LitJson;

public class ConstantMgr : MonoBehaviour
{
    public Camera NGUICamera;
    public Camera bgCamera;

    public bool IsIPX = false;
    public bool IsPad = false;//ipad pro device

    public Transform tempUIRoot;//临时UI根节点

    public AndroidPhoto _androidPhoto;//android  照片压缩

    /// <summary>
    /// Read only by IsNeedCache, which returns it unchanged.
    /// </summary>
    public static bool IsZS = true;

    public Texture whiteTex;//面部标记

    //匹配时小热点相关材质
    public Material _matchMaterial; //匹配小热点材质

    public Material _doubleTextureMaterial;//贴图纹理

    public AiDetectMgr _aiDetectMgr;//智能识别 UI页面管理

    //UI高度调整所需UISprite
    public UISprite FitBttomHeightAdjust;
    public UISprite BttomHeightAdjust;
    public UISprite TopHeightAdjust;
    public UISprite TopHeightAdjust2;


    public bgMgr _bgMgr;//背景管理
    public UIShoesMgr _UIShoesMgr;//鞋子管理——
    public ShareDemo _shareDemo;//分享UI管理
    public NoticeMgr _noticeMgr;//notice公告页管理
    public Camera ShotCamera;//截图相机

    public PopTipMgr _popTipMgr;//弹窗提示管理
    public EditorMgr _editorMgr;//编辑输入框管理


    public FirstYSMgr _firstYSMgr;//第一次隐私条款管理
    public MorphHeadMgr _morphHeadMgr;//面部形体管理
    public QRScanMgr _qRScanMgr; //二维码管理
    public refreshMatchMgr _refreshMatchMgr;//刷新头身高管理
    public Camera UICamera;//UI 相机
    public refreshGoodsMgr _refreshGoodsMgr;//刷新商品管理

    /// <summary>
    /// The URL statics below are built from this default when the class is initialised; assigning a
    /// new domain in getconfig does not rebuild them, so each one changes only when its own config
    /// key is non-empty.
    /// </summary>
    public static string domain = "https://vfr.example";//服务器host
    public static string url_data = domain + "/assets/nordedex4d/"; //URL 资源
    public static string url_assets = domain + "/assets/nordedex4d/";
    public static string url_objdown = domain + "/download/temp2020/";//URL  模型资源(abc)
    public static string UpLoadURL = domain + "/";
    public static string imgUpLoadURL = string.Empty;
    public static string DownLoadURL = domain + "/snapshot/";
    public static string upimgStuff = ".png";
    public static bool IsNewHunman = true;
    public static string AppCatejsonVersion = "v0";
    /// <summary>
    /// Filled in again by every call to getLocalTempFoldPath.
    /// </summary>
    public static string LocalTempFoldPath = string.Empty;
    public Transform MatchRoot;

    /// <summary>
    /// Compared with the stored "firstys" preference in judgeYS; changing this value makes every
    /// user see the consent panel again.
    /// </summary>
    public static string curysVersion = "20211029";//UserAgreementPanel隐私版本 (即时变化_等于_on_YS内容变化时)
    public static string curHelpVersion = "2020.9.3";
    /// <summary>
    /// Part of the per-version preference key built in RecordFirstSignIn.
    /// </summary>
    public static string curVersion = "5.2.12";
    /// <summary>
    /// Looked up in the comma-separated update_build list from the config to decide whether the
    /// update popup opens.
    /// </summary>
    public static string build = "36";
    public static string G_Platform = "android"; //默认平台

    /// <summary>
    /// Set true as soon as the app pauses and cleared at the end of the first frame after it
    /// resumes (see delayPause).
    /// </summary>
    public static bool IsAppPause = false;
    /// <summary>
    /// Starts true and is cleared only by judgeYS, when the stored consent version equals
    /// curysVersion.
    /// </summary>
    public static bool IsNeedSowFirstYS = true;

    public GameObject FirstYSPanel;
    public LoadMgr _loadMgr;

    /// <summary>
    /// realscale and G_Scale stay at 1.0 on screens taller than 1.9 height/width, because AdaptUI
    /// computes them only in its else branch.
    /// </summary>
    public float realscale = 1.0f;
    public float G_Scale = 1.0f;
    /// <summary>
    /// Always set to height/width by AdaptUI and handed to panels that are created later.
    /// </summary>
    public float G_ScreenScale = 1.0f;//屏幕比例

    public ToastMgr _toastMgr;

    public MatchDisPlayMgr _matchDisPlayMgr;
    public goodsDetailSelf _goodsDetailSelf;//自有商品详情页

    public SetMgr _setMgr;
    public BodyMgr _bodyMgr;
    public BasketSKUMgr _basketSKUMgr;//子单品详情

    public FittingMgr _fittingMgr;//试衣管理
    public GoodsMgr _GoodsMgr;
    public MatchMgr _MatchMgr;
    public BuyMgr _buyMgr;
    public UserAgreementMgr _userAgreementMgr;//同意页
    public TutorialMgr _tutorialMgr;//新手指引
    public PopUpdateVersion _PopUpdateVersion;//更新弹框

    public configData _configData;//configData实例化对象
    public List<matchItemData> firstClothMatchList;

    /// <summary>
    /// Counts config attempts: it starts at 1 and is only ever incremented, once per failure.
    /// </summary>
    int count = 1;

    /// <summary>
    /// AdaptUI runs before getconfig, so the panel scales are already set when the config callback
    /// calls toInit on the goods and match managers.
    /// </summary>
    private void Awake()
    {
        U3DClient.GetInstance();
        U3DClient.GetInstance().curFittingMgr = _fittingMgr;
        nortevelApi.getInstance().initToken();//获取token


        AdaptUI();
        initGlobalData();

        FindObjMgr.getMainMgr().toInit();

        getconfig();


    }


    /// <summary>
    /// dcount counts pause and resume events for the debug text; IsReset and _time drive the config
    /// retry timer in Update.
    /// </summary>
    int dcount;
    bool IsReset = false;
    float _time = 0f;
    /// <summary>
    /// dcount rises on both pause and resume, so one pause followed by one resume shows 1 and then
    /// 2 in the debug strings.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        dcount++;
        if (paused)
        {
            IsAppPause = true;
            DebugMgr.ERROR2 = "OnApplicationPause>>>paused:" + paused + "  dcount:" + dcount;
        }
        else
        {
            // Clearing waits for WaitForEndOfFrame, so code running during the resume frame still
            // sees IsAppPause as true.
            StartCoroutine(delayPause());
            DebugMgr.ERROR1 = "OnApplicationPause>>>paused:" + paused + "  dcount:" + dcount;
        }
    }

    IEnumerator delayPause()
    {
        yield return new WaitForEndOfFrame();
        IsAppPause = false;
    }

    private void initGlobalData()
    {

    }


    /// <summary>
    /// Worked example, 1080x1920: curscale = 1.778 and realscale = 2.165 / 1.778 = 1.218, so
    /// InverseLerp gives 0.045 and the background camera's orthographic size becomes Lerp(5, 6.5,
    /// 0.955) = 6.43. On a 4:3 tablet (1.333), realscale = 1.624, InverseLerp clamps to 1 and the
    /// size becomes 5.
    /// </summary>
    public void AdaptUI()
    {
        // Height/width of a 1125x2436 reference screen, about 2.165; realscale divides it by the
        // current ratio, so shorter screens give larger values.
        float ipxscale = (float)2436 / (float)1125;

        float curscale = (float)Screen.height / (float)Screen.width;
        G_ScreenScale = curscale;

        int belowheight = 100;

        // Screens taller than 1.9 keep every default height and scale; only shorter screens get
        // 210-high top and bottom bars and rescaled panels.
        if (curscale > 1.9f)
        {

        }
        else
        {
            belowheight = 210;
            TopHeightAdjust.height = 210;
            TopHeightAdjust2.height = 210;
            BttomHeightAdjust.height = 210;
            realscale = ipxscale / curscale;

            float invert = Mathf.InverseLerp(1.2f, 1.6f, realscale);
            float lerpval = Mathf.Lerp(5f, 6.5f, 1 - invert);
            bgCamera.orthographicSize = lerpval;

            Debug.LogError("inverLerp:" + invert);

            // Since curscale is at most 1.9 here, realscale is at least 1.14; the clamp caps it at
            // 1.217391, which is the value 16:9 and squarer screens end up with.
            float rs1 = Mathf.Clamp(realscale, 1.0f, 1.217391f);

            Debug.Log("scale:" + rs1);

            G_Scale = rs1;

            // Mathf.Lerp clamps its t to 1 and rs1 is never below 1, so this always yields
            // 1.217391 and the sprite height becomes 100 + 60 = 160.
            float bttomHeightscale = Mathf.Lerp(1.0f, 1.217391f, rs1);
            FitBttomHeightAdjust.height = 100 + (int)(bttomHeightscale * 50.0f);

            FindObjMgr.getMainMgr().setScale(rs1);
            _fittingMgr.setScale(rs1);
            _GoodsMgr.setScale(rs1);
            FindObjMgr.getMainMgr()._matchMgr.setScale(rs1);
            _setMgr.setScale(rs1);
            // Only this panel is null-checked; a copy created later by getUserAgreementMgr
            // receives its scale at creation instead.
            if (_userAgreementMgr != null)
            {
                _userAgreementMgr.setScale(rs1, curscale);
            }

            // The buy panel also receives the 210 bar height along with the scale.
            _buyMgr.setScale(belowheight, rs1);

            _aiDetectMgr.setScale(rs1);
            _basketSKUMgr.setScale(rs1);
        }

    }

    /// <summary>
    /// A stored "firstys" equal to curysVersion skips the consent panel, while a missing key or an
    /// older version shows it and hooks firstYSCallback to the answer. When consent is already on
    /// record, this branch runs the same follow-up as FirstYSMgr.okBtn_OnClick: EasyAR
    /// initialisation, plus share setup when the "sharetip" key exists. It also shows the match
    /// tutorial when one is needed.
    /// </summary>
    public void judgeYS()
    {

        if (PlayerPrefs.HasKey("firstys"))
        {
            string _ys = PlayerPrefs.GetString("firstys");

            if (_ys == ConstantMgr.curysVersion)
            {
                IsNeedSowFirstYS = false;
            }

        }


        if (IsNeedSowFirstYS)
        {
            _firstYSMgr.toShow(true);
            FindObjMgr.getConstantMgr()._firstYSMgr._firstYSCallback = firstYSCallback;
        }
        else
        {
            _bodyMgr.setBodyStyleFalse();
            if (!IsNeedSowFirstYS)
            {

                if (TutorialMgr.JudgeNeedHelp("matchhelp"))
                {
                    FindObjMgr.getConstantMgr().getTutorialMgr().showMatchHelp();
                }

                //增加AR目标识别初始化2020.09.03
                easyar.EasyARController.GlobalInitialization();

                if (PlayerPrefs.HasKey("sharetip"))
                {
                    FindObjMgr.getConstantMgr()._shareDemo.toInit();
                }
            }

        }

    }

    /// <summary>
    /// FirstYSMgr passes false when the user declines; only then is the browse-mode notice toast
    /// shown, and acceptance needs nothing here.
    /// </summary>
    public void firstYSCallback(bool result)
    {
        if (!result)
        {
            string str = "温馨提示：您已进入浏览模式，为确保APP的基本功能服务可正常运行，需获得您同意我们收集保障本APP基本功能正常运行所必需的个人信息。";

            FindObjMgr.getConstantMgr()._toastMgr.toShow(str, 0.0f, 2.0f, 640, 200, UIWidget.Pivot.Left);
        }
    }

    /// <summary>
    /// The temp-folder sweep runs after a one-second delay; SignIn is sent on every launch, while
    /// RecordFirstSignIn sends its request once per version.
    /// </summary>
    void Start()
    {
        StartCoroutine(delayDeleTempFold());

        PhpElravexApi.getInstance().SignIn();
        RecordFirstSignIn();

    }

    /// <summary>
    /// Retry timer: once a failed config fetch sets IsReset, frame time accumulates, and after more
    /// than 5 seconds the flag is cleared and getconfig(false) runs once.
    /// </summary>
    void Update()
    {
        if (IsReset)
        {
            _time = _time + Time.deltaTime;
            if (_time > 5)
            {
                _time = 0;
                IsReset = false;
                getconfig(false);
            }
        }
    }

    /// <summary>
    /// The key includes curVersion, so FirstSignIn is sent once per installed app version, e.g.
    /// once under "FirstSignIn_5.2.12".
    /// </summary>
    void RecordFirstSignIn()
    {
        string firstlookkey = "FirstSignIn_" + curVersion;
        string firstlookvalue = "FirstSignIn_" + curVersion;

        if (!PlayerPrefs.HasKey(firstlookkey))
        {
            PlayerPrefs.SetString(firstlookkey, firstlookvalue);
            PhpElravexApi.getInstance().FirstSignIn();
        }
    }

    public static bool IsNeedCache()
    {
        if (!IsZS)
            return false;
        return true;
    }

    /// <summary>
    /// Rebuilds the path under persistentDataPath on each call and caches it in the static field.
    /// </summary>
    public static string getLocalTempFoldPath()
    {
        LocalTempFoldPath = Application.persistentDataPath + "/temp/";
        return LocalTempFoldPath;
    }


    //延迟删除临时文件夹文件
    IEnumerator delayDeleTempFold()
    {
        yield return new WaitForSeconds(1.0f);

        TempFoldAutoDelelFile();
    }

    /// <summary>
    /// Deletes files and subfolders whose last access time is more than 8 whole days from now in
    /// either direction; TimeSpan.Days truncates, so 8 days 23 hours stays and 9 days goes. A
    /// missing folder is created and nothing else happens. An exception is only logged and ends the
    /// sweep, leaving the remaining entries for a later launch.
    /// </summary>
    public void TempFoldAutoDelelFile()
    {
        try
        {
            int timelimit = 8;

            DateTime curtime = DateTime.Now;

            if (!FilesHelper.DirectoryIsExists(getLocalTempFoldPath()))
            {
                FilesHelper.CreateDirectory(getLocalTempFoldPath());
                return;
            }

            string[] files = Directory.GetFiles(getLocalTempFoldPath());

            for (int i = 0; i < files.Length; i++)
            {
                DateTime lastmodifytime = File.GetLastAccessTime(files[i]);
                if (Mathf.Abs((curtime - lastmodifytime).Days) > timelimit)
                {
                    // Resetting the attributes to Normal keeps File.Delete from failing on a
                    // read-only file.
                    File.SetAttributes(files[i], FileAttributes.Normal);
                    File.Delete(files[i]);
                }
            }


            DirectoryInfo dirinfo = new DirectoryInfo(getLocalTempFoldPath());

            DirectoryInfo[] dirs = dirinfo.GetDirectories();
            for (int i = 0; i < dirs.Length; i++)
            {
                DateTime lastmodifytime = dirs[i].LastAccessTime;
                if (Mathf.Abs((curtime - lastmodifytime).Days) > timelimit)
                {
                    // The folder's contents go first because DirectoryInfo.Delete() without the
                    // recursive flag throws on a non-empty folder.
                    FilesHelper.DeleteDirectoryFiles(dirs[i].FullName, true);
                    dirs[i].Delete();
                }
            }




        }
        catch (Exception e)
        {
            Debug.LogError("TempFoldAutoDelelFileL>>>e.Message:" + e.Message);
        }
    }

    /// <summary>
    /// Retry trace: the first call fails and count goes from 1 to 2 with a silent retry. Later
    /// failures, with isfirst false, raise count to 3, 4, 5 and 6, each with a toast and another
    /// retry after 5 s. A failure at count 6 only shows the toast, so at most six requests are
    /// made.
    /// </summary>
    public void getconfig(bool isfirst = true, int _count = 1)
    {

        // The loading panel is shown on every attempt, retries included.
        FindObjMgr.getConstantMgr()._loadMgr.toShow();
        NordedexApi.getInstance().getConfig(((result) =>
        {
            try
            {
                // Only the exact string "ERROR" counts as a failed request; any other text goes to
                // JSON parsing, and a parse exception reaches the catch block with the same retry
                // rules.
                if (result == "ERROR")
                {
                    if (isfirst || count < 6)
                    {
                        count += 1;
                        _time = 0;
                        IsReset = true;
                        if (count > 2)
                        {
                            FindObjMgr.getConstantMgr()._toastMgr.toShow("网络错误请退出重试！", -300.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);
                        }
                    }
                    else
                    {
                        FindObjMgr.getConstantMgr()._toastMgr.toShow("网络错误请退出重试！", -300.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);
                    }

                    return;
                }
                // Stored on the public _configData field; JsonUtility maps JSON keys to configData
                // field names.
                _configData = JsonUtility.FromJson<configData>(result);

                // Each override below applies only to a non-empty value, so a missing or empty
                // entry keeps the value already in place.
                if (_configData.domain != string.Empty)
                {
                    domain = _configData.domain;
                }

                if (_configData.url_data != string.Empty)
                {
                    url_data = _configData.url_data;
                }

                if (_configData.url_assets != string.Empty)
                {
                    url_assets = _configData.url_assets;
                }

                if (_configData.url_objdown != string.Empty)
                {
                    url_objdown = _configData.url_objdown;
                }


                if (_configData.uploadurl != string.Empty)
                {
                    ConstantMgr.UpLoadURL = _configData.uploadurl;
                }

                if (_configData.imguploadurl != string.Empty)
                {
                    ConstantMgr.imgUpLoadURL = _configData.imguploadurl;
                }

                if (_configData.downloadurl != string.Empty)
                {
                    ConstantMgr.DownLoadURL = _configData.downloadurl;
                }



                // The address arrays replace the clients' addresses only when they hold at least
                // one entry, since getfaceip and getwebip return null for empty arrays.
                if (_configData.getfaceip() != null)
                {
                    U3DClient_face.faceip = _configData.getfaceip();
                }

                // Ports are assigned without any check, unlike the addresses.
                U3DClient_face.faceport = _configData.faceport;

                if (_configData.getwebip() != null)
                {
                    U3DClient.webIP = _configData.getwebip();
                }

                U3DClient.webport = _configData.webport;

                if (_configData.uposturl != string.Empty)
                {
                    NordedexApi.getInstance().uposturl = _configData.uposturl;
                }


                if (_configData.mposturl != string.Empty)
                {
                    PhpElravexApi.getInstance().mposturl = _configData.mposturl;
                }

                if (_configData.acpfurl != string.Empty)
                {
                    nortevelApi.acpfurl = _configData.acpfurl;
                }



                // A score of 0 or less leaves the API's existing limit in place.
                if (_configData.limitscore > 0)
                {
                    zyxApi.getInstance().limitscore = _configData.limitscore;
                }


                if (_configData.yan != string.Empty)
                {
                    SetLoginMgr.yan = _configData.yan;
                }

                if (_configData.upimgstuff != string.Empty)
                {
                    ConstantMgr.upimgStuff = _configData.upimgstuff;
                }

                // Runs only after all endpoints above have been replaced, so the consent flow and
                // what follows it use the configured URLs.
                judgeYS();


                // update_build lists the current builds, comma-separated: with build "36", an
                // update_build of "36" or "35,36" shows nothing, while "37" or "136" opens the update popup.
                if (Array.IndexOf(_configData.update_build.Split(','), build) < 0)
                {

                    getPopUpdateVersion().toShow(_configData.update_title, _configData.update_content, _configData.update_canceldec, _configData.update_okdec, _configData.update_url,_configData.update_type);
                }

                string noticename = _configData.notice_name;//公告背景图片
                string noticetype = _configData.notice_type;//公告按钮类型
                string noticeurl = _configData.notice_url;//公告按钮链接
                string noticexpos = _configData.notice_xpos;//公告X按钮位置

                // The notice page opens only when an image name is configured; the other three
                // values pass through as received.
                if (noticename != string.Empty)
                {
                    _noticeMgr.toShow(noticename, noticetype, noticeurl, noticexpos);//如果获取到公告页配置则打开公告页
                }


                if (_configData.appcatejsonversion != string.Empty)
                {
                    AppCatejsonVersion = _configData.appcatejsonversion;
                }


                // Goods and match data are initialised with whatever FittingMgr.sexStr holds at
                // this moment.
                _bgMgr.initdata(_configData.defaultBgAssetName, _configData.bg_version, _configData.bg_imgurl);
                Debug.Log("FittingMgr.sexStr:" + FittingMgr.sexStr);
                _GoodsMgr.toInit(FittingMgr.sexStr);
                _MatchMgr.toInit(FittingMgr.sexStr);
            }
            catch (Exception e)
            {
                // A failure anywhere in the try block, even after judgeYS or the popups have
                // already run, takes this path, so those steps can run again on the next attempt.
                if (isfirst || count < 6)
                {
                    count += 1;
                    _time = 0;
                    IsReset = true;
                    if (count > 2)
                    {
                        FindObjMgr.getConstantMgr()._toastMgr.toShow("网络错误请退出重试！", -300.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);
                    }
                }
                else
                {
                    FindObjMgr.getConstantMgr()._toastMgr.toShow("网络错误请退出重试！", -300.0f, 2.0f, 640, 70, UIWidget.Pivot.Center);
                }
                Debug.LogError("getconfig>e.Message:" + e.Message);
            }

        }));
    }

    /// <summary>
    /// Loaded from Resources on first use, parented under tempUIRoot with its position reset to the
    /// origin and unit scale, then reused on later calls.
    /// </summary>
    PopUpdateVersion getPopUpdateVersion()
    {

        if (_PopUpdateVersion == null)
        {
            GameObject obj = (GameObject)Instantiate(Resources.Load("UI/updateVersionPanel"));
            obj.transform.SetParent(tempUIRoot);
            obj.transform.localPosition = new Vector3(0, 0, 0);
            obj.transform.localScale = new Vector3(1, 1, 1);
            _PopUpdateVersion = obj.GetComponent<PopUpdateVersion>();
        }

        return _PopUpdateVersion;
    }
    /// <summary>
    /// Same lazy creation as the update popup; a new panel also receives the current G_Scale and
    /// G_ScreenScale.
    /// </summary>
    public UserAgreementMgr getUserAgreementMgr()
    {

        if (_userAgreementMgr == null)
        {
            GameObject obj = (GameObject)Instantiate(Resources.Load("UI/UserAgreementPanel"));
            obj.transform.SetParent(tempUIRoot);
            obj.transform.localPosition = new Vector3(0, 0, 0);
            obj.transform.localScale = new Vector3(1, 1, 1);
            _userAgreementMgr = obj.GetComponent<UserAgreementMgr>();
            _userAgreementMgr.setScale(G_Scale, G_ScreenScale);
        }

        return _userAgreementMgr;
    }

    public TutorialMgr getTutorialMgr()
    {

        if (_tutorialMgr == null)
        {
            GameObject obj = (GameObject)Instantiate(Resources.Load("UI/TutorialPanel"));
            obj.transform.SetParent(tempUIRoot);
            obj.transform.localPosition = new Vector3(0, 0, 0);
            obj.transform.localScale = new Vector3(1, 1, 1);
            _tutorialMgr = obj.GetComponent<TutorialMgr>();
        }

        return _tutorialMgr;
    }
    /// <summary>
    /// Zeroes the match root's rotation and tells the match manager to face the front.
    /// </summary>
    public void MatchRootReset()
    {
        MatchRoot.localEulerAngles = new Vector3(0, 0, 0);
        _MatchMgr.setRotateFront();
    }

    public void setMatchCameraActive(bool isactive)
    {

    }
    public Texture getMatchRenderTexture()
    {
        return null;
    }

    /// <summary>
    /// Copies the render texture into a CPU texture and writes it as a JPEG, without alpha, to
    /// bg19.jpg under streamingAssetsPath. RenderTexture.active is saved and restored around
    /// ReadPixels because ReadPixels reads from whichever texture is active.
    /// </summary>
    private void _SaveRenderTexture(RenderTexture rt)
    {
        RenderTexture prev = RenderTexture.active;
        RenderTexture.active = rt;
        Texture2D png = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, false);
        png.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
        png.Apply();
        RenderTexture.active = prev;
        byte[] bytes = png.EncodeToJPG();

        string filepath = Application.streamingAssetsPath + "/bg19.jpg";

        File.WriteAllBytes(Application.streamingAssetsPath + "/bg19.jpg", bytes);
        // A Texture2D's native memory is freed only by Destroy, not by garbage collection.
        Destroy(png);
        png = null;
        Debug.Log("保存成功！" + filepath);
    }
}
