using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs O1-O9 through the scene the start builds: the older screens (main, Constant, Global) on the
/// catalogue, bundles and outfit list of the server stand-in.
/// </summary>
[Collection("Engine")]
public class Jobs16Tests
{
    /// <summary>The app with the older clothes and outfit grids built, the outfits' pictures loaded. The grids' pools,
    /// flags and views are statics, which a new process starts afresh; a test in this one clears them first. With
    /// noFit, no size of W1001 fits the body; with more, 40 more skirts (W1101-W1140) and, before the shipped outfits,
    /// 12 more outfits of them (W1101_W1121...), enough for the grid and the outfit list to scroll.</summary>
    static AppSession Started(bool noFit = false, bool more = false)
    {
        string data = !noFit && !more ? null : AppSession.Catalogue(root =>
        {
            if (noFit)
                foreach (JsonNode size in root["clothes"].AsArray().First(c => (string)c["itemno"] == "W1001")["clothesSizeList"].AsArray())
                    size["bodylimit"] = "0,1,0,999,0,999,0,999,0,999,0,999,0,999";
            JsonArray clothes = root["clothes"].AsArray(), outfits = root["outfits"].AsArray();
            for (int i = 1; more && i <= 40; i++)
            {
                JsonNode skirt = clothes[4].DeepClone();
                skirt["itemno"] = "W" + (1100 + i);
                clothes.Add(skirt);
            }
            for (int i = 1; more && i <= 12; i++)
            {
                JsonNode outfit = outfits[0].DeepClone();
                outfit["match_ids"] = "F31" + i.ToString("00");
                outfit["pieces"] = new JsonArray("W" + (1100 + i), "W" + (1120 + i));
                outfit["models"] = outfit["pieces"].DeepClone();
                outfits.Insert(i - 1, outfit);
            }
        });
        CreateClothItem.IsFirstCreate = CreateMatchItem.IsFirstCreate = false;
        foreach (var pool in new[] { CreateClothItem.curManagerActiveList, CreateClothItem.curManagerFreeList, CreateMatchItem.curMatchActiveList,
            CreateMatchItem.curMatchFreeList, CreateMatchItem.curMatchBuyActiveList, CreateMatchItem.curMatchBuyFreeList })
            pool.Clear();
        MatchManager.matchshowbackList.Clear();
        MatchLinkManager.matchlinkbackList.Clear();
        CreateMatchItem.matchType = 0;
        // Other tests point the catalogue and atlases elsewhere; the start points the shop's addresses at its server.
        Constant.ClothDataURL = Constant.MatchDataURL = "https://shop.example/ios/data/config/";
        Constant.AltasURL = Constant.DTAltasURL = "https://shop.example/ios/data/app_unity5_data/";
        MatchManager.G_curPreLinkFlag = Global.preLinkStateFlags.MatchStateFlg;
        AppSession app = new AppSession(data);
        Assert.True(app.Until(() => CreateClothItem.IsFirstCreate && CreateMatchItem.IsFirstCreate
            && Global.MatchItemAll[0, 0].Where(card => card.activeSelf).All(card => card.GetComponent<MatchItemManager>().bundle != null)));
        return app;
    }

    static string Records(AppSession app)
    {
        string log = Path.Combine(app.Data, "server", "records.log");
        return File.Exists(log) ? File.ReadAllText(log) : string.Empty;
    }

    /// <summary>The lines of the screen under one object, e.g. "ClothMenu".</summary>
    static string[] Under(string screen, string root)
    {
        return screen.Split('\n').Where(l => l.StartsWith("/Main Camera/" + root + "/")).ToArray();
    }

    /// <summary>The cloth added to the basket from its detail card, the card closed again.</summary>
    static void ToBasket(AppSession app, string cloth)
    {
        app.Run("call ClothMenu/scrollPanel/Root0/" + cloth + "/ClothItemClick.ClothItemOnClick", "replies", "call " + cloth + "_detail/DetailToggleClick.OnClick", "click DetailBack");
    }

