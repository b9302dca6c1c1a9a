/*
 * Holds scene references to the app's UI panels, plus static configuration: version strings,
 * feature flags, service base URLs and message texts. As a MonoBehaviour it also provides shared
 * UI helpers that other code reaches through FindObjMgr.getConstant(). These are a one-at-a-time
 * tip panel, two self-hiding toasts, the loading ring, and a routine that prunes old entries from
 * a temp folder under persistentDataPath. Each toast runs as a coroutine started by its string
 * name, so a new call stops the running one before starting again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Constant : MonoBehaviour {

    public bool IsIPX;
    //是否Pad
    public bool IsPad;
    //是否是英文
    public static bool IsEnglish = false;


    public GameObject deleteBasketBtn;
    public GameObject viewdeleteBasketBtn;
    public GameObject showdeleteBasketBtn;
    public UILabel bgdescLabel;
    public UILabel searchLabel;
    public GameObject ClothPanel;
    public GameObject MainPanel;
    public GameObject ClothItemPanel;
    public GameObject MatchShowPanel;
    public GameObject SetMatchCollectPanel;
    public GameObject YinShiPanel;
    public GameObject WeatherPanel;
    public GameObject YS3Panel;
    public UILabel AboutLabel;
    public GameObject CouponGuidPanel;
    public GameObject couponBtn;
    public GameObject QuanObj;
    public GameObject LoadingPanel;
    public GameObject UpdateTipPanel;
    public GameObject DetailBtn;
    public GameObject DetailPanel;
    public GameObject SKUWindow;
    public GameObject CreateBasketItemObj;
    public GameObject CreateBasketViewObj;
    public GameObject BasketViewRoot;
    public GameObject TipPanel;
    public UILabel UserNameLabel;
    public GameObject ToastPanel;
    public GameObject ARToastPanel;
    /// <summary>
    /// Local positions the toasts are placed at; ShowARToastPanel overwrites ARtoastPosition on
    /// every call, while toastPosition keeps its initial value.
    /// </summary>
    Vector3 ARtoastPosition = new Vector3(0, 200, 0);
    Vector3 toastPosition = new Vector3(0, -300, 0);
    //帮助panel
    public GameObject HelpPanel;
    public GameObject mainmenuBtn;
    public GameObject MatchManager;
    public GameObject PhotoPanel;
    public GameObject BGPanel;
    public GameObject ModifyBodyNamePanel;
    public GameObject BodyDateSavePanel;
    public GameObject BodyDateImportPanel;
    public GameObject setbodyToggleBtn;
    public GameObject bodyimportOkBtn;
    #region 登录相关
    public GameObject LoginPanel;
    #endregion

    public Transform FreeRoot;
    public Transform MatchFreeRoot;

    public UILabel basketNumLabel;
    public UILabel basketNumLabel2;

    [HideInInspector]
    public int C_SKU;

	/// <summary>
	/// Prefixes curVersion with "V" and turns its dots into underscores, so 5.1.10 becomes V5_1_10.
	/// </summary>
	public static string getVersionforXml()
	{
        string _version = "v1";
        _version = "V" + curVersion.Replace(".", "_");
		return _version;
	}

	/// <summary>
	/// Rebuilds the path from persistentDataPath on every call and caches it in the static
	/// LocalTempFoldPath, so that field stays empty until the first call.
	/// </summary>
	public static string getLocalTempFoldPath()
	{
		LocalTempFoldPath =  Application.persistentDataPath + "/temp/";
		return LocalTempFoldPath;
	}

	void Awake()
	{
    }

    /// <summary>
    /// Coroutine wrapper that runs the temp-folder prune one second after it is started.
    /// </summary>
    IEnumerator delayDeleTempFold()
	{
		yield return new WaitForSeconds(1);
		TempFoldAutoDelelFile();
	}

    //自动删除过期temp文件夹内的内容
    public void TempFoldAutoDelelFile()
	{
		// A missing folder is created and the method returns, since a new folder has nothing to
		// prune; any exception stops the rest of the pass and is only logged.
		try{

            // Age limit in whole days: an entry is removed only when more than 5 full days
            // separate now from its last access.
            int CountDays = 5;
            System.DateTime dtime = System.DateTime.Now;

            if (!FilesHelper.DirectoryIsExists(getLocalTempFoldPath()))
            {
                FilesHelper.CreateDirectory(getLocalTempFoldPath());
                return;
            }

            //file
            string[] fileEntries = System.IO.Directory.GetFiles(getLocalTempFoldPath());
            foreach (string path in fileEntries)
            {
                System.DateTime ctime = System.IO.File.GetLastAccessTime(path);
                // TimeSpan.Days truncates, so an age of 5 days 23 hours gives 5 and the file
                // stays, while 6 days gives 6 > 5 and it is deleted; Abs also counts a last-access
                // time in the future as an age.
                if (Mathf.Abs((dtime - ctime).Days) > CountDays)
                {
                    // Resetting attributes to Normal first lets File.Delete remove a read-only
                    // file, which it would otherwise refuse.
                    System.IO.File.SetAttributes(path, System.IO.FileAttributes.Normal);
                    System.IO.File.Delete(path);
                }
            }

            System.IO.DirectoryInfo TheGTempFolder = new System.IO.DirectoryInfo(getLocalTempFoldPath());
            // Subfolders are judged only by their own last-access time, not by the files inside;
            // an old folder is emptied recursively, then removed.
            foreach (System.IO.DirectoryInfo NextFolder in TheGTempFolder.GetDirectories())
            {
                System.DateTime ctime = NextFolder.LastAccessTime;
                if (Mathf.Abs((dtime - ctime).Days) > CountDays)
                {
                    FilesHelper.DeleteDirectoryFiles(NextFolder.FullName, true);
                    NextFolder.Delete();
                }   
            }
	    }catch(System.Exception e){
		    Debug.LogError("TempFoldAutoDelelFileL>>>e.Message:"+e.Message);
        }
	}

    /// <summary>
    /// The loading ring, over the try-on (index 0) or an outfit or face load (index 1); whoever ends
    /// the load hides it again.
    /// </summary>
    public void QuanObjShow(int index = 0)
    {
        QuanObj.SetActive(true);
    }

    //*显示提示panel
    public void ShowTipPanel(string showtext)
    {
        // Only one tip at a time: while TipPanel is visible, a new text is dropped, not queued,
        // and showing a tip hides the loading panel and ring.
        if (!FindObjMgr.getConstant().TipPanel.activeSelf)
        {
            LoadingPanel.SetActive(false);
            QuanObj.SetActive(false);
            FindObjMgr.getConstant().TipPanel.SetActive(true);
            // TipPanel must have a child named Label2 carrying a UILabel, or this line throws.
            FindObjMgr.getConstant().TipPanel.transform.Find("Label2").GetComponent<UILabel>().text = showtext;
        }
    }

    public void ShowARToastPanel(string showtext, Vector3 position)
    {
        // Stored here because the coroutine takes only the text and reads the position from this
        // field.
        ARtoastPosition = position;
        // Stopping by the same string name cancels a toast still on screen, so its 0.5 s timer
        // cannot hide the newer text early.
        StopCoroutine("StartShowARToastPanel");
        StartCoroutine("StartShowARToastPanel", showtext);
    }

    IEnumerator StartShowARToastPanel(string showtext)
    {
        ARToastPanel.SetActive(true);
        ARToastPanel.transform.localPosition = ARtoastPosition;
        ARToastPanel.GetComponentInChildren<UILabel>().text = showtext;
        // The background width grows with the text at 30 units per character plus 10, so an
        // 8-character message gets 8 × 30 + 10 = 250.
        ARToastPanel.GetComponentInChildren<UISprite>().width = showtext.ToCharArray().Length * 30 + 10;
        // Waits 0.5 seconds of scaled game time, then the toast hides itself.
        yield return new WaitForSeconds(0.5f);
        ARToastPanel.SetActive(false);
    }

    public void ShowToastPanel(string showtext,Vector3 position)
    {
        // As with the AR toast, the newest text restarts the timer; the position stays toastPosition.
        StopCoroutine("StartShowToastPanel");
        StartCoroutine("StartShowToastPanel", showtext);
    }

    IEnumerator StartShowToastPanel(string showtext)
    {
        ToastPanel.SetActive(true);
        ToastPanel.transform.localPosition = toastPosition;
        ToastPanel.GetComponentInChildren<UILabel>().text = showtext;
        ToastPanel.GetComponentInChildren<UISprite>().width = showtext.ToCharArray().Length * 30 + 10;
        yield return new WaitForSeconds(0.5f);
        ToastPanel.SetActive(false);
    }

    /// <summary>
    /// 关闭toastpanel
    /// </summary>
    public void CloseToastPanel()
    {
        // Hides the toast at once; a still-running StartShowToastPanel later sets it inactive
        // again, which changes nothing.
        ToastPanel.SetActive(false);
    }

    void Start()
    {
    }

    void setDesc()
    {
        AboutLabel.text = "当前版本：" + curVersion;
    }

    // 测试版修改
    public static bool IsZSConfig = true;

    //是否是debug
    public static bool IsDebug = false;
    //是否使用新的换装
    public static bool IsNewDieCloth = true;

    //是否弹出效视3打开提示
    public static bool IsNeedSowYS3 = true;

    public static string curysVersion = "20210220";
    public static string curHelpVersion = "4.10.14";
    public static string curVersion = "5.1.10";

	//是否需要版本更新
	public static bool isNeedVersinUpdate = false;

    public static string LocalTempFoldPath = string.Empty;
	//file
    public static string FileProtocol = "file://";
    //推广的url
    public static string updateURL = ConstantMgr.domain + "/u2/download?kid=11727_51912_1114912_1690790";
	public static string updateDsc = "因版本重大升级，当前版本已不再提供支持，请升级后使用!";

    public static string curUnityVersion = "V_5_3_";
    //urlconfig
    public static bool IsTest = false;
    public static bool IsTestAsset = false;
    public static bool IsTestUI = false;
    public static bool IsTestPNG = false;

    public static string objURL = ConstantMgr.domain + "/download/temp/";
    public static string TestobjURL = "http://test.studio.example/download/temp/";
    public static string[] webIP = new string[] { "203.0.113.10" };
    public static string[] TestwebIP = new string[] { "fft.shop.example" };

    public static string AssetURL = "https://shop.example/ios/data/maps/";
    public static string TestAssetURL = "https://shop.example/ios/data/app_unity5_data/";

    public static string AltasURL = "https://shop.example/ios/data/app_unity5_data/";
    public static string UploadURL = "https://shop.example/";
    public static string DownPngURL = "https://shop.example/snapshot/";

    public static string DTAltasURL = "https://shop.example/ios/data/app_unity5_data/";//sku的地址
    public static string MatchModelURL = "https://shop.example/ios/data/unity5_data/";
    public static string MatchiconURL = "https://shop.example/ios/data/match_icon/";
    public static string AltasIconURL = "https://shop.example/ios/data/app_unity5_icons/";
    public static string ClothDataURL = "https://shop.example/ios/data/config/";

    public static string MatchDataURL = "https://shop.example/ios/data/config/";//sku的地址
    public static string DataApiURL = "https://shop.example/dataapi/ios";
    public static string DataApiURL_Test = "http://test.studio.example/dataapi/ios";
    public static string ElravexPhpURL = "https://shop.example/";
    public static string ElravexPhpURL_Test = "http://test.studio.example/";

    public static string baidumoburl = "https://shop.example/ios/";

    public static string MatchHumanURL = "https://shop.example/ios/data/matchhuman/";

    public static string VersionID = "V.20150501_ns_01";
	public static string VersinUpdate = string.Empty;

	/// <summary>
	/// Message texts for network, collection-limit, report, buy, detail, basket, body-size, search,
	/// SKU and loading states.
	/// </summary>
	public static string Tip_netNone = "网络没有连接，请连接网络!";
	public static string Toast_collectUp = "收藏服装数量已达上限,无法继续添加收藏!";
	public static string Toast_reportOk = "非常感谢，错误报告提交成功!";
    public static string Toast_buyNone = "当前无可购买服装!";
    public static string Toast_detailNone = "此服装没有细节展示!";
    public static string Toast_basketUp = "试衣篮衣服数量已达上限,无法继续添加!";
    public static string Toast_bodyLimit = "模特身材超超出此服装试穿尺寸，无法添加!";
    public static string Toast_showAll = "已显示全部商品!";
    public static string Toast_searchOk = "搜索成功!";
    public static string Toast_searchNone = "无搜索结果!";
    public static string Toast_skuNone = "当前没有服装!";

    //正在下载assetbundle
    public static string Toast_addcloth = "资源加载中，请稍等!";

    //正在制作中
    public static string Toast_matchfitfalse = "当前服装正在制作中，敬请期待!";
    //搭配还在制作中
    public static string Toast_matchlinkfalse = "当前服装对应搭配正在制作中，敬请期待!";

}
