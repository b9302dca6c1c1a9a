using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Sits on "Main Camera" and holds the older screens' shared state: the clothes catalogue by sex
/// (index 0 female, 1 male) and menu type, the cloth and detail atlases, the basket, the
/// bookmarks, the search history, the help flags and the try-on strings. Start loads the
/// catalogue and then the outfits from the config folder of Constant.
/// </summary>
public class Global : MonoBehaviour
{
    public enum TypeFlags
    {
        KS,
        NY,
        Solider,
        KSNY,
        LTY,
        TZ,
        YZ,
        None
    }

    public enum preLinkStateFlags
    {
        MatchStateFlg,
        MatchLinkFlg,
        MatchCollectFlg,
        MatchSearchFlg,
        ClothSKUFlg,
        MatchSKUFlg
    }

    #region 服装数据
    public static bool IsLoadXMLDataOK = false;
    public static bool IsLoadMatchDataOK = false;

    /// <summary>
    /// [sex][menu index]: list 0 is every cloth, the others the clothes tagged with that menu id.
    /// List 0 stays null until the catalogue has loaded.
    /// </summary>
    public static List<ClothData>[][] G_ClothArr = new List<ClothData>[2][] { new List<ClothData>[1], new List<ClothData>[1] };
    /// <summary>
    /// The grid tiles, laid out like G_ClothArr. The last menu index holds the bookmarked tiles.
    /// </summary>
    public static List<GameObject>[][] G_ClothItemArr = new List<GameObject>[2][] { new List<GameObject>[1] { new List<GameObject>() }, new List<GameObject>[1] { new List<GameObject>() } };
    /// <summary>
    /// Menu 0 is all (id 0) and the last menu the bookmarks (id -1); the catalogue's types lie between.
    /// </summary>
    public static List<int>[] G_menu_id = new List<int>[2] { new List<int>(), new List<int>() };
    public static List<string>[] G_menu_name = new List<string>[2] { new List<string>(), new List<string>() };
    /// <summary>
    /// One entry per cloth of both sexes, indexed by ClothData.index (cloth_attribute.AtlasIndex).
    /// </summary>
    public static List<ClothAtlasData> ClothAltasAll = new List<ClothAtlasData>();
    public static List<DTAtlasData> DTAltasAll = new List<DTAtlasData>();
    public static List<GameObject>[] G_NoSale = new List<GameObject>[2] { new List<GameObject>(), new List<GameObject>() };
    public static List<int> LineShowNum = new List<int> { 42, 42 };
    public static List<int> matchLineShowNum = new List<int> { 21, 21 };
    /// <summary>
    /// Tiles on screen this frame; UpdateActiveClothItemAltas loads and applies their atlases.
    /// </summary>
    public static List<GameObject> curActiveClothItem = new List<GameObject>();
    public static int G_TypeIndex = 0;
    public static int curClothIndex = 0;
    public static bool G_curHaveDT = false;

    /// <summary>
    /// One '|'-separated outfit line per entry: sex|matchname|modelname|poseid|buycolor||assetversion|points.
    /// </summary>
    public static List<string>[] G_MatchArr = new List<string>[2] { new List<string>(), new List<string>() };
    /// <summary>
    /// [sex, view]: 0 all, 1 bookmarked, 2 linked to a cloth, 3 found by photo.
    /// </summary>
    public static List<GameObject>[,] MatchItemAll = newMatchItemAll();
    static Dictionary<string, string> matchHumanVersion = new Dictionary<string, string>();
    #endregion

    #region 试衣篮
    public static List<BasketClass>[] G_ClothBasketListArr = new List<BasketClass>[2] { new List<BasketClass>(), new List<BasketClass>() };
    public static bool IsShowBasketX = false;
    public static int G_curClothId = 0;
    public static bool G_IsCanTry = true;
    #endregion

