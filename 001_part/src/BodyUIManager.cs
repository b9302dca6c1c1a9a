using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The body model of the current sex: its measures (kept in GlobalData), the sliders that show
/// them, the shoes and head on it, and the strings the render server and the records are sent.
/// mainMgr and main hand it their model through bone_assign when the user turns to them; a call on
/// a model it may not hold (main's try-on, a hidden model's body, a panel's turn) goes through onModel.
/// </summary>
public class BodyUIManager
{
    private static BodyUIManager instance;

    //模型中用于贴合衣服的遮罩和定位方块
    public GameObject bodymask;
    public GameObject PositionCube;
    public GameObject DownCube;
    public GameObject LeftPositionCube;
    public GameObject RightPositionCube;
    public GameObject LeftPositionCube2;
    public GameObject RightPositionCube2;
    public GameObject LeftCollider;
    public GameObject RightCollider;
    public GameObject LeftArmCollider2;
    public GameObject RightArmCollider2;

    private GameObject curModel;
    private GameObject modelGlobal;
    private GameObject legObj;
    private GameObject headObj;
    private ShoesMgr shoesMgr;
    private Dictionary<GameObject, Quaternion> fronts = new Dictionary<GameObject, Quaternion>();

    public string curHeadId = string.Empty;
    public Texture2D curHeadTex;

    /// <summary>
    /// While true, a weight change scales the girths with it.
    /// </summary>
    private bool IsWeightChange = false;

    private GameObject[][] sexSliders = new GameObject[2][];
    /// <summary>
    /// The value each slider was last given, so a value the user dragged shows as a difference.
    /// </summary>
    private float[][] pushedValues = new float[2][];

    /// <summary>
    /// Slot order of the body data string: 0 height, 1 weight, 2 shoulder, 3 arm, 4 breast, 5 cup,
    /// 6 abdomen, 7 hip, 8 legW, 9 leg, the same order BodyMgr keeps its snapshot in.
    /// </summary>
    static readonly string[] slotNames = { "height", "weight", "shoulder", "arm", "breast", "cup", "abdoment", "bottom", "legW", "leg" };

    /// <summary>
    /// The starting body of each sex in slot order: female 166 cm, male 172 cm.
    /// </summary>
    static readonly float[][] defaultBody =
    {
        new float[] { 166f, 50f, 38f, 22f, 84f, 10f, 66f, 88f, 44f, 76f },
        new float[] { 172f, 67f, 38f, 26.5f, 85f, 0f, 63f, 84f, 46f, 78f }
    };

    public static BodyUIManager getInstance()
    {
        if (instance == null)
        {
            instance = new BodyUIManager();
        }
        return instance;
    }

    #region 模型
    /// <summary>
    /// Takes the bones of a new model by name. The rotation a model arrives with the first time is
    /// its front, kept for it when it is held again; its legs stay as its clothes left them.
    /// The model held already is kept as it is.
    /// </summary>
    public void bone_assign(GameObject model)
    {
        if (model == curModel)
        {
            return;
        }
        curModel = model;
        modelGlobal = findBone("Global");
        if (!fronts.ContainsKey(model))
        {
            fronts[model] = modelGlobal.transform.localRotation;
        }
        bodymask = findBone("bodymask");
        PositionCube = findBone("PositionCube");
        DownCube = findBone("DownCube");
        LeftPositionCube = findBone("LeftPositionCube");
        RightPositionCube = findBone("RightPositionCube");
        LeftPositionCube2 = findBone("LeftPositionCube2");
        RightPositionCube2 = findBone("RightPositionCube2");
        LeftCollider = findBone("LeftCollider");
        RightCollider = findBone("RightCollider");
        LeftArmCollider2 = findBone("LeftArmCollider2");
        RightArmCollider2 = findBone("RightArmCollider2");
        legObj = findBone("leg");
        headObj = findBone("head");
        shoesMgr = findBone("shoes").GetComponent<ShoesMgr>();
        curHeadId = string.Empty;
        curHeadTex = null;
        scaleToHeight();
    }

    /// <summary>
    /// Does work on a model that may not be the one held (main's try-on under mainMgr's fitting tab):
    /// the model is held for the work, then the one held before is held again.
    /// </summary>
    public void onModel(GameObject model, System.Action work)
    {
        GameObject held = curModel;
        bone_assign(model);
        work();
        bone_assign(held);
    }

    GameObject findBone(string bonename)
    {
        Transform bone = curModel.transform.Find(bonename);
        return bone == null ? null : bone.gameObject;
    }

    public GameObject getmodelGlobal()
    {
        return modelGlobal;
    }

    public void toRoateFront()
    {
        if (modelGlobal != null)
        {
            modelGlobal.transform.localRotation = fronts[curModel];
        }
    }

