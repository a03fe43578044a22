/*
 * Builds and drives one player character, either the local device user or a remote one. A caller
 * sets isDeviceUser and isConnected and then calls _Start, which configures the
 * CharacterController and animator. For a device user, _Start also creates the input, movement and
 * network helpers, the camera and the aim; when connected, it subscribes the network listeners and
 * tells the server the spawn is done. Update calls Run_Update, which does nothing until
 * isSpawn_Completed is set. After that, a connected device user reads input, moves and sends that
 * input each frame, while a connected remote user applies network snapshots.
 */
using UnityEngine;
using IxvaVo;
using MelvoLor;
using MelvoLor.Utility;

namespace IxvaVo
{
      /// <summary>
      /// Only one per GameObject. Unity adds an Entity when this component is added if none is
      /// present.
      /// </summary>
      [DisallowMultipleComponent]
      [RequireComponent(typeof(Entity))]
      public class GlobalUser : MonoBehaviour
      {
            [ReadOnly_Utility] public Entity _Entity;
            public HashIDs hashIDs;
            public Animator animator;
            public CharacterMesh characterMesh;
            [ReadOnly_Utility] public CharacterController characterController; 
            [ReadOnly_Utility] public NetworkCamera _NetworkCamera;
            public DratelinNet_GameClient_IO_Manager _Network_Manager;
            public DeviceUser_Network_Packets_Emitter deviceUser_Network_Packets_Emitter;
            public Device_User_KeyBoard_Mouse_Input device_User_KeyBoard_Mouse_Input;
            public Device_User_CharacterController_Free_Movement device_User_CharacterController_Free_Movement;
            public Device_User_CharacterController_Heavy_Movement device_User_CharacterController_Heavy_Movement;
            /// <summary>
            /// Set last in _Start. Run_Update does nothing before it is true, so a half-built user
            /// never runs.
            /// </summary>
            [ReadOnly_Utility] public bool isSpawn_Completed;
            /// <summary>
            /// These two flags decide what _Start builds and which Run_Update branch runs, so they
            /// must be set before _Start is called.
            /// </summary>
            [ReadOnly_Utility] public bool isDeviceUser;
            [ReadOnly_Utility] public bool isConnected;

            #region CALLBACKS

            public event System.Action<GlobalUser> OnPlayerAwake;

            public User_Character_Inpector_Model_Viewer_Camera Character_Inspector_Model_Viewer_Camera;

            public Aim _Aim;

            public Crosshair _Crosshair;

            [ReadOnly_Utility] public Barbarian_Class _Barbarian_Class; 
            [ReadOnly_Utility] public Bard_Class _Bard_Class;
            [ReadOnly_Utility] public Cleric_Class _Cleric_Class;
            [ReadOnly_Utility] public Druid_Class _Druid_Class;
            [ReadOnly_Utility] public Fighter_Class _Fighter_Class;
            [ReadOnly_Utility] public Monk_Class _Monk_Class;
            [ReadOnly_Utility] public Paladin_Class _Paladin_Class;
            [ReadOnly_Utility] public Ranger_Class _Ranger_Class;
            [ReadOnly_Utility] public Rogue_Class _Rogue_Class;
            [ReadOnly_Utility] public Sorcerer_Class _Sorcerer_Class;
            [ReadOnly_Utility] public Warlock_Class _Warlock_Class;
            [ReadOnly_Utility] public Wizard_Class _Wizard_Class;
            #endregion

