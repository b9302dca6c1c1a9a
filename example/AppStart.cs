// The start: sets the engine stand-in going, points the app at the server stand-in, builds the scene's roots and
// turns the user's taps (lines of text) into clicks, calls and typing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class AppStart
{
    static string lastServer;

    /// <summary>The roots a scene file would hold: the objects FindObjMgr finds, on "Main Camera".</summary>
    public static GameObject Launch(string server, string dataFolder, int width = 1125, int height = 2436)
    {
        Engine.Init(dataFolder, width, height);
        server = server.TrimEnd('/');
        // ConstantMgr builds its addresses from its domain when it loads, and the older screens name their hosts outright;
        // the start points every one of them at the server stand-in (on a second launch in this process, a test's
        // restart, they point at the last server), so nothing asked before the config replies goes elsewhere.
        string placeholder = ConstantMgr.domain;
        foreach (Type type in new[] { typeof(ConstantMgr), typeof(Constant) })
            foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Static))
                if (f.FieldType == typeof(string) && !f.IsLiteral && f.GetValue(null) is string url)
                    f.SetValue(null, url.Replace(placeholder, server).Replace("https://shop.example", server).Replace("http://test.studio.example", server).Replace(lastServer ?? "https://shop.example", server));
        lastServer = server;
        // The render client connects to U3DClient.webIP until the config names the render server.
        typeof(ConstantMgr).Assembly.GetType("U3DClient").GetField("webIP").SetValue(null, new[] { new Uri(server).Host });
        bodytakeMgr.faceDetectHost = server;
        GameObject camera = null;
        Engine.LoadScene(() =>
        {
            camera = new GameObject("Main Camera");
            camera.AddComponent<Global>();
            camera.AddComponent<Constant>();
            camera.AddComponent<main>();
            camera.AddComponent<mainMgr>();
            camera.AddComponent<ConstantMgr>();
            // Scene panels no code makes (the share panel and background strip, the AR panel and its recorder, the
            // settings' background picker) and the UI root's "Anchor" that dialogs hang under.
            foreach (Type t in new[] { typeof(ShareMgr), typeof(SharePanelManager), typeof(EasyARMgr), typeof(ARVideoMgr), typeof(SetBgMgr) })
                new GameObject(t.Name, t).transform.SetParent(camera.transform);
            new GameObject("Anchor").transform.SetParent(camera.transform);
        }, () =>
        {
            // The older screens' face panel carries its manager (its back button asks through the save dialog).
            camera.GetComponent<main>().FacePanel.AddComponent<FacePanelManager>();
            // As in the scene, the app's panels (what shows and closes itself, and the help overlay) wait hidden until the
            // app opens them.
            foreach (GameObject go in Tree(camera).Skip(1))
                if (go.GetComponents<MonoBehaviour>().Any(mb => mb.GetType().GetMethod("toShow") != null && IsPanel(mb.GetType()) || mb is TutorialMgr))
                    go.SetActive(false);
            // The AR recorder returns to the AR panel; the share strip offers the backgrounds (blank art).
            camera.GetComponentInChildren<ARVideoMgr>(true).ARMainPanel = camera.GetComponentInChildren<EasyARMgr>(true).gameObject;
            SharePanelManager shareStrip = camera.GetComponentInChildren<SharePanelManager>(true);
            shareStrip.BgTexture = Enumerable.Range(1, 8).Select(i => (Texture)Resources.Load("BG/BG" + i)).ToArray();
            // The scene's button that lays out the share strip's backgrounds.
            UIEventListener.Get(Engine.Placeholder("shareBgBtn", shareStrip.transform)).onClick = go => shareStrip.createShareitems();
            // The dialog prefab's buttons run its own handlers before the caller's; either button closes it.
            DialogPanelMgr dialog = ((GameObject)Resources.Load("DialogPanel")).GetComponent<DialogPanelMgr>();
            dialog.OKBtn.onClick.AddRange(new[] { new EventDelegate(dialog, "OKBtn_OnClick"), new EventDelegate(dialog, "closeBtn_OnClick") });
            dialog.CancelBtn.onClick.Add(new EventDelegate(dialog, "CancelBtn_OnClick"));
            // The sex switch's tween hands its finish to mainMgr, as the scene wires it.
            mainMgr mm = camera.GetComponent<mainMgr>();
            EventDelegate.Add(mm.sexBtn.GetComponent<TweenRotation>().onFinished, mm.TweenRotation_Finish);
            // The body sliders (while up, a drag does not turn the model) wait hidden until a button of the scene opens them.
            mm.BdoySliderPanel.SetActive(false);
            // The basket's cards lie on the object that centres them, under its scroll view, in card layout, none centred
            // yet; the buy panel slides up from below the screen and, back down, hands its finish to BuyMgr.
            BasketSKUMgr sku = camera.GetComponent<ConstantMgr>()._basketSKUMgr;
            sku.firstTarget = sku.preCenteredObject = sku.centeredObject = null;
            sku.cardRoot = sku._UICenterOnChild.transform;
            sku.cardRoot.parent = sku._uIScrollView.transform;
            sku.tileVertical.SetActive(false);
            // The colour and size prefabs of the basket and the cloth detail belong to neither until one makes them.
            goodsDetailSelf clothCard = camera.GetComponent<ConstantMgr>()._goodsDetailSelf;
            foreach (colorItemSelf c in new[] { sku.colorPrefab, clothCard.colorPrefab }.Select(p => p.GetComponent<colorItemSelf>()))
                (c._goodsDetailSelf, c._basketskuItemSelf) = (null, null);
            foreach (sizeItemSelf z in new[] { sku.sizePrefab, clothCard.sizePrefab }.Select(p => p.GetComponent<sizeItemSelf>()))
                (z._goodsDetailSelf, z._basketskuItemSelf) = (null, null);
            BuyMgr buy = camera.GetComponent<ConstantMgr>()._buyMgr;
            TweenPosition slide = buy.GetComponent<TweenPosition>();
            slide.from = new Vector3(0f, -2000f, 0f);
            slide.to = Vector3.zero;
            EventDelegate.Add(slide.onFinished, buy.TweenPosition_OnFinish);
            // The models (the scene's and the two Resources prefabs) carry their skinned bodies.
            foreach (GameObject model in new[] { camera.GetComponent<main>().Doll, (GameObject)Resources.Load("model_0_A"), (GameObject)Resources.Load("model_1_A") })
                foreach (GameObject body in new[] { model.GetComponent<ModelRoot>().MainBody, model.GetComponent<ModelRoot>().MainBody_new })
                    body.AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
            // The older screens' per-sex roots (0 women, 1 men), each under the object that lays them out (the clothes grid's
            // and the outfit list's under the panel that scrolls them).
            Constant k = camera.GetComponent<Constant>();
            main m = camera.GetComponent<main>();
            CreateBasketItem strip = k.CreateBasketItemObj.GetComponent<CreateBasketItem>();
            ClothBasketShow view = k.CreateBasketViewObj.GetComponent<ClothBasketShow>();
            CreateClothItem grid = m.ClothMenu.GetComponent<CreateClothItem>();
            CreateMatchItem matches = m.MatchPanel.GetComponent<CreateMatchItem>();
            UIPanel gridPanel = grid.GetComponent<JudgeScrollView>().scrollPanel;
            foreach ((Component owner, Transform[] roots) in new (Component, Transform[])[] { (strip, strip.BasketRoot), (view, view.BasketViewRoot), (gridPanel, grid.ItemRootTrans), (matches.ScrollPanel, matches.ItemRootTrans) })
                for (int i = 0; i < roots.Length; i++)
                    roots[i] = Engine.Placeholder("Root" + i, owner.transform).transform;
            // The outfit lists: the cards lie on the object that centres them, under the card scroll view; the tile
            // layout and the outfit display panel wait hidden; no card is up yet. The card prefab, an asset out of the
            // scene, refers to no frame view or other card (a missing reference reads as none).
            ConstantMgr cm = camera.GetComponent<ConstantMgr>();
            GameObject assets = new GameObject("assets");
            assets.SetActive(false);
            foreach (dynamic list in new object[] { cm._MatchMgr, cm._matchDisPlayMgr })
            {
                list.cardRoot = list._UICenterOnChild.transform;
                list.cardRoot.parent = list.cardScrollView.transform;
                list.cardScrollView.transform.parent = list.cardHorizontal.transform;
                list.tileRoot.parent = list.tileScrollView.transform;
                list.tileScrollView.transform.parent = list.tileVertical.transform;
                // World units as under NGUI's UI Root: the screen is 2 high (AdjustScreen's 750-wide design).
                list.cardHorizontal.transform.localScale = list.tileVertical.transform.localScale = Vector3.one * 2f * Screen.width / (750f * Screen.height);
                list.tileVertical.SetActive(false);
                list.matchItemprefab.transform.parent = assets.transform;
                matchItemSelf outfitCard = list.matchItemprefab.AddComponent<matchItemSelf>();
                UnityEngine.Object.DestroyImmediate(outfitCard.curFrameSelf.gameObject);
                outfitCard.nextmatchItemSelf = null;
                UnityEngine.Object.DestroyImmediate(list._matchItemSelf.gameObject);
                list._matchItemSelf = null;
            }
            cm._matchDisPlayMgr.gameObject.SetActive(false);
            UnityEngine.Object.DestroyImmediate(cm._MatchMgr.preCenteredObject);
            // The body row's input carries its collider (the cup row turns it off), the background quad its renderer (it lies
            // beside the model), both background pickers' tiles keep their ticks hidden, and one picker object carries the
            // head, shoes and background tabs (UIHeadMgr reaches the other two on itself), sliding up from below the screen
            // and, back down, handing its finish to UIHeadMgr.
            ConstantMgr scene = camera.GetComponent<ConstantMgr>();
            // The scene's toggle that shows and hides the body sliders.
            GameObject sliders = camera.GetComponent<mainMgr>().BdoySliderPanel;
            UIEventListener.Get(Engine.Placeholder("bodySliderBtn", camera.transform)).onClick = go => sliders.SetActive(!sliders.activeSelf);
            scene._bodyMgr.bodyInputItempref.GetComponent<bodyInputItemSelf>().valueInput.gameObject.AddComponent<BoxCollider>();
            // The saved bodies' panel has a toggle for each of its six slots (n chooses slot n as the sex's start body,
            // its tick hidden until chosen); the older body panel's stand, thin and fat buttons import their bodies (0-2).
            GameObject[] startBody = Enumerable.Range(0, 6).Select(i => Engine.Placeholder("startBody" + i, scene._setMgr._setBodyDataMgr.transform)).ToArray();
            for (int i = 0; i < startBody.Length; i++)
            {
                bodydataToggle choice = startBody[i].AddComponent<bodydataToggle>();
                (choice.Togglebtn, choice.index) = (startBody, i);
                choice.DuiHaoSprite.SetActive(false);
            }
            BodyPanelManager oldBody = m.BodyPanel.GetComponent<BodyPanelManager>();
            foreach ((GameObject button, int i) in new[] { (oldBody.BodyStandBtn, 0), (oldBody.BodyThinBtn, 1), (oldBody.BodyFatBtn, 2) })
                button.AddComponent<setBodyDataOnClick>().curIndex = i;
            scene._bgMgr.bgQuad.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
            scene._bgMgr.bgQuad.transform.parent = mm.ModelRoot;
            foreach (GameObject tile in new[] { scene._bgMgr.bgItempref, camera.GetComponentInChildren<SetBgMgr>(true).bgItempref })
                tile.GetComponent<bgItemSelf>().DuiHao.SetActive(false);
            UIHeadMgr picker = scene._bgMgr.gameObject.AddComponent<UIHeadMgr>();
            TweenPosition pickerSlide = picker.TweenRoot.GetComponent<TweenPosition>();
            (pickerSlide.from, pickerSlide.to) = (new Vector3(0f, -2000f, 0f), Vector3.zero);
            EventDelegate.Add(pickerSlide.onFinished, picker.TweenFinish);
            UnityEngine.Object.DestroyImmediate(scene._UIShoesMgr.gameObject);
            scene._UIShoesMgr = scene._bgMgr.gameObject.AddComponent<UIShoesMgr>();
            // The body style picker, a prefab the consent panel makes itself, has a page point for each of its five presets.
            UnityEngine.Object.DestroyImmediate(scene._firstYSMgr._bodyStyleMgr.gameObject);
            scene._firstYSMgr._bodyStyleMgr = null;
            BodyStyleMgr styles = ((GameObject)Resources.Load("UI/BodyStylePanel")).GetComponent<BodyStyleMgr>();
            styles.points = Enumerable.Range(0, 5).Select(i => Engine.Placeholder("point" + i, styles.transform).AddComponent<UISprite>()).ToArray();
            // The photo measuring has two rows, height and weight, and its inputs are theirs.
            AiDetectMgr detect = scene._aiDetectMgr;
            detect.W = Engine.Placeholder("W", detect.transform).AddComponent<bodyInputItemSelf>();
            UnityEngine.Object.DestroyImmediate(detect.heightInput.gameObject);
            UnityEngine.Object.DestroyImmediate(detect.weightInput.gameObject);
            detect.heightInput = detect.H.valueInput;
            detect.weightInput = detect.W.valueInput;
            // The older face editor carries ten hair and ten skin icons.
            FacePanelManager face = camera.GetComponent<main>().FacePanel.GetComponent<FacePanelManager>();
            facemainMgr editor = face.facemainPanel.GetComponent<facemainMgr>();
            editor.hairSprite = Enumerable.Range(0, 10).Select(i => Engine.Placeholder("hair" + i, editor.hairRoot.transform).AddComponent<UISprite>()).ToArray();
            editor.skinSprite = Enumerable.Range(0, 10).Select(i => Engine.Placeholder("skin" + i, editor.skinRoot.transform).AddComponent<UISprite>()).ToArray();
            // The older screens: main, Constant and the outfit manager name the same scene objects (main's are kept); the
            // tile and card prefabs lie with the assets; what the code makes itself the scene left empty: main's worn
            // clothes, the display item a list entry borrows, the card the detail panel shows. The outfit list's
            // coroutines run on the outfit manager; the panels wait hidden until the app opens them.
            MatchManager outfits = k.MatchManager.GetComponent<MatchManager>();
            MatchLinkManager link = m.MatchLinkPanel.GetComponent<MatchLinkManager>();
            MatchShowManager shown = m.MatchShowPanel.GetComponent<MatchShowManager>();
            Dictionary<string, GameObject> named = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
            foreach (Component c in new Component[] { m, k, outfits, link })
                foreach (FieldInfo f in c.GetType().GetFields().Where(f => f.FieldType == typeof(GameObject)))
                    if (!named.TryAdd(f.Name, (GameObject)f.GetValue(c)))
                    {
                        UnityEngine.Object.DestroyImmediate((GameObject)f.GetValue(c));
                        f.SetValue(c, named[f.Name]);
                    }
            DetailPanelManager oldDetail = k.DetailPanel.GetComponent<DetailPanelManager>();
            foreach (GameObject prefab in new[] { grid.ClothItemprefab, matches.matchItemManagerPref, oldDetail.DetailItemPrefab, strip.button_prefab, view.button_prefab, shown.pointpref })
                prefab.transform.parent = assets.transform;
            // The detail card's scale-in hands its finish to the card; its add button (its tick under it) toggles the basket,
            // another lists the cloth's outfits; the basket strip item tries on (type 1) and its X removes (3), the
            // preview's X removes too (2).
            DetailItemSelfManager cardPrefab = oldDetail.DetailItemPrefab.GetComponent<DetailItemSelfManager>();
            cardPrefab.GetComponent<TweenScale>().onFinished.Add(new EventDelegate(cardPrefab, "TweenScaleFinish"));
            GameObject toggle = Engine.Placeholder("DetailToggle", cardPrefab.transform);
            cardPrefab.DuiHaoObj.transform.parent = toggle.transform;
            DetailToggleClick add = toggle.AddComponent<DetailToggleClick>();
            add.DuiHaoObj = cardPrefab.DuiHaoObj;
            add.DetailItem = cardPrefab.gameObject;
            Engine.Placeholder("DetailMatchLink", cardPrefab.transform).AddComponent<DetailMatchLinkOnClick>().DetailItem = cardPrefab.gameObject;
            strip.button_prefab.GetComponent<ClothItemClick>().ItemType = 1;
            strip.button_prefab.transform.Find("basketX_Button").GetComponent<ClothItemClick>().ItemType = 3;
            view.button_prefab.transform.Find("basketview_Button").GetComponent<ClothItemClick>().ItemType = 2;
            foreach ((object owner, string field, GameObject value) in new (object, string, GameObject)[] { (m, "clothwww", null), (m, "cube_ku", null), (m, "clothCoat", null),
                (m, "clothCoatCopy", null), (m, "clothCoatMask", null), (grid.ClothItemprefab.GetComponent<ClothItemManager>(), "curAssetClothItem", null),
                (matches.matchItemManagerPref.GetComponent<MatchItemManager>(), "curAssetMatchItem", null), (matches.matchItemManagerPref.GetComponent<match_attribute>(), "UpObj", null),
                (matches.matchItemManagerPref.GetComponent<match_attribute>(), "curMatchModel", null), (outfits, "curMatchItem", null), (oldDetail, "ClothItem", null),
                (oldDetail, "DetailItem", null), (link, "ClothItem", null), (link, "MatchManagerObj", k.MatchManager), (link, "MatchSKUPanel", shown.MatchSKU) })
            {
                FieldInfo slot = owner.GetType().GetField(field);
                UnityEngine.Object.DestroyImmediate((GameObject)slot.GetValue(owner));
                slot.SetValue(owner, value);
            }
            shown.MatchSKU.SetActive(false);
            matches.curMatchManager = outfits;
            // The clothes grid lies in its panel, the close-ups button in the detail panel.
            m.ClothMenu.transform.parent = m.ClothItemPanel.transform;
            k.DetailBtn.transform.parent = k.DetailPanel.transform;
            foreach (string panel in new[] { "BodyPanel", "HomePanel", "MatchbackPanel", "MatchShowPanel", "MatchLinkPanel", "SetPanel",
                "BuyPanel", "QuanPanel", "mainmenuPanel", "SKUWindow", "bodyDetectPanel", "faceYSPanel", "HeadPanel", "FacePanel", "UIRoot_AR", "Light2", "ModelCamera2",
                "DetailPanel", "TipPanel", "ToastPanel", "ARToastPanel", "QuanObj", "CouponGuidPanel", "PhotoPanel", "SetMatchCollectPanel" })
                named[panel].SetActive(false);
            // main's buttons carry the names its clickHandler routes by; its grids and the goods list lie in world units as under
            // NGUI's UI Root (a goods item loads its picture only on screen), the goods items under the list's scroll view.
            foreach ((GameObject button, string name) in new[] { (m.SKUButton, "menuskuBtn"), (m.ClothSexBtn, "clothsexBtn"), (m.MatchSexButton, "matchsexBtn"),
                (m.HomeButton, "HomeBtn"), (m.AddClothButton, "AddCloth"), (m.ClothToBasketButton, "ToBasketButton"), (m.DetailBackButton, "DetailBack"),
                (m.TryCollectButton, "TryCollectBtn"), (m.TryDeleteButton, "TryDeleteBtn"), (m.matchBtn, "MatchBtn") })
                button.name = name;
            m.ClothMenu.transform.localScale = m.MatchPanel.transform.localScale = scene._GoodsMgr.transform.localScale = Vector3.one * 2f * Screen.width / (750f * Screen.height);
            scene._GoodsMgr.ItemRootTrans.parent = scene._GoodsMgr.mUIScrollView.transform;
            // The older grid's and outfit list's panels are scroll views, each Load All button scrolling with its tiles.
            foreach ((UIPanel list, GameObject loadAll) in new[] { (gridPanel, grid.LoadAllBtn), (matches.ScrollPanel, matches.LoadAllBtn) })
                loadAll.transform.parent = list.gameObject.AddComponent<UIScrollView>().transform;
            // The type button carries its menu; main has four body boxes (colliders for fitting trousers into a top); the
            // search panel waits hidden.
            m.ClothTypeBtn.AddComponent<TypeOnClick>();
            m.cube_all = Enumerable.Range(0, 4).Select(i => Engine.Placeholder("BodySpline" + i, m.transform)).ToArray();
            foreach (GameObject spline in m.cube_all)
                spline.AddComponent<BoxCollider>();
            SearchPanelManager search = Engine.Placeholder("SearchPanel", camera.transform).AddComponent<SearchPanelManager>();
            search.ClothTypeButton = m.ClothTypeBtn;
            // A history entry (a prefab) shows its word on its viewLabel, which its HistoryItem reads.
            HistoryItem entry = search.HistoryPref.GetComponent<HistoryItem>();
            UnityEngine.Object.DestroyImmediate(entry.Showlabel.gameObject);
            entry.Showlabel = search.HistoryPref.transform.Find("viewLabel").GetComponent<UILabel>();
            search.HistoryPref.transform.parent = assets.transform;
            search.gameObject.SetActive(false);
            // The older coupon guide and notice panels (nothing in the code opens them; their handlers take what is shown).
            k.CouponGuidPanel.AddComponent<CouponGuidManager>();
            Engine.Placeholder("NoticePanel", camera.transform).AddComponent<NoticeManger>();
            // The agreement and the registration agreement are prefabs the code makes itself; the latter's two tabs lie
            // each on its own page.
            UnityEngine.Object.DestroyImmediate(scene._userAgreementMgr.gameObject);
            UnityEngine.Object.DestroyImmediate(scene._setMgr._setLoginMgr._setRegisterMgr._registerYSMgr.gameObject);
            RegisterYSMgr terms = ((GameObject)Resources.Load("UI/RegisterYSPanel")).GetComponent<RegisterYSMgr>();
            foreach (UIScrollView tab in new[] { terms.uIScrollView_user, terms.uIScrollView_ys })
                tab.transform.parent = Engine.Placeholder(tab.name + "Page", terms.transform).transform;
            // The older set panel's buttons: log out and the privacy text (SettingOnClick 5 and 2), the register panel's
            // code and register buttons (RegisterOnClick 1 and 0, on one phone and code field); the agreement before
            // registering, the consent (YS3Panel), the forgotten-password panel with its code button's countdown
            // (ForgetPassword 1) and the change-password panel wait hidden.
            SetPanelManager oldSet = m.SetPanel.GetComponent<SetPanelManager>();
            SettingOnClick logout = Engine.Placeholder("CancelLoginBtn", oldSet.PersonalPanel.transform).AddComponent<SettingOnClick>();
            SettingOnClick privacy = Engine.Placeholder("YinShiBtn", oldSet.PersonalPanel.transform).AddComponent<SettingOnClick>();
            (logout.index, logout.LoginPanel, logout.setPanel, privacy.index, privacy.YinShiPanel) = (5, oldSet.LoginPanel, oldSet.PersonalPanel, 2, k.YinShiPanel);
            RegisterOnClick askCode = Engine.Placeholder("getMsgBtn", oldSet.RegisterPanel.transform).AddComponent<RegisterOnClick>();
            RegisterOnClick register = Engine.Placeholder("registerBtn", oldSet.RegisterPanel.transform).AddComponent<RegisterOnClick>();
            (askCode.index, register.mobileLabel, register.getmsgLabel, register.passwordInput) = (1, askCode.mobileLabel, askCode.getmsgLabel, askCode.passwordInput);
            askCode.LoginPanel = register.LoginPanel = oldSet.LoginPanel;
            YS2Mgr agree = Engine.Placeholder("YS2Panel", oldSet.transform).AddComponent<YS2Mgr>();
            (agree.LoginPanel, agree.RegisterPanel) = (oldSet.LoginPanel, oldSet.RegisterPanel);
            pwdMgr forgot = Engine.Placeholder("ForgetPwdPanel", camera.transform).AddComponent<pwdMgr>();
            ForgetPassword countdown = forgot.gameObject.AddComponent<ForgetPassword>();
            (countdown.index, countdown.submitBtnLabel) = (1, forgot.getMsgBtnLabel);
            changPwdOnClick change = Engine.Placeholder("ChangePwdPanel", camera.transform).AddComponent<changPwdOnClick>();
            change.pwdObjs = Enumerable.Range(0, 4).Select(i => Engine.Placeholder("pwdRow" + i, change.transform)).ToArray();
            foreach (GameObject hidden in new[] { agree.gameObject, k.YS3Panel.AddComponent<YS3Mgr>().gameObject, k.YinShiPanel, forgot.gameObject, change.gameObject })
                hidden.SetActive(false);
            // The older background strip makes a tile for each of its eight backgrounds (Resources BG/BGn) and shows the
            // one chosen on the background panel's renderer.
            k.PhotoPanel.AddComponent<CreateBgItem>().BgTexture = Enumerable.Range(1, 8).Select(i => (Texture)Resources.Load("BG/BG" + i)).ToArray();
            k.BGPanel.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
            // The older photo measuring: main's choice panel, then the camera and the result panels beside it (each result
            // input in its own +/- row), both going back to main's choice panel; they wait hidden.
            bodytakeMgr take = m.bodyDetectPanel.AddComponent<bodyDetectMgr>().bodytakePanel.GetComponent<bodytakeMgr>();
            detectFinishMgr measured = take.detectFinishPanel.GetComponent<detectFinishMgr>();
            foreach (MonoBehaviour panel in new MonoBehaviour[] { take, measured })
            {
                panel.transform.SetParent(camera.transform, false);
                UnityEngine.Object.DestroyImmediate((GameObject)panel.GetType().GetField("bodyDetectPanel").GetValue(panel));
                panel.GetType().GetField("bodyDetectPanel").SetValue(panel, m.bodyDetectPanel);
                panel.gameObject.SetActive(false);
            }
            foreach (UIInput input in new[] { measured.shoulderInput, measured.chestInput, measured.ArmInput, measured.waistInput, measured.hipInput, measured.legInput })
            {
                input.transform.SetParent(Engine.Placeholder(input.name + "Row", measured.transform).transform, false);
                input.transform.parent.GetComponent<LabelValueItem>().valueInput = input;
            }
        });
        return camera;
    }

    /// <summary>An admin tool's own scene (getRenderInfo, updatePriceMgr): one object carrying it, its catalogue calls
    /// made afresh on the server given.</summary>
    public static GameObject LaunchTool(string tool, string server, string dataFolder)
    {
        Engine.Init(dataFolder);
        ConstantMgr.domain = server.TrimEnd('/');
        NordedexApi.instance = null;
        GameObject go = null;
        Engine.LoadScene(() => go = new GameObject(tool, typeof(ConstantMgr).Assembly.GetType(tool)));
        return go;
    }

    /// <summary>Carries out one line of input; false on quit. A line the start cannot read is told, with its command's
    /// form, and the session goes on.</summary>
    public static bool Execute(string line, TextWriter output)
    {
        try
        {
            return Carry(line, output);
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is OverflowException || e is InvalidCastException)
        {
            string command = line.Trim().Split(' ')[0];
            output.WriteLine("cannot read \"" + line.Trim() + "\": " + (Forms.ContainsKey(command) ? "it takes the form " + Forms[command] : e.Message));
            return true;
        }
    }

    static readonly Dictionary<string, string> Forms = new Dictionary<string, string> { ["wait"] = "wait seconds", ["click"] = "click [#n/]name",
        ["call"] = "call [item/ or #n/]Type.method [arguments]", ["input"] = "input [item/ or #n/]Type.field text", ["drag"] = "drag name dx dy",
        ["swipe"] = "swipe x0 y0 x1 y1" };

    static bool Carry(string line, TextWriter output)
    {
        string[] parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0 || parts[0].StartsWith("#"))
            return true;
        switch (parts[0])
        {
            case "quit":
                return false;
            case "wait":
                Engine.RunFor(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "show":
                Show(output);
                break;
            case "click":
                // "#n/name" taps the n-th (from 0) of the active objects of that name.
                string name = line.Trim().Substring(6);
                int nth = 0;
                if (name.StartsWith("#") && name.Contains('/'))
                {
                    nth = int.Parse(name.Substring(1, name.IndexOf('/') - 1));
                    name = name.Substring(name.IndexOf('/') + 1);
                }
                GameObject go = AllObjects().Where(o => o.activeInHierarchy && o.name == name).Skip(nth).FirstOrDefault();
                if (go == null)
                    output.WriteLine("no active object named " + line.Trim().Substring(6));
                else
                    UICamera.Click(go);
                break;
            case "call":
                Call(parts[1], parts.Length > 2 ? parts[2] : "", output);
                break;
            case "input":
                Input(parts[1], parts.Length > 2 ? parts[2] : "", output);
                break;
            case "drag":
                Drag(line.Trim().Substring(5), output);
                break;
            case "swipe":
                float[] at = line.Trim().Substring(6).Split(' ').Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                foreach ((TouchPhase phase, int i) in new[] { (TouchPhase.Began, 0), (TouchPhase.Moved, 2), (TouchPhase.Ended, 2) })
                {
                    Engine.SetTouches(new Touch { position = new Vector2(at[i], at[i + 1]), deltaPosition = new Vector2(at[i] - at[0], at[i + 1] - at[1]), phase = phase });
                    Engine.Frame();
                }
                Engine.SetTouches();
                break;
            default:
                output.WriteLine("unknown command: " + parts[0]);
                break;
        }
        Engine.RunFor(0.1f);
        return true;
    }

    static IEnumerable<GameObject> AllObjects()
    {
        return Engine.RootObjects().SelectMany(Tree);
    }

    static IEnumerable<GameObject> Tree(GameObject go)
    {
        yield return go;
        foreach (Transform child in go.transform)
            foreach (GameObject o in Tree(child.gameObject))
                yield return o;
    }

    /// <summary>The component of that type, an active one first (the one the user can see); "item/Type" takes the one
    /// on or under an object named item, or whose object shows a label reading item (one entry of a list); "#n/Type" the
    /// n-th active one (from 0).</summary>
    static Component Find(string typeName, TextWriter output)
    {
        string item = typeName.Contains('/') ? typeName.Substring(0, typeName.LastIndexOf('/')) : null;
        typeName = typeName.Substring(typeName.LastIndexOf('/') + 1);
        int nth = item != null && item.StartsWith("#") ? int.Parse(item.Substring(1)) : -1;
        item = nth >= 0 ? null : item;
        Type type = typeof(ConstantMgr).Assembly.GetType(typeName) ?? typeof(UILabel).Assembly.GetType(typeName);
        if (type == null)
        {
            output.WriteLine("no type " + typeName);
            return null;
        }
        Component[] all = AllObjects().SelectMany(o => o.GetComponents<Component>()).Where(c => type.IsInstanceOfType(c)
            && (item == null || Tree(c.gameObject).Any(o => o.GetComponent<UILabel>() != null && o.GetComponent<UILabel>().text == item)
                || Named(c.transform, item))).ToArray();
        if (nth >= 0)
            all = all.Where(c => c.gameObject.activeInHierarchy).Skip(nth).Take(1).ToArray();
        Component found = all.FirstOrDefault(c => c.gameObject.activeInHierarchy) ?? all.FirstOrDefault();
        if (found == null)
            output.WriteLine("no " + typeName + " in the scene");
        return found;
    }

    /// <summary>t or an object above it is named name, or name is a run of names on t's path ("scrollPanel/Root0/W1002").</summary>
    static bool Named(Transform t, string name)
    {
        string path = "/";
        for (; t != null; t = t.parent)
            path = "/" + t.name + path;
        return path.Contains("/" + name + "/");
    }

    static void Call(string target, string args, TextWriter output)
    {
        int dot = target.LastIndexOf('.');
        Component c = Find(target.Substring(0, dot), output);
        if (c == null)
            return;
        string[] values = args.Length == 0 ? new string[0] : args.Split(' ');
        MethodInfo m = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
            .FirstOrDefault(x => x.Name == target.Substring(dot + 1) && x.GetParameters().Count(p => !p.IsOptional) <= values.Length && x.GetParameters().Length >= values.Length);
        if (m == null)
        {
            output.WriteLine("no method " + target + " taking " + values.Length + " arguments");
            return;
        }
        object[] call = m.GetParameters().Select((p, i) => i < values.Length ? Convert(values[i], p.ParameterType) : p.DefaultValue).ToArray();
        try
        {
            object result = m.Invoke(c, call);
            if (result is System.Collections.IEnumerator routine)
                ((MonoBehaviour)c).StartCoroutine(routine);
        }
        catch (TargetInvocationException e)
        {
            output.WriteLine(target + " threw " + e.InnerException);
        }
    }

    static object Convert(string value, Type type)
    {
        if (type == typeof(string))
            return value;
        if (type.IsEnum)
            return Enum.Parse(type, value);
        if (type == typeof(GameObject))
            return AllObjects().FirstOrDefault(o => o.name == value);
        if (typeof(Component).IsAssignableFrom(type))
            return Find(value, TextWriter.Null);
        return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>A finger drags the scroll view on the object named by (dx, dy) and lets go.</summary>
    static void Drag(string args, TextWriter output)
    {
        string[] parts = args.Split(' ');
        string name = string.Join(" ", parts.Take(parts.Length - 2));
        GameObject go = AllObjects().FirstOrDefault(o => o.activeInHierarchy && o.name == name);
        UIScrollView view = go == null ? null : go.GetComponentInParent<UIScrollView>();
        if (view == null)
        {
            output.WriteLine("no active scroll view named " + name);
            return;
        }
        view.Press(true);
        view.Drag(new Vector2(float.Parse(parts[parts.Length - 2], System.Globalization.CultureInfo.InvariantCulture), float.Parse(parts[parts.Length - 1], System.Globalization.CultureInfo.InvariantCulture)));
        Engine.Frame();
        view.Press(false);
    }

    static void Input(string target, string text, TextWriter output)
    {
        int dot = target.LastIndexOf('.');
        Component c = Find(target.Substring(0, dot), output);
        if (c == null)
            return;
        FieldInfo f = c.GetType().GetField(target.Substring(dot + 1), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        UIInput input = f == null ? null : f.GetValue(c) as UIInput;
        // A slider or scroll bar is moved to the value given.
        if (f != null && f.GetValue(c) is UISlider slider)
        {
            slider.value = float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
            return;
        }
        // The older screens read some fields from the input's label.
        if (f != null && f.GetValue(c) is UILabel label)
        {
            label.text = text;
            return;
        }
        if (input == null)
        {
            output.WriteLine("no UIInput field " + target);
            return;
        }
        input.value = text;
    }

    /// <summary>A panel closes itself: toClose (EasyARMgr's toclose), the help overlays' close button, or the
    /// agreements' back buttons.</summary>
    static bool IsPanel(Type t)
    {
        return t.GetMethod("toClose", BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase) != null || t.GetMethod("ClosehelpBtn_OnClick") != null
            || t == typeof(UserAgreementMgr) || t == typeof(setYSMgr);
    }

    /// <summary>The stand-in's screen: every active object that shows a text, with its path.</summary>
    public static void Show(TextWriter output)
    {
        foreach (GameObject root in Engine.RootObjects())
            Show(root, "", output);
    }

    static void Show(GameObject go, string path, TextWriter output)
    {
        if (!go.activeSelf)
            return;
        // GetComponents, since GetComponent on a placeholder would add what it asks for.
        path = path + "/" + go.name;
        // A panel of the app's (a component that shows and closes itself) is named when it is up.
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            if (mb.GetType().Assembly == typeof(ConstantMgr).Assembly && IsPanel(mb.GetType()))
                output.WriteLine(path + " [" + mb.GetType().Name + "]");
        UILabel label = go.GetComponents<UILabel>().FirstOrDefault();
        if (label != null && label.enabled && !string.IsNullOrEmpty(label.text))
            output.WriteLine(path + ": " + label.text.Replace("\n", "\\n"));
        UIInput input = go.GetComponents<UIInput>().FirstOrDefault();
        if (input != null && !string.IsNullOrEmpty(input.value))
            output.WriteLine(path + " [input]: " + input.value);
        // A picture the app loaded at run time (a texture without an asset name) is shown with its size; one from a
        // bundle (not a blank 4x4 placeholder) with its name too; so is one on a shown mesh out of the cloth layer (the
        // background behind the model).
        MeshRenderer mesh = go.GetComponent<MeshRenderer>();
        bool backdrop = mesh != null && mesh.enabled && go.layer != LayerMask.NameToLayer("cloth") && mesh.sharedMaterial != null;
        foreach (Texture picture in go.GetComponents<UITexture>().Select(p => p.mainTexture).Append(backdrop ? mesh.sharedMaterial.mainTexture : null))
            if (picture != null && picture.name == "")
                output.WriteLine(path + " [picture " + picture.width + "x" + picture.height + "]");
            else if (picture != null && picture.width > 4)
                output.WriteLine(path + " [picture " + picture.name + " " + picture.width + "x" + picture.height + "]");
        // A sprite of an atlas the app loaded at run time (a blank atlas lists none) is shown by name.
        UISprite sprite = go.GetComponents<UISprite>().FirstOrDefault();
        if (sprite != null && sprite.atlas != null && sprite.atlas.spriteList.Contains(sprite.spriteName))
            output.WriteLine(path + " [sprite " + sprite.spriteName + "]");
        // A garment on show (a cloth-layer mesh the app turned on) with its picture and its mesh's size.
        MeshRenderer worn = go.GetComponent<MeshRenderer>();
        if (worn != null && worn.enabled && go.layer == LayerMask.NameToLayer("cloth") && worn.sharedMaterial != null && go.GetComponent<MeshFilter>() != null)
            output.WriteLine(path + " [worn " + (worn.sharedMaterial.mainTexture ?? (UnityEngine.Object)worn.sharedMaterial).name + ", " + go.GetComponent<MeshFilter>().sharedMesh.vertices.Length + " vertices]");
        // A body model on show with its turn (a drag turns its Global bone) and its legs if hidden (under trousers), and
        // an outfit's 360-degree view with the number of the frame it shows (1-18).
        Transform bone = go.GetComponents<ModelRoot>().Any() ? go.transform.Cast<Transform>().FirstOrDefault(t => t.name == "Global") : null;
        if (bone != null)
            output.WriteLine(path + " [model, turned " + (int)Math.Round(bone.localEulerAngles.x) % 360
                + (go.transform.Cast<Transform>().Any(t => t.name == "leg" && !t.gameObject.activeSelf) ? ", legs hidden]" : "]"));
        foreach (frameSelf view in go.GetComponents<frameSelf>().Where(v => v._matchItemSelf != null && v._matchItemSelf._LoadMatchFrameMgr2 != null))
            output.WriteLine(path + " [frame " + (Array.FindIndex(view._matchItemSelf._LoadMatchFrameMgr2._unityDownLoads, d => d != null && d.loadTex != null && d.loadTex == view.frameTexture.mainTexture) + 1) + "]");
        foreach (Transform child in go.transform)
            Show(child.gameObject, path, output);
    }
}