    /// <summary>
    /// Hides the legs under a worn bottom; toLegShow or the next body change shows them again.
    /// </summary>
    public void toLegLess()
    {
        if (legObj != null)
        {
            legObj.SetActive(false);
        }
    }

    public void toLegShow()
    {
        if (legObj != null)
        {
            legObj.SetActive(true);
        }
    }

    /// <summary>
    /// The model follows the measures: its size follows the height, and the legs show.
    /// </summary>
    void applyBody()
    {
        if (modelGlobal == null)
        {
            return;
        }
        scaleToHeight();
        toLegShow();
    }

    /// <summary>
    /// The model's size follows the height against the sex's base height (166 or 172).
    /// </summary>
    void scaleToHeight()
    {
        float s = GlobalData.G_Height / defaultBody[GlobalData.SEX == 1 ? 1 : 0][0];
        modelGlobal.transform.localScale = new Vector3(s, s, s);
    }

    public void setShoes2021(shoesItemData _shoesItemData, bool isShowLoad)
    {
        if (shoesMgr != null)
        {
            shoesMgr.toInit(_shoesItemData, isShowLoad);
        }
    }

    /// <summary>
    /// Puts the face map on the model's head.
    /// </summary>
    public void showMainHead_2021(string head_id, Texture2D headTex)
    {
        curHeadId = head_id;
        curHeadTex = headTex;
        if (headObj != null && headObj.GetComponent<Renderer>() != null)
        {
            headObj.GetComponent<Renderer>().material.mainTexture = headTex;
        }
    }
    #endregion

    #region 身体数据
    public void setWeightchange(bool isweightchange)
    {
        IsWeightChange = isweightchange;
    }

    /// <summary>
    /// The sex's starting body; where a saved profile was chosen as its start body (bodydataToggle),
    /// that profile, set as its load button sets it.
    /// </summary>
    public void initBodyData(int sex)
    {
        setBodyBySlots(defaultBody[sex == 1 ? 1 : 0]);
        string saved = PlayerPrefs.GetString("bodyjsondata" + sex);
        if (PlayerPrefs.HasKey("InitBodyImportIndex" + sex) && saved != string.Empty)
        {
            bodysaveItem chosen = JsonUtility.FromJson<bodysaveItemAll>(saved).bodydata.Find(item => item.index == Global.InitBodyImportIndex[sex]);
            if (chosen != null)
            {
                bodydataClass b = chosen.bodydata;
                setBodyInfo_new(sex, b.H_curValue, b.W_curValue, b.shoulder, b.breast, b.cup, b.abdomen, b.hip, b.leg);
            }
        }
    }

    void setBodyBySlots(float[] v)
    {
        GlobalData.G_Height = v[0];
        GlobalData.G_Weight = v[1];
        GlobalData.shoulder = v[2];
        GlobalData.arm = v[3];
        GlobalData.breast = v[4];
        GlobalData.cup = v[5];
        GlobalData.abdomen = v[6];
        GlobalData.hip = v[7];
        GlobalData.legW = v[8];
        GlobalData.leg = v[9];
        updateLowerbreast();
        applyBody();
    }

    float[] getBodySlots()
    {
        return new float[] { GlobalData.G_Height, GlobalData.G_Weight, GlobalData.shoulder, GlobalData.arm, GlobalData.breast, GlobalData.cup, GlobalData.abdomen, GlobalData.hip, GlobalData.legW, GlobalData.leg };
    }

    /// <summary>
    /// The cup is how far the bust stands out over the chest below it; a male chest has none.
    /// </summary>
    void updateLowerbreast()
    {
        GlobalData.lowerbreast = GlobalData.SEX == 1 ? GlobalData.breast : GlobalData.breast - GlobalData.cup;
    }

    /// <summary>
    /// Arm and legW keep their values.
    /// </summary>
    public void setBodyInfo_new(int sex, float height, float weight, float shoulder, float breast, float cup, float abdomen, float hip, float leg)
    {
        GlobalData.G_Height = height;
        GlobalData.G_Weight = weight;
        GlobalData.shoulder = shoulder;
        GlobalData.breast = breast;
        GlobalData.cup = cup;
        GlobalData.abdomen = abdomen;
        GlobalData.hip = hip;
        GlobalData.leg = leg;
        updateLowerbreast();
        applyBody();
    }

    /// <summary>
    /// The photo-measured body (the older detect screen's order); the cup keeps its value.
    /// </summary>
    public void setBodyInfo(int sex, float height, float weight, float shoulder, float chest, float hip, float arm, float leg, float waist)
    {
        GlobalData.G_Height = height;
        GlobalData.G_Weight = weight;
        GlobalData.shoulder = shoulder;
        GlobalData.breast = chest;
        GlobalData.hip = hip;
        GlobalData.arm = arm;
        GlobalData.leg = leg;
        GlobalData.abdomen = waist;
        updateLowerbreast();
        applyBody();
    }

