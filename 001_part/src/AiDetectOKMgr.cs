/*
 * Turns one detection result into seven measurements, shows them as editable rows, and writes any
 * changed values back into the body model. caculateBodyData starts as a snapshot of GlobalData.
 * Caculate then overwrites it from the first detected person, scaling keypoint distances by the
 * user's height and deriving girths from PlayerInfo.bmi. Each value is clamped to a range that
 * grows with height. toShow also saves ten GlobalData values before anything changes.
 * okBtn_OnClick compares the edited rows against those values and only applies, records and
 * possibly uploads them when something differs.
 */
using System;
using System.Collections.Generic;
using MyServerData;
using UnityEngine;
[System.Serializable]
public class caculateBodyData
{
	public caculateBodyData()
	{
		height = GlobalData.G_Height;
		weight = GlobalData.G_Weight;
		shoulder = GlobalData.shoulder;
		breast = GlobalData.breast;
		abdoment = GlobalData.abdomen;
		hip = GlobalData.hip;
		leg = GlobalData.leg;
	}

	public float height;
	public float weight;
	public float shoulder;
	public float breast;
	public float abdoment;
	public float hip;
	public float leg;

	/// <summary>
	/// For SEX 1 the shown shoulder is 6 higher than the stored one, and okBtn_OnClick subtracts
	/// the 6 again before storing.
	/// </summary>
	public float getShowShoulder(){
		if (GlobalData.SEX == 1) {
			return shoulder + 6;
		} else {
			return shoulder;
		}
	}
}
public class AiDetectOKMgr : MonoBehaviour {

	public AiDetectMgr _aiDetectMgr;

	public GameObject bodyInputItempref;

	public Transform Root;

	public List<bodyItemData> bodyItemDataList = new List<bodyItemData>();

	public List<GameObject> bodyInputItemList = new List<GameObject>();

	public DeDetectClass curDeDetectClass;

	/// <summary>
	/// Holds ten values, filled by remembPreBodyData and compared slot by slot in judgeBodyChange.
	/// </summary>
	private float[] PreBodyData = new float[10];

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void toShow(DeDetectClass _DeDetectClass = null)
	{
		this.curDeDetectClass = _DeDetectClass;
		// With a null result, the rows show the current GlobalData values, so OK applies nothing
		// unless a row is edited.
		caculateBodyData data = Caculate(curDeDetectClass);
		toInit(data);
		// This runs before any row is applied, so the saved values are the body as it was before
		// detection.
		remembPreBodyData();
		this.gameObject.SetActive(true);
	}

	public void toClose()
	{
		this.gameObject.SetActive(false);
		clearbodyInputItems();
	}

	public void toInit(caculateBodyData _caculateBodyData)
	{
		// Clearing first keeps the rows from piling up when toShow runs again.
		clearbodyInputItems();
		bodyItemData HData = new bodyItemData("身高", "height", _caculateBodyData.height, "CM", false);
		bodyItemData WData = new bodyItemData("体重", "weight", _caculateBodyData.weight, "KG", false);
		bodyItemData shoulderData = new bodyItemData("肩宽", "shoulder", _caculateBodyData.getShowShoulder(), "CM", false);
		bodyItemData breastData = new bodyItemData("胸围", "breast", _caculateBodyData.breast, "CM", false);
		bodyItemData waistData = new bodyItemData("腰围", "abdoment", _caculateBodyData.abdoment, "CM", false);
		bodyItemData hipData = new bodyItemData("臀围", "hip", _caculateBodyData.hip, "CM", false);
		bodyItemData legData = new bodyItemData("腿长", "leg", _caculateBodyData.leg, "CM", false);
		bodyItemDataList.Add(HData);
		bodyItemDataList.Add(WData);
		bodyItemDataList.Add(shoulderData);
		bodyItemDataList.Add(breastData);
		bodyItemDataList.Add(waistData);
		bodyItemDataList.Add(hipData);
		bodyItemDataList.Add(legData);
		// The order of this list sets the on-screen order, from height at the top to leg at the
		// bottom.
		generabodyInputItem(bodyItemDataList);
	}

	public void clearbodyInputItems()
	{
		// Both lists are cleared together, so bodyItemDataList and bodyInputItemList always stay
		// index-aligned.
		myTools.DestroyChildFromParent(this.Root);
		bodyItemDataList.Clear();
		bodyInputItemList.Clear();
	}

