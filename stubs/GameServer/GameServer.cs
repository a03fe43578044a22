// A plain stand-in for the game's server (not the real server): enough TCP and UDP for the
// client to log in, spawn and move; the world lives in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Server : IDisposable
    {
        private readonly object sync = new object();
        private readonly JObject data;
        private readonly Dictionary<string, User> byEmail = new Dictionary<string, User>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, User> byId = new Dictionary<string, User>();
        private readonly Dictionary<TcpClient, User> clients = new Dictionary<TcpClient, User>(); // user once logged in
        private TcpListener listener;
        private UdpClient udp;
        private volatile bool running;

        public int TcpPort { get; private set; }
        public int UdpPort { get; private set; }

        public Server(string dataPath = null)
        {
            data = JObject.Parse(File.ReadAllText(dataPath ?? Path.Combine(AppContext.BaseDirectory, "ServerData.json")));
        }

        public void Start(int tcpPort, int udpPort)
        {
            listener = new TcpListener(IPAddress.Loopback, tcpPort);
            listener.Start();
            TcpPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, udpPort));
            UdpPort = ((IPEndPoint)udp.Client.LocalEndPoint).Port;
            running = true;
            new Thread(AcceptLoop) { IsBackground = true }.Start();
            new Thread(UdpLoop) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            running = false;
            listener?.Stop();
            udp?.Close();
            lock (sync)
            {
                clients.Keys.ToList().ForEach(c => c.Close());
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private void AcceptLoop()
        {
            while (running)
            {
                try
                {
                    TcpClient client = listener.AcceptTcpClient();
                    client.NoDelay = true;
                    client.SendTimeout = 5000;
                    lock (sync)
                    {
                        clients[client] = null;
                    }
                    new Thread(() => ReadLoop(client)) { IsBackground = true }.Start();
                }
                catch (Exception) // stopped, or a failed accept
                {
                }
            }
        }

        private void ReadLoop(TcpClient client)
        {
            try
            {
                var reader = new StreamReader(client.GetStream(), new UTF8Encoding(false));
                for (string line; (line = reader.ReadLine()) != null;)
                {
                    try
                    {
                        JObject msg = JObject.Parse(line);
                        lock (sync)
                        {
                            HandleTcp(client, msg);
                        }
                    }
                    catch (Exception e) when (!(e is IOException))
                    {
                        Console.WriteLine("tcp: ignored, " + e.Message);
                    }
                }
            }
            catch (Exception) // closed or broken
            {
            }
            lock (sync)
            {
                User user = clients[client];
                Console.WriteLine($"tcp {user?.Name ?? "-"}: connection closed");
                if (user != null)
                {
                    Detach(user);
                }
                clients.Remove(client);
            }
            client.Close();
        }

        // The handlers below run with the lock held.
        private void HandleTcp(TcpClient conn, JObject msg)
        {
            string ev = (string)msg["event_name"], request = (string)msg["request"], type = (string)msg["data_type"];
            User user = clients[conn];
            Console.WriteLine($"tcp {user?.Name ?? "-"}: {ev} {request ?? type ?? msg["name"]} {msg["entity_ID"]}");
            if (ev == "Login")
            {
                Login(conn, (string)msg["name"], (string)msg["email"]);
            }
            else if (ev == "GameClient_GameBook_Message" && request == "compareGameVersion")
            {
                string version = (string)data["game_version"];
                Send(conn, new JObject
                {
                    ["event_name"] = "GameClient_GameBook_Callback",
                    ["meta_data"] = new JObject { ["updateType"] = (string)msg["game_version"] != version ? "major" : "patch", ["version"] = version },
                    ["update"] = new JObject { ["NPC_IDs"] = new JArray(data["npcs"].Select(n => (string)n["id"])) },
                });
            }
            else if (ev == "GameClient_GameBook_Message" && request == "GetNpcDocument")
            {
                JToken npc = data["npcs"].FirstOrDefault(n => (string)n["id"] == (string)msg["entity_ID"]);
                if (npc != null)
                {
                    var answer = new JObject { ["event_name"] = "NPC_Data_Callback" };
                    answer.Merge(npc["quest"]);
                    Send(conn, answer);
                }
            }
            else if (ev == "GetGlobalUserDocument" && user != null)
            {
                var doc = new JObject { ["event_name"] = ev, ["data_type"] = type };
                JToken value = type == "Inventory" ? user.Inventory : type == "Soul_Location" ? user.Soul : type == "Body_Location" ? user.Body : null;
                if (value != null)
                {
                    // "Soul_Location" -> "USER_CHARACTER_GAMEWORLD_LOCATION_SOUL_LOCATION", and so on
                    doc[type == "Inventory" ? "USER_INVENTORY" : "USER_CHARACTER_GAMEWORLD_LOCATION_" + type.ToUpperInvariant()] = value.DeepClone();
                }
                Send(conn, doc);
            }
            else if (ev == "Spawn_Server_User" && user != null)
            {
                Spawn(user);
            }
        }

        private void Login(TcpClient conn, string name, string email)
        {
            if (string.IsNullOrWhiteSpace(name) || string.IsNullOrWhiteSpace(email))
            {
                Send(conn, new JObject { ["event_name"] = "Login_Callback", ["error"] = "Name and e-mail are required" });
                return;
            }
            email = email.Trim();
            if (!byEmail.TryGetValue(email, out User user))
            {
                JToken d = data["default_user"];
                user = new User
                {
                    Id = Guid.NewGuid().ToString("N"),
                    Inventory = (string)d["USER_INVENTORY"],
                    Soul = (JObject)d["SOUL_LOCATION"].DeepClone(),
                    Body = (JObject)d["BODY_LOCATION"].DeepClone(),
                    QuestId = (string)d["quest_id"],
                };
                byEmail[email] = user;
                byId[user.Id] = user;
            }
            user.Name = name.Trim();
            if (clients[conn] != null && clients[conn] != user)
            {
                Detach(clients[conn]); // this connection logs in as someone else
            }
            if (user.Conn != null && user.Conn != conn)
            {
                Detach(user); // the user moves to this connection
            }
            user.Conn = conn;
            clients[conn] = user;
            Send(conn, new JObject { ["event_name"] = "Login_Callback", ["_id"] = user.Id, ["name"] = user.Name });
        }

        private IEnumerable<User> OthersInWorld(User user)
        {
            return byId.Values.Where(u => u != user && u.Spawned && u.Conn != null);
        }

        private void Spawn(User user)
        {
            user.Spawned = true;
            Send(user.Conn, new JObject { ["event_name"] = "ServerUserSpawned" });
            foreach (User other in OthersInWorld(user))
            {
                Send(other.Conn, SpawnUser(user));
                Send(user.Conn, SpawnUser(other));
            }
            Send(user.Conn, new JObject { ["event_name"] = "tcpSnapShot", ["_questID"] = user.QuestId });
        }

        private static JObject SpawnUser(User u)
        {
            return new JObject
            {
                ["event_name"] = "Spawn_User",
                ["Entity_USER_ACCOUNT_NAME"] = u.Name,
                ["Entity_id"] = u.Id,
                ["Entity_BODY_LOCATION"] = new JObject { ["POSITION"] = u.Body["POSITION"].DeepClone(), ["ROTATION"] = u.Body["ROTATION"].DeepClone() },
            };
        }

        // The user leaves the world: no connection, not spawned, no UDP; the others are told.
        private void Detach(User user)
        {
            clients[user.Conn] = null;
            user.Conn = null;
            user.Spawned = false;
            user.Udp = null;
            user.Pending.Clear();
            foreach (User other in OthersInWorld(user))
            {
                Send(other.Conn, new JObject { ["event_name"] = "Disconnect_GlobalUser", ["Entity_id"] = user.Id });
            }
        }

        private void UdpLoop()
        {
            while (running)
            {
                try
                {
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    JObject msg = JObject.Parse(Encoding.UTF8.GetString(udp.Receive(ref from)));
                    lock (sync)
                    {
                        HandleUdp(from, msg);
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(running ? "udp: ignored, " + e.Message : "udp: stopped"); // running: bad JSON, or an ICMP error (Windows)
                }
            }
        }

        private void HandleUdp(IPEndPoint from, JObject msg)
        {
            string ev = (string)msg["event_name"];
            byId.TryGetValue((string)msg["_id"] ?? "", out User user);
            Console.WriteLine($"udp {user?.Name ?? "-"} at {from}: {ev} {msg["PkgNo"]}");
            if (ev == "Udp_Authentication" && user != null)
            {
                user.Udp = from;
                user.SnapSeq = 0;
                SendUdp(from, new JObject { ["event_name"] = "Udp_Authenticated" });
            }
            else if (ev == "GlobalUserInput" && user != null && user.Udp != null)
            {
                if (msg["pos"] is JArray pos && pos.Count >= 3)
                {
                    user.Pending.Add(new JArray(pos.Take(3).Select(t => (double)t)));
                    user.Body["POSITION"] = Xyz(pos);
                }
                if (msg["rot"] is JArray rot && rot.Count >= 3)
                {
                    user.Body["ROTATION"] = Xyz(rot);
                }
                double? pkgNo = (double?)msg["PkgNo"], pkgSz = (double?)msg["PkgSz"];
                if (pkgNo != null && pkgNo == pkgSz - 1)
                {
                    SendSnapShots();
                }
            }
        }

        private static JObject Xyz(JArray a)
        {
            return new JObject { ["x"] = (double)a[0], ["y"] = (double)a[1], ["z"] = (double)a[2] };
        }

        private void SendSnapShots()
        {
            var array = new JArray();
            foreach (User u in byId.Values.Where(u => u.Pending.Count > 0))
            {
                array.Add(u.Id);
                array.Add(new JObject { ["Public_ID"] = u.Id, ["PosH_Sz"] = u.Pending.Count, ["Pos_History"] = new JArray(u.Pending) });
                u.Pending.Clear();
            }
            foreach (User r in byId.Values.Where(u => u.Udp != null))
            {
                r.SnapSeq = r.SnapSeq % 11 + 1;
                SendUdp(r.Udp, new JObject { ["event_name"] = "SnapShot", ["SeqNo"] = r.SnapSeq, ["SS_Sz"] = array.Count, ["SnapShot_Array"] = array });
            }
        }

        private static void Send(TcpClient client, JObject msg)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(msg.ToString(Formatting.None) + "\n");
            lock (client)
            {
                try
                {
                    client.GetStream().Write(bytes, 0, bytes.Length);
                    client.GetStream().Flush();
                }
                catch (Exception)
                {
                }
            }
        }

        private void SendUdp(IPEndPoint to, JObject msg)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(msg.ToString(Formatting.None));
            try
            {
                udp.Send(bytes, bytes.Length, to);
            }
            catch (Exception)
            {
            }
        }

        private class User
        {
            public string Id, Name, Inventory, QuestId;
            public JObject Soul, Body; // { ZONE_NUMBER, POSITION {x,y,z}, ROTATION {x,y,z} }
            public TcpClient Conn;
            public bool Spawned;
            public IPEndPoint Udp;
            public readonly List<JArray> Pending = new List<JArray>();
            public int SnapSeq;
        }
    }
}
