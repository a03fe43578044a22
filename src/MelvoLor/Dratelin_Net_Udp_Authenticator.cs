/*
 * Start subscribes to UDP messages, sends the ID that LoginClient stored at login, and starts a
 * timer. A Udp_Authenticated message sets isAuthenticated. If none has arrived after timeOut
 * seconds, the timer sets isConnectionTimeOut and logs an error.
 */
using System.Collections;
using UnityEngine;
using MelvoLor.Utility;

namespace MelvoLor
{
    /// <summary>
    /// Sends the logged-in user's ID over UDP, so that the server learns where to send that
    /// user's snapshots, and times out when the server does not confirm it.
    /// </summary>
    public class Dratelin_Net_Udp_Authenticator : MonoBehaviour
    {
        public static Dratelin_Net_Udp_Authenticator _Script;

        [Tooltip("Seconds to wait for the server's answer")]
        public float timeOut = 4f;

        [ReadOnly_Utility] public bool isAuthenticated;
        [ReadOnly_Utility] public bool isConnectionTimeOut;

        [System.Serializable]
        private class UdpAuthenticationPacket
        {
            public string event_name = "Udp_Authentication";
            public string _id = "";
        }

        void OnEnable()
        {
            // Each enable overwrites the reference, so it points at the most recently enabled
            // instance.
            _Script = this;
        }

        void Start()
        {
            // Subscribing before the send means the reply, raised in a later Dispatch, cannot be
            // missed.
            Dratelin_Net._Script.udpComponnet.OnMelvoLorMessageReceived += Udp_Listener;

            UdpAuthenticationPacket packet = new UdpAuthenticationPacket();
            packet._id = LoginClient._Script.CurrentUser_UniqueID;
            Dratelin_Net._Script.udpComponnet.Send(packet);

            StartCoroutine(Wait_For_Authentication());
        }

        IEnumerator Wait_For_Authentication()
        {
            yield return new WaitForSeconds(timeOut);

            // The check runs once. A reply after the timeout still sets isAuthenticated, but
            // isConnectionTimeOut stays true.
            if (!isAuthenticated)
            {
                isConnectionTimeOut = true;
                Debug.LogError("Udp Authentication TimedOut");
            }
        }

        void Udp_Listener(string event_name, DratelinNetEvent_UDP e)
        {
            if (event_name == "Udp_Authenticated")
            {
                isAuthenticated = true;
            }
        }

        void OnDisable()
        {
            // The network object may already be gone when this is disabled, so it is checked
            // before unsubscribing.
            if (Dratelin_Net._Script != null)
            {
                Dratelin_Net._Script.udpComponnet.OnMelvoLorMessageReceived -= Udp_Listener;
            }
        }
    }
}
