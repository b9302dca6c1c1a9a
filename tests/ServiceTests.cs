/*
 * Checks NordedexApi's posting. Each test builds the singleton on a fresh Engine with a
 * MonoBehaviour host to run its coroutines, then points uposturl at a loopback port. Dispose
 * clears the singleton after each test.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Web;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ServiceTests : IDisposable
{
    public class Host : MonoBehaviour { }

    // The next user of the singleton builds its uposturl afresh.
    public void Dispose()
    {
        NordedexApi.instance = null;
    }

    static NordedexApi apiAt(string url)
    {
        Engine.Init(Path.Combine(Path.GetTempPath(), "servicetests-" + Guid.NewGuid().ToString("N")));
        // The host is a plain MonoBehaviour, there to run the API's coroutines.
        NordedexApi api = NordedexApi.getInstance(new GameObject("host").AddComponent<Host>());
        api.uposturl = url;
        return api;
    }

    [Fact]
    public void ACallPostsItsFuntypeAndTheJsonOfItsArgumentsAndHandsOnTheReply()
    {
        int port = AppSession.FreePort();
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        try
        {
            NameValueCollection served = null;
            // This server answers exactly one request and then stops accepting.
            Task.Run(async () =>
            {
                HttpListenerContext ctx = await listener.GetContextAsync();
                served = HttpUtility.ParseQueryString(new StreamReader(ctx.Request.InputStream).ReadToEnd());
                byte[] reply = System.Text.Encoding.UTF8.GetBytes("{\"code\":1,\"data\":[]}");
                ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                ctx.Response.Close();
            });
            string result = null;
            apiAt("http://127.0.0.1:" + port + "/dataapi/nordedex").Search("female", 2, "red \"silk\"", r => result = r);

            Assert.True(Engine.RunUntil(() => result != null, 10));
            Assert.Equal("Search", served["funtype"]);
            // The arguments become JSON in order sex, page, key, and the quotes inside the key are
            // escaped as \".
            Assert.Equal("{\"sex\":\"female\",\"page\":2,\"key\":\"red \\\"silk\\\"\"}", served["value"]);
            Assert.Equal("{\"code\":1,\"data\":[]}", result);
        }
        finally
        {
            listener.Stop();
        }
    }

    [Fact]
    public void ARefusedConnectionGivesError()
    {
        string result = null;
        // Nothing listens on this free port, so the connection is refused and the callback
        // receives "ERROR" instead of a reply body.
        apiAt("http://127.0.0.1:" + AppSession.FreePort() + "/dataapi/nordedex").getConfig(r => result = r);

        Assert.True(Engine.RunUntil(() => result != null, 10));
        Assert.Equal("ERROR", result);
    }
}
