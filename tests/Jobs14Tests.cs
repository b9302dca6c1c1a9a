using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using ServerStandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs N23-N28 through the scene the start builds: body measurements, saved bodies, the body from a photo, head and
/// face, background, shoes; then the rules they rest on (limits by sex, the letters and widths shown, cache paths).
/// </summary>
[Collection("Engine")]
public class Jobs14Tests
{
    /// <summary>The app past the consent panel, the body style picker up (a first run, as a woman), the body sliders
    /// shown.</summary>
    static AppSession Consented()
    {
        AppSession app = new AppSession();
        // The consent panel appears only after the start has run for a while, so its button can be
        // called only once a FirstYSMgr exists.
        Assert.True(app.Until(() => UnityEngine.Object.FindObjectOfType<FirstYSMgr>() != null));
        app.Run("call FirstYSMgr.okBtn_OnClick", "click bodySliderBtn");
        return app;
    }

    /// <summary>Logs in with the server stand-in's test account, then starts the app again (whose first log-in check
    /// refreshes the token) and waits for the refreshed token.</summary>
    static void LogInAndRestart(AppSession app)
    {
        app.LogIn();
        app.Launch();
        // Checking for a non-empty token first keeps the comparison from passing on the empty
        // value that both sides hold before the relaunch's log-in check runs.
        Assert.True(app.Until(() => nortevelApi.accesstoken != string.Empty && (string)User(app)["accesstoken"] == nortevelApi.accesstoken));
    }

    static JsonObject User(AppSession app)
    {
        return JsonNode.Parse(File.ReadAllText(Path.Combine(app.Data, "server", "users.json")))[Accounts.TestMobile].AsObject();
    }

    static string Records(AppSession app)
    {
        string log = Path.Combine(app.Data, "server", "records.log");
        // An absent log reads as empty, so Until polls using Contains just keep failing until the
        // first record is written instead of throwing.
        return File.Exists(log) ? File.ReadAllText(log) : string.Empty;
    }

    static ShoesMgr ModelShoes()
    {
        // Looked up fresh each time because a relaunch builds a new fitting model.
        return FindObjMgr.getMainMgr().Doll.transform.Find("shoes").GetComponent<ShoesMgr>();
    }

