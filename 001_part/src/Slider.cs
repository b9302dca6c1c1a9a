/*
 * Drives one measurement slider: each frame it stretches a red fill sprite to match the UISlider
 * value and rewrites the value and range labels from GlobalData. The branch is chosen by the
 * GameObject's name, which Creat_Slider sets from its object-name table. Most ranges scale with
 * GlobalData.G_Height against a base height per sex. Creat_Slider calls initRedSprite right after
 * instantiating, which sets the fill width and anchor for the pad or phone layout.
 */
using UnityEngine;

public class Slider : MonoBehaviour
{
    public int id;
    /// <summary>
    /// Shared by every slider: OnPress sets it when any slider is pressed, and the next release of
    /// any slider clears it.
    /// </summary>
    public static bool IsHovering = false;

    public UISprite RedSprite;
    public UILabel nameLabel;
    public UILabel valueLabel;
    public UILabel upLabel;
    public UILabel lowLabel;

    public bool IsOnHover;
    private Transform _transform;

    public bool IsSlider;

    public bool IsUpdateLabel = true;
    /// <summary>
    /// Full track width in pixels; the fill width is this value times the UISlider value.
    /// </summary>
    public int SliderWith = 280;


    /// <summary>
    /// Range bounds keep their last values between frames; a sex index other than 0 or 1 leaves
    /// them unchanged.
    /// </summary>
    private float Value_L;
    private float Value_U;

   

    /// <summary>
    /// The fill is anchored at minus half the width (-161 for 322, -140 for 280), so a wider fill
    /// extends from the track's left end.
    /// </summary>
    public void initRedSprite()
    {
        if (FindObjMgr.getConstantMgr().IsPad)//平板
        {
            SliderWith = 322;
            RedSprite.transform.localPosition = new Vector3(-161, 0, 0);
        }
        else//手机
        {
            SliderWith = 280;
            RedSprite.transform.localPosition = new Vector3(-140, 0, 0);
        }
    }

    void Start()
    {
        _transform = transform;
        if (IsSlider)
        {

            // Example on a phone: a value of 0.5 gives 280 * 0.5 = 140 pixels; the int cast
            // truncates toward zero.
            RedSprite.width = (int)(SliderWith * GetComponent<UISlider>().value);

        }


    }
    void Update()
    {

        // Labels are rewritten every frame while IsUpdateLabel is set, so text written elsewhere
        // is overwritten on the next frame.
        if (IsUpdateLabel)
        {
            updateLabelText();
        }

        if (IsSlider)
        {

            RedSprite.width= (int)(SliderWith* GetComponent<UISlider>().value);
           
        }
        else
        {

        }
    }

    void OnPress(bool ispress)
    {
        if (ispress)
        {
            IsHovering = true;
        }
        else
        {
            IsHovering = false;
        }
    }



    