            /// <summary>
            /// Unity does not call this method on its own as it does Start, so it must be called
            /// from outside.
            /// </summary>
            public void _Start()
            {
                  #region APPLY CHARACTER CONTROLLER CONFIGURATIONS

                  // Adds a CharacterController if none is present and then reads it back, so the
                  // settings below always have a target.
                  if (GetComponent<CharacterController>() == null)
                  {
                        gameObject.AddComponent<CharacterController>();
                  }

                  characterController = GetComponent<CharacterController>();
                  // A height of 0.5 centred at y 0.24 puts the capsule from -0.01 to 0.49 relative
                  // to the object, with a radius of 0.1. A step offset of 0 means the controller
                  // steps up nothing on its own.
                  characterController.stepOffset = 0f;
                  characterController.radius = 0.1f;
                  characterController.height = 0.5f;
                  characterController.center = new Vector3(0, 0.24f, 0);

                  #endregion

                  #region INITIALIZE & CONNFIGURE ALL APPROPRIATE LOCAL COMPONENTS

                  // Both lookups search this object and its children and take the first match, so
                  // an Animator must exist in that hierarchy for the next lines.
                  hashIDs = GetComponentInChildren<HashIDs>();

                  animator = GetComponentInChildren<Animator>();

                  animator.gameObject.AddComponent<CharacterController>();

                  // Sets animator layer 1 to full weight, so the controller needs at least two
                  // layers.
                  animator.SetLayerWeight(1, 1f);
                  #endregion

                  #region INITIALIZE ALL CLIENT OR SERVER DEPENDENT COMPONENTS
                  // Runs for remote and device users alike. The remote branch of Run_Update
                  // depends on this listener.
                  if (isConnected)
                  {
                        _Entity.Initialize_Network_Listener();
                  }

                  if (isDeviceUser)
                  {
                        #region INITIALIZE Device User KeyBoard Input

                        // Order matters: the network manager must exist before Subscribe runs,
                        // because UDP_Listener uses it, and before Run_Update reads its Connected
                        // flag.
                        Initialize_Device_User_Keyboard_Input();
                        Initialize_FreeMovement_Controller();
                        Initialize_HeavyMovement_Controller();
                        Initialize_Network_Manager();
                        Initialize_Network_Transform_Emitter();

                        #endregion

                        #region FETCH AND DEFINE NETWORK CAMERAS

                        // Instantiates the camera prefab held by SpawnManager as a child of this
                        // object, then takes the NetworkCamera from that copy and hands this user
                        // to it.
                        GameObject NetCam = GameObject.Instantiate(SpawnManager._Script.GameObjectsDataBaseTemplate.NetworkCamera, transform);

                        NetCam.transform.SetParent(transform);

                        _NetworkCamera = NetCam.GetComponentInChildren<NetworkCamera>();
                        
                        _NetworkCamera.Set_Default_Values(this);

                        #endregion

                        

                        #region INITIALIZE & CONNFIGURE ALL APPROPRIATE LOCAL COMPONENTS

                        _Aim = GetComponentInChildren<Aim>();

                        _Aim.Set_Default_Values(this);
                        #endregion


                        if (isConnected)
                        {
                              // Listeners are attached before the spawn message is sent. A device
                              // user that is not connected neither subscribes nor notifies the
                              // server.
                              Subscribe();

                              SendDeviceUserSpawn_Completion_Callback();
                        }
                  }


                  #endregion

                  #region SPAWN AND CONFIGURE CLASS COMPONENT

                  // Only the Barbarian, Fighter and Ranger components are looked up and set up
                  // here. The other class fields are left as they are.
                  _Barbarian_Class = GetComponent<Barbarian_Class>();

                  _Barbarian_Class.Set_Default_Values(this);

                  _Fighter_Class = GetComponent<Fighter_Class>();

                  _Fighter_Class.Set_Default_Values(this);

                  _Ranger_Class = GetComponent<Ranger_Class>();

                  _Ranger_Class.Set_Default_Values(this);

                  // A character whose class is None gets Barbarian as its default class.
                  if (_Barbarian_Class != null)
                  {
                        if (_Entity.IdentityData.Character.Identity.CLASS == GameClassName.None)
                        {
                              _Entity.IdentityData.Character.Identity.CLASS = GameClassName.Barbarian;
                        }
                  }
                  #endregion
                  isSpawn_Completed = true;
            }
            void FixedUpdate()
            {

            }
            void Update()
            {
                  Run_Update();
            }