    public void updateHeight(int sex, float value)
    {
        GlobalData.G_Height = value;
        applyBody();
    }

    /// <summary>
    /// With the weight change on, the girths grow and shrink in proportion: 50 kg to 55 kg makes
    /// every girth 10% larger.
    /// </summary>
    public void updateWeight(int sex, float value)
    {
        if (IsWeightChange && GlobalData.G_Weight > 0)
        {
            float k = value / GlobalData.G_Weight;
            GlobalData.arm *= k;
            GlobalData.breast *= k;
            GlobalData.abdomen *= k;
            GlobalData.hip *= k;
            GlobalData.legW *= k;
            updateLowerbreast();
        }
        GlobalData.G_Weight = value;
        applyBody();
    }

    public void updateShoulder(int sex, float value)
    {
        // The panels show the male shoulder 6 cm wider than it is kept.
        GlobalData.shoulder = sex == 1 ? value - 6 : value;
        applyBody();
    }

    public void updateBreast(int sex, float value)
    {
        GlobalData.breast = value;
        updateLowerbreast();
        applyBody();
    }

    public void updatecup(int sex, float value)
    {
        GlobalData.cup = value;
        updateLowerbreast();
        applyBody();
    }

    public void updateabdoment(int sex, float value)
    {
        GlobalData.abdomen = value;
        applyBody();
    }

    public void updatehip(int sex, float value)
    {
        GlobalData.hip = value;
        applyBody();
    }

    public void updateleg(int sex, float value)
    {
        GlobalData.leg = value;
        applyBody();
    }

    void setBySlot(int slot, float value)
    {
        float[] v = getBodySlots();
        v[slot] = value;
        setBodyBySlots(v);
    }
    #endregion

    #region 滑动条
    public void setALlslider(int sex, GameObject[] sliders)
    {
        sexSliders[sex] = sliders;
        pushedValues[sex] = new float[sliders.Length];
        for (int i = 0; i < sliders.Length; i++)
        {
            pushedValues[sex][i] = -1;
        }
        set_slidersValue(sex);
    }

    /// <summary>
    /// Called every frame while a body panel is open. A slider the user has dragged sets its
    /// measure first; then every slider shows its measure.
    /// </summary>
    public void UpdateSliderData(int sex)
    {
        GameObject[] sliders = sexSliders[sex];
        if (sliders == null)
        {
            return;
        }
        for (int i = 0; i < sliders.Length; i++)
        {
            if (sliders[i] == null || pushedValues[sex][i] < 0)
            {
                continue;
            }
            float value = sliders[i].GetComponent<UISlider>().value;
            int slot = System.Array.IndexOf(slotNames, sliders[i].name);
            if (slot >= 0 && value != pushedValues[sex][i])
            {
                Vector2 limit = getLimit(slotNames[slot], sex, GlobalData.G_Height);
                setBySlot(slot, Mathf.Lerp(limit.x, limit.y, value));
            }
        }
        set_slidersValue(sex);
    }

    public void set_slidersValue(int sex)
    {
        GameObject[] sliders = sexSliders[sex];
        if (sliders == null)
        {
            return;
        }
        float[] body = getBodySlots();
        for (int i = 0; i < sliders.Length; i++)
        {
            int slot = sliders[i] == null ? -1 : System.Array.IndexOf(slotNames, sliders[i].name);
            if (slot < 0)
            {
                continue;
            }
            Vector2 limit = getLimit(slotNames[slot], sex, GlobalData.G_Height);
            UISlider uislider = sliders[i].GetComponent<UISlider>();
            uislider.value = Mathf.InverseLerp(limit.x, limit.y, body[slot]);
            pushedValues[sex][i] = uislider.value;
        }
    }

