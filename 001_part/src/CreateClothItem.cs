/*
 * Builds and lays out the clothing tile grid for two genders, indexed 0 and 1 through
 * GlobalData.SEX, each under its own root transform. Setting IsCreateClothItem asks Update to run
 * CreateUpdate once the XML data is loaded. The first request for a gender instantiates one tile
 * per ClothData entry, files it into the shared Global.G_ClothItemArr category lists and builds
 * the other gender two seconds later; later requests only lay out the all category again. Tiles
 * sit in two columns, or three on a pad, with a Load All button and an end marker under the rows
 * shown. Each frame, tiles within FirstShowNum or in a search result are refreshed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public class CreateClothItem : MonoBehaviour
{
    /// <summary>
    /// Static shared list; here it is only cleared, in resetClothItemByType in ZS mode and in
    /// resetClothItemByActiveList.
    /// </summary>
    public static List <GameObject> PhpPostList = new List<GameObject>();
    public GameObject ClothItemprefab;      //图片按钮的Prefab
    public GameObject scrollBar;
    public bool IsCreateClothItem=false;
    /// <summary>
    /// Read only by generateRenderTXT, which collects the render info of each listed tile.
    /// </summary>
    public List<GameObject> ForServerGameList = new List<GameObject>();   // 结算用的服装列表
    public GameObject clothitemendprefab;             // end
    public GameObject LoadAllBtn;
    /// <summary>
    /// Index 0 holds the tiles of gender 0 and index 1 those of gender 1; JudgeRootShow activates
    /// only the one for GlobalData.SEX.
    /// </summary>
    public Transform[] ItemRootTrans = new Transform[2];
    /// <summary>
    /// Set per gender just before its tiles are built, so CreateUpdate and createNextSex never
    /// build the same gender twice.
    /// </summary>
    bool[] IsClothBeCreate = new bool[2] { false, false };
    public bool IsFirstGenerate = false;

    /// <summary>
    /// Per gender, how many tiles from the front of the all category are refreshed each frame;
    /// setShowLoadAll lowers it to Global.LineShowNum, and Load All raises it to the whole data
    /// count.
    /// </summary>
    int[] FirstShowNum = new int[2] { 42, 42 };
    int Dis_H = 540;                   // 每个图片Item的高度
    int Dis_W = 360;                  // 每个图片Item的宽度
    /// <summary>
    /// Per gender, the number of non-hidden tiles counted when the tiles were built.
    /// </summary>
    public int[] AllShowCount = new int[2] { 1, 1 };
    /// <summary>
    /// A single end marker shared by both genders, created once under the roots' parent, so hiding
    /// the children of a root leaves it in place.
    /// </summary>
    GameObject end11;
    /// <summary>
    /// Tiles at data index 0 to 9 get FirstUpdateGoodsInfo while they are being built.
    /// </summary>
    int FirstInfoUpdateCount = 10;           // 第一批次需要加载价格和图片的数量
    public static List <GameObject> curManagerActiveList = new List <GameObject>();      //正在显示的列表
    public static  List <GameObject> curManagerFreeList = new List <GameObject>();       //没在用的列表
    /// <summary>
    /// Set true after the gender on screen is built for the first time; it is not cleared here.
    /// </summary>
    public static bool IsFirstCreate=false;
    // Use this for initialization
    void Start()
    {
        // On a pad, rows are 540 + 207 = 747 apart and Dis_W becomes 375, although pad columns use
        // a fixed 500; elsewhere rows are 562 apart and columns 360 apart.
        if (FindObjMgr.getConstant().IsPad)
        {
            Dis_H += 207;
            Dis_W += 15;
        }
        else
        {
            Dis_H = 562;
            Dis_W = 360;
        }
    }


    void Update()
    {
        // Runs every frame but does work only after IsCreateClothItem was set and the XML data is
        // loaded.
        CreateUpdate();

        if (main.G_curMainState == main.ClothState || main.IsShowCollect)
        {
            UpdateClothItemActive();
        }
    }

    public void CreateUpdate()
    {
        if (IsCreateClothItem && Global.IsLoadXMLDataOK)
        {
            // Cleared first, so one request leads to exactly one build or reset.
            IsCreateClothItem = false;
            JudgeRootShow();
            if (IsClothBeCreate[GlobalData.SEX])
            {
                // A gender that was built before only has its all category laid out again.
                resetClothItemByType(0, 0);
            }
            if (!IsClothBeCreate[GlobalData.SEX])
            {
                int nextsex = GlobalData.SEX == 0 ? 1 : 0;
                // The other gender is built two seconds later by a coroutine started on the
                // constant manager's component, so the coroutine runs on that object rather than
                // on this one.
                FindObjMgr.getConstant().StartCoroutine(createNextSex(nextsex));
                // The flag is set before the build, so a later request takes the reset path
                // instead.
                IsClothBeCreate[GlobalData.SEX] = true;
                creatClothButton_new(GlobalData.SEX);
                IsFirstCreate = true;
            }
            else
            {
                // Already built: the refresh range collapses back to the first LineShowNum tiles,
                // and the button keeps the place resetClothItemByType gave it because count is 0
                // here.
                setShowLoadAll();
            }
        }
    }

    IEnumerator createNextSex(int nextsex)
    {
        yield return new WaitForSeconds(2.0f);
        // Checked again after the wait, because a request for that gender in the meantime would
        // already have built it.
        if (!IsClothBeCreate[nextsex])
        {
            IsClothBeCreate[nextsex] = true;
            creatClothButton_new(nextsex);
        }
    }

    void LateUpdate()
    {
        if (main.G_curMainState == main.ClothState || main.IsShowCollect)
        {
            // Runs after each Update, once that frame's tiles have been refreshed; the camera is
            // looked up by name every frame.
            GameObject.Find("Main Camera").GetComponent<Global>().UpdateActiveClothItemAltas();
        }
    }

    /// <summary>
    /// Static, so it works only on the shared pools and touches no instance state.
    /// </summary>
    public static void MoveActiveListToFreelist()
    {
        // Backwards, because each move takes the item off the active list.
        for (int i = curManagerActiveList.Count - 1; i >= 0; i--)
        {
            // Each active entry is an asset object whose ClothItem points back to the tile that
            // owns it; that tile's manager performs the move.
            curManagerActiveList[i].GetComponent<ClothItemAssetManager>().ClothItem.GetComponent<ClothItemManager>().moveAssetClothItem();
        }
    }

    private void UpdateClothItemActive()
    {
        // The method returns early if the all category for this gender does not exist yet, or if
        // the tile panel is hidden.
        if (Global.G_ClothArr[GlobalData.SEX][0] == null) {
            return;
        }
        if (FindObjMgr.getMain().ClothItemPanel.activeSelf == false) {
            return;
        }
        // The counts match only once every data entry of this gender has a tile in the all
        // category, so nothing is refreshed during a build. Example: with FirstShowNum at 42,
        // tiles 0 to 41 are refreshed, plus any later tile that is in a search result and
        // scroll-controllable.
        if (Global.G_ClothArr[GlobalData.SEX][0].Count == Global.G_ClothItemArr[GlobalData.SEX][0].Count) {
            for (int i = 0; i < Global.G_ClothItemArr[GlobalData.SEX][0].Count; i++) {
                if (i < FirstShowNum[GlobalData.SEX]
                      || ( 
                         Global.G_ClothItemArr[GlobalData.SEX][0][i].transform.GetComponent<cloth_attribute>().IsBeSearch  //正在搜索
                         && Global.G_ClothItemArr[GlobalData.SEX][0][i].transform.GetComponent<cloth_attribute>().IsScrolControllable  //可控
                      )
                    ) {
                    Global.G_ClothItemArr[GlobalData.SEX][0][i].GetComponent<ClothItemManager>().updateclothbtnActive();
                }
            }
        }
    }

    private void UpdateClothItemFalse()
    {
        if (Global.G_ClothArr[GlobalData.SEX][0] == null) {
            return;
        }

        if (FindObjMgr.getMain().ClothItemPanel.activeSelf == false) {
            return;
        }

        if (Global.G_ClothArr[GlobalData.SEX][0].Count == Global.G_ClothItemArr[GlobalData.SEX][0].Count) {
            for (int i = 0; i < Global.G_ClothItemArr[GlobalData.SEX][0].Count; i++) {
                // The inverse of UpdateClothItemActive: tiles at or past FirstShowNum that still
                // take part in scrolling are switched off through tofalse.
                if (i >= FirstShowNum[GlobalData.SEX]
                     && Global.G_ClothItemArr[GlobalData.SEX][0][i].transform.GetComponent<cloth_attribute>().IsScrolControllable) {
                    Global.G_ClothItemArr[GlobalData.SEX][0][i].GetComponent<ClothItemManager>().tofalse();
                }
            }
        }
    }

    private void JudgeRootShow()
    {
        // Pooled assets are released before the visible root changes; a SEX other than 0 or 1
        // leaves both roots as they were.
        MoveActiveListToFreelist();
        switch (GlobalData.SEX)
        {
            case 0:
                ItemRootTrans[0].gameObject.SetActive(true);
                ItemRootTrans[1].gameObject.SetActive(false);
                break;
            case 1:
                ItemRootTrans[0].gameObject.SetActive(false);
                ItemRootTrans[1].gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// A non-zero count is the visible index of the last tile above the button. Phone example:
    /// count 10 gives row (10 - 1) / 2 = 4, button y = -105 - 4 * 562 - 400 = -2753 and end marker
    /// y = -2853.
    /// </summary>
    public void setShowLoadAll(int count=0)
    {
        this.GetComponent<JudgeScrollView>().PannelReset();
        LoadAllBtn.SetActive(true);
        // Collapses the refresh range to the first LineShowNum tiles; UpdateClothItemFalse at the
        // end then switches off the tiles past it.
        FirstShowNum[GlobalData.SEX] = Global.LineShowNum[GlobalData.SEX];
        int allcount = FirstShowNum[GlobalData.SEX];
        if (count != 0)
        {
            allcount = count;
            int row;
            if (FindObjMgr.getConstant().IsPad) {
                row = (allcount - 1) / 3;
                LoadAllBtn.transform.localPosition = new Vector3(500f, -row * Dis_H - 600, 0);
            } else {
                row = (allcount - 1) / 2;
                LoadAllBtn.transform.localPosition = new Vector3(180f, -105-row * Dis_H - 400, 0);
            }

            if (end11!=null)
            {
                end11.transform.localPosition = new Vector3(0, -105-row * Dis_H-500, 0);
            }
        }
        UpdateClothItemFalse();
    }

    /// <summary>
    /// Raising FirstShowNum to the whole data count makes UpdateClothItemActive refresh every tile
    /// of the all category.
    /// </summary>
    public void setShowLoadAllfalse() {
        LoadAllBtn.SetActive(false);

        FirstShowNum[GlobalData.SEX] = Global.G_ClothArr[GlobalData.SEX][0].Count;
    }
    public void LoadAll_OnClick()
    {
        LoadAllBtn.SetActive(false);
        FirstShowNum[GlobalData.SEX] = Global.G_ClothArr[GlobalData.SEX][0].Count;
        int row;
        if (FindObjMgr.getConstant().IsPad) {
            // Pad example: 25 entries give row 24 / 3 = 8 and end marker y = -105 - 8 * 747 - 500
            // = -6581.
            row = (FirstShowNum[GlobalData.SEX] - 1) / 3;
        } else {
            row = (FirstShowNum[GlobalData.SEX] - 1) / 2;
        }

        if (end11 != null)
        {
            end11.transform.localPosition = new Vector3(0, -105 - row * Dis_H - 500, 0);
        }
    }
    /// <summary>
    /// Instantiates one tile per ClothData of the gender, in data order, copies the data onto its
    /// cloth_attribute, skins it from its atlas and files it into the category lists. Layout slots
    /// count only visible tiles: a hidden entry is deactivated and does not advance curIndex, so
    /// the grid has no gaps.
    /// </summary>
    public void creatClothButton_new(int sexIndex)
    {
        int curIndex = 0;
        for (int i = 0; i < Global.G_ClothArr[sexIndex][0].Count; i++) {
            int row = curIndex / 2;
            int column = curIndex % 2;

            if (FindObjMgr.getConstant().IsPad) {
                // Three columns on a pad, two on a phone. Example: slot 7 is row 3, column 1 on a
                // phone and row 2, column 1 on a pad.
                row = curIndex / 3;
                column = curIndex % 3;
            }
            ClothData clothData = Global.G_ClothArr[sexIndex][0][i];
            GameObject obj = Instantiate(ClothItemprefab) as GameObject;
            obj.transform.parent = ItemRootTrans[sexIndex];
            if (FindObjMgr.getConstant().IsPad) {
                // Pad tiles are scaled to 1.32 and placed 500 apart; phone tiles keep scale 1 and
                // start 105 lower.
                obj.transform.localScale = new Vector3(1.32F, 1.32F, 1.32F);
                obj.transform.localPosition = new Vector3(column *500f, -row * Dis_H, 0);
            } else {
                obj.transform.localScale = new Vector3(1, 1, 1);
                obj.transform.localPosition = new Vector3(column * Dis_W, -105-row * Dis_H, 0);
            }
            
            cloth_attribute att = obj.GetComponent<cloth_attribute>();
            att.colorNum = clothData.color_id;
            att.clothType = clothData.clothtype;
            att.realclothType = clothData.clothtype;
            att.clothlabel = clothData.clothlabel;           // 标签名
            att.clothURL = clothData.clothhttp;
            att.serverID = clothData.server_id;
            att.body_limited = clothData.bodylimit;
            att.clothsize = clothData.clothsize;
            att.sizeDetail = clothData.sizedesc;
            att.materialData = clothData.material_data;
            att.IsHide = clothData.IsHide;
            
            if (!att.IsHide)
            {
                curIndex++;
            }else
            {
                obj.SetActive(false);
            }
            // Each string is parsed by getlogicArr only when it is non-empty; otherwise the fields
            // keep their defaults.
            if (clothData.logic_id != string.Empty)
            {
                att.logicidArr = att.getlogicArr(clothData.logic_id);
                att.curTypeFlag = att.getClothTypeFlag();
            }
            if (clothData.assetversion != string.Empty)
            {
                att.updateArr = att.getlogicArr(clothData.assetversion);    // 更新
                att.AssetVersion = att.getAssetVersion();
            }

            att.Sex = clothData.sex;
            att.clothName = clothData.cloth_id;
            att.realclothName = clothData.cloth_id;
            obj.name = clothData.cloth_id;
            att.AtlasIndex = clothData.index;
            att.pricelabel = clothData.pricelabel;
            att.isonsale = clothData.isonsale;
            att.tags = clothData.tags;
            att.IsScrolControllable = true;
            att.clothAtlas = Global.ClothAltasAll[att.AtlasIndex].clothAtlas;
            /*贴图*/
            if (Global.ClothAltasAll[att.AtlasIndex].clothAtlas != null)
            {
                // The tile shows the atlas's first listed sprite, both as its own sprite and as
                // the button's normal state; a null atlas leaves the prefab's look.
                UIButton clothButton = obj.GetComponent<UIButton>();
                UISprite clothSprite = obj.GetComponent<UISprite>();
                UIAtlas attAtlas = Global.ClothAltasAll[att.AtlasIndex].clothAtlas;
                clothSprite.atlas = attAtlas;
                BetterList<string> spriteNames = attAtlas.GetListOfSprites();
                clothSprite.spriteName = spriteNames[0];
                clothButton.normalSprite = spriteNames[0];
            }
            att.selfSizeId = att.getInitLimitSizeId();
            // With no initial size (a negative id), size 0 is used for purchase.
            if (att.selfSizeId > -1)
            {
                att.buySizeId = att.selfSizeId;
            }
            else
            {
                att.buySizeId = 0;
            }
            att.cretateOBJ = this;
            // Links any basket entry for this atlas index to the new tile before the tile is
            // filed.
            ResetBasket(att.AtlasIndex, obj);
            setClothItemArr(obj);   // 添加到分类列表
            obj.GetComponent<ClothItemManager>().setTransformAndCA();
            obj.GetComponent<ClothItemManager>().ClothMenu = this;
            // Only data indices below FirstInfoUpdateCount load goods info here.
            if (i < FirstInfoUpdateCount)
            {
                obj.GetComponent<ClothItemManager>().FirstUpdateGoodsInfo();
            }
            // The atlas entry records the most recent tile built for its index.
            Global.ClothAltasAll[att.AtlasIndex].clothItem = obj;
            
            // Only for the gender on screen, the Load All button and end marker go under the row
            // of the tile at data index LineShowNum - 1, or of the last tile of a shorter list.
            if ((sexIndex == GlobalData.SEX) &&(i == Mathf.Min(Global.LineShowNum[sexIndex], Global.G_ClothArr[sexIndex][0].Count) - 1) )
            {
                setShowLoadAll();

                // setShowLoadAll has just activated the button, so the marker is created here on
                // first use, under the roots' parent.
                if (LoadAllBtn.activeSelf)
                {
                    if (end11 == null)
                    {
                        end11 = Instantiate(clothitemendprefab) as GameObject;
                        end11.transform.parent = ItemRootTrans[sexIndex].parent;
                        if (FindObjMgr.getConstant().IsPad) {
                            end11.transform.localScale = new Vector3(1, 1, 1);
                            end11.transform.localPosition = new Vector3(0, -20 - row * Dis_H - 600, 0);
                        } else {
                            end11.transform.localScale = new Vector3(1, 1, 1);
                            end11.transform.localPosition = new Vector3(0, -105 - row * Dis_H - 500, 0);
                        }
                    }
                }
                // The marker is placed again on every pass, ending 600 below that row's tiles on a
                // pad and 500 below them on a phone; the button sits 600 and 400 below
                // respectively.
                if (end11 != null) {
                    if (FindObjMgr.getConstant().IsPad) {
                        end11.transform.localPosition = new Vector3(0,  - row * Dis_H - 600, 0);
                    } else {
                        end11.transform.localPosition = new Vector3(0, -105 - row * Dis_H - 500, 0);
                    }
                }

                if (FindObjMgr.getConstant().IsPad) {
                    LoadAllBtn.transform.localPosition = new Vector3(500f, -row * Dis_H - 600, 0);
                } else {
                    LoadAllBtn.transform.localPosition = new Vector3(180f, -105-row * Dis_H - 400, 0);
                }
                LoadAllBtn.SetActive(true);
            }
        }
        // Counts visible tiles only; hidden entries are not included.
        AllShowCount[sexIndex] = curIndex;
        if (sexIndex == GlobalData.SEX)
        {
            // Only for the gender on screen: the list scrolls to the top, the basket view is
            // rebuilt and the active tile list is cleared; the loading panel closes only if
            // CreateMatchItem.IsFirstCreate is set.
            scrollBar.transform.GetComponent<UIScrollBar>().value = 0;
            CreateBasketItem.IsUpdateBasket = true;
            FindObjMgr.getConstant().CreateBasketViewObj.GetComponent<ClothBasketShow>().UpdateBasketView();
            Global.curActiveClothItem.Clear();
            if (CreateMatchItem.IsFirstCreate)
            {
                FindObjMgr.getConstant().LoadingPanel.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Files a tile by its Sex string: female into the gender 0 lists and male into the gender 1
    /// lists. Any other value leaves the tile out of every list, even the all category.
    /// </summary>
    private void setClothItemArr(GameObject ItemBtn)
    {
        cloth_attribute tempObj = ItemBtn.GetComponent<cloth_attribute>();
        if (tempObj.Sex == "female")
        {
            // Category 0 is the all list, so matching starts at 1; a tile joins each category
            // whose menu id equals one of its tags.
            for (int i = 1; i < Global.G_menu_id[0].Count; i++)
            {
                for (int j = 0; j < tempObj.tags.Length; j++)
                {
                    if (tempObj.tags[j] == Global.G_menu_id[0][i].ToString())
                    {
                        Global.G_ClothItemArr[0][i].Add(ItemBtn);
                    }
                }
            }

            if (Global.CollectData[0] != null)
            {
                // CollectData is an underscore-joined list of cloth ids, and a match adds the tile
                // to the last category. Example: "a_b" files cloth "b" there.
                string[] sArray = Global.CollectData[0].Split('_');
                for (int i = 0; i < sArray.Length; i++)
                {
                    if (tempObj.clothName == sArray[i])
                    {
                        Global.G_ClothItemArr[0][Global.G_menu_name[0].Count - 1].Add(ItemBtn);
                    }
                }
            }
            // Every filed tile ends up in the all category, in creation order.
            Global.G_ClothItemArr[0][0].Add(ItemBtn);
        }else if(tempObj.Sex == "male")
        {
            for (int i = 1; i < Global.G_menu_id[1].Count; i++)
            {
                for (int j = 0; j < tempObj.tags.Length; j++)
                {
                    if (tempObj.tags[j] == Global.G_menu_id[1][i].ToString())
                    {
                        Global.G_ClothItemArr[1][i].Add(ItemBtn);
                    }
                }
            }
            if (Global.CollectData[1] != null)
            {
                string[] sArray = Global.CollectData[1].Split('_');
                for (int i = 0; i < sArray.Length; i++)
                {
                    if (tempObj.clothName == sArray[i])
                    {
                        Global.G_ClothItemArr[1][Global.G_menu_name[1].Count - 1].Add(ItemBtn);
                    }
                }
            }
            Global.G_ClothItemArr[1][0].Add(ItemBtn);
        }
    }
    /// <summary>
    /// Gathers the getRenderInfoForServer_man output of each tile in ForServerGameList into one
    /// list, serializes it with JsonUtility and saves it as renderdata_&lt;sex&gt;.txt.
    /// </summary>
    private void generateRenderTXT(int sex)
    {
        Debug.LogError("ForServerGameList.Count:"+ ForServerGameList.Count);
        List<string> list = new List<string>();
        Debug.LogError("ForServerGameList.Count"+ ForServerGameList.Count);
        for (int i = 0; i < ForServerGameList.Count; i++)
        {
            cloth_attribute cloth = ForServerGameList[i].GetComponent<cloth_attribute>();
            List<string> temp = cloth.getRenderInfoForServer_man();
            for (int j = 0; j < temp.Count; j++)
            {
                list.Add(temp[j]);
            }
        }
        
        renderinfoClass rc = new renderinfoClass(list, string.Empty, 0);
        var json = JsonUtility.ToJson(rc);
        SaveText("renderdata_" + sex, json);
    }

    /// <summary>
    /// Writes the second argument as UTF-8 to &lt;StreamingAssets&gt;/&lt;filename&gt;.txt,
    /// replacing any existing file. The folder is created if it is missing, and any exception is
    /// only logged.
    /// </summary>
    public static void SaveText(string filename, string errormsg = "")
    {
        try
        {
            string dirpath = Application.streamingAssetsPath + "/";
            if (!FilesHelper.DirectoryIsExists(dirpath))
            {
                Debug.LogWarning("errorPath:" + dirpath);
                FilesHelper.CreateDirectory(dirpath);
            }
            FileStream logData = new FileStream(dirpath + filename + ".txt", FileMode.Create, FileAccess.Write);
            string s = errormsg;
            byte[] date = System.Text.Encoding.UTF8.GetBytes(s);
            logData.Write(date, 0, date.Length);
            logData.Flush();
            logData.Close();
        }
        catch (System.Exception e)
        {
            Debug.LogError("WriteError>>>e.Message" + e.Message);
        }
    }

    /// <summary>
    /// Searches the basket list of GlobalData.SEX for the first entry with this atlas index and
    /// links it to the tile. If the tile already has an asset view, it shows its DuiHaoObj and sets
    /// the parent sprite's alpha to 0.01.
    /// </summary>
    private void ResetBasket(int atlasindex, GameObject button)
    {
        for (int i = 0; i < Global.G_ClothBasketListArr[GlobalData.SEX].Count; i++)
        {
            if (Global.G_ClothBasketListArr[GlobalData.SEX][i].ClothId == atlasindex)
            {
                Global.G_ClothBasketListArr[GlobalData.SEX][i].selfClothItem = button;
                if (Global.G_ClothBasketListArr[GlobalData.SEX][i].selfClothItem.transform.GetComponent<ClothItemManager>().curAssetClothItem != null)
                {
                    Global.G_ClothBasketListArr[GlobalData.SEX][i].selfClothItem.transform.GetComponent<ClothItemManager>().curAssetClothItem.GetComponent<ClothItemClick>().DuiHaoObj.SetActive(true);
                    Global.G_ClothBasketListArr[GlobalData.SEX][i].selfClothItem.transform.GetComponent<ClothItemManager>().curAssetClothItem.GetComponent<ClothItemClick>().DuiHaoObj.transform.parent.GetComponent<UISprite>().color=new Color(1,1,1,0.01f);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Hides every tile under the current root and drops it from scrolling and search; end11 hangs
    /// under the root's parent, so it stays in place.
    /// </summary>
    public void HideClothItemBySex()
    {
        foreach (Transform child in ItemRootTrans[GlobalData.SEX])
        {
            child.gameObject.SetActive(false);
            child.GetComponent<cloth_attribute>().IsScrolControllable = false;
            child.GetComponent<cloth_attribute>().IsBeSearch = false;
        }
        Global.curActiveClothItem.Clear();
    }

    public int getPositionInG_ClothItemArr(GameObject clothgamobj)
    {
        try
        {
            // A missing tile and any exception both return 0, the same value as the first tile.
            int index = Global.G_ClothItemArr[GlobalData.SEX][0].IndexOf(clothgamobj);
            if (index < 0)
            {
                return 0;
            }
            return index;
        }
        catch
        {
        }
        return 0;
    }

    //重置当前显示商品
    public void resetClothItemByType(int typeIndex, int startindex = 0)
    {
        // In ZS mode, G_NoSale tiles are first moved to the end of the all list and of their type
        // list, then removed from G_NoSale. Walking backwards lets the removal happen inside the
        // loop and reverses their order: G_NoSale [A, B] ends the lists with B, A. A failure here
        // is logged and the layout still runs.
        if (ConstantMgr.IsZS)
        {
            try
            {
                PhpPostList.Clear();
                for (int index = Global.G_NoSale[GlobalData.SEX].Count - 1; index >= 0; index--) {
                    Global.G_ClothItemArr[GlobalData.SEX][0].Remove(Global.G_NoSale[GlobalData.SEX][index]);
                    Global.G_ClothItemArr[GlobalData.SEX][0].Add(Global.G_NoSale[GlobalData.SEX][index]);
                    int sensortypeinde = Global.G_NoSale[GlobalData.SEX][index].GetComponent<cloth_attribute>().getTypeIndex();
                    Global.G_ClothItemArr[GlobalData.SEX][sensortypeinde].Remove(Global.G_NoSale[GlobalData.SEX][index]);
                    Global.G_ClothItemArr[GlobalData.SEX][sensortypeinde].Add(Global.G_NoSale[GlobalData.SEX][index]);
                    Global.G_NoSale[GlobalData.SEX].Remove(Global.G_NoSale[GlobalData.SEX][index]);
                }
            }
            catch
            {
                Debug.LogError("resetClothItemByType>>>>>>>>>>LogError1111");
            }
        }

        try
        {
            // Lays out the chosen category in order, placing only visible tiles in slots and
            // counting them in criticalCounter.
            MoveActiveListToFreelist();
            Global.G_TypeIndex = typeIndex;//更新当前选中的菜单索引
            int count = Global.LineShowNum[GlobalData.SEX];
            int criticalCounter = 0;
            for (int i = 0; i < Global.G_ClothItemArr[GlobalData.SEX][typeIndex].Count; i++) {
                int row = criticalCounter / 2;
                int column = criticalCounter % 2;
                if (FindObjMgr.getConstant().IsPad) {
                    row = criticalCounter / 3;
                    column = criticalCounter % 3;
                }
                GameObject temp = Global.G_ClothItemArr[GlobalData.SEX][typeIndex][i];
                temp.transform.GetComponent<cloth_attribute>().IsScrolControllable = true;
                // In the last category, while in SetState, each tile with an asset view shows its
                // delete button.
                if (Global.G_TypeIndex == Global.G_menu_name[GlobalData.SEX].Count - 1
                  && (temp.GetComponent<ClothItemManager>().curAssetClothItem != null)
                  && (FindObjMgr.getMain().curMainState == main.SetState)) {
                    temp.GetComponent<ClothItemManager>().curAssetClothItem.GetComponent<ClothItemAssetManager>().DeletCollectbtn.SetActive(true);
                }
                if (temp.GetComponent<cloth_attribute>().IsHide) {
                    temp.SetActive(false);
                } else {
                    temp.SetActive(true);
                    criticalCounter++;
                }

                // count becomes the number of visible tiles among data indices 0 to LineShowNum.
                // Example: with LineShowNum 10 and nothing hidden, count is 11, so
                // setShowLoadAll(10) puts the button under the row of tile 9. A shorter list keeps
                // count equal to LineShowNum.
                if (i == Global.LineShowNum[GlobalData.SEX]) {
                    count = criticalCounter;
                }

                if (FindObjMgr.getConstant().IsPad) {
                    temp.transform.localPosition = new Vector3(column * 500, -row * Dis_H, 0);
                } else {
                    temp.transform.localPosition = new Vector3(column * Dis_W, -105 - row * Dis_H, 0);
                }
        }
            if (FindObjMgr.getConstant().IsPad) {
                // Only the all category is cut to a first batch with Load All; any other category
                // shows every tile, with the end marker under its last row. Phone example: 7
                // visible tiles give row 6 / 2 = 3 and y = -105 - 3 * 562 - 500 = -2291.
                if (typeIndex == 0) {
                    setShowLoadAll(count - 1);
                } else {
                    setShowLoadAllfalse();
                    end11.transform.localPosition = new Vector3(0, -20 - ((criticalCounter - 1) / 3) * Dis_H - Dis_H, 0);
                }
            } else {
                if (typeIndex == 0) {
                    setShowLoadAll(count - 1);
                } else {
                    setShowLoadAllfalse();
                    end11.transform.localPosition = new Vector3(0, -105 - ((criticalCounter - 1) / 2) * Dis_H - 500, 0);
                }
            }

            Global.curActiveClothItem.Clear();
        }
        catch(System.Exception e)
        {
            Debug.LogError("resetClothItemByType>>>>>>>>>>LogError2222:"+e.Message);
        }
    }

    /// <summary>
    /// Lays out a search result. Tiles of the all category whose clothName is in ActiveIdList are
    /// shown, flagged as searched and placed at the slot of their id in the list, so an id with no
    /// tile leaves an empty slot. Other tiles are not touched here.
    /// </summary>
    public void resetClothItemByActiveList(List<string> ActiveIdList)
    {
        setShowLoadAllfalse();
        PhpPostList.Clear();
        for (int i = 0; i < ActiveIdList.Count; i++)
        {
            int row = i / 2;
            int column = i % 2;
            if (FindObjMgr.getConstant().IsPad) {
                row = i / 3;
                column = i % 3;
            }
            for (int j = 0; j < Global.G_ClothItemArr[GlobalData.SEX][0].Count; j++)
            {
                if (Global.G_ClothItemArr[GlobalData.SEX][0][j].transform.GetComponent<cloth_attribute>().clothName == ActiveIdList[i])
                {
                    Global.G_ClothItemArr[GlobalData.SEX][0][j].transform.GetComponent<cloth_attribute>().IsScrolControllable = true;
                    Global.G_ClothItemArr[GlobalData.SEX][0][j].transform.GetComponent<cloth_attribute>().IsBeSearch = true;
                    Global.G_ClothItemArr[GlobalData.SEX][0][j].SetActive(true);
                    if (FindObjMgr.getConstant().IsPad) {
                        Global.G_ClothItemArr[GlobalData.SEX][0][j].transform.localPosition = new Vector3(column * 500, -row * Dis_H, 0);
                    } else {
                        Global.G_ClothItemArr[GlobalData.SEX][0][j].transform.localPosition = new Vector3(column * Dis_W, -105 - row * Dis_H, 0);
                    }
                    // -1 marks a listing that is not a menu category.
                    Global.G_TypeIndex = -1;
                }
            }
        }
        if (FindObjMgr.getConstant().IsPad) {
            // Pad example: 7 ids give row 6 / 3 = 2 and y = -2 * 747 - 600 = -2094. An empty list
            // gives row 0, because integer division truncates -1 / 3 to 0.
            end11.transform.localPosition = new Vector3(0, -((ActiveIdList.Count - 1) / 3) * Dis_H - 600, 0);
        } else {
            end11.transform.localPosition = new Vector3(0, -105 - ((ActiveIdList.Count - 1) / 2) * Dis_H - 500, 0);
        }
		Global.curActiveClothItem.Clear();
    }

    /// <summary>
    /// Resets the size choice of every tile under the current root; for tiles with an asset view,
    /// it also moves the size toggle to the reset selfSizeId.
    /// </summary>
    public void ResetSizeSelect()
    {
        foreach (Transform child in ItemRootTrans[GlobalData.SEX])
        {
            child.gameObject.GetComponent<cloth_attribute>().resetInitSizeId();
            if (child.GetComponent<ClothItemManager>().curAssetClothItem != null)
            {
                child.GetComponent<ClothItemManager>().curAssetClothItem.GetComponent<ClothItemClick>().updateClothItemToggleBtn(child.gameObject.GetComponent<cloth_attribute>().selfSizeId);
            }
        }
    }

}