    [Fact]
    public void O1_MainsButtonsSwitchTheScreensAndTheSexButtonRebuildsThemForMen()
    {
        using (AppSession app = Started())
        {
            Assert.Contains("/Main Camera/MatchPanel/ScrollPanel/Root0/W1001_W1004/", app.Run("show"));
            Assert.Empty(Under(app.Run("click HomeBtn", "show"), "MatchPanel"));
            main m = FindObjMgr.getMain();
            Assert.Equal(main.HomeState, m.curMainState);
            Assert.True(m.Doll.activeSelf);
            // The basket slides up and back; the clothes screen hides home and the model.
            app.Run("click basketBtn");
            Assert.Equal(0f, m.BasketPanel.transform.localPosition.y);
            app.Run("click basketbackBtn");
            Assert.NotEqual(0f, m.BasketPanel.transform.localPosition.y);
            app.Run("click AddCloth");
            Assert.Equal(main.ClothState, m.curMainState);
            Assert.True(m.ClothPanel.activeSelf);
            Assert.False(m.HomePanel.activeSelf || m.Doll.activeSelf);

            app.Run("click matchsexBtn", "click MatchBtn", "replies");
            Assert.Equal(1, PlayerPrefs.GetInt("sexhistory"));
            string men = app.Run("show");
            Assert.Contains("/Main Camera/MatchPanel/ScrollPanel/Root1/M2001_M2004/", men);
            Assert.DoesNotContain("/Main Camera/MatchPanel/ScrollPanel/Root0/", men);
        }
    }

    [Fact]
    public void O2_ATypeAndASearchLayOutOnlyTheirClothesAndTheSearchIsKept()
    {
        using (AppSession app = Started(more: true))
        {
            // The first three rows are on screen, the sold-out W1006 moved last; drags bring the later rows on with their
            // pictures, down to Load All's row (the tiles past it wait), and once it is tapped the rest, W1006 last.
            string all = app.Run("click AddCloth", "replies", "show");
            Assert.Equal(new[] { "W1001", "W1002", "W1003", "W1004", "W1005", "W1101" }, Under(all, "ClothItemPanel/ClothMenu").Where(l => l.Contains("Price")).Select(l => l.Split('/')[6]));
            string grid = "ClothItemPanel/ClothMenu/scrollPanel/Root0/";
            Assert.Contains(Under(app.Run("drag W1001 0 5000", "replies", "show"), grid + "W1119"), l => l.EndsWith("[sprite 01_W1119]"));
            string loadAll = app.Run("drag W1119 0 6000", "replies", "show");
            Assert.Contains(Under(loadAll, grid + "W1137"), l => l.EndsWith("[sprite 01_W1137]"));
            Assert.Empty(Under(loadAll, grid + "W1140"));
            Assert.InRange(FindObjMgr.getMain().ClothMenu.GetComponent<CreateClothItem>().LoadAllBtn.transform.position.y, -2f, 2f);
            string rest = app.Run("call CreateClothItem.LoadAll_OnClick", "drag W1137 0 1500", "replies", "show");
            Assert.Contains(Under(rest, grid + "W1140"), l => l.EndsWith("[sprite 01_W1140]"));
            Assert.Contains(Under(rest, grid + "W1006"), l => l.EndsWith("[sprite 01_W1006]"));
            // A tile turned away while over 20 price requests were out asks again once a type has cleared them.
            string again = app.Run("call TypeOnClick.OnClick", "click type_0", "call CreateClothItem.LoadAll_OnClick", "drag W1001 0 12500", "replies", "show");
            Assert.Contains(Under(again, grid + "W1140"), l => l.EndsWith("ClothItemPriceLabel: ￥ 159"));

            // A type and a search, each chosen with the grid dragged down, show their hits from the grid's top.
            string trousers = app.Run("call TypeOnClick.OnClick", "click type_3", "replies", "show");
            Assert.Equal(new[] { "/Main Camera/ClothItemPanel/ClothMenu/scrollPanel/Root0/W1004" }, Under(trousers, "ClothItemPanel/ClothMenu").Where(l => l.Contains("Price")).Select(l => l.Substring(0, l.IndexOf("/clothitem"))));
            Assert.Contains(Under(trousers, grid + "W1004"), l => l.EndsWith("[sprite 01_W1004]"));

            string tees = app.Run("drag W1004 0 3000", "call SearchPanelManager.ToSearch_OnClick", "input SearchPanelManager.SearchInput T恤", "call SearchPanelManager.Search_OnClick", "replies", "show");
            Assert.Contains("搜索成功!", tees);
            Assert.Equal(new[] { "/Main Camera/ClothItemPanel/ClothMenu/scrollPanel/Root0/W1001" }, Under(tees, "ClothItemPanel/ClothMenu").Where(l => l.Contains("Price")).Select(l => l.Substring(0, l.IndexOf("/clothitem"))));
            string none = app.Run("call SearchPanelManager.ToSearch_OnClick", "input SearchPanelManager.SearchInput 毛衣", "call SearchPanelManager.Search_OnClick", "show");
            Assert.Contains("无搜索结果!", none);
            Assert.Contains(Under(none, grid + "W1001"), l => l.EndsWith("[sprite 01_W1001]"));
            Assert.Equal("T恤_毛衣", PlayerPrefs.GetString("searchhistory"));

            // The oldest word tapped fills the box and becomes the newest; the other's X drops it.
            Assert.Contains("/Main Camera/SearchPanel/SearchInput [input]: T恤", app.Run("click HistoryPref(Clone)", "show"));
            Assert.Equal("毛衣_T恤", PlayerPrefs.GetString("searchhistory"));
            app.Run("call 毛衣/HistoryItem.X_OnClick");
            Assert.Equal("T恤", PlayerPrefs.GetString("searchhistory"));
        }
    }

