/*
 * Runs a camera screen that previews the first camera, freezes a full-screen shot, then sends it
 * to two services in turn. toShow resets the view and starts OpenCamera. ShotBtn_OnClick pauses
 * the preview and captures the screen into ShotTex2d. takeokBtn_OnClick JPEG-encodes that shot;
 * faceJudgeSex reads the gender from the face service and may reset height and weight; bodyDetect
 * then gets body points, which generatePoint marks and detectFinishMgr shows. IsTimeOut is shared
 * between bodyDetect and LoadTimeOutCallback so that a late body reply is dropped, and
 * decancelBtn_OnClick returns the screen to the live preview after a cancel or failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using Object = UnityEngine.Object;

public class bodytakeMgr : MonoBehaviour
{
	public GameObject detectLoadPanel;
	public GameObject detectFinishPanel;
	public GameObject bodyDetectPanel;
	public GameObject selfTip;
	public GameObject helpTip;
	public GameObject root1;
	public GameObject root2;
	/// <summary>
	/// Requested capture size, set by init and passed to OpenCamera; the camera may deliver a
	/// different size.
	/// </summary>
	private int camWith;
	private int camHight;
	public UITexture TakeTexture;
	public UITexture albumTexture;
	private int CameraNum;
	private int CameraID;
	private bool isPlay;
	public WebCamTexture cameraTexture;
	public string cameraName = string.Empty;
	public GameObject bodyPointpref;
	public Transform pointRoot;
	public int curtaketype = 0;//0-自拍;1-帮拍
	private Texture2D texture;
	private Texture2D ShotTex2d;
	/// <summary>
	/// Ratio of screen height to camera width, used to size the preview, which is turned -90° so
	/// the camera width runs along the screen height.
	/// </summary>
	private float takeTexScale = 1;
	/// <summary>
	/// Reset before each detection, set by LoadTimeOutCallback, and read by bodyDetect after the
	/// reply arrives.
	/// </summary>
	public bool IsTimeOut = false;
	//获取人脸符号的参数
	Dictionary<string, object> verifyPostParameters_face = new Dictionary<string, object>();
	public bool bUseOriginalImageSize = true;
	public bool iPadPopover_DisableAutoClose = false;
	/// <summary>
	/// The face detector's host; the start points it at this machine.
	/// </summary>
	public static string faceDetectHost = "https://api-cn.faceplusplus.com";

	void Start()
	{
	}

    public void init() 
	{
		// Each showing resets the preview to the requested size and rotation and drops the
		// previous shot and its markers before OpenCamera runs.
		camWith = 1920;
		camHight = 1080;
        TakeTexture.transform.localEulerAngles = new Vector3(0, 0, -90);
		TakeTexture.width = 1920;
		TakeTexture.height = 1080;
		ShotTex2d = null;
		clearPoint();
		albumTexture.mainTexture = null;
		albumTexture.gameObject.SetActive(false);
		Resources.UnloadUnusedAssets();
	}
	public void toShow(int taketype)
	{
		curtaketype = taketype;
		this.gameObject.SetActive(true);
		init();
		selfTip.SetActive(curtaketype == 0);
		helpTip.SetActive(curtaketype != 0);
		root1.SetActive(true);
		root2.SetActive(false);
		// Runs after init so the camera opens at the size init just set.
		StartCoroutine(OpenCamera(camWith,camHight));
	}

	public void toClose()
	{
		this.gameObject.SetActive(false);
	}

	void Update()
	{
	}

	private IEnumerator OpenCamera(int w, int h)
	{
		// Stops and detaches any earlier camera so that reopening the screen never leaves two
		// textures running.
		if (cameraTexture != null)
		{
			cameraTexture.Stop();
			TakeTexture.mainTexture = null;
			Resources.UnloadUnusedAssets();
		}
		yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);

		
		// Without permission the coroutine just ends and the preview stays empty.
		if (Application.HasUserAuthorization(UserAuthorization.WebCam))
			{
				WebCamDevice[] devices = WebCamTexture.devices;
				CameraNum = devices.Length;
				// Always takes the first device, so at least one camera must exist.
				cameraName = devices[0].name;
				CameraID = 0;

				cameraTexture = new WebCamTexture(cameraName, w, h, 20);
				cameraTexture.Play();
				int k = 0;
				// The width stays small until frames arrive, so the loop polls every 0.01 s before
				// the real size is read.
				while (cameraTexture.width < 100)
				{
					yield return new WaitForSeconds(0.01f);
					k++;
					Debug.LogError(">>>>>k:" + k);
				}
				try
				{
					Debug.LogError("cameraTexture>>>w:" + cameraTexture.width + " h:" +
						cameraTexture.height + " s:" + cameraTexture.requestedWidth);
                    // Example: screen height 960 and a 1280×720 camera give a scale of 0.75, so
                    // the widget becomes 962×542.
                    takeTexScale = Screen.height / (float)cameraTexture.width;
					Debug.LogError("takeTexScale:" + takeTexScale);
					TakeTexture.width = (int)(cameraTexture.width * takeTexScale) + 2;
					TakeTexture.height = (int)(cameraTexture.height * takeTexScale) + 2;
                    // Flips the image vertically on top of the -90° turn set in init.
                    TakeTexture.transform.localScale = new Vector3(1f, -1f, 1f);
					Debug.LogError("takeTexScale:" + takeTexScale + "  TakeTexture.width:" + TakeTexture.width +
					"  TakeTexture.height:" + TakeTexture.height);
					isPlay = true;
					changeMainTex();

				}
				catch (Exception e)
				{
					Debug.LogError("OpenCamera>>>" + e.Message);
				}
			}
	}

    public void changeMainTex()
	{
        TakeTexture.mainTexture = cameraTexture;
	}


	public void ShotBtn_OnClick()
	{
		selfTip.SetActive(false);
		helpTip.SetActive(false);
		// Pausing freezes the preview so that the frame on screen is the one captured.
		cameraTexture.Pause();
		float rateL = 0; //从左边开始
		float rateTop = 0;
		float rateWith = 1f;
		float rateHigh = 1f;
		// With offsets 0 and sizes 1 the rectangle covers the whole screen.
		Rect shottack = new Rect(Screen.width * rateL, Screen.height * rateTop ,
			Screen.width * rateWith , Screen.height * rateHigh);
		Debug.LogError("shottack:" + shottack + "  rateL:" + rateL + "  rateTop:" + rateTop + "  ratewith:" + rateWith);
		StartCoroutine(shottex(shottack));

	}

	IEnumerator shottex(Rect rect)
	{
		// Hides the capture controls and waits 0.1 s so that they are gone from the frame that is
		// read.
		root1.SetActive(false);
		yield return new WaitForSeconds(0.1f);
		// ReadPixels must run after the frame has rendered, or it reads an incomplete back buffer.
		yield return new WaitForEndOfFrame();//等待渲染线程结束,在读取像素         
		ShotTex2d = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);//读取屏幕像素信息并存储为图片           
		ShotTex2d.ReadPixels(rect, 0, 0);
		// Uploads the read pixels so the texture holds them for the later encoding.
		ShotTex2d.Apply();//这句必须要有，作用是确认以上设置有效
		root1.SetActive(false);
		root2.SetActive(true);
	}


	public void bodytakebackBtn_OnClick()
	{
		if (cameraTexture != null)
		{
			cameraTexture.Stop();
		}
		toClose();
		// Stops the camera before handing control back to bodyDetectMgr.
		bodyDetectPanel.GetComponent<bodyDetectMgr>().frombodytakeback();
	}

	/// <summary>
	/// Shared reset for cancel, no face and timeout: drops the shot and markers, restores the tip
	/// for the take type and resumes the paused camera, which must already exist.
	/// </summary>
	public void decancelBtn_OnClick()
	{
		detectLoadPanel.GetComponent<detectLoadMgr>().toClose();
		ShotTex2d = null;
		clearPoint();
		albumTexture.mainTexture = null;
		albumTexture.gameObject.SetActive(false);
		selfTip.SetActive(curtaketype == 0);
		helpTip.SetActive(curtaketype != 0);
		root1.SetActive(true);
		root2.SetActive(false);
		cameraTexture.Play();
		Resources.UnloadUnusedAssets();
	}

	public void takeokBtn_OnClick()
	{
		if (cameraTexture != null)
		{
			cameraTexture.Pause();
		}
		if (ShotTex2d != null)
		{
			byte[] images = ShotTex2d.EncodeToPNG();
			Debug.LogError("images.Length:" + images.Length);
			Debug.LogError("222222>>>images.Length:" + images.Length);
            detectLoadPanel.SetActive(true);
			// Runs on FindObjMgr's object, so the encoding carries on even if this panel is
			// deactivated.
			FindObjMgr.getConstant().StartCoroutine(encoderJPG(ShotTex2d));
		}
	}

	IEnumerator encoderJPG(Texture2D tex2d)
	{
		// Polls isDone every 0.1 s at quality 80.
		JPGEncoder encoder = new JPGEncoder(tex2d, 80);
		while (!encoder.isDone)
		{
			yield return new WaitForSeconds(0.1f);
		}
        // The loading panel closes here; faceJudgeSex reopens it once a face is found.
        detectLoadPanel.GetComponent<detectLoadMgr>().toClose();
		byte[] images = encoder.GetBytes();
		// A result over 2 MiB (2,097,152 bytes) is encoded again at quality 50, once only, and
		// that result is sent whatever its size.
		if (images.Length > 2097152)
		{
			encoder = new JPGEncoder(tex2d, 50);
			while (!encoder.isDone)
			{
				yield return new WaitForSeconds(0.1f);
			}
			images = encoder.GetBytes();
		}
		Debug.LogError("333333>>>images.Length:" + images.Length);
		faceJudgeSex(images);
	}

	public void clearPoint()
	{
		myTools.DestroyChildFromParent(pointRoot);

	}

	public void generatePoint(DeDetectClass _DeDetectClass)
	{
		// Only the first person's body parts are drawn; with no person the old markers are simply
		// cleared.
		clearPoint();
        personinfoClass _personinfoClass;
        bodypartsClass _bodypartsClass;
		if (_DeDetectClass.person_num > 0 && _DeDetectClass.person_info.Count > 0)
		{
			_personinfoClass = _DeDetectClass.person_info[0];
			_bodypartsClass = _personinfoClass.body_parts;
		}
		else
		{
			return;
		}
        if (FindObjMgr.getConstantMgr().IsIPX)
	        {
				// Moves the marker root to the top-left corner of a UI that is 1624 or 1334 units
				// tall; for example, a 750×1334 screen gives (-375, 667).
				pointRoot.localPosition = new Vector3(-(Screen.width / (Screen.height / 1624f * 2)), 1624/2);
	        }
	        else
	        {
				pointRoot.localPosition = new Vector3(-(Screen.width / (Screen.height / 1334f * 2)), 1334/2);
	        }

		List<posClass> poslist = _bodypartsClass.getList();
		

		for (int n = 0; n < poslist.Count; n++)//人体点坐标
		{
			GameObject pointgame = Instantiate(bodyPointpref) as GameObject;
			pointgame.transform.parent = pointRoot;
			pointgame.transform.localScale = new Vector3(1, 1, 1);
            // The shot is a full-screen capture, so pixel points map to UI units by this factor,
            // and y is negated because pixel y grows downward; for example, with a screen height
            // of 2668 the pixel (100, 200) becomes (50, -100).
            float scale = 1334f / (float)Screen.height;
	        if (FindObjMgr.getConstantMgr().IsIPX)
	        {
		        scale = 1624f / (float)Screen.height;
	        }
            pointgame.transform.localPosition = new Vector3(poslist[n].x * scale,
	            poslist[n].y * -scale, 0f);
		}

	}

	#region 人脸验证并判断性别
	private void face_init()
	{
		verifyPostParameters_face.Add("api_key", "YOUR_FACEPP_API_KEY");
		verifyPostParameters_face.Add("api_secret", "YOUR_FACEPP_API_SECRET");
		verifyPostParameters_face.Add("return_attributes", "gender,age,smiling,headpose,facequality,blur,eyestatus,emotion,ethnicity,beauty,mouthstatus,eyegaze,skinstatus");
	}

	/// <summary>
	/// 判断性别
	/// </summary>
	private void faceJudgeSex(byte[] images)
	{
		IsTimeOut = false;
		string url = faceDetectHost + "/facepp/v3/detect";
		// The dictionary is cleared and filled again for each request, so keys never pile up
		// across retries.
		verifyPostParameters_face.Clear();
		verifyPostParameters_face.Add("api_key", "YOUR_FACEPP_API_KEY");
		verifyPostParameters_face.Add("api_secret", "YOUR_FACEPP_API_SECRET");
		verifyPostParameters_face.Add("return_attributes", "gender,age,smiling,headpose,facequality,blur,eyestatus,emotion,ethnicity,beauty,mouthstatus,eyegaze,skinstatus");
		verifyPostParameters_face.Add("image_file", new HttpHelper4MultipartForm.FileParameter(images, "1.png", "application/octet-stream"));
		// ServicePointManager applies this callback to every later HttpWebRequest HTTPS connection
		// in the process, not only this post.
		ServicePointManager.ServerCertificateValidationCallback = MyRemoteCertificateValidationCallback;
		// The post is made outside the try, so only reading and parsing the reply fall under the
		// catch below.
		HttpWebResponse response = HttpHelper4MultipartForm.MultipartFormDataPost(url, string.Empty, verifyPostParameters_face);
		try
		{
			if (response != null)
			{
				Stream dataStream = response.GetResponseStream();
				StreamReader sReader = new StreamReader(dataStream, Encoding.UTF8);
				string text = sReader.ReadToEnd().Trim();
				sReader.Close();
				Debug.Log("text: " + text);
				JsonData jd = JsonMapper.ToObject(text);
				// With an empty faces array this lookup throws, and the catch then shows a toast
				// and resets to the live preview.
				string sex = jd["faces"][0]["attributes"]["gender"]["value"].ToString();
				Debug.Log("gender" + sex);
				if (sex == "Male")
				{
					PlayerInfo.isMan = true;
				}
				else
				{
					PlayerInfo.isMan = false;
				}
				int tempsex = PlayerInfo.isMan ? 1 : 0;

                PlayerInfo.IsChangeSex = false;
                // Height and weight are reset only when the detected gender differs from
                // GlobalData.SEX; the branches below test GlobalData.SEX as it stands after
                // setModelSex.
                if (GlobalData.SEX != tempsex)
                {
                    FindObjMgr.getMain().setModelSex(tempsex);
                    float upheight = 0;
                    float downheight = 0;
                    float downweight = 0;
                    float upweight = 0;
                    if (GlobalData.SEX == (int)SexType.Girl)
                    {
                        PlayerInfo.height = Mathf.Clamp(PlayerInfo.height, 150f, 182f);
                        // Example: a height of 190 is clamped to 182, so the weight range becomes
                        // about 44.9 to 89.9.
                        downweight = 40f * PlayerInfo.height / 162;
                        upweight = 80f * PlayerInfo.height / 162;
                        PlayerInfo.weight = Mathf.Clamp(PlayerInfo.weight, downweight, upweight);
                    }
                    else if (GlobalData.SEX == (int)SexType.Boy)
                    {
                        upheight = 155;
                        downheight = 192;
                        PlayerInfo.height = Mathf.Clamp(PlayerInfo.height, 155f, 192f);
                        // Example: a height of 150 is raised to 155, so the weight range becomes
                        // about 40.6 to 99.1.
                        downweight = 45f * PlayerInfo.height / 172;
                        upweight = 110f * PlayerInfo.height / 172;
                        PlayerInfo.weight = Mathf.Clamp(PlayerInfo.weight, downweight, upweight);
                    }
                    // Height is in centimetres, so 60 kg at 170 gives about 20.8.
                    float tempbmi = PlayerInfo.weight / Mathf.Pow(PlayerInfo.height / 100, 2);
                    PlayerInfo.bmi = tempbmi;
                    PlayerInfo.IsChangeSex = true;
				}
                detectLoadPanel.GetComponent<detectLoadMgr>().toShow();
                //增加视图切换后 数据滞后
                detectLoadPanel.GetComponent<detectLoadMgr>()._detectLoadCallback = LoadTimeOutCallback;
                detectLoadPanel.GetComponent<detectLoadMgr>().startDelay();
                // Started on FindObjMgr's object, like the encoding, so it does not depend on this
                // panel staying active.
                FindObjMgr.getConstant().StartCoroutine(bodyDetect(images));
			}
		}
		catch (Exception)
		{
			Debug.LogError("未检测到人脸！");
			FindObjMgr.getConstant().ShowToastPanel("未检测到人脸，请重试！", new Vector3(0, -300f, 0f));
			decancelBtn_OnClick();
		}
	}

    /// <summary>
    /// The body points of the photo, from the body analysis service on the app's own server (the
    /// one AiDetectLoadMgr asks): marked on the shot and measured by the result panel. A reply
    /// that comes after the wait ran out is dropped; no person in it asks for another shot.
    /// </summary>
    IEnumerator bodyDetect(byte[] images)
    {
        WWWForm form = new WWWForm();
        // The image bytes go as a Base64 text field named "image" in a form post.
        form.AddField("image", Convert.ToBase64String(images));
        UnityWebRequest uwr = UnityWebRequest.Post(ConstantMgr.domain + AiDetectLoadMgr.detectPath, form);
        yield return uwr.SendWebRequest();
        DeDetectClass _DeDetectClass = null;
        if (!uwr.isNetworkError && !uwr.isHttpError)
        {
            _DeDetectClass = JsonUtility.FromJson<DeDetectClass>(uwr.downloadHandler.text);
        }
        // Disposed before either early exit so that the request is released on every path.
        uwr.Dispose();
        if (IsTimeOut)
        {
            yield break;
        }
        detectLoadPanel.GetComponent<detectLoadMgr>().toClose();
        if (_DeDetectClass == null || _DeDetectClass.person_num <= 0 || _DeDetectClass.person_info.Count <= 0)
        {
            LoadTimeOutCallback("noperson");
            yield break;
        }
        generatePoint(_DeDetectClass);
        detectFinishPanel.GetComponent<detectFinishMgr>().toShow(_DeDetectClass);
    }

    public void LoadTimeOutCallback(string msg)
    {
        // Setting this makes a bodyDetect reply that is still running exit without drawing; the
        // "noperson" path also goes through here.
        IsTimeOut = true;
        Debug.LogError("LoadTimeOutCallback>>>msg:" + msg);
        FindObjMgr.getConstant().ShowToastPanel("检测失败，请重试！", new Vector3(0, -300f, 0f));
        decancelBtn_OnClick();
    }

	/// <summary>
	/// 为验证服务器证书定义一个回调
	/// </summary>
	public bool MyRemoteCertificateValidationCallback(System.Object sender,
		X509Certificate certificate,
		X509Chain chain,
		System.Net.Security.SslPolicyErrors sslPolicyErrors)
	{
		bool isOk = true;
		// A name mismatch or a missing certificate is rejected at once.
		if ((sslPolicyErrors & System.Net.Security.SslPolicyErrors.RemoteCertificateNameMismatch) != 0
			|| (sslPolicyErrors & System.Net.Security.SslPolicyErrors.RemoteCertificateNotAvailable) != 0)
		{
			return false;
		}
		// If there are errors in the certificate chain,
		// look at each error to determine the cause.
		if (sslPolicyErrors != System.Net.Security.SslPolicyErrors.None)
		{
			// Chain entries marked RevocationStatusUnknown are skipped; any other status rebuilds
			// the chain with online revocation checks over the whole chain and a one-minute fetch
			// timeout, and the first failed build returns false.
			for (int i = 0; i < chain.ChainStatus.Length; i++)
			{
				if (chain.ChainStatus[i].Status == X509ChainStatusFlags.RevocationStatusUnknown)
				{
					continue;
				}
				chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
				chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
				chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 1, 0);
				chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;
				bool chainIsValid = chain.Build((X509Certificate2)certificate);
				if (!chainIsValid)
				{
					isOk = false;
					break;
				}
			}
		}
		// True when there were no errors or when every chain entry was either skipped or rebuilt
		// successfully.
		return isOk;
	}
	#endregion

	public void albumBtn_OnClick()
	{
		float buttonWith = Screen.width / 3;
		float buttonHigh = Screen.height / 5;

		float imageWith = buttonWith / 3;
		Rect imagetack = new Rect(0, Screen.height - buttonHigh, buttonWith , buttonHigh );
        imagetack.x = imageWith;
	}
}
