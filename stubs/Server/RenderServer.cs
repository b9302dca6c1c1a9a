// Stand-in for the app's servers: the render server, U3DClient's protocol (2-byte length + MyServerData.Packet) over TCP.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MyServerData;

namespace ServerStandIn;

public class RenderServer
{
    const string RendererID = "renderer-1";
    readonly TcpListener listener;
    readonly Files files;
    // The open connections, dropped when the server stops (a render under way then fails, as when a server goes away).
    readonly List<TcpClient> clients = new List<TcpClient>();

    public RenderServer(int port, Files files)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        this.files = files;
    }

    public void Start()
    {
        listener.Start();
        new Thread(accept) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        listener.Stop();
        lock (clients)
        {
            clients.ForEach(c => c.Close());
        }
    }

    void accept()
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
            lock (clients)
            {
                clients.Add(client);
            }
            new Thread(() => serve(client)) { IsBackground = true }.Start();
        }
    }

    /// <summary>
    /// A Register packet carries the render info: the answer is Rendering, progress from 0.2 to 1,
    /// then Done (info "Done", as main and FittingMgr expect) once the result is on the HTTP side;
    /// a render info without a name gets progress "Abort".
    /// </summary>
    void serve(TcpClient client)
    {
        using (client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                Packet p;
                while ((p = read(stream)) != null)
                {
                    if (p.packetType != PacketType.Register)
                    {
                        continue;
                    }
                    Console.WriteLine("render for " + p.senderID + ": " + p.info);
                    send(stream, PacketType.Rendering, p.senderID, "render started");
                    if (string.IsNullOrEmpty(p.info) || p.info.StartsWith("|"))
                    {
                        send(stream, PacketType.Progress, p.senderID, "Abort");
                        continue;
                    }
                    for (int i = 1; i <= 5; i++)
                    {
                        Thread.Sleep(100);
                        send(stream, PacketType.Progress, p.senderID, (i / 5f).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture));
                    }
                    files.AddRendered(ResultName(p.info));
                    send(stream, PacketType.Done, p.senderID, "Done");
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
            {
            }
        }
    }

    /// <summary>
    /// The file name, under the config's url_objdown, of the OBJ a render info stands for: its
    /// first field, renderName|clothName|sizeIndex|serverSizeID|sex|kind|poseID|body (BodyUIManager).
    /// </summary>
    public static string ResultName(string renderInfo)
    {
        return renderInfo.Split('|')[0] + ".obj";
    }

    static void send(Stream stream, PacketType type, string to, string info)
    {
        byte[] bytes = new Packet(type, "S", RendererID, to, info).ToBytes();
        stream.Write(bytes, 0, bytes.Length);
    }

    static Packet read(Stream stream)
    {
        byte[] head = readExactly(stream, 2);
        if (head == null)
        {
            return null;
        }
        byte[] body = readExactly(stream, BitConverter.ToInt16(head, 0));
        return body == null ? null : new Packet(body);
    }

    static byte[] readExactly(Stream stream, int n)
    {
        byte[] buf = new byte[n];
        int got = 0;
        while (got < n)
        {
            int r = stream.Read(buf, got, n - got);
            if (r <= 0)
            {
                return null;
            }
            got += r;
        }
        return buf;
    }
}
