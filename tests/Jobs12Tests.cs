/*
 * Drives the app through xUnit facts. Each fact opens its own AppSession in a using block, so the
 * session is disposed at the end, and passes the consent panel with Consented. It then scripts
 * taps, swipes, text input and waits through app.Run, whose returned text includes the screen dump
 * that "show" produces. Assertions read that dump line by line, together with PlayerPrefs, the
 * URLs in Engine.OpenedURLs, managers reached through FindObjMgr and the server's log read by
 * Records. The class sits in the "Engine" collection, so xUnit never runs its facts in parallel
 * with other members of that collection.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs N3-N10 through the scene the start builds: tabs and model, the clothes list (by sex, paged,
/// by category, by keyword), a cloth's detail, the try-on basket, fitting a cloth, buying.
/// </summary>
[Collection("Engine")]
public class Jobs12Tests
{
    /// <summary>The app past the consent panel, on the shipped catalogue or, with bigCatalogue, on one with 19 more
    /// women's T-shirts (W1101-W1119: 25 women's clothes, two pages).</summary>
    static AppSession Consented(bool bigCatalogue = false)
    {
        // With bigCatalogue false the session is given null, which means the shipped catalogue.
        // Otherwise AppSession.Catalogue gets a callback that edits the catalogue's JSON root.
        AppSession app = new AppSession(!bigCatalogue ? null : AppSession.Catalogue(root =>
        {
            JsonArray clothes = root["clothes"].AsArray();
            // First throws if W1001 is absent, so the big catalogue needs that shipped T-shirt as
            // the template for every copy.
            JsonNode tee = clothes.First(c => (string)c["itemno"] == "W1001");
            // i runs from 1 to 19, so exactly 19 copies are added. Together with the six shipped
            // women's clothes that makes the 25 the paging facts count.
            for (int i = 1; i < 20; i++)
            {
                // Each copy is a deep clone, so changing its itemno and shortname leaves W1001
                // itself untouched.
                JsonNode c = tee.DeepClone();
                // The "00" format pads to two digits: i = 1 gives W1101 and i = 19 gives W1119, so
                // the new numbers sort in order as text.
                c["itemno"] = "W11" + i.ToString("00");
                c["shortname"] = "T恤" + i;
                clothes.Add(c);
            }
        }));
        // The consent panel's manager must exist before its OK button can be called. Until polls
        // for it, and the assert fails the fact if it never appears.
        Assert.True(app.Until(() => UnityEngine.Object.FindObjectOfType<FirstYSMgr>() != null));
        // After this tap the app is in the state every fact starts from. The caller owns the
        // returned session and disposes it.
        app.Run("call FirstYSMgr.okBtn_OnClick");
        return app;
    }

    static string Records(AppSession app)
    {
        string log = Path.Combine(app.Data, "server", "records.log");
        // A missing log reads as an empty string rather than throwing. Contains checks then fail
        // and DoesNotContain checks pass before the first record is written.
        return File.Exists(log) ? File.ReadAllText(log) : string.Empty;
    }

    [Fact]
    public void N3_TabsOpenTheirScreensADragTurnsTheModelAndTheSexSwitchesBothWays()
    {
        using (AppSession app = Consented())
        {
            // The fitting screen's manager appears in brackets in the dump once fitBtn has opened
            // it.
            Assert.Contains("[FittingMgr]", app.Run("call mainMgr.fitBtn_OnClick", "show"));
            // Waits until the loading panel is hidden, so the swipe that follows is made only
            // after loading ends.
            Assert.True(app.Until(() => !FindObjMgr.getConstantMgr()._loadMgr.gameObject.activeSelf));
            // The model on show turns.
            Assert.Contains("/ModelRoot/model_0_A(Clone) [model, turned 40]", app.Run("swipe 300 1000 340 1000", "show"));
            // In trousers, after a visit to the older home, it keeps its legs hidden and the outfit tab brings it back to its front.
            app.Run("call mainMgr.goodsBtn_OnClick", "replies", "call W1004/goodsItemSelf.Btn_OnClick", "replies", "call goodsDetailSelf.detailfitBtn_OnClick");
            // kuCloth is set once the jeans W1004, chosen from their detail, are worn. The steps
            // after this start with trousers on.
            Assert.True(app.Until(() => FindObjMgr.getConstantMgr()._fittingMgr.kuCloth != null));
            // The older outfit screen's sex button builds the older model hidden; the fitting model keeps its legs hidden.
            Assert.Contains("[model, turned 40, legs hidden]", app.Run("click matchsexBtn", "show"));
            // That button again (back to the woman); the personal centre, opened over the older home (its model turned by a
            // swipe), closes turning the fitting model.
            string me = app.Run("click matchsexBtn", "click HomeBtn", "swipe 300 1000 340 1000", "call mainMgr.meBtn_OnClick", "call SetMgr.backBtn_OnClick", "show");
            // The fitting model is back at its front (turned 0) and still has its legs hidden.
            Assert.Contains("[model, turned 0, legs hidden]", me);
            // This second line is the older home's model, which the swipe turned.
            Assert.Contains("[model, turned 50]", me);
            // Turned again, it is brought back to its front by the outfit tab after the older home.
            Assert.Contains("[model, turned 0, legs hidden]", app.Run("swipe 300 1000 340 1000", "click HomeBtn", "call mainMgr.matchBtn_OnClick", "call mainMgr.fitBtn_OnClick", "show"));
            // The jeans unticked in the clothes list after a visit to the older home come off it, and its legs show.
            string bare = app.Run("click HomeBtn", "call mainMgr.goodsBtn_OnClick", "call W1004/goodsItemSelf.toggleBtn_OnClick", "call mainMgr.fitBtn_OnClick", "show");
            // Turned 0 with no legs-hidden mark: the legs show once the jeans are off.
            Assert.Contains("[model, turned 0]", bare);
            Assert.DoesNotContain("W1004_K [worn", bare);

            // Switches to the man. The wait comes before the stored preference is read.
            app.Run("call mainMgr.sexBtn_OnClick", "wait 1");
            // sexhistory holds 1 after the switch to the man and 0 after the switch back, as the
            // two checks show.
            Assert.Equal(1, PlayerPrefs.GetInt("sexhistory"));
            Assert.Contains("[MatchMgr]", app.Run("call mainMgr.matchBtn_OnClick", "show"));
            // The men's list holds M2001 and no card whose item number starts with W.
            string men = app.Run("call mainMgr.goodsBtn_OnClick", "replies", "show");
            Assert.Contains("_goodsMgr/mUIScrollView/ItemRootTrans/M2001/nameLabel: 圆领T恤", men);
            Assert.DoesNotContain("_goodsMgr/mUIScrollView/ItemRootTrans/W", men);

            // The personal centre's sex switch goes back to the woman. The same dump carries the
            // settings screen and the goods list rebuilt with women's clothes.
            string women = app.Run("call mainMgr.meBtn_OnClick", "call SetMgr.sexswitchBtn_OnClick", "replies", "show");
            Assert.Contains("[SetMgr]", women);
            Assert.Contains("sexLabel: 女", women);
            Assert.Contains("_goodsMgr/mUIScrollView/ItemRootTrans/W1001/nameLabel", women);
            Assert.Equal(0, PlayerPrefs.GetInt("sexhistory"));

            // After the older sex button (to the man) the sex button switches the woman on show to the man; after the older
            // one again (to the woman) the fitting tab shows the woman, and after the sex button (to the man) the older home the man.
            app.Run("click HomeBtn", "click SexButton", "call mainMgr.sexBtn_OnClick", "wait 1");
            // Doll is the model on show, and its clone name tells which sex's model was built.
            Assert.Equal("model_1_A(Clone)", FindObjMgr.getMainMgr().Doll.name);
            app.Run("click SexButton", "call mainMgr.fitBtn_OnClick");
            Assert.Equal("model_0_A(Clone)", FindObjMgr.getMainMgr().Doll.name);
            app.Run("call mainMgr.sexBtn_OnClick", "wait 1", "click HomeBtn");
            Assert.Equal("model_1_A(Clone)", FindObjMgr.getMain().Doll.name);
        }
    }

    [Fact]
    public void N4_TheListShowsTwentyAndDraggingToItsEndBringsTheNextPageThenNoMore()
    {
        using (AppSession app = Consented(true))
        {
            // The first page holds 20 cards: the six shipped clothes plus W1101-W1114. So W1114 is
            // the last card shown and W1115 is absent.
            string first = app.Run("call mainMgr.goodsBtn_OnClick", "replies", "show");
            Assert.Contains("_goodsMgr/mUIScrollView/ItemRootTrans/W1114/nameLabel: T恤14", first);
            Assert.DoesNotContain("W1115", first);
            // The items on screen show their pictures, fetched from the server stand-in.
            Assert.True(app.Until(() => app.Run("show").Contains("_goodsMgr/mUIScrollView/ItemRootTrans/W1001/mainTex [picture 64x64]")));
            // Setting the scroll bar to 1 puts the list at its end. The drag then brings page 2,
            // W1115-W1119.
            string next = app.Run("input GoodsMgr.scrollBar 1", "drag mUIScrollView 0 400", "replies", "show");
            Assert.Contains("_goodsMgr/mUIScrollView/ItemRootTrans/W1119/nameLabel: T恤19", next);
            // Counts one nameLabel line per card under ItemRootTrans: 20 + 5 = 25.
            Assert.Equal(25, next.Split('\n').Count(l => l.Contains("/_goodsMgr/mUIScrollView/ItemRootTrans/") && l.Contains("/nameLabel:")));
            // A further drag at the end, with no page left, adds nothing.
            string end = app.Run("input GoodsMgr.scrollBar 1", "drag mUIScrollView 0 4400", "replies", "show");
            Assert.Equal(25, end.Split('\n').Count(l => l.Contains("/_goodsMgr/mUIScrollView/ItemRootTrans/") && l.Contains("/nameLabel:")));
            // Page 2's items, dragged on screen, show their pictures too.
            Assert.All(new[] { "W1115", "W1119" }, item => Assert.Contains("ItemRootTrans/" + item + "/mainTex [picture 64x64]", end));
            // IsCanRefresh is false once the last page is in.
            Assert.False(FindObjMgr.getConstantMgr()._refreshGoodsMgr.IsCanRefresh);
        }
    }

    [Fact]
    public void N5_ACategoryListsItsClothesUnderItsTagAndClosingTheTagListsAll()
    {
        using (AppSession app = Consented())
        {
            // Opens the type menu and picks the large class 下装. Only its small classes are then
            // listed.
            string menu = app.Run("call mainMgr.goodsBtn_OnClick", "replies", "call GoodsMgr.goodsTypeBtn_OnClick", "call 下装/largeClassSelf.Btn_OnClick", "show");
            // The large-class row includes 全部. 开衫 belongs to another large class, so it is not
            // listed.
            Assert.Contains("TypeRoot_large/largeClassItemPref(Clone)/viewLabel: 全部", menu);
            Assert.Contains("TypeRoot_small/smallClassItemPref(Clone)/viewLabel: 半身裙", menu);
            Assert.DoesNotContain("viewLabel: 开衫", menu);

            // Picking a small class closes the type menu and shows its name as a tag above the
            // list.
            string trousers = app.Run("call 裤子/smallClassSelf.OnClick", "replies", "show");
            Assert.DoesNotContain("[GoodsTypeMgr]", trousers);
            Assert.Contains("typeTagRoot/tagItempref(Clone)/tagLabel: 裤子", trousers);
            // Split('/')[5] is the card's item number when the line starts with a slash and has
            // one root segment before _goodsMgr. The expected array also checks the cards' order.
            Assert.Equal(new[] { "W1004", "W1006" }, trousers.Split('\n').Where(l => l.Contains("/_goodsMgr/mUIScrollView/ItemRootTrans/") && l.Contains("/nameLabel:")).Select(l => l.Split('/')[5]));

            // The tag's X button clears the filter. No tag is left, and the full list, with W1001,
            // returns.
            string all = app.Run("call tagItemSelf.XbtnClick", "replies", "show");
            Assert.DoesNotContain("tagLabel", all);
            Assert.Contains("_goodsMgr/mUIScrollView/ItemRootTrans/W1001/nameLabel", all);
        }
    }

    [Fact]
    public void N6_AKeywordListsItsHitsAMissOrNothingTypedIsToldAndTheKeywordsAreKept()
    {
        using (AppSession app = Consented())
        {
            // The typed keyword becomes a tag, and the list shows only its hits.
            string hits = app.Run("call mainMgr.goodsBtn_OnClick", "replies", "call GoodsMgr.searchBtn_OnClick", "input GoodsSearchMgr.SearchInput 衬衫",
                "call GoodsSearchMgr.submit_search", "replies", "show");
            Assert.Contains("tagLabel: 衬衫", hits);
            Assert.Contains("_goodsMgr/mUIScrollView/ItemRootTrans/W1002/nameLabel", hits);
            Assert.DoesNotContain("_goodsMgr/mUIScrollView/ItemRootTrans/W1001", hits);

            // A keyword with no hits shows a toast and leaves the previous list, W1002 included,
            // on screen.
            string miss = app.Run("call GoodsMgr.searchBtn_OnClick", "input GoodsSearchMgr.SearchInput 外星人", "call GoodsSearchMgr.submit_search", "replies", "show");
            Assert.Contains("mainLabel: 未搜索到你要找的衣服！", miss);
            Assert.Contains("_goodsMgr/mUIScrollView/ItemRootTrans/W1002/nameLabel", miss);

            // Submitting with nothing typed shows a prompt and adds nothing to the history.
            string empty = app.Run("call GoodsMgr.searchBtn_OnClick", "call GoodsSearchMgr.submit_search", "show");
            Assert.Contains("mainLabel: 请输入搜索内容", empty);
            Assert.Contains("HistoryPref(Clone)/mainLabel: 外星人", empty);
            // The history is one PlayerPrefs string of keywords joined by underscores, oldest
            // first. The missed keyword 外星人 is kept too.
            Assert.Equal("衬衫_外星人", PlayerPrefs.GetString("searchhistory"));
        }
    }

    [Fact]
    public void N7_AClothsDetailShowsItsNamePriceAndSizesAndTheViewIsRecorded()
    {
        using (AppSession app = Consented())
        {
            // The replies step lets W1003's data reach the detail before the dump.
            string detail = app.Run("call mainMgr.goodsBtn_OnClick", "replies", "call W1003/goodsItemSelf.Btn_OnClick", "replies", "show");
            Assert.Contains("[goodsDetailSelf]", detail);
            Assert.Contains("_goodsDetailSelf/nameLabel: 针织开衫 Knit Cardigan", detail);
            Assert.Contains("_goodsDetailSelf/IDLabel: W1003", detail);
            Assert.Contains("_goodsDetailSelf/priceLabel: ¥ 199", detail);
            // One sizeLabel line per size under SizeRoot; W1003 has three sizes.
            Assert.Equal(3, detail.Split('\n').Count(l => l.Contains("_goodsDetailSelf/SizeRoot/") && l.Contains("sizeLabel")));
            Assert.Contains("_goodsDetailSelf/ColorRoot/colorPrefab(Clone)/selfUITex [picture", detail);
            // Opening a detail writes a ClothScan record whose JSON names the item.
            Assert.Contains("ClothScan\t{", Records(app));
            Assert.Contains("\"itemno\":\"W1003\"", Records(app));

            // Another cloth's detail shown and closed before its prices come, and this one's again: it keeps its price.
            goodsDetailSelf view = FindObjMgr.getConstantMgr()._goodsDetailSelf;
            view.XBtn_OnClick();
            GameObject.Find("ItemRootTrans/W1002").GetComponent<goodsItemSelf>().Btn_OnClick();
            view.XBtn_OnClick();
            GameObject.Find("ItemRootTrans/W1003").GetComponent<goodsItemSelf>().Btn_OnClick();
            Assert.Contains("_goodsDetailSelf/priceLabel: ¥ 199", app.Run("replies", "show"));
        }
    }

    [Fact]
    public void N8_TheBasketFromTheFittingScreenTakesClothesFromTheListAndDropsThem()
    {
        using (AppSession app = Consented())
        {
            // The fitting screen's basket, empty, points to the list; the list then shows the basket's count.
            string empty = app.Run("replies", "call mainMgr.fitBtn_OnClick", "call basketItemSelf.Btn_OnClick", "show");
            Assert.DoesNotContain("[BasketSKUMgr]", empty);
            Assert.True(FindObjMgr.getConstantMgr()._fittingMgr.togoodsPanel.activeSelf);
            // W1004 is toggled on and then off, so only W1002 stays. That is why the tip and the
            // count read 1, against a cap of 20.
            string added = app.Run("call FittingMgr.togoodsBtn_OnClick", "replies", "call W1002/goodsItemSelf.toggleBtn_OnClick",
                "call W1004/goodsItemSelf.toggleBtn_OnClick", "call W1004/goodsItemSelf.toggleBtn_OnClick", "show");
            Assert.Contains("basketTipLabel: 你已添加1款，最多可添加20款", added);
            Assert.Contains("basketnumLabel: 1", added);

            // Back from the list, the basket opens at its cloth with that cloth's sizes; dropping it empties the basket.
            string basket = app.Run("call mainMgr.skugoodsbackBtn_OnClick", "replies", "show");
            Assert.Contains("[FittingMgr]", basket);
            Assert.Contains("_basketSKUMgr/titleLabel: 条纹长袖衬衫 Striped Shirt W1002", basket);
            Assert.Contains("_basketSKUMgr/SizeRoot/sizePrefab(Clone)/sizeLabel: L", basket);
            Assert.Contains("_basketSKUMgr/okLabel: 试穿当前服装", basket);
            // Deleting the only cloth closes the size panel and brings back the panel that points
            // to the list.
            string dropped = app.Run("call W1002/basketskuItemSelf.deleteBtn_click", "replies", "show");
            Assert.DoesNotContain("[BasketSKUMgr]", dropped);
            Assert.True(FindObjMgr.getConstantMgr()._fittingMgr.togoodsPanel.activeSelf);
        }
    }

    [Fact]
    public void N9_AClothFromItsDetailIsFittedByTheRenderServerAndBoughtFromTheFittingBasket()
    {
        using (AppSession app = Consented())
        {
            // Picks the second colour (#1) and size L on W1001's detail, then sends it to fitting.
            string fitting = app.Run("call mainMgr.goodsBtn_OnClick", "replies", "call W1001/goodsItemSelf.Btn_OnClick", "replies",
                "call #1/colorItemSelf.Btn_OnClick", "call L/sizeItemSelf.Btn_OnClick", "call goodsDetailSelf.detailfitBtn_OnClick", "show");
            Assert.Contains("[FittingMgr]", fitting);
            // The loading panel's label is on screen while the fit is being made.
            Assert.Contains("_loadMgr/contentLabel: ", fitting);
            // upCloth is set only when the top is worn, so it is polled.
            Assert.True(app.Until(() => FindObjMgr.getConstantMgr()._fittingMgr.upCloth != null));
            // The model wears the cloth in the colour and size picked (the second colour, L).
            FitInfo worn = FindObjMgr.getConstantMgr()._fittingMgr.upCloth.GetComponent<fitclothItemSelf>()._fitInfo;
            // Compared as a tuple: colour index 1 is the second colour, and size index 2 is L,
            // W1001's third size.
            Assert.Equal(("W1001", 1, 2), (worn.clothName, worn.colorIndex, worn.sizeIndex));
            string fitted = app.Run("replies", "show");
            Assert.DoesNotContain("[LoadMgr]", fitted);
            Assert.Contains("/ModelRoot/model_0_A(Clone)/Global/W1001 [worn", fitted);
            Assert.Contains("_basketMgr/basketRoot/W1001/nameLabel: 圆领T恤", fitted);

            // Opens the buy list from the fitting basket and dumps the screen after a 1.2-second
            // wait.
            string buy = app.Run("call BasketMgr.fitbuyBtn_OnClick", "wait 1.2", "show");
            Assert.Contains("_buyMgr/Root/buyItempref(Clone)/nameLabel: 纯棉圆领T恤 Cotton Tee W1001", buy);
            // Buys the first entry and backs out. The opened page's URL carries the item, the
            // position fit_buy and the size id L.
            app.Run("call #0/buyItemSelf.buyBtn_click", "call BuyMgr.backBtn_OnClick", "wait 1.2", "replies");
            Assert.Contains(Engine.OpenedURLs, u => u.Contains("/app/pcbuy.html?goods_id=W1001&") && u.Contains("&pos=fit_buy&") && u.Contains("&sid=L&"));
            Assert.Contains("\"position\":\"fit_buy\"", Records(app));
            Assert.DoesNotContain("[BuyMgr]", app.Run("show"));
        }
    }

    [Fact]
    public void N10_BuyingFromTheListOrTheDetailOpensTheBuyPageAndRecordsItButASoldOutClothIsRefused()
    {
        using (AppSession app = Consented())
        {
            // Buys W1002 straight from its card in the list.
            app.Run("call mainMgr.goodsBtn_OnClick", "replies", "call W1002/goodsItemSelf.buyBtn_OnClick");
            // W1006 is sold out: a toast shows, and the URL count below proves that no page opened
            // for it.
            Assert.Contains("mainLabel: 商品已售罄！", app.Run("call W1006/goodsItemSelf.buyBtn_OnClick", "show"));
            // Buys W1004 from its detail in size 27.
            app.Run("call W1004/goodsItemSelf.Btn_OnClick", "replies", "call 27/sizeItemSelf.Btn_OnClick", "call goodsDetailSelf.detailbuyBtn_OnClick", "replies");
            // Exactly two pages were opened, in call order: the list buy, then the detail buy.
            Assert.Equal(2, Engine.OpenedURLs.Count);
            Assert.StartsWith(app.Server.Base + "/app/pcbuy.html?goods_id=W1002&", Engine.OpenedURLs[0]);
            Assert.Contains("&pos=cloth_buy&", Engine.OpenedURLs[0]);
            // cid is empty because no colour was picked, and sid carries the size.
            Assert.Contains("&pos=cloth_detail&cid=&sid=27&", Engine.OpenedURLs[1]);
            string records = Records(app);
            // The list buy records W1002 with an empty colour and size S.
            Assert.Contains("\"itemno\":\"W1002\",\"color\":\"\",\"size\":\"S\",\"position\":\"cloth_buy\"", records);
            Assert.Contains("\"itemno\":\"W1004\",\"color\":\"\",\"size\":\"27\",\"position\":\"cloth_detail\"", records);
            // The refused sold-out cloth leaves no record.
            Assert.DoesNotContain("W1006", records);
        }
    }

    [Fact]
    public void TheBasketRefusesARepeatAndTheTwentyFirstCloth()
    {
        using (AppSession app = Consented(true))
        {
            // Adds W1001 to the basket from its detail.
            app.Run("call mainMgr.goodsBtn_OnClick", "replies", "call W1001/goodsItemSelf.Btn_OnClick", "replies", "call goodsDetailSelf.addbasketBtn_OnClick");
            // A second add of the same cloth is refused. The count stays 1, and the button keeps
            // its added label.
            string repeat = app.Run("call goodsDetailSelf.addbasketBtn_OnClick", "show");
            Assert.Contains("mainLabel: 已经存在，请勿重复添加！", repeat);
            Assert.Contains("basketnumLabel: 1", repeat);
            Assert.Contains("_goodsDetailSelf/addbasketLabel: 已加入试衣篮", repeat);
            app.Run("call goodsDetailSelf.XBtn_OnClick");
            // Toggles W1002-W1006 and W1101-W1114, 19 clothes, which with W1001 fills the basket
            // to its cap of 20.
            foreach (string itemno in new[] { "W1002", "W1003", "W1004", "W1005", "W1006" }.Concat(Enumerable.Range(1, 14).Select(i => "W11" + i.ToString("00"))))
                app.Run("call " + itemno + "/goodsItemSelf.toggleBtn_OnClick");
            Assert.Contains("basketnumLabel: 20", app.Run("show"));
            // W1115 is on page 2, so the list is dragged to its end first. Toggling it would be
            // the 21st cloth and is refused.
            string full = app.Run("input GoodsMgr.scrollBar 1", "drag mUIScrollView 0 400", "replies", "call W1115/goodsItemSelf.toggleBtn_OnClick", "show");
            Assert.Contains("mainLabel: 你添加的衣服数量已达上限，你可以先试穿体验", full);
            Assert.Contains("basketnumLabel: 20", full);
            // The refused cloth is not in the basket's data list either.
            Assert.DoesNotContain(FindObjMgr.getConstantMgr()._basketSKUMgr.basketSkuDataList, g => g.itemno == "W1115");
            // Its card's add button, refused at the cap too, keeps its label.
            Assert.Contains("_goodsDetailSelf/addbasketLabel: 加入试衣篮", app.Run("call W1115/goodsItemSelf.Btn_OnClick", "replies", "call goodsDetailSelf.addbasketBtn_OnClick", "show"));
        }
    }

    [Fact]
    public void TheHistoryKeepsTheLatestLastAndAnEntryDeletedStaysDeletedAfterARestart()
    {
        using (AppSession app = Consented())
        {
            app.Run("call mainMgr.goodsBtn_OnClick", "replies");
            // 裤 is searched twice. The repeat is moved to the end instead of being stored twice,
            // which leaves "衬衫_裤".
            foreach (string key in new[] { "裤", "衬衫", "裤" })
                app.Run("call GoodsMgr.searchBtn_OnClick", "input GoodsSearchMgr.SearchInput " + key, "call GoodsSearchMgr.submit_search", "replies");
            Assert.Equal("衬衫_裤", PlayerPrefs.GetString("searchhistory"));
            // Tapping the 衬衫 history entry searches it again and moves it to the end.
            app.Run("call GoodsMgr.searchBtn_OnClick", "call 衬衫/historyItemSelf.OnClick");
            Assert.Equal("裤_衬衫", PlayerPrefs.GetString("searchhistory"));
            // The X on each entry deletes it. With both gone, no history line is shown.
            string left = app.Run("call 衬衫/historyItemSelf.X_OnClick", "call 裤/historyItemSelf.X_OnClick", "show");
            Assert.DoesNotContain("HistoryPref(Clone)/mainLabel", left);

            // Launch restarts the app in the same session, and Until waits for the managers before
            // the goods list is used.
            app.Launch();
            Assert.True(app.Until(() => FindObjMgr.getConstantMgr() != null && FindObjMgr.getConstantMgr()._GoodsMgr != null));
            Assert.DoesNotContain("HistoryPref(Clone)/mainLabel", app.Run("replies", "call mainMgr.goodsBtn_OnClick", "call GoodsMgr.searchBtn_OnClick", "show"));
            // Once the last entry is deleted the key itself is gone, rather than left holding an
            // empty string.
            Assert.False(PlayerPrefs.HasKey("searchhistory"));
        }
    }
}