    [Fact]
    public void N23_APresetTypedStepAndSliderMeasuresReachTheModelAndAreSentWhenLoggedIn()
    {
        using (AppSession app = Consented())
        {
            string preset = app.Run("call BodyStyleMgr.okBtn_OnClick", "show");
            // A first-run woman's preset fills the rows: shoulder 34 and hip 84.
            Assert.Contains("_bodyMgr/Root/shoulder/valueInput [input]: 34", preset);
            Assert.Contains("_bodyMgr/Root/hip/valueInput [input]: 84", preset);

            // Two cup steps (A to C), then a typed weight: the cup step holds.
            string typed = app.Run("input height/bodyInputItemSelf.valueInput 170", "call height/bodyInputItemSelf.submit", "call cup/bodyInputItemSelf.plusBtn_OnClick",
                "call cup/bodyInputItemSelf.plusBtn_OnClick", "input weight/bodyInputItemSelf.valueInput 200", "call weight/bodyInputItemSelf.submit", "show");
            // Typing 200 is pulled down to 82, the weight's top, and the slider's upper label
            // shows the same 82.
            Assert.Contains("_toastMgr/mainLabel: 已超出最大限制！", typed);
            Assert.Contains("_bodyMgr/Root/weight/valueInput [input]: 82", typed);
            Assert.Contains("BdoySliderPanel/ParentRoot/weight/upLabel: 82", typed);
            Assert.Contains("_bodyMgr/Root/cup/valueInput: C", typed);

            // OK closes the body panel, which is why its marker is gone from the dump, and copies
            // the rows onto the slider panel.
            string applied = app.Run("call BodyMgr.okBtn_OnClick", "show");
            Assert.DoesNotContain("[BodyMgr]", applied);
            Assert.Contains("BdoySliderPanel/ParentRoot/height/valueLabel: 170", applied);
            Assert.Contains("BdoySliderPanel/ParentRoot/cup/valueLabel: C", applied);
            Assert.True(app.Until(() => Records(app).Contains("BodyRecord\t")));

            // Weight 41 is what the slider gives at its lowest position, 0.
            Assert.Contains("BdoySliderPanel/ParentRoot/weight/valueLabel: 41", app.Run("call weight/UISlider.set_value 0", "show"));

            LogInAndRestart(app);
            app.Run("call BodyMgr.toShow", "input height/bodyInputItemSelf.valueInput 175", "call height/bodyInputItemSelf.submit", "call BodyMgr.okBtn_OnClick");
            // The ?. keeps the poll from throwing while mobiledata has not yet been written for
            // the account.
            Assert.True(app.Until(() => (string)User(app)["mobiledata"]?["stature_height"] == "175"));
            Assert.Equal("B", (string)User(app)["mobiledata"]["stature_cup_size"]);

            // The man's measures set on the fitting tab stay when the older home follows his sex; the older body panel's stay
            // when a tab follows the woman its sex button switched to, whose start body that button set.
            app.Run("call mainMgr.fitBtn_OnClick", "call mainMgr.sexBtn_OnClick", "wait 1", "call BodyMgr.toShow", "input height/bodyInputItemSelf.valueInput 180",
                "call height/bodyInputItemSelf.submit", "input abdoment/bodyInputItemSelf.valueInput 80", "call abdoment/bodyInputItemSelf.submit", "call BodyMgr.okBtn_OnClick",
                "click HomeBtn", "call mainMgr.fitBtn_OnClick");
            // The fitting tab now holds the man's model, because the sex button was pressed before
            // the measures were typed.
            Assert.Equal("model_1_A(Clone)", FindObjMgr.getMain().Doll.name);
            Assert.Equal((180f, 80f), (GlobalData.G_Height, GlobalData.abdomen));
            // The fitting model's Global scale is its height over 172: 180 / 172 ≈ 1.047, checked
            // to 3 decimal places.
            Assert.Equal(180f / 172f, FindObjMgr.getMainMgr().Doll.transform.Find("Global").localScale.x, 3);
            app.Run("click HomeBtn", "click SexButton");
            // The older home's sex button switches to the woman and sets her start height, 166.
            Assert.Equal(166f, GlobalData.G_Height);
            app.Run("click bodyBtn", "click BodyThinBtn", "call mainMgr.fitBtn_OnClick");
            // The thin body style from the older body panel gives 161.25, and the fitting tab
            // keeps that value.
            Assert.Equal(161.25f, GlobalData.G_Height);
        }
    }

    [Fact]
    public void N24_ABodySavedToASlotIsRenamedLoadedBackAndKeptAfterARestart()
    {
        using (AppSession app = Consented())
        {
            app.Run("call BodyStyleMgr.okBtn_OnClick", "call BodyMgr.okBtn_OnClick");
            string slots = app.Run("call mainMgr.meBtn_OnClick", "call SetMgr.setbodyBtn_OnClick", "show");
            // A first visit lists six default slots, and the last is checked by its name.
            Assert.Contains("_setBodyDataMgr/Root/bodydataItempref(Clone)/nameLabel: 身材数据06", slots);

            Assert.Contains("保存身材数据成功！", app.Run("call 身材数据02/bodydataItemSelf.saveBtn_click", "show"));
            // The rename goes through the EditorMgr input, and the old name must vanish from the
            // dump.
            string renamed = app.Run("call 身材数据02/bodydataItemSelf.editorBtn_OnClick", "input EditorMgr.InputField 我的身材", "call EditorMgr.okBtn_click", "show");
            Assert.Contains("nameLabel: 我的身材", renamed);
            Assert.DoesNotContain("身材数据02", renamed);

            app.Run("call BodyMgr.toShow", "input height/bodyInputItemSelf.valueInput 175", "call height/bodyInputItemSelf.submit", "call BodyMgr.okBtn_OnClick");
            // The height is moved off the slot's 166 so the later load can be told apart from the
            // current body.
            Assert.Equal(175f, GlobalData.G_Height);
            // In jeans, with the older home opened over the fitting tab, the body loaded from the personal centre shapes the
            // fitting model, whose jeans come off and legs show, and leaves the older model's shape (175 cm).
            app.Run("call mainMgr.goodsBtn_OnClick", "replies", "call W1004/goodsItemSelf.Btn_OnClick", "replies", "call goodsDetailSelf.detailfitBtn_OnClick");
            // Waits until the fitting manager holds the trousers, so the load below happens while
            // they are worn.
            Assert.True(app.Until(() => FindObjMgr.getConstantMgr()._fittingMgr.kuCloth != null));
            string loaded = app.Run("click HomeBtn", "call mainMgr.meBtn_OnClick", "call SetMgr.setbodyBtn_OnClick", "call 我的身材/bodydataItemSelf.LoadBtn_click", "show");
            Assert.Contains("载入身材数据成功！", loaded);
            // The slot's saved height and shoulder come back, not the 175 typed after saving.
            Assert.Contains("BdoySliderPanel/ParentRoot/height/valueLabel: 166", loaded);
            Assert.Contains("BdoySliderPanel/ParentRoot/shoulder/valueLabel: 34", loaded);
            Assert.True(FindObjMgr.getMainMgr().Doll.transform.Find("leg").gameObject.activeSelf);
            // The older model keeps 175 cm, so its Global scale is 175 / 166 ≈ 1.054 against a
            // base of 166.
            Assert.Equal(175f / 166f, FindObjMgr.getMain().Doll.transform.Find("Global").localScale.x, 3);

            // The slot chosen as the start body (its toggle, the second) is the body after a restart.
            Assert.Contains("身材初始值设置成功！", app.Run("click startBody1", "show"));
            // After a relaunch, the chosen start slot's shoulder 34 must be shown, and the renamed
            // slot must still be listed.
            app.Launch();
            Assert.Contains("BdoySliderPanel/ParentRoot/shoulder/valueLabel: 34", app.Run("click bodySliderBtn", "show"));
            Assert.Contains("nameLabel: 我的身材", app.Run("call mainMgr.meBtn_OnClick", "call SetMgr.setbodyBtn_OnClick", "show"));
            // A man, whose sex has no slots yet, gets six of his own.
            string man = app.Run("call SetMgr.sexswitchBtn_OnClick", "wait 1", "call SetMgr.setbodyBtn_OnClick", "show");
            // The man's list holds default names only; the woman's renamed slot does not appear in
            // it.
            Assert.Contains("nameLabel: 身材数据02", man);
            Assert.DoesNotContain("我的身材", man);
        }
    }

