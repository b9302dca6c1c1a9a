/*
 * Drives the face-editing screen. It switches the main view into face mode and works out from
 * PlayerPrefs whether this sex already has a saved head. It then fills the face editor either from
 * cached in-memory data or from the saved jpg on disk. Face state lives in two-slot arrays indexed
 * by GlobalData.SEX, so that value must be 0 or 1. Errors flagged elsewhere through the static
 * IsError become a toast plus a close on the next frame, and leaving can ask whether to save
 * first.
 */
using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// faceworks界面管理
/// </summary>
public class FacePanelManager : MonoBehaviour {
	public UITexture ttUITexture;
    public GameObject facemainPanel;
    public GameObject takepanel;
    //头像数据名
    public static string FaceName = "facenametest";

    /// <summary>
    /// Per-sex flag in slots 0 and 1; toShow refreshes it only for a logged-in user with a saved
    /// face, otherwise the previous value stays.
    /// </summary>
    public bool[] IsHaveHead = new bool[2];

    /// <summary>
    /// Static, so unsaved edits survive closing and reopening the panel; toShow prefers this cache
    /// over the disk copy whenever the slot is non-null.
    /// </summary>
    public static tempFaceData[] tempFaceDataArr = new tempFaceData[2];//保存临时头像缓冲数据

    public static bool IsError = false;

    public static bool IsShowSaveDialog = true;
	// Use this for initialization
    void Start()
    {
        //保存的文件名
        if (!PlayerPrefs.HasKey("facename"))
        {
            // On first run, or when the stored name is empty, a new timestamped name is created
            // and saved so later sessions reuse it.
            string timeflg = getTimeFlg();
            FaceName = "face_" + timeflg;
            PlayerPrefs.SetString("facename", FaceName);
        }
        else
        {
            FaceName = PlayerPrefs.GetString("facename");
            if (FaceName == string.Empty)
            {
                string timeflg = getTimeFlg();
                FaceName = "face_" + timeflg;
                PlayerPrefs.SetString("facename", FaceName);
            }
        }
    }

    public string getTimeFlg()
    {
        // Fallback is unpadded hour_minute_second, kept only if formatting throws; the normal
        // result is a four-digit year, two-digit month and day, an underscore, then two-digit
        // hour, minute and second.
        string timeflg = DateTime.Now.Hour + "_" + DateTime.Now.Minute + "_" + DateTime.Now.Second;
        try
        {
            string year = DateTime.Now.Year.ToString();
            string mouth = DateTime.Now.Month.ToString("00");
            string day = DateTime.Now.Day.ToString("00");
            string hour = DateTime.Now.Hour.ToString("00");
            string mintus = DateTime.Now.Minute.ToString("00");
            string second = DateTime.Now.Second.ToString("00");
            timeflg = year + mouth + day + "_" + hour + mintus + second;
        }
        catch { Debug.LogError("getTimeFlg>>>>>>>>>>>>>>>>>>>"); }
        return timeflg;
    }
	
	// Update is called once per frame
	void Update () {
        // Polled every frame, so code holding no reference to this panel can close it on a server
        // error by setting the static flag; clearing the flag first makes the toast appear once.
        if (IsError)
        {
            IsError = false;
            FindObjMgr.getConstant().ShowToastPanel("服务器出错，请重试！", new Vector3(-0, -300, 0));
            toClose();
        }
    }

    /// <summary>
    /// 头像生成界面
    /// </summary>
    public void toShow()
    {
        try
        {
            if (UserInfo.IsLogin() && PlayerPrefs.HasKey("saveface_v2" + GlobalData.SEX))
            {
                if (PlayerPrefs.HasKey("facetex_v2" + GlobalData.SEX))
                {
                    IsHaveHead[GlobalData.SEX] = true;
                }
                else
                {
                    IsHaveHead[GlobalData.SEX] = false;
                }
            }
            IsError = false;

            FindObjMgr.getMain().HomeToFace();

            this.gameObject.SetActive(true);

            if (IsHaveHead[GlobalData.SEX])
            {
                //显示头像配置界面
                toShowfacemainPanel();

                FindObjMgr.getConstant().QuanObjShow(1);

                if (tempFaceDataArr[GlobalData.SEX] != null)
                {
                    loadlocalface_temp();

                    facemainPanel.GetComponent<facemainMgr>().loadfaceinfo_temp(false);
                }
                else
                {
                    StartCoroutine(LoadLocalfacetexture());

                    facemainPanel.GetComponent<facemainMgr>().loadfaceInfo(false);
                }

                if (PlayerPrefs.HasKey("saveface_v2" + GlobalData.SEX))
                {
                    PlayerPrefs.SetInt("curfaceid" + GlobalData.SEX, 100);
                }
            }
        }
        catch { Debug.LogError("toShow>>>catch>>>>>>>>>>"); }
    }
    //加载本地保存的头像
    public void loadlocalface(MonoBehaviour thread)
    {
        // Runs the load on the given behaviour, so the coroutine lives on that object instead of
        // this panel.
        thread.StartCoroutine(LoadLocalfacetexture());
    }
    //加载本地保存的头像
    public void loadlocalface_temp()
    {
    }

    public void loadmorph()
    {
    }

    /// <summary>
    /// Undoes toShow: the panel goes and home comes back.
    /// </summary>
    public  void toClose()
    {
        this.gameObject.SetActive(false);
        FindObjMgr.getMain().FaceToHome();
    }

    /// <summary>
    /// 试衣拣头像界面
    /// </summary>
    public void tofaceBtn_OnClick()
    {
        toShow();
    }

    /// <summary>
    /// 头像返回
    /// </summary>
    public void facebackBtn_OnClick()
    {
        if (IsShowSaveDialog)
        {
            GameObject DialogPanel = (GameObject)Instantiate((GameObject)Resources.Load("DialogPanel"));
            DialogPanel.GetComponent<DialogPanelMgr>().toShow("你将离开头像管理界面，需要保存你生成的头像吗？");
            // OK routes to the editor's save, Cancel closes the panel without saving.
            DialogPanel.GetComponent<DialogPanelMgr>().SetOKBtnMethod(() =>
            {
                facemainPanel.GetComponent<facemainMgr>().facesaveBtn_OnClick();
            });
            DialogPanel.GetComponent<DialogPanelMgr>().SetOCancelBtnMethod(() =>
            {
                toClose();
            });

            DialogPanel.GetComponent<DialogPanelMgr>().setOKBtnLabel("保存");
            DialogPanel.GetComponent<DialogPanelMgr>().setCancelLabel("不保存");
        }
        else
        {
            toClose();
        }
        // Cleared after any press, so from then on the back button closes straight away unless
        // something sets the flag again.
        IsShowSaveDialog = false;
    }

    //显示头像配置界面
    public void toShowfacemainPanel()
    {
        facemainPanel.GetComponent<facemainMgr>().toShow();
    }

    /// <summary>
    /// 加载头像
    /// </summary>
    /// <returns></returns>
    public IEnumerator LoadLocalfacetexture()
    {
        FindObjMgr.getConstant().QuanObjShow(1);
        if (FindObjMgr.getMain().curMainState == MainPanelState.faceworks && FindObjMgr.getMain().Doll != null)
        {
            FindObjMgr.getMain().Doll.SetActive(false);
        }
        // Same per-sex path that facemainMgr.savefaceInfo writes the jpg to.
        string url = "file:///" + Application.persistentDataPath + "/facetex" + GlobalData.SEX + ".jpg";
        WWW www = new WWW(url);
        yield return www;
    }

    public void TT_OnClcik()
    {
    }
}