    /// <summary>
    /// The low and high end of a measure's slider, the bounds Slider.updateLabelText shows: fixed
    /// for height and cup, the rest scaled by height over the sex's base height (166 or 172).
    /// </summary>
    Vector2 getLimit(string name, int sex, float height)
    {
        float p = sex == 1 ? height / 172f : height / 166f;
        switch (name)
        {
            case "height":
                return sex == 1 ? new Vector2(155, 192) : new Vector2(150, 180);
            case "weight":
                return sex == 1 ? new Vector2(45 * p, 110 * p) : new Vector2(40 * p, 80 * p);
            case "shoulder":
                return sex == 1 ? new Vector2(Mathf.Round(p * 38 - 4), Mathf.Round(p * 38 + 5)) : new Vector2(Mathf.Round(p * 37 - 4), Mathf.Round(p * 37 + 5));
            case "arm":
                return sex == 1 ? new Vector2(height / 162f * 18.5f, height / 162f * 35) : new Vector2(p * 18, p * 32);
            case "breast":
                return sex == 1 ? new Vector2(p * 76, p * 103) : new Vector2(p * 73, p * 90);
            case "cup":
                return new Vector2(7.5f, 20f);
            case "abdoment":
                return sex == 1 ? new Vector2(p * 55, p * 99) : new Vector2(61 * p * 0.94f, 61 * p * 1.27f);
            case "bottom":
                return sex == 1 ? new Vector2(p * 82, p * 99) : new Vector2(p * 80, p * 94);
            case "legW":
                return sex == 1 ? new Vector2(p * 34, p * 59) : new Vector2(p * 34, p * 56);
            default:
                return sex == 1 ? new Vector2(70.31f * p, 82.95f * p) : new Vector2(72.98f * p, 86.92f * p);
        }
    }
    #endregion

    #region 数据字符串
    /// <summary>
    /// The body as ten "_"-joined slot values, each placed between its slider ends at the sex's
    /// base height (0 the low end, 1 the high end); the male cup slot carries its plain value.
    /// </summary>
    public string getBodydata_sql()
    {
        int sex = GlobalData.SEX == 1 ? 1 : 0;
        float[] body = getBodySlots();
        string[] parts = new string[body.Length];
        for (int i = 0; i < body.Length; i++)
        {
            float value = body[i];
            if (!(sex == 1 && i == 5))
            {
                Vector2 limit = getLimit(slotNames[i], sex, defaultBody[sex][0]);
                value = (body[i] - limit.x) / (limit.y - limit.x);
            }
            parts[i] = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        return string.Join("_", parts);
    }

    /// <summary>
    /// Sets the body from a getBodydata_sql string. A string of other than ten numbers changes
    /// nothing.
    /// </summary>
    public void setcurBodydta(string bodydata)
    {
        int sex = GlobalData.SEX == 1 ? 1 : 0;
        string[] parts = bodydata.Split('_');
        if (parts.Length != slotNames.Length)
        {
            Debug.LogError("setcurBodydta>>>bodydata:" + bodydata);
            return;
        }
        float[] body = new float[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            if (!float.TryParse(parts[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out body[i]))
            {
                Debug.LogError("setcurBodydta>>>bodydata:" + bodydata);
                return;
            }
            if (!(sex == 1 && i == 5))
            {
                Vector2 limit = getLimit(slotNames[i], sex, defaultBody[sex][0]);
                body[i] = limit.x + body[i] * (limit.y - limit.x);
            }
        }
        setBodyBySlots(body);
    }

    /// <summary>
    /// What the render server is asked to render: the result's file name first, then the garment
    /// (name, size, server id, sex "0" female / "1" male, kind 0 top / 1 bottom), the pose and the
    /// body, "|"-joined.
    /// </summary>
    public string getRenderInfoForServer(string clothName, int sizeIndex, int serverSizeID, string sex, int kind)
    {
        string renderName = clothName + "_" + serverSizeID + "_" + sex;
        return getRenderInfo(renderName, clothName, sizeIndex, serverSizeID, sex, kind);
    }

    /// <summary>
    /// The render of the garment being fitted (GlobalData.clothName with its coat flag, sizeID,
    /// serverID, G_curClothKind) on this user's body.
    /// </summary>
    public string getRenderInfo()
    {
        string clothName = GlobalData.clothName + GlobalData.G_curCoat;
        return getRenderInfo(getRenderName(), clothName, GlobalData.sizeID, GlobalData.serverID, GlobalData.SEX == 0 ? "0" : "1", GlobalData.G_curClothKind);
    }

    string getRenderInfo(string renderName, string clothName, int sizeIndex, int serverSizeID, string sex, int kind)
    {
        return renderName + "|" + clothName + "|" + sizeIndex + "|" + serverSizeID + "|" + sex + "|" + kind + "|" + GlobalData.G_curPoseID + "|" + getBodydata_sql();
    }

    /// <summary>
    /// Each device's render of a garment in a size has its own file name.
    /// </summary>
    string getRenderName()
    {
        return U3DClient.myID + "_" + GlobalData.clothName + GlobalData.G_curCoat + "_" + GlobalData.sizeID;
    }

    /// <summary>
    /// Where the render server puts the mesh of getRenderInfo's render.
    /// </summary>
    public string getObjURL()
    {
        return ConstantMgr.url_objdown + getRenderName() + ".obj";
    }

    /// <summary>
    /// The record of a try-on: garment, size and body.
    /// </summary>
    public string getSqlInfo()
    {
        return GlobalData.clothName + GlobalData.G_curCoat + "_" + GlobalData.sizeID + "_" + getBodydata_sql();
    }
    #endregion
}
