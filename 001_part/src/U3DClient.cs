/*
 * Runs one render session with a remote server over TCP. WorkThread loops Connect, which picks an
 * address from webIP and sends a Register packet, then RecvAndSend, which reads length-prefixed
 * packets and passes each one to DataManager. DataManager and FailCloseSocket end the session by
 * setting GlobalData.renderisDone, and GlobalData.Error carries the outcome. A Full reply instead
 * sets the static full flag, which stops the receive loop and makes the next Connect move to
 * another address. GetInstance supplies the single instance and fixes the client ID; curFittingMgr
 * must be assigned before a connection succeeds or fails, because both paths call it.
 */
using UnityEngine;
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

class U3DClient
{
    public FittingMgr curFittingMgr;
    /// <summary>
    /// Set by a Full reply from the server. While it is true, RecvAndSend stops reading and Connect
    /// steps to the next address before connecting; a successful reconnect clears it.
    /// </summary>
    public static bool full = false;
    private static string clientType = "C";

    public static int webport = 88;
    /// <summary>
    /// Candidate server addresses. Connect starts at a random one and walks the rest in order,
    /// wrapping from the last back to index 0.
    /// </summary>
    public static string[] webIP = new string[] { "203.0.113.10" };

    public Socket socket;

    public static bool connected;
    public static bool renderisDone = false;
    public static float rendProgress;
    public string info; //connect info
    public int infoCout;
    private static U3DClient instance;

    /// <summary>
    /// GetInstance replaces this default with the ID stored under the "Machinecode" preference.
    /// </summary>
    public static string myID = "20150902"; //my ID
    /// <summary>
    /// Sender ID of the rendering server, taken from a Rendering packet. Progress and Done packets
    /// from any other sender are rejected, and a Done packet clears it to null.
    /// </summary>
    private static string toID = "toid";
    /// <summary>
    /// Counts reconnects made after Full replies. DataManager gives up with "full" once it reaches
    /// the number of addresses, and a Rendering packet resets it to 0.
    /// </summary>
    public static int j = 0;//to deal with the full server
    int testtimes1 = 0;
    private U3DClient()
    {
        clientType = "C";
        renderisDone = false;
    }

    /// <summary>
    /// Creates the single instance on first call. It reads the client ID from PlayerPrefs, or on
    /// first run creates a new GUID and stores it there, so later launches send the same ID.
    /// </summary>
    public static U3DClient GetInstance()
    {

        if (instance == null)
        {
            instance = new U3DClient();
            if (!PlayerPrefs.HasKey("Machinecode"))
            {
                myID = System.Guid.NewGuid().ToString();
                PlayerPrefs.SetString("Machinecode", myID);
            }
            else
            {
                myID = PlayerPrefs.GetString("Machinecode");
            }
        }
        return instance;
    }

    /// <summary>
    /// Appends to the info log. Every 41st call clears the earlier text first, so info then holds
    /// only that call's message.
    /// </summary>
    void AddInfo(string i)
    {
        infoCout++;
        if (infoCout > 40)
        {
            info = ""; infoCout = 0;
        }
        info += i;
        Debug.Log(info);
    }

    /// <summary>
    /// Blocks until the session ends. Each pass connects, then reads until the connection drops,
    /// the server reports full, or renderisDone is set. A connection that drops without
    /// renderisDone being set just leads to another Connect pass.
    /// </summary>
    public void WorkThread()
    {
        GlobalData.Error = "ok";

        full = false;
        while (!GlobalData.renderisDone)
        {
            testtimes1++;
            //connect server
            U3DClient.GetInstance().Connect(webIP, webport);
            //communicate with server
            U3DClient.GetInstance().RecvAndSend();
        }
        //close connect
        SocketClosed();
        connected = false;
    }