	//生成身体选项
	private void generabodyInputItem(List<bodyItemData> _bodyIttemDataList)
	{
		for (int i = 0; i < _bodyIttemDataList.Count; i++)
		{
			bodyItemData item = _bodyIttemDataList[i];

			GameObject pref = GameObject.Instantiate(bodyInputItempref);
			pref.transform.parent = this.Root;
			// Each row sits 150 units below the last: index 0 is at y 0 and index 6 at −900.
			pref.transform.localPosition = new Vector3(0, 0 - i * 150, 0);
			pref.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
			//设置选项数据
			bodyInputItemSelf itemMgr = pref.GetComponent<bodyInputItemSelf>();
			itemMgr.toInit(item, BodyMgr.BodyItemType.aidetectok);
			bodyInputItemList.Add(pref);
		}
	}

	public void updateAllLimit()
	{
		for (int i = 0; i < this.bodyInputItemList.Count; i++)
		{
			bodyInputItemSelf self = this.bodyInputItemList[i].GetComponent<bodyInputItemSelf>();
			self.updateLimit();
		}
	}

	public void updateAllDataFromGlobal()
	{
		for (int i = 0; i < this.bodyInputItemList.Count; i++)
		{
			bodyInputItemSelf self = this.bodyInputItemList[i].GetComponent<bodyInputItemSelf>();
			self.updateDataFromGlobal();
		}
	}
	public void updatebodyLimit()
	{
		for (int i = 0; i < this.bodyInputItemList.Count; i++)
		{
		}
	}
	
