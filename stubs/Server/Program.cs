// Stand-in for the app's servers: HTTP on 127.0.0.1:<port>, the render server on <port>+1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace ServerStandIn;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 1 || !int.TryParse(args[0], out int port))
        {
            Console.Error.WriteLine("usage: Server <port> [dataFolder]");
            return 1;
        }
        string data = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "fittingroom-server-" + port);
        StandInServer server = new StandInServer(port, data);
        server.Start();
        Console.WriteLine("server stand-in on " + server.Base + "/ (render server on port " + (port + 1) + "), data in " + Path.GetFullPath(data));
        Console.WriteLine("test account: mobile " + Accounts.TestMobile + ", SMS code " + Accounts.TestCode);
        using ManualResetEvent stop = new ManualResetEvent(false);
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
        stop.WaitOne();
        server.Stop();
        return 0;
    }
}

/// <summary>
/// Every POST carrying a form field funtype is answered by funtype, whatever its path; GET serves
/// generated files by the paths the app builds.
/// </summary>
public class StandInServer
{
    public readonly int Port;
    public readonly string Base;
    public readonly string DataFolder;
    readonly HttpListener listener = new HttpListener();
    readonly Catalogue catalogue;
    readonly Accounts accounts;
    readonly Services services;
    readonly Files files;
    readonly RenderServer render;

    public StandInServer(int port, string dataFolder)
    {
        Port = port;
        Base = "http://127.0.0.1:" + port;
        DataFolder = dataFolder;
        Directory.CreateDirectory(dataFolder);
        // A catalogue.json in the data folder takes the place of the one beside the server.
        string own = Path.Combine(dataFolder, "catalogue.json");
        catalogue = new Catalogue(File.Exists(own) ? own : Path.Combine(AppContext.BaseDirectory, "catalogue.json"), Base, port);
        accounts = new Accounts(Path.Combine(dataFolder, "users.json"), catalogue.Yan);
        services = new Services(catalogue, Path.Combine(dataFolder, "records.log"));
        files = new Files(catalogue);
        render = new RenderServer(port + 1, files);
        listener.Prefixes.Add(Base + "/");
    }

    public void Start()
    {
        listener.Start();
        render.Start();
        Task.Run(loop);
    }

    public void Stop()
    {
        render.Stop();
        listener.Close();
    }

    async Task loop()
    {
        while (listener.IsListening)
        {
            HttpListenerContext ctx;
            try
            {
                ctx = await listener.GetContextAsync();
            }
            catch (Exception)
            {
                return;
            }
            _ = Task.Run(() => serve(ctx));
        }
    }

    void serve(HttpListenerContext ctx)
    {
        string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath);
        try
        {
            Reply reply;
            if (ctx.Request.HttpMethod == "POST")
            {
                Form form = Form.Read(ctx.Request);
                string funtype = form.Get("funtype");
                reply = funtype != null ? Reply.Json(answer(funtype, form)) : services.AnswerPath(path, form);
                Console.WriteLine("POST " + path + " " + (funtype ?? "") + " -> " + reply.Status);
            }
            else
            {
                reply = files.Get(path);
                Console.WriteLine("GET " + path + " -> " + reply.Status);
            }
            ctx.Response.StatusCode = reply.Status;
            ctx.Response.ContentType = reply.Type;
            ctx.Response.ContentLength64 = reply.Body.Length;
            ctx.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
        }
        catch (Exception e)
        {
            Console.WriteLine(path + ": " + e);
            ctx.Response.StatusCode = 500;
        }
        ctx.Response.Close();
    }

    string answer(string funtype, Form form)
    {
        JsonObject args = parse(form.Get("value"));
        return catalogue.Answer(funtype, args) ?? accounts.Answer(funtype, args) ?? services.Answer(funtype, form.Get("value"));
    }

    /// <summary>
    /// A repeated key takes its last value, as the app's servers read it (getJson_smsLogin sends
    /// apiversion twice).
    /// </summary>
    static JsonObject parse(string value)
    {
        try
        {
            JsonObject args = new JsonObject();
            using JsonDocument doc = JsonDocument.Parse(value ?? "{}");
            foreach (JsonProperty p in doc.RootElement.EnumerateObject())
            {
                args[p.Name] = JsonNode.Parse(p.Value.GetRawText());
            }
            return args;
        }
        catch (Exception)
        {
            return new JsonObject();
        }
    }
}