    [Fact]
    public void N25_APhotoIsMeasuredIntoTheBodyOnTheCurrentAndTheOlderScreens()
    {
        using (AppSession app = Consented())
        {
            // The camera step reads its picture from this path, so a blank 600x1000 PNG is written
            // there before the shot.
            Engine.CameraImagePath = Path.Combine(app.Data, "photo.png");
            File.WriteAllBytes(Engine.CameraImagePath, new Texture2D(600, 1000).EncodeToPNG());
            app.Run("call BodyStyleMgr.okBtn_OnClick", "call BodyMgr.XBtn_OnClick", "call AiDetectMgr.bodydetectBtn_OnClick",
                "input height/bodyInputItemSelf.valueInput 170", "call height/bodyInputItemSelf.submit", "input weight/bodyInputItemSelf.valueInput 60",
                "call weight/bodyInputItemSelf.submit", "call AiDetectMgr.inputhwNextBtn_OnClick", "call AiDetectMgr.selectTakeOkBtn_OnClick", "wait 0.3",
                "call AiDetectTakeMgr.shotBtn_OnClick");
            // The result panel opens only after the detection reply arrives, so its activation is
            // polled for.
            Assert.True(app.Until(() => FindObjMgr.getConstantMgr()._aiDetectMgr._aiDetectOKMgr.gameObject.activeInHierarchy));
            string measured = app.Run("show");
            Assert.Contains("_aiDetectOKMgr/Root/height/valueInput [input]: 170", measured);
            // The measured chest, 92, comes from the detection of the blank photo, with height 170
            // and weight 60 typed in.
            Assert.Contains("_aiDetectOKMgr/Root/breast/valueInput [input]: 92", measured);
            // One row corrected: the others keep their measures, and OK applies the rows as shown.
            Assert.Contains("_aiDetectOKMgr/Root/breast/valueInput [input]: 92",
                app.Run("input hip/bodyInputItemSelf.valueInput 93", "call hip/bodyInputItemSelf.submit", "show"));
            string applied = app.Run("call AiDetectOKMgr.okBtn_OnClick", "show");
            Assert.DoesNotContain("[AiDetectOKMgr]", applied);
            Assert.Contains("BdoySliderPanel/ParentRoot/breast/valueLabel: 92", applied);
            // The hip row feeds the slider named bottom, so the typed 93 appears there; leg 90 is
            // a measured row passed through unchanged.
            Assert.Contains("BdoySliderPanel/ParentRoot/bottom/valueLabel: 93", applied);
            Assert.Contains("BdoySliderPanel/ParentRoot/leg/valueLabel: 90", applied);

            // The same photo is measured again through the older screens' flow, which ends on
            // detectFinishMgr.
            app.Run("call bodyDetectMgr.toShow", "call bodyDetectMgr.selfTakeBtn_OnClick", "wait 0.3", "call bodytakeMgr.ShotBtn_OnClick", "wait 0.3",
                "call bodytakeMgr.takeokBtn_OnClick");
            Assert.True(app.Until(() => UnityEngine.Object.FindObjectOfType<detectFinishMgr>() != null));
            string older = app.Run("show");
            // Takes the first dump line for a row's input and returns the text after ": ". For
            // example, "…/hipInput [input]: 95" gives "95".
            Func<string, string> shown = row => older.Split('\n').First(l => l.Contains("/" + row + "Input [input]: ")).Split(": ")[1].Trim();
            // One row corrected and one emptied: the emptied row gives its measured value.
            string finished = app.Run("call hipInputRow/LabelValueItem.subbtn_OnClick", "input detectFinishMgr.chestInput",
                "call chestInputRow/LabelValueItem.submit", "call detectFinishMgr.finishBtn_OnClick", "show");
            // The hip minus button lowers the shown hip by one, so bottom is the parsed value
            // minus 1. For example, a shown 95 gives 94.
            Assert.Contains("BdoySliderPanel/ParentRoot/bottom/valueLabel: " + (int.Parse(shown("hip")) - 1), finished);
            // The chest input was set to nothing, so breast falls back to the chest value measured
            // before the edit.
            Assert.Contains("BdoySliderPanel/ParentRoot/breast/valueLabel: " + shown("chest"), finished);
        }
    }

