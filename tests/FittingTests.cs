/*
 * Tests the fitting screen, the outfit cards and the body measures with two servers running inside
 * the test. AppServer is an HttpListener that logs every request and answers each POST through a
 * replaceable answer function. RenderServer is a TcpListener that plays the render side of
 * U3DClient's length-prefixed packets. Each test first builds its servers, then calls startApp,
 * and polls with Engine.RunUntil because the replies arrive on listener threads. The two body
 * tests need no server; they drive BodyUIManager and read the results from GlobalData.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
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
        /// <summary>
        /// Scheme, host and free port with no trailing slash; the listener prefix and every address
        /// startApp builds append their own path to it.
        /// </summary>
        public readonly string url;
        /// <summary>
        /// Request paths of every non-POST in arrival order, added by the listener thread under a
        /// lock on the list.
        /// </summary>
        public readonly List<string> gets = new List<string>();
        /// <summary>
        /// One (funtype, value) pair per POST in arrival order; postsOf filters it by funtype.
        /// </summary>
        public readonly List<KeyValuePair<string, string>> posts = new List<KeyValuePair<string, string>>();
        /// <summary>
        /// Returning null falls through to the default reply built in serve, so a test only needs
        /// to answer the funtypes it cares about. Set it before startApp so start-up calls see it.
        /// </summary>
        public Func<string, string, string> answer = (funtype, value) => null;
        readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Encoded once and sent for every GET that does not end in .obj.
        /// </summary>
        readonly byte[] png = new Texture2D(4, 4).EncodeToPNG();

        /// <summary>
        /// Listening has started before the constructor returns, so a request the app sends right
        /// away is not refused.
        /// </summary>
        public AppServer()
        {
            url = "http://127.0.0.1:" + AppSession.FreePort();
            listener.Prefixes.Add(url + "/");
            listener.Start();
            Task.Run(serve);
        }

        /// <summary>
        /// Handles one request at a time on a pool thread. The loop ends when GetContext throws,
        /// which Dispose causes by stopping the listener.
        /// </summary>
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
                    // The body is parsed as URL-encoded fields. When a request has no funtype
                    // field, its URL path stands in for it, and an "image" field stands in for a
                    // missing "value".
                    var form = HttpUtility.ParseQueryString(new StreamReader(ctx.Request.InputStream).ReadToEnd());
                    string funtype = form["funtype"] ?? ctx.Request.Url.AbsolutePath;
                    string value = form["value"] ?? form["image"];
                    lock (posts)
                    {
                        posts.Add(new KeyValuePair<string, string>(funtype, value));
                    }
                    // The default reply for getConfig is an empty JSON object; every other funtype
                    // gets code 1 with an empty data array. A matchData call the test does not
                    // answer therefore shows no cards.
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
                    // The .obj body is the smallest mesh there is: three vertices and the face 1 2
                    // 3.
                    reply = path.EndsWith(".obj") ? Encoding.UTF8.GetBytes("v 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n") : png;
                }
                ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                ctx.Response.Close();
            }
        }

        /// <summary>
        /// Returns a new list of the values posted under one funtype, in order, built under the
        /// same lock serve takes when it adds.
        /// </summary>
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
            // Stopping makes the blocked GetContext throw, which ends serve.
            listener.Stop();
        }
    }

    /// <summary>
    /// The render server: takes each registration, answers Rendering and Progress "0.5", then,
    /// once released, Done (or Progress "Abort" with abort; or, with full, Full to the first).
    /// Each packet goes in two pieces, as TCP may deliver it.
    /// </summary>
    class RenderServer : IDisposable
    {
        /// <summary>
        /// The listener binds port 0, so the system picks the port; it can only be read after
        /// Start.
        /// </summary>
        public readonly int port;
        public readonly List<string> registered = new List<string>();
        /// <summary>
        /// serve blocks on this before it sends Done. Dispose sets it so a connection still waiting
        /// can finish. Once set it stays set, so every later registration gets Done without
        /// waiting.
        /// </summary>
        public readonly ManualResetEventSlim release = new ManualResetEventSlim(false);
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        readonly bool abort;
        /// <summary>
        /// Cleared the first time it is used, so only the first registration gets Full and the next
        /// is served normally.
        /// </summary>
        bool full;

        public RenderServer(bool abort = false, bool full = false)
        {
            this.abort = abort;
            this.full = full;
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Task.Run(serve);
        }

        /// <summary>
        /// Serves one connection at a time. It reads a two-byte length with BitConverter (machine
        /// byte order), then that many bytes as the registration Packet, and records its info.
        /// </summary>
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
                    // With full set, the server sends only Full and none of the render packets.
                    if (full)
                    {
                        full = false;
                        send(stream, PacketType.Full, "");
                    }
                    else
                    {
                        send(stream, PacketType.Rendering, "");
                        // With abort, the progress text is "Abort" and Done is never sent, so
                        // release does not matter.
                        send(stream, PacketType.Progress, abort ? "Abort" : "0.5");
                        if (!abort)
                        {
                            release.Wait();
                            send(stream, PacketType.Done, "Done");
                        }
                    }
                    // The client closes once it has what it needs; anything more it sent counts as a registration.
                    try
                    {
                        // Read returns 0 once the client closes. A byte means the client went on
                        // sending on the same connection, and a test counting registered sees it
                        // as an extra "more" entry.
                        if (stream.Read(new byte[1], 0, 1) > 0)
                        {
                            lock (registered)
                            {
                                registered.Add("more");
                            }
                        }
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
            // Loops because one Read can return fewer bytes than asked for.
            for (int got = 0; got < n;)
            {
                got += stream.Read(b, got, n - got);
            }
            return b;
        }

        static void send(NetworkStream stream, PacketType type, string info)
        {
            byte[] bytes = new Packet(type, "R", "renderer1", "", info).ToBytes();
            // The first three bytes go out alone and the rest follows 50 ms later. The client must
            // therefore join a packet from more than one read.
            stream.Write(bytes, 0, 3);
            Thread.Sleep(50);
            stream.Write(bytes, 3, bytes.Length - 3);
        }

        public void Dispose()
        {
            // Set before Stop, so a serve thread blocked in Wait sends Done and returns to
            // AcceptTcpClient, which Stop then breaks.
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
        // A new temp folder per call keeps the saved state of one test from reaching the next.
        Engine.Init(Path.Combine(Path.GetTempPath(), "fittingtests-" + Guid.NewGuid().ToString("N")));
        ConstantMgr.domain = server.url;
        ConstantMgr.url_data = server.url + "/assets/";
        ConstantMgr.url_assets = server.url + "/assets/";
        ConstantMgr.url_objdown = server.url + "/download/";
        NordedexApi.getInstance().uposturl = server.url + "/dataapi/nordedex";
        PhpElravexApi.getInstance().mposturl = server.url + "/dataapi/ios";
        nortevelApi.acpfurl = server.url + "/api/nordedex.php";
        // The camera carries mainMgr and ConstantMgr; the FindObjMgr lookups below reach those
        // managers from it.
        Engine.LoadScene(() =>
        {
            GameObject cam = new GameObject("Main Camera");
            cam.AddComponent<mainMgr>();
            cam.AddComponent<ConstantMgr>();
        });
        // Start-up has fetched the config once _configData is set, and only after that may the
        // render address be changed.
        Assert.True(Engine.RunUntil(() => FindObjMgr.getConstantMgr()._configData != null, 10));
        // A single loopback entry, so the first address the client tries is the one that answers.
        U3DClient.webIP = new string[] { "127.0.0.1" };
        U3DClient.webport = renderPort;
        return FindObjMgr.getConstantMgr()._fittingMgr;
    }

    static goodsItemData goods(string itemno, int up, string stuffix = "")
    {
        // The name is set to the itemno, so a fitted cloth's clothName can be compared with the
        // itemno.
        goodsItemData data = new goodsItemData();
        data.itemno = itemno;
        data.name = itemno;
        data.up = up;
        data.stuffix = stuffix;
        return data;
    }

    [Fact]
    public void ARenderServerThatCannotBeReachedEndsTheFittingWithAConnectionToast()
    {
        using (AppServer server = new AppServer())
        {
            // A fresh free port with nothing listening, so the render connection is refused.
            FittingMgr fit = startApp(server, AppSession.FreePort());
            fit.goodsItemDataToFit(goods("T200", 0), FittingMgr.FitPreType.GoodsPre);

            ToastMgr toast = FindObjMgr.getConstantMgr()._toastMgr;
            Assert.True(Engine.RunUntil(() => toast.mainLabel.text == "网络连接失败，请重试！", 10));
            // Besides the toast, the connection failure is recorded in GlobalData.Error, nothing
            // is put on, and the loading panel is hidden.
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
            // No .obj was fetched, which shows the app stops before it downloads any model after
            // an abort.
            Assert.Empty(server.gets.FindAll(g => g.EndsWith(".obj")));
        }
    }

    [Fact]
    public void ARenderGoesOnAfterAFullServerAndPastAnAddressThatFailsInACommaLocale()
    {
        using (AppServer server = new AppServer())
        using (RenderServer render = new RenderServer(false, true))
        {
            FittingMgr fit = startApp(server, render.port);
            // A device whose numbers take a decimal comma; the server's progress "0.5" is still half.
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE");
            try
            {
                // The first connection gets Full and the client registers again. The second gets
                // Rendering and "0.5", which the loading label must show as 50% even though the
                // culture reads a comma.
                fit.goodsItemDataToFit(goods("T200", 0), FittingMgr.FitPreType.GoodsPre);
                Assert.True(Engine.RunUntil(() => FindObjMgr.getConstantMgr()._loadMgr.contentLabel.text == "试穿中...50%", 10));
                // Releasing lets the server send Done, after which upCloth appears.
                render.release.Set();
                Assert.True(Engine.RunUntil(() => fit.upCloth != null, 10));
                // Registered once to the full server and once again after it.
                Assert.Equal(2, render.registered.Count);

                // Of the render addresses, only the last answers.
                U3DClient.webIP = Enumerable.Repeat("127.0.0.2", 99).Append("127.0.0.1").ToArray();
                // release stays set and full was cleared, so once the last address is reached this
                // registration gets Done at once.
                fit.goodsItemDataToFit(goods("T201", 0), FittingMgr.FitPreType.GoodsPre);
                Assert.True(Engine.RunUntil(() => fit.upCloth.GetComponent<fitclothItemSelf>()._fitInfo.clothName == "T201", 10));
            }
            finally
            {
                // Cleared in finally so a failing assert does not leave the comma culture set for
                // other tests.
                CultureInfo.DefaultThreadCurrentCulture = null;
            }
        }
    }

    /// <summary>
    /// Builds a matchData reply with count items whose itemno and match_ids are prefix plus index.
    /// For example, ("N", 3) gives N0, N1 and N2. The value argument is not used.
    /// </summary>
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
    public void TheOutfitCardsGoOnWithTheNextPageAtTheEndOfTheCards()
    {
        using (AppServer server = new AppServer())
        {
            // A request for page 1 gets 20 cards (M0–M19); any other page gets 3 (N0–N2).
            server.answer = (funtype, value) => funtype != "matchData" ? null
                : value.Contains("\"page\":1") ? page(value, "M", 20)
                : page(value, "N", 3);
            startApp(server, AppSession.FreePort());
            MatchMgr matches = FindObjMgr.getMainMgr()._matchMgr;
            Assert.True(Engine.RunUntil(() => matches.matchItemList.Count == 20, 10));

            // A value of 1 puts the bar at the end of the cards, so updateRefresh asks for the
            // next page.
            matches.cardHorizontalBar.value = 1f;
            FindObjMgr.getConstantMgr()._refreshMatchMgr.updateRefresh(matches.cardHorizontalBar);
            Assert.True(Engine.RunUntil(() => matches.matchItemList.Count == 23, 10));
            Assert.Equal(23, matches.matchDataList.Count);
            // The new cards carry on the numbering: the last of 23 has index 22, and card 19's
            // nextmatchItemSelf points at card 20 across the page boundary.
            Assert.Equal(22, matches.matchItemList[22].GetComponent<matchItemSelf>().index);
            Assert.Same(matches.matchItemList[20].GetComponent<matchItemSelf>(), matches.matchItemList[19].GetComponent<matchItemSelf>().nextmatchItemSelf);
        }
    }

    [Fact]
    public void TheBodyDataStringCarriesTheBodyAndBringsItBack()
    {
        GlobalData.SEX = 0;
        BodyUIManager body = BodyUIManager.getInstance();
        // The arguments go in the order of expected below: height 170, weight 55, shoulder 36,
        // breast 86, cup 12.5, abdomen 68, hip 90, leg 80.
        body.setBodyInfo_new(0, 170, 55, 36, 86, 12.5f, 68, 90, 80);
        // lowerbreast is worked out as breast minus cup: 86 − 12.5 = 73.5.
        Assert.Equal(73.5f, GlobalData.lowerbreast);
        string sql = body.getBodydata_sql();

        // Resetting to the defaults (height 166) before reading the string back shows that the
        // values come from the string, not from what was set before.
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
        // A string with only two fields leaves the height as it was.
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
        // At the default body the height slider sits at (166 − 150) / 30 = 16/30, and 50 kg in the
        // 40–80 kg range gives 0.25.
        Assert.Equal(16f / 30f, height.GetComponent<UISlider>().value, 4);
        Assert.Equal(0.25f, weight.GetComponent<UISlider>().value, 4);

        height.GetComponent<UISlider>().value = 1f;
        // Only the slider that moved sets its measure. The weight stays at 50 kg, and its slider
        // moves because its range has moved.
        body.UpdateSliderData(0);
        Assert.Equal(180f, GlobalData.G_Height, 3);
        Assert.Equal(50f, GlobalData.G_Weight, 3);
        // The weight range grows with the height: 40-80 kg at 166 cm, 43.4-86.7 kg at 180 cm.
        Assert.Equal((50f - 40f * 180f / 166f) / (40f * 180f / 166f), weight.GetComponent<UISlider>().value, 4);
    }
}