    [Fact]
    public void O3_ACardShowsTheClothItsSizesColoursAndCloseUpsAndIsRecorded()
    {
        using (AppSession app = Started())
        {
            string card = app.Run("click AddCloth", "replies", "call ClothMenu/scrollPanel/Root0/W1002/ClothItemClick.ClothItemOnClick", "replies", "call DetailViewShow.OnClick", "replies", "show");
            // The name loses its spaces, as the card's code asks.
            Assert.Contains("W1002_detail/LabelName: 条纹长袖衬衫StripedShirt", card);
            Assert.Matches("W1002_detail/LabelPrice: [¥￥] 149", card);
            Assert.Contains("W1002_detail/SizeRoot/SizeBtn_L/Labelself: L", card);
            // The first card, once scaled in, brings up its help.
            Assert.True(app.Until(() => !Global.JudgeNeedHelp("clothdetail")));
            Assert.Contains("W1002_detail/ColorRoot/ColorPrefab(Clone) [sprite 02_W1002]", card);
            Assert.Contains("/DParent/1 [sprite W1002_dt_0]", card);
            Assert.True(app.Until(() => Records(app).Contains("\"itemno\":\"W1002\"")));
            Assert.DoesNotContain("W1002_detail", app.Run("click DetailBack", "show"));
            // A sold-out cloth's card switches its price off, and the screen lists none.
            Assert.DoesNotContain("W1006_detail/LabelPrice", app.Run("call ClothMenu/scrollPanel/Root0/W1006/ClothItemClick.ClothItemOnClick", "replies", "show"));
        }
    }

