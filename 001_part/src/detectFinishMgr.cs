/*
 * Turns a body-detection result into six measurements stored in PlayerInfo, then fills the
 * matching inputs and their LabelValueItem limits. toShow stores the result, runs Caculate and
 * shows the panel. Caculate reads PlayerInfo.height, isMan and bmi, so those must be set
 * beforehand. finishBtn_OnClick closes both panels, removes the dress and passes the input values
 * to BodyUIManager, while retakeBtn_OnClick reopens the detection panel.
 */
using UnityEngine;
public class detectFinishMgr : MonoBehaviour{

	public GameObject bodyDetectPanel;
	public UIInput shoulderInput;
	public UIInput chestInput;
	public UIInput ArmInput;
	public UIInput waistInput;
	public UIInput hipInput;
	public UIInput legInput;
	/// <summary>
	/// Holds the last result passed to toShow; it is kept after the panel closes.
	/// </summary>
	public DeDetectClass curDeDetectClass;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void toShow(DeDetectClass _DeDetectClass)
	{
		curDeDetectClass = _DeDetectClass;
		Caculate(_DeDetectClass);
		this.gameObject.SetActive(true);
		
		// Clearing the flag here means the sex-change toast appears only once per change.
		if(PlayerInfo.IsChangeSex)
		{
			PlayerInfo.IsChangeSex = false;
			string sex = PlayerInfo.isMan?"男性":"女性";

			float yPos = -300f;
			// On IPX the toast moves from 300 below the centre to 560 above it.
			if(FindObjMgr.getConstantMgr().IsIPX){
				yPos = 560f;
			}
			FindObjMgr.getConstant().ShowToastPanel("检测到性别为"+sex+",已为你切换性别！",new Vector3(0f,yPos,0f));
		}
		
	}
	public void toClose()
	{
		this.gameObject.SetActive(false);
	}
	private void Caculate(DeDetectClass _DeDetectClass)
	{
		// With no person, or an empty person_info list, nothing is computed and the inputs and
		// PlayerInfo keep their previous values; only the first person is ever used.
		if(_DeDetectClass.person_num>0 && _DeDetectClass.person_info.Count>0)
		{
			personinfoClass personinfo = _DeDetectClass.person_info[0];
			bodypartsClass bodyparts = personinfo.body_parts;
			//算出肩宽
			float ratio = PlayerInfo.height/(personinfo.location.height*0.92f);

			// ratio converts detected distances into the units of PlayerInfo.height by treating
			// 0.92 of the body box height as full height; for example, height 170 and box 500 give
			// 170/460, about 0.37.
			PlayerInfo.shoulderWidth = posClass.Distance(bodyparts.left_shoulder,bodyparts.right_shoulder)*ratio;
			if(PlayerInfo.isMan)
			{
				// Men get the distance times 1.1436, rounded; women get the same minus 1. For
				// example, a raw 36 gives 41 for men (41.17) and 40 for women (40.17).
				PlayerInfo.shoulderWidth = Mathf.Round(PlayerInfo.shoulderWidth * 1.1436f);
			}
			else
			{
				PlayerInfo.shoulderWidth = Mathf.Round(PlayerInfo.shoulderWidth * 1.1436f - 1);
			}
			// Each measurement's range scales the reference figures by height: 162 for women and 172
			// for men. Example: a 170 cm woman gets a shoulder range of round(38.83-4)=35 to
			// round(38.83+5)=44.
			float minValue=0f,maxValue=0f;
			if(!PlayerInfo.isMan)
			{
				minValue = Mathf.Round(PlayerInfo.height/162f*37f-4f);
				maxValue = Mathf.Round(PlayerInfo.height/162f*37f+5f);
			}
			else
			{
				minValue = Mathf.Round(PlayerInfo.height/172f*38f-4f);
				maxValue = Mathf.Round(PlayerInfo.height/172f*38f+5f);
			}

			PlayerInfo.shoulderWidth = Mathf.Clamp(PlayerInfo.shoulderWidth,minValue,maxValue);
			// Each range is also written into the row's LabelValueItem, so later plus and minus
			// steps stay inside what Caculate allowed.
			shoulderInput.transform.parent.GetComponent<LabelValueItem>().minLimit = minValue;
			shoulderInput.transform.parent.GetComponent<LabelValueItem>().maxLimit = maxValue;

			shoulderInput.value = PlayerInfo.shoulderWidth.ToString();
			Debug.LogError("PlayerInfo.shoulderWidth:"+PlayerInfo.shoulderWidth.ToString());
			//算出腿长
			PlayerInfo.legLength = (posClass.Distance(bodyparts.right_hip,bodyparts.right_ankle)+posClass.Distance(bodyparts.left_hip,bodyparts.left_ankle))/2f*ratio;


			if(PlayerInfo.isMan)
			{
				// Both branches add 5% of height to the averaged hip-to-ankle distance; a height
				// of 170 adds 8.5.
				PlayerInfo.legLength = Mathf.Round(PlayerInfo.legLength+PlayerInfo.height*0.05f);
			}
			else
			{
				PlayerInfo.legLength = Mathf.Round(PlayerInfo.legLength + PlayerInfo.height*0.05f);
			}

			if(!PlayerInfo.isMan)
			{
				// A 170 cm woman gets a leg range of round(72.98×1.049)=77 to
				// round(86.92×1.049)=91.
				minValue = Mathf.Round(72.98f*(PlayerInfo.height/162f));
				maxValue = Mathf.Round(86.92f*(PlayerInfo.height/162f));
			}
			else
			{
				minValue = Mathf.Round(70.31f*(PlayerInfo.height/172f));
				maxValue = Mathf.Round(82.95f*(PlayerInfo.height/172f));
			}

			PlayerInfo.legLength = Mathf.Clamp(PlayerInfo.legLength,minValue,maxValue);
			legInput.transform.parent.GetComponent<LabelValueItem>().minLimit = minValue;
			legInput.transform.parent.GetComponent<LabelValueItem>().maxLimit = maxValue;

			legInput.value = PlayerInfo.legLength.ToString();

			//算出臂长
			float leftArmLength = posClass.Distance(bodyparts.left_shoulder,bodyparts.left_elbow)+posClass.Distance(bodyparts.left_elbow,bodyparts.left_wrist);
			float rightArmLength = posClass.Distance(bodyparts.right_shoulder,bodyparts.right_elbow)+posClass.Distance(bodyparts.right_elbow,bodyparts.right_wrist);
			// Arm length averages the shoulder-elbow-wrist paths of both sides, scales them by
			// ratio, then adds 3 for men or 2 for women before rounding.
			if(PlayerInfo.isMan)
			{
				PlayerInfo.armLength = Mathf.Round((leftArmLength+rightArmLength)/2f*ratio+3f);
			}
			else
			{
				PlayerInfo.armLength = Mathf.Round((leftArmLength+rightArmLength)/2f*ratio+2f);
			}
			if(!PlayerInfo.isMan)
			{
				minValue = Mathf.Round(PlayerInfo.height/162f*18f);
				maxValue = Mathf.Round(PlayerInfo.height/162f*32f);
			}
			else
			{
				// The male arm range divides by 162, not 172.
				minValue = Mathf.Round(PlayerInfo.height/162f*18.5f);
				maxValue = Mathf.Round(PlayerInfo.height/162f*35f);
			}

			PlayerInfo.armLength = Mathf.Clamp(PlayerInfo.armLength,minValue,maxValue);
			ArmInput.transform.parent.GetComponent<LabelValueItem>().minLimit = minValue;
			ArmInput.transform.parent.GetComponent<LabelValueItem>().maxLimit = maxValue;
			ArmInput.value = PlayerInfo.armLength.ToString();
			//算出臀围
			if(PlayerInfo.isMan)
			{

				// Hip, chest and waist come from PlayerInfo.bmi and height, not from the detected
				// points; a man with bmi 22 gets a hip of round(1.81×22+55)=95.
				PlayerInfo.hipCircumference = Mathf.Round(1.81f*PlayerInfo.bmi+55f);

			}
			else
			{
				PlayerInfo.hipCircumference = Mathf.Round(2.5f*PlayerInfo.bmi+40);

			}
			if(!PlayerInfo.isMan)
			{
				minValue = Mathf.Round(PlayerInfo.height/162f*80f);
				maxValue = Mathf.Round(PlayerInfo.height/162f*94f);
			}
			else
			{
				minValue = Mathf.Round(PlayerInfo.height/172f*82f);
				maxValue = Mathf.Round(PlayerInfo.height/172f*99f);
			}

			PlayerInfo.hipCircumference = Mathf.Clamp(PlayerInfo.hipCircumference,minValue,maxValue);
			hipInput.transform.parent.GetComponent<LabelValueItem>().minLimit = minValue;
			hipInput.transform.parent.GetComponent<LabelValueItem>().maxLimit = maxValue;
			hipInput.value = PlayerInfo.hipCircumference.ToString();
			//算出胸围
			if(PlayerInfo.isMan)
			{

				PlayerInfo.chestCircumference = Mathf.Round(0.75f*PlayerInfo.bmi+PlayerInfo.height/3f+30f);

			}
			else
			{
				// A 170 cm woman with bmi 20 gets a chest of round(30.82+56.67+3)=90, inside her
				// range of 77 to 94.
				PlayerInfo.chestCircumference = Mathf.Round(1.541f*PlayerInfo.bmi+PlayerInfo.height/3f + 3f);

			}
			if(!PlayerInfo.isMan)
			{
				minValue = Mathf.Round(PlayerInfo.height/162f*73f);
				maxValue = Mathf.Round(PlayerInfo.height/162f*90f);
			}
			else
			{
				minValue = Mathf.Round(PlayerInfo.height/172f*76f);
				maxValue = Mathf.Round(PlayerInfo.height/172f*103f);
			}
			PlayerInfo.chestCircumference = Mathf.Clamp(PlayerInfo.chestCircumference,minValue,maxValue);
			chestInput.transform.parent.GetComponent<LabelValueItem>().minLimit = minValue;
			chestInput.transform.parent.GetComponent<LabelValueItem>().maxLimit = maxValue;
			chestInput.value = PlayerInfo.chestCircumference.ToString();
			//算出腰围
			if(PlayerInfo.isMan)
			{
				// A man with bmi 25 gets a waist of round(84.5+9.57)=94.
				PlayerInfo.waistCircumference = Mathf.Round(3.38f*PlayerInfo.bmi+9.57f);

			}
			else
			{
				PlayerInfo.waistCircumference = Mathf.Round(2*PlayerInfo.bmi+28.83f);

			}
			if(!PlayerInfo.isMan)
			{
				// The female waist range is 94% to 127% of 61, scaled by height/162.
				minValue = Mathf.Round(61f*(PlayerInfo.height/162f*0.94f));
				maxValue = Mathf.Round(61f*(PlayerInfo.height/162f*1.27f));
			}
			else
			{
				minValue = Mathf.Round(PlayerInfo.height/172f*55f);
				maxValue = Mathf.Round(PlayerInfo.height/172f*99f);
			}
			PlayerInfo.waistCircumference = Mathf.Clamp(PlayerInfo.waistCircumference,minValue,maxValue);
			waistInput.transform.parent.GetComponent<LabelValueItem>().minLimit = minValue;
			waistInput.transform.parent.GetComponent<LabelValueItem>().maxLimit = maxValue;
			waistInput.value = PlayerInfo.waistCircumference.ToString();

		}
	}
	/// <summary>
	/// The dress is removed first, then the model is updated from the six inputs as shown; a row left
	/// unreadable gives its measured value.
	/// </summary>
	public void finishBtn_OnClick()
	{
		toClose();
		bodyDetectPanel.GetComponent<bodyDetectMgr>().toClose();

		//destory all dress
		FindObjMgr.getMain().DestroyAllDress();

		//update  slider data
		float height = PlayerInfo.height;
		float weight= PlayerInfo.weight;
		float shoulder= valueOr(shoulderInput,PlayerInfo.shoulderWidth);
		float chest= valueOr(chestInput,PlayerInfo.chestCircumference);
		float hip= valueOr(hipInput,PlayerInfo.hipCircumference);
		float arm= valueOr(ArmInput,PlayerInfo.armLength);
		float leg= valueOr(legInput,PlayerInfo.legLength);
		float waist= valueOr(waistInput,PlayerInfo.waistCircumference);

		// Height and weight are passed along unchanged, alongside the inputs' values.
		BodyUIManager.getInstance().setBodyInfo(GlobalData.SEX,height,weight,shoulder,chest,hip,arm,leg,waist);
		
		
		// The sliders are refreshed only after setBodyInfo has received the new values.
		BodyUIManager.getInstance().UpdateSliderData(GlobalData.SEX);



		FindObjMgr.getConstant().ShowToastPanel("已修改模特身材为测量身材！",new Vector3(-0f,-300f,0f));
	}
	/// <summary>
	/// An input's number, or the measured value where it is unreadable.
	/// </summary>
	static float valueOr(UIInput input,float measured)
	{
		// float.TryParse follows the current culture, so empty text or text such as abc falls back
		// to the measured value.
		return float.TryParse(input.value,out float value) ? value : measured;
	}
	public void retakeBtn_OnClick()
	{
		toClose();
		// A retake reopens the detection panel through its toShow, leaving the values already in
		// PlayerInfo as they are.
		bodyDetectPanel.GetComponent<bodyDetectMgr>().toShow();
	}
}