    [Fact]
    public void N26_AHeadChosenIsCachedAndWornAgainAfterARestartAndTheSavedFaceCarriesItsHairAndSkin()
    {
        using (AppSession app = Consented())
        {
            app.Run("call BodyStyleMgr.okBtn_OnClick", "call BodyMgr.XBtn_OnClick", "call UIHeadMgr.toShow");
            // Waits until both head thumbnails have their pictures in the dump before one is
            // picked.
            Assert.True(app.Until(() => app.Run("show").Split('\n').Count(l => l.Contains("uiheadprefab(Clone)/headUITex [picture")) == 2));
            app.Run("call #1/uiheadItemSelf.headBtn_Click");
            Assert.True(app.Until(() => BodyUIManager.getInstance().curHeadId == "fh2"));
            // PlayerPrefs keeps the chosen head's map file name under headmap0; the start reads
            // this to find the cached picture.
            Assert.Equal("fh2_map.png", PlayerPrefs.GetString("headmap0"));
            // X slides the picker down and closes it.
            app.Run("call UIHeadMgr.XBtn_Click");
            Assert.True(app.Until(() => !app.Run("show").Contains("[UIHeadMgr]")));
            // The start wears the head from the cache: a picture of its own size there is what it wears.
            string cached = Path.Combine(Application.persistentDataPath, "humanmap", "fh2_map.png");
            Assert.True(File.Exists(cached));
            // Replacing the cached map with a 32x16 picture means a head texture 32 wide after the
            // restart can only have come from the cache.
            File.WriteAllBytes(cached, new Texture2D(32, 16).EncodeToPNG());

            LogInAndRestart(app);
            Assert.True(app.Until(() => BodyUIManager.getInstance().curHeadId == "fh2" && BodyUIManager.getInstance().curHeadTex.width == 32));

            app.Run("call FacePanelManager.tofaceBtn_OnClick", "call FacePanelManager.toShowfacemainPanel", "call facemainMgr.SetSkinSelect 5",
                "call facemainMgr.sethairSelect 3");
            // The face panel's selections are kept in tempFaceDataArr[0] until saved.
            Assert.Equal((3, 5), (FacePanelManager.tempFaceDataArr[0].hairid, FacePanelManager.tempFaceDataArr[0].skinid));
            Assert.Contains("已成功保存！", app.Run("call facemainMgr.facesaveBtn_OnClick", "show"));
            Assert.True(app.Until(() => Records(app).Contains("FaceGen\t")));
            // The FaceGen record carries the ids as strings, and position is set to "save".
            Assert.Contains("\"hairid\":\"3\",\"skinid\":\"5\",\"position\":\"save\"", Records(app));
            app.Launch();
            app.Run("call FacePanelManager.tofaceBtn_OnClick", "call FacePanelManager.toShowfacemainPanel", "call facemainMgr.sethairSelect 1",
                "call facemainMgr.SetSkinSelect 2", "call facemainMgr.loadfaceInfo false");
            // Other hair and skin are chosen after the relaunch; loadfaceInfo false then restores
            // the saved 3 and 5.
            Assert.Equal((3, 5), (facemainMgr.hairid[0], facemainMgr.skinid[0]));
        }
    }