    [Fact]
    public void O4_TheCardPutsClothesInTheBasketAndTakesThemOut()
    {
        using (AppSession app = Started())
        {
            app.Run("click AddCloth", "replies");
            ToBasket(app, "W1002");
            ToBasket(app, "W1004");
            string basket = app.Run("show");
            Assert.Contains("/Main Camera/CreateBasketItemObj/Root0/W1004/SizeBtn/LabelSize: 25", basket);
            Assert.Contains("/Main Camera/CreateBasketViewObj/Root0/W1002 [sprite 01_W1002]", basket);

            ToBasket(app, "W1002");
            string home = app.Run("click ToBasketButton", "replies", "show");
            Assert.Contains("/Main Camera/basketNumLabel2: 1", home);
            Assert.DoesNotContain("Root0/W1002", home);
            Assert.Single(Global.G_ClothBasketListArr[0]);
        }
    }

    [Fact]
    public void O5_ABasketClothIsRenderedOnTheServerAndWornWithItsMaps()
    {
        using (AppSession app = Started())
        {
            // A try-on on the fitting tab first: the strip's first try-on still renders and dresses its own cloth.
            app.Run("call FirstYSMgr.okBtn_OnClick", "call mainMgr.goodsBtn_OnClick", "replies", "call W1003/goodsItemSelf.Btn_OnClick", "replies", "call goodsDetailSelf.detailfitBtn_OnClick");
            Assert.True(app.Until(() => FindObjMgr.getConstantMgr()._fittingMgr.upCloth != null));
            app.Run("click HomeBtn", "click AddCloth", "replies");
            ToBasket(app, "W1002");
            ToBasket(app, "W1004");
            // With the fitting tab opened over the home, the strip's try-on still dresses the older screens' model.
            app.Run("click ToBasketButton", "call mainMgr.fitBtn_OnClick", "call CreateBasketItemObj/Root0/W1002/ClothItemClick.OnClick");
            Assert.True(app.Until(() => Global.mainState == 3));
            Assert.True(app.Until(() => Global.mainState == 1));
            // The older screens' model on show wears it; a swipe then turns the fitting tab's.
            Assert.Contains("/ModelRoot/model_0_A(Clone)/Global/clothwww [worn W1002_color_01, 24 vertices]", app.Run("show"));
            Assert.Same(FindObjMgr.getMain().Doll.transform, FindObjMgr.getMain().getclothwww().transform.parent.parent);
            Assert.Contains("[model, turned 40]", app.Run("swipe 300 1000 340 1000", "show"));
            // Trousers tried on from the home, the fitting tab opened while they render: the older model wears both with its legs
            // hidden, the fitting model stays bare with its legs shown, and a swipe still turns it.
            app.Run("click HomeBtn", "call CreateBasketItemObj/Root0/W1004/ClothItemClick.OnClick", "call mainMgr.fitBtn_OnClick");
            Assert.Equal(2, Global.mainState);
            Assert.True(app.Until(() => Global.mainState == 1));
            string both = app.Run("swipe 300 1000 340 1000", "show");
            Assert.Contains("[model, turned 90, legs hidden]", both);
            Assert.Contains("/ModelRoot/model_0_A(Clone)/Global/cube_ku [worn W1004_color_01, 24 vertices]", both);
            Assert.Contains("[model, turned 80]", both);
            // The normal map was cached beside the colour map.
            Assert.True(File.Exists(Application.persistentDataPath + "/temp/W1002/W1002_nmap.unity3d"));
            Assert.True(File.Exists(Application.persistentDataPath + "/temp/W1002/W1002_color_01.unity3d"));
            // The strip's try-on asked for its cloth's server id; a goods tab try-on after it asks for none.
            Assert.Equal("1", GlobalData.clothinfo.Split('|')[3]);
            app.Run("call mainMgr.goodsBtn_OnClick", "replies", "call W1001/goodsItemSelf.Btn_OnClick", "replies", "call goodsDetailSelf.detailfitBtn_OnClick");
            Assert.Equal("W1001|0|0", string.Join("|", GlobalData.clothinfo.Split('|')[1..4]));
        }
    }