    // 更新各个滑动条中label的文本
    public void updateLabelText()
    {
        int sexID = GlobalData.SEX;

        float height_index = GlobalData.G_Height;
        float weight_index = GlobalData.G_Weight;
        // Height ratio against 166 for index 0 and 172 for index 1, the baseData default heights.
        // Example: G_Height 183 at index 0 gives p ≈ 1.102.
        float p = GlobalData.G_Height / 166;


        //基本值变化人数不用大变化  一个系数进行变化
        if (sexID == 1)
        {
            p = GlobalData.G_Height / 172;
        }


        // Uses the Transform cached in Start, so calling this before Start has run throws a
        // NullReferenceException. Names outside these cases leave all labels as they were.
        switch (_transform.name)
        {
            case "height":

                valueLabel.text = myTools.getInchFromCM(height_index, "in", false);
                // Height bounds are fixed and do not scale with p.
                if (sexID == 0)
                {
                    Value_L = 150;
                    Value_U = 180;
                }
                else
                    if (sexID == 1)
                    {
                        Value_L = 155;
                        Value_U = 192;
                    }


                this.lowLabel.text = Value_L.ToString("f0");
                this.upLabel.text = Value_U.ToString("f0");
                break;

            case "weight":
                valueLabel.text = myTools.getPoundFromKG(weight_index, "kg", false);
                // Example at p ≈ 1.102 and index 0: 40p ≈ 44.1 and 80p ≈ 88.2, shown as "44" and
                // "88" by the "f0" format.
                if (sexID == 0)
                {
                    Value_L =40  *p;
                    Value_U = 80 * p;
                }
                else
                    if (sexID == 1)
                {
                    Value_L = 45 * p;
                    Value_U = 110 * p;
                }

                this.lowLabel.text = Value_L.ToString("f0");
                this.upLabel.text = Value_U.ToString("f0");
                break;


            case "shoulder":
                valueLabel.text = myTools.getInchFromCM(GlobalData.shoulder, "in", false);
                if (sexID == 0)
                {
                    // With the same p: 37p − 4 ≈ 36.8 rounds to 37, and 37p + 5 ≈ 45.8 rounds to
                    // 46.
                    Value_L = Mathf.Round((p * 37-4) );
                    Value_U = Mathf.Round(p * 37 + 5);
                }
                else
                    if (sexID == 1)
                {
                    Value_L = Mathf.Round((p * 38-4));
                    Value_U = Mathf.Round(p * 38 + 5);
                }
                this.lowLabel.text = Value_L.ToString("f0");
                this.upLabel.text = Value_U.ToString("f0");
                break;

            case "breast":
                valueLabel.text = myTools.getInchFromCM(GlobalData.breast, "in", false);
                if (sexID == 0)
                {
                    // From here on the branches recompute the height ratio inline instead of using
                    // p. Example at G_Height 166 and index 0: the range is 73 to 90.
                    Value_L = Mathf.Round((GlobalData.G_Height / 166) *73);
                    Value_U =Mathf.Round((GlobalData.G_Height / 166) * 90);
                }
                else
                    if (sexID == 1)
                {
                    Value_L = Mathf.Round((GlobalData.G_Height / 172) * 76);
                    Value_U =Mathf.Round((GlobalData.G_Height / 172) * 103);
                }
                this.lowLabel.text = Value_L.ToString("f0");
                this.upLabel.text = Value_U.ToString("f0");
                break;

            case "abdoment":
                valueLabel.text = myTools.getInchFromCM(GlobalData.abdomen, "in", false);
                if (sexID == 0)
                {
                    // Index 0 scales 61 by 0.94 and by 1.27; at G_Height 166 that gives 57.34 → 57
                    // and 77.47 → 77.
                    Value_L = Mathf.Round(61 *((GlobalData.G_Height / 166 )* 0.94f));
                    Value_U = Mathf.Round(61 * ((GlobalData.G_Height / 166) * 1.27f));
                }
                else
                    if (sexID == 1)
                {
                    Value_L = Mathf.Round(((GlobalData.G_Height / 172) * 55));
                    Value_U = Mathf.Round(((GlobalData.G_Height / 172) * 99));
                }
                this.lowLabel.text = Value_L.ToString("f0");
                this.upLabel.text = Value_U.ToString("f0");
                break;

            case "bottom":
                valueLabel.text = myTools.getInchFromCM(GlobalData.hip, "in", false);
                if (sexID == 0)
                {
                    Value_L = Mathf.Round((GlobalData.G_Height / 166) * 80);
                    Value_U = Mathf.Round((GlobalData.G_Height / 166) * 94);
                }
                else
                    if (sexID == 1)
                {
                    Value_L = Mathf.Round((GlobalData.G_Height / 172) * 82);
                    Value_U = Mathf.Round((GlobalData.G_Height / 172) * 99);
                }

                this.lowLabel.text = Value_L.ToString("f0");
                this.upLabel.text = Value_U.ToString("f0");
                break;

            case "leg":
                valueLabel.text = myTools.getInchFromCM(GlobalData.leg, "in", false);
                if (sexID == 0)
                {
                    Value_L = Mathf.Round(72.98f * (GlobalData.G_Height / 166) );
                    Value_U = Mathf.Round(86.92f * (GlobalData.G_Height / 166) );
                }
                else
                    if (sexID == 1)
                {
                    Value_L = Mathf.Round(70.31f * (GlobalData.G_Height / 172) );
                    Value_U = Mathf.Round(82.95f * (GlobalData.G_Height / 172) );
                }
                this.lowLabel.text = Value_L.ToString("f0");
                this.upLabel.text = Value_U.ToString("f0");
                break;

            case "cup":

                float cvalue = GlobalData.cup;
                // A covers 7.5 to 9 and B covers above 9 to 12.5; C, D and E each span 2.5 up to
                // 20. Example: 13 gives C. A value below 7.5 or above 20 leaves the previous
                // letter in place.
                if (cvalue <= 20 && cvalue > 17.5)
                    valueLabel.text = "E";
                if (cvalue <= 17.5 && cvalue > 15.0)
                    valueLabel.text = "D";
                if (cvalue <= 15.0 && cvalue > 12.5)
                    valueLabel.text = "C";
                if (cvalue <= 12.5 && cvalue > 9)
                    valueLabel.text = "B";
                if (cvalue <= 9 && cvalue >= 7.5)
                    valueLabel.text = "A";
                this.lowLabel.text = "A  ";
                this.upLabel.text = "E  ";
                break;

            case "arm":
                valueLabel.text = myTools.getInchFromCM(GlobalData.arm, "in", false);

                if (sexID == 0)
                {
                    Value_L = Mathf.Round(p * 18);
                    Value_U = Mathf.Round(p * 32);
                }
                else
                    if (sexID == 1)
                {
                    // Index 1 divides G_Height by 162 here, not by 172; at G_Height 172 the range
                    // is 18.5 × 1.062 ≈ 19.6 → 20 up to 35 × 1.062 ≈ 37.2 → 37.
                    Value_L = Mathf.Round((GlobalData.G_Height / 162) * 18.5f);
                    Value_U = Mathf.Round((GlobalData.G_Height / 162) * 35);
                }
                this.lowLabel.text = Value_L.ToString("f0");
                this.upLabel.text = Value_U.ToString("f0");
                break;

            case "legW":
                valueLabel.text = myTools.getInchFromCM(GlobalData.legW, "in", false);
                if (sexID == 0)
                {
                    Value_L = Mathf.Round((GlobalData.G_Height / 166) * 34);
                    Value_U = Mathf.Round((GlobalData.G_Height / 166) * 56);
                }
                else
                    if (sexID == 1)
                {
                    Value_L = Mathf.Round((GlobalData.G_Height / 172) * 34);
                    Value_U = Mathf.Round((GlobalData.G_Height / 172) * 59);
                }
                this.lowLabel.text = Value_L.ToString("f0");
                this.upLabel.text = Value_U.ToString("f0");
                break;
        }


    }
}
