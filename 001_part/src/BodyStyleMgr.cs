/*
 * Lets the user pick a preset body style from a centring scroll list, highlights the matching
 * indicator point, and on confirm applies the preset and opens the body-measure panel. The
 * onFinished hook set in Start reads the centred item's index into selectIndex through
 * updatePoint. okBtn_OnClick uses that index and calls _bodyMgr.toShow(true) so the measure panel
 * knows it came from here.
 */
using UnityEngine;

public class BodyStyleMgr : MonoBehaviour
{
	public UISprite[] points;

	public UICenterOnChild _UICenterOnChild;

	private int selectIndex;

	private void Start()
	{
		_UICenterOnChild.onFinished = OnCenterFinish;
	}

	private void Update()
	{
	}

	public void OnCenterFinish()
	{
		GameObject centeredObject = _UICenterOnChild.centeredObject;
		// With nothing centred, the previous selection and highlight stay.
		if (centeredObject != null)
		{
			int index = centeredObject.GetComponent<bodystyleItemSelf>().index;
			updatePoint(index);
		}
	}

	public void setScale(float scale = 1f)
	{
		base.transform.localScale = new Vector3(scale, scale, scale);
	}

	public void toShow()
	{
		base.gameObject.SetActive(true);
	}

	public void toClose()
	{
		base.gameObject.SetActive(false);
	}

	private void pointupdate()
	{
	}

	public void updatePoint(int selectindex)
	{
		// selectIndex changes only when selectindex is inside the points range. An out-of-range
		// index turns every point white but leaves the old selection.
		for (int i = 0; i < points.Length; i++)
		{
			if (i == selectindex)
			{
				// The colour is given in 0–255 components, red with scale 1.5 for the selected
				// point.
				points[i].color = myTools.getColor255To1(new Color(255f, 0f, 0f, 255f));
				points[i].transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
				selectIndex = selectindex;
			}
			else
			{
				points[i].color = myTools.getColor255To1(new Color(255f, 255f, 255f, 255f));
				points[i].transform.localScale = new Vector3(1f, 1f, 1f);
			}
		}
	}

	public void backBtn_OnClick()
	{
	}

	public void okBtn_OnClick()
	{
		BodyUIManager.getInstance().toRoateFront();
		toClose();
		// Only indices 0, 1, 3 and 4 have presets, and any other index leaves the measures as they
		// are. Every preset keeps height 166, weight 50 and the current leg, and preset 4 also
		// keeps the current breast and cup.
		switch (selectIndex)
		{
		case 0:
			BodyUIManager.getInstance().setBodyInfo_new(GlobalData.SEX, 166f, 50f, 34f, 74f, 7.5f, 59f, 84f, GlobalData.leg);
			BodyUIManager.getInstance().UpdateSliderData(GlobalData.SEX);
			break;
		case 1:
			BodyUIManager.getInstance().setBodyInfo_new(GlobalData.SEX, 166f, 50f, 41f, 88f, 15f, 77f, 77f, GlobalData.leg);
			BodyUIManager.getInstance().UpdateSliderData(GlobalData.SEX);
			break;
		case 3:
			BodyUIManager.getInstance().setBodyInfo_new(GlobalData.SEX, 166f, 50f, 40f, 80f, 10f, 58f, 90f, GlobalData.leg);
			BodyUIManager.getInstance().UpdateSliderData(GlobalData.SEX);
			break;
		case 4:
			BodyUIManager.getInstance().setBodyInfo_new(GlobalData.SEX, 166f, 50f, 34f, GlobalData.breast, GlobalData.cup, 78f, 93f, GlobalData.leg);
			BodyUIManager.getInstance().UpdateSliderData(GlobalData.SEX);
			break;
		}
		// Passing true sets BodyMgr.IsToBodyStyle, so closing that panel may offer the match
		// tutorial.
		FindObjMgr.getConstantMgr()._bodyMgr.toShow(true);
	}
}
