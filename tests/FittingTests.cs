using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using MyServerData;
using UnityEngine;
using Xunit;
using ZXing;

/// <summary>
/// The fitting screen and the managers around it, in the current app's scene (mainMgr and
/// ConstantMgr on "Main Camera"), against a local HTTP server answering the app's calls and a
/// local render server speaking U3DClient's packets.
/// </summary>
[Collection("Engine")]
public class FittingTests
{
    /// <summary>
    /// The app's server: a POST is answered by its funtype (answer), a GET of an .obj with a
    /// triangle and of a picture with a PNG.
    /// </summary>
    class AppServer : IDisposable
    {
        public readonly string url;
        public readonly List<string> gets = new List<string>();
        public readonly List<KeyValuePair<string, string>> posts = new List<KeyValuePair<string, string>>();
        public Func<string, string, string> answer = (funtype, value) => null;
        readonly HttpListener listener = new HttpListener();
        readonly byte[] png = new Texture2D(4, 4).EncodeToPNG();

        public AppServer()
        {
            url = "http://127.0.0.1:" + AppSession.FreePort();
            listener.Prefixes.Add(url + "/");
            listener.Start();
            Task.Run(serve);
        }

        void serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                byte[] reply;
                if (ctx.Request.HttpMethod == "POST")
                {
                    var form = HttpUtility.ParseQueryString(new StreamReader(ctx.Request.InputStream).ReadToEnd());
                    string funtype = form["funtype"] ?? ctx.Request.Url.AbsolutePath;
                    string value = form["value"] ?? form["image"];
                    lock (posts)
                    {
                        posts.Add(new KeyValuePair<string, string>(funtype, value));
                    }
                    string text = answer(funtype, value) ?? (funtype == "getConfig" ? "{}" : "{\"code\":1,\"data\":[]}");
                    reply = Encoding.UTF8.GetBytes(text);
                }
                else
                {
                    string path = ctx.Request.Url.AbsolutePath;
                    lock (gets)
                    {
                        gets.Add(path);
                    }
                    reply = path.EndsWith(".obj") ? Encoding.UTF8.GetBytes("v 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n") : png;
                }
                ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                ctx.Response.Close();
            }
        }

        public List<string> postsOf(string funtype)
        {
            List<string> values = new List<string>();
            lock (posts)
            {
                foreach (var p in posts)
                {
                    if (p.Key == funtype)
                    {
                        values.Add(p.Value);
                    }
                }
            }
            return values;
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }

    /// <summary>
    /// The render server: takes each registration, answers Rendering and Progress "0.5", then,
    /// once released, Done (or Progress "Abort" with abort).
    /// </summary>
    class RenderServer : IDisposable
    {
        public readonly int port;
        public readonly List<string> registered = new List<string>();
        public readonly ManualResetEventSlim release = new ManualResetEventSlim(false);
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        readonly bool abort;

        public RenderServer(bool abort = false)
        {
            this.abort = abort;
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Task.Run(serve);
        }

        void serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                using (client)
                {
                    NetworkStream stream = client.GetStream();
                    byte[] size = read(stream, 2);
                    Packet register = new Packet(read(stream, BitConverter.ToInt16(size, 0)));
                    lock (registered)
                    {
                        registered.Add(register.info);
                    }
                    send(stream, PacketType.Rendering, "");
                    send(stream, PacketType.Progress, abort ? "Abort" : "0.5");
                    if (!abort)
                    {
                        release.Wait();
                        send(stream, PacketType.Done, "Done");
                    }
                    // The client closes once it has what it needs.
                    try
                    {
                        stream.Read(new byte[1], 0, 1);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        static byte[] read(NetworkStream stream, int n)
        {
            byte[] b = new byte[n];
            for (int got = 0; got < n;)
            {
                got += stream.Read(b, got, n - got);
            }
            return b;
        }

        static void send(NetworkStream stream, PacketType type, string info)
        {
            byte[] bytes = new Packet(type, "R", "renderer1", "", info).ToBytes();
            stream.Write(bytes, 0, bytes.Length);
        }

        public void Dispose()
        {
            release.Set();
            listener.Stop();
        }
    }

    /// <summary>
    /// The current app's scene, every address pointed at the local server; the render server is
    /// set after the config, which sets its port.
    /// </summary>
    static FittingMgr startApp(AppServer server, int renderPort)
    {
        Engine.Init(Path.Combine(Path.GetTempPath(), "fittingtests-" + Guid.NewGuid().ToString("N")));
        ConstantMgr.domain = server.url;
        ConstantMgr.url_data = server.url + "/assets/";
        ConstantMgr.url_assets = server.url + "/assets/";
        ConstantMgr.url_objdown = server.url + "/download/";
        NordedexApi.getInstance().uposturl = server.url + "/dataapi/nordedex";
        PhpElravexApi.getInstance().mposturl = server.url + "/dataapi/ios";
        nortevelApi.acpfurl = server.url + "/api/nordedex.php";
        Engine.LoadScene(() =>
        {
            GameObject cam = new GameObject("Main Camera");
            cam.AddComponent<mainMgr>();
            cam.AddComponent<ConstantMgr>();
        });
        Assert.True(Engine.RunUntil(() => FindObjMgr.getConstantMgr()._configData != null, 10));
        U3DClient.webIP = new string[] { "127.0.0.1" };
        U3DClient.webport = renderPort;
        return FindObjMgr.getConstantMgr()._fittingMgr;
    }

    static goodsItemData goods(string itemno, int up, string stuffix = "")
    {
        goodsItemData data = new goodsItemData();
        data.itemno = itemno;
        data.name = itemno;
        data.up = up;
        data.stuffix = stuffix;
        return data;
    }

    [Fact]
    public void AGarmentIsRenderedForTheBodyWithItsProgressShownAndPutOnTheModel()
    {
        using (AppServer server = new AppServer())
        using (RenderServer render = new RenderServer())
        {
            FittingMgr fit = startApp(server, render.port);
            goodsItemData trousers = goods("K100", 1);
            colorItemData blue = new colorItemData();
            blue.itemno = "K100-2";
            trousers.clothesColorList.Add(blue);
            fit.goodsItemDataToFit(trousers, FittingMgr.FitPreType.GoodsDetail, "K100");

            LoadMgr load = FindObjMgr.getConstantMgr()._loadMgr;
            Assert.True(Engine.RunUntil(() => load.contentLabel.text == "试穿中...50%", 10));
            Assert.Equal(GlobalData.clothinfo, render.registered[0]);
            Assert.StartsWith(U3DClient.myID + "_K100_0|K100|0|", render.registered[0]);
            Assert.EndsWith("|" + BodyUIManager.getInstance().getBodydata_sql(), render.registered[0]);

            render.release.Set();
            Assert.True(Engine.RunUntil(() => fit.kuCloth != null, 10));
            Assert.Null(fit.upCloth);
            Assert.Equal("K100", fit.kuCloth.GetComponent<fitclothItemSelf>()._fitInfo._goodsItemData.itemno);
            Assert.Equal(3, fit.kuCloth.GetComponent<MeshFilter>().mesh.vertices.Length);
            Assert.Contains("/download/" + U3DClient.myID + "_K100_0.obj", server.gets);
            Assert.Contains("/assets/clothes/K100/map/K100-2.jpg", server.gets);
            Assert.False(load.gameObject.activeSelf);
            Assert.Equal("K100", fit._basketMgr.basketDataList[0].itemno);
            Assert.False(FindObjMgr.getMainMgr().Doll.transform.Find("leg").gameObject.activeSelf);
        }
    }

    [Fact]
    public void ARenderServerThatCannotBeReachedEndsTheFittingWithAConnectionToast()
    {
        using (AppServer server = new AppServer())
        {
            FittingMgr fit = startApp(server, AppSession.FreePort());
            fit.goodsItemDataToFit(goods("T200", 0), FittingMgr.FitPreType.GoodsPre);

            ToastMgr toast = FindObjMgr.getConstantMgr()._toastMgr;
            Assert.True(Engine.RunUntil(() => toast.mainLabel.text == "网络连接失败，请重试！", 10));
            Assert.Equal("failconnect", GlobalData.Error);
            Assert.Null(fit.upCloth);
            Assert.False(FindObjMgr.getConstantMgr()._loadMgr.gameObject.activeSelf);
        }
    }

    [Fact]
    public void ARenderTheRendererAbortsPutsNothingOn()
    {
        using (AppServer server = new AppServer())
        using (RenderServer render = new RenderServer(true))
        {
            FittingMgr fit = startApp(server, render.port);
            fit.goodsItemDataToFit(goods("T200", 0), FittingMgr.FitPreType.GoodsPre);

            ToastMgr toast = FindObjMgr.getConstantMgr()._toastMgr;
            Assert.True(Engine.RunUntil(() => toast.mainLabel.text == "试穿失败，请重试！", 10));
            Assert.Equal("Abort", GlobalData.Error);
            Assert.Null(fit.upCloth);
            Assert.Empty(server.gets.FindAll(g => g.EndsWith(".obj")));
        }
    }

    [Fact]
    public void AnOutfitWithoutItsPiecesFetchesThemAndWearsEachInTurn()
    {
        using (AppServer server = new AppServer())
        using (RenderServer render = new RenderServer())
        {
            server.answer = (funtype, value) => funtype == "getMatchData"
                ? "{\"code\":1,\"data\":[{\"match_ids\":\"m1\",\"models_clothesList\":[{\"itemno\":\"S1\",\"stuffix\":\"_K\",\"up\":0},{\"itemno\":\"S1\",\"stuffix\":\"_C\",\"up\":1}]}]}"
                : null;
            render.release.Set();
            FittingMgr fit = startApp(server, render.port);
            matchItemData outfit = new matchItemData();
            outfit.match_ids = "m1";
            fit.matchtoFitting(outfit, FittingMgr.FitPreType.MatchFitPre);

            Assert.True(Engine.RunUntil(() => fit.upCloth != null && fit.kuCloth != null, 15));
            Assert.Contains("\"m1\"", server.postsOf("getMatchData")[0]);
            Assert.Equal(1, outfit.ishaveload);
            Assert.Equal(2, render.registered.Count);
            Assert.Contains("|S1_K|", render.registered[0]);
            Assert.Contains("|S1_C|", render.registered[1]);
            // The suit is in the basket by its top alone, and its bottom comes off with the top.
            Assert.Single(fit._basketMgr.basketDataList);
            fit.DestroyUpCloth(true);
            Assert.Null(fit.kuCloth);
            Assert.True(FindObjMgr.getMainMgr().Doll.transform.Find("leg").gameObject.activeSelf);
            Assert.Empty(fit._basketMgr.basketDataList);
        }
    }

    static string page(string value, string prefix, int count)
    {
        StringBuilder items = new StringBuilder();
        for (int i = 0; i < count; i++)
        {
            items.Append(i == 0 ? "" : ",").Append("{\"itemno\":\"" + prefix + i + "\",\"match_ids\":\"" + prefix + i + "\"}");
        }
        return "{\"code\":1,\"data\":[" + items + "]}";
    }

    [Fact]
    public void TheGoodsListLoadsItsNextPageAtTheEndOfTheScrollUntilAPageIsEmpty()
    {
        using (AppServer server = new AppServer())
        {
            server.answer = (funtype, value) => funtype != "clothesData" ? null
                : value.Contains("\"page\":1") ? page(value, "A", 20)
                : value.Contains("\"page\":2") ? page(value, "B", 5)
                : page(value, "C", 0);
            startApp(server, AppSession.FreePort());
            GoodsMgr goods = FindObjMgr.getConstantMgr()._GoodsMgr;
            refreshGoodsMgr refresh = FindObjMgr.getConstantMgr()._refreshGoodsMgr;
            Assert.True(Engine.RunUntil(() => goods.clothesObjList.Count == 20, 10));

            goods.scrollBar.value = 0.5f;
            refresh.updateRefresh(goods.scrollBar);
            goods.scrollBar.value = 1f;
            refresh.updateRefresh(goods.scrollBar);
            Assert.True(Engine.RunUntil(() => goods.clothesObjList.Count == 25, 10));
            Assert.Equal(25, refresh.initIndex);
            Assert.Equal("B4", goods.clothesObjList[24].name);
            Assert.Equal(new Vector3(-178, -12 * 550, 0), goods.clothesObjList[24].transform.localPosition);

            refresh.updateRefresh(goods.scrollBar);
            Assert.True(Engine.RunUntil(() => !refresh.IsCanRefresh, 10));
            refresh.updateRefresh(goods.scrollBar);
            Engine.RunFor(0.3f);
            List<string> pages = server.postsOf("clothesData");
            Assert.Equal(3, pages.Count);
            Assert.Contains("\"page\":3", pages[2]);
            Assert.Equal(25, goods.clothesObjList.Count);
        }
    }

    [Fact]
    public void TheOutfitCardsGoOnWithTheNextPageAtTheEndOfTheCards()
    {
        using (AppServer server = new AppServer())
        {
            server.answer = (funtype, value) => funtype != "matchData" ? null
                : value.Contains("\"page\":1") ? page(value, "M", 20)
                : page(value, "N", 3);
            startApp(server, AppSession.FreePort());
            MatchMgr matches = FindObjMgr.getMainMgr()._matchMgr;
            Assert.True(Engine.RunUntil(() => matches.matchItemList.Count == 20, 10));

            matches.cardHorizontalBar.value = 1f;
            FindObjMgr.getConstantMgr()._refreshMatchMgr.updateRefresh(matches.cardHorizontalBar);
            Assert.True(Engine.RunUntil(() => matches.matchItemList.Count == 23, 10));
            Assert.Equal(23, matches.matchDataList.Count);
            Assert.Equal(22, matches.matchItemList[22].GetComponent<matchItemSelf>().index);
            Assert.Same(matches.matchItemList[20].GetComponent<matchItemSelf>(), matches.matchItemList[19].GetComponent<matchItemSelf>().nextmatchItemSelf);
        }
    }

    [Fact]
    public void TheBodyDataStringCarriesTheBodyAndBringsItBack()
    {
        GlobalData.SEX = 0;
        BodyUIManager body = BodyUIManager.getInstance();
        body.setBodyInfo_new(0, 170, 55, 36, 86, 12.5f, 68, 90, 80);
        Assert.Equal(73.5f, GlobalData.lowerbreast);
        string sql = body.getBodydata_sql();

        body.initBodyData(0);
        Assert.Equal(166f, GlobalData.G_Height);
        body.setcurBodydta(sql);
        float[] back = { GlobalData.G_Height, GlobalData.G_Weight, GlobalData.shoulder, GlobalData.breast, GlobalData.cup, GlobalData.abdomen, GlobalData.hip, GlobalData.leg };
        float[] expected = { 170, 55, 36, 86, 12.5f, 68, 90, 80 };
        for (int i = 0; i < expected.Length; i++)
        {
            Assert.Equal(expected[i], back[i], 3);
        }

        // A stored preset: 0 and 1 are the ends of each slider, 0.375 of 150-180 cm is 161.25 cm.
        body.setcurBodydta("0.375_0.25_0.2222222_0.2857143_0.1176471_0.12_0.1818182_0.3030303_0.4545455_0.6470591");
        Assert.Equal(161.25f, GlobalData.G_Height, 3);
        Assert.Equal(50f, GlobalData.G_Weight, 3);
        Assert.Equal(9f, GlobalData.cup, 3);
        body.setcurBodydta("0.5_0.5");
        Assert.Equal(161.25f, GlobalData.G_Height, 3);
    }

    [Fact]
    public void ASliderTheUserDragsSetsItsMeasureAndTheOtherSlidersFollow()
    {
        GlobalData.SEX = 0;
        BodyUIManager body = BodyUIManager.getInstance();
        body.initBodyData(0);
        GameObject height = new GameObject("height");
        GameObject weight = new GameObject("weight");
        height.AddComponent<UISlider>();
        weight.AddComponent<UISlider>();
        body.setALlslider(0, new GameObject[] { height, weight });
        Assert.Equal(16f / 30f, height.GetComponent<UISlider>().value, 4);
        Assert.Equal(0.25f, weight.GetComponent<UISlider>().value, 4);

        height.GetComponent<UISlider>().value = 1f;
        body.UpdateSliderData(0);
        Assert.Equal(180f, GlobalData.G_Height, 3);
        Assert.Equal(50f, GlobalData.G_Weight, 3);
        // The weight range grows with the height: 40-80 kg at 166 cm, 43.4-86.7 kg at 180 cm.
        Assert.Equal((50f - 40f * 180f / 166f) / (40f * 180f / 166f), weight.GetComponent<UISlider>().value, 4);
    }

    [Fact]
    public void APhotoSearchKeepsTheOutfitsScoringAtLeastTheLimitBestFirst()
    {
        DeSearchClass found = new DeSearchClass();
        foreach (var r in new[] { ("m3", 0.4f), ("m1", 0.7f), ("m2", 0.9f), ("m1", 0.6f), ("m4", 0.55f) })
        {
            searchResult one = new searchResult();
            one.brief = r.Item1;
            one.score = r.Item2;
            found.result.Add(one);
        }
        Assert.Equal(new List<string> { "m2", "m1", "m4" }, AISearchMgr.getMatchIds(found, 0.55f));
    }

    [Fact]
    public void TheBodyPhotoIsSentToBeMeasuredAndItsPointsBecomeTheBodyRows()
    {
        using (AppServer server = new AppServer())
        {
            string person = "{\"person_num\":1,\"person_info\":[{\"location\":{\"height\":500,\"width\":200,\"top\":10,\"left\":10},\"body_parts\":{"
                + "\"left_shoulder\":{\"x\":60,\"y\":100},\"right_shoulder\":{\"x\":140,\"y\":100},\"left_elbow\":{\"x\":50,\"y\":180},\"right_elbow\":{\"x\":150,\"y\":180},"
                + "\"left_wrist\":{\"x\":45,\"y\":250},\"right_wrist\":{\"x\":155,\"y\":250},\"left_hip\":{\"x\":80,\"y\":260},\"right_hip\":{\"x\":120,\"y\":260},"
                + "\"left_ankle\":{\"x\":80,\"y\":470},\"right_ankle\":{\"x\":120,\"y\":470}}}]}";
            server.answer = (funtype, value) => funtype == AiDetectLoadMgr.detectPath ? person : null;
            startApp(server, AppSession.FreePort());
            string photo = Path.Combine(Application.persistentDataPath, "photo.png");
            File.WriteAllBytes(photo, new Texture2D(30, 40).EncodeToPNG());
            Engine.CameraImagePath = photo;
            PlayerInfo.height = 170;
            PlayerInfo.weight = 60;
            PlayerInfo.bmi = 60f / (1.7f * 1.7f);

            AiDetectMgr detect = FindObjMgr.getConstantMgr()._aiDetectMgr;
            detect._aiDetectTakeMgr.toShow(0);
            Engine.RunFor(0.2f);
            detect._aiDetectTakeMgr.shotBtn_OnClick();
            Assert.True(Engine.RunUntil(() => detect._aiDetectOKMgr.gameObject.activeSelf && detect._aiDetectOKMgr.bodyItemDataList.Count == 7, 10));

            Assert.Equal(Convert.ToBase64String(File.ReadAllBytes(photo)), server.postsOf(AiDetectLoadMgr.detectPath)[0]);
            Assert.False(detect._aiDetectTakeMgr.gameObject.activeSelf);
            Assert.Equal(170f, detect._aiDetectOKMgr.bodyItemDataList[0].value);
        }
    }

    /// <summary>
    /// A PNG of BGRA pixels (rows from the top), for the camera to show.
    /// </summary>
    static byte[] png(byte[] bgra, int width, int height)
    {
        MemoryStream raw = new MemoryStream();
        using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
        {
            for (int i = 0; i < bgra.Length; i += 4)
            {
                if (i % (width * 4) == 0)
                {
                    z.WriteByte(0);
                }
                z.Write(new byte[] { bgra[i + 2], bgra[i + 1], bgra[i], bgra[i + 3] }, 0, 4);
            }
        }
        MemoryStream file = new MemoryStream();
        file.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
        byte[] ihdr = { 0, 0, (byte)(width >> 8), (byte)width, 0, 0, (byte)(height >> 8), (byte)height, 8, 6, 0, 0, 0 };
        foreach (var chunk in new[] { ("IHDR", ihdr), ("IDAT", raw.ToArray()), ("IEND", new byte[0]) })
        {
            byte[] body = Encoding.ASCII.GetBytes(chunk.Item1).Concat(chunk.Item2).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
                }
            }
            crc = ~crc;
            int n = chunk.Item2.Length;
            file.Write(new byte[] { (byte)(n >> 24), (byte)(n >> 16), (byte)(n >> 8), (byte)n }, 0, 4);
            file.Write(body, 0, body.Length);
            file.Write(new byte[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc }, 0, 4);
        }
        return file.ToArray();
    }

    [Fact]
    public void AShopLinksQRCodeInTheCameraOpensThatGarmentInTheGoodsList()
    {
        using (AppServer server = new AppServer())
        {
            server.answer = (funtype, value) => funtype == "clothesData" ? page(value, "A", 10) : null;
            startApp(server, AppSession.FreePort());
            GoodsMgr goods = FindObjMgr.getConstantMgr()._GoodsMgr;
            Assert.True(Engine.RunUntil(() => goods.clothesObjList.Count == 10, 10));
            BarcodeWriterPixelData writer = new BarcodeWriterPixelData();
            writer.Format = BarcodeFormat.QR_CODE;
            writer.Options.Width = 160;
            writer.Options.Height = 160;
            var qr = writer.Write("http://shop/app/pcbuy.html?goods_id=A7&gd=1");
            Engine.CameraImagePath = Path.Combine(Application.persistentDataPath, "qr.png");
            File.WriteAllBytes(Engine.CameraImagePath, png(qr.Pixels, qr.Width, qr.Height));

            goods.scanBtn_OnClick();
            goodsDetailSelf detail = FindObjMgr.getConstantMgr()._goodsDetailSelf;
            Assert.True(Engine.RunUntil(() => detail._goodsItemData != null, 10));
            Assert.Equal("A7", detail._goodsItemData.itemno);
            Assert.True(detail.gameObject.activeSelf);
            Assert.Equal(mainMgr.GoodsState, FindObjMgr.getMainMgr().curMainState);
            Assert.False(FindObjMgr.getQRScanManager().gameObject.activeSelf);

            // A garment not in the list shown is searched for by its number.
            FindObjMgr.getQRScanManager().toGoodsByCode("Z9");
            Assert.True(Engine.RunUntil(() => server.postsOf("Search").Count == 1, 10));
            Assert.Contains("\"key\":\"Z9\"", server.postsOf("Search")[0]);
        }
    }
}
