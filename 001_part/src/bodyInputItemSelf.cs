/*
 * Binds one body-measurement row (name, value input, unit, and minus and plus buttons) to a
 * bodyItemData. A value arrives by typing (submit or onCancel) or by stepping. Each path validates
 * it against minLimit and maxLimit and passes it to toChange, which routes it by name_en to the
 * matching BodyUIManager setter and then refreshes the panel chosen by cuBbodyItemType. Cup rows
 * show a letter instead of a number, cannot be typed into, and step between fixed points.
 * updateLimit derives the limits from the global height and sex, and a height change asks the
 * owning manager to recompute all limits.
 */
using LitJson;
using UnityEngine;
using System;

public class bodyInputItemSelf : MonoBehaviour {

    public UILabel nameLabel;
    public UILabel unitLabel;
    public UIInput valueInput;
    /// <summary>
    /// Set by updateLimit; for a name_en with no case there, both limits keep whatever values they
    /// already held.
    /// </summary>
    public float minLimit;
    public float maxLimit;
    public bodyItemData _bodyItemData;
    /// <summary>
    /// Last accepted display text, a number or a cup letter; it is restored when typed input is
    /// empty or rejected.
    /// </summary>
    public string curShowValue = string.Empty;
    /// <summary>
    /// Chooses which manager refreshes after a change: body, AI detect, or the AI-detect result
    /// panel.
    /// </summary>
    private BodyMgr.BodyItemType cuBbodyItemType;
    // Use this for initialization
    void Start () {
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void toInit(bodyItemData tempbodyItemData,BodyMgr.BodyItemType bodyItemType = BodyMgr.BodyItemType.mainbody)
    {
        this.cuBbodyItemType = bodyItemType;

        _bodyItemData = tempbodyItemData;
        this.nameLabel.text = _bodyItemData.name;
        // An empty name_en leaves the GameObject's existing name in place.
        if(tempbodyItemData.name_en!=string.Empty)
        {
            this.gameObject.name = tempbodyItemData.name_en;
        }
   
        if (_bodyItemData.iscup)
        {
            // Disabling the collider blocks typing, so cup rows change only through the step
            // buttons.
            this.valueInput.GetComponent<Transform>().GetComponent<BoxCollider>().enabled = false;
            UILabel uilab = this.valueInput.GetComponentInChildren<UILabel>();

            float temacupV = tempbodyItemData.value;
            uilab.text = this.getCupString(temacupV);

            curShowValue = this.getCupString(temacupV);
        }
        else
        {
            this.valueInput.value =_bodyItemData.value.ToString();
            curShowValue = this.valueInput.value;
        }
        this.unitLabel.text = _bodyItemData.unit;

        // This must follow the assignment of _bodyItemData, because updateLimit switches on its
        // name_en.
        this.updateLimit();

    }

    public void onChnage()
    {

    }

    public void onCancel()
    {

        Debug.Log(">>>>onCancel>>>valueInput.value:" + valueInput.value);
        // Cancelling the input commits the typed text exactly as submit does.
        this.submit();
    }
    public void submit()
    {
        try
        {
            // Empty input puts back the previous display and applies nothing.
            if (valueInput.value == string.Empty)
            {
                this.valueInput.value = curShowValue;
                return;
            }

            // float.Parse uses the current culture and throws on non-numeric text; the catch below
            // then restores the previous value and shows the invalid-data toast.
            float curvalue = float.Parse(valueInput.value);
            // Zero and negative values are rejected outright; they are not clamped.
            if(curvalue<=0)
            {
                   this.valueInput.value = curShowValue;
                FindObjMgr.getConstantMgr()._toastMgr.toShow("无效数据！", getTipHeight(), 2f, 640, 70, UIWidget.Pivot.Center);
                return;
            }


            // An out-of-range value is warned about, then clamped rather than rejected. For
            // example, with limits 150 to 180, typing 200 shows the above-maximum toast and
            // applies 180.
            if (curvalue < this.minLimit)
            {
                FindObjMgr.getConstantMgr()._toastMgr.toShow("已超出最小限制！", getTipHeight(), 2f, 640, 70, UIWidget.Pivot.Center);
            }
            else if(curvalue>this.maxLimit)
            {
                FindObjMgr.getConstantMgr()._toastMgr.toShow("已超出最大限制！", getTipHeight(), 2f, 640, 70, UIWidget.Pivot.Center);
            }
            curvalue = Mathf.Clamp(curvalue, this.minLimit, this.maxLimit);


            Debug.Log("submit>>>curvalue:" + curvalue);
            this.toChange(curvalue);

        }catch (Exception e)
        {
            this.valueInput.value = curShowValue;

            FindObjMgr.getConstantMgr()._toastMgr.toShow("无效数据！", getTipHeight(), 2f, 640, 70, UIWidget.Pivot.Center);

            Debug.LogError("submit>>>e.Message:" + e.Message);
        }
    }

    public void subBtn_OnClick()
    {
        try
        {
            // The cup steps are A 7.5, B 10, C 15, D 17.5, E 20. These points fall inside the
            // bands of getCupString, so the label and value stay in agreement.
            if (_bodyItemData.iscup)
            {
                UILabel uilab = this.valueInput.GetComponentInChildren<UILabel>();
                // At A only the toast appears, but the value is unchanged and execution still
                // falls through to toChange. The same happens for any label other than A to E.
                if (uilab.text == "A")
                {
                    FindObjMgr.getConstantMgr()._toastMgr.toShow("已到最小限制！", getTipHeight(), 2f, 640, 70, UIWidget.Pivot.Center);
                }
                else if (uilab.text == "B")
                {
                    uilab.text = "A";
                    _bodyItemData.value = 7.5f;
                }
                else if (uilab.text == "C")
                {
                    uilab.text = "B";
                    _bodyItemData.value = 10f;
                }
                else if (uilab.text == "D")
                {
                    uilab.text = "C";
                    _bodyItemData.value = 15f;
                }
                else if (uilab.text == "E")
                {
                    uilab.text = "D";
                    _bodyItemData.value = 17.5f;
                }
                this.toChange(_bodyItemData.value);
            }
            else
            {
                float curvalue = float.Parse(valueInput.value);
                // Only negative values are rejected here, so 0 passes to the limit check.
                if (curvalue < 0)
                {
                    FindObjMgr.getConstantMgr()._toastMgr.toShow("无效数据！", getTipHeight(), 2f, 640, 70, UIWidget.Pivot.Center);
                    return;
                }

                // The value steps by 1, down to minLimit, and only while it is above minLimit.
                if (curvalue > minLimit)
                {
                    // Mathf.Max keeps a fractional value from dropping below the limit. With
                    // minLimit 40, a value of 40.5 becomes 40, not 39.5.
                    curvalue = Mathf.Max(curvalue - 1, minLimit);
                    this.toChange(curvalue);
                }
                else
                {
                    FindObjMgr.getConstantMgr()._toastMgr.toShow("已到最小限制！", getTipHeight(), 2f, 640, 70, UIWidget.Pivot.Center);

                }
            }
        }catch (Exception e)
        {
            Debug.LogError("submit>>>e.Message:" + e.Message);
        }
    }
    public void plusBtn_OnClick()
    {
        try
        {
            Debug.Log("plusBtn_OnClick:");
            if (_bodyItemData.iscup)
            {
                UILabel uilab = this.valueInput.GetComponentInChildren<UILabel>();
                if (uilab.text == "E")
                {
                    FindObjMgr.getConstantMgr()._toastMgr.toShow("已到最大限制！", getTipHeight(), 2f, 640, 70, UIWidget.Pivot.Center);
                }
                else if (uilab.text == "A")
                {
                    uilab.text = "B";
                    _bodyItemData.value = 10f;
                }
                else if (uilab.text == "B")
                {
                    uilab.text = "C";
                    _bodyItemData.value = 15f;
                }
                else if (uilab.text == "C")
                {
                    uilab.text = "D";
                    _bodyItemData.value = 17.5f;
                }
                else if (uilab.text == "D")
                {
                    uilab.text = "E";
                    _bodyItemData.value = 20f;
                }
                this.toChange(_bodyItemData.value);
            }
            else
            {
                float curvalue = float.Parse(valueInput.value);
                if (curvalue < 0)
                {
                    FindObjMgr.getConstantMgr()._toastMgr.toShow("无效数据！", getTipHeight(), 2f, 640, 70, UIWidget.Pivot.Center);
                    return;
                }
                // With maxLimit 0 the plus button does nothing, and no toast is shown.
                if (maxLimit != 0)
                {
                    if (curvalue < maxLimit)
                    {
                        // The clamp can also raise a value that sits below minLimit. With limits
                        // 150 to 180, a value of 100 becomes 150, not 101.
                        curvalue = Mathf.Clamp(curvalue + 1, minLimit, maxLimit);
                        this.toChange(curvalue);
                    }
                    else
                    {
                        FindObjMgr.getConstantMgr()._toastMgr.toShow("已到最大限制！", getTipHeight(), 2f, 640, 70, UIWidget.Pivot.Center);
                    }
                }
                else
                {

                }
            }
        }catch (Exception e)
        {
            Debug.LogError("plusBtn_OnClick>>>e.Message:" + e.Message);
        }
    }

    public void toChange(float _curvalue)
    {
        Debug.Log("toChange>_curvalue:" + _curvalue);
        // Dispatch is by name_en. Names without a branch, such as arm and legW, skip the setter
        // but still run UpdateSliderData and the panel refresh below.
        if (_bodyItemData.name_en == "height")
        {
            BodyUIManager.getInstance().updateHeight(GlobalData.SEX, _curvalue);
            // Only height triggers a limit refresh, because updateLimit scales every other row's
            // limits by the global height.
            if(this.cuBbodyItemType == BodyMgr.BodyItemType.mainbody)
            {
                FindObjMgr.getConstantMgr()._bodyMgr.updateAllLimit();
            }else if(this.cuBbodyItemType == BodyMgr.BodyItemType.aidetect)
            {
                FindObjMgr.getConstantMgr()._aiDetectMgr.updateAllLimit();
            }else if(this.cuBbodyItemType == BodyMgr.BodyItemType.aidetectok)
            {
                FindObjMgr.getConstantMgr()._aiDetectMgr._aiDetectOKMgr.updateAllLimit();
            }
        }
        else if (_bodyItemData.name_en == "weight")
        {
            BodyUIManager.getInstance().updateWeight(GlobalData.SEX, _curvalue);
        }
        else if (_bodyItemData.name_en == "shoulder")
        {
            BodyUIManager.getInstance().updateShoulder(GlobalData.SEX, _curvalue);
        }
        else if (_bodyItemData.name_en == "breast")
        {
            BodyUIManager.getInstance().updateBreast(GlobalData.SEX, _curvalue);
        }
        else if (_bodyItemData.name_en == "cup")
        {
            BodyUIManager.getInstance().updatecup(GlobalData.SEX, _curvalue);
        }
        else if (_bodyItemData.name_en == "abdoment")
        {
            BodyUIManager.getInstance().updateabdoment(GlobalData.SEX, _curvalue);
        }
        else if (_bodyItemData.name_en == "hip")
        {
            BodyUIManager.getInstance().updatehip(GlobalData.SEX, _curvalue);
        }
        else if (_bodyItemData.name_en == "leg")
        {
            BodyUIManager.getInstance().updateleg(GlobalData.SEX, _curvalue);
        }
        // Slider data is recomputed after the setter and before any panel reads the globals back.
        BodyUIManager.getInstance().UpdateSliderData(GlobalData.SEX);

        if (this.cuBbodyItemType == BodyMgr.BodyItemType.mainbody)
        {
            // The body and AI-detect panels refresh all of their rows through their managers; the
            // AI-detect result panel refreshes only this row.
            FindObjMgr.getConstantMgr()._bodyMgr.updateAllDataFromGlobal();
        }
        else if (this.cuBbodyItemType == BodyMgr.BodyItemType.aidetect)
        {
            FindObjMgr.getConstantMgr()._aiDetectMgr.updateAllDataFromGlobal();
        }
        else if (this.cuBbodyItemType == BodyMgr.BodyItemType.aidetectok)
        {
            this.updateDataFromGlobal();
        }


    }

    public void updateDataFromGlobal()
    {
        if (_bodyItemData.name_en == "height")
        {
            // Values are read back from GlobalData rather than taken from the submitted argument,
            // so the row shows whatever the global state holds after the update.
            _bodyItemData.value = GlobalData.G_Height;
        }
        else if (_bodyItemData.name_en == "weight")
        {
            _bodyItemData.value = GlobalData.G_Weight;
        }
        else if (_bodyItemData.name_en == "shoulder")
        {
            // Shoulder is read through getShowShoulder, while the other rows read a field
            // directly.
            _bodyItemData.value = GlobalData.getShowShoulder();
        }
        else if (_bodyItemData.name_en == "breast")
        {
            _bodyItemData.value = GlobalData.breast;
        }
        else if (_bodyItemData.name_en == "cup")
        {
            _bodyItemData.value = GlobalData.cup;
        }
        else if (_bodyItemData.name_en == "abdoment")
        {
            _bodyItemData.value = GlobalData.abdomen;
        }
        else if (_bodyItemData.name_en == "hip")
        {
            _bodyItemData.value = GlobalData.hip;
        }
        else if (_bodyItemData.name_en == "leg")
        {
            _bodyItemData.value = GlobalData.leg;
        }

      

        if (_bodyItemData.iscup)
        {
            UILabel uilab = this.valueInput.GetComponentInChildren<UILabel>();
            float temacupV = _bodyItemData.value;
            // For a cup row the letter becomes curShowValue; for example, a global cup of 16 shows
            // D.
            uilab.text = this.getCupString(temacupV);
            curShowValue = uilab.text;
        }
        else
        {
            valueInput.value = _bodyItemData.value.ToString();
            if(_bodyItemData.name_en=="shoulder")
            {
                Debug.LogError("_bodyItemData.value:" + _bodyItemData.value);
            }
            curShowValue = this.valueInput.value;
        }
    }

    /// <summary>
    /// The bands are the sliders' and the server's: (17.5, 20] E, (15, 17.5] D, (12.5, 15] C,
    /// (9, 12.5] B and [7.5, 9] A. Any value outside 7.5 to 20 gets the default "B".
    /// </summary>
    private string getCupString(float cup)
    {
        // The bands do not overlap, so at most one of the if statements matches. For example, 12.5
        // gives B and 12.6 gives C.
        string somesize = "B";
        if (cup <= 20 && cup > 17.5)
        {
            somesize = "E";
        }

        if (cup <= 17.5 && cup > 15)
        {
            somesize = "D";
        }

        if (cup <= 15 && cup > 12.5)
        {
            somesize = "C";
        }

        if (cup <= 12.5 && cup > 9)
        {
            somesize = "B";
        }
        if (cup <= 9 && cup >= 7.5)
        {
            somesize = "A";
        }
        return somesize;
    }

   float getTipHeight()
    { 
        // Vertical offset for the toast, 120 lower for each row in order. For example, hip is 510
        // − 6 × 120 = −210; any other name keeps 510.
        int tipHeight = 510;
        int height = 510;
        if (_bodyItemData.name_en == "height")
        {
            height = tipHeight;
        }
        else if (_bodyItemData.name_en == "weight")
        {
            height = tipHeight - 120;
        }
        else if (_bodyItemData.name_en == "shoulder")
        {
            height = tipHeight - 120 * 2;
        }
        else if (_bodyItemData.name_en == "breast")
        {
            height = tipHeight - 120 * 3;
        }
        else if (_bodyItemData.name_en == "cup")
        {
            height = tipHeight - 120 * 4;
        }
        else if (_bodyItemData.name_en == "abdoment")
        {
            height = tipHeight - 120 * 5;
        }
        else if (_bodyItemData.name_en == "hip")
        {
            height = tipHeight - 120 * 6;
        }
        else if (_bodyItemData.name_en == "leg")
        {
            height = tipHeight - 120 * 7;
        }
        return height;
    }

    public void updateLimit()
    {     
        int sex = GlobalData.SEX;


        float height = GlobalData.G_Height;

        // Ratio of the current height to 166 for sex 0, or 172 for sex 1. For example, sex 0 at
        // height 180 gives about 1.084, so the weight limits become Round(43.37) = 43 and
        // Round(86.75) = 87.
        float roundn = height / 166f;
        if (sex == 1)
        {
            roundn = height / 172f;
        }

        switch (_bodyItemData.name_en)
        {
            case "height":
                // A sex value other than 0 or 1 leaves the existing limits untouched in every case
                // that checks sex; cup ignores sex.
                if (sex == 0)
                {
                    this.minLimit = 150;
                    this.maxLimit = 180;
                }
                else if (sex == 1)
                {
                    this.minLimit = 155;
                    this.maxLimit = 192;
                }
                break;

            case "weight":
                if (sex == 0)
                {
                    // Mathf.Round rounds a value ending in exactly .5 to the nearest even number.
                    this.minLimit = Mathf.Round(40f * roundn);
                    this.maxLimit = Mathf.Round(80f * roundn);
                }
                else if (sex == 1)
                {
                    this.minLimit = Mathf.Round(45f * roundn);
                    this.maxLimit = Mathf.Round(110f * roundn);
                }

                break;
            case "shoulder":
                if (sex == 0)
                {
                    this.minLimit = Mathf.Round((roundn * 38) - 4);
                    this.maxLimit = Mathf.Round((roundn * 38) + 5);
                }
                else if (sex == 1)
                {
                    // Sex 1 uses the sex 0 shoulder formula shifted up by 6. At height 172 the
                    // ratio is 1, giving 34 + 6 = 40 to 43 + 6 = 49.
                    this.minLimit = Mathf.Round((roundn * 38f) - 4f) + 6;
                    this.maxLimit = Mathf.Round((roundn * 38f) + 5f) + 6;
                }
                break;
            case "breast":
                if (sex == 0)
                {
                    this.minLimit = Mathf.Round(roundn * 73f);
                    this.maxLimit = Mathf.Round(roundn * 90f);
                }
                else if (sex == 1)
                {
                    this.minLimit = Mathf.Round(roundn * 76f);
                    this.maxLimit = Mathf.Round(roundn * 103f);
                }
                break;
            case "abdoment":
                if (sex == 0)
                {
                    // At height 166 for sex 0 the ratio is 1, so the limits are Round(62.04) = 62
                    // to Round(83.82) = 84.
                    this.minLimit = Mathf.Round(66f * (roundn * 0.94f));
                    this.maxLimit = Mathf.Round(66f * (roundn * 1.27f));
                }
                else if (sex == 1)
                {
                    this.minLimit = Mathf.Round(roundn * 55f);
                    this.maxLimit = Mathf.Round(roundn * 99f);
                }
                break;
            case "hip":
                if (sex == 0)
                {
                    this.minLimit = Mathf.Round(roundn * 80f);
                    this.maxLimit = Mathf.Round(roundn * 94f);
                }
                else if (sex == 1)
                {
                    this.minLimit = Mathf.Round(roundn * 82f);
                    this.maxLimit = Mathf.Round(roundn * 99f);
                }
                break;
            case "leg":
                if (sex == 0)
                {
                    this.minLimit = Mathf.Round(73.869995f * roundn);
                    this.maxLimit = Mathf.Round(87.979996f * roundn);
                }
                else if (sex == 1)
                {
                    this.minLimit = Mathf.Round(70.31f * roundn);
                    this.maxLimit = Mathf.Round(82.95f * roundn);
                }
                break;
            case "cup":
                // Cup limits are fixed. The minus step to A sets 7.5, which is below this minimum,
                // because the step path does not clamp.
                this.minLimit = 8f;
                this.maxLimit = 20f;
                break;
            case "arm":
                if (sex == 0)
                {
                    this.minLimit = Mathf.Round(roundn * 18f);
                    this.maxLimit = Mathf.Round(roundn * 32f);
                }
                else if (sex == 1)
                {
                    this.minLimit = Mathf.Round(roundn * 18.5f);
                    this.maxLimit = Mathf.Round(roundn * 35f);
                }
                break;
            case "legW":
                if (sex == 0)
                {
                    this.minLimit = Mathf.Round(roundn * 34f);
                    this.maxLimit = Mathf.Round(roundn * 56f);
                }
                else if (sex == 1)
                {
                    this.minLimit = Mathf.Round(roundn * 34f);
                    this.maxLimit = Mathf.Round(roundn * 59f);
                }
                break;
        }
    }
}
