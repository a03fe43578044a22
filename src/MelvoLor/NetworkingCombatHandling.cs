using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace MelvoLor {
    [SerializeField]
    public struct InComingPacketContainer
    {
        public float expectedSeqNo;
        /// <summary>
        /// Accepted snapshots of the current window, used to find repeats; cleared after number 11.
        /// </summary>
        public Queue<MelvoLor.DratelinNetEvent_UDP> received_Arc;       /// this is the packages that have been unbrigged and forwarded
        /// <summary>
        /// Accepted snapshots waiting to be applied, one per frame.
        /// </summary>
        public Queue<MelvoLor.DratelinNetEvent_UDP> PkgReveived_Queue;  /// this is where the received packets are from the server
    }
    public enum NeverRageGameClient_FPS
    {
        /// <summary>
        /// The numbers match the order of the tick modes; sixty is the default value.
        /// </summary>
        SixtyFPS = 0,
        ThirtyFPS = 1
    }
    [System.Serializable]
    public struct DratelinNet_DeviceUser_Inputs
    {
        public Queue<DratelinNet_UDP_GlobalUserInput_Packet> inputs;
    }
    [System.Serializable]
    public struct IncomingUdpSnapShotData{
        public bool isUsageCompleted;
        public string Public_ID;
        public Queue<float> Hp_History;
        public Queue<Vector2> KB_HV_History;
        public Queue<Vector3> Pos_History;
        public Queue<Vector3> Rot_History;
    }
}