    [Fact]
    public void O6_TheSizeAndColourWindowDressesTheWornClothAgainInTheChosenColour()
    {
        using (AppSession app = Started(true))
        {
            // "Buy outfit" first puts W1001 in the basket with no size; the strip still follows the cloth added later.
            app.Run("call W1001_W1004/MatchItemAssetmanger.OnClick", "replies", "call main.matchbuyBtn_OnClick", "click AddCloth", "replies");
            ToBasket(app, "W1002");
            app.Run("click ToBasketButton", "call CreateBasketItemObj/Root0/W1002/ClothItemClick.OnClick");
            Assert.True(app.Until(() => FindObjMgr.getMain().getclothwww() != null && Global.mainState == 1));

            string window = app.Run("click menuskuBtn", "show");
            Assert.Contains("/Main Camera/SKUWindow/NameLabel: 条纹长袖衬衫 Striped Shirt", window);
            Assert.Contains("/Main Camera/SKUWindow/SizeRoot/SizeBtn_M/Labelself: M", window);

            Assert.Contains("/Main Camera/CreateBasketItemObj/Root0/W1002/SizeBtn/LabelSize: M", app.Run("click SizeBtn_M", "show"));
            app.Run("click #1/ColorPrefab(Clone)", "call main.TryCloth_OnClick");
            Assert.True(app.Until(() => Global.mainState == 1 && app.Run("show").Contains("clothwww [worn W1002_color_02")));
            Assert.Equal(1, Global.getClothfromClothItemArr("W1002").GetComponent<cloth_attribute>().selfSizeId);
            string dressed = app.Run("show");
            Assert.Contains("/Main Camera/CreateBasketItemObj/Root0/W1002 [sprite 02_W1002]", dressed);
            // Dressed again in the size chosen, the cloth is still worn: its size button stays.
            Assert.Contains("/Main Camera/CreateBasketItemObj/Root0/W1002/SizeBtn/LabelSize: M", dressed);
        }
    }

