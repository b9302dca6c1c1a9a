using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Body measurement panel. It snapshots the current body when shown, applies the row values on OK
/// only if something differs, and restores the snapshot on X.
/// </summary>
public class BodyMgr : MonoBehaviour
{
	public enum BodyItemType
	{
		mainbody,
		aidetect,
		aidetectok
	}

	public GameObject bodyInputItempref;

	public Transform Root;

	public UISprite bgSprite;

	public List<bodyItemData> bodyItemDataList = new List<bodyItemData>();

	public List<GameObject> bodyInputItemList = new List<GameObject>();

	public bool IsToBodyStyle = true;

	/// <summary>
	/// Slot order is 0 height, 1 weight, 2 shoulder, 3 arm, 4 breast, 5 cup, 6 abdomen, 7 hip, 8
	/// legW, 9 leg. judgeBodyChange and setBodyByrememb depend on this order.
	/// </summary>
	private float[] PreBodyData = new float[10];

	private void Start()
	{
	}

	private void Update()
	{
		// Pushes slider data every frame while the panel is active.
		BodyUIManager.getInstance().UpdateSliderData(GlobalData.SEX);
	}

	private void toInit(bool ishavecup)
	{
		clearbodyInputItems();
		bodyItemData bodyItemData = new bodyItemData("\u8eab\u9ad8", "height", (int)GlobalData.G_Height, "CM");
		bodyItemData bodyItemData2 = new bodyItemData("\u4f53\u91cd", "weight", (int)GlobalData.G_Weight, "KG");
		bodyItemData bodyItemData3 = new bodyItemData("\u80a9\u5bbd", "shoulder", (int)GlobalData.getShowShoulder(), "CM");
		bodyItemData bodyItemData4 = new bodyItemData("\u80f8\u56f4", "breast", (int)GlobalData.breast, "CM");
		bodyItemData bodyItemData5 = new bodyItemData("\u7f69\u676f", "cup", GlobalData.cup, string.Empty, true);
		bodyItemData bodyItemData6 = new bodyItemData("\u8170\u56f4", "abdoment", (int)GlobalData.abdomen, "CM");
		bodyItemData bodyItemData7 = new bodyItemData("\u81c0\u56f4", "hip", (int)GlobalData.hip, "CM");
		bodyItemData bodyItemData8 = new bodyItemData("\u817f\u957f", "leg", (int)GlobalData.leg, "CM");
		bodyItemDataList.Add(bodyItemData);
		bodyItemDataList.Add(bodyItemData2);
		bodyItemDataList.Add(bodyItemData3);
		bodyItemDataList.Add(bodyItemData4);
		// The cup row exists only for female. Without it, okBtn_OnClick passes a cup value of 0.
		if (ishavecup)
		{
			bodyItemDataList.Add(bodyItemData5);
		}
		bodyItemDataList.Add(bodyItemData6);
		bodyItemDataList.Add(bodyItemData7);
		bodyItemDataList.Add(bodyItemData8);
		generabodyInputItem(bodyItemDataList);
	}

	public void setBodyStyleFalse()
	{
		IsToBodyStyle = false;
	}

	public void toShow(bool _isfirst = false)
	{
		// True only when opened from the body style picker; toClose uses it to decide whether to
		// show match help.
		IsToBodyStyle = _isfirst;
		// The measures shape mainMgr's model and show its legs, which takes the body manager from main's as the tabs do.
		BodyUIManager.getInstance().bone_assign(FindObjMgr.getMainMgr().Doll);
		bool ishavecup = false;
		if (FittingMgr.sexStr == "female")
		{
			ishavecup = true;
			bgSprite.height = 1230;
		}
		else
		{
			bgSprite.height = 1110;
		}
		toInit(ishavecup);
		remembPreBodyData();
		base.gameObject.SetActive(true);
	}

	public void toClose()
	{
		if (IsToBodyStyle && TutorialMgr.JudgeNeedHelp("matchhelp"))
		{
			FindObjMgr.getConstantMgr().getTutorialMgr().showMatchHelp();
		}
		IsToBodyStyle = false;
		base.gameObject.SetActive(false);
		BodyUIManager.getInstance().toRoateFront();
	}

	public void setBodyByrememb()
	{
		// Passes slots 0, 1, 2, 4, 5, 6, 7 and 9; arm (3) and legW (8) are not restored.
		BodyUIManager.getInstance().setBodyInfo_new(GlobalData.SEX, PreBodyData[0], PreBodyData[1], PreBodyData[2], PreBodyData[4], PreBodyData[5], PreBodyData[6], PreBodyData[7], PreBodyData[9]);
		BodyUIManager.getInstance().UpdateSliderData(GlobalData.SEX);
		FindObjMgr.getConstantMgr()._fittingMgr.setLeg();
	}

	private void remembPreBodyData()
	{
		PreBodyData[0] = GlobalData.G_Height;
		PreBodyData[1] = GlobalData.G_Weight;
		PreBodyData[2] = GlobalData.shoulder;
		PreBodyData[3] = GlobalData.arm;
		PreBodyData[4] = GlobalData.breast;
		PreBodyData[5] = GlobalData.cup;
		PreBodyData[6] = GlobalData.abdomen;
		PreBodyData[7] = GlobalData.hip;
		PreBodyData[8] = GlobalData.legW;
		PreBodyData[9] = GlobalData.leg;
	}