    [Fact]
    public void N27_ABackgroundChosenIsShownAndRestoredAfterARestartAndTheOlderStripSetsItsOwn()
    {
        using (AppSession app = Consented())
        {
            app.Run("call BodyStyleMgr.okBtn_OnClick", "call BodyMgr.XBtn_OnClick", "call UIHeadMgr.toShow", "call UIHeadMgr.bgbtn_click");
            // The picker lists four tiles, and the test waits until all of them have pictures.
            Assert.True(app.Until(() => app.Run("show").Split('\n').Count(l => l.Contains("/bgItempref(Clone) [picture")) == 4));
            // The server's background with a picture of its own (the fourth), then a plain one.
            app.Run("call #3/bgItemSelf.toggleBtn_click", "call #2/bgItemSelf.toggleBtn_click");
            // The plain background stores its asset name and version in PlayerPrefs.
            Assert.Equal(("bg03", "A1"), (PlayerPrefs.GetString("bgassetname"), PlayerPrefs.GetString("bgversion")));
            Material quad = FindObjMgr.getConstantMgr()._bgMgr.bgQuad.GetComponent<MeshRenderer>().sharedMaterial;
            Assert.NotNull(quad.mainTexture);
            // The picker closed, the background stays on screen beside the model; after a restart, before the picker opens.
            app.Run("call UIHeadMgr.XBtn_Click");
            Assert.True(app.Until(() => !app.Run("show").Contains("[UIHeadMgr]")));
            // The quad under the camera's ModelRoot still shows a 64x64 picture after the picker
            // has closed.
            Assert.Contains("/Main Camera/ModelRoot/bgQuad [picture 64x64]", app.Run("show"));

            app.Launch();
            // The launch loads the background again without the picker, so the test polls for the
            // quad's texture.
            Assert.True(app.Until(() => FindObjMgr.getConstantMgr()._bgMgr.bgQuad.GetComponent<MeshRenderer>().sharedMaterial.mainTexture != null));
            Assert.Contains("/Main Camera/ModelRoot/bgQuad [picture 64x64]", app.Run("show"));
            // What the launch loaded (and saved again): bg03 from its own address, not the earlier picture's.
            Assert.Equal(("bg03", string.Empty), (FindObjMgr.getConstantMgr()._bgMgr.bgAssetName, PlayerPrefs.GetString("bgurl")));

            Assert.Contains("/bgdescLabel: 法国-埃菲尔铁塔", app.Run("call CreateBgItem.BG_Onclick", "call #2/BgItemonClick.OnClick", "show"));
            // Tile #2 of the older strip stores PhotoID 3, and BGPanel shows the BG/BG3 resource.
            Assert.Equal(3, PlayerPrefs.GetInt("PhotoID"));
            Assert.Same(Resources.Load("BG/BG3"), FindObjMgr.getConstant().BGPanel.GetComponent<Renderer>().sharedMaterial.mainTexture);

            // The settings' picker (SetBgMgr) lists the server's backgrounds too, the last first; a tap on a tile chooses it.
            app.Run("call SetBgMgr.toShow");
            Assert.True(app.Until(() => app.Run("show").Split('\n').Count(l => l.Contains("/SetBgMgr/Root/bgItempref(Clone) [picture")) == 4));
            app.Run("call SetBgMgr/bgItemSelf.toggleBtn_click");
            // The first tile in SetBgMgr is the last background, bg04, and its stored URL's path
            // names its photo.
            Assert.Equal(("bg04", "/upload/bg/bg04_photo.jpg"), (PlayerPrefs.GetString("bgassetname"), new Uri(PlayerPrefs.GetString("bgurl")).AbsolutePath));
        }
    }