	private caculateBodyData Caculate(DeDetectClass _DeDetectClass)
	{
		caculateBodyData _caculateBodyData = new caculateBodyData();
		personinfoClass data;
		bodypartsClass part;
		// Only the first detected person is measured. With none, or no result at all, the
		// GlobalData snapshot is returned as is.
		if (_DeDetectClass != null && _DeDetectClass.person_num > 0 && _DeDetectClass.person_info.Count > 0)
		{
			data = _DeDetectClass.person_info[0];
			part = data.body_parts;
		}
		else{
			return _caculateBodyData;
		}
		//身高 体重
		_caculateBodyData.height = PlayerInfo.height;
		_caculateBodyData.weight = PlayerInfo.weight;

		// This turns keypoint distances into centimetres. For example, a 170 cm user whose box
		// height is 500 gets 170 / 460 ≈ 0.37 per unit.
		float singleHeight = PlayerInfo.height / (data.location.height * 0.92f);
		// Every clamp range below is multiplied by scale, which is 1 when the user is exactly 166
		// cm (woman) or 172 cm (man).
		float scale = PlayerInfo.height / 166.0f;
		if (PlayerInfo.isMan)
			scale = PlayerInfo.height / 172.0f;

		//肩宽
		PlayerInfo.shoulderWidth = posClass.Distance(part.left_shoulder, part.right_shoulder) * singleHeight;
		if (PlayerInfo.isMan)
			PlayerInfo.shoulderWidth = Mathf.Round(PlayerInfo.shoulderWidth * 1.1436f);
		else
			PlayerInfo.shoulderWidth = Mathf.Round(PlayerInfo.shoulderWidth * 1.1436f - 1);


		// min and max are reused for every measurement below, and each branch sets both before its
		// clamp.
		float min = 0;
		float max = 0;
		if (!PlayerInfo.isMan)
		{
			// Precedence makes this scale×38 − 4 and scale×38 + 5, so scale 1 gives 34 to 43.
			min = Mathf.Round(scale * 38-4);
			max = Mathf.Round(scale * 38+5);
		}
		else
		{
			min = Mathf.Round(scale * 38-4);
			max = Mathf.Round(scale * 38+5);
		}
		PlayerInfo.shoulderWidth = Mathf.Clamp(PlayerInfo.shoulderWidth, min, max);
		_caculateBodyData.shoulder = PlayerInfo.shoulderWidth;
		Debug.LogError("PlayerInfo.shoulderWidth:" + PlayerInfo.shoulderWidth);

		//腿长
		PlayerInfo.legLength = (posClass.Distance(part.right_hip, part.right_ankle) + posClass.Distance(part.left_hip, part.left_ankle)) / 2 * singleHeight;
		if (PlayerInfo.isMan)
			PlayerInfo.legLength = Mathf.Round(PlayerInfo.legLength + PlayerInfo.height * 0.05f);
		else
			PlayerInfo.legLength = Mathf.Round(PlayerInfo.legLength + PlayerInfo.height * 0.05f);

		if (!PlayerInfo.isMan)
		{
			min = Mathf.Round(73.87f * scale);
			max = Mathf.Round(87.98f * scale);
		}
		else
		{
			min = Mathf.Round(70.31f * scale);
			max = Mathf.Round(82.95f * scale);
		}
		PlayerInfo.legLength = Mathf.Clamp(PlayerInfo.legLength, min, max);

		_caculateBodyData.leg = PlayerInfo.legLength;

		//臂长
		float leftArm = posClass.Distance(part.left_shoulder, part.left_elbow) + posClass.Distance(part.left_elbow, part.left_wrist);
		float rightArm = posClass.Distance(part.right_shoulder, part.right_elbow) + posClass.Distance(part.right_elbow, part.right_wrist);
		// Arm length is clamped and stored only in PlayerInfo; it is not put into the returned
		// data or shown as a row.
		if (PlayerInfo.isMan)
			PlayerInfo.armLength = Mathf.Round((leftArm + rightArm) / 2 * singleHeight + 3);
		else
			PlayerInfo.armLength = Mathf.Round((leftArm + rightArm) / 2 * singleHeight + 2);
		if (!PlayerInfo.isMan)
		{
			min = Mathf.Round(scale * 18);
			max = Mathf.Round(scale * 32);
		}
		else
		{
			min = Mathf.Round(scale * 18.5f);
			max = Mathf.Round(scale * 35);
		}
		PlayerInfo.armLength = Mathf.Clamp(PlayerInfo.armLength, min, max);

		//胸围
		if (PlayerInfo.isMan)
			PlayerInfo.chestCircumference = Mathf.Round(0.75f * PlayerInfo.bmi + PlayerInfo.height / 3 + 30);
		else
			PlayerInfo.chestCircumference = Mathf.Round(1.541f * PlayerInfo.bmi + PlayerInfo.height / 3 + 3);
		if (!PlayerInfo.isMan)
		{
			min = Mathf.Round(scale * 73);
			max = Mathf.Round(scale * 90);
		}
		else
		{
			min = Mathf.Round(scale * 76);
			max = Mathf.Round(scale * 103);
		}
		PlayerInfo.chestCircumference = Mathf.Clamp(PlayerInfo.chestCircumference, min, max);
		_caculateBodyData.breast = PlayerInfo.chestCircumference;

		//臀围
		if (PlayerInfo.isMan)
			PlayerInfo.hipCircumference = Mathf.Round(1.81f * PlayerInfo.bmi + 55);
		else
			PlayerInfo.hipCircumference = Mathf.Round(2.5f * PlayerInfo.bmi + 40);
		if (!PlayerInfo.isMan)
		{
			min = Mathf.Round(scale * 80);
			max = Mathf.Round(scale * 94);
		}
		else
		{
			min = Mathf.Round(scale * 82);
			max = Mathf.Round(scale * 99);
		}
		PlayerInfo.hipCircumference = Mathf.Clamp(PlayerInfo.hipCircumference, min, max);
		_caculateBodyData.hip = PlayerInfo.hipCircumference;

		//腰围
		if (PlayerInfo.isMan)
			PlayerInfo.waistCircumference = Mathf.Round(3.38f * PlayerInfo.bmi + 9.57f);
		else
			PlayerInfo.waistCircumference = Mathf.Round(2.0f * PlayerInfo.bmi + 28.83f);

		// A man of 172 cm with BMI 22 gets a waist of 3.38×22 + 9.57 ≈ 84, inside his range of 55 to
		// 99 at scale 1; a woman's is 62 to 84.
		if (!PlayerInfo.isMan)
		{
			// 66 × 0.94 and 66 × 1.27 give 62 and 84 at scale 1.
			min = Mathf.Round(66 * (scale * 0.94f));
			max = Mathf.Round(66 * (scale * 1.27f));
		}
		else
		{
			min = Mathf.Round(scale * 55);
			max = Mathf.Round(scale * 99);
		}
		PlayerInfo.waistCircumference = Mathf.Clamp(PlayerInfo.waistCircumference, min, max);
		_caculateBodyData.abdoment = PlayerInfo.waistCircumference;

		return _caculateBodyData;
	}