	/// <summary>
	/// Arm and legW come straight from GlobalData, so only the other eight values can differ. Uses
	/// exact float equality, so any difference counts as a change.
	/// </summary>
	private bool judgeBodyChange(float _height, float _weight, float _shoulder, float _breast, float _cup, float _abdomen, float _hip, float _leg)
	{
		float[] array = new float[10]
		{
			_height,
			_weight,
			_shoulder,
			GlobalData.arm,
			_breast,
			_cup,
			_abdomen,
			_hip,
			GlobalData.legW,
			_leg
		};
		for (int i = 0; i < PreBodyData.Length; i++)
		{
			if (PreBodyData[i] != array[i])
			{
				return true;
			}
		}
		return false;
	}

	public void clearbodyInputItems()
	{
		myTools.DestroyChildFromParent(Root);
		bodyItemDataList.Clear();
		bodyInputItemList.Clear();
	}

	private void generabodyInputItem(List<bodyItemData> _bodyIttemDataList)
	{
		for (int i = 0; i < _bodyIttemDataList.Count; i++)
		{
			bodyItemData bodyItemData = _bodyIttemDataList[i];
			GameObject gameObject = UnityEngine.Object.Instantiate(bodyInputItempref);
			gameObject.transform.parent = Root;
			// Rows stack 120 units downward, so the fourth row sits at y = -360.
			gameObject.transform.localPosition = new Vector3(0f, 0f - (float)i * 120f, 0f);
			gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			gameObject.GetComponent<bodyInputItemSelf>().toInit(bodyItemData, BodyItemType.mainbody);
			bodyInputItemList.Add(gameObject);
		}
	}

	public void updateAllLimit()
	{
		for (int i = 0; i < bodyInputItemList.Count; i++)
		{
			bodyInputItemSelf component = bodyInputItemList[i].GetComponent<bodyInputItemSelf>();
			component.updateLimit();
		}
	}

	public void updateAllDataFromGlobal()
	{
		for (int i = 0; i < bodyInputItemList.Count; i++)
		{
			bodyInputItemSelf component = bodyInputItemList[i].GetComponent<bodyInputItemSelf>();
			component.updateDataFromGlobal();
		}
	}

	public void okBtn_OnClick()
	{
		// Closing first does not lose the values, because bodyItemDataList is cleared only by
		// clearbodyInputItems.
		toClose();
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 0f;
		float num5 = 0f;
		float num6 = 0f;
		float num7 = 0f;
		float num8 = 0f;
		for (int i = 0; i < bodyItemDataList.Count; i++)
		{
			bodyItemData bodyItemData = bodyItemDataList[i];
			if (bodyItemData.name_en == "height")
			{
				num = bodyItemData.value;
			}
			else if (bodyItemData.name_en == "weight")
			{
				num2 = bodyItemData.value;
			}
			else if (bodyItemData.name_en == "shoulder")
			{
				num3 = bodyItemData.value;
			}
			else if (bodyItemData.name_en == "breast")
			{
				num4 = bodyItemData.value;
			}
			else if (bodyItemData.name_en == "cup")
			{
				num7 = bodyItemData.value;
			}
			else if (bodyItemData.name_en == "abdoment")
			{
				num6 = bodyItemData.value;
			}
			else if (bodyItemData.name_en == "hip")
			{
				num5 = bodyItemData.value;
			}
			else if (bodyItemData.name_en == "leg")
			{
				num8 = bodyItemData.value;
			}
		}
		// For SEX 1 the shown shoulder is reduced by 6 before comparing with the stored value: 46
		// becomes 40.
		float num9 = num3;
		if (GlobalData.SEX == 1)
		{
			num9 -= 6f;
		}
		if (judgeBodyChange(num, num2, num9, num4, num7, num6, num5, num8))
		{
			// The record, reshape, worn-item removal and save all run only when a value changed.
			PhpElravexApi.getInstance().BodyRecord();
			Debug.LogError("hip:" + num5);
			BodyUIManager.getInstance().setBodyInfo_new(GlobalData.SEX, num, num2, num9, num4, num7, num6, num5, num8);
			BodyUIManager.getInstance().UpdateSliderData(GlobalData.SEX);
			FindObjMgr.getConstantMgr()._fittingMgr.setLeg();
			FindObjMgr.getConstantMgr()._fittingMgr.BodyChang_DestroyAllDress(true);
			Debug.Log("GlobalData.hip:" + GlobalData.hip);
			// Saves to the account only when logged in.
			if (UserInfo.IsLogin_2020())
			{
				savebodydata_nortevel();
			}
		}
	}

	/// <summary>
	/// An "ERROR" result is ignored. Any other result without resultCode "200" triggers a token
	/// refresh. Parse failures are only logged.
	/// </summary>
	private void savebodydata_nortevel()
	{
		updateMobileDatajsonClass obj = new updateMobileDatajsonClass
		{
			accesstoken = nortevelApi.accesstoken,
			pos = "changebodydata"
		};
		string requestJson = JsonUtility.ToJson(obj);
		nortevelApi.getInstance().updateMobileData(requestJson, delegate(string result)
		{
			try
			{
				if (!(result == "ERROR"))
				{
					if (JsonUtility.FromJson<uDeClass>(result).resultCode == "200")
					{
					}
					else
					{
						nortevelApi.getInstance().refreshToken();
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogError(ex.Message);
			}
		});
	}

	public void XBtn_OnClick()
	{
		// Restores the snapshot before closing, undoing changes made while the panel was open.
		setBodyByrememb();
		toClose();
	}
}