    [Fact]
    public void N28_ShoesChosenAreBuiltOnTheModelRebuiltFromTheCacheAfterARestartAndABrokenMeshIsReported()
    {
        using (AppSession app = Consented())
        {
            app.Run("call BodyStyleMgr.okBtn_OnClick", "call BodyMgr.XBtn_OnClick", "call UIHeadMgr.toShow", "call UIHeadMgr.shoesbtn_click");
            // Waits until the first shoe tile's picture is present before tapping.
            Assert.True(app.Until(() => app.Run("show").Contains("_bgMgr/Root/1/headUITex [picture")));
            app.Run("call #1/uishoesItemSelf.ShoesBtn_Click");
            Assert.True(app.Until(() => ModelShoes().Root_L.Find("f_shoes_2_L").GetComponent<MeshFilter>() != null));
            // The chosen shoes are stored per sex; this is the key for a woman.
            Assert.Equal("f_shoes_2", PlayerPrefs.GetString("shoes_female"));
            // The server's box: six faces of four corners, each corner a vertex of its own.
            Assert.Equal(24, ModelShoes().Root_L.Find("f_shoes_2_L").GetComponent<MeshFilter>().mesh.vertices.Length);

            app.Launch();
            // After the relaunch, both feet must be rebuilt from the cached meshes.
            Assert.True(app.Until(() => ModelShoes().Root_L.Find("f_shoes_2_L").GetComponent<MeshFilter>() != null && ModelShoes().Root_R.Find("f_shoes_2_R").GetComponent<MeshFilter>() != null));

            // An empty file in the cache stands in for a broken mesh of the other shoes.
            File.WriteAllText(Path.Combine(ConstantMgr.getLocalTempFoldPath(), "shoes", "A1_f_shoes_1_L.obj"), string.Empty);
            app.Run("call UIHeadMgr.toShow", "call UIHeadMgr.shoesbtn_click");
            // Both tiles must be listed before tile #0 can be tapped.
            Assert.True(app.Until(() => FindObjMgr.getConstantMgr()._UIShoesMgr.uishoesItemList.Count == 2));
            string broken = app.Run("call #0/uishoesItemSelf.ShoesBtn_Click", "wait 0.3", "show");
            Assert.Contains("_toastMgr/mainLabel: 加载失败，请重试！", broken);
            // The shoes already worn remain on the model after the failed load.
            Assert.NotNull(ModelShoes().Root_L.Find("f_shoes_2_L"));
        }
    }

    [Fact]
    public void AManIsShownHisShoulderSixWiderThanItIsKept()
    {
        using (AppSession app = Consented())
        {
            app.Run("call BodyStyleMgr.okBtn_OnClick", "call BodyMgr.XBtn_OnClick", "call mainMgr.meBtn_OnClick", "call SetMgr.sexswitchBtn_OnClick", "wait 1");
            Assert.Equal(1, GlobalData.SEX);
            // A man's default shoulder is shown as 44.
            Assert.Contains("_bodyMgr/Root/shoulder/valueInput [input]: 44", app.Run("call BodyMgr.toShow", "show"));
            app.Run("input shoulder/bodyInputItemSelf.valueInput 48", "call shoulder/bodyInputItemSelf.submit", "call BodyMgr.okBtn_OnClick");
            // A shown 48 is stored as 48 − 6 = 42, and reopening the panel shows 48 again.
            Assert.Equal(42f, GlobalData.shoulder);
            Assert.Contains("_bodyMgr/Root/shoulder/valueInput [input]: 48", app.Run("call BodyMgr.toShow", "show"));
        }
    }

    [Fact]
    public void ACupStepShowsTheLetterTheSlidersAndTheServerGiveItsValue()
    {
        // A fresh data folder per run keeps this test apart from the scene tests.
        Engine.Init(Path.Combine(Path.GetTempPath(), "jobs14-" + Guid.NewGuid().ToString("N")));
        bodyInputItemSelf row = Engine.Placeholder("cup").AddComponent<bodyInputItemSelf>();
        row.valueInput.gameObject.AddComponent<BoxCollider>();
        // Initialised with 7.5, the cup row shows A; each plus step below moves one letter, up to
        // E.
        row.toInit(new bodyItemData("罩杯", "cup", 7.5f, string.Empty, true));
        // The slider sits on a placeholder with the same name, cup, and picks up the row's value
        // on the next frame.
        Slider bar = Engine.Placeholder("cup").AddComponent<Slider>();
        UILabel letter = row.valueInput.GetComponentInChildren<UILabel>();
        Assert.Equal("A", letter.text);
        foreach (string expected in new[] { "B", "C", "D", "E" })
        {
            row.plusBtn_OnClick();
            Assert.Equal(expected, letter.text);
            Engine.Frame();
            Assert.Equal(expected, bar.valueLabel.text);
            // A newly built mobiledataClass reads the current cup, so its letter is what would be
            // sent to the server.
            Assert.Equal(expected, new mobiledataClass().stature_cup_size);
            // Re-reading from GlobalData must give the same letter back.
            row.updateDataFromGlobal();
            Assert.Equal(expected, letter.text);
        }
        // Leaves the shared static cup at 10 for the tests that follow.
        GlobalData.cup = 10;
    }

