using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json.Linq;

/// <summary>
/// The other side of a loopback connection, speaking the client's framing: a JSON object per line
/// on TCP and per datagram on UDP. It is either another player's client (Connect) or a server of
/// the test's own (Listen, then Accept).
/// </summary>
public sealed class Peer : IDisposable
{
    TcpListener listener;
    TcpClient tcp;
    StreamReader reader;
    StreamWriter writer;
    public readonly UdpClient Udp;
    IPEndPoint udpPeer;

    public int TcpPort { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }
    public int UdpPort { get { return ((IPEndPoint)Udp.Client.LocalEndPoint).Port; } }

    Peer()
    {
        Udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        Udp.Client.ReceiveTimeout = 10000;
    }

    public static Peer Listen()
    {
        Peer peer = new Peer { listener = new TcpListener(IPAddress.Loopback, 0) };
        peer.listener.Start();
        return peer;
    }

    public void Accept()
    {
        Open(listener.AcceptTcpClient());
    }

    public static Peer Connect(GameServer.Server server)
    {
        Peer peer = new Peer { udpPeer = new IPEndPoint(IPAddress.Loopback, server.UdpPort) };
        peer.Open(new TcpClient("127.0.0.1", server.TcpPort));
        return peer;
    }

    void Open(TcpClient client)
    {
        tcp = client;
        tcp.ReceiveTimeout = 10000;
        reader = new StreamReader(tcp.GetStream());
        writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true, NewLine = "\n" };
    }

    public void Send(object message)
    {
        writer.WriteLine(JObject.FromObject(message).ToString(Newtonsoft.Json.Formatting.None));
    }

    /// <summary>The next TCP message with the event name, skipping the others.</summary>
    public JObject Receive(string eventName)
    {
        while (true)
        {
            JObject message = JObject.Parse(reader.ReadLine());
            if ((string)message["event_name"] == eventName)
            {
                return message;
            }
        }
    }

    public void SendUdp(object message)
    {
        byte[] datagram = Encoding.UTF8.GetBytes(JObject.FromObject(message).ToString(Newtonsoft.Json.Formatting.None));
        Udp.Send(datagram, datagram.Length, udpPeer);
    }

    /// <summary>The next UDP message with the event name; its sender becomes the UDP peer.</summary>
    public JObject ReceiveUdp(string eventName)
    {
        while (true)
        {
            JObject message = JObject.Parse(Encoding.UTF8.GetString(Udp.Receive(ref udpPeer)));
            if ((string)message["event_name"] == eventName)
            {
                return message;
            }
        }
    }

    /// <summary>Logs in as another player, spawns in the world and authenticates its UDP.</summary>
    public string Play(string name)
    {
        Send(new { event_name = "Login", name, email = name + "@example.com" });
        string id = (string)Receive("Login_Callback")["_id"];
        Send(new { event_name = "Spawn_Server_User" });
        Receive("ServerUserSpawned");
        SendUdp(new { event_name = "Udp_Authentication", _id = id });
        ReceiveUdp("Udp_Authenticated");
        return id;
    }

    public void Dispose()
    {
        tcp?.Close();
        listener?.Stop();
        Udp.Close();
    }
}