public class Reply
{
    public int Status = 200;
    public string Type = "application/octet-stream";
    public byte[] Body = new byte[0];

    public static Reply Json(string text)
    {
        return new Reply { Type = "application/json; charset=utf-8", Body = Encoding.UTF8.GetBytes(text) };
    }

    public static Reply Bytes(byte[] body, string type)
    {
        return new Reply { Type = type, Body = body };
    }

    public static Reply NotFound()
    {
        return new Reply { Status = 404, Type = "text/plain", Body = Encoding.UTF8.GetBytes("not found") };
    }
}

/// <summary>
/// A posted form, url-encoded or multipart: text fields and file fields.
/// </summary>
public class Form
{
    public readonly Dictionary<string, string> Fields = new Dictionary<string, string>();
    public readonly Dictionary<string, byte[]> FileFields = new Dictionary<string, byte[]>();

    public string Get(string name)
    {
        return Fields.TryGetValue(name, out string v) ? v : null;
    }

    /// <summary>
    /// A field's bytes: an uploaded file, or a text field holding base64.
    /// </summary>
    public byte[] GetBytes(string name)
    {
        if (FileFields.TryGetValue(name, out byte[] b))
        {
            return b;
        }
        string text = Get(name);
        if (text == null)
        {
            return null;
        }
        try
        {
            return Convert.FromBase64String(text);
        }
        catch (FormatException)
        {
            return Encoding.UTF8.GetBytes(text);
        }
    }

    public static Form Read(HttpListenerRequest request)
    {
        MemoryStream ms = new MemoryStream();
        request.InputStream.CopyTo(ms);
        byte[] body = ms.ToArray();
        Form form = new Form();
        string type = request.ContentType ?? string.Empty;
        int b = type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
        if (type.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase) && b >= 0)
        {
            form.readMultipart(body, type.Substring(b + 9).Trim('"'));
        }
        else
        {
            foreach (string pair in Encoding.UTF8.GetString(body).Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                form.Fields[key] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
        }
        return form;
    }

    void readMultipart(byte[] body, string boundary)
    {
        byte[] mark = Encoding.ASCII.GetBytes("--" + boundary);
        int pos = indexOf(body, mark, 0);
        while (pos >= 0)
        {
            int start = pos + mark.Length;
            if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-')
            {
                break;
            }
            int headEnd = indexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
            int next = indexOf(body, mark, start);
            if (headEnd < 0 || next < 0)
            {
                break;
            }
            string head = Encoding.UTF8.GetString(body, start, headEnd - start);
            int dataStart = headEnd + 4;
            int dataLen = Math.Max(0, next - 2 - dataStart);
            byte[] data = new byte[dataLen];
            Array.Copy(body, dataStart, data, 0, dataLen);
            string name = headerValue(head, "name");
            if (name != null)
            {
                if (headerValue(head, "filename") != null)
                {
                    FileFields[name] = data;
                }
                else
                {
                    Fields[name] = Encoding.UTF8.GetString(data);
                }
            }
            pos = next;
        }
    }

    static string headerValue(string head, string key)
    {
        int i = head.IndexOf(" " + key + "=\"", StringComparison.OrdinalIgnoreCase);
        if (i < 0)
        {
            i = head.IndexOf(";" + key + "=\"", StringComparison.OrdinalIgnoreCase);
        }
        if (i < 0)
        {
            return null;
        }
        int s = i + key.Length + 3;
        int e = head.IndexOf('"', s);
        return e < 0 ? null : head.Substring(s, e - s);
    }

    static int indexOf(byte[] data, byte[] what, int from)
    {
        for (int i = from; i <= data.Length - what.Length; i++)
        {
            int j = 0;
            while (j < what.Length && data[i + j] == what[j])
            {
                j++;
            }
            if (j == what.Length)
            {
                return i;
            }
        }
        return -1;
    }
}