    #region 收藏 历史 帮助
    /// <summary>
    /// Per sex, bookmarked cloth names joined by '_' and outfit names joined by '|'; null when none
    /// were ever kept.
    /// </summary>
    public static string[] CollectData = new string[2];
    public static string[] MatchCollectData = new string[2];
    public const int CollectMaxNum = 30;
    public static List<string> historydata = new List<string>();
    const int HistoryMaxNum = 13;
    #endregion

    #region 试衣状态
    public static string URL = string.Empty;
    public static TypeFlags curTypeFlag = TypeFlags.None;
    public static Material curMaterial;
    public static FitData G_FitData;
    public static string G_ColorSelect = string.Empty;
    public static string G_SizeSelect = string.Empty;
    public static string eventID = string.Empty;
    public static List<int> InitBodyImportIndex = new List<int> { 0, 0 };
    public static bool confirm = false;
    public static int mainState = 0;
    public static string G_preRenderInfo = string.Empty;
    public static string G_preRenderInfo_www = string.Empty;
    public static string G_curRenderInfo_www = string.Empty;
    public static string G_preRenderInfo_ku = string.Empty;
    public static string G_cureRenderInfo_ku = string.Empty;
    public static string G_preRenderInfo_coat = string.Empty;
    public static string G_curRenderInfo_coat = string.Empty;
    public static string G_coatName = string.Empty;
    public static bool cloth_dress = false;
    public static string G_sqlinfo = string.Empty;
    public static bool Done = false;
    public static string assetState = string.Empty;
    public static string assetError = string.Empty;
    public static GameObject G_Cubeku;
    public static bool IsHaveRender = false;
    public static string G_preclothName = string.Empty;
    public static string G_RayClothName = string.Empty;
    public static string myError2 = string.Empty;
    public static string[,] G_BodyDataName = new string[2, 5] {
        { "身高", "体重", "胸围", "腰围", "臀围" },
        { "身高", "体重", "胸围", "腰围", "臀围" }
    };
    #endregion

