/*
 * Splits the connection into a TCP channel and a UDP channel that share one base class. Each
 * channel's reader thread pushes raw text into a concurrent queue. Dispatch, called from
 * Dratelin_Net.Update, parses each message and raises it on the main thread. Dratelin_Net is a
 * singleton kept across scene loads: it connects both channels in Start and closes both clients in
 * OnDestroy. Handlers subscribe to a channel's OnMelvoLorMessageReceived and check the event name
 * themselves.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

namespace MelvoLor
{
    /// <summary>
    /// The game client's connection to its server: one JSON object per line over TCP and one per
    /// datagram over UDP. Messages are read in the background and raised on the game's thread,
    /// from Update, in the order they arrived.
    /// </summary>
    [DisallowMultipleComponent]
    public class Dratelin_Net : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance that is enabled.
        /// </summary>
        public static Dratelin_Net _Script;

        [Tooltip("Address of the game server")]
        public string host = "127.0.0.1";
        public int tcpPort = 7700;
        public int udpPort = 7701;

        /// <summary>
        /// The channels exist from construction, so other scripts can subscribe in their Start
        /// whether or not Connect has run yet.
        /// </summary>
        public DratelinNet_TCP tcpComponent = new DratelinNet_TCP();
        public DratelinNet_UDP udpComponnet = new DratelinNet_UDP();

        public bool Connected { get { return tcpComponent.Connected; } }

        void OnEnable()
        {
            if (_Script == null)
            {
                _Script = this;
            }
            else if (_Script != this)
            {
                // A duplicate from a later scene destroys itself, which keeps the first
                // connection.
                Destroy(gameObject);
                return;
            }
            DontDestroyOnLoad(gameObject);
        }

        void Start()
        {
            try
            {
                // A connect failure is logged, not thrown. If TCP fails, the UDP connect after it
                // is not attempted.
                tcpComponent.Connect(host, tcpPort);
                udpComponnet.Connect(host, udpPort);
            }
            catch (SocketException e)
            {
                Debug.LogError("Dratelin_Net could not connect to " + host + ":" + tcpPort + " => " + e.Message);
            }
        }

        void Update()
        {
            // All queued messages are raised during this frame's Update, TCP before UDP.
            tcpComponent.Dispatch();
            udpComponnet.Dispatch();
        }

        /// <summary>
        /// Sends any serializable packet to the server over TCP.
        /// </summary>
        public void Emit(object packet)
        {
            // Only TCP is reached this way; UDP packets are sent through udpComponnet.Send.
            tcpComponent.Send(packet);
        }

        void OnDestroy()
        {
            tcpComponent.Close();
            udpComponnet.Close();
        }
    }

    /// <summary>
    /// A received message: its event name, data type and text, and the whole message as JSON.
    /// </summary>
    public class DratelinNetEvent
    {
        public string event_name;
        public string data_type;
        public string RawData;
        /// <summary>
        /// Set by Read, so data() returns null before Read has run.
        /// </summary>
        JSONObject json;

        public JSONObject data()
        {
            return json;
        }

        public void Read(string rawData)
        {
            RawData = rawData;
            json = new JSONObject(rawData);
            // The null-conditional leaves event_name or data_type null when the entry is null.
            event_name = json["event_name"]?.str;
            data_type = json["data_type"]?.str;
        }
    }

    public class DratelinNetEvent_TCP : DratelinNetEvent
    {
    }

    public class DratelinNetEvent_UDP : DratelinNetEvent
    {
    }

    /// <summary>
    /// Holds what the reading thread received until Dispatch raises it on the game's thread.
    /// </summary>
    public abstract class DratelinNet_Channel<TEvent> where TEvent : DratelinNetEvent, new()
    {
        public event Action<string, TEvent> OnMelvoLorMessageReceived;

        /// <summary>
        /// A concurrent queue, because the reader thread adds to it while the main thread takes
        /// from it.
        /// </summary>
        protected readonly ConcurrentQueue<string> received = new ConcurrentQueue<string>();

        public void Dispatch()
        {
            // Drains until the queue is empty, including messages that arrive during the loop.
            while (received.TryDequeue(out string rawData))
            {
                // A new event per message, so a handler that keeps e sees only its own message.
                TEvent e = new TEvent();
                try
                {
                    e.Read(rawData);
                }
                catch (Newtonsoft.Json.JsonException ex)
                {
                    // Only this message is skipped, and later messages are still raised.
                    Debug.LogError("Dratelin_Net dropped a message that is not JSON => " + ex.Message);
                    continue;
                }
                OnMelvoLorMessageReceived?.Invoke(e.event_name, e);
            }
        }

        protected static void Start_Reading(ThreadStart read)
        {
            // A background thread does not keep the process alive after Main returns.
            new Thread(read) { IsBackground = true }.Start();
        }
    }

    public class DratelinNet_TCP : DratelinNet_Channel<DratelinNetEvent_TCP>
    {
        TcpClient client;
        StreamWriter writer;

        public bool Connected { get { return client != null && client.Connected; } }

        public void Connect(string host, int port)
        {
            client = new TcpClient(host, port);
            // No byte-order mark and a bare "\n" keep each packet one clean line. AutoFlush sends
            // each line as soon as it is written.
            writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            StreamReader reader = new StreamReader(client.GetStream(), Encoding.UTF8);
            Start_Reading(() =>
            {
                try
                {
                    string line;
                    // ReadLine returns null when the server closes the stream, which ends the
                    // loop.
                    while ((line = reader.ReadLine()) != null)
                    {
                        received.Enqueue(line);
                    }
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException)
                {
                }
                // Closing here makes Connected report false after the stream ends or fails.
                client.Close();
            });
        }

        public void Send(object packet)
        {
            // The lock keeps lines written from different threads from interleaving.
            lock (writer)
            {
                // ToJson without pretty-printing gives one line, which matches the
                // one-object-per-line framing.
                writer.WriteLine(JsonUtility.ToJson(packet));
            }
        }

        public void Close()
        {
            client?.Close();
        }
    }

    public class DratelinNet_UDP : DratelinNet_Channel<DratelinNetEvent_UDP>
    {
        UdpClient client;

        public void Connect(string host, int port)
        {
            // This constructor fixes the remote end, so Send needs no address.
            client = new UdpClient(host, port);
            Start_Reading(() =>
            {
                IPEndPoint from = null;
                while (true)
                {
                    try
                    {
                        // Each datagram is decoded as one whole message.
                        received.Enqueue(Encoding.UTF8.GetString(client.Receive(ref from)));
                    }
                    catch (SocketException)
                    {
                        // A datagram that found no server is reported on the next receive.
                    }
                    catch (ObjectDisposedException)
                    {
                        // Receiving on a closed client throws here, which ends the thread.
                        return;
                    }
                }
            });
        }

        /// <summary>
        /// Sends a packet as JSON in one datagram.
        /// </summary>
        public void Send(object packet)
        {
            // The whole packet goes into one datagram and is never split.
            byte[] datagram = Encoding.UTF8.GetBytes(JsonUtility.ToJson(packet));
            client.Send(datagram, datagram.Length);
        }

        public void Close()
        {
            client?.Close();
        }
    }
}
