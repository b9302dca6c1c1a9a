/*
 * Drives the first steps of body detection: a height and weight panel (inputHW), then a panel
 * (selectTake) for choosing between two take modes. toShow must run first, since init loads the
 * rows from GlobalData and resets the mode to 0. The OK button reads both inputs into PlayerInfo
 * and derives the BMI. It then passes takeType to _aiDetectTakeMgr, and AiDetectOKMgr.Caculate
 * later reads those PlayerInfo values.
 */
using MyServerData;
using UnityEngine;
using UnityEngine.Networking;

public class AiDetectMgr : MonoBehaviour {
	public AiDetectOKMgr _aiDetectOKMgr;

	public AiDetectTakeMgr _aiDetectTakeMgr;

	public AiDetectLoadMgr aiDetectLoadMgr;

	public GameObject inputHW;

	public GameObject selectTake;

	public UIInput heightInput;

	public UIInput weightInput;

	public bodyInputItemSelf H;

	public bodyInputItemSelf W;

	public Texture takeselectbg;

	public Texture takeselectbg2;

	public UITexture selftakeTexture;

	public UITexture helptakeTexture;

	/// <summary>
	/// 0 is set by selftakebtn_OnClick and 1 by helptakebtn_OnClick; it is handed to
	/// _aiDetectTakeMgr.toShow.
	/// </summary>
	public int takeType;

	void Start()
	{
	}

	// Update is called once per frame
	void Update () {
		
	}

	public void init()
	{
		// Caculate in AiDetectOKMgr picks its male or female formulas from this flag, so it must
		// be set before a take starts.
		PlayerInfo.isMan = GlobalData.SEX == 1?true : false;
		bodyItemData HData = new bodyItemData("身高", "height", (int)GlobalData.G_Height, "CM", false);
		bodyItemData WData = new bodyItemData("体重", "weight", (int)GlobalData.G_Weight, "KG", false);
		this.H.toInit(HData, BodyMgr.BodyItemType.aidetect);
		this.W.toInit(WData, BodyMgr.BodyItemType.aidetect);
		takeType = 0;
		// The chosen mode's button gets takeselectbg2 and the other gets takeselectbg, so mode 0
		// highlights the self-take button.
		selftakeTexture.mainTexture = takeType == 0?takeselectbg2:takeselectbg;
		helptakeTexture.mainTexture = takeType == 0?takeselectbg:takeselectbg2;
	}

	public void updateAllLimit()
	{
		this.H.updateLimit();
		this.W.updateLimit();
	}

	public void updateAllDataFromGlobal()
	{
		this.H.updateDataFromGlobal();
		this.W.updateDataFromGlobal();
	}

	public void heightInput_Change()
	{
		// Only the weight row depends on height here, so only its limits are refreshed.
		W.updateLimit();
	}

	public void setScale(float scale = 1.0f)
	{
		this.transform.localScale = new Vector3(scale, scale, scale);
	}

	public void toShow()
	{
		init();
		this.inputHW.SetActive(true);
		this.selectTake.SetActive(false);
		this.gameObject.SetActive(true);
	}

	public void toClose()
	{
		BodyUIManager.getInstance().toRoateFront();
		this.inputHW.SetActive(false);
		this.selectTake.SetActive(false);
		this.gameObject.SetActive(false);
	}

	public void frombodytakeback()
	{
		this.inputHW.SetActive(false);
		this.selectTake.SetActive(true);
	}

	public void bodydetectBtn_OnClick()
	{
		this.toShow();
	}

	//inputHW............
	public void backBtn_OnClick()
	{
		this.toClose();
	}

	public void selectTakebackBtn_OnClick()
	{
		if (this.selectTake.activeSelf)
		{
			this.inputHW.SetActive(true);
			this.selectTake.SetActive(false);
		}
	}

	public void inputhwNextBtn_OnClick()
	{
		this.inputHW.SetActive(false);
		this.selectTake.SetActive(true);
	}

	public void selectTakeOkBtn_OnClick()
	{
		selectTake.SetActive(false);
		// float.Parse throws on empty or non-numeric text, so nothing after it runs in that case.
		PlayerInfo.weight = float.Parse(weightInput.value);
		PlayerInfo.height = float.Parse(heightInput.value);
		if (PlayerInfo.weight <= 0 || PlayerInfo.height <= 0){
			return;
		}
		// Height is in centimetres, so it is divided by 100 first. For example, 70 kg at 175 cm
		// gives 70 / 1.75² ≈ 22.86.
		float bmi = PlayerInfo.weight / Mathf.Pow(PlayerInfo.height / 100, 2);
		if (bmi <= 18.4f){
			Debug.Log("偏瘦");
		}
		else if (bmi > 18.4f && bmi < 24.0f){
			Debug.Log("正常");
		}
		else if (bmi > 24.0f && bmi < 28.0f){
			Debug.Log("过重");
		}
		else if (bmi >= 28.0f){
			Debug.Log("肥胖");
		}
		// Caculate in AiDetectOKMgr builds its chest, hip and waist values from this BMI.
		PlayerInfo.bmi = bmi;
		this._aiDetectTakeMgr.toShow(takeType);
	}

	public void selftakebtn_OnClick()
	{
		takeType = 0;
		selftakeTexture.mainTexture = takeType == 0?takeselectbg2:takeselectbg;
		helptakeTexture.mainTexture = takeType == 0?takeselectbg:takeselectbg2;
	}
	public void helptakebtn_OnClick()
	{
		takeType = 1;
		selftakeTexture.mainTexture = takeType == 0?takeselectbg2:takeselectbg;
		helptakeTexture.mainTexture = takeType == 0?takeselectbg:takeselectbg2;
	}
}
