using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace IxvaVo {
    /// <summary>
    /// Per-client network state for a game client: batches local inputs into numbered UDP packets,
    /// adapts the tick rate to round-trip time and applies incoming world snapshots in order.
    /// </summary>
    [System.Serializable]
    public struct DratelinNet_GameClient_IO_Manager {
        GlobalUser thisGlobalUser;
        bool connected;
        public bool Connected { readonly get { return connected; } set { connected = value; } }
        [MelvoLor.Utility.ReadOnly_Utility]
        public MelvoLor.NeverRageGameClient_FPS client_FPS;
        [MelvoLor.Utility.ReadOnly_Utility]
        public bool Pinging;
        [MelvoLor.Utility.ReadOnly_Utility]
        public bool PONG;
        public float udp60FPSTICK_RATE;
        public float udp30FPSTICK_RATE;
        public float TickRate;
        public float udpPingCoolDown;
        public float FPS;
        [SerializeField]
        [MelvoLor.Utility.ReadOnly_Utility]
        private float udpRTT;
        public System.DateTime currentPingTime;
        public MelvoLor.InComingPacketContainer inComing_UDP_PacketContainer;
        public int defaultSendRecieve_SequenceNo;
        public float sqno;
        public float pkgno;
        public float pksz;
        [MelvoLor.Utility.ReadOnly_Utility]
        public float coolDownBefore_IncomingPgkContainer_Reset;
        public System.Collections.Generic.Queue<MelvoLor.DratelinNetEvent_UDP> Network_UDP_Packets_Recieved_Events;
        System.Collections.Generic.Queue<MelvoLor.DratelinNet_DeviceUser_Inputs> DeviceUser_Input_Udp_Send_Queue;
        System.Collections.Generic.Dictionary<string,DratelinNet_UDP_GlobalUserInput_Packet> Udp_Send_History_Dictionary;
        [MelvoLor.Utility.ReadOnly_Utility]
        public float sendQueue_SequenceNumber;
        float PkgNo;
        float PkgSize;
        /// <summary>
        /// Must run before any tick or emit call, since every queue and dictionary starts null in a
        /// new struct.
        /// </summary>
        public void Set_Default_Values( bool isOnline, GlobalUser user ){
            Connected = isOnline;
            thisGlobalUser = user;
            DeviceUser_Input_Udp_Send_Queue = new System.Collections.Generic.Queue<MelvoLor.DratelinNet_DeviceUser_Inputs>();
            // Sequence numbers run 1 to 11 and then wrap; both the send counter and the expected
            // receive number use this bound.
            defaultSendRecieve_SequenceNo = 11;
            Udp_Send_History_Dictionary = new System.Collections.Generic.Dictionary<string, DratelinNet_UDP_GlobalUserInput_Packet>();
            inComing_UDP_PacketContainer = new MelvoLor.InComingPacketContainer {
                received_Arc = new System.Collections.Generic.Queue<MelvoLor.DratelinNetEvent_UDP>(),
                PkgReveived_Queue = new System.Collections.Generic.Queue<MelvoLor.DratelinNetEvent_UDP>( defaultSendRecieve_SequenceNo ),
            };
            Network_UDP_Packets_Recieved_Events = new System.Collections.Generic.Queue<MelvoLor.DratelinNetEvent_UDP>();
            // Seconds between ticks; 0.4 s in sixty mode and 0.8 s in thirty mode, so the lag
            // mode sends less often.
            udp60FPSTICK_RATE = (4.0f / 10.0f);
            udp30FPSTICK_RATE = (8.0f / 10.0f);
            udpPingCoolDown = 0;
            FPS = 0;
            TickRate = 0;
            client_FPS = MelvoLor.NeverRageGameClient_FPS.SixtyFPS;
            coolDownBefore_IncomingPgkContainer_Reset = 0;

        }
        // MONOBEHAVIOUR - Update calls For GameClient
        public void RRT_PING_PONG_FrameRate_TICK(){
            // Average frames per second since startup, e.g. 600 frames over 10 s gives 60.
            FPS = Time.frameCount / Time.time;
            if( client_FPS == MelvoLor.NeverRageGameClient_FPS.SixtyFPS ){
                if( udpPingCoolDown < udp60FPSTICK_RATE ){
                    udpPingCoolDown += Time.deltaTime;
                }else{
                    // Stamp taken just before the tick so CalculateRTT measures from the moment of
                    // sending.
                    currentPingTime = System.DateTime.Now;
                    TICK();                             // Code to occur at 60fps tik-rate
                    Pinging = true;
                    udpPingCoolDown = 0;
                }
            }else{
                if( udpPingCoolDown < udp30FPSTICK_RATE ){
                    udpPingCoolDown += Time.deltaTime;
                }else{
                
                    currentPingTime = System.DateTime.Now;
                    TICK();                             // Code to occur at 30fps tik-rate
                    Pinging = true;
                    udpPingCoolDown = 0;
                   

                }
            }
            if( Connected ){ /// if network is online
                Handle_SnapShot();
                BroadcastPacket_Locally();
            }
        }
        /// <summary>
        /// Expects the reply time of a ping; the difference from the last tick stamp becomes the
        /// round-trip time in milliseconds.
        /// </summary>
        public void CalculateRTT( System.DateTime dateTime ){

            // Goes through the current-culture string form of the number; parsing fails where the
            // decimal mark differs.
            udpRTT = float.Parse((dateTime - currentPingTime).TotalMilliseconds.ToString());
            Debug.Log( ((dateTime) - currentPingTime).TotalMilliseconds.ToString() );
            
            // calculating the FPS algo

            if( udpRTT > 10f ){
                /// if the game is lagging, can be better approach of quality monitoring and due to many reasons client could be unable to 
                /// to maintain the 60 fps having this as max
                client_FPS = MelvoLor.NeverRageGameClient_FPS.ThirtyFPS;
            }else{
                // Any round-trip time of 10 ms or less returns the client to sixty mode, so the
                // mode can switch on every ping.
                client_FPS = MelvoLor.NeverRageGameClient_FPS.SixtyFPS;
            }
            
        }
        /// <summary>
        /// Sends only the oldest batch, and only once it holds four inputs; a partial batch waits
        /// for a later tick.
        /// </summary>
        void TICK(){
            if( DeviceUser_Input_Udp_Send_Queue.Count > 0 ){
                if( DeviceUser_Input_Udp_Send_Queue.Peek().inputs.Count == 4){   // meaning the Queue is full, time to send all packets for interpolation
                    MelvoLor.DratelinNet_DeviceUser_Inputs nDataBatchPackets = DeviceUser_Input_Udp_Send_Queue.Dequeue();
                    // Each batch gets one sequence number from 1 to 11, e.g. 10 becomes 11 and the
                    // next batch after 11 gets 1.
                    if( sendQueue_SequenceNumber < defaultSendRecieve_SequenceNo ){
                        sendQueue_SequenceNumber = sendQueue_SequenceNumber + 1;
                    }else{ // must be equal to default Send Recieve NO being 11
                        sendQueue_SequenceNumber = 1;
                    }
                    // Every packet carries its index within the batch and the batch size so the
                    // receiver can rebuild the group of four.
                    PkgSize = nDataBatchPackets.inputs.Count;
                    PkgNo = 0;
                    for ( int i = nDataBatchPackets.inputs.Count; i >  0; i -- )
                    {   
                        DratelinNet_UDP_GlobalUserInput_Packet nData = nDataBatchPackets.inputs.Dequeue();
                        nData.SeqNo = sendQueue_SequenceNumber;
                        nData.PkgNo = PkgNo;
                        nData.PkgSz = PkgSize;
                        MelvoLor.Dratelin_Net._Script.udpComponnet.Send( nData );
                        PkgNo ++;
                    }
                }
            }
        }
        /// <summary>
        /// Handles at most one received event per call, in arrival order. An event is accepted only
        /// when its sequence number equals the expected one, so other numbers are discarded.
        /// </summary>
        public void Handle_SnapShot(){
            if( thisGlobalUser == null ){ Debug.LogError("Global User is not referenced-for callbacks after data is handled"); return; } // if no user
            if( Network_UDP_Packets_Recieved_Events.Count > 0 ){
                MelvoLor.DratelinNetEvent_UDP nPkgEvent = Network_UDP_Packets_Recieved_Events.Dequeue();
                if( nPkgEvent.data()["SeqNo"] != null ){
                    // Events with an empty sequence string are dropped without further reading.
                    if( nPkgEvent.data()["SeqNo"].str != string.Empty ){
                        if( nPkgEvent.data()["SS_Sz"] != null ){
                            /// at this point we assume it is safe to read the packet - hopefully
                            sqno = nPkgEvent.data()["SeqNo"].f;
                            // After a reset the expected number is 0, so a packet numbered 1
                            // restarts the window.
                            if( inComing_UDP_PacketContainer.expectedSeqNo == 0 && sqno == 1){
                                inComing_UDP_PacketContainer.expectedSeqNo = 1f;
                            }
                            if( sqno == inComing_UDP_PacketContainer.expectedSeqNo ){
                                bool overlapingPacket = false;
                                // Walks the whole archive even after a match; only the first match
                                // sets the flag.
                                foreach (var packet in inComing_UDP_PacketContainer.received_Arc)
                                {
                                    if( overlapingPacket == false ){
                                        if( packet.data()["SeqNo"].f == sqno ){   /// doing a second testing just to ensure the event isn't repeated
                                            overlapingPacket = true;
                                        }
                                    }
                                }
                                // A repeated sequence number within the current window is ignored.
                                if( overlapingPacket == true ){ return; }   // just escaping this method call - you already have this packet
                                inComing_UDP_PacketContainer.received_Arc.Enqueue( nPkgEvent );                          // hold a queue for a mempory so if a packet is overlapped it will be still hold in memorry
                                inComing_UDP_PacketContainer.PkgReveived_Queue.Enqueue( nPkgEvent );
                                inComing_UDP_PacketContainer.expectedSeqNo = inComing_UDP_PacketContainer.expectedSeqNo + 1f;
                                // After number 11 is accepted the archive is cleared and the
                                // window reset, so numbers 1 to 11 may be accepted again.
                                if( inComing_UDP_PacketContainer.expectedSeqNo > defaultSendRecieve_SequenceNo ){     // great case to clear the window incoming just in case
                                    inComing_UDP_PacketContainer.received_Arc.Clear();   // ensuring received PackageContains is reset after a full tik /// then reset the seqNumberLive --- ISSUE was the queue had old packages but this fixes that
                                    inComing_UDP_PacketContainer.expectedSeqNo = 0;     // issue: probably data packet is not handeled and a server event might get past incorrectly, since queue was not cleared --- was fixed by clearing the queue
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Applies one accepted snapshot per call. Entries sit at odd indices 1, 3, 5 of the array,
        /// and users unknown locally are skipped.
        /// </summary>
        void BroadcastPacket_Locally(){
            if( inComing_UDP_PacketContainer.PkgReveived_Queue.Count > 0 ){
                MelvoLor.DratelinNetEvent_UDP nPkg = inComing_UDP_PacketContainer.PkgReveived_Queue.Dequeue();
                // The loop runs SS_Sz times, reading indices 1 to SS_Sz; only odd ones are used.
                for (int i = 0; i < nPkg.data()["SS_Sz"].f; i ++)
                {
                    int snapShotIndex = (i + 1 );
                        if( snapShotIndex % 2 == 1 ){ 
                            if( nPkg.data()["SnapShot_Array"][snapShotIndex] != null ){
                                string nPublic_ID = nPkg.data()["SnapShot_Array"][snapShotIndex]["Public_ID"].str;
                                    if( GameWorld._Script.DataBase.GameWorld_UsersEntities_Dictionary.ContainsKey(nPublic_ID) ){
                                        float PosHistorySize = nPkg.data()["SnapShot_Array"][snapShotIndex]["PosH_Sz"].f;
                                        // Appends every position in the entry's history to that
                                        // user's queue, oldest first as sent.
                                        for (int y = 0; y < PosHistorySize; y++)
                                        {
                                            GameWorld._Script.DataBase.GameWorld_UsersEntities_Dictionary[nPublic_ID]._Network_Listener._Current_Entity_SnapShotData.Pos_History.Enqueue(
                                                #region PosHistory Info Packet
                                                new Vector3( 
                                                    nPkg.data()["SnapShot_Array"][snapShotIndex]["Pos_History"][y][0].f,
                                                    nPkg.data()["SnapShot_Array"][snapShotIndex]["Pos_History"][y][1].f,
                                                    nPkg.data()["SnapShot_Array"][snapShotIndex]["Pos_History"][y][2].f
                                                )
                                                #endregion
                                            );
                                        }
                                        // Positions are queued before a disconnected user is
                                        // removed from the world dictionary.
                                        if( GameWorld._Script.DataBase.GameWorld_UsersEntities_Dictionary[nPublic_ID].thisGlobalUser.isConnected == false ){
                                            GameWorld._Script.DataBase.GameWorld_UsersEntities_Dictionary.Remove( nPublic_ID ); thisGlobalUser.Write( $"{nPublic_ID}Was Removed Since It is Not Connected" );
                                        }
                                    }
                        }
                    }
                }
            }
            
        }
        /// <summary>  It will pipeline all clientinput's into their (per-devicee)'s queue-buffers to be later used within the TICK() functions </summary>
        public void Emit_Unreliably_UserInput( DratelinNet_UDP_GlobalUserInput_Packet packetClass ){
            if( DeviceUser_Input_Udp_Send_Queue.Count > 0 ){
                if( DeviceUser_Input_Udp_Send_Queue.Peek().inputs.Count < 4 ){
                    DeviceUser_Input_Udp_Send_Queue.Peek().inputs.Enqueue( packetClass );
                    return;
                }
            } 
            if( DeviceUser_Input_Udp_Send_Queue.Count == 0 || 
                DeviceUser_Input_Udp_Send_Queue.Peek().inputs.Count == 4 
            ){
                MelvoLor.DratelinNet_DeviceUser_Inputs nInputHolder = new MelvoLor.DratelinNet_DeviceUser_Inputs{ 
                    inputs = new System.Collections.Generic.Queue<DratelinNet_UDP_GlobalUserInput_Packet>() 
                };
                DeviceUser_Input_Udp_Send_Queue.Enqueue( nInputHolder );
            }
            // The first batch is full here, so the input goes into the first later batch that
            // still has room.
            bool isInputQueued = false;
            if( DeviceUser_Input_Udp_Send_Queue.Count > 0 ){
                foreach (var _inputActions_ in DeviceUser_Input_Udp_Send_Queue){
                    if( isInputQueued == false ){
                        if( _inputActions_.inputs.Count < 4 ){
                            _inputActions_.inputs.Enqueue( packetClass );
                            isInputQueued = true;
                        }else{
                            continue;
                        }
                    }
                }
            }
        }
    }
}
