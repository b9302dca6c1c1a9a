/*
 * Each test boots Global on a "Main Camera" through Engine, using startGlobal, and then checks the
 * statics Global keeps. Those statics hold the menus and clothes by sex and type, the atlases, the
 * basket, the bookmarks and the search history. startGlobal resets the shared state these tests
 * touch: the data URLs, GlobalData.SEX and the storage folder. A test that passes in an existing
 * folder can restart and find what the earlier run stored. Tests that need network replies run an
 * HttpListener on a free loopback port, served by a background thread that ends when the listener
 * stops. The "Engine" collection keeps these tests from running in parallel with each other.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the older screens rest on, kept by Global on "Main Camera": the catalogue it loads,
/// the basket, the bookmarks and the search history.
/// </summary>
[Collection("Engine")]
public class OlderTests
{
    /// <summary>
    /// The asserts rely on these values. w2's tags "102,101" put it under both female types even
    /// though its clothtype names only one. Only w1 has a detailtex. w2 has display "none" and
    /// price "0". m1 is the only male cloth.
    /// </summary>
    const string ClothXml =
        "<clothdata>" +
        "<menu sex=\"female\"><type id=\"101\" name=\"上衣\"/><type id=\"102\" name=\"裤子\"/></menu>" +
        "<menu sex=\"male\"><type id=\"201\" name=\"衬衫\"/></menu>" +
        "<cloth sex=\"female\" cloth_id=\"w1\" alats_id=\"w1\" clothtype=\"上衣\" color=\"2\" detailtex=\"w1_dt\" server=\"100\" size=\"S,M\" sizedesc=\"S,M\" bodylimit=\"0,300,0,300,0,300,0,300,0,300,0,300,0,300$0,300,0,300,0,300,0,300,0,300,0,300,0,300\" label=\"衬衫 w1\" http=\"\" logic=\"typeflag:ks\" assetversion=\"assetversion:A1\" material=\"a$b$c$1$1$1$1\" tags=\"101\" marks=\"\" price=\"59.90\" display=\"\"/>" +
        "<cloth sex=\"female\" cloth_id=\"w2\" alats_id=\"w2\" clothtype=\"裤子\" color=\"1\" detailtex=\"\" server=\"200\" size=\"M\" sizedesc=\"M\" bodylimit=\"\" label=\"裤 w2\" http=\"\" logic=\"\" assetversion=\"\" material=\"\" tags=\"102,101\" marks=\"\" price=\"0\" display=\"none\"/>" +
        "<cloth sex=\"male\" cloth_id=\"m1\" alats_id=\"m1\" clothtype=\"衬衫\" color=\"1\" detailtex=\"\" server=\"300\" size=\"L\" sizedesc=\"L\" bodylimit=\"\" label=\"衬衫 m1\" http=\"\" logic=\"\" assetversion=\"\" material=\"\" tags=\"201\" marks=\"\" price=\"99\" display=\"\"/>" +
        "</clothdata>";

    /// <summary>
    /// Holds one human entry, for sex 1 and pose A, and one outfit line whose first field is
    /// "male".
    /// </summary>
    const string MatchXml =
        "<matchdata><human sex=\"1\" pose=\"A\" version=\"A2\"/>" +
        "<match>male|m1|m1|A|01||assetversion:A1|0.5,0.5</match></matchdata>";

    /// <summary>
    /// "Main Camera" with Global and Constant, as the start makes it, with the catalogue read in.
    /// Global's own loading, which starts with the first frame, is pointed at dataroot: by default a
    /// local port where nothing answers.
    /// </summary>
    static Global startGlobal(string folder = null, string dataroot = "http://127.0.0.1:9/")
    {
        // Set before the scene loads, so the requests Global sends on its first frame go to
        // dataroot.
        Constant.ClothDataURL = Constant.MatchDataURL = dataroot + "config/";
        Constant.AltasURL = Constant.DTAltasURL = dataroot + "atlas/";
        // A new temp folder gives each start empty storage. Reusing a folder acts as a restart
        // that still sees what the earlier run saved.
        Engine.Init(folder ?? Path.Combine(Path.GetTempPath(), "oldertests-" + Guid.NewGuid().ToString("N")));
        // Tests switch to sex 1. Resetting here stops a failed test that left it at 1 from leaking
        // into the next one.
        GlobalData.SEX = 0;
        Global g = null;
        Engine.LoadScene(() =>
        {
            GameObject cam = new GameObject("Main Camera");
            g = cam.AddComponent<Global>();
            cam.AddComponent<Constant>();
        });
        // Parsed directly, so the catalogue is ready without waiting on a server, which by default
        // never answers.
        Global.parseClothData(ClothXml);
        return g;
    }

    /// <summary>
    /// A grid tile as CreateClothItem makes it, with its display item and that item's basket tick.
    /// </summary>
    static GameObject tile(string name, int atlasindex)
    {
        GameObject t = new GameObject(name);
        cloth_attribute ca = t.AddComponent<cloth_attribute>();
        ca.clothName = name;
        ca.realclothName = name;
        ca.AtlasIndex = atlasindex;
        ca.selfSizeId = 0;
        ClothItemManager manager = t.AddComponent<ClothItemManager>();
        manager.curAssetClothItem = new GameObject("asset");
        manager.curAssetClothItem.transform.parent = t.transform;
        ClothItemClick click = manager.curAssetClothItem.AddComponent<ClothItemClick>();
        // The tick's parent gets a UISprite because taking a cloth out of the basket restores that
        // sprite's alpha, which the basket test checks.
        click.DuiHaoObj.transform.parent.gameObject.AddComponent<UISprite>();
        return t;
    }

    [Fact]
    public void GlobalLoadsTheCatalogueBySexAndTypeThenTheOutfitsAndTheAtlases()
    {
        int port = AppSession.FreePort();
        string root = "http://127.0.0.1:" + port + "/";
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(root);
        listener.Start();
        Thread server = new Thread(() =>
        {
            try
            {
                // The loop ends only when listener.Stop in the finally block makes GetContext
                // throw; the catch swallows that and the thread exits.
                while (true)
                {
                    HttpListenerContext ctx = listener.GetContext();
                    string path = ctx.Request.Url.AbsolutePath;
                    // The names are built with getVersionforXml, so they match the versioned file
                    // names Global asks for. Any other path gets a 404 with an empty body.
                    string body = path == "/config/clothdata_" + Constant.getVersionforXml() + ".xml" ? ClothXml
                        : path == "/config/matchdata_" + Constant.getVersionforXml() + ".xml" ? MatchXml
                        : path == "/atlas/w1.unity3d" ? "UNITY-STANDIN-ASSETBUNDLE\n01\tTexture2D\t\n02\tTexture2D\t\n"
                        : null;
                    ctx.Response.StatusCode = body == null ? 404 : 200;
                    byte[] bytes = Encoding.UTF8.GetBytes(body ?? "");
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
            }
            catch (Exception) { }
        });
        // As a background thread, a server still blocked in GetContext cannot keep the test
        // process alive.
        server.IsBackground = true;
        server.Start();
        try
        {
            Global g = startGlobal(null, root);

            // Both flags must be set: one for the cloth XML and one for the match XML, fetched
            // from this server.
            Assert.True(Engine.RunUntil(() => Global.IsLoadXMLDataOK && Global.IsLoadMatchDataOK, 20));
            // Global wraps the XML's types with a leading entry whose id is 0 and a trailing entry
            // whose id is -1. The trailing entry is the bookmark list that the bookmark-limit test
            // counts.
            Assert.Equal(new[] { "全部", "上衣", "裤子", "收藏" }, Global.G_menu_name[0]);
            Assert.Equal(new[] { 0, 101, 102, -1 }, Global.G_menu_id[0]);
            // Index 0 holds every female cloth in order. Index 1 (id 101) also holds w1 and w2,
            // because w2's tags include 101. Index 2 (id 102) holds only w2.
            Assert.Equal(new[] { "w1", "w2" }, Global.G_ClothArr[0][0].ConvertAll(c => c.cloth_id));
            Assert.Equal(new[] { "w1", "w2" }, Global.G_ClothArr[0][1].ConvertAll(c => c.cloth_id));
            Assert.Equal(new[] { "w2" }, Global.G_ClothArr[0][2].ConvertAll(c => c.cloth_id));
            Assert.Equal(new[] { "m1" }, Global.G_ClothArr[1][1].ConvertAll(c => c.cloth_id));
            // One item list per menu entry, so the four female entries give four lists.
            Assert.Equal(4, Global.G_ClothItemArr[0].Length);
            ClothData w2 = Global.getClothDataFromClothDataSource("w2");
            Assert.True(w2.IsHide);
            Assert.False(w2.isonsale);
            // The index counts across the whole catalogue in document order, whatever the sex: w1
            // is 0, w2 is 1, m1 is 2.
            Assert.Equal(2, Global.getClothDataFromClothDataSource("m1").index);
            // The price "59.90" becomes the label "¥ 59.9".
            Assert.Equal("¥ 59.9", Global.G_ClothArr[0][0][0].pricelabel);
            // This follows detailtex: w1 names "w1_dt" while w2's is empty.
            Assert.True(Global.DTAltasAll[0].HaveDT);
            Assert.False(Global.DTAltasAll[1].HaveDT);
            // Outfit lines are grouped by their first field, so "male" lands at index 1 and the
            // female list stays empty.
            Assert.Equal(new[] { "male|m1|m1|A|01||assetversion:A1|0.5,0.5" }, Global.G_MatchArr[1]);
            Assert.Empty(Global.G_MatchArr[0]);
            // Sex 1 with pose A takes version "A2" from its human entry. Sex 0 has no entry, and
            // the test expects "A0".
            Assert.Equal("A2", Global.getMatchHumanUpdate("A", 1));
            Assert.Equal("A0", Global.getMatchHumanUpdate("A", 0));

            // Atlases load on demand. This one comes from AltasURL plus "w1.unity3d", the path the
            // server answers.
            g.reDownloadClothAltas(0);
            Assert.True(Engine.RunUntil(() => Global.ClothAltasAll[0].clothAtlas != null, 20));
            // The sprite names are the first fields of the served body's lines ("01" then "02"),
            // kept in that order.
            BetterList<string> sprites = Global.ClothAltasAll[0].clothAtlas.GetListOfSprites();
            Assert.Equal(2, sprites.size);
            Assert.Equal("01", sprites[0]);
            Assert.Equal("02", sprites[1]);
        }
        finally
        {
            // Stopping the listener also ends the server thread.
            listener.Stop();
        }
    }

    [Fact]
    public void ABasketItemsXTakesTheClothOutOfTheBasketAndOffItsTile()
    {
        startGlobal();
        GameObject w1 = tile("w1", 0);
        // The tick lives in the tile's display item. Showing it and making its parent almost
        // transparent puts the tile in its "in the basket" look.
        GameObject tick = w1.GetComponent<ClothItemManager>().curAssetClothItem.GetComponent<ClothItemClick>().DuiHaoObj;
        tick.SetActive(true);
        tick.transform.parent.GetComponent<UISprite>().color = new Color(1, 1, 1, 0.01f);
        // ClothId 0 matches the tile's AtlasIndex and the AtlasIndex on the basket strip below.
        BasketClass entry = new BasketClass { ClothId = 0, DuiHaoObj = tick, selfClothItem = w1 };
        entry.selfBasketItem = new GameObject("w1");
        entry.selfBasketView = new GameObject("w1");
        Global.G_ClothBasketListArr[0].Add(entry);
        // Set to false first, so the test can see the X set it back to true.
        Global.G_IsCanTry = false;

        // The X sits under the basket strip, which carries a cloth_attribute with AtlasIndex 0,
        // matching the entry's ClothId.
        GameObject x = new GameObject("basketX_Button");
        x.transform.parent = entry.selfBasketItem.transform;
        entry.selfBasketItem.AddComponent<cloth_attribute>().AtlasIndex = 0;
        ClothItemClick xclick = x.AddComponent<ClothItemClick>();
        // ItemType 3 selects ClothItemClick's basket-X behaviour.
        xclick.ItemType = 3;
        UICamera.Click(x);

        // After one X tap, every part of the entry is undone: the list is empty and the tick is
        // hidden with its alpha back to 1. Both views are nulled, the counter reads "0" with its
        // badge hidden, and trying is allowed again.
        Assert.False(Global.JudgeRepeatBasket(0));
        Assert.Empty(Global.G_ClothBasketListArr[0]);
        Assert.False(tick.activeSelf);
        Assert.Equal(1f, tick.transform.parent.GetComponent<UISprite>().color.a);
        Assert.Null(entry.selfBasketItem);
        Assert.Null(entry.selfBasketView);
        Assert.Equal("0", FindObjMgr.getConstant().basketNumLabel2.text);
        Assert.False(FindObjMgr.getConstant().basketNumLabel.gameObject.activeSelf);
        Assert.True(Global.G_IsCanTry);
    }

    [Fact]
    public void TheBasketTickOfAnOutfitsClothFollowsTheBasketOfTheCurrentSex()
    {
        startGlobal();
        GameObject w1 = tile("w1", 0);
        Global.G_ClothBasketListArr[0].Add(new BasketClass { ClothId = 0, selfClothItem = w1 });
        matchAddClothClick toggle = new GameObject("add").AddComponent<matchAddClothClick>();

        GameObject strip = new GameObject("w1");
        Global.G_ClothBasketListArr[0][0].selfBasketItem = strip;

        // With SEX 0, basket 0 holds ClothId 0, so the tick shows and getBasketItem returns that
        // entry's strip.
        toggle.Init(w1);
        Assert.True(toggle.DuiHaoObj.activeSelf);
        Assert.Equal(strip, Global.getBasketItem(0));

        // Sex 1's basket is empty, so the same tile shows no tick and the lookup gives null.
        GlobalData.SEX = 1;
        toggle.Init(w1);
        Assert.False(toggle.DuiHaoObj.activeSelf);
        Assert.Null(Global.getBasketItem(0));
        // If an assert fails first, this reset is skipped; the next startGlobal sets SEX back to 0
        // anyway.
        GlobalData.SEX = 0;
    }

    public class Host : MonoBehaviour { }

    /// <summary>
    /// The records go out on the coroutines of a scene object, which the scene's ConstantMgr gives;
    /// a plain host stands in for it here.
    /// </summary>
    static void recordTo(string url)
    {
        // The private field is found by name. If it is renamed, GetField returns null and SetValue
        // throws, which fails every test that records.
        typeof(PhpElravexApi).GetField("thread", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new GameObject("host").AddComponent<Host>());
        PhpElravexApi.getInstance().mposturl = url;
    }

    [Fact]
    public void BookmarkingAnOutfitKeepsItForTheSexAndTellsTheServer()
    {
        int port = AppSession.FreePort();
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        // The URL is saved here and put back in the finally block, because the singleton outlives
        // this test.
        string posturl = PhpElravexApi.getInstance().mposturl;
        try
        {
            NameValueCollection posted = null;
            Thread server = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext ctx = listener.GetContext();
                        // The form body is parsed, and each new request overwrites posted, so the
                        // test sees the latest post.
                        posted = HttpUtility.ParseQueryString(new StreamReader(ctx.Request.InputStream).ReadToEnd());
                        ctx.Response.Close();
                    }
                }
                catch (Exception) { }
            });
            server.IsBackground = true;
            server.Start();
            string folder = Path.Combine(Path.GetTempPath(), "oldertests-" + Guid.NewGuid().ToString("N"));
            startGlobal(folder);
            recordTo("http://127.0.0.1:" + port + "/dataapi/ios");
            UserInfo.setLoginType("nordedex");
            UserInfo.uniq_user_name = "13800000000";

            GameObject card = new GameObject("m1_m2");
            card.AddComponent<match_attribute>().matchname = "m1_m2";
            LikeOnclick like = new GameObject("like").AddComponent<LikeOnclick>();
            like.init(card, card.GetComponent<match_attribute>());
            Assert.False(like.DuiHao.activeSelf);

            UICamera.Click(like.gameObject);
            Assert.True(like.DuiHao.activeSelf);
            // The card is kept under sex 0 at MatchItemAll[0, 1].
            Assert.Contains(card, Global.MatchItemAll[0, 1]);
            // The record is posted on a coroutine, so the test steps frames until the server has
            // it.
            Assert.True(Engine.RunUntil(() => posted != null, 10));
            Assert.Equal("MatchCollectRecord", posted["funtype"]);
            Assert.Contains("\"fcollect_match\":\"m1_m2\"", posted["value"]);

            // Kept under the sex: the next start finds it, and the other sex does not have it.
            startGlobal(folder);
            recordTo("http://127.0.0.1:" + port + "/dataapi/ios");
            card = new GameObject("m1_m2");
            card.AddComponent<match_attribute>().matchname = "m1_m2";
            like = new GameObject("like").AddComponent<LikeOnclick>();
            like.init(card, card.GetComponent<match_attribute>());
            Assert.True(like.DuiHao.activeSelf);
            GlobalData.SEX = 1;
            // A bookmark made under sex 0 is not found while SEX is 1.
            Assert.False(Global.JudgeRepeatMatchCollect("m1_m2"));
            GlobalData.SEX = 0;

            // Cleared first, so the wait below only sees the post made by the removal.
            posted = null;
            Global.MatchCollectRemove("m1_m2");
            Assert.False(Global.JudgeRepeatMatchCollect("m1_m2"));
            // The bookmarks are stored under "matchcollect" plus the sex. The key is left empty
            // once its last bookmark is removed, and the post then carries an empty
            // fcollect_match.
            Assert.Equal("", PlayerPrefs.GetString("matchcollect0"));
            Assert.True(Engine.RunUntil(() => posted != null, 10));
            Assert.Contains("\"fcollect_match\":\"\"", posted["value"]);
        }
        finally
        {
            PhpElravexApi.getInstance().mposturl = posturl;
            listener.Stop();
        }
    }

    [Fact]
    public void ClothBookmarksStopAtThirtyUntilOneIsTakenOff()
    {
        startGlobal();
        // The asserts below expect CollectMaxNum to be 30. Filling it exactly means the next add
        // is the first one over the limit.
        for (int i = 0; i < Global.CollectMaxNum; i++)
        {
            Global.CollectAdd(tile("c" + i, 0));
        }
        GameObject extra = tile("extra", 0);
        Global.CollectAdd(extra);

        Assert.False(Global.JudgeRepeatCollect("extra"));
        // The last menu entry, whose id is -1, holds the bookmarked tiles.
        Assert.Equal(30, Global.G_ClothItemArr[0][Global.G_menu_name[0].Count - 1].Count);
        // Stored names are joined with '_'. The names c0 to c29 contain no underscore, so the
        // parts count equals the number of bookmarks.
        Assert.Equal(30, PlayerPrefs.GetString("clothcollect0").Split('_').Length);

        // Removing c7 frees one slot, and the same extra tile is then accepted.
        Global.CollectRemove("c7");
        Global.CollectAdd(extra);
        Assert.False(Global.JudgeRepeatCollect("c7"));
        Assert.True(Global.JudgeRepeatCollect("extra"));
        Assert.Contains(extra, Global.G_ClothItemArr[0][Global.G_menu_name[0].Count - 1]);
    }

    [Fact]
    public void TheSearchHistoryKeepsTheThirteenNewestWords()
    {
        startGlobal();
        // Fifteen words w0 to w14 go in. The two oldest, w0 and w1, are dropped, leaving w2 to w14
        // ordered oldest first.
        for (int i = 0; i < 15; i++)
        {
            Global.G_addSearchHistory("w" + i);
        }
        Assert.Equal(13, Global.historydata.Count);
        Assert.Equal("w2", Global.historydata[0]);
        Assert.Equal("w14", Global.historydata[12]);
    }
}
