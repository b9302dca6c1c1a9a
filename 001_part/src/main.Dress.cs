/*
 * Routes the dressing screen's button clicks and keeps up to three garment slots on the model in
 * step with the body's skin textures. The slots are clothwww, cube_ku and clothCoat. clickHandler
 * dispatches on the clicked object's name, but only while the global state is NormalState.
 * initLoadObjState decides which slot an incoming fit item (Global.G_FitData) fills, builds a
 * hidden holder cube for it, and starts the download coroutines. The create, destroy and show/hide
 * routines each rewrite the _MainTexUp and _MainTexDown textures on MainBody and MainBody_new,
 * according to sex and to which garments remain, so hidden body parts are cleared and uncovered
 * ones restored. Update calls MainRun every frame and logs and reports any exception it throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using System.Xml;//引入c#的xml解析类
using System.Xml.XPath;
public partial class main : MonoBehaviour
{
    /// <summary>
    /// Picks the action by the clicked GameObject's name, so renaming a button in the scene
    /// silently disconnects it. Several names share one case, for example the four sex buttons and
    /// the two basket buttons.
    /// </summary>
    void clickHandler(GameObject button)
    {
        Debug.Log("clickHandler>>>GameObject " + button.name + "  curMainState:" + curMainState);
        // A click made while GlobalState is not NormalState is dropped, not queued; only the log
        // line above still runs.
        if (GlobalState != NormalState) return;

        switch (button.name)
        {
            case "mainmenuBtn":
                // Toggles the main menu. Before opening it, the basket is closed and flagged
                // closed, so the menu and the basket are never opened together from here.
                if (mainmenuPanel.activeSelf == true)
                {
                    mainmenuPanel.GetComponent<mainpanelManager>().Close();
                }
                else
                {
                    basketpanelToClose();
                    BasketBtnControl.IsBasketOpen = false;
                    mainmenuPanel.SetActive(true);
                    // Indexed by GlobalData.SEX, so each sex has its own basket list. With an
                    // empty list the labels keep whatever text they last had.
                    if (Global.G_ClothBasketListArr[GlobalData.SEX].Count > 0)
                    {
                        FindObjMgr.getConstant().basketNumLabel2.text = Global.G_ClothBasketListArr[GlobalData.SEX].Count.ToString();
                        FindObjMgr.getConstant().basketNumLabel.text = Global.G_ClothBasketListArr[GlobalData.SEX].Count.ToString();
                    }
                }
                break;

            case "basketbackBtn":
            case "basketBtn":
                // The basket counts as open only when its local y is exactly 0. Any other y,
                // including one partway through a move, is treated as closed and opens it.
                if (BasketPanel.transform.localPosition.y == 0)
                {
                    basketpanelToClose();
                    BasketBtnControl.IsBasketOpen = false;
                    if (Global.G_ClothBasketListArr[GlobalData.SEX].Count > 0)
                    {
                        FindObjMgr.getConstant().basketNumLabel2.text = Global.G_ClothBasketListArr[GlobalData.SEX].Count.ToString();
                    }
                }
                else
                {
                    if (mainmenuPanel.activeSelf == true)
                    {
                        mainmenuPanel.GetComponent<mainpanelManager>().Close();
                    }

                    basketpanelToShow();
                    BasketBtnControl.IsBasketOpen = true;
                    // Opening the basket hides basketNumLabel. Closing it only refreshes
                    // basketNumLabel2's text.
                    FindObjMgr.getConstant().basketNumLabel.gameObject.SetActive(false);
                }
                break;
            case "ARShotBtn":
                break;
            case "ARbackBtn":
                DestroyARScene();
                break;
            case "HomeARBtn":
                // AR from the home screen needs a Doll. From the match screen it needs a current
                // match item whose match_attribute holds a curMatchModel. Both paths build the
                // scene from ModelRoot.
                if (Doll != null)
                {
                    createARScene(ModelRoot);
                }
                
                break;
            case "MatchARBtn":
                //获取当前比身上的模型
                if (FindObjMgr.getConstant().MatchManager.GetComponent<MatchManager>().curMatchItem != null)
                {
                    if (FindObjMgr.getConstant().MatchManager.GetComponent<MatchManager>().curMatchItem.GetComponent<match_attribute>().curMatchModel != null)
                    {
                        createARScene(ModelRoot);
                    }
                }
                break;
            case "SexButton":
            case "SetSexBtn":
            case "clothsexBtn":
            case "matchsexBtn":
                SexAdjust_OnClick();
                break;
            case "menuskuBtn":

                SKU_OnClick();
                break;
            case "bodyokBtn":
                Body_OnClick();
                // bodyokBtn applies Body_OnClick and then closes the main menu. bodyBtn and
                // bodybackBtn below only run Body_OnClick.
                mainmenuPanel.GetComponent<mainpanelManager>().Close();
                break;
            case "bodyBtn":
            case "bodybackBtn":
                Body_OnClick();
                break;
            case "MatchFitBtn":
                // When the fit flag is false, only a toast is shown, at offset (0, -300, 0).
                // Otherwise both back lists are cleared, active match items go back to the free
                // list, SetMatchToFit runs only in SetState, any open detail item leaves cloth
                // state, and the screen returns home.
                if (FindObjMgr.getConstant().MatchManager.GetComponent<MatchManager>().curMatchItem.GetComponent<match_attribute>().getFitFlag() == false)
                {
                    FindObjMgr.getConstant().ShowToastPanel(Constant.Toast_matchfitfalse, new Vector3(-0, -300, 0));
                }
                else
                {
                    MatchManager.matchshowbackList.Clear();
                    MatchLinkManager.matchlinkbackList.Clear();
                    CreateMatchItem.MatchMoveActiveListToFreelist();
                    if (curMainState == SetState)
                    {
                        SetMatchToFit();
                    }
                    if (FindObjMgr.getConstant().DetailPanel.GetComponent<DetailPanelManager>().DetailItem != null)
                    {
                        FindObjMgr.getMain().exit_ClothState(false, string.Empty);
                    }
                    //从搭配展示界面回到主页
                    Home_OnClick();
                }
                break;
            case "HomeBtn":
                Home_OnClick();
                break;
            case "ClothButton":
                Cloth_OnClick();
                break;
            case "fittoclothBtn":
            case "AddCloth":
                AddCloth_OnClick();
                break;
            case "ToBasketButton":
                ClothToBasket_OnClick();
                break;
            case "DetailBack":
                DetailBack_OnClick();
                break;
            case "TryCollectBtn":
                TryCollect_OnClick();
                break;
            case "TryDeleteBtn":
                TryDelete_OnClick();
                break;
            case "Mainbuybtn":
                MainBuyBtn_OnClick();
                break;
            case "MatchBtn":
                MatchBtn_OnClick();

                break;
            case "matchX":
                matchX_OnClick();
                break;
            case "SetBtn":
                setMainState(SetState, string.Empty);
                break;
            case "matchmenubgBtn":
                FindObjMgr.getConstant().PhotoPanel.SetActive(true);
                FindObjMgr.getConstant().PhotoPanel.GetComponent<CreateBgItem>().StartcreateBGitem();
                MatchbackPanel.SetActive(false);
                break;
            case "matchShowbuyBtn":
            case "matchbuyBtn":
                matchbuyBtn_OnClick();
                break;
            case "setCollectBtn":
                break;
        }
    }

    /// <summary>
    /// Each body-texture helper below writes one shader property on both renderers: MainBody gets
    /// the body texture and MainBody_new gets the matching face texture. A null value clears that
    /// property.
    /// </summary>
    public void setUpNull()
    {
        Doll.GetComponent<ModelRoot>().MainBody.GetComponent<SkinnedMeshRenderer>().material.SetTexture("_MainTexUp", null);
        Doll.GetComponent<ModelRoot>().MainBody_new.GetComponent<SkinnedMeshRenderer>().material.SetTexture("_MainTexUp", null);
    }
    public void setDownNull()
    {
        Doll.GetComponent<ModelRoot>().MainBody.GetComponent<SkinnedMeshRenderer>().material.SetTexture("_MainTexDown", null);
        Doll.GetComponent<ModelRoot>().MainBody_new.GetComponent<SkinnedMeshRenderer>().material.SetTexture("_MainTexDown", null);
    }

    public void setWomenUp()
    {
        // Resources.Load paths are relative to a Resources folder. If the asset is absent, the
        // cast texture is null and the property ends up cleared.
        Texture texture = (Texture)Resources.Load("Texture/women_up");
        Doll.GetComponent<ModelRoot>().MainBody.GetComponent<SkinnedMeshRenderer>().material.SetTexture("_MainTexUp", texture);

        Texture textureface = (Texture)Resources.Load("skin/womenface_up");
        Doll.GetComponent<ModelRoot>().MainBody_new.GetComponent<SkinnedMeshRenderer>().material.SetTexture("_MainTexUp", textureface);
    }
    public void setWomenDown()
    {
        Texture texture = (Texture)Resources.Load("Texture/women_down");
        Doll.GetComponent<ModelRoot>().MainBody.GetComponent<SkinnedMeshRenderer>().material.SetTexture("_MainTexDown", texture);

        Texture textureface = (Texture)Resources.Load("skin/womenface_down");
        Doll.GetComponent<ModelRoot>().MainBody_new.GetComponent<SkinnedMeshRenderer>().material.SetTexture("_MainTexDown", textureface);
    }
    /// <summary>
    /// Clears _MainTexDown on both renderers, the same writes setDownNull makes. Callers use it for
    /// a woman's lower garment that is not YZ.
    /// </summary>
    public void setWomenDown2()
    {
        Doll.GetComponent<ModelRoot>().MainBody.GetComponent<SkinnedMeshRenderer>().material.SetTexture("_MainTexDown", null);
        Doll.GetComponent<ModelRoot>().MainBody_new.GetComponent<SkinnedMeshRenderer>().material.SetTexture("_MainTexDown", null);
    }
    /// <summary>
    /// For men only the lower texture is restored; no male upper texture is set anywhere in this
    /// class.
    /// </summary>
    public void setManDown()
    {
        Texture texture = (Texture)Resources.Load("Texture/man_down");
        Doll.GetComponent<ModelRoot>().MainBody.GetComponent<SkinnedMeshRenderer>().material.SetTexture("_MainTexDown", texture);

        Texture textureface = (Texture)Resources.Load("skin/manface_down");
        Doll.GetComponent<ModelRoot>().MainBody_new.GetComponent<SkinnedMeshRenderer>().material.SetTexture("_MainTexDown", textureface);
    }


    /// <summary>
    /// Clears all render info and the fit data, then removes the slots in the order upper, lower,
    /// coat. The first two removals adjust textures based on the slot still present. The final
    /// sex-based reset then restores the default body textures, since every slot is gone by then.
    /// </summary>
    public void DestroyAllDress()
    {
        Global.G_preRenderInfo = string.Empty;
        Global.G_FitData = null;
        DestroyWWW();
        DestroyKu();
        DestroyCoat();
        if (Doll != null)
        {
            // The sliders are refreshed with curSex, while the texture choice below reads
            // GlobalData.SEX.
            BodyUIManager.getInstance().UpdateSliderData(curSex);
        }
        if (GlobalData.SEX == SexFemale)
        {
            setWomenUp();
            setWomenDown();
        }
        else
        {
            setManDown();
        }
    }
    /// <summary>
    /// Removes the clothwww slot and its leftovers. For a woman the upper texture is restored. If
    /// the removed piece was labelled "连体", the lower texture depends on cube_ku: no ku restores
    /// it, a non-YZ ku clears it, and a YZ ku leaves it as it is.
    /// </summary>
    private void DestroyWWW()
    {
        Global.G_preRenderInfo_www = string.Empty;
        Global.G_curRenderInfo_www = string.Empty;
        if (clothwww != null)
        {
            if (GlobalData.SEX == SexFemale)
            {
                setWomenUp();
                if (clothwww.GetComponent<cloth_attribute>().clothlabel.Contains("连体"))
                {
                    if (cube_ku != null)
                    {
                        cloth_attribute ku_ca = cube_ku.GetComponent<cloth_attribute>();
                        if (IsYZ(ku_ca) == false)
                        {
                            setWomenDown2();
                        }
                    }
                    else
                    {
                        setWomenDown();
                    }
                }
            }
            // Resetting IsCreateclothW is what lets createClothWWW build a new upper slot; without
            // it later create calls do nothing.
            DestroyImmediate(clothwww);
            clothwww = null;
            IsCreateclothW = false;
        }
        if (clothW_tem != null)
        {
            DestroyImmediate(clothW_tem);
            clothW_tem = null;
        }

        if (bundle_www != null)
        {
            // AssetBundle.Unload(false) frees the bundle itself but keeps assets already loaded
            // from it alive.
            bundle_www.Unload(false);
            bundle_www = null;
        }
    }

    /// <summary>
    /// After removing the lower slot, the default lower texture for the current sex is restored. If
    /// the upper slot still holds a piece that IsLTYZ accepts, the lower texture is cleared again
    /// so that piece keeps hiding it.
    /// </summary>
    private void DestroyKu()
    {
        Global.G_preRenderInfo_ku = string.Empty;
        Global.G_cureRenderInfo_ku = string.Empty;
        if (cube_ku != null)
        {
            DestroyImmediate(cube_ku);
            cube_ku = null;
            IsCreateclothK = false;
            if (GlobalData.SEX == SexFemale)
            {
                setWomenDown();
                if (clothwww != null)
                {
                    if (IsLTYZ(clothwww.GetComponent<cloth_attribute>()))
                    {
                        setDownNull();
                    }
                }

            }
            else
            {
                setManDown();
                if (clothwww != null)
                {
                    if (IsLTYZ(clothwww.GetComponent<cloth_attribute>()))
                    {
                        setDownNull();
                    }
                }
            }

        }
        if (clothK_tem != null)
        {
            DestroyImmediate(clothK_tem);
            clothK_tem = null;
        }
        if (bundle_ku != null)
        {
            bundle_ku.Unload(false);
            bundle_ku = null;
        }
    }
    /// <summary>
    /// Removes the coat slot, its previous copy and the bundle, then the coat copy and mask. Each
    /// object is deactivated before DestroyImmediate.
    /// </summary>
    private void DestroyCoat()
    {
        Global.G_preRenderInfo_coat = string.Empty;
        Global.G_curRenderInfo_coat = string.Empty;
        if (clothCoat != null)
        {
            clothCoat.SetActive(false);
            DestroyImmediate(clothCoat);
            clothCoat = null;
            IsCreateclothC = false;
        }
        if (clothC_tem != null)
        {
            clothC_tem.SetActive(false);
            DestroyImmediate(clothC_tem);
            clothC_tem = null;
        }
        if (bundle_coat != null)
        {
            bundle_coat.Unload(false);
            bundle_coat = null;
        }

        // flg is set to true just above, so this block always runs.
        bool flg = true;
        if (flg)
        {

            if (clothCoatCopy != null)
            {
                DestroyImmediate(clothCoatCopy);
                clothCoatCopy = null;
                // When a coat copy existed, its helper camera and both mask roots are also
                // switched off.
                ModelCamera2.SetActive(false);
                maskRoot.SetActive(false);
                BodyUIManager.getInstance().bodymask.SetActive(false);
            }
            if (clothCoatMask != null)
            {
                DestroyImmediate(clothCoatMask);
                clothCoatMask = null;
            }
        }


    }

    /// <summary>
    /// Shows or hides every worn garment and sets the body textures to match. Example: for a woman
    /// with a YZ "连体" upper piece, showing clears both the up and down textures; hiding restores
    /// only the up texture here, and the down texture is restored only if a lower slot exists and
    /// is hidden too.
    /// </summary>
    private void AllDressSetActive(bool isActive)
    {


        if (clothwww != null)
        {
            clothwww.SetActive(isActive);
            cloth_attribute www_ca = clothwww.GetComponent<cloth_attribute>();
            // For men the upper slot changes visibility only; no texture is touched.
            if (GlobalData.SEX == SexFemale)
            {
                if (isActive)
                {
                    if (IsYZ(www_ca))
                    {
                        setUpNull();
                        if (www_ca.clothlabel.Contains("连体"))
                        {
                            setDownNull();
                        }
                    }
                    else
                    {
                        setWomenUp();
                    }
                }
                else
                {
                    setWomenUp();
                }
            }
        }
        if (cube_ku != null)
        {
            cube_ku.SetActive(isActive);
            cloth_attribute ku_ca = cube_ku.GetComponent<cloth_attribute>();
            if (GlobalData.SEX == SexFemale)
            {
                // Showing a YZ lower piece clears the down texture for both sexes. A non-YZ piece
                // clears it for women but restores the default for men. Hiding always restores the
                // default.
                if (isActive)
                {
                    if (IsYZ(ku_ca))
                    {
                        setDownNull();
                    }
                    else
                    {
                        setWomenDown2();
                    }
                }
                else
                {
                    setWomenDown();
                }
            }
            else
            {
                if (isActive)
                {
                    if (IsYZ(ku_ca))
                    {
                        setDownNull();
                    }
                    else
                    {
                        setManDown();
                    }
                }
                else
                {
                    setManDown();
                }
            }
        }

        if (clothCoat != null)
        {
            clothCoat.SetActive(isActive);
        }

        // coatFlg is set to true just above, so the copy and mask always follow isActive.
        bool coatFlg = true;
        if (coatFlg)
        {
            if (clothCoatCopy != null)
            {
                clothCoatCopy.SetActive(isActive);
            }
            if (clothCoatMask != null)
            {
                clothCoatMask.SetActive(isActive);
            }
        }
    }

    /// <summary>
    /// The three accessors return the live slot objects, which may be null when nothing is worn in
    /// that slot.
    /// </summary>
    public GameObject getclothwww()
    {
        return clothwww;
    }
    public GameObject getcube_ku()
    {
        return cube_ku;
    }
    public GameObject getclothCoat()
    {
        return clothCoat;
    }

    /// <summary>
    /// Each frame runs MainRun inside a try. Any exception is logged together with GlobalState and
    /// passed to StartErrorThread, and the next frame calls MainRun again.
    /// </summary>
    void Update()
    {

        try
        {
            MainRun();
        }
        catch (Exception e)
        {
            Debug.LogError("MainRun>>>e.Message:" + e.Message + "   GlobalState:" + GlobalState);
            StartErrorThread("MainRun>>>e.Message:" + e.Message);
        }

    }

    /// <summary>
    /// Mirrors the new state into Global.mainState and resets IsHaveinit and DressForceExitTime on
    /// every call, even when the state does not change. flg is used only in the log line.
    /// </summary>
    private void setGlobalState(int curglobalstate, string flg = "")
    {
        Debug.Log("curglobalstate:" + curglobalstate + "  GlobalState:" + GlobalState + "  flg:" + flg);
        GlobalState = curglobalstate;
        Global.mainState = GlobalState;
        IsHaveinit = false;
        DressForceExitTime = 0.0f;
    }

    /// <summary>
    /// Resets the loading progress values and drops both WWW references. UnzipProgress starts at
    /// 70, not 0.
    /// </summary>
    private void initProgress()
    {
        renderProgress = 0.0f;
        ObjProgress = 0.0f;
        MapProgress = 0.0f;
        UnzipProgress = 70f;
        TotalProgress = 0.0f;
        preTotalProgress = 0.0f;
        LoadobjWWW = null;
        mapWWW = null;
    }

    /// <summary>
    /// Builds an invisible holder for one garment: a primitive cube with its collider removed and
    /// its renderer disabled, on the "cloth" layer. Setting transform.parent keeps the world
    /// position, so the holder stays at the world origin under modelGlobal, with local scale 0.0125
    /// on each axis.
    /// </summary>
    GameObject createClothCube(string clothname)
    {
        GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
        DestroyImmediate(cube.GetComponent<BoxCollider>());
        cube.transform.name = clothname;
        cube.transform.position = new Vector3(0, 0, 0);
        cube.transform.parent = BodyUIManager.getInstance().getmodelGlobal().transform;
        cube.transform.localScale = new Vector3(0.0125f, 0.0125f, 0.0125f);

        cube.GetComponent<MeshRenderer>().enabled = false;
        cube.layer = LayerMask.NameToLayer("cloth");
        return cube;
    }
    /// <summary>
    /// Runs once per IsCreateclothW cycle; repeat calls return until DestroyWWW clears the flag.
    /// The current upper piece is kept as clothW_tem, after destroying any older temp, so at most
    /// one previous upper holder survives. Global.G_FitData must be set, since its fields are read
    /// without a null check.
    /// </summary>
    void createClothWWW()
    {
        if (IsCreateclothW == false)
        {
            IsCreateclothW = true;
            if (clothwww != null)
            {
                if (clothW_tem != null)
                {
                    DestroyImmediate(clothW_tem);
                }
                clothW_tem = clothwww;
                clothW_tem.name = "clothW_tem";
                clothwww = null;
            }
            clothwww = createClothCube("clothwww");
            curCloth = clothwww;

            GlobalData.G_curCoat = string.Empty;

            clothwww.AddComponent<cloth_attribute>();
            // The new holder copies its cloth_attribute from the fit data and gets an empty
            // coatflag. It is linked to its basket button only when the basket has an item at
            // AtlasIndex.
            clothwww.GetComponent<cloth_attribute>().setValue(Global.G_FitData.G_curCA, false);
            clothwww.GetComponent<cloth_attribute>().clothName = Global.G_FitData.clothName;
            clothwww.GetComponent<cloth_attribute>().clothType = Global.G_FitData.clothType;
            clothwww.GetComponent<cloth_attribute>().coatflag = string.Empty;
            clothwww.AddComponent<ClothCubeManager>();

            if (Global.getBasketItem(Global.G_FitData.AtlasIndex) != null)
            {
                clothwww.GetComponent<ClothCubeManager>().BasketItemButton = Global.getBasketItem(Global.G_FitData.AtlasIndex);
            }

            Global.G_curRenderInfo_www = BodyUIManager.getInstance().getRenderInfo();

            // Women only: a YZ piece clears the up texture, and also the down texture when its
            // label contains "连体". Any other piece restores the up texture.
            if (GlobalData.SEX == SexFemale)
            {
                if (IsYZ(Global.G_FitData.G_curCA))
                {
                    setUpNull();
                    if (Global.G_FitData.G_curCA.clothlabel.Contains("连体"))
                    {
                        setDownNull();
                    }
                }
                else
                {
                    setWomenUp();
                }
            }
        }
    }
    /// <summary>
    /// Same rotate-and-create pattern as the upper slot, using IsCreateclothK and clothK_tem. A YZ
    /// piece clears the down texture for both sexes; otherwise women get it cleared and men get the
    /// default restored.
    /// </summary>
    void createClothKu()
    {
        if (IsCreateclothK == false)
        {
            IsCreateclothK = true;
            if (cube_ku != null)
            {
                if (clothK_tem != null)
                {
                    DestroyImmediate(clothK_tem);
                }
                clothK_tem = cube_ku;
                clothK_tem.name = "clothK_tem";
                cube_ku = null;
            }
            cube_ku = createClothCube("cube_ku");
            curCloth = cube_ku;

            GlobalData.G_curCoat = string.Empty;

            cube_ku.AddComponent<cloth_attribute>();
            cube_ku.GetComponent<cloth_attribute>().setValue(Global.G_FitData.G_curCA, false);
            cube_ku.GetComponent<cloth_attribute>().clothName = Global.G_FitData.clothName;
            cube_ku.GetComponent<cloth_attribute>().clothType = Global.G_FitData.clothType;
            cube_ku.GetComponent<cloth_attribute>().coatflag = string.Empty;
            cube_ku.AddComponent<ClothCubeManager>();
            if (Global.getBasketItem(Global.G_FitData.AtlasIndex) != null)
            {
                cube_ku.GetComponent<ClothCubeManager>().BasketItemButton = Global.getBasketItem(Global.G_FitData.AtlasIndex);
            }

            Global.G_cureRenderInfo_ku = BodyUIManager.getInstance().getRenderInfo();

            if (GlobalData.SEX == SexFemale)
            {
                if (IsYZ(Global.G_FitData.G_curCA))
                {
                    setDownNull();
                }
                else
                {
                    setWomenDown2();
                }

            }
            else
            {
                if (IsYZ(Global.G_FitData.G_curCA))
                {
                    setDownNull();
                }
                else
                {
                    setManDown();
                }
            }
        }
    }

    /// <summary>
    /// Same pattern for the coat slot. Global.G_coatName is taken from GlobalData.clothName, not
    /// from the fit data. Both G_curCoat and coatflag are set to "_K", while the other two slots
    /// set them empty. No body texture changes here.
    /// </summary>
    void createClothCoat()
    {
        if (IsCreateclothC == false)
        {
            IsCreateclothC = true;
            if (clothCoat != null)
            {
                if (clothC_tem != null)
                {
                    DestroyImmediate(clothC_tem);
                }
                clothC_tem = clothCoat;
                clothC_tem.name = "clothC_tem";
                clothCoat = null;
            }
            clothCoat = createClothCube("clothCoat");
            curCloth = clothCoat;
            Global.G_coatName = GlobalData.clothName;
            GlobalData.G_curCoat = "_K";
            clothCoat.AddComponent<cloth_attribute>();
            clothCoat.GetComponent<cloth_attribute>().setValue(Global.G_FitData.G_curCA, false);
            clothCoat.GetComponent<cloth_attribute>().clothName = Global.G_FitData.clothName;
            clothCoat.GetComponent<cloth_attribute>().clothType = Global.G_FitData.clothType;
            clothCoat.GetComponent<cloth_attribute>().coatflag = "_K";
            clothCoat.AddComponent<ClothCubeManager>();
            if (Global.getBasketItem(Global.G_FitData.AtlasIndex) != null)
            {
                clothCoat.GetComponent<ClothCubeManager>().BasketItemButton = Global.getBasketItem(Global.G_FitData.AtlasIndex);
            }
            Global.G_curRenderInfo_coat = BodyUIManager.getInstance().getRenderInfo();
        }
    }

    /// <summary>
    /// Compares the current render info with each slot's previous render info in the order upper,
    /// lower, coat, and returns the first match whose object is still alive. Unity's bool
    /// conversion treats destroyed objects as false. Returns null when there is no match.
    /// </summary>
    GameObject getcurCloth()
    {
        string curRenderInfo = BodyUIManager.getInstance().getRenderInfo();
        if (curRenderInfo == Global.G_preRenderInfo_www)
        {
            if (clothwww)
            {
                return clothwww;
            }
        }
        if (curRenderInfo == Global.G_preRenderInfo_ku)
        {
            if (cube_ku)
            {
                return cube_ku;
            }
        }
        if (curRenderInfo == Global.G_preRenderInfo_coat)
        {
            if (clothCoat)
            {
                return clothCoat;
            }
        }
        return null;
    }
    /// <summary>
    /// Returns false as soon as the current render info equals any slot's previous render info,
    /// whether or not that slot's object still exists.
    /// </summary>
    Boolean getIsNeedRender()
    {

        string curRenderInfo = BodyUIManager.getInstance().getRenderInfo();
        if (curRenderInfo == Global.G_preRenderInfo_www)
        {
            return false;
        }
        else if (curRenderInfo == Global.G_preRenderInfo_ku)
        {
            return false;
        }
        else if (curRenderInfo == Global.G_preRenderInfo_coat)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
    /// <summary>
    /// Example: 3 entries in curRenderClassList give 4. No entries give 2 when IsSuit is set, and 1
    /// otherwise.
    /// </summary>
    int getclothnum()
    {
        int clothNum = 0;
        List<UsedItemClss> ul = FindObjMgr.getConstant().MatchManager.GetComponent<MatchManager>().curRenderClassList;
        if (ul.Count > 0)
        {
            clothNum = ul.Count + 1;
        }
        else
        {
            if (IsSuit)
            {
                clothNum = 2;
            }
            else
            {
                clothNum = 1;
            }
        }
        return clothNum;
    }
    /// <summary>
    /// Solider gives false; NY, YZ and KSNY give true; KS gives false. Any other flag gives true
    /// only if clothType contains one of the listed strings. The single | evaluates every Contains
    /// call, so clothType must not be null. Example: an untyped item whose clothType contains "T恤"
    /// returns true.
    /// </summary>
    bool IsCanKS(cloth_attribute www_ca)
    {
        if (www_ca.curTypeFlag == Global.TypeFlags.Solider)
        {
            return false;
        }
        else if (www_ca.curTypeFlag == Global.TypeFlags.NY)
        {
            return true;
        }
        else if (www_ca.curTypeFlag == Global.TypeFlags.YZ)
        {
            return true;
        }
        else if (www_ca.curTypeFlag == Global.TypeFlags.KSNY)
        {
            return true;
        }
        else
        {
            if (www_ca.curTypeFlag == Global.TypeFlags.KS)
            {

            }
            else
            {
                if ((www_ca.clothType.Contains("衬衫")) | (www_ca.clothType.Contains("T恤")) | (www_ca.clothType.Contains("背心")) | (www_ca.clothType.Contains("连衣裙")) | (www_ca.clothType.Contains("泳")))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Prepares a load: shows the spinner and label, unloads unused assets, and strips
    /// MeshColliders from all three slots. It then picks and creates the target slot, starts both
    /// download coroutines, and records the URL, render info and SQL info for this item.
    /// </summary>
    private void initLoadObjState()
    {
        LabelLoading.gameObject.SetActive(true);
        if (curConstant.QuanObj.activeSelf == false)
        {
            curConstant.QuanObjShow(0);
        }
        Resources.UnloadUnusedAssets();

        if (clothwww != null && clothwww.GetComponent<MeshCollider>() != null)
        {
            DestroyImmediate(clothwww.GetComponent<MeshCollider>());
        }
        if (cube_ku != null && cube_ku.GetComponent<MeshCollider>() != null)
        {
            DestroyImmediate(cube_ku.GetComponent<MeshCollider>());
        }
        if (clothCoat != null && clothCoat.GetComponent<MeshCollider>() != null)
        {
            DestroyImmediate(clothCoat.GetComponent<MeshCollider>());
        }

        // Lower items always go to the lower slot. For other items, Global.cloth_dress is set when
        // clothType or clothlabel matches "连衣裙", or clothlabel contains "连体".
        if (Global.G_FitData.IsKu())
        {
            createClothKu();
        }
        else
        {
            if ((Global.G_FitData.clothType.Contains("连衣裙")) | (Global.G_FitData.clothlabel.Contains("连衣裙")) | (Global.G_FitData.clothlabel.Contains("连体")))
            {
                Global.cloth_dress = true;
            }
            else
            {
                Global.cloth_dress = false;
            }
            // A KS or KSNY item is layered as a coat only over an upper piece that IsCanKS
            // accepts. Over any other upper piece it replaces that piece. With no upper piece, the
            // coat is cleared and the item becomes the upper piece. Example: a worn shirt with
            // clothType containing "衬衫" accepts a KS item as a coat.
            if ((Global.G_FitData.curTypeFlag == Global.TypeFlags.KS) | (Global.G_FitData.curTypeFlag == Global.TypeFlags.KSNY))
            {
                if (clothwww != null)
                {
                    cloth_attribute www_ca = clothwww.GetComponent<cloth_attribute>();
                    if (IsCanKS(www_ca))
                    {
                        createClothCoat();
                    }
                    else
                    {
                        createClothWWW();
                    }
                }
                else
                {
                    DestroyCoat();
                    createClothWWW();
                }
            }
            else if (clothCoat != null)
            {
                if (IsCanKS(Global.G_FitData.G_curCA))
                {
                    createClothWWW();
                }
                else
                {
                    DestroyCoat();
                    createClothWWW();
                }
            }
            else
            {
                if (clothwww != null)
                {
                    cloth_attribute www_ca = clothwww.GetComponent<cloth_attribute>();
                    // When the worn upper piece is itself KS or KSNY and the new item can sit
                    // under it, IsKS is set and an inactive clone of the current upper piece is
                    // kept in clothCoat_temp before that piece is replaced.
                    if ((www_ca.curTypeFlag == Global.TypeFlags.KS) | (www_ca.curTypeFlag == Global.TypeFlags.KSNY))
                    {
                        if (IsCanKS(Global.G_FitData.G_curCA))
                        {
                            IsKS = true;
                            clothCoat_temp = Instantiate(clothwww);
                            clothCoat_temp.SetActive(false);
                        }
                    }
                    createClothWWW();
                }
                else
                {
                    DestroyCoat();
                    createClothWWW();
                }
            }
        }

        // Coroutines started by name can be stopped only by name with StopCoroutine.
        StartCoroutine("DownloadAsset");
        StartCoroutine("DownloadAsset_Normal");
        objURL = BodyUIManager.getInstance().getObjURL();
        GlobalData.clothinfo = BodyUIManager.getInstance().getRenderInfo();
        Global.G_sqlinfo = BodyUIManager.getInstance().getSqlInfo();


    }
    /// <summary>
    /// Returns to idle: hides the spinner and loading label, resets progress, and unloads unused
    /// assets.
    /// </summary>
    private void initNormalState()
    {
        curConstant.QuanObj.SetActive(false);
        LabelLoading.gameObject.SetActive(false);
        initProgress();
        Resources.UnloadUnusedAssets();
    }
}
