/*
 * Describes one outfit match and loads its 3D content. UsedItemClss pairs a garment object with a
 * colour id; match_attribute holds the match name, pose, garment list and version tags; and
 * BuyDataClass requests and stores purchase details for one garment. ShowOnClick calls
 * MatchManager's startLoad and toMatchShow. LoadUpModel and downloadMatchModel are coroutines that
 * fetch asset bundles from the network or a local cache, build the garment and posed body, set
 * their shaders and leave them hidden; whichever finishes second parents UpObj under
 * curMatchModel. DestroyAllCloth and DestroyMatchModel release them, and the IsNeedDestroy flags
 * make a running coroutine discard its result.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class UsedItemClss
{
    public GameObject usedItem;
    public int colorId;
    public string colorValue = string.Empty;

    /// <summary>
    /// usedItem is set before parsing. A colour string that int.Parse rejects, such as null, empty
    /// or non-numeric text, therefore leaves colorId at 0 and colorValue at its empty default.
    /// </summary>
    public UsedItemClss(GameObject tempusedItem,string tempcolorId)
    {
        try
        {
            usedItem = tempusedItem;
            colorId = int.Parse(tempcolorId);
            colorValue = tempcolorId;
        }
        catch(System.Exception)
        {
            colorId = 0;
        }
    }
}
public class match_attribute : MonoBehaviour {

    /// <summary>
    /// matchname also serves as the asset name inside the garment bundle, the cache file name and
    /// the key in the scan report.
    /// </summary>
    [HideInInspector]
    public string matchname = "151391_167009";
    [HideInInspector]
    public string modelname = "151391_167009";
    [HideInInspector]
    public List<UsedItemClss> UsedItemClssList = new List<UsedItemClss>();
    [HideInInspector]
    public string[] buycolor = { "0", "0", "0" };
    /// <summary>
    /// getFitFlag needs every name here to resolve through Global.getClothfromClothItemArr.
    /// </summary>
    public string[] renderClothnameArr;
    public string[] pointsArr;
    [HideInInspector]
    public string sex = string.Empty;
    public string poseid = string.Empty;

    public string[] logicidArr = new string[] {
        "fitflage:null",
        "assetversion:"
    };
    public bool IsFitFlag = true;

    /// <summary>
    /// getAssetVersion reads this as a flattened key, value sequence like the one getlogicArr
    /// returns. With the default single element "assetversion:", no element equals "assetversion",
    /// so the version falls back to "A0".
    /// </summary>
    public string[] updateArr = new string[] {
            "assetversion:",
       };
    public string AssetVersion = string.Empty;//资源版本

    public GameObject UpObj;
    public BuyDataClass[] allBuyDataClass;
    // Use this for initialization
    void Start () {

	}

    /// <summary>
    /// Linear search of column 0 of the clothing arrays for the current sex; it returns null when
    /// no garment has that clothName.
    /// </summary>
    public GameObject getClothfromClothItemArr(string clothname)
    {

        for (int i = 0; i < Global.G_ClothItemArr[GlobalData.SEX][0].Count; i++)
        {
            if (Global.G_ClothItemArr[GlobalData.SEX][0][i].GetComponent<cloth_attribute>().clothName == clothname)
            {
                return Global.G_ClothItemArr[GlobalData.SEX][0][i];
            }
        }
        return null;

    }

    public AssetBundle Upbundle;
    public int upindex;
    public int downindex;
    public MonoBehaviour curMatchManager;
    public bool IsScrolControllable = false;
    public bool IsUpModelLoading = false;
    public bool IsNeedDestroyUpModel = false;
    public WWW www;

    /// <summary>
    /// If LoadUpModel is still waiting, the flag makes it drop the bundle instead of instantiating.
    /// Unload(true) also frees objects loaded from the bundle, and unused assets are released
    /// afterwards.
    /// </summary>
    public void DestroyAllCloth()
    {
        if (IsUpModelLoading)
        {
            IsNeedDestroyUpModel = true;
        }
        if (UpObj != null)
        {
            DestroyImmediate(UpObj);
            UpObj = null;
        }
        if (Upbundle != null)
        {
            Upbundle.Unload(true);
            Upbundle = null;
        }
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Returns true for an empty renderClothnameArr and false as soon as one name has no garment in
    /// Global's arrays.
    /// </summary>
    public bool getFitFlag()
    {
        for (int i = 0; i < renderClothnameArr.Length; i++)
        {
            GameObject templlsobj = Global.getClothfromClothItemArr(renderClothnameArr[i]);
            if (templlsobj == null)
            {
                return false;
            }
        }
        return true;
    }

    
    /// <summary>
    /// Loading starts and the show is requested only when MatchItemManager already holds this
    /// match's bundle; otherwise a waiting toast appears. The scan report is sent in both cases.
    /// </summary>
    public void ShowOnClick()
    {
        if (this.GetComponent<MatchItemManager>().bundle != null)
        {
            OnClick_old();
            FindObjMgr.getConstant().MatchManager.GetComponent<MatchManager>().toMatchShow(this.GetComponent<MatchItemManager>().bundle, this.gameObject);//show
        }
        else
        {
            FindObjMgr.getConstant().ShowToastPanel("资源加载中，请稍等！", new Vector3(-0f, -300f, 0f));
        }
        string json_php = PhpElravexApi.getInstance().getJson_MatchScan(matchname);
        PhpElravexApi.getInstance().MatchScan(json_php);
    }

    /// <summary>
    /// Before showing, it pushes a matchlinkGS entry onto MatchManager.matchshowbackList. The entry
    /// holds the current pre-link flag, plus the linked garment only when the flag is MatchLinkFlg.
    /// </summary>
    public void OnClick()
    {
        GameObject templink_cloth = null;
        if (MatchManager.G_curPreLinkFlag == Global.preLinkStateFlags.MatchLinkFlg)
        {
            templink_cloth = FindObjMgr.getConstant().MatchManager.GetComponent<MatchManager>().MatchLinkPanel.GetComponent<MatchLinkManager>().ClothItem;
        }
        matchlinkGS tempdata = new matchlinkGS(templink_cloth, this.gameObject);
        tempdata.curMatchShowPreFlag = MatchManager.G_curPreLinkFlag;
        MatchManager.matchshowbackList.Add(tempdata);
        ShowOnClick();
    }

    /// <summary>
    /// For each used garment found in Global's arrays, its atlas is downloaded again through the
    /// Global component on the object named Main Camera and its goods info is refreshed.
    /// MatchManager.startLoad then runs for this match.
    /// </summary>
    public void OnClick_old()
    {
        for (int i = 0; i < UsedItemClssList.Count; i++)
        {
            if (Global.getClothfromClothItemArr(UsedItemClssList[i].usedItem.GetComponent<cloth_attribute>().clothName))
            {
                GameObject.Find("Main Camera").GetComponent<Global>().reDownloadClothAltas(UsedItemClssList[i].usedItem.GetComponent<cloth_attribute>().AtlasIndex);
                UsedItemClssList[i].usedItem.GetComponent<cloth_attribute>().UpdateGoodsInfo(true);
            }
        }
        FindObjMgr.getConstant().MatchManager.GetComponent<MatchManager>().startLoad(this.gameObject);
    }

    /// <summary>
    /// Unloads any earlier garment bundle first so repeated loads don't keep several alive.
    /// </summary>
    public IEnumerator LoadUpModel()
    {
        if (Upbundle != null)
        {
            Upbundle.Unload(true);
            Upbundle = null;
        }
        IsUpModelLoading = true;
        string clothname = this.matchname;

        // The cache path puts the asset version directly before the name; version A0 with the
        // default match name gives match_cloth/A0151391_167009.unity3d, so a new version never
        // reads an old file.
        string filepath = Constant.MatchModelURL + "match_cloth/" + clothname + ".unity3d";

        // GetDirectoryName drops the file name, so the match_cloth cache folder exists before a
        // download is written into it.
        string templocalpath = Constant.getLocalTempFoldPath() + "match_cloth/" + getAssetVersion() + clothname + ".unity3d";
        string folddir = Path.GetDirectoryName(templocalpath);
        if (!FilesHelper.DirectoryIsExists(folddir))
        {
            FilesHelper.CreateDirectory(folddir);
        }


        string curPath = filepath;
        bool IsNetLoad = false;
        FileInfo t = new FileInfo(templocalpath);
        if (!t.Exists)
        {
            curPath = filepath;
            IsNetLoad = true;
        }
        else if (t.Exists)
        {
            curPath = "file:///" + templocalpath;
        }

        // Unless ConstantMgr.IsZS is set, the cached file is ignored and the network URL is used.
        if (!ConstantMgr.IsZS)
        {
            curPath = filepath;
            IsNetLoad = true;
        }
        www = new WWW(curPath);
        yield return www;

        if (www.error == null)
        {
            try
            {
                Upbundle = www.assetBundle;

                // A DestroyAllCloth call during the download sets this flag; nothing is
                // instantiated then, and the bundle is unloaded without touching loaded assets.
                if (IsNeedDestroyUpModel == false)
                {
                    GameObject tempupobj = (GameObject)Upbundle.LoadAsset(clothname);
                    UpObj = (GameObject)GameObject.Instantiate(tempupobj);
                    UpObj.name = clothname;
                    if (curMatchModel != null)
                    {
                        UpObj.transform.parent = curMatchModel.transform;
                    }
                    UpObj.transform.localScale = new Vector3(1f, 1f, 1f);
                    UpObj.transform.localPosition = new Vector3(0, 0, 0);
                    // The garment root and its direct children go to the cloth layer; deeper
                    // descendants keep their own layer.
                    UpObj.layer = LayerMask.NameToLayer("cloth");
                    for (int i = 0; i < UpObj.transform.childCount; i++)
                    {
                        GameObject childobj = UpObj.transform.GetChild(i).gameObject;
                        childobj.layer = LayerMask.NameToLayer("cloth");
                        if (childobj.GetComponent<Renderer>())
                        {
                            // On mobile, each child's shader is looked up again by its own name;
                            // on other platforms, one fixed transparent bumped specular shader is
                            // assigned.
                            if (Application.isMobilePlatform)
                            {
                                childobj.GetComponent<Renderer>().material.shader = Shader.Find(childobj.GetComponent<Renderer>().material.shader.name);
                            }
                            else
                            {
                                childobj.GetComponent<Renderer>().material.shader = Shader.Find("Marmoset/Transparent/Bumped Specular IBL");
                            }

                        }
                    }
                    // Only the root's own renderer goes through the '$' shader mapping; the
                    // children were handled in the loop above.
                    if (UpObj.GetComponent<Renderer>())
                    {
                        Material[] mats = UpObj.GetComponent<Renderer>().materials;
                        for (int i = 0; i < mats.Length; i++)
                        {
                            string texnamestring = mats[i].name;
                            // A material name holding '$' encodes a shader: the first two
                            // characters after the last '$' go to GlobalData.getShaderNameByIndex,
                            // so "coat$03x" gives "03". Fewer than two characters there make
                            // Substring throw, which the catch turns into MatchManager state 3.
                            if (texnamestring.Contains("$"))
                            {
                                string[] texnameArr = texnamestring.Split('$');

                                string shaderindexstring = texnameArr[texnameArr.Length - 1];
                                shaderindexstring = shaderindexstring.Substring(0, 2);
                                string shadername = GlobalData.getShaderNameByIndex(shaderindexstring);
                                mats[i].shader = Shader.Find(shadername);
                            }
                            else if (mats[i].shader.name == string.Empty)
                            {
                                mats[i].shader = Shader.Find("Unlit/DoubleTexture");
                            }
                            else
                            {

                                mats[i].shader = Shader.Find(mats[i].shader.name);
                            }
                        }
                    }

                    // The garment is left inactive here after it has been built.
                    UpObj.SetActive(false);

                    // Only network downloads are written to the cache path, and a later load reads
                    // that file only when IsZS is set and the version matches.
                    if (www.isDone && IsNetLoad)
                    {
                        byte[] mybyte = www.bytes;

                        myTools.CreateModelFile(templocalpath, mybyte,true);

                    }
                }
                else
                {
                    IsNeedDestroyUpModel = false;
                    if (Upbundle != null)
                    {
                        Upbundle.Unload(false);
                        Upbundle = null;
                    }
                }
            }
            catch (System.Exception)
            {
                // A failure while building the object, like a download error below, sets
                // MatchManager.curState to 3. Both loading flags are cleared afterwards on every
                // path.
                FindObjMgr.getConstant().MatchManager.GetComponent<MatchManager>().curState = 3;
            }
        }
        else
        {
            FindObjMgr.getConstant().MatchManager.GetComponent<MatchManager>().curState = 3;
        }
        IsNeedDestroyUpModel = false;
        IsUpModelLoading = false;
    }
    /// <summary>
    /// Treats logicarr as flattened key, value pairs and returns the element after the first exact
    /// key match, or the string "null" when none matches.
    /// </summary>
    private string getLodicArrValue(string[] logicarr, string tagstring)
    {
        for (int i = 0; i < logicarr.Length; i++)
        {
            if (tagstring == logicarr[i])
            {
                return logicarr[i + 1];
            }
        }
        return "null";
    }

    public string getAssetVersion()
    {
        string resoult = this.getLodicArrValue(this.updateArr, "assetversion");
        if (resoult != "null")
        {
            return resoult;
        }

        return "A0";
    }
    public GameObject MatchRoot;
    public GameObject curMatchModel;
    public bool IsMatchModelLoading = false;
    public bool IsNeedDestroyMatchModel = false;
    /// <summary>
    /// Works like LoadUpModel but for the posed body. It uses its own matchmodelbundle, the
    /// IsMatchModelLoading and IsNeedDestroyMatchModel flags, and a version from
    /// Global.getMatchHumanUpdate.
    /// </summary>
    public IEnumerator downloadMatchModel()
    {
        if (matchmodelbundle != null)
        {
            matchmodelbundle.Unload(true);
            matchmodelbundle = null;
        }
        IsMatchModelLoading = true;
        string PoseId = poseid;
        // The body name joins sex and pose; sex 0 with poseid "B" gives match_0_B, and the cache
        // file is then match_cloth/<version>match_0_B.unity3d.
        string modelname = "match_" + GlobalData.SEX + "_" + PoseId;
        string filepath = Constant.MatchModelURL + "match_cloth/" + modelname + ".unity3d";
        string updateversion = Global.getMatchHumanUpdate(PoseId, GlobalData.SEX);
        string localpath = Constant.getLocalTempFoldPath() + "match_cloth/" + updateversion + modelname + ".unity3d";
        string curPath = filepath;
        bool IsNetload = true;
        FileInfo t = new FileInfo(localpath);
        if (!t.Exists | true)
        {
            IsNetload = true;
            curPath = filepath;
            // AssetVersion is stored in PlayerPrefs under the model name, which the comparison
            // below reads.
            PlayerPrefs.SetString(modelname, AssetVersion);
        }
        else if (PlayerPrefs.HasKey(modelname))
        {
            // The cached file is read only when the stored version equals AssetVersion; a mismatch
            // downloads again and stores the new version.
            string tempstring = PlayerPrefs.GetString(modelname);
            if (AssetVersion != tempstring)
            {
                curPath = filepath;
                IsNetload = true;
                PlayerPrefs.SetString(modelname, AssetVersion);
            }
            else
            {
                curPath = "file:///" + localpath;
            }
        }
        else
        {
            curPath = filepath;
            IsNetload = true;
            PlayerPrefs.SetString(modelname, AssetVersion);
        }
        WWW www = new WWW(curPath);
        yield return www;
        if (www.error == null)
        {
            try
            {
                matchmodelbundle = www.assetBundle;
                if (!IsNeedDestroyMatchModel)
                {
                    curMatchModel = (GameObject)GameObject.Instantiate(matchmodelbundle.LoadAsset(modelname));
                    curMatchModel.transform.parent = MatchRoot.transform;
                    // The body sits under MatchRoot at scale 80. UpObj is parented to it with
                    // local scale 1, so the garment takes on the same 80 times size.
                    curMatchModel.transform.localScale = new Vector3(80, 80, 80);
                    curMatchModel.layer = LayerMask.NameToLayer("cloth");
                    for (int i = 0; i < curMatchModel.transform.childCount; i++)
                    {
                        GameObject childobj = curMatchModel.transform.GetChild(i).gameObject;
                        childobj.layer = LayerMask.NameToLayer("cloth");
                    }

                    MeshRenderer[] AllMeshRenderer = curMatchModel.transform.GetComponentsInChildren<MeshRenderer>();
                    foreach (MeshRenderer mymr in AllMeshRenderer)
                    {
                        Material[] mats = mymr.materials;
                        for (int i = 0; i < mats.Length; i++)
                        {
                            string texnamestring = mats[i].name;
                            if (texnamestring.Contains("$"))
                            {
                                string[] texnameArr = texnamestring.Split('$');

                                string shaderindexstring = texnameArr[texnameArr.Length - 1];
                                shaderindexstring = shaderindexstring.Substring(0, 2);
                                string shadername = GlobalData.getShaderNameByIndex(shaderindexstring);
                                mats[i].shader = Shader.Find(shadername);
                            }
                            else if (mats[i].shader.name == string.Empty)
                            {
                                mats[i].shader = Shader.Find("Unlit/DoubleTexture");
                            }
                            else
                            {
                                // Shader.ToString gives the name followed by a space and the type
                                // in parentheses, so cutting at the last space recovers the name
                                // for Shader.Find.
                                mats[i].shader = Shader.Find(mats[i].shader.ToString().Substring(0, mats[i].shader.ToString().LastIndexOf(' ')));
                            }
                        }
                    }
                    // If the garment finished loading first, it is attached to the new body here;
                    // otherwise LoadUpModel attaches it to curMatchModel when it completes.
                    if (UpObj != null)
                    {
                        UpObj.transform.parent = curMatchModel.transform;
                        UpObj.transform.localScale = new Vector3(1f, 1f, 1f);
                        UpObj.transform.localPosition = new Vector3(0, 0, 0);
                    }
                    curMatchModel.SetActive(false);
                    if (www.isDone && IsNetload)
                    {
                        byte[] mybyte = www.bytes;
                        myTools.CreateModelFile(localpath, mybyte, IsNetload);
                    }
                }
                else
                {
                    // A DestroyMatchModel call during the download lands here; unlike the garment
                    // path, the bundle is unloaded with true.
                    IsNeedDestroyMatchModel = false;
                    if (matchmodelbundle != null)
                    {
                        matchmodelbundle.Unload(true);
                        matchmodelbundle = null;
                    }
                }
            }
            catch (System.Exception)
            {
                FindObjMgr.getConstant().MatchManager.GetComponent<MatchManager>().curState = 3;
            }
        }
        else
        {
            FindObjMgr.getConstant().MatchManager.GetComponent<MatchManager>().curState = 3;
        }
        IsNeedDestroyMatchModel = false;
        IsMatchModelLoading = false;
    }
    private AssetBundle matchmodelbundle;
    public void DestroyMatchModel()
    {
        StopCoroutine(downloadMatchModel());
        // A download still running sees IsNeedDestroyMatchModel and discards its bundle instead of
        // building the body.
        if (IsMatchModelLoading)
        {
            IsNeedDestroyMatchModel = true;
        }
        if (curMatchModel != null)
        {
            // Unused assets are released only when a body object was actually destroyed.
            DestroyImmediate(curMatchModel);
            curMatchModel = null;
            Resources.UnloadUnusedAssets();
        }
        if (matchmodelbundle != null)
        {
            matchmodelbundle.Unload(true);
            matchmodelbundle = null;
        }
    }
    bool IsHaveUpdateGoodsInfo = false;

    /// <summary>
    /// Maps poseid "A" to "D" onto 0 to 3; any other value, including an empty one, gives 0 like
    /// "A".
    /// </summary>
    public int getcurModelIndex()
    {
        int ret = 0;
        switch (poseid)
        {
            case "A":
                ret = 0;
                break;
            case "B":
                ret = 1;
                break;
            case "C":
                ret = 2;
                break;
            case "D":
                ret = 3;
                break;
        }
        return ret;
    }
    /// <summary>
    /// Splits on '|' into entries and each entry on ':' into a key and a value, returning them
    /// flattened. "fitflage:null|assetversion:A1" gives {fitflage, null, assetversion, A1}, and
    /// null or empty input returns null.
    /// </summary>
    public  string[] getlogicArr(string logicstring)//"XL2000|001791043|1 faview:XL2000_red"
    {
        if (logicstring == string.Empty | logicstring==null)
        {
            return null;
        }
        string[] logicArr1 = logicstring.Split('|');
        string[] logicArr = new string[(logicArr1.Length) * 2];
        for (int i = 0; i < (logicArr1.Length); i++)
        {
            string[] templogicArr = logicArr1[i].Split(':');
            logicArr[i * 2] = templogicArr[0];
            logicArr[i * 2 + 1] = templogicArr[1];
        }
        return logicArr;
    }
}	
[System.Serializable]
public class BuyDataClass
{
    #region 状态
    bool IsHaveUpdateGoodsInfo = false;

    public bool IsLoadOk=false;
    public bool IsHaveError=false;
    #endregion
    public MonoBehaviour curMatchManager;
    public string clothName = string.Empty;
    public bool isonsale = true;//是否有货
    public string clothLbael = "加载中";//衣服的名字
    public string priceLabel = "99";//价格
    public string buyURL = "https://shop.example/view_shop.htm?shop_id=YOUR_SHOP_ID";//详情的跳转
    string ErrorMsg = string.Empty;
    public static int mcount = 0;
    /// <summary>
    /// thread is only checked for null in UpdateGoodsInfo, where a null value stops the request.
    /// </summary>
    public BuyDataClass(MonoBehaviour thread, string clothidname)
    {
        this.curMatchManager = thread;
        this.clothName = clothidname;
    }
    /// <summary>
    /// Handles the goods request result. "ERROR" clears IsHaveUpdateGoodsInfo so UpdateGoodsInfo
    /// can ask again. Code "1" fills label, price and URL and sets IsLoadOk, which MatchBuyOnClick
    /// polls. Code "0" falls back to local ClothData when found and sets IsHaveError, leaving
    /// IsLoadOk false.
    /// </summary>
    void GetGoodsInfoResult(string result)
    {
        try
        {
           
            if (result == "ERROR")
            {
                IsHaveUpdateGoodsInfo = false;
                return;
            }
           
          
            string code;
            string msg;
            DeGoodsInfo tempdata = JsonUtility.FromJson<DeGoodsInfo>(result);
            code = tempdata.code;
            msg = tempdata.msg;
            if (code == "1")
            {
                string approve_status = tempdata.approve_status;
                string title = tempdata.title;
                string price = tempdata.price;
                string url = tempdata.url;
                // The pid text in the URL is swapped, a fixed suffix is removed from the title,
                // and backslashes are stripped from the URL below.
                url = url.Replace("YOUR_SOURCE_PID", "YOUR_TARGET_PID");
                clothLbael = title.Replace(" 优衣库UNIQLO",string.Empty);
                // float.Parse drops trailing zeros, so "99.00" shows as "￥ 99" and "79.90" as "￥
                // 79.9". A non-numeric price throws into the catch before IsLoadOk is set.
                priceLabel = "￥ " + float.Parse(price);

                buyURL = url.Replace("\\",string.Empty);
                if (approve_status != "onsale")
                {
                    isonsale = false;
                }
                IsLoadOk = true;
            }
            else if (code == "0")
            {
                ClothData clothtempdata = Global.getClothDataFromClothDataSource(clothName);
                if (clothtempdata!=null)
                {
                    clothLbael = clothtempdata.clothlabel;
                    priceLabel = clothtempdata.pricelabel;
                    buyURL = clothtempdata.clothhttp;
                }
                IsHaveError = true;
                ErrorMsg = msg;
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
        }
    }
    /// <summary>
    /// True when the first character is "0" or a capital letter from A to I.
    /// </summary>
    bool IsBigSize(string firchar)
    {
        if (firchar == "0" | firchar == "A" | firchar == "B" | firchar == "C" | firchar == "D" | firchar == "E" | firchar == "F" | firchar == "G" | firchar == "H" | firchar == "I")
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sends at most one request per instance, unless an "ERROR" result has reset the flag.
    /// </summary>
    public void UpdateGoodsInfo()
    {
        if (IsHaveUpdateGoodsInfo)
        {
            return;
        }

        if (curMatchManager == null)
        {
            
            return;
        }
        IsHaveUpdateGoodsInfo = true;
        // clothName must not be empty, since Substring(0, 1) needs one character. Without a size
        // prefix, the request uses the name with every 'w' and 'm' removed.
        string firstchar = clothName.Substring(0, 1);
        string tempname = clothName;
        tempname = tempname.Replace("w", string.Empty);
        tempname = tempname.Replace("m", string.Empty);
        // With a size prefix, the first character is dropped and "_B" appended, discarding the
        // 'w'/'m' removal. Names longer than 6, such as "A001791043", give "001791043_B"; shorter
        // names put myTools.getRealfirstchar's result for the prefix in front instead.
        if (IsBigSize(firstchar))
        {
            string realclothname = clothName.Substring(1, clothName.Length - 1);
            if (clothName.Length > 6)//001791043-661
            {
                tempname = realclothname + "_B";
                
            }
            else
            {
                tempname = myTools.getRealfirstchar(firstchar) + realclothname + "_B";
                
            }

        }
        string json_str = UserInfo.getJson_GoodsInfo(tempname);
        PhpElravexApi.getInstance().GoodsInfo(json_str, GetGoodsInfoResult);

    }
   
}