	public void okBtn_OnClick()
	{
		float tmpHeight = 0;
		float tmpWeight = 0;
		float tmpShoulder = 0;
		float tmpBreast = 0;
		float tmpAbdoment = 0;
		float tmpHip = 0;
		float tmpLeg = 0;
		// Cup has no row here, so the current GlobalData value is passed through unchanged.
		float tmpCup = GlobalData.cup;
		// Rows are matched by name_en, and a measurement with no matching row stays 0.
		for (int i = 0; i < this.bodyItemDataList.Count; i++)
		{
			bodyItemData item = this.bodyItemDataList[i];
			if (item.name_en == "height")
				tmpHeight = item.value;
			else if (item.name_en == "weight")
				tmpWeight = item.value;
			else if (item.name_en == "shoulder")
				tmpShoulder = item.value;
			else if (item.name_en == "breast")
				tmpBreast = item.value;
			else if (item.name_en == "abdoment")
				tmpAbdoment = item.value;
			else if (item.name_en == "hip")
				tmpHip = item.value;
			else if (item.name_en == "leg")
				tmpLeg = item.value;
		}
		// Closed once the rows are read: closing clears them.
		toClose();
		_aiDetectMgr.toClose();

		// This undoes the +6 from getShowShoulder so the stored value matches GlobalData.shoulder.
		float storedShoulder = tmpShoulder;
		if (GlobalData.SEX == 1)
			storedShoulder = tmpShoulder - 6;
		// Nothing is recorded, applied or uploaded when all ten values equal the ones saved in
		// toShow.
		if (judgeBodyChange(tmpHeight, tmpWeight, storedShoulder, tmpBreast, tmpCup, tmpAbdoment, tmpHip, tmpLeg))
		{
			PhpElravexApi.getInstance().BodyRecord();
			Debug.LogError("hip:" + tmpHip);
			BodyUIManager.getInstance().setBodyInfo_new(GlobalData.SEX, tmpHeight,tmpWeight,storedShoulder,tmpBreast,tmpCup,tmpAbdoment, tmpHip, tmpLeg);
			// The body is set first and the sliders are then refreshed from it for the same sex.
			BodyUIManager.getInstance().UpdateSliderData(GlobalData.SEX);
			FindObjMgr.getConstantMgr()._fittingMgr.BodyChang_DestroyAllDress(true);
			Debug.Log("GlobalData.hip:" + GlobalData.hip);
			//如果是acpf的登录状态 则需要上传到服务器
			if (UserInfo.IsLogin_2020())
			{
				savebodydata_nortevel();
			}
		}
	}

	
	//识别前身体数据
	private void remembPreBodyData()
	{
		this.PreBodyData[0] = GlobalData.G_Height;
		this.PreBodyData[1] = GlobalData.G_Weight;
		this.PreBodyData[2] = GlobalData.shoulder;
		this.PreBodyData[3] = GlobalData.arm;
		this.PreBodyData[4] = GlobalData.breast;
		this.PreBodyData[5] = GlobalData.cup;
		this.PreBodyData[6] = GlobalData.abdomen;
		this.PreBodyData[7] = GlobalData.hip;
		this.PreBodyData[8] = GlobalData.legW;
		this.PreBodyData[9] = GlobalData.leg;
	}

	//判断身体数据是否发生了改变
	private bool judgeBodyChange(float _height, float _weight, float _shoulder, float _breast, float _cup, 
	float _abdomen, float _hip,float _leg)
	{
		// Slots follow the layout used in remembPreBodyData. Arm (3) and leg width (8) have no
		// rows, so they are read live from GlobalData.
		float[] curBodyData = new float[10];
		curBodyData[0] = _height;
		curBodyData[1] = _weight;
		curBodyData[2] = _shoulder;
		curBodyData[3] = GlobalData.arm;
		curBodyData[4] = _breast;
		curBodyData[5] = _cup;
		curBodyData[6] = _abdomen;
		curBodyData[7] = _hip;
		curBodyData[8] = GlobalData.legW;
		curBodyData[9] = _leg;

		for (int i = 0; i < this.PreBodyData.Length; i++)
		{
			// Exact float comparison, so any difference at all counts as a change, and the first
			// one found returns true.
			if (this.PreBodyData[i] != curBodyData[i])
				return true;
		}

		return false;
	}

	//保存身体数据到acpf数据库
	private void savebodydata_nortevel()
	{
		// The request carries only the access token and the pos tag; no measurements are put into
		// it.
		string data = JsonUtility.ToJson(new updateMobileDatajsonClass(){accesstoken = nortevelApi.accesstoken, pos = "changebodydata"});
		nortevelApi.getInstance().updateMobileData(data, (result) =>{
			try
			{
				// An "ERROR" reply is ignored without a token refresh.
				if (result == "ERROR")
					return;

				uDeClass _result = JsonUtility.FromJson<uDeClass>(result);

				if (_result.resultCode == "200"){
					//上传身体数据成功
				}
				else{
					// Any result code other than "200" triggers a token refresh, and the upload is
					// not retried here.
					nortevelApi.getInstance().refreshToken();
				}
			}
			catch(Exception e)
			{
				// Parse failures are caught and logged so they do not escape the network callback.
				Debug.LogError(e.Message);
			}
		});
	}

	public void retakeBtn_OnClick()
	{
		toClose();
		// This goes back to AiDetectMgr's height and weight panel, which reloads its rows from
		// GlobalData.
		_aiDetectMgr.toShow();
	}
}