    /// <summary>
    /// connect server
    /// </summary>
    void Connect(string[] domainipall, int port)
    {
        System.Random random = new System.Random();
        // The starting address is random; later attempts advance from it one index at a time.
        int ranipindex = random.Next(0, domainipall.Length);  //choose ip address

        // Bounds the loop by the number of addresses. With two addresses that both throw,
        // fulltimes goes 0 → 1 → 2 and the loop ends after two tries.
        int fulltimes = 0;
        string webdomainip = domainipall[ranipindex];
        while (fulltimes < domainipall.Length)
        {
            // A Full reply left the flag set, so the current socket is dropped and the next
            // address is used, with the last address wrapping to index 0.
            if (full == true)
            {
                Debug.Log("reconnect-full");
                connected = false;
                if (socket != null)
                {
                    socket.Close();
                }

                if (ranipindex < (domainipall.Length - 1))
                {
                    ranipindex++;
                }
                else
                {
                    ranipindex = 0;
                }
                webdomainip = domainipall[ranipindex];
                fulltimes++;
            }

            try
            {
                //parse
                IPAddress[] addresses = Dns.GetHostAddresses(webdomainip);
                // Shuts down and releases any socket left from an earlier pass before a new one is
                // created.
                this.SocketClosed();
                // Only the first DNS result is used, and the socket's address family is matched to
                // it so IPv6-only hosts can also connect.
                if (addresses[0].AddressFamily == AddressFamily.InterNetworkV6)
                {
                    socket = new Socket(AddressFamily.InterNetworkV6, SocketType.Stream, ProtocolType.Tcp);
                }
                else
                {
                    socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                }

                IPEndPoint ie = new IPEndPoint(IPAddress.Parse(addresses[0].ToString()), port);
                socket.Connect(ie);
                testtimes1++;
                if (socket != null && socket.Connected)
                {
                    Debug.Log("U3DClient>>>GlobalData.clothinfo:" + GlobalData.clothinfo);
                    info = "";
                    // Registration is sent as soon as the connection opens, after a full-server
                    // reply by the block below. Progress and result packets are then read in
                    // RecvAndSend.
                    if (full == false)
                    {
                        U3DClient.GetInstance().SendPacket(MyServerData.PacketType.Register, GlobalData.clothinfo); //send registe server,
                    }

                    connected = true;

                    curFittingMgr.successconnect();
                    GlobalData.Error = "connected";

                    testtimes1++;
                    if (full == true)
                    {
                        Debug.Log("U3DClient>>>Global.clothinfo:" + GlobalData.clothinfo);
                        info = "";
                        U3DClient.GetInstance().SendPacket(MyServerData.PacketType.Register, GlobalData.clothinfo); //send registe server,
                        full = false;
                        // Counts this reconnect toward the limit DataManager checks on the next
                        // Full reply.
                        j++;
                    }

                    break;
                }
                else
                {
                    testtimes1++;
                }
            }
            catch (SocketException e)
            {
                // FailCloseSocket also sets GlobalData.renderisDone, which ends WorkThread, so only
                // the last address's failure calls it; an earlier one closes its socket and the
                // next address is tried.
                if (fulltimes >= domainipall.Length - 1)
                {
                    FailCloseSocket(1);
                }
                else if (socket != null)
                {
                    socket.Close();
                }

                Debug.Log("Source : " + e.Source);
                Debug.Log("Message : " + e.Message);

                if (ranipindex < (domainipall.Length - 1))
                {
                    ranipindex++;
                }
                else
                {
                    ranipindex = 0;
                }
                webdomainip = domainipall[ranipindex];
                fulltimes++;
            }
            catch (Exception e)
            {
                // Any other failure follows the same retry rule, for example a lookup that returns
                // no addresses, which makes addresses[0] throw.
                if (fulltimes >= domainipall.Length - 1)
                {
                    FailCloseSocket(2);
                }
                else if (socket != null)
                {
                    socket.Close();
                }

                Debug.Log("Source : " + e.Source);
                Debug.Log("Message : " + e.Message);

                if (ranipindex < (domainipall.Length - 1))
                {
                    ranipindex++;
                }
                else
                {
                    ranipindex = 0;
                }
                webdomainip = domainipall[ranipindex];
                fulltimes++;
            }
        }

        fulltimes = 0;
    }

