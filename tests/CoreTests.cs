using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit runs the tests of one collection one at a time, which these need because Engine and
/// PlayerPrefs hold static state.
/// </summary>
[Collection("Engine")]
public class CoreTests
{
    public class Host : MonoBehaviour { }

    static MonoBehaviour startEngine()
    {
        // A new folder per call keeps each test's cache empty; the first test's single server hit
        // depends on that.
        Engine.Init(Path.Combine(Path.GetTempPath(), "coretests-" + Guid.NewGuid().ToString("N")));
        return new GameObject("host").AddComponent<Host>();
    }

    /// Serves body to every request until disposed; hits counts them.
    sealed class Server : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public int hits;
        public readonly string url;

        public Server(byte[] body)
        {
            int port = AppSession.FreePort();
            url = "http://127.0.0.1:" + port + "/shoes/a_L.obj";
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // A background thread does not keep the test process alive; once Dispose closes the
            // listener, GetContext throws, and the catch ends the loop.
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext ctx = listener.GetContext();
                        Interlocked.Increment(ref hits);
                        ctx.Response.OutputStream.Write(body, 0, body.Length);
                        ctx.Response.Close();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
        }

        public void Dispose() { listener.Close(); }
    }

    [Fact]
    public void ALoadFetchesFromTheNetworkSavesTheFileAndThenServesItFromTheCache()
    {
        MonoBehaviour host = startEngine();
        // The cache path is whatever the caller passes, so its name need not match the file name
        // in the URL.
        string local = Application.persistentDataPath + "/temp/shoes/3_a_L.obj";
        byte[] obj = Encoding.ASCII.GetBytes("v 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n");
        using (Server server = new Server(obj))
        {
            // Both rounds must leave hits at 1: round 0 fetches and saves the file, and round 1
            // must be answered from that file without a request.
            for (int i = 0; i < 2; i++)
            {
                UnityDownLoad.LoadStateType state = UnityDownLoad.LoadStateType.Loading;
                byte[] got = null;
                new UnityDownLoad().toStartLoadBuffer(host, local, server.url, (result, bytes) => { state = result; got = bytes; });
                Assert.True(Engine.RunUntil(() => state != UnityDownLoad.LoadStateType.Loading, 10));

                Assert.Equal(UnityDownLoad.LoadStateType.LoadSuccess, state);
                Assert.Equal(obj, got);
                Assert.Equal(obj, File.ReadAllBytes(local));
                Assert.Equal(1, server.hits);
            }
        }
    }

    [Fact]
    public void ALoadThatCannotConnectAndHasNoCacheReportsLoadFailed()
    {
        MonoBehaviour host = startEngine();
        string local = Application.persistentDataPath + "/temp/bg/bgIcon/b_1.jpg";
        UnityDownLoad load = new UnityDownLoad();
        UnityDownLoad.LoadStateType state = UnityDownLoad.LoadStateType.Loading;
        // Starting non-null lets the later Assert.Null prove that the callback passed null.
        Texture2D tex = new Texture2D(1, 1);
        // Nothing listens on this free port, so the connection fails and the load has no cached
        // file to fall back on.
        load.toStartLoadTex(host, local, "http://127.0.0.1:" + AppSession.FreePort() + "/bg/b.jpg", (result, t) => { state = result; tex = t; }, true);

        Assert.True(Engine.RunUntil(() => state != UnityDownLoad.LoadStateType.Loading, 10));
        Assert.Equal(UnityDownLoad.LoadStateType.LoadFailed, state);
        Assert.Null(tex);
        Assert.Null(load.loadTex);
        Assert.False(File.Exists(local));
    }

    [Fact]
    public void ATextureLoadRefusesAReplyThatIsNoPictureAndCachesNothing()
    {
        MonoBehaviour host = startEngine();
        string local = Application.persistentDataPath + "/temp/clothes/A0x1_icons_x1.jpg";
        // An HTML page stands for a server error page that is not a picture.
        using (Server server = new Server(Encoding.UTF8.GetBytes("<html>404</html>")))
        {
            UnityDownLoad.LoadStateType state = UnityDownLoad.LoadStateType.Loading;
            new UnityDownLoad().toStartLoadTex(host, local, server.url, (result, t) => state = result, true);

            Assert.True(Engine.RunUntil(() => state != UnityDownLoad.LoadStateType.Loading, 10));
            Assert.Equal(UnityDownLoad.LoadStateType.LoadFailed, state);
            Assert.False(File.Exists(local));
        }
    }

    [Fact]
    public void MeasureLabelsShowWholeCentimetresAndKilogramsAndInchesOrPoundsWhenAsked()
    {
        // Without the flag the centimetres are rounded to whole numbers (170.4 gives 170); with
        // it, 170 / 2.54 = 66.93 gives 66.9in.
        Assert.Equal("170", myTools.getInchFromCM(170.4f, "in", false));
        Assert.Equal("66.9in", myTools.getInchFromCM(170f, "in", true));
        // 60.6 rounds to 61 kg, and 60 kg times about 2.2046 is 132.28, shown as 132.3lb.
        Assert.Equal("61", myTools.getPoundFromKG(60.6f, "kg", false));
        Assert.Equal("132.3lb", myTools.getPoundFromKG(60f, "lb", true));
    }

    [Fact]
    public void TheSmsAuthCheckHashesToLowerCaseHexAndReadsTheTimestampAsUtc()
    {
        // The known MD5 of "abc", in lower-case hex with no separators.
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", myTools.MD5("abc"));
        // Fourteen digits read as year, month, day, hour, minute and second, and the result is
        // marked as UTC.
        DateTime t = myTools.utcStrToDateTime("20240102030405");
        Assert.Equal(new DateTime(2024, 1, 2, 3, 4, 5, DateTimeKind.Utc), t);
        Assert.Equal(DateTimeKind.Utc, t.Kind);
    }
}
