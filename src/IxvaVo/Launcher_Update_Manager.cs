/*
 * Checks the game version with the server, installs the NPC quest updates it announces, and keeps
 * the game-world data in PlayerPrefs between runs. Check_GameVersion loads the saved data,
 * subscribes the manager's listener and sends the current version with its patch list. A "major"
 * reply replaces the NPC_Update_Installer, which subscribes its own listener and requests each
 * listed NPC's quest document. Each "NPC_Data_Callback" reply is applied to the next requested NPC
 * ID, in the shared gameWorld_Dictionaries the installer reaches through the static _Script. On
 * quit both listeners are removed and the dictionaries are saved.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using IxvaVo.GameContent;
using MelvoLor;
using MelvoLor.Utility;
using System.Text;
using System;
using System.Threading.Tasks;
namespace IxvaVo
{

    /// <summary>
    /// Struct copy semantics matter: the TCP handler is bound to the boxed copy made at
    /// subscription, so flags set there (questExists) are not seen on the field held by
    /// Launcher_Update_Manager. The handler itself is kept on the field, so UnSubscribe removes it.
    /// </summary>
    [System.Serializable]
    public struct NPC_Update_Installer 
    { 
       [ReadOnly_Utility] public bool questExists;
       [ReadOnly_Utility] public bool isInventory_Loaded;
       [ReadOnly_Utility] public bool isSoul_Location_Loaded;
       [ReadOnly_Utility] public bool isBody_Location_Loaded;
       [ReadOnly_Utility] public bool isCharacter_Identity_Loaded;
       [ReadOnly_Utility] public bool isCharacter_AbilityScore_Loaded;
       [ReadOnly_Utility] public bool isCharacter_Body_Identity_Loaded;
       [ReadOnly_Utility] public bool isCharacter_Body_Endurance_Loaded;
       [ReadOnly_Utility] public bool isCharacter_Body_Movement_Stat_Loaded;
        // The NPC IDs whose documents were requested, in request order; the queue is shared by
        // every copy of this struct.
        Queue<string> requested_NPC_IDs;
        /// <summary>
        /// Null until Set_Default_Values, so UnSubscribe on a default instance removes nothing, as
        /// removing a null delegate from an event has no effect.
        /// </summary>
        System.Action<string, DratelinNetEvent_TCP> tcp_Callback_Listener;
        public void Set_Default_Values() 
        {
            // Subscribing through a struct method boxes this instance; the handler is stored so
            // that UnSubscribe, called on the same stored field, removes that same handler.
            requested_NPC_IDs = new Queue<string>();
            tcp_Callback_Listener = TCP_Callback_Listener;
            Dratelin_Net._Script
            .tcpComponent.OnMelvoLorMessageReceived += tcp_Callback_Listener;
        }

        /// <summary>
        /// All the work happens before the single yield, so under StartCoroutine every request is
        /// emitted during the start call; the one packet object is filled in again and emitted for
        /// each NPC ID.
        /// </summary>
        public IEnumerator Request_And_Install_NPC_Updates( DratelinNetEvent_TCP e)
        {
            GameClient_Data_Download_REQUEST request_packet_ = new GameClient_Data_Download_REQUEST();
            // The status text is set only when the login, update-manager and network singletons
            // all exist.
            if(LoginClient._Script != null && Launcher_Update_Manager._Script !=null && Dratelin_Net._Script != null)
            {
                LoginClient._Script.loginErrorAlert.text = "Installing NPC Updates";
            }
            // When the reply has no "update" or "NPC_IDs" node, or the NPC dictionary is null,
            // nothing is requested and the coroutine just yields once.
            if (e.data()["update"]!= null && e.data()["update"]["NPC_IDs"]!= null && Launcher_Update_Manager._Script.gameWorld_Dictionaries.GameWorld_NPCEntities_Dictionary!= null)
            {
                for (int i = 0; i< e.data()["update"]["NPC_IDs"].Count; i++)
                {  Entity targetEntity;
                    var npcID = e.data()["update"]["NPC_IDs"][i].str;
                    // The replies come in request order, and each one is applied to the next ID
                    // of this queue.
                    requested_NPC_IDs.Enqueue(npcID);

                    // An unknown ID gets a new NPC entity whose NAME and ID are both that ID and
                    // whose quest list starts empty; a known ID keeps its entity and its quests,
                    // so the reply can match them.
                    if (!Launcher_Update_Manager._Script.gameWorld_Dictionaries.GameWorld_NPCEntities_Dictionary.ContainsKey(npcID))
                    {
                        targetEntity = new Entity();
                        targetEntity.IdentityData.NAME = e.data()["update"]["NPC_IDs"][i].str;
                        targetEntity.IdentityData.ID = targetEntity.IdentityData.NAME;
                        targetEntity.IdentityData.TYPE = "NPC";
                        targetEntity.IdentityData.Quests = new List<Quest>(5);
                        Launcher_Update_Manager._Script.gameWorld_Dictionaries.GameWorld_NPCEntities_Dictionary.Add(targetEntity.IdentityData.ID, targetEntity );
                    }else 
                    {
                        Launcher_Update_Manager._Script.Write(string.Format(" "+ e.data()["update"]["NPC_IDs"][i].str + " ALREADY EXISTS"));
                        targetEntity = Launcher_Update_Manager._Script.gameWorld_Dictionaries.GameWorld_NPCEntities_Dictionary[npcID];
                    }

                    request_packet_.event_name = "GameClient_GameBook_Message";
                    request_packet_.request = "GetNpcDocument";
                    request_packet_.entity_ID = targetEntity.IdentityData.ID;
                    // Each request asks for the "Quests" document of one entity, under the same
                    // event name the version packet uses.
                    request_packet_.data_type = "Quests";

                    Launcher_Update_Manager._Script.Write(string.Format(" REQUESTING QUEST UPDATES For "+targetEntity.IdentityData.ID));
                    Dratelin_Net._Script.Emit(request_packet_);
                }  
            }
            yield return null;    
        }
            /// <summary>
            /// Handles each NPC_Data_Callback for the next requested NPC by matching its "_id"
            /// against "Chapter.Page" of that target's quests, e.g. chapter "2" and page "3" match
            /// "_id" "2.3".
            /// </summary>
            private void TCP_Callback_Listener(string event_name, DratelinNetEvent_TCP e)
            { 
                // The handler receives every message raised on this event; only this event name is
                // handled.
                if (event_name == "NPC_Data_Callback") {

                    // With an empty queue the target ID is left as it was, so a reply that was not
                    // requested here is applied to the previous target.
                    if (requested_NPC_IDs.Count > 0) { Launcher_Update_Manager._Script.currentUpdate_Target_ID = requested_NPC_IDs.Dequeue(); }

                    // A reply whose target is not in the dictionary is dropped.
                    if(!Launcher_Update_Manager._Script.gameWorld_Dictionaries.GameWorld_NPCEntities_Dictionary.ContainsKey(Launcher_Update_Manager._Script.currentUpdate_Target_ID))
                    {return;}

                    string page_str = e.data()["_id"].str;
                  for (int i = 0; i< Launcher_Update_Manager._Script.gameWorld_Dictionaries.GameWorld_NPCEntities_Dictionary[Launcher_Update_Manager._Script.currentUpdate_Target_ID].IdentityData.Quests.Count; i++)
                  {
                    Launcher_Update_Manager._Script.Write("UpdatingNPC Quest");
                    var quest_page = string.Format(Launcher_Update_Manager._Script.gameWorld_Dictionaries.GameWorld_NPCEntities_Dictionary[Launcher_Update_Manager._Script.currentUpdate_Target_ID].IdentityData.Quests[i].Chapter + "."+Launcher_Update_Manager._Script.gameWorld_Dictionaries.GameWorld_NPCEntities_Dictionary[Launcher_Update_Manager._Script.currentUpdate_Target_ID].IdentityData.Quests[i].Page);
                   // Several quests sharing one chapter and page would each be rewritten from the
                   // same reply; a quest that does not match only logs.
                   if (page_str == quest_page)
                   {
                    questExists = true;
                    Launcher_Update_Manager._Script.Write("Updating Existing Quest");

                    // Tasks are replaced, not merged: the list is cleared and rebuilt from the
                    // reply's "task" array.
                    Launcher_Update_Manager._Script.gameWorld_Dictionaries.GameWorld_NPCEntities_Dictionary[Launcher_Update_Manager._Script.currentUpdate_Target_ID].IdentityData.Quests[i].task.Clear();
                    for (int taskIndex = 0; taskIndex < e.data()["task"].Count; taskIndex++)
                    {
                        // Only "press_key" entries become tasks; other task types are dropped, so
                        // a reply with none of them leaves the quest with no tasks.
                        if (e.data()["task"][taskIndex]["taskType"].str == "press_key")
                        {
                            IxvaVo.GameContent.Task task = new IxvaVo.GameContent.Task
                            {
                                type = TaskTypeEnum.key_press,
                                keyCode_listener = new Task_KeyCode_Listener(),
                                textLines = ""
                            };
                            
                            task.textLines = e.data()["task"][taskIndex]["textLine"].str;
                            // One TaskActionKey per element of "actions", each holding that
                            // action's "press" string, e.g. two actions give a two-element array.
                            task.keyCode_listener.taskActionKeys = new TaskActionKey[e.data()["task"][taskIndex]["actions"].Count];

                            for (int actionIndex = 0; actionIndex < task.keyCode_listener.taskActionKeys.Length; actionIndex++)
                            {
                                task.keyCode_listener.taskActionKeys[actionIndex] = new TaskActionKey
                                {
                                    keyToBePressed = e.data()["task"][taskIndex]["actions"][actionIndex]["press"].str
                                };
                            }

                            Launcher_Update_Manager._Script.gameWorld_Dictionaries.GameWorld_NPCEntities_Dictionary[Launcher_Update_Manager._Script.currentUpdate_Target_ID].IdentityData.Quests[i].task.Add(task);
                        }
                    }
                    


                   }else {Launcher_Update_Manager._Script.Write("A new NPC Quest Need to be Uploaded"+quest_page+page_str);}

                  }

               // An NPC with no quests gets one built from this reply's id, title, lore and
               // summary; the loop above ran zero times, so this first reply creates the quest
               // with no tasks, and only a later reply matching its id fills them in.
               if(Launcher_Update_Manager._Script.gameWorld_Dictionaries.GameWorld_NPCEntities_Dictionary[Launcher_Update_Manager._Script.currentUpdate_Target_ID].IdentityData.Quests.Count == 0)
               {
                 Quest quest = new Quest();
                    // "_id" must contain a '.', else the [1] index throws; e.g. " 2.3 " is trimmed
                    // and split into Chapter "2" and Page "3".
                    quest.Chapter = page_str.Trim().Split('.')[0];
                    quest.Page = page_str.Trim().Split('.')[1];
                    quest.Title = e.data()["title"].str;
                    quest.Lore = e.data()["lore"].str;
                    quest.Summary = e.data()["summary"].str;
                    Launcher_Update_Manager._Script.gameWorld_Dictionaries.GameWorld_NPCEntities_Dictionary[Launcher_Update_Manager._Script.currentUpdate_Target_ID].IdentityData.Quests.Add(quest);
                    Debug.Log(JsonUtility.ToJson(quest));
               }
                }
            }
             
             private void RequestData(string dataType)
            {
            }

            
        /// <summary>
        /// Dratelin_Net._Script must exist when this runs; OnApplicationQuit checks it first.
        /// </summary>
        public void UnSubscribe()
        {
            Dratelin_Net._Script
            .tcpComponent.OnMelvoLorMessageReceived -= tcp_Callback_Listener;
        }

    }


    /// <summary>
    /// Request body for one NPC document; its four fields are set in
    /// Request_And_Install_NPC_Updates before each Emit.
    /// </summary>
    [System.Serializable]
  public class GameClient_Data_Download_REQUEST
    {
        public string event_name;
        public string entity_ID;
        public string data_type;
        public string request;
    }

    public class Launcher_Update_Manager : MonoBehaviour
{
    /// <summary>
    /// Starts as a default value with no queue and no handler, and is replaced by a new instance on
    /// every "major" version reply.
    /// </summary>
    public NPC_Update_Installer npc_Update_Installer;


    /// <summary>
    /// Sent by Check_GameVersion with request "compareGameVersion", the current version and that
    /// version's patch names.
    /// </summary>
    [System.Serializable]
    private class VersionPacket
    {
        public string event_name = "GameClient_GameBook_Message";
        public string request = "";
        public string game_version = "";
        public List<string> patches = new List<string>();
    }


        /// <summary>
        /// Set by the installer's handler from its queue and kept between replies.
        /// </summary>
        [Tooltip("Id of Npc that is being updated")]
        [ReadOnly_Utility] 
        public string currentUpdate_Target_ID;
        [HideInInspector]public Text launcherStatus_Text;
        public GameWorld_Dictionaries gameWorld_Dictionaries;
        /// <summary>
        /// The instance kept by the singleton check; the installer reaches the manager and its
        /// dictionaries through it.
        /// </summary>
        public static Launcher_Update_Manager _Script;

        void Launcher_Update_Manager_SingleTon()
        {
            // The first enabled instance becomes _Script and persists across scene loads; any
            // later one destroys its own GameObject and returns before DontDestroyOnLoad.
            if (_Script == null) 
            {
                _Script = this;
            } else if (_Script != this) {
                Debug.Log("Destroying LoginClient, theres one in the scene");
                Destroy (gameObject);
                return;
            }
            DontDestroyOnLoad (gameObject);
        }


     void OnEnable() 
        { 
           Launcher_Update_Manager_SingleTon();
        }


         /// <summary>
         /// It has no await, so it runs to completion synchronously. It merges every NPC's current
         /// identity data into the saved list, then writes the whole dictionaries object as JSON
         /// under the object's name; any exception is only printed.
         /// </summary>
         public async void Save_Game_Data()
        {
            try
            {
            foreach (var entry in gameWorld_Dictionaries.GameWorld_NPCEntities_Dictionary)
            {
                 {
                     bool AlreadyExist = false;
                    // Trace with saved list [A, B] and entry A: index 0 matches, A is removed and
                    // the current A appended, giving [B, A]; index 1 then matches that A and
                    // replaces it again, and the loop ends with the ID moved to the end holding
                    // current data.
                    for (int i = 0; i < gameWorld_Dictionaries.Saved_Entity_Identity_Data.Count; i++)
                    {
                        if (gameWorld_Dictionaries.Saved_Entity_Identity_Data[i].ID == entry.Key) 
                        {
                            AlreadyExist = true; 
                            var targetID = gameWorld_Dictionaries.Saved_Entity_Identity_Data[i].ID;
                            gameWorld_Dictionaries.Saved_Entity_Identity_Data.RemoveAt(i);
                            gameWorld_Dictionaries.Saved_Entity_Identity_Data.Add(gameWorld_Dictionaries.GameWorld_NPCEntities_Dictionary[targetID].IdentityData);
                        }   
                    }

                    // An ID not yet saved is appended with the entity's IdentityData.
                    if (!AlreadyExist) { gameWorld_Dictionaries.Saved_Entity_Identity_Data.Add(entry.Value.IdentityData); }
                  
                 }
            }

             PlayerPrefs.SetString(gameWorld_Dictionaries.name, JsonUtility.ToJson(gameWorld_Dictionaries));
             Debug.Log("SAVED GAME DATA");
            }catch(Exception e){ print(" [Launcher_Update_Manager_Script] => Error On Saving Data " +e.Message); }
        }

        /// <summary>
        /// It also runs synchronously. It overwrites gameWorld_Dictionaries from the JSON saved
        /// under its name, then rebuilds NPC entities from the saved identity list; errors go to
        /// the login alert text when LoginClient exists.
        /// </summary>
        async void Load_Saved_Data()
        {
           try{
                  print(string.Format("loading "+ gameWorld_Dictionaries.name+" "+gameWorld_Dictionaries.Saved_Entity_Identity_Data.Count));

                  JsonUtility.FromJsonOverwrite(PlayerPrefs.GetString(gameWorld_Dictionaries.name), gameWorld_Dictionaries);

                  for (int i = 0; i < gameWorld_Dictionaries.Saved_Entity_Identity_Data.Count; i++)
                  {     
                        Entity entity = new Entity
                        {
                             IdentityData = gameWorld_Dictionaries.Saved_Entity_Identity_Data[i]
                        };

                             // "NPC" entries replace any dictionary entry with the same ID, so
                             // saved data wins over entities already present; "USER" entries are
                             // only logged and other types are skipped.
                             switch (entity.IdentityData.TYPE)
                             {
                                 case "USER":
                                 print("Loading_Saved_Data for user");
                                     break;
                                 case "NPC" :
                                 if(gameWorld_Dictionaries.GameWorld_NPCEntities_Dictionary != null)
                                 {
                                    if(gameWorld_Dictionaries.GameWorld_NPCEntities_Dictionary.ContainsKey(entity.IdentityData.ID))
                                    {
                                      gameWorld_Dictionaries.GameWorld_NPCEntities_Dictionary.Remove(entity.IdentityData.ID);
                                    }
                                    gameWorld_Dictionaries.GameWorld_NPCEntities_Dictionary.Add(entity.IdentityData.ID, entity); 
                                 } break;
                             }
                   }
            }catch(System.Exception e){ if(LoginClient._Script != null) { LoginClient._Script. loginErrorAlert.text = e.Message; }  }
        }


        public void Check_GameVersion()
        {
           // The load runs even when the early return below is taken.
           Load_Saved_Data();

            if(Dratelin_Net._Script == null || LoginClient._Script == null ){return;}
              // Each call adds the listener again while OnApplicationQuit removes it once, so a
              // second call would make every reply handled twice.
              Dratelin_Net._Script.
               tcpComponent.OnMelvoLorMessageReceived += Tcp_Callback_Listener;

               launcherStatus_Text = LoginClient._Script.PlayButton_.GetComponentInChildren<Text>();


             //  Emit update request to Tcp_Callback_Listener.
            VersionPacket versionPacket_ = new VersionPacket();
            versionPacket_.game_version =  gameWorld_Dictionaries.Current_Update_Version;
            versionPacket_.request = "compareGameVersion";

              // if there updates load list due to update 
              if (gameWorld_Dictionaries.gameUpdates.ContainsKey(gameWorld_Dictionaries.Current_Update_Version))
                  {
                        versionPacket_.patches = gameWorld_Dictionaries.gameUpdates[ gameWorld_Dictionaries.Current_Update_Version ].Patches;
                  }
                  else 
                  {
                      var newGameUpdate = new GameUpdate();
                      newGameUpdate.Version = gameWorld_Dictionaries.Current_Update_Version;
                      gameWorld_Dictionaries.gameUpdates.Add(gameWorld_Dictionaries.Current_Update_Version, newGameUpdate);
                      print("Created New Default Update Data For GameWorld");

                      versionPacket_.patches = gameWorld_Dictionaries.gameUpdates[ gameWorld_Dictionaries.Current_Update_Version ].Patches;
                  }
            Dratelin_Net._Script.Emit(versionPacket_);
        }

        private void Tcp_Callback_Listener(string event_name , DratelinNetEvent_TCP e)
        {
            if(event_name == "GameClient_GameBook_Callback" )
            {
              // Only "major" and "patch" update types are acted on, and "patch" just logs.
              if (e.data()["meta_data"] != null && e.data()["meta_data"]["updateType"] != null && e.data()["meta_data"]["updateType"].str == "major" )
                  {
               
                       print(gameWorld_Dictionaries.Current_Update_Version + e.data()["meta_data"]["version"]);
                        // A fresh installer each major reply; the earlier one is unsubscribed first.
                        npc_Update_Installer.UnSubscribe();
                        npc_Update_Installer = new NPC_Update_Installer();
                        npc_Update_Installer.Set_Default_Values();
                        // StartCoroutine runs the coroutine up to its first yield at once, so all
                        // NPC requests are sent before the play button is enabled; their replies
                        // arrive later through the installer's handler.
                        StartCoroutine( npc_Update_Installer.Request_And_Install_NPC_Updates(e) );
                        LoginClient._Script.Enable_Play_Button();
                  }

                      if (e.data()["meta_data"] != null && e.data()["meta_data"]["updateType"] != null && e.data()["meta_data"]["updateType"].str == "patch" )
                  {
                        print("Start ienum for patch");
                    }
             
            }
        }

        /// <summary>
        /// Every status line from the installer goes through here to the console.
        /// </summary>
        public void Write(string str)
        {
            print(str);
        }
    /// <summary>
    /// Unsubscribes both handlers, when the network object is still there, before the final save.
    /// </summary>
    private void OnApplicationQuit() 
    { 
      if (Dratelin_Net._Script != null)
      {
       npc_Update_Installer.UnSubscribe();   
       Dratelin_Net._Script.
             tcpComponent.OnMelvoLorMessageReceived -= Tcp_Callback_Listener;
      }

         // Saving runs whether or not the network object still exists.
         Save_Game_Data();
    }

    }
}