    [Fact]
    public void O7_AnOutfitIsShownItsClothLinksToItsOutfitsAndBackAndItIsBookmarked()
    {
        using (AppSession app = Started(more: true))
        {
            app.Run("call FirstYSMgr.okBtn_OnClick");
            app.LogIn();
            app.Run("replies");

            string grid = app.Run("show");
            Assert.Contains(Under(grid, "MatchPanel/ScrollPanel/Root0/W1001_W1004"), l => l.EndsWith("/selfTexture [picture W1001_W1004 64x64]"));
            Assert.Contains(Under(grid, "MatchPanel/ScrollPanel/Root0/W1001_W1004"), l => l.Contains("/BuyRoot/W1004_buy [picture W1004 "));
            Assert.True(File.Exists(Application.persistentDataPath + "/temp/match_icon/A1W1001_W1004.unity3d"));
            Assert.All(CreateMatchItem.curMatchBuyActiveList.Where(b => b.activeSelf), b => Assert.Equal(Vector3.one, b.transform.localScale));
            // A drag brings the later outfits (the first of the catalogue comes last) on screen with their pictures.
            Assert.DoesNotContain(Under(grid, "MatchPanel/ScrollPanel/Root0"), l => l.Contains("W1101_W1121"));
            app.Run("drag W1001_W1004 0 3000");
            Assert.True(app.Until(() => Under(app.Run("show"), "MatchPanel/ScrollPanel/Root0/W1101_W1121").Any(l => l.EndsWith("/selfTexture [picture W1101_W1121 64x64]"))));
            app.Run("drag W1101_W1121 0 -3000");

            // A swatch shows its cloth's name from the shop; the buy button opens the cloth's shop page.
            app.Run("call W1002_buy/MatchBuyOnClick.OnClick");
            Assert.True(app.Until(() => Under(app.Run("show"), "MatchPanel/ScrollPanel/Root0/W1002_W1005").Any(l => l.EndsWith("/ClothLabel: 条纹长袖衬衫 Striped Shirt"))));
            app.Run("call W1002_W1005/MatchItemAssetmanger.Buy_OnClick");
            Assert.Equal(app.Server.Base + "/app/pcbuy.html?goods_id=W1002", Engine.OpenedURLs.Last());

            // A cloth's card lists its outfits; back on the card, then Home, the outfit tab lists them all again.
            app.Run("click AddCloth", "replies", "call ClothMenu/scrollPanel/Root0/W1004/ClothItemClick.ClothItemOnClick", "replies", "click DetailMatchLink", "replies");
            Assert.DoesNotContain(Under(app.Run("show"), "MatchPanel"), l => l.Contains("W1002_W1005"));
            string all = app.Run("call MatchLinkManager.matchlinkback_OnClick", "click HomeBtn", "click MatchBtn", "replies", "show");
            Assert.Contains(Under(all, "MatchPanel"), l => l.Contains("/W1002_W1005/"));

            string shown = app.Run("call W1001_W1004/MatchItemAssetmanger.OnClick", "replies", "call W1004/MatchPointManager.OnClick", "show");
            Assert.Contains("/Main Camera/MatchShowPanel/showtexture [picture W1001_W1004 64x64]", shown);
            Assert.Contains("/Main Camera/MatchShowPanel/MatchSKU/NameLabel: 高腰牛仔裤 High-rise Jeans", shown);

            string linked = app.Run("call MatchSKU.MatchLink_OnClick", "replies", "show");
            Assert.DoesNotContain("MatchShowPanel", linked);
            Assert.DoesNotContain(Under(linked, "MatchPanel"), l => l.Contains("W1002_W1005"));
            string back = app.Run("call MatchLinkManager.matchlinkback_OnClick", "replies", "show");
            Assert.Contains("/Main Camera/MatchShowPanel/MatchSKU/NameLabel: 高腰牛仔裤 High-rise Jeans", back);

            Assert.Contains("已成功收藏！", app.Run("call MatchShowManager.matchshowCollect_OnClick", "show"));
            Assert.Equal("W1001_W1004", PlayerPrefs.GetString("matchcollect0"));
            Assert.True(app.Until(() => Records(app).Contains("\"fcollect_match\":\"W1001_W1004\"")));

            // Linked again and on to all outfits, the cards back in the pool keep no buttons; a copied outfit of six cloths is put on whole.
            app.Run("call MatchSKU.MatchLink_OnClick", "replies", "call MatchManager.LinkToMatchAllBtn_OnClick", "replies");
            Assert.All(CreateMatchItem.curMatchFreeList, card => Assert.Equal(0, card.GetComponent<MatchItemAssetmanger>().BuyRoot.childCount));
            app.Run("call MatchManager.PCCopy2 W1001_W1002_W1003_W1004_W1005_W1006");
            Assert.Equal("W1006", FindObjMgr.getConstant().MatchManager.GetComponent<MatchManager>().curRenderClassList.Last().usedItem.name);
        }
    }