            public void Run_Update()
            {
                  // This path needs a finished spawn, a device user and a connected network
                  // manager. An offline device user does nothing here, and the remote branch below
                  // skips it as well.
                  if (isSpawn_Completed && isDeviceUser  && _Network_Manager.Connected)
                  {
                        #region UPDATE USERINPUT
                        // inputCache is refilled each frame with the user ID, message names, and
                        // the body location's zone and section numbers before it is sent below.
                        device_User_KeyBoard_Mouse_Input.inputCache._id = _Entity.IdentityData.ID;
                        device_User_KeyBoard_Mouse_Input.inputCache.event_name = "GlobalUserInput";
                        device_User_KeyBoard_Mouse_Input.inputCache.data_type = "GloabalUserMovement";
                        device_User_KeyBoard_Mouse_Input.inputCache.ZNo = _Entity.IdentityData.Character.GameWorld_Location.BODY_LOCATION.Zone_Number;
                        device_User_KeyBoard_Mouse_Input.inputCache.SNo = _Entity.IdentityData.Character.GameWorld_Location.BODY_LOCATION.Zone_Section_Number;


                        // The input is read first, so movement runs on this frame's input.
                        device_User_KeyBoard_Mouse_Input.Update_Device_User_Input();
                        // Fighters move through the Fighter class update. Every other class uses
                        // free movement driven by the normalized keyboard vector, so diagonal
                        // input such as (1,1) becomes about (0.71,0.71), the same length as
                        // straight input.
                        if (_Entity.IdentityData.Character.Identity.CLASS == GameClassName.Fighter)
                        {
                              _Fighter_Class._Update();
                        }
                        else
                        {
                              device_User_CharacterController_Free_Movement._Update_Free_Movement_(device_User_KeyBoard_Mouse_Input.Keyboard_HorizontalVertical_Input.normalized);
                              device_User_CharacterController_Free_Movement._Animate();
                        }
                        // Rage is called every frame, whatever the character's class.
                        _Barbarian_Class.Rage();
                        deviceUser_Network_Packets_Emitter.Add_Current_Emittable_Transform_Packet(device_User_KeyBoard_Mouse_Input.Keyboard_HorizontalVertical_Input.normalized);
                        // Sends the filled inputCache over the unreliable channel, then runs the
                        // manager's ping tick.
                        _Network_Manager.Emit_Unreliably_UserInput(device_User_KeyBoard_Mouse_Input.inputCache);
                        _Network_Manager.RRT_PING_PONG_FrameRate_TICK();
                        #endregion


                        // Returning here keeps the remote branch from also running in the same
                        // frame.
                        return;
                  }

                  // A remote user's movement comes only from the snapshots applied by the entity's
                  // network listener.
                  if (isSpawn_Completed && !isDeviceUser && isConnected)
                  {
                        _Entity._Network_Listener.Run_GlobalUser_Network_SnapShot_Update();
                  }


            }

            public void Write(string str)
            {
                  print(str);
            }
            #region USER_NETWORK_PACKET_RECEIVED_METHODS

            public void SendDeviceUserSpawn_Completion_Callback()
            {
                  // Only event_name is set. The message tells the server that the device user has
                  // finished spawning.
                  GameClient_Data_Download_REQUEST Requst = new GameClient_Data_Download_REQUEST();
                  

                  Requst.event_name = "Spawn_Server_User";

                  Dratelin_Net._Script.Emit(Requst);

                  print("Device user Spawn-Process-Complete");
            }
            #endregion USER_NETWORK_PACKET_RECEIVED_METHODS

            #region GLOBAL_USER_COMPONENT_INITIALIZATION_METHODS

            void  Initialize_Device_User_Keyboard_Input()
            {
                  device_User_KeyBoard_Mouse_Input = new Device_User_KeyBoard_Mouse_Input();
                  device_User_KeyBoard_Mouse_Input.Set_Default_Values(this);
            }

            void Initialize_FreeMovement_Controller()
            {
                  device_User_CharacterController_Free_Movement = new Device_User_CharacterController_Free_Movement();
                  device_User_CharacterController_Free_Movement.Set_Default_Values(this);
            }

            /// <summary>
            /// Unlike the other helpers, this one is not created here, so the field must already
            /// hold an instance, for example one set in the inspector.
            /// </summary>
            void Initialize_HeavyMovement_Controller()
            {
                  device_User_CharacterController_Heavy_Movement.Set_Default_Values(this);
            }

            void Initialize_Network_Manager()
            {
                  _Network_Manager = new DratelinNet_GameClient_IO_Manager();

                  // Inside the device-user block, the first argument works out to isConnected.
                  _Network_Manager.Set_Default_Values((isDeviceUser && isConnected),this );
            }

            void Initialize_Network_Transform_Emitter()
            {
                  deviceUser_Network_Packets_Emitter = new DeviceUser_Network_Packets_Emitter();

                  deviceUser_Network_Packets_Emitter.Set_Default_Values(this);
            }
            #endregion GLOBAL_USER_COMPONENT_INITIALIZATION_METHODS

