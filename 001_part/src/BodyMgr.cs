/*
 * Builds a panel of body-measure input rows from GlobalData and lets the user confirm or discard
 * edits. toShow sizes the background, builds the rows through toInit and generabodyInputItem, and
 * snapshots the current measures into PreBodyData. okBtn_OnClick reads the row values back by
 * their name_en keys, compares them with that snapshot, and pushes them to BodyUIManager only when
 * something changed. XBtn_OnClick restores the snapshot instead. IsToBodyStyle, set from toShow's
 * argument, decides whether closing offers the match tutorial.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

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
	/// Snapshot in the same slot order judgeBodyChange builds: height, weight, shoulder, arm,
	/// breast, cup, abdomen, hip, legW, leg.
	/// </summary>
	private float[] PreBodyData = new float[10];

	private void Start()
	{
	}

	private void Update()
	{
		// Runs every frame while the panel is active, so the sliders keep following GlobalData for
		// the current sex.
		BodyUIManager.getInstance().UpdateSliderData(GlobalData.SEX);
	}

	private void toInit(bool ishavecup)
	{
		// Clearing first keeps repeated toShow calls from stacking rows, because toInit appends to
		// bodyItemDataList.
		clearbodyInputItems();
		bodyItemData heightItem = new bodyItemData("\u8eab\u9ad8", "height", (int)GlobalData.G_Height, "CM");
		bodyItemData weightItem = new bodyItemData("\u4f53\u91cd", "weight", (int)GlobalData.G_Weight, "KG");
		// The shoulder row shows getShowShoulder rather than GlobalData.shoulder, and
		// okBtn_OnClick converts the edited value back for SEX 1.
		bodyItemData shoulderItem = new bodyItemData("\u80a9\u5bbd", "shoulder", (int)GlobalData.getShowShoulder(), "CM");
		bodyItemData breastItem = new bodyItemData("\u80f8\u56f4", "breast", (int)GlobalData.breast, "CM");
		// Cup keeps its float value, while the other rows are cut to int.
		bodyItemData cupItem = new bodyItemData("\u7f69\u676f", "cup", GlobalData.cup, string.Empty, true);
		// The key "abdoment" must match the string okBtn_OnClick tests, or the abdomen stays 0.
		bodyItemData abdomenItem = new bodyItemData("\u8170\u56f4", "abdoment", (int)GlobalData.abdomen, "CM");
		bodyItemData hipItem = new bodyItemData("\u81c0\u56f4", "hip", (int)GlobalData.hip, "CM");
		bodyItemData legItem = new bodyItemData("\u817f\u957f", "leg", (int)GlobalData.leg, "CM");
		bodyItemDataList.Add(heightItem);
		bodyItemDataList.Add(weightItem);
		bodyItemDataList.Add(shoulderItem);
		bodyItemDataList.Add(breastItem);
		// The cup row exists only for the female layout. Because list order sets row position, the
		// rows after it move up one slot when it is absent.
		if (ishavecup)
		{
			bodyItemDataList.Add(cupItem);
		}
		bodyItemDataList.Add(abdomenItem);
		bodyItemDataList.Add(hipItem);
		bodyItemDataList.Add(legItem);
		generabodyInputItem(bodyItemDataList);
	}

	public void setBodyStyleFalse()
	{
		IsToBodyStyle = false;
	}

	public void toShow(bool _isfirst = false)
	{
		IsToBodyStyle = _isfirst;
		// The measures shape mainMgr's model and show its legs, which takes the body manager from main's as the tabs do.
		BodyUIManager.getInstance().bone_assign(FindObjMgr.getMainMgr().Doll);
		bool ishavecup = false;
		if (FittingMgr.sexStr == "female")
		{
			ishavecup = true;
			// The female background is 1230 against 1110, a difference of 120, which is one row's
			// spacing for the extra cup row.
			bgSprite.height = 1230;
		}
		else
		{
			bgSprite.height = 1110;
		}
		toInit(ishavecup);
		// The snapshot is taken before the panel shows, so setBodyByrememb and judgeBodyChange
		// work against the values at open time.
		remembPreBodyData();
		base.gameObject.SetActive(true);
	}

	public void toClose()
	{
		// Help is shown only when the panel was opened through toShow(true) and JudgeNeedHelp
		// agrees. The flag is then reset, so later closes skip it.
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
		// Passes slots 0, 1, 2, 4, 5, 6, 7 and 9. Arm (3) and legW (8) are only compared, never
		// restored.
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
	/// Arm and legW come from the live GlobalData values, and the check returns true on the first
	/// slot whose float differs exactly from the snapshot.
	/// </summary>
	private bool judgeBodyChange(float _height, float _weight, float _shoulder, float _breast, float _cup, float _abdomen, float _hip, float _leg)
	{
		float[] curBodyData = new float[10]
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
			if (PreBodyData[i] != curBodyData[i])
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
			GameObject inputItem = UnityEngine.Object.Instantiate(bodyInputItempref);
			inputItem.transform.parent = Root;
			// Rows stack downward 120 units apart; the fourth row (i = 3) sits at y = -360.
			inputItem.transform.localPosition = new Vector3(0f, 0f - (float)i * 120f, 0f);
			inputItem.transform.localScale = new Vector3(1f, 1f, 1f);
			inputItem.GetComponent<bodyInputItemSelf>().toInit(bodyItemData, BodyItemType.mainbody);
			bodyInputItemList.Add(inputItem);
		}
	}

	public void updateAllLimit()
	{
		for (int i = 0; i < bodyInputItemList.Count; i++)
		{
			bodyInputItemSelf inputItem = bodyInputItemList[i].GetComponent<bodyInputItemSelf>();
			inputItem.updateLimit();
		}
	}

	public void updateAllDataFromGlobal()
	{
		for (int i = 0; i < bodyInputItemList.Count; i++)
		{
			bodyInputItemSelf inputItem = bodyInputItemList[i].GetComponent<bodyInputItemSelf>();
			inputItem.updateDataFromGlobal();
		}
	}

	public void okBtn_OnClick()
	{
		// Closing first is possible because the values are read from bodyItemDataList, which
		// toClose does not clear.
		toClose();
		// Any measure without a row stays 0. With no cup row in the male layout, cup is 0.
		float height = 0f;
		float weight = 0f;
		float shownShoulder = 0f;
		float breast = 0f;
		float hip = 0f;
		float abdomen = 0f;
		float cup = 0f;
		float leg = 0f;
		for (int i = 0; i < bodyItemDataList.Count; i++)
		{
			bodyItemData bodyItemData = bodyItemDataList[i];
			if (bodyItemData.name_en == "height")
			{
				height = bodyItemData.value;
			}
			else if (bodyItemData.name_en == "weight")
			{
				weight = bodyItemData.value;
			}
			else if (bodyItemData.name_en == "shoulder")
			{
				shownShoulder = bodyItemData.value;
			}
			else if (bodyItemData.name_en == "breast")
			{
				breast = bodyItemData.value;
			}
			else if (bodyItemData.name_en == "cup")
			{
				cup = bodyItemData.value;
			}
			else if (bodyItemData.name_en == "abdoment")
			{
				abdomen = bodyItemData.value;
			}
			else if (bodyItemData.name_en == "hip")
			{
				hip = bodyItemData.value;
			}
			else if (bodyItemData.name_en == "leg")
			{
				leg = bodyItemData.value;
			}
		}
		float shoulder = shownShoulder;
		// For SEX 1 a shown shoulder of 40 becomes 34 before the comparison and before
		// setBodyInfo_new.
		if (GlobalData.SEX == 1)
		{
			shoulder -= 6f;
		}
		// Only a real change triggers the record call, the model update, the leg and dress
		// refresh, and a server save when logged in.
		if (judgeBodyChange(height, weight, shoulder, breast, cup, abdomen, hip, leg))
		{
			PhpElravexApi.getInstance().BodyRecord();
			Debug.LogError("hip:" + hip);
			BodyUIManager.getInstance().setBodyInfo_new(GlobalData.SEX, height, weight, shoulder, breast, cup, abdomen, hip, leg);
			BodyUIManager.getInstance().UpdateSliderData(GlobalData.SEX);
			FindObjMgr.getConstantMgr()._fittingMgr.setLeg();
			FindObjMgr.getConstantMgr()._fittingMgr.BodyChang_DestroyAllDress(true);
			Debug.Log("GlobalData.hip:" + GlobalData.hip);
			if (UserInfo.IsLogin_2020())
			{
				savebodydata_nortevel();
			}
		}
	}

	private void savebodydata_nortevel()
	{
		// Only the access token and the "changebodydata" tag are sent. The measures themselves are
		// not part of this request.
		updateMobileDatajsonClass request = new updateMobileDatajsonClass
		{
			accesstoken = nortevelApi.accesstoken,
			pos = "changebodydata"
		};
		string requestJson = JsonUtility.ToJson(request);
		nortevelApi.getInstance().updateMobileData(requestJson, delegate(string result)
		{
			try
			{
				// A result of "ERROR" is ignored, any other resultCode than "200" refreshes the
				// token, and parse failures are only logged.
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
		// Restoring before closing reverts the model to its open-time measures, and toClose then
		// turns it to the front.
		setBodyByrememb();
		toClose();
	}
}
