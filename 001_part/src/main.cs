/*
 * Drives the app's top-level screens and the model shown on them. setMainState is the hub: it runs
 * the current state's exit_ method, hands the body manager to the model that will be on show, then
 * runs the new state's init_ method, with curMainState and the static G_curMainState kept equal.
 * Start runs init_UserInfo and then init_main, which registers every button on one shared
 * clickHandler and restores the last sex from PlayerPrefs. createARScene and DestroyARScene move
 * the current model into and out of the AR scene and swap the normal cameras with the AR ones.
 * Worn garments are tracked in clothwww, cube_ku and clothCoat, which the lookup helpers compare
 * against.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;

public partial class main : MonoBehaviour
{
	public GameObject bodyDetectPanel;

	public GameObject ModelCamera2;

	public GameObject maskRoot;

	public GameObject faceYSPanel;

	public GameObject FacePanel;

	public GameObject HeadPanel;

	public GameObject MatchLight;

	public UILabel LabelLoading;

	public GameObject UIPanel_AR;

	public GameObject ModelRoot;

	public GameObject ARShotBtn;

	public GameObject ARbackBtn;

	public GameObject HomeARBtn;

	public GameObject MatchARBtn;

	public GameObject ARSceneOBJ;

	private GameObject curARModel;

	public GameObject UIRoot_AR;

	public GameObject UIRoot;

	public GameObject BGCamera;

	public GameObject Light2;

	private bool IsAR;

	public GameObject Doll;

	private int curSex;

	public GameObject[] cube_all;

	public GameObject basketBtn;

	public GameObject basketbackBtn;

	public GameObject BasketPanel;

	public GameObject BuyPanel;

	public GameObject QuanPanel;

	public GameObject mainmenuPanel;

	public GameObject menufaceBtn;

	public GameObject menushoesBtn;

	public GameObject matchBtn;

	public GameObject matchX;

	public GameObject SetBtn;

	public GameObject SetPanel;

	public GameObject mainmenuBtn;

	public GameObject bodyBtn;

	public GameObject bodysaveBtn;

	public GameObject bodyokBtn;

	public GameObject matchbuyBtn;

	public GameObject matchShowbuyBtn;

	public GameObject SKUWindow;

	public GameObject SKUButton;

	public GameObject ClothSexBtn;

	public GameObject MatchSexButton;

	public GameObject SexButton;

	public GameObject SetSexBtn;

	public GameObject HomeButton;

	public GameObject MatchFitBtn;

	public GameObject AddClothButton;

	public GameObject ClothToBasketButton;

	public GameObject DetailBackButton;

	public GameObject TryCollectButton;

	public GameObject TryDeleteButton;

	public GameObject Mainbuybtn;

	public GameObject setCollectBtn;

	private Vector3 leg_;

	/// <summary>
	/// Holds one of the four private constants below (1–4). It is a separate variable from
	/// curMainState, so LoadObjState and BodyState sharing the value 2 never clash.
	/// </summary>
	private int GlobalState;

	private const int NormalState = 1;

	private const int LoadObjState = 2;

	private const int DressState = 3;

	private const int DoubleRenderState = 4;

	public static float progress;

	public float renderProgress;

	public float ObjProgress;

	public float MapProgress;

	public static float TotalProgress;

	public static float preTotalProgress;

	public WWW LoadobjWWW;

	public GameObject clothwww;

	private GameObject clothW_tem;

	private bool IsCreateclothW;

	private GameObject clothK_tem;

	private bool IsCreateclothK;

	private GameObject curCloth;

	public GameObject cube_ku;

	private bool IsCreateclothC;

	public GameObject clothCoat;

	private GameObject clothC_tem;

	private GameObject clothCoat_temp;

	public AssetBundle bundle;

	public AssetBundle bundle_normal;

	public AssetBundle bundle_www;

	public AssetBundle bundle_ku;

	public AssetBundle bundle_coat;

	private Texture diffTexture_;

	private Texture backTexture_;

	private Texture normalTexture;

	private Texture backnormalTexture;

	private Texture occTexture_;

	private bool asseterror;

	private Vector3[] tempVerticals;

	private Vector3[] tempCloth;

	private Vector3[] coatVerticals;

	private string objURL;

	public static bool HaveDownObj;

	private bool DownObjError;

	public Thread workThread;

	public GameObject BodyPanel;

	public GameObject BodyVerticalprefab;

	public GameObject ClothBasket;

	public GameObject ClothMenu;

	public GameObject ClothPanel;

	public GameObject ClothItemPanel;

	public GameObject ClothTypeBtn;

	public GameObject AllMainPanel;

	public GameObject HomePanel;

	public GameObject MatchPanel;

	public GameObject MatchbackPanel;

	public GameObject MatchShowPanel;

	public GameObject MatchLinkPanel;

	public GameObject FollowCube;

	public bool IsSuit;

	private bool IsSuitSign;

	private bool IsPreSuitDign;

	private bool IsChangepose;

	private bool IsMatch;

	private bool IsMatchCoat;

	private bool IsKS;

	private MatchManager curMatchManager;

	private Constant curConstant;

	private cloth_attribute caca;

	public float UnzipProgress = 70f;

	/// <summary>
	/// Holds ten body values.
	/// </summary>
	private float[] PreBodyData = new float[10];

	public bool[] IsFirstCloth = new bool[2];

	private bool State1 = true;

	private bool once = true;

	private bool onceA = true;

	/// <summary>
	/// Indexed by the sex constants: SexFemale (0) gives "female" and SexMale (1) gives "male".
	/// </summary>
	private string[] SexnameStr = new string[2]
	{
		"female",
		"male"
	};

	private bool IsSexCanClick = true;

	private Vector2 firstPosition = Vector2.zero;

	private Vector2 secondPosition = Vector2.zero;

	private bool NeedCheck = true;

	/// <summary>
	/// Values for curMainState. setMainState has cases for 2–7 only, so FitState (8) or any other
	/// value runs neither an exit_ nor an init_ method.
	/// </summary>
	public const int BodyState = 2;

	public const int HomeState = 3;

	public const int ClothState = 4;

	public const int ColloctState = 5;

	public const int MatchState = 6;

	public const int SetState = 7;

	public const int FitState = 8;

	private const int SexFemale = 0;

	private const int SexMale = 1;

	/// <summary>
	/// Starts at 0, which matches no state, so the first setMainState call from init_main runs no
	/// exit_ method.
	/// </summary>
	public int curMainState;

	private int preMainState;

	public static int G_curMainState;

	public static bool IsShowCollect;

	private float DressForceExitTime;

	private bool IsHaveinit;

	public GameObject clothCoatCopy;

	public GameObject clothCoatMask;

	private WWW mapWWW;

	private GameObject modelmeshCube;

	private LayerMask clothmask;

	public Camera ModelCamera;

	private float raytime;

	private bool startCheck;

	private float oldDistance;

	private float newDistance;

	private float offset;

	private bool IsCameraScaleControl;

	private bool IsresetCameraAtrr;

	private Vector2 prePosition = Vector2.zero;

	private Vector2 curPosition = Vector2.zero;

	/// <summary>
	/// These rectangles are computed once from Screen.width and Screen.height when the component is
	/// created, and they do not follow later resolution changes. For example, on a 1920×1080 screen
	/// TouchRect starts at (192, 108) and is 1152×864.
	/// </summary>
	private Rect TouchRect = new Rect((float)Screen.width * 0.1f, (float)Screen.height * 0.1f, (float)Screen.width * 0.6f, (float)Screen.height * 0.8f);

	private Rect HomeRect1 = new Rect((float)Screen.width * 0.1f, (float)Screen.height * 0.1f, (float)Screen.width * 0.8f, (float)Screen.height * 0.8f);

	private Rect HomeRect2 = new Rect((float)Screen.width * 0.1f, (float)Screen.height * 0.2f, (float)Screen.width * 0.8f, (float)Screen.height * 0.6f);

	private Rect HomeRect2_pad = new Rect((float)Screen.width * 0.1f, (float)Screen.height * 0.2f, (float)Screen.width * 0.8f, (float)Screen.height * 0.6f);

	private Rect BodyRect = new Rect((float)Screen.width * 0f, (float)Screen.height * 0.2f, (float)Screen.width * 0.4f, (float)Screen.height * 0.8f);

	private Rect BodyRect_ipad = new Rect((float)Screen.width * 0.1f, (float)Screen.height * 0.2f, (float)Screen.width * 0.5f, (float)Screen.height * 0.8f);

	private Rect faceRect = new Rect((float)Screen.width * 0.1f, (float)Screen.height * 0.3f, (float)Screen.width * 0.8f, (float)Screen.height * 0.6f);

	private Vector2 first = Vector2.zero;

	private Vector2 second = Vector2.zero;

	/// <summary>
	/// The model is parented under the AR ModelRoot, lowered 45 units, scaled by 1.5 and turned
	/// 180° about Y. The AR start button is resized for the IsIPX and IsPad layouts; other devices
	/// keep its prefab layout.
	/// </summary>
	private void createARScene(GameObject MyModel)
	{
		FindObjMgr.getConstant().ARToastPanel.SetActive(false);
		curARModel = MyModel;
		ARSceneOBJ.transform.localPosition = new Vector3(0f, 0f, 0f);
		ARSceneOBJ.GetComponent<ARManager>().UIRoot_AR = UIPanel_AR;
		if (FindObjMgr.getConstant().IsIPX)
		{
			ARSceneOBJ.GetComponent<ARManager>().StartBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(768f, 308f);
			ARSceneOBJ.GetComponent<ARManager>().StartBtn.GetComponent<RectTransform>().sizeDelta = new Vector2(290f, 290f);
		}
		else if (FindObjMgr.getConstant().IsPad)
		{
			ARSceneOBJ.GetComponent<ARManager>().StartBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(766f, 148f);
			ARSceneOBJ.GetComponent<ARManager>().StartBtn.GetComponent<RectTransform>().sizeDelta = new Vector2(200f, 200f);
		}
		MyModel.transform.parent = ARSceneOBJ.GetComponent<ARManager>().ModelRoot.transform;
		MyModel.transform.localPosition = new Vector3(0f, -45f, 0f);
		MyModel.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
		MyModel.transform.localEulerAngles = new Vector3(0f, -180f, 0f);
		if (Constant.IsNewDieCloth)
		{
			maskRoot.GetComponent<maskLookAt>().toAR();
		}
		// On the home screen the top and trousers are tinted 210/255 grey on both material faces.
		// The colour is given in 0–255 channels and converted by myTools.getColor255To1.
		// DestroyARScene sets them back to full white.
		if (curMainState == HomeState)
		{
			Color color = myTools.getColor255To1(new Color(210f, 210f, 210f, 255f));
			if (clothwww != null)
			{
				clothwww.GetComponent<MeshRenderer>().material.SetColor("_Color", color);
				clothwww.GetComponent<MeshRenderer>().material.SetColor("_ColorBack", color);
			}
			if (cube_ku != null)
			{
				cube_ku.GetComponent<MeshRenderer>().material.SetColor("_Color", color);
				cube_ku.GetComponent<MeshRenderer>().material.SetColor("_ColorBack", color);
			}
		}
		// Switching the cameras last hides the normal UI only after the model has been moved.
		setCameraActive(isactive: false);
		IsAR = true;
	}

	/// <summary>
	/// Undoes createARScene. The camera swap and the IsAR reset run even when ARSceneOBJ is already
	/// null.
	/// </summary>
	private void DestroyARScene()
	{
		FindObjMgr.getConstant().ARToastPanel.SetActive(false);
		if (ARSceneOBJ != null)
		{
			// The model is detached before DestroyImmediate so that it is not destroyed together
			// with the AR scene.
			ARSceneOBJ.GetComponent<ARManager>().ModelRoot.transform.DetachChildren();
			DestroyImmediate(ARSceneOBJ);
			ARSceneOBJ = null;
			if (curARModel != null)
			{
				curARModel.transform.localPosition = new Vector3(0f, 0f, 0f);
				curARModel.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
				// Resets the model to the origin with no rotation and a scale of 0.01, replacing
				// the 1.5 scale it had in AR.
				curARModel.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
				curARModel = null;
				if (Constant.IsNewDieCloth)
				{
					maskRoot.GetComponent<maskLookAt>().ARBack();
				}
				if (curMainState == HomeState)
				{
					if (clothwww != null)
					{
						clothwww.GetComponent<MeshRenderer>().material.SetColor("_Color", myTools.getColor255To1(new Color(255f, 255f, 255f, 255f)));
						clothwww.GetComponent<MeshRenderer>().material.SetColor("_ColorBack", myTools.getColor255To1(new Color(255f, 255f, 255f, 255f)));
					}
					if (cube_ku != null)
					{
						cube_ku.GetComponent<MeshRenderer>().material.SetColor("_Color", myTools.getColor255To1(new Color(255f, 255f, 255f, 255f)));
						cube_ku.GetComponent<MeshRenderer>().material.SetColor("_ColorBack", myTools.getColor255To1(new Color(255f, 255f, 255f, 255f)));
					}
				}
			}
			Resources.UnloadUnusedAssets();
		}
		setCameraActive(isactive: true);
		IsAR = false;
	}

	/// <summary>
	/// The true and false sets are complementary. true shows UIRoot, BGCamera and ModelCamera and
	/// hides the AR UI root and Light2; false does the reverse.
	/// </summary>
	private void setCameraActive(bool isactive)
	{
		UIRoot.SetActive(isactive);
		BGCamera.SetActive(isactive);
		ModelCamera.gameObject.SetActive(isactive);
		UIRoot_AR.SetActive(!isactive);
		Light2.SetActive(!isactive);
	}

	private void Awake()
	{
		// Constant must be on the same GameObject, and its MatchManager reference must be set
		// before this point.
		curConstant = GetComponent<Constant>();
		curMatchManager = curConstant.MatchManager.GetComponent<MatchManager>();
		// Any error from the status-bar setup is swallowed, so Awake always finishes.
		try
		{
			if (getIsNeedStatusBar())
			{
				ApplicationChrome.statusBarColor = ApplicationChrome.navigationBarColor = 4294967040u;
				ApplicationChrome.statusBarState = ApplicationChrome.States.TranslucentOverContent;
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Checks are in order. A model containing "HUAWEI" returns true when IsIPX is set, and false
	/// otherwise through the second test. Any model containing "LG", "HTC" or "SONY" returns false.
	/// All other models return true. Contains is case-sensitive.
	/// </summary>
	private bool getIsNeedStatusBar()
	{
		string deviceModel = SystemInfo.deviceModel;
		if (deviceModel.Contains("HUAWEI") && FindObjMgr.getConstant().IsIPX)
		{
			return true;
		}
		if (deviceModel.Contains("LG") | deviceModel.Contains("HUAWEI") | deviceModel.Contains("HTC") | deviceModel.Contains("SONY"))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Compares the cloth id with the AtlasIndex of each of the three garment slots and returns
	/// true on the first match. Empty slots are skipped.
	/// </summary>
	public bool JudgeRepeatModelCloth(int curclothid)
	{
		if (clothwww != null && clothwww.GetComponent<cloth_attribute>().AtlasIndex == curclothid)
		{
			return true;
		}
		if (cube_ku != null && cube_ku.GetComponent<cloth_attribute>().AtlasIndex == curclothid)
		{
			return true;
		}
		if (clothCoat != null && clothCoat.GetComponent<cloth_attribute>().AtlasIndex == curclothid)
		{
			return true;
		}
		return false;
	}

	private string GetIP()
	{
		IPAddress[] addressList = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
		// Takes the last address the resolver returns for the local host. An empty list makes the
		// index -1, and the access throws.
		return addressList[addressList.Length - 1].ToString();
	}

	private static void getNetip()
	{
		try
		{
			WebClient webClient = new WebClient();
			webClient.Encoding = Encoding.Default;
			string text = webClient.UploadString("http://iframe.ip138.com/ipcity.asp", string.Empty);
			// The first page is expected to redirect through a script assignment; the captured
			// group is the target URL, which is then posted to.
			Match match = Regex.Match(text, "location.href=\"(.*)\"");
			if (match.Success && match.Groups.Count > 1)
			{
				text = webClient.UploadString(match.Groups[1].Value, string.Empty);
				// Keeps the text between the first '[' and the next ']'. For example, "a[b]c"
				// splits on '[' into "a" and "b]c", and "b]c" splits on ']' to give "b". A reply
				// with no '[' makes openParts[1] throw, and the catch below logs it.
				string[] openParts = text.Split("[".ToCharArray());
				text = openParts[1];
				string[] closeParts = text.Split("]".ToCharArray());
				text = closeParts[0];
				Debug.LogError("response:" + text);
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("getNetip>>>" + ex.Message);
		}
	}

	private static string GetPublicIP()
	{
		string ip = string.Empty;
		try
		{
			WebRequest webRequest = WebRequest.Create("http://www.ip138.com/ips138.asp");
			using (WebResponse webResponse = webRequest.GetResponse())
			using (StreamReader streamReader = new StreamReader(webResponse.GetResponseStream(), Encoding.Default))
			{
				string page = streamReader.ReadToEnd();
				// Adding 9, the length of the marker including its '[', makes start the first
				// character after the bracket; end is the following ']'.
				int start = page.IndexOf("您的IP地址是：[") + 9;
				int end = page.IndexOf("]", start);
				ip = page.Substring(start, end - start);
			}
			return ip;
		}
		catch
		{
			// Any network or parse failure returns the empty string, so callers must treat "" as
			// no address.
			return ip;
		}
	}

	private IEnumerator waitFiveSeconds()
	{
		yield return new WaitForSeconds(5f);
	}

	/// <summary>
	/// Does nothing when the user is not logged in, leaving IsHaveHead for the current
	/// GlobalData.SEX as it was.
	/// </summary>
	private void init_UserInfo()
	{
		if (UserInfo.IsLogin())
		{
			if (UserInfo.IsHaveFace(GlobalData.SEX))
			{
				FacePanel.GetComponent<FacePanelManager>().IsHaveHead[GlobalData.SEX] = true;
			}
			else
			{
				FacePanel.GetComponent<FacePanelManager>().IsHaveHead[GlobalData.SEX] = false;
			}
		}
	}

	private void Start()
	{
		init_UserInfo();
		try
		{
			// The environment variable is only set on iOS. A failure is stored in Global.myError2
			// instead of being thrown, so init_main still runs.
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
			}
		}
		catch (Exception ex)
		{
			Global.myError2 = "mainStartGlobal.myError2" + ex.ToString();
		}
		init_main();
	}

	public void SignIn()
	{
		PhpElravexApi.getInstance().SignIn();
	}

	private void init_main()
	{
		// Entering MatchState first sets preMainState to 0 (the initial curMainState), so it is
		// overwritten with -1 right after.
		setMainState(MatchState);
		preMainState = -1;
		setGlobalState(NormalState, string.Empty);
		initListener();
		State1 = true;
		// With curSex at -1, it equals neither sex constant until setModelSex runs.
		curSex = -1;
		int sex = SexFemale;
		if (PlayerPrefs.HasKey("sexhistory"))
		{
			sex = PlayerPrefs.GetInt("sexhistory");
			// A stored value other than 0 or 1 falls back to female.
			if (sex != SexFemale && sex != SexMale)
			{
				sex = SexFemale;
			}
		}
		setModelSex(sex);
		GlobalData.renderisDone = false;
		Global.Done = false;
		GlobalData.Error = "connect";
	}

	private void initListener()
	{
		// Every button shares clickHandler, so a new button needs both a line here and a case
		// there.
		UIEventListener.Get(mainmenuBtn).onClick = clickHandler;
		UIEventListener.Get(basketBtn).onClick = clickHandler;
		UIEventListener.Get(basketbackBtn).onClick = clickHandler;
		UIEventListener.Get(ARShotBtn).onClick = clickHandler;
		UIEventListener.Get(ARbackBtn).onClick = clickHandler;
		UIEventListener.Get(HomeARBtn).onClick = clickHandler;
		UIEventListener.Get(MatchARBtn).onClick = clickHandler;
		UIEventListener.Get(bodyBtn).onClick = clickHandler;
		UIEventListener.Get(bodysaveBtn).onClick = clickHandler;
		UIEventListener.Get(bodyokBtn).onClick = clickHandler;
		UIEventListener.Get(matchbuyBtn).onClick = clickHandler;
		UIEventListener.Get(matchShowbuyBtn).onClick = clickHandler;
		UIEventListener.Get(SKUButton).onClick = clickHandler;
		UIEventListener.Get(SetSexBtn).onClick = clickHandler;
		UIEventListener.Get(ClothSexBtn).onClick = clickHandler;
		UIEventListener.Get(MatchSexButton).onClick = clickHandler;
		UIEventListener.Get(SexButton).onClick = clickHandler;
		UIEventListener.Get(HomeButton).onClick = clickHandler;
		UIEventListener.Get(MatchFitBtn).onClick = clickHandler;
		UIEventListener.Get(AddClothButton).onClick = clickHandler;
		UIEventListener.Get(ClothToBasketButton).onClick = clickHandler;
		UIEventListener.Get(DetailBackButton).onClick = clickHandler;
		UIEventListener.Get(TryCollectButton).onClick = clickHandler;
		UIEventListener.Get(TryDeleteButton).onClick = clickHandler;
		UIEventListener.Get(Mainbuybtn).onClick = clickHandler;
		UIEventListener.Get(matchBtn).onClick = clickHandler;
		UIEventListener.Get(matchX).onClick = clickHandler;
		UIEventListener.Get(SetBtn).onClick = clickHandler;
		UIEventListener.Get(setCollectBtn).onClick = clickHandler;
	}

	/// <summary>
	/// Assets are unloaded and a GC is forced on every call, even when newstate equals the current
	/// state; in that case the state's exit_ and init_ both run again.
	/// </summary>
	private void setMainState(int newstate, string msg = "")
	{
		Resources.UnloadUnusedAssets();
		GC.Collect();
		// The loading panel is hidden only after both the cloth and match item lists report their
		// first creation.
		if (CreateClothItem.IsFirstCreate && CreateMatchItem.IsFirstCreate)
		{
			FindObjMgr.getConstant().LoadingPanel.SetActive(value: false);
		}
		if (curMainState != newstate)
		{
			FindObjMgr.getConstant().CloseToastPanel();
		}
		if (Global.IsShowBasketX)
		{
			Global.ShowBasketDelX(flag: false);
		}
		// Recorded before the exit_ method runs, so preMainState always holds the state being
		// left.
		preMainState = curMainState;
		// The body manager is shared with mainMgr's model: the model on show here takes it before the old state's exit turns it.
		if (curMainState == HomeState || curMainState == BodyState)
		{
			BodyUIManager.getInstance().bone_assign(Doll);
		}
		// For example, going from HomeState to ClothState runs bone_assign(Doll), then
		// exit_HomeState, then bone_assign on mainMgr's Doll, sets the state to 4 and runs
		// init_ClothState.
		switch (curMainState)
		{
		case BodyState:
			exit_BodyState();
			break;
		case HomeState:
			exit_HomeState();
			break;
		case ClothState:
			// ClothState's exit receives the caller's msg, and MatchState's exit receives the
			// target state so it can act on where the user is going.
			exit_ClothState(ResetMenu: true, msg);
			break;
		case ColloctState:
			exit_ColloctState();
			break;
		case MatchState:
			exit_MatchState(newstate);
			break;
		case SetState:
			exit_SetState();
			break;
		}
		// Then the model on show takes it: main's on home and the body panel, else mainMgr's (its fitting tab may show it).
		BodyUIManager.getInstance().bone_assign(newstate == HomeState || newstate == BodyState ? Doll : FindObjMgr.getMainMgr().Doll);
		curMainState = newstate;
		G_curMainState = curMainState;
		switch (newstate)
		{
		case BodyState:
			init_BodyState();
			break;
		case HomeState:
			init_HomeState(msg);
			break;
		case ClothState:
			init_ClothState();
			break;
		case ColloctState:
			init_ColloctState();
			break;
		case MatchState:
			init_MatchState();
			break;
		case SetState:
			init_SetState();
			break;
		}
		Debug.LogWarning("curMainState:" + curMainState + "  preMainState:" + preMainState);
	}

	public void setSetState()
	{
		setMainState(SetState);
	}

	/// <summary>
	/// Flips between the two sexes; a curSex of -1 matches neither case and leaves the model
	/// unchanged. The sprite is picked from curSex as read after setModelSex returns.
	/// </summary>
	private void init_SexState()
	{
		switch (curSex)
		{
		case SexFemale:
			setModelSex(SexMale);
			break;
		case SexMale:
			setModelSex(SexFemale);
			break;
		}
		setMainBtnBg(SetSexBtn, (curSex == SexFemale) ? "female3" : "male3");
	}

	private void exit_SexState()
	{
	}

	private void remembPreBodyData()
	{
	}

	private bool judgeBodyChange()
	{
		bool result = false;
		return result;
	}

	/// <summary>
	/// Highlights the body button in red, hides all dress and shifts FollowCube 0.3 to the left;
	/// exit_BodyState puts both back.
	/// </summary>
	private void init_BodyState()
	{
		myTools.setBtnSprite(bodyBtn, "menufigure2");
		bodyBtn.transform.GetComponentInChildren<UILabel>().color = myTools.getColor255To1(new Color(255f, 0f, 0f, 255f));
		mainmenuPanel.GetComponent<mainpanelManager>().CloseAllChildPanel();
		AllDressSetActive(isActive: false);
		BodyPanel.SetActive(value: true);
		FollowCube.transform.localPosition = new Vector3(-0.3f, 0.7f, 0f);
		remembPreBodyData();
		// A y of exactly 0 is the basket panel's open position, so the basket is closed only if it
		// is open.
		if (BasketPanel.transform.localPosition.y == 0f)
		{
			basketpanelToClose();
		}
		if (Global.JudgeNeedHelp("bodyhelp"))
		{
			FindObjMgr.getConstant().HelpPanel.GetComponent<HelpPanelManager>().ShowBodyHelp();
		}
		// Serialises a fresh updateMobileDatajsonClass and only logs the JSON.
		updateMobileDatajsonClass mobileData = new updateMobileDatajsonClass();
		string json = JsonUtility.ToJson(mobileData);
		Debug.LogError("updateMobileDatajsonClassjson:" + json);
	}

	public void exit_BodyState()
	{
		myTools.setBtnSprite(bodyBtn, "menufigure");
		bodyBtn.transform.GetComponentInChildren<UILabel>().color = myTools.getColor255To1(new Color(122f, 122f, 122f, 255f));
		BodyPanel.SetActive(value: false);
		FollowCube.transform.localPosition = new Vector3(0f, 0.7f, 0f);
		// If a body change is reported, the change is recorded, size selections are reset and all
		// dress is destroyed. Otherwise the dress hidden by init_BodyState is shown again.
		if (judgeBodyChange())
		{
			PhpElravexApi.getInstance().BodyRecord();
			ClothMenu.transform.GetComponent<CreateClothItem>().ResetSizeSelect();
			DestroyAllDress();
		}
		else
		{
			AllDressSetActive(isActive: true);
		}
		resetModelInfo(0f);
		BodyUIManager.getInstance().toRoateFront();
		basketpanelToShow();
	}

	/// <summary>
	/// Matches by clothName against the same three slots that JudgeRepeatModelCloth checks by
	/// AtlasIndex.
	/// </summary>
	private bool isFitCloth(string tempclothName)
	{
		if (clothwww != null)
		{
			string topName = clothwww.GetComponent<cloth_attribute>().clothName;
			if (tempclothName == topName)
			{
				return true;
			}
		}
		if (cube_ku != null)
		{
			string kuName = cube_ku.GetComponent<cloth_attribute>().clothName;
			if (tempclothName == kuName)
			{
				return true;
			}
		}
		if (clothCoat != null)
		{
			string coatName = clothCoat.GetComponent<cloth_attribute>().clothName;
			if (tempclothName == coatName)
			{
				return true;
			}
		}
		return false;
	}

	private void init_HomeState(string msg = "")
	{
		ClothBasket.GetComponent<JudgeScrollView>().PannelReset();
		// Both screens keep one sex, GlobalData.SEX, which mainMgr's sex button may have changed: home shows its model.
		setModelSex(GlobalData.SEX, true);
		if (Doll != null)
		{
			Doll.SetActive(value: true);
		}
		resetModelInfo(0f);
		FindObjMgr.getConstant().basketNumLabel.gameObject.SetActive(value: false);
		// The second counter shows the basket size for the current sex on home. exit_HomeState
		// hides it and moves a non-zero count to basketNumLabel.
		FindObjMgr.getConstant().basketNumLabel2.text = Global.G_ClothBasketListArr[GlobalData.SEX].Count.ToString();
		if (Global.G_ClothBasketListArr[GlobalData.SEX].Count > 0)
		{
			FindObjMgr.getConstant().basketNumLabel2.gameObject.SetActive(value: true);
			basketpanelToShow();
			BasketBtnControl.IsBasketOpen = true;
		}
		else
		{
			FindObjMgr.getConstant().basketNumLabel2.gameObject.SetActive(value: false);
			basketpanelToClose();
			BasketBtnControl.IsBasketOpen = false;
		}
		AllMainPanel.SetActive(value: true);
		HomePanel.SetActive(value: true);
		setMainBtnBg(HomeButton, "mainfit2");
		HomeButton.transform.GetComponentInChildren<UILabel>().color = myTools.getColor255To1(new Color(255f, 0f, 0f, 255f));
		// When the home help is shown, the method returns early, so a cloth id passed in msg is
		// not applied.
		if (Global.JudgeNeedHelp("homehelp"))
		{
			ClothMenu.transform.GetComponent<JudgeScrollView>().PannelReset();
			FindObjMgr.getConstant().HelpPanel.GetComponent<HelpPanelManager>().ShowHomeHelp();
			return;
		}
		try
		{
			// msg carries a cloth id as text. For example, "123" finds basket item 123 and clicks
			// it. A non-numeric msg makes int.Parse throw, and the error is logged.
			if (msg != string.Empty)
			{
				int clothId = int.Parse(msg);
				GameObject basketItem = Global.getBasketItem(clothId);
				if (basketItem != null)
				{
					basketItem.GetComponent<ClothItemClick>().BasketItemOnClick();
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("clothtohomerender>>>>e.Message:" + ex.Message);
		}
	}

	/// <summary>
	/// Leaves the home state in place but hides its panels, basket and SKU window, and turns the
	/// home model to the front. FaceToHome reactivates only the two main panels, so the basket
	/// stays closed.
	/// </summary>
	public void HomeToFace()
	{
		AllMainPanel.SetActive(value: false);
		HomePanel.SetActive(value: false);
		mainmenuPanel.GetComponent<mainpanelManager>().Close();
		basketpanelToClose();
		BasketBtnControl.IsBasketOpen = false;
		FindObjMgr.getConstant().SKUWindow.SetActive(value: false);
		BodyUIManager.getInstance().bone_assign(Doll);
		BodyUIManager.getInstance().toRoateFront();
	}

	public void FaceToHome()
	{
		AllMainPanel.SetActive(value: true);
		HomePanel.SetActive(value: true);
	}

	private void exit_HomeState()
	{
		Global.RemoveOtherPoseRenderAll();
		mainmenuPanel.GetComponent<mainpanelManager>().Close();
		HomePanel.SetActive(value: false);
		basketpanelToClose();
		BasketBtnControl.IsBasketOpen = false;
		setMainBtnBg(HomeButton, "mainfit");
		HomeButton.transform.GetComponentInChildren<UILabel>().color = myTools.getColor255To1(new Color(122f, 122f, 122f, 255f));
		FindObjMgr.getConstant().SKUWindow.SetActive(value: false);
		// Leaving home always re-enables trying on clothes through Global.G_IsCanTry.
		Global.G_IsCanTry = true;
		BodyUIManager.getInstance().toRoateFront();
		if (Global.G_ClothBasketListArr[GlobalData.SEX].Count > 0)
		{
			FindObjMgr.getConstant().basketNumLabel.text = Global.G_ClothBasketListArr[GlobalData.SEX].Count.ToString();
			FindObjMgr.getConstant().basketNumLabel.gameObject.SetActive(value: true);
		}
		FindObjMgr.getConstant().basketNumLabel2.gameObject.SetActive(value: false);
		// Hides the home model; init_HomeState reactivates it.
		if (Doll != null)
		{
			Doll.SetActive(value: false);
		}
	}
}