            #region NETWORK_EVENTS_LISTENER

            /// <summary>
            /// Only "SnapShot" events are queued, and the network manager handles them later on.
            /// The snapshot that answers a tick's send is its pong and gives the round-trip time.
            /// </summary>
            void UDP_Listener(string event_name, DratelinNetEvent_UDP udp_e)
            {
                  if (event_name == "SnapShot")
                  {
                        // Only the first snapshot after a ping counts as its pong. Pinging is
                        // cleared here, so later snapshots are only queued.
                        if (_Network_Manager.Pinging)
                        {
                              _Network_Manager.CalculateRTT(System.DateTime.Now);
                              _Network_Manager.PONG = true;
                              _Network_Manager.Pinging = false;
                        }
                        _Network_Manager.Network_UDP_Packets_Recieved_Events.Enqueue(udp_e);
                  }
            }

            void Tcp_Listener(string event_name, DratelinNetEvent_TCP tcp_e)
            {
                  // Only tcpSnapShot events are handled. For quest ID "1.1", the zone manager's
                  // current quest is set if it differs, and the game book is then called with
                  // "1.1".
                  if (event_name == "tcpSnapShot")
                  {
                        print(tcp_e.RawData);
                        if (tcp_e.data()["_questID"] != null)
                        {
                              if (tcp_e.data()["_questID"].str == "1.1")
                              {
                                    // If the zone manager is missing, the quest update is skipped,
                                    // but the game book call still runs, so GameWorld._Script must
                                    // exist.
                                    if (Zone1Manager._Script != null)
                                    {
                                          if (Zone1Manager._Script.currentQuestID != "1.1")
                                          {
                                                Zone1Manager._Script.currentQuestID = "1.1";
                                          }
                                          
                                    }

                                    GameWorld._Script.DataBase.NeverRage_Game_Book.Get_Chapter_NPC_Name_ID("1.1");
                                    
                              }
                        }
                  }
            }
            #endregion NETWORK_EVENTS_LISTENER
            #region UN_SUBSCRIBE

            void Subscribe()
            {
                  Dratelin_Net._Script.udpComponnet.OnMelvoLorMessageReceived += UDP_Listener;
                  Dratelin_Net._Script.tcpComponent.OnMelvoLorMessageReceived += Tcp_Listener;
            }

            void UnSubscribe()
            {
                  // The null check lets unsubscribing run even when the network singleton is
                  // already gone. Removing a handler that was never added, as for a user that
                  // never subscribed, leaves the event unchanged.
                  if (Dratelin_Net._Script != null)
                  {
                        Dratelin_Net._Script.udpComponnet.OnMelvoLorMessageReceived -= UDP_Listener;
                        Dratelin_Net._Script.tcpComponent.OnMelvoLorMessageReceived -= Tcp_Listener;
                  }
            }

            /// <summary>
            /// Quit and destroy both unsubscribe. The second call finds nothing to remove, so
            /// running both does no harm.
            /// </summary>
            void OnApplicationQuit()
            {
                  UnSubscribe();
            }

            void OnDestroy()
            {
                  UnSubscribe();
            }

            #endregion
      }
      #region USER_BODY_SMALL_COMPONENTS

      /// <summary>
      /// Serializable so its fields show in the inspector of any component that holds one. The
      /// values below are only starting values.
      /// </summary>
      [System.Serializable]
      public class BODY_MOVEMENT_STATS
      {
            [Space(10)]
            [ReadOnly_Utility] public float turn_SmoothTime = 0.2f;

            [Space(10)]
            [ReadOnly_Utility] public float speed_SmoothTime = 0.1f;

            [Space(10)]
            public float walk_Speed = 1.5f;

            [Space(10)]
            public float run_Speed = 4f;

            [Space(10)]
            [ReadOnly_Utility] public float acceleration_Time = 0.1f;

            [Space(10)]
            public float jumpHeight = 50f;

            /// <summary>
            /// Negative so it pulls downward along y. 9.81 is the usual figure for Earth's gravity.
            /// </summary>
            [Space(10)]
            [ReadOnly_Utility] public float gravity = -9.81f;
      }
      #endregion USER_BODY_SMALL_COMPONENTS
}