    static List<GameObject>[,] newMatchItemAll()
    {
        List<GameObject>[,] all = new List<GameObject>[2, 4];
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                all[i, j] = new List<GameObject>();
            }
        }
        return all;
    }

    /// <summary>
    /// A start begins with an empty basket and no outfit cards, and reads what was kept.
    /// </summary>
    void Awake()
    {
        IsLoadXMLDataOK = false;
        IsLoadMatchDataOK = false;
        IsShowBasketX = false;
        MatchItemAll = newMatchItemAll();
        curActiveClothItem.Clear();
        for (int i = 0; i < 2; i++)
        {
            G_ClothBasketListArr[i].Clear();
            CollectData[i] = PlayerPrefs.HasKey("clothcollect" + i) ? PlayerPrefs.GetString("clothcollect" + i) : null;
            MatchCollectData[i] = PlayerPrefs.HasKey("matchcollect" + i) ? PlayerPrefs.GetString("matchcollect" + i) : null;
            InitBodyImportIndex[i] = PlayerPrefs.GetInt("InitBodyImportIndex" + i, 0);
        }
        if (PlayerPrefs.HasKey("eventID"))
        {
            eventID = PlayerPrefs.GetString("eventID");
        }
        G_readHistoryData();
    }

    void Start()
    {
        StartCoroutine(LoadClothData());
    }

    #region 数据加载
    /// <summary>
    /// A failed download is tried again after three seconds, so the grid fills once the server answers.
    /// </summary>
    IEnumerator LoadClothData()
    {
        string url = Constant.ClothDataURL + "clothdata_" + Constant.getVersionforXml() + ".xml";
        while (!IsLoadXMLDataOK)
        {
            WWW www = new WWW(url);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                try
                {
                    parseClothData(www.text);
                    IsLoadXMLDataOK = true;
                }
                catch (Exception e)
                {
                    Debug.LogError("LoadClothData>>>e.Message:" + e.Message);
                }
            }
            else
            {
                Debug.LogError("LoadClothData>>>www.error:" + www.error + "  url:" + url);
            }
            if (!IsLoadXMLDataOK)
            {
                yield return new WaitForSeconds(3f);
            }
        }
        StartCoroutine(LoadMatchData());
    }

    IEnumerator LoadMatchData()
    {
        string url = Constant.MatchDataURL + "matchdata_" + Constant.getVersionforXml() + ".xml";
        while (!IsLoadMatchDataOK)
        {
            WWW www = new WWW(url);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                try
                {
                    parseMatchData(www.text);
                    IsLoadMatchDataOK = true;
                }
                catch (Exception e)
                {
                    Debug.LogError("LoadMatchData>>>e.Message:" + e.Message);
                }
            }
            else
            {
                Debug.LogError("LoadMatchData>>>www.error:" + www.error + "  url:" + url);
            }
            if (!IsLoadMatchDataOK)
            {
                yield return new WaitForSeconds(3f);
            }
        }
    }

    static int getSexIndex(string sex)
    {
        return sex == "male" ? 1 : 0;
    }

    /// <summary>
    /// &lt;clothdata&gt; holds a &lt;menu sex=".."&gt; of &lt;type id name/&gt; per sex and one
    /// &lt;cloth&gt; per garment, whose attributes go through ClothData's setters.
    /// </summary>
    public static void parseClothData(string xmltext)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xmltext);
        for (int s = 0; s < 2; s++)
        {
            G_menu_id[s] = new List<int> { 0 };
            G_menu_name[s] = new List<string> { "全部" };
        }
        foreach (XmlElement menu in doc.DocumentElement.GetElementsByTagName("menu"))
        {
            int s = getSexIndex(menu.GetAttribute("sex"));
            foreach (XmlElement type in menu.GetElementsByTagName("type"))
            {
                G_menu_id[s].Add(int.Parse(type.GetAttribute("id")));
                G_menu_name[s].Add(type.GetAttribute("name"));
            }
        }
        ClothAltasAll.Clear();
        DTAltasAll.Clear();
        for (int s = 0; s < 2; s++)
        {
            G_menu_id[s].Add(-1);
            G_menu_name[s].Add("收藏");
            G_ClothArr[s] = new List<ClothData>[G_menu_name[s].Count];
            G_ClothItemArr[s] = new List<GameObject>[G_menu_name[s].Count];
            for (int t = 0; t < G_menu_name[s].Count; t++)
            {
                G_ClothArr[s][t] = new List<ClothData>();
                G_ClothItemArr[s][t] = new List<GameObject>();
            }
            G_NoSale[s].Clear();
        }
        foreach (XmlElement cloth in doc.DocumentElement.GetElementsByTagName("cloth"))
        {
            ClothData cd = new ClothData();
            cd.index = ClothAltasAll.Count;
            cd.sex = cloth.GetAttribute("sex");
            cd.cloth_id = cloth.GetAttribute("cloth_id");
            cd.alats_id = cloth.GetAttribute("alats_id");
            cd.clothtype = cloth.GetAttribute("clothtype");
            cd.detailtex = cloth.GetAttribute("detailtex");
            cd.clothlabel = cloth.GetAttribute("label");
            cd.clothhttp = cloth.GetAttribute("http");
            cd.logic_id = cloth.GetAttribute("logic");
            cd.assetversion = cloth.GetAttribute("assetversion");
            cd.setColorID(cloth.GetAttribute("color"));
            cd.setServerID(cloth.GetAttribute("server"));
            cd.setPrice(cloth.GetAttribute("price"));
            cd.setBodyLimit(cloth.GetAttribute("bodylimit"));
            cd.setClothSize(cloth.GetAttribute("size"));
            cd.setSizeDesc(cloth.GetAttribute("sizedesc"));
            cd.setMaterial(cloth.GetAttribute("material"));
            cd.setTags(cloth.GetAttribute("tags"));
            cd.setMarks(cloth.GetAttribute("marks"));
            cd.setlogicdata(cd.logic_id);
            cd.setHide(cloth.GetAttribute("display"));

            ClothAltasAll.Add(new ClothAtlasData(cd.alats_id));
            DTAltasAll.Add(new DTAtlasData(cd.detailtex));

            int s = getSexIndex(cd.sex);
            G_ClothArr[s][0].Add(cd);
            for (int t = 1; t < G_menu_id[s].Count - 1; t++)
            {
                if (Array.IndexOf(cd.tags, G_menu_id[s][t].ToString()) >= 0)
                {
                    G_ClothArr[s][t].Add(cd);
                }
            }
        }
    }

    /// <summary>
    /// &lt;matchdata&gt; holds one &lt;match&gt; line per outfit, filed by its sex field, and a
    /// &lt;human sex pose version/&gt; per outfit model.
    /// </summary>
    public static void parseMatchData(string xmltext)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xmltext);
        G_MatchArr[0].Clear();
        G_MatchArr[1].Clear();
        matchHumanVersion.Clear();
        foreach (XmlElement match in doc.DocumentElement.GetElementsByTagName("match"))
        {
            string line = match.InnerText.Trim();
            G_MatchArr[getSexIndex(line.Split('|')[0])].Add(line);
        }
        foreach (XmlElement human in doc.DocumentElement.GetElementsByTagName("human"))
        {
            matchHumanVersion[human.GetAttribute("pose") + "_" + human.GetAttribute("sex")] = human.GetAttribute("version");
        }
    }

    /// <summary>
    /// The asset version of the outfit model for that pose and sex, "A0" when the outfit data has none.
    /// </summary>
    public static string getMatchHumanUpdate(string poseid, int sex)
    {
        string version;
        if (matchHumanVersion.TryGetValue(poseid + "_" + sex, out version) && version != string.Empty)
        {
            return version;
        }
        return "A0";
    }
    #endregion

    #region 图集
    /// <summary>
    /// Starts loading the cloth's atlas again unless it is loaded or loading.
    /// </summary>
    public void reDownloadClothAltas(int atlasindex)
    {
        if (atlasindex < 0 || atlasindex >= ClothAltasAll.Count)
        {
            return;
        }
        ClothAtlasData data = ClothAltasAll[atlasindex];
        if (data.clothAtlas == null && !data.IsLoading)
        {
            StartCoroutine(data.LoadClothAtlas());
        }
    }

    /// <summary>
    /// Each tile on screen gets its atlas: loaded when missing, and once loaded, put on the tile,
    /// which paints it in the tile's colour.
    /// </summary>
    public void UpdateActiveClothItemAltas()
    {
        for (int i = 0; i < curActiveClothItem.Count; i++)
        {
            if (curActiveClothItem[i] == null)
            {
                continue;
            }
            cloth_attribute ca = curActiveClothItem[i].GetComponent<cloth_attribute>();
            if (ca.AtlasIndex < 0 || ca.AtlasIndex >= ClothAltasAll.Count)
            {
                continue;
            }
            ClothAtlasData data = ClothAltasAll[ca.AtlasIndex];
            if (data.clothAtlas == null)
            {
                reDownloadClothAltas(ca.AtlasIndex);
            }
            else if (ca.clothAtlas != data.clothAtlas)
            {
                setClothItemAtlas(curActiveClothItem[i], data.clothAtlas);
            }
        }
    }

    /// <summary>
    /// Puts the atlas on the tile, which takes its colours from it and paints itself and its
    /// display item in its colour.
    /// </summary>
    public static void setClothItemAtlas(GameObject clothitem, UIAtlas atlas)
    {
        cloth_attribute ca = clothitem.GetComponent<cloth_attribute>();
        ca.setAtlas(atlas);
        ca.setColorValue(ca.selfColorValue);
        GameObject asset = clothitem.GetComponent<ClothItemManager>().curAssetClothItem;
        if (asset != null)
        {
            asset.GetComponent<ClothItemClick>().UpdateUISprite(ca.selfColorValue);
        }
    }

    /// <summary>
    /// An atlas bundle holds one picture per colour; the atlas lists them as sprites in bundle order.
    /// </summary>
    public static UIAtlas createAtlas(AssetBundle bundle, string atlasname)
    {
        GameObject atlasobj = new GameObject(atlasname);
        atlasobj.SetActive(false);
        UIAtlas atlas = atlasobj.AddComponent<UIAtlas>();
        UnityEngine.Object[] assets = bundle.LoadAllAssets();
        for (int i = 0; i < assets.Length; i++)
        {
            if (assets[i] is Texture2D)
            {
                atlas.spriteList.Add(assets[i].name);
            }
        }
        return atlas;
    }
    #endregion

    #region 查找
    public static GameObject getClothfromClothItemArr(string clothname)
    {
        return getClothfromClothItemArrBySex(clothname, GlobalData.SEX);
    }

    /// <summary>
    /// Null when the sex has no tile of that name.
    /// </summary>
    public static GameObject getClothfromClothItemArrBySex(string clothname, int sex)
    {
        List<GameObject> all = G_ClothItemArr[sex][0];
        for (int i = 0; i < all.Count; i++)
        {
            if (all[i] != null && all[i].GetComponent<cloth_attribute>().clothName == clothname)
            {
                return all[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The catalogue record of that cloth, of either sex, or null.
    /// </summary>
    public static ClothData getClothDataFromClothDataSource(string clothname)
    {
        for (int s = 0; s < 2; s++)
        {
            if (G_ClothArr[s][0] == null)
            {
                continue;
            }
            for (int i = 0; i < G_ClothArr[s][0].Count; i++)
            {
                if (G_ClothArr[s][0][i].cloth_id == clothname)
                {
                    return G_ClothArr[s][0][i];
                }
            }
        }
        return null;
    }
    #endregion

    #region 试衣篮
    public static bool JudgeRepeatBasket(int clothid)
    {
        return getBasketClass(clothid) != null;
    }

    static BasketClass getBasketClass(int clothid)
    {
        for (int i = 0; i < G_ClothBasketListArr[GlobalData.SEX].Count; i++)
        {
            if (G_ClothBasketListArr[GlobalData.SEX][i].ClothId == clothid)
            {
                return G_ClothBasketListArr[GlobalData.SEX][i];
            }
        }
        return null;
    }

    /// <summary>
    /// The basket strip item of that cloth, or null when it is not in the basket.
    /// </summary>
    public static GameObject getBasketItem(int clothid)
    {
        BasketClass bc = getBasketClass(clothid);
        if (bc == null)
        {
            return null;
        }
        return bc.selfBasketItem;
    }

    /// <summary>
    /// Drops the cloth from the current sex's basket: its strip item and preview go, the tick on its
    /// grid tile goes off, and the counters follow.
    /// </summary>
    public static void BasketListArrRemove(int clothid)
    {
        BasketClass bc = getBasketClass(clothid);
        if (bc == null)
        {
            return;
        }
        GameObject duihao = bc.DuiHaoObj;
        if (bc.selfClothItem != null && bc.selfClothItem.GetComponent<ClothItemManager>() != null)
        {
            GameObject asset = bc.selfClothItem.GetComponent<ClothItemManager>().curAssetClothItem;
            duihao = asset != null ? asset.GetComponent<ClothItemClick>().DuiHaoObj : null;
        }
        if (duihao != null)
        {
            duihao.SetActive(false);
            if (duihao.transform.parent != null && duihao.transform.parent.GetComponent<UISprite>() != null)
            {
                duihao.transform.parent.GetComponent<UISprite>().color = new Color(1, 1, 1, 1);
            }
        }
        bc.clearData();
        G_ClothBasketListArr[GlobalData.SEX].Remove(bc);

        int count = G_ClothBasketListArr[GlobalData.SEX].Count;
        Constant constant = FindObjMgr.getConstant();
        if (constant != null)
        {
            constant.basketNumLabel.text = count.ToString();
            constant.basketNumLabel2.text = count.ToString();
            if (count == 0)
            {
                constant.basketNumLabel.gameObject.SetActive(false);
                constant.basketNumLabel2.gameObject.SetActive(false);
                constant.CreateBasketViewObj.GetComponent<ClothBasketShow>().setBasketViewShow(false);
            }
        }
    }

    public static void ClothBasketListArrSizeBtnFalse()
    {
        for (int i = 0; i < G_ClothBasketListArr[GlobalData.SEX].Count; i++)
        {
            GameObject item = G_ClothBasketListArr[GlobalData.SEX][i].selfBasketItem;
            if (item != null)
            {
                item.transform.Find("SizeBtn").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Delete mode: every strip item and preview shows its X and shakes.
    /// </summary>
    public static void ShowBasketDelX(bool flag)
    {
        IsShowBasketX = flag;
        for (int i = 0; i < G_ClothBasketListArr[GlobalData.SEX].Count; i++)
        {
            BasketClass bc = G_ClothBasketListArr[GlobalData.SEX][i];
            if (bc.selfBasketItem != null)
            {
                bc.selfBasketItem.transform.Find("basketX_Button").gameObject.SetActive(flag);
                bc.selfBasketItem.GetComponent<ClothBasketManger>().setShake(flag);
            }
            if (bc.selfBasketView != null)
            {
                bc.selfBasketView.transform.Find("basketview_Button").gameObject.SetActive(flag);
                bc.selfBasketView.GetComponent<ClothBasketManger>().setShake(flag);
            }
        }
    }
    #endregion

    #region 收藏
    static List<string> strToList(string data, char separator)
    {
        List<string> list = new List<string>();
        if (data != null)
        {
            foreach (string s in data.Split(separator))
            {
                if (s != string.Empty)
                {
                    list.Add(s);
                }
            }
        }
        return list;
    }

    public static bool JudgeRepeatCollect(string clothname)
    {
        return strToList(CollectData[GlobalData.SEX], '_').Contains(clothname);
    }

    /// <summary>
    /// Bookmarks the tile's cloth for the current sex, kept under "clothcollect" + sex. Past
    /// CollectMaxNum the toast tells so and nothing is added.
    /// </summary>
    public static void CollectAdd(GameObject clothitem)
    {
        string clothname = clothitem.GetComponent<cloth_attribute>().clothName;
        List<string> list = strToList(CollectData[GlobalData.SEX], '_');
        if (list.Contains(clothname))
        {
            return;
        }
        if (list.Count >= CollectMaxNum)
        {
            FindObjMgr.getConstant().ShowToastPanel(Constant.Toast_collectUp, new Vector3(0f, -300f, 0f));
            return;
        }
        list.Add(clothname);
        saveCollect(list);
        List<GameObject> collectitems = G_ClothItemArr[GlobalData.SEX][G_ClothItemArr[GlobalData.SEX].Length - 1];
        if (!collectitems.Contains(clothitem))
        {
            collectitems.Add(clothitem);
        }
    }

    public static void CollectRemove(string clothname)
    {
        List<string> list = strToList(CollectData[GlobalData.SEX], '_');
        if (!list.Remove(clothname))
        {
            return;
        }
        saveCollect(list);
        G_ClothItemArr[GlobalData.SEX][G_ClothItemArr[GlobalData.SEX].Length - 1].RemoveAll(item => item != null && item.GetComponent<cloth_attribute>().clothName == clothname);
    }

    static void saveCollect(List<string> list)
    {
        CollectData[GlobalData.SEX] = string.Join("_", list.ToArray());
        PlayerPrefs.SetString("clothcollect" + GlobalData.SEX, CollectData[GlobalData.SEX]);
    }

    public static bool JudgeRepeatMatchCollect(string matchname)
    {
        return strToList(MatchCollectData[GlobalData.SEX], '|').Contains(matchname);
    }

    /// <summary>
    /// Bookmarks the outfit for the current sex: its card joins the saved view, its name is kept
    /// under "matchcollect" + sex, as the current outfit screen keeps it, and the server is told.
    /// </summary>
    public static void MatchCollectAdd(GameObject matchitem)
    {
        string matchname = matchitem.GetComponent<match_attribute>().matchname;
        List<string> list = strToList(MatchCollectData[GlobalData.SEX], '|');
        if (list.Contains(matchname))
        {
            return;
        }
        if (list.Count >= CollectMaxNum)
        {
            FindObjMgr.getConstant().ShowToastPanel(Constant.Toast_collectUp, new Vector3(0f, -300f, 0f));
            return;
        }
        if (!MatchItemAll[GlobalData.SEX, 1].Contains(matchitem))
        {
            MatchItemAll[GlobalData.SEX, 1].Add(matchitem);
        }
        list.Add(matchname);
        saveMatchCollect(list);
    }

    public static void MatchCollectRemove(string matchname)
    {
        List<string> list = strToList(MatchCollectData[GlobalData.SEX], '|');
        if (!list.Remove(matchname))
        {
            return;
        }
        MatchItemAll[GlobalData.SEX, 1].RemoveAll(item => item != null && item.GetComponent<match_attribute>().matchname == matchname);
        saveMatchCollect(list);
    }

    static void saveMatchCollect(List<string> list)
    {
        MatchCollectClass cc = new MatchCollectClass(GlobalData.SEX, list);
        MatchCollectData[GlobalData.SEX] = cc.toString();
        PlayerPrefs.SetString("matchcollect" + GlobalData.SEX, MatchCollectData[GlobalData.SEX]);
        PhpElravexApi.getInstance().MatchCollectRecord(PhpElravexApi.getInstance().getJson_MatchCollectRecord(1), (result) => { });
    }
    #endregion

    #region 搜索历史
    /// <summary>
    /// Kept under "searchhistory" joined by '_', oldest first, as the current search screen keeps it.
    /// </summary>
    static void G_readHistoryData()
    {
        historydata.Clear();
        if (PlayerPrefs.HasKey("searchhistory"))
        {
            historydata.AddRange(strToList(PlayerPrefs.GetString("searchhistory"), '_'));
        }
    }

    static void G_saveHistoryData()
    {
        if (historydata.Count > 0)
        {
            PlayerPrefs.SetString("searchhistory", string.Join("_", historydata.ToArray()));
        }
        else
        {
            PlayerPrefs.DeleteKey("searchhistory");
        }
    }

    /// <summary>
    /// A repeated word moves to the end as the newest; beyond HistoryMaxNum the oldest goes.
    /// </summary>
    public static void G_addSearchHistory(string h_info)
    {
        if (h_info == string.Empty)
        {
            return;
        }
        historydata.Remove(h_info);
        historydata.Add(h_info);
        while (historydata.Count > HistoryMaxNum)
        {
            historydata.RemoveAt(0);
        }
        G_saveHistoryData();
    }

    public static void G_removeSearchHistory(string h_info)
    {
        historydata.Remove(h_info);
        G_saveHistoryData();
    }
    #endregion

    #region 帮助
    /// <summary>
    /// A help shows until it has been seen under the current help version.
    /// </summary>
    public static bool JudgeNeedHelp(string helpkey)
    {
        return PlayerPrefs.GetString("help_" + helpkey) != Constant.curHelpVersion;
    }

    public static void savehelpdata(string helpkey)
    {
        PlayerPrefs.SetString("help_" + helpkey, Constant.curHelpVersion);
    }
    #endregion

    /// <summary>
    /// Leaving home drops what was rendered in its pose, so the next try-on renders again.
    /// </summary>
    public static void RemoveOtherPoseRenderAll()
    {
        G_preRenderInfo = string.Empty;
        G_preRenderInfo_www = string.Empty;
        G_preRenderInfo_ku = string.Empty;
        G_preRenderInfo_coat = string.Empty;
    }
}