    [Fact]
    public void ThePhotoResultBoundsAManAndAWomanByTheirOwnRanges()
    {
        Engine.Init(Path.Combine(Path.GetTempPath(), "jobs14-" + Guid.NewGuid().ToString("N")));
        detectFinishMgr panel = Engine.Placeholder("detectFinishPanel").AddComponent<detectFinishMgr>();
        // One detected person, 500 tall, with symmetric shoulder, elbow, wrist, hip and ankle
        // points.
        DeDetectClass person = JsonUtility.FromJson<DeDetectClass>("{\"person_num\":1,\"person_info\":[{\"location\":{\"height\":500},\"body_parts\":{"
            + "\"left_shoulder\":{\"x\":60,\"y\":100},\"right_shoulder\":{\"x\":140,\"y\":100},\"left_elbow\":{\"x\":50,\"y\":180},\"right_elbow\":{\"x\":150,\"y\":180},"
            + "\"left_wrist\":{\"x\":45,\"y\":250},\"right_wrist\":{\"x\":155,\"y\":250},\"left_hip\":{\"x\":80,\"y\":260},\"right_hip\":{\"x\":120,\"y\":260},"
            + "\"left_ankle\":{\"x\":80,\"y\":470},\"right_ankle\":{\"x\":120,\"y\":470}}}]}");
        // Every input here sits in one +/- row, so it holds the waist's range, the last one set.
        LabelValueItem row = panel.GetComponent<LabelValueItem>();
        PlayerInfo.IsChangeSex = false;
        (PlayerInfo.isMan, PlayerInfo.height, PlayerInfo.bmi) = (true, 172f, 22f);
        panel.toShow(person);
        // A man's waist is limited to 55–99 and comes out at 84.
        Assert.Equal((55f, 99f, "84"), (row.minLimit, row.maxLimit, panel.waistInput.value));
        (PlayerInfo.isMan, PlayerInfo.height, PlayerInfo.bmi) = (false, 162f, 22f);
        panel.toShow(person);
        // A 162 cm woman with the same BMI gets 57–77 and a waist of 73.
        Assert.Equal((57f, 77f, "73"), (row.minLimit, row.maxLimit, panel.waistInput.value));
        // The current result panel too: a man's waist is bounded at 99.
        AiDetectOKMgr result = Engine.Placeholder("aiDetectOKPanel").AddComponent<AiDetectOKMgr>();
        (PlayerInfo.isMan, PlayerInfo.height, PlayerInfo.bmi) = (true, 172f, 30f);
        result.toShow(person);
        // With a BMI of 30, the man's waist in row 4 is held at the upper limit, 99.
        Assert.Equal("99", result.bodyInputItemList[4].GetComponent<bodyInputItemSelf>().valueInput.value);
    }

    [Fact]
    public void TheMeasuredPanelOpenedWithoutAResultShowsTheBodyAsItStands()
    {
        Engine.Init(Path.Combine(Path.GetTempPath(), "jobs14-" + Guid.NewGuid().ToString("N")));
        AiDetectOKMgr panel = Engine.Placeholder("aiDetectOKPanel").AddComponent<AiDetectOKMgr>();
        (GlobalData.SEX, GlobalData.G_Height, GlobalData.hip) = (0, 168f, 90f);
        // Without a detection result, the panel fills its seven rows from GlobalData: height 168
        // in row 0 and hip 90 in row 5.
        panel.toShow();
        Assert.Equal(7, panel.bodyInputItemList.Count);
        Assert.Equal("168", panel.bodyInputItemList[0].GetComponent<bodyInputItemSelf>().valueInput.value);
        Assert.Equal("90", panel.bodyInputItemList[5].GetComponent<bodyInputItemSelf>().valueInput.value);
    }
}