    [Fact]
    public void O8_TheBodyFaceAndSettingsPanelsOpenAndCloseAgain()
    {
        using (AppSession app = Started())
        {
            // The fitting tab's model is turned by a swipe, then the home's; each older panel, opened over the fitting tab
            // after another swipe, turns the home's model to its front (turned 90) and leaves the fitting model's turn.
            string OverTheFittingTab(string tap)
            {
                string shown = app.Run("swipe 300 1000 360 1000", "call mainMgr.fitBtn_OnClick", tap, "show");
                Assert.Contains("[model, turned 90]", shown);
                Assert.Contains("[model, turned 40]", shown);
                return shown;
            }
            app.Run("call FirstYSMgr.okBtn_OnClick", "call mainMgr.fitBtn_OnClick", "swipe 300 1000 340 1000", "click HomeBtn");
            OverTheFittingTab("click bodyBtn");
            Assert.True(FindObjMgr.getMain().BodyPanel.activeSelf);
            OverTheFittingTab("click bodyBtn");
            Assert.False(FindObjMgr.getMain().BodyPanel.activeSelf);
            Assert.Equal(main.HomeState, FindObjMgr.getMain().curMainState);

            // The face panel turns the model to its front.
            string face = OverTheFittingTab("call FacePanelManager.tofaceBtn_OnClick");
            Assert.Contains("[FacePanelManager]", face);
            Assert.Contains("/ModelRoot/model_0_A(Clone) [model, turned 90]", face);
            Assert.Contains("DialogPanel(Clone)/CancelBtn: 不保存", app.Run("call FacePanelManager.facebackBtn_OnClick", "show"));
            Assert.DoesNotContain("[FacePanelManager]", app.Run("click CancelBtn", "show"));
            Assert.True(FindObjMgr.getMain().HomePanel.activeSelf);

            // The body panel's thin preset, with the fitting tab opened over the panel, shapes the older model (161.25 cm).
            app.Run("click bodyBtn", "call mainMgr.fitBtn_OnClick", "click BodyThinBtn");
            Assert.Equal(161.25f / 166f, FindObjMgr.getMain().Doll.transform.Find("Global").localScale.x, 3);
            app.Run("click bodyBtn", "click SetBtn");
            Assert.True(FindObjMgr.getMain().SetPanel.activeSelf);
            // Over the settings, and after their sex button, swipes turn the fitting model (40 on to 80).
            Assert.Contains("[model, turned 80]", app.Run("swipe 300 1000 320 1000", "click SetSexBtn", "swipe 300 1000 320 1000", "show"));
        }
    }

    [Fact]
    public void O9_ACouponGuideAndANoticeShowAndOpenTheirLinks()
    {
        using (AppSession app = Started())
        {
            string site = app.Server.Base;
            string notice = app.Run("call NoticeManger.setShow v2|新品上架|" + site + "/app/notice.html|去看看|false", "call NoticeManger.OKBtn_OnClick", "show");
            Assert.Contains("/Main Camera/NoticePanel/NoticeLabel: 新品上架", notice);
            Assert.Equal("v2", PlayerPrefs.GetString("noticeversion"));

            // The guide's picture is one the server stand-in serves (a background's).
            app.Run("call CouponGuidManager.init Constant 0_" + site + "/assets/nordedex4d/bg/bg01.jpg|" + site + "/app/coupon.html", "replies");
            Assert.Contains("/Main Camera/CouponGuidPanel/GuidTexture [picture 64x64]", app.Run("show"));
            Assert.True(File.Exists(Application.persistentDataPath + "/temp/coupon/bg01.jpg"));
            Assert.DoesNotContain("CouponGuidPanel", app.Run("call CouponGuidManager.OK_Click", "show"));
            Assert.Equal(new[] { site + "/app/notice.html", site + "/app/coupon.html" }, Engine.OpenedURLs);
        }
    }

    [Fact]
    public void TheCardigansCatalogueLogicMakesItACoatWornOverTheShirt()
    {
        using (AppSession app = Started())
        {
            Assert.Equal(Global.TypeFlags.KS, Global.G_ClothArr[0][0].First(c => c.cloth_id == "W1003").curTypeFlag);
            app.Run("click AddCloth", "replies");
            ToBasket(app, "W1002");
            ToBasket(app, "W1003");
            app.Run("click ToBasketButton", "call CreateBasketItemObj/Root0/W1002/ClothItemClick.OnClick");
            Assert.True(app.Until(() => FindObjMgr.getMain().getclothwww() != null && Global.mainState == 1));
            app.Run("call CreateBasketItemObj/Root0/W1003/ClothItemClick.OnClick");
            Assert.True(app.Until(() => FindObjMgr.getMain().getclothCoat() != null && Global.mainState == 1));
            string worn = app.Run("show");
            Assert.Contains("/Global/clothCoat [worn W1003_K_color_01", worn);
            Assert.Contains("/Global/clothwww [worn W1002_color_01", worn);
        }
    }
}
