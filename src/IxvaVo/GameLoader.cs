/*
 * Loads the signed-in user's game documents from the server one at a time, then switches to the
 * game scene. Start checks the network and login, hooks the TCP listener and starts a coroutine.
 * The coroutine fades in a splash image, may wait for UDP authentication, sends the first request
 * and polls one flag per document. Tcp_Listener stores each answer, sets that document's flag and
 * sends the next request, so the requests form a chain in a fixed order. Once every flag is set,
 * the coroutine fades out, runs a short progress bar and marks completion, and Update then loads
 * the named scene once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using IxvaVo;
using MelvoLor;
using MelvoLor.Utility;

namespace IxvaVo
{
      /// <summary>
      /// Lives only for the loading phase. The scene switch at the end unloads the scene it belongs
      /// to unless the object is kept across loads, and that is when OnDestroy removes its
      /// listener.
      /// </summary>
      public class GameLoader : MonoBehaviour
      {
            /// <summary>
            /// One request object shared by every RequestUserDocument_ method. Each method sets
            /// both event_name and data_type before emitting, so no value from an earlier request
            /// carries over.
            /// </summary>
            GameClient_Data_Download_REQUEST request;
            LivingEntity_DataBaseTemplate livingEntityDataBase;
            public Image splashImage;
            /// <summary>
            /// Scene name or path passed to SceneManager.LoadScene once all documents are in.
            /// </summary>
            public string loadLevel;
            public Slider loadingProgressBar;
            /// <summary>
            /// Handle kept so OnDisable and the timeout branch can stop the loading coroutine. It
            /// stays null until Load runs.
            /// </summary>
            public Coroutine loadlevel_Coroutine;

            #region NETWORK_ID_RESOURCES
            /// <summary>
            /// Set when the server sends a ServerUserSpawned event. The loading sequence does not
            /// wait on it.
            /// </summary>
            [SerializeField] [ReadOnly_Utility] bool isServerUserSpawned;
            #endregion NETWORK_ID_RESOURCES

            #region User_LoadStates
            /// <summary>
            /// Set as the coroutine's last step. Update watches it to start the scene load.
            /// </summary>
            [SerializeField][ReadOnly_Utility] bool isUserDocumentComplete;

            /// <summary>
            /// Keeps LoadScene from being called again on later frames after the first call.
            /// </summary>
            [SerializeField] [ReadOnly_Utility] bool isLoadingGameScene;

            /// <summary>
            /// This flag and the seven below are set only by Tcp_Listener, one per document type.
            /// The coroutine polls them in the same order as the request chain.
            /// </summary>
            [SerializeField] [ReadOnly_Utility] bool isInventory_Loaded;

            [SerializeField] [ReadOnly_Utility] bool isSoul_Location_Loaded;

            [SerializeField] [ReadOnly_Utility] bool isBody_Location_Loaded;

            [SerializeField] [ReadOnly_Utility] bool isCharacter_Identity_Loaded;

            [SerializeField] [ReadOnly_Utility] bool isCharacter_AbilityScore_Loaded;

            [SerializeField] [ReadOnly_Utility] bool isCharacter_Body_Identity_Loaded;

            [SerializeField] [ReadOnly_Utility] bool isCharacter_Body_Endurance_Loaded;

            [SerializeField] [ReadOnly_Utility] bool isCharacter_Body_Movement_Stat_Loaded;
            #endregion User_LoadStates

            /// <summary>
            /// Runs only if the network singleton exists and is connected and the login client
            /// holds a user ID. If any check fails, nothing is subscribed, no request is sent and
            /// this loader never loads the scene.
            /// </summary>
            void Start()
            {
                  if(Dratelin_Net._Script != null && Dratelin_Net._Script.Connected)
                  {
                        if(LoginClient._Script != null && LoginClient._Script.CurrentUser_UniqueID != string.Empty)
                        {
                              request = new GameClient_Data_Download_REQUEST();

                              // A copy of the login entity's identity (a struct); the locations read
                              // into it are copied back to the login entity once both are read.
                              livingEntityDataBase = LoginClient._Script._Entity.IdentityData;

                              // Attached before Load so that no reply can arrive before the
                              // listener is in place. OnDestroy removes it.
                              Dratelin_Net._Script.tcpComponent.OnMelvoLorMessageReceived += Tcp_Listener;

                              Load();
                        }
                        
                  }
                  
            }

            void Update()
            {
                  // Starts the scene load on the first frame after the coroutine finishes. Setting
                  // the guard right after the call keeps it to a single load.
                  if (isUserDocumentComplete && !isLoadingGameScene)
                  {
                        // In its default single mode, LoadScene unloads the current scene, so this
                        // loader goes with it unless it is kept across loads.
                        SceneManager.LoadScene(loadLevel);

                        isLoadingGameScene = true;
                  }
            }
            
            #region USER_GAME_WORLD_SCENE_LOADER_METHODS
            /// <summary>
            /// Hides the progress bar until the documents are in, then starts the coroutine and
            /// keeps its handle for stopping it later.
            /// </summary>
            void Load()
            {

                  loadingProgressBar.gameObject.SetActive(false);

                  loadlevel_Coroutine = StartCoroutine(LoadGameWorldScene());

                  
            }

            IEnumerator LoadGameWorldScene()
            {
                  
                  // Alpha is forced to 0 first so the cross-fade in FadeIn always starts from
                  // invisible, whatever alpha the image had in the scene.
                  splashImage.canvasRenderer.SetAlpha(0.0f);

                  FadeIn();/*Makes the spalsh image appear*/

                  #region GAMECLIENT_NETWORK_COMPONENT_INITIALIZATION_STATES
                  // If the network singleton is gone, nothing is requested. The coroutine then
                  // ends after the fade-in and the completion flag stays unset.
                  if (Dratelin_Net._Script != null)
                  {
                        if(Dratelin_Net_Udp_Authenticator._Script != null)
                        {
                              // If a UDP authenticator exists, it gets a fixed 5 seconds before
                              // its timeout flag is checked. Without one, the requests start at
                              // once.
                              yield return new WaitForSeconds(5f);

                              // On timeout the coroutine stops itself and logs an error, so no
                              // document is requested and the scene is never loaded.
                              if (Dratelin_Net_Udp_Authenticator._Script.isConnectionTimeOut && loadlevel_Coroutine != null)
                              {
                                    StopCoroutine(loadlevel_Coroutine);
                                    Debug.LogError("Loading NeverRage GameWorld Failed==>Game UDP Component is not Authenticated and GameClient Connection TimedOut");
                                    yield break;
                              }
                        }


                        // Only the first document is requested here. Tcp_Listener asks for each
                        // next one as soon as the previous one arrives.
                        RequestUserDocument_UserInventory();

                        // Each loop checks its flag every 2.5 seconds with no time limit, so a
                        // document that never arrives keeps the coroutine here. The chain fills
                        // the flags in this same order, so later loops often find their flag
                        // already set. For example, if all eight answers arrive within the first
                        // 2.5 seconds, the first loop waits once and the other seven pass at once.
                        while (!isInventory_Loaded)
                        {
                              Debug.Log("Inventory Not Loaded");

                              yield return new WaitForSeconds(2.5f);
                        }

                        while (!isSoul_Location_Loaded)
                        {
                              Debug.Log("Soul_Location Not Loaded");

                              yield return new WaitForSeconds(2.5f);
                        }

                        while (!isBody_Location_Loaded)
                        {
                              Debug.Log("Body_Location Not Loaded");

                              yield return new WaitForSeconds(2.5f);
                        }

                        while (!isCharacter_Identity_Loaded)
                        {
                              Debug.Log("Character_Identity Not Loaded");

                              yield return new WaitForSeconds(2.5f);
                        }

                        while (!isCharacter_AbilityScore_Loaded)
                        {
                              Debug.Log("Character_AbilityScore Not Loaded");

                              yield return new WaitForSeconds(2.5f);
                        }

                        while (!isCharacter_Body_Identity_Loaded)
                        {
                              Debug.Log("Character_Body_Identity Not Loaded");

                              yield return new WaitForSeconds(2.5f);
                        }

                        while (!isCharacter_Body_Endurance_Loaded)
                        {
                              Debug.Log("Character_Body_Endurance Not Loaded");

                              yield return new WaitForSeconds(2.5f);
                        }

                        while (!isCharacter_Body_Movement_Stat_Loaded)
                        {
                              Debug.Log("Character_Body_Movement_Stat Not Loaded");

                              yield return new WaitForSeconds(2.5f);
                        }
                        #endregion GAMECLIENT_NETWORK_COMPONENT_INITIALIZATION_STATES

                        // From here the fixed steps take 5 seconds: 2.5 seconds for the fade-out,
                        // then 2.5 seconds between the two progress steps.
                        FadeOut(); /*Makes Spal;sh image Fade out*/

                        yield return new WaitForSeconds(2.5f);

                        loadingProgressBar.gameObject.SetActive(true);

                        // The bar is reset to 0 and then raised twice by 0.5. On a slider with the
                        // default 0 to 1 range it shows half, then full, before being hidden.
                        loadingProgressBar.value = 0f;
   
                        loadingProgressBar.value += 0.5f;

                        yield return new WaitForSeconds(2.5f);

                        loadingProgressBar.value += 0.5f;

                        loadingProgressBar.gameObject.SetActive(false);

                        // Hands control to Update, which loads the scene on its next run.
                        isUserDocumentComplete = true;

                        yield return null;
                  }
            }
            #endregion USER_GAME_WORLD_SCENE_LOADER_METHODS

            #region USER_GAME_WORLD_SCENE_LOADER_UTILITY_METHODS

            /// <summary>
            /// Fades the splash image to full alpha over 1.5 seconds. The false argument means the
            /// fade does not ignore the time scale, so it follows Time.timeScale.
            /// </summary>
            void FadeIn()
            {
                  splashImage.CrossFadeAlpha(1f, 1.5f, false);
            }

            /// <summary>
            /// Fades the splash image to zero over 2.5 seconds, matching the 2.5-second wait that
            /// follows the call in the coroutine.
            /// </summary>
            void FadeOut()
            {
                  splashImage.CrossFadeAlpha(0f, 2.5f, false);
            }
            #endregion USER_GAME_WORLD_SCENE_LOADER_UTILITY_METHODS

            #region REQUEST_USERDOCUMENT

            /// <summary>
            /// Tcp_Listener branches on replies whose data_type carries these same strings.
            /// Renaming one side without the other stops the chain at that step, and its loop in
            /// the coroutine keeps polling.
            /// </summary>
            void RequestUserDocument_UserInventory()
            {
                  request.event_name = "GetGlobalUserDocument";

                  request.data_type = "Inventory";

                  Dratelin_Net._Script.Emit(request);
            }

            void RequestUserDocument_Soul_Location()
            {
                  request.event_name = "GetGlobalUserDocument";

                  request.data_type = "Soul_Location";

                  Dratelin_Net._Script.Emit(request);
            }

            void RequestUserDocument_Body_Location()
            {
                  request.event_name = "GetGlobalUserDocument";

                  request.data_type = "Body_Location";

                  Dratelin_Net._Script.Emit(request);
            }

            void RequestUserDocument_Character_Identity()
            {
                  request.event_name = "GetGlobalUserDocument";

                  request.data_type = "Character_Identity";

                  Dratelin_Net._Script.Emit(request);
            }

            void RequestUserDocument_Character_AbilityScore()
            {
                  request.event_name = "GetGlobalUserDocument";

                  request.data_type = "Character_AbilityScore";

                  Dratelin_Net._Script.Emit(request);
            }

            void RequestUserDocument_Character_Body_Identity()
            {
                  request.event_name = "GetGlobalUserDocument";

                  request.data_type = "Character_Body_Identity";

                  Dratelin_Net._Script.Emit(request);
            }

            void RequestUserDocument_Character_Body_Endurance()
            {
                  request.event_name = "GetGlobalUserDocument";

                  request.data_type = "Character_Body_Endurance";

                  Dratelin_Net._Script.Emit(request);
            }

            /// <summary>
            /// The data_type here contains "Body", unlike the method name. It is the string the
            /// last branch of Tcp_Listener checks.
            /// </summary>
            void RequestUserDocument_Character_Movement_Stat()
            {
                  request.event_name = "GetGlobalUserDocument";

                  request.data_type = "Character_Body_Movement_Stat";

                  Dratelin_Net._Script.Emit(request);
            }
            #endregion REQUEST_USERDOCUMENT

            /// <summary>
            /// Dispatch reads event_name and data_type from the event itself. The ServerUserSpawned
            /// check comes first, so an event with that name is never treated as a document, even
            /// if it also carries a matching data_type.
            /// </summary>
            void Tcp_Listener(string event_name, DratelinNetEvent_TCP e)
            {
                  if (e.event_name == "ServerUserSpawned")
                  {
                        Debug.Log("ServerUser Loaded");

                        isServerUserSpawned = true;
                  }

                  /*  Fetch and set up Global user Inventory Document =================> Order 1*/
                  else if (e.data_type == "Inventory")
                  {
                        // This writes straight into the login entity, of which
                        // livingEntityDataBase is only a copy.
                        LoginClient._Script._Entity.IdentityData.Inventory.ITEMSID_Array = e.data()["USER_INVENTORY"].str;

                        // Each branch sets its flag before requesting the next document, so the
                        // coroutine's loops see the flags turn true in request order.
                        isInventory_Loaded = true;
                        Debug.Log("inventory received==>");

                        // This call forms the chain. Each branch requests the next document only
                        // after its own has arrived, so at most one document request is
                        // outstanding at a time.
                        RequestUserDocument_Soul_Location();
                  }


                  /*  Fetch and set up Global user Soul_Location Document =================> Order 2*/
                  else if (e.data_type == "Soul_Location")
                  {
                        // Soul location values go only into the local copy. The login entity gets
                        // them at the Body_Location step, so until then it still holds its earlier
                        // soul location.
                        livingEntityDataBase.Character.GameWorld_Location.SOUL_LOCATION.Zone_Number = e.data()["USER_CHARACTER_GAMEWORLD_LOCATION_SOUL_LOCATION"]["ZONE_NUMBER"].f;

                        livingEntityDataBase.Character.GameWorld_Location.SOUL_LOCATION.position.x = e.data()["USER_CHARACTER_GAMEWORLD_LOCATION_SOUL_LOCATION"]["POSITION"]["x"].f;

                        livingEntityDataBase.Character.GameWorld_Location.SOUL_LOCATION.position.y = e.data()["USER_CHARACTER_GAMEWORLD_LOCATION_SOUL_LOCATION"]["POSITION"]["y"].f;

                        livingEntityDataBase.Character.GameWorld_Location.SOUL_LOCATION.position.z = e.data()["USER_CHARACTER_GAMEWORLD_LOCATION_SOUL_LOCATION"]["POSITION"]["z"].f;

                        livingEntityDataBase.Character.GameWorld_Location.SOUL_LOCATION.rotation.x = e.data()["USER_CHARACTER_GAMEWORLD_LOCATION_SOUL_LOCATION"]["ROTATION"]["x"].f;

                        livingEntityDataBase.Character.GameWorld_Location.SOUL_LOCATION.rotation.y = e.data()["USER_CHARACTER_GAMEWORLD_LOCATION_SOUL_LOCATION"]["ROTATION"]["y"].f;

                        livingEntityDataBase.Character.GameWorld_Location.SOUL_LOCATION.rotation.z = e.data()["USER_CHARACTER_GAMEWORLD_LOCATION_SOUL_LOCATION"]["ROTATION"]["z"].f;

                        isSoul_Location_Loaded = true;
                        Debug.Log("soul_location received ==>");

                        RequestUserDocument_Body_Location();
                  }

                  /*  Fetch and set up Global user Body_Locationn Document =================> Order 3*/
                  else if (e.data_type == "Body_Location")
                  {
                        livingEntityDataBase.Character.GameWorld_Location.BODY_LOCATION.Zone_Number = e.data()["USER_CHARACTER_GAMEWORLD_LOCATION_BODY_LOCATION"]["ZONE_NUMBER"].f;

                        livingEntityDataBase.Character.GameWorld_Location.BODY_LOCATION.position.x = e.data()["USER_CHARACTER_GAMEWORLD_LOCATION_BODY_LOCATION"]["POSITION"]["x"].f;

                        livingEntityDataBase.Character.GameWorld_Location.BODY_LOCATION.position.y = e.data()["USER_CHARACTER_GAMEWORLD_LOCATION_BODY_LOCATION"]["POSITION"]["y"].f;

                        livingEntityDataBase.Character.GameWorld_Location.BODY_LOCATION.position.z = e.data()["USER_CHARACTER_GAMEWORLD_LOCATION_BODY_LOCATION"]["POSITION"]["z"].f;

                        livingEntityDataBase.Character.GameWorld_Location.BODY_LOCATION.rotation.x = e.data()["USER_CHARACTER_GAMEWORLD_LOCATION_BODY_LOCATION"]["ROTATION"]["x"].f;

                        livingEntityDataBase.Character.GameWorld_Location.BODY_LOCATION.rotation.y = e.data()["USER_CHARACTER_GAMEWORLD_LOCATION_BODY_LOCATION"]["ROTATION"]["y"].f;

                        livingEntityDataBase.Character.GameWorld_Location.BODY_LOCATION.rotation.z = e.data()["USER_CHARACTER_GAMEWORLD_LOCATION_BODY_LOCATION"]["ROTATION"]["z"].f;


                        // One assignment copies the whole GameWorld_Location back. It carries both
                        // the soul location read in the previous step and the body location just
                        // read.
                        LoginClient._Script._Entity.IdentityData.Character.GameWorld_Location = livingEntityDataBase.Character.GameWorld_Location;

                        isBody_Location_Loaded = true;
                        Debug.Log("Body_Location received ==>" + e.data()["USER_CHARACTER_GAMEWORLD_LOCATION_BODY_LOCATION"]["POSITION"].str);


                        RequestUserDocument_Character_Identity();
                  }

                  /*  Fetch and set up Global user Character_Identity Document =================> Order 4*/
                  else if (e.data_type == "Character_Identity")
                  {
                        // This branch and the four after it read no data from the reply. They only
                        // mark their step done and request the next document.
                        isCharacter_Identity_Loaded = true;
                        Debug.Log("Character_Identity received ==>");
                        RequestUserDocument_Character_AbilityScore();
                  }

                  /*  Fetch and set up Global user Character_AbilityScore Document =================> Order 5*/
                  else if (e.data_type == "Character_AbilityScore")
                  {
                        isCharacter_AbilityScore_Loaded = true;
                        Debug.Log("Character_AbilityScore received ==>");
                        RequestUserDocument_Character_Body_Identity();
                  }

                  /*  Fetch and set up Global user Character_Body_Identity Document =================> Order 6*/
                  else if (e.data_type == "Character_Body_Identity")
                  {
                        isCharacter_Body_Identity_Loaded = true;
                        Debug.Log("Character_Body_Identity received ==>");
                        RequestUserDocument_Character_Body_Endurance();
                  }

                  /*  Fetch and set up Global user Character_Body_Endurance Document =================> Order 7*/
                  else if (e.data_type == "Character_Body_Endurance")
                  {
                        isCharacter_Body_Endurance_Loaded = true;
                        Debug.Log("Character_Body_Endurance received ==>");
                        RequestUserDocument_Character_Movement_Stat();

                  }

                  /*  Fetch and set up Global user Character_Body_Movement_Stat Document =================> Order 8*/
                  else if (e.data_type == "Character_Body_Movement_Stat")
                  {
                        // The last step requests nothing further. With this flag set, the
                        // coroutine's final loop can exit.
                        isCharacter_Body_Movement_Stat_Loaded = true;
                        Debug.Log("Character_Body_Movement_Stat received ==>");
                  }
                  
            }
            
            /// <summary>
            /// This stops the fetch coroutine when the object is disabled; the TCP listener is
            /// released when the loader is destroyed.
            /// </summary>
            void OnDisable()
            {
                  // The handle is null if Load never ran, for instance when Start's checks failed.
                  if (loadlevel_Coroutine != null)
                  {
                        StopCoroutine(loadlevel_Coroutine);
                  }
            }

            void OnDestroy()
            {
                  // Covers the case where the network singleton has already been destroyed, in
                  // which case there is nothing to detach from.
                  if (Dratelin_Net._Script != null)
                  {
                        Dratelin_Net._Script.tcpComponent.OnMelvoLorMessageReceived -= Tcp_Listener;
                  }
            }
      }
}