    /// <summary>
    /// recieve and send date
    /// </summary>
    void RecvAndSend()
    {
        testtimes1++;
        // This buffer is reused for every packet. Each payload is copied to its start and the
        // whole 4096-byte array goes to the Packet constructor, so bytes after len are left over
        // from earlier packets.
        byte[] bytes = new byte[4096];
        byte[] size = new byte[2]; //
        try
        {
            while (!GlobalData.renderisDone && full == false && connected)
            {
                int len;
                // Receive can return fewer bytes than asked, so ReceiveAll reads on; only a
                // connection that ends first is treated as lost.
                if (ReceiveAll(size, 2) == 2) //
                {
                    // The two-byte prefix is read as a signed 16-bit length in the machine's byte
                    // order. For example, bytes 0x10 0x00 give 16 on a little-endian device.
                    len = System.BitConverter.ToInt16(size, 0);
                }
                else
                {
                    AddInfo("Exception: recv < 2\n");
                    if (socket != null)
                    {
                        socket.Close();
                    }
                    // Returning without setting renderisDone lets WorkThread connect again.
                    return;
                }
                // A negative length or one above 4096 ends the whole session, unlike a short read,
                // which only drops the connection.
                if (len < 0 || len > bytes.Length)
                {
                    AddInfo("Exception: invalid length\n");
                    FailCloseSocket(5);
                    return;
                }
                // get data，and parse
                byte[] data = new byte[len];
                if (ReceiveAll(data, len) == len)
                {
                    Array.Copy(data, 0, bytes, 0, len);  //
                    MyServerData.Packet packet = new MyServerData.Packet(bytes);
                    DataManager(packet);//deal with
                }
                else
                {
                    AddInfo("Exception: recv < length\n");
                    if (socket != null)
                    {
                        socket.Close();
                    }
                    return;
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log("U3DClient>>>RecvAndSend>>>e.Message:" + e.Message);

            // Any exception in the loop ends the whole session. This includes a Progress value
            // that DataManager cannot parse as a float.
            FailCloseSocket(5);

            return;
        }

        // Reached when the loop stops because full was set, renderisDone became true, or connected
        // is false.
        if (socket != null)
        {
            socket.Close();
        }
    }

    /// <summary>
    /// Receives until count bytes are in buffer or the connection ends; returns the bytes received.
    /// </summary>
    int ReceiveAll(byte[] buffer, int count)
    {
        // got starts at 1 only so the loop runs at least once. A Receive that returns 0 means the
        // peer closed, and the shorter total is returned. With count 2 and two 1-byte reads the
        // result is 2; with count 0 it returns 0 at once.
        int received = 0;
        int got = 1;
        while (received < count && got > 0)
        {
            got = socket.Receive(buffer, received, count - received, SocketFlags.None);
            received += got;
        }
        return received;
    }

    /// <summary>
    /// sendpacket
    /// </summary>
    /// <param name="type"></param>
    private void SendPacket(MyServerData.PacketType type, string info = "")
    {
        try
        {
            // On iOS, Mono is switched to its reflection-based serializer, since code generation
            // at run time is not available there.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
            }

            // The packet carries this client's type, its stored ID, the current toID and the text.
            // A Register sent before any Rendering packet therefore still carries "toid".
            MyServerData.Packet packet = new MyServerData.Packet(type, clientType, myID, toID, info);

            socket.Send(packet.ToBytes());
        }
        catch (Exception e)
        {
            Debug.LogError("U3DClient>>>SendPacket():" + e.Message);
            // A failed send ends the whole session.
            FailCloseSocket(7);

            Debug.Log("send message error");
        }
    }
    
    /// <summary>
    /// deal with
    /// </summary>
    /// <param name="p"></param>
    private void DataManager(MyServerData.Packet p)
    {
        string[] domainipall = webIP;
        switch (p.packetType)
        {
            case MyServerData.PacketType.Full:           //full，change
                // Example with one address: the first Full reply finds j = 0 and sets full;
                // Connect re-registers and j becomes 1. A second Full reply finds j = 1, which is
                // not below 1, so the session ends with Error "full".
                if (j < domainipall.Length)
                {
                    full = true;
                }
                else
                {
                    j = 0;
                    full = true;
                    GlobalData.Error = "full";
                    GlobalData.renderisDone = true;
                    Debug.LogError("GlobalData.Error:" + GlobalData.Error);
                }
                break;
            case MyServerData.PacketType.Progress:            //progress bar ,register
                if (toID == p.senderID)
                {
                    AddInfo("Rendering Progress: " + p.info + "\n");
                    if (p.info == "Abort")
                    {
                        AddInfo("1 Renderer server down! \n");
                        GlobalData.Error = "Abort";
                        GlobalData.renderisDone = true;
                    }
                    else
                    {
                        // Parsed with the invariant culture, so "0.75" gives 0.75 whatever the
                        // device locale.
                        rendProgress = float.Parse(p.info, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                else
                {
                    // A Progress packet from any sender other than the registered renderer ends
                    // the session.
                    AddInfo("Exception: toID != senderID on Progress\n");
                    GlobalData.Error = "toID!=senderID";
                    GlobalData.renderisDone = true;
                }
                break;
            case MyServerData.PacketType.Done:                //render done sucess,register
                if (toID == p.senderID)
                {
                    AddInfo("Rendering Done,Download File from: " + p.info + "\n");
                    // On success, Error holds the server's text, which AddInfo labels as the
                    // download location, instead of a status word.
                    GlobalData.Error = p.info;
                    GlobalData.renderisDone = true;
                    renderisDone = true;
                }
                else
                {
                    AddInfo("Exception: toID != senderID on Done\n");
                }
                // Cleared whether or not the sender matched, so every later Progress is rejected
                // until a new Rendering packet arrives.
                toID = null;
                break;
            case MyServerData.PacketType.Rendering:     //renderring registe
                // Binds the session to this renderer and resets the full-server retry state.
                toID = p.senderID;  //
                full = false;//
                j = 0;

                AddInfo("Start Rendering\n");
                AddInfo(p.info + "\n");

                break;

            default:
                break;
        }
    }

    /// <summary>
    /// close socket
    /// </summary>
    public void Closed()
    {
        // Waits half a second, then closes the socket and quits the application.
        Thread.Sleep(500);
        SocketClosed();
        Application.Quit();
    }

    private void OnApplictonQuit()
    {
        Thread.Sleep(500);
        SocketClosed();
        Application.Quit();
    }

    /// <summary>
    /// close current socket and change next socket
    /// </summary>
    void FailCloseSocket(int flg = 0)
    {
        // flg only identifies the caller in the log: 1 is a socket error and 2 another error on
        // the last address, 5 a receive failure, 7 a send failure.
        Debug.LogError("FailCloseSocket>>>flg:" + flg);

        // Setting renderisDone ends both WorkThread's loop and RecvAndSend's loop, so this is a
        // final failure, not a move to another address.
        GlobalData.renderisDone = true;
        GlobalData.Error = "failconnect";

        curFittingMgr.failconnect("failconnect");
        if (socket != null)
        {
            socket.Close();
            Debug.LogError("FailCloseSocket>>> socket != null");
        }
        else
        {
            Debug.LogError("FailCloseSocket>>> socket == null");
        }
    }
    /// <summary>
    /// close socket
    /// </summary>
    public void SocketClosed()
    {
        try
        {
            // Shutdown and Close are only called on a connected socket. A socket that is not
            // connected is just released from the field.
            if (socket != null && socket.Connected)
            {
                socket.Shutdown(SocketShutdown.Both);
                socket.Close();
            }
            // If Shutdown or Close throws, this line is skipped and the field keeps the old
            // socket.
            socket = null;
        }
        catch (Exception e)
        {
            Debug.LogError("SocketClosed>>>e:" + e.Message);
        }
    }
}
