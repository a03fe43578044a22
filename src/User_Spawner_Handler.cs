/*
 * Spawns this device's player at Start and keeps the world's users in step with TCP events.
 * Online, it uses the login client's name, ID and stored body location; offline, it uses the spawn
 * point and the offline ID. Spawn_User events place remote users, reusing objects from the shared
 * pool in SpawnManager's database before making new ones. Disconnect_GlobalUser events deactivate
 * a user, remove it from the world dictionary and return its object to that pool. SpawnGlobalUser
 * sets up each object and registers it in GameWorld's users dictionary, keyed by ID.
 */
using MelvoLor;
using MelvoLor.Utility;
using UnityEngine;
using UnityEngine.AI;
using IxvaVo;

public class User_Spawner_Handler : MonoBehaviour
{
    /// <summary>
    /// Taken from SpawnManager in Start. Tcp_Listener instantiates from it, so events must not
    /// arrive before Start has run.
    /// </summary>
    GameWorldObjectsDataBase gameWorldObjectsDataBase;
    public Transform spawnPoint;

    /// <summary>
    /// Set in Start. SpawnGlobalUser reads it to choose the device user and the connected flag.
    /// </summary>
    [ReadOnly_Utility]
    public bool isOnline = false;

    void Start()
    {
        // SpawnManager registers itself in OnEnable, which Unity runs before any Start in the
        // scene, so _Script is set by now.
        gameWorldObjectsDataBase = SpawnManager._Script.GameObjectsDataBaseTemplate;

        if(gameWorldObjectsDataBase.globalUserPrefab != null)
        {
            // One object is made before the branch, and both paths hand it to SpawnGlobalUser.
            GameObject newGlobalPlayer_Object = Instantiate(gameWorldObjectsDataBase.globalUserPrefab);

            // Online means a login client exists with a non-empty user ID.
            if(LoginClient._Script != null && LoginClient._Script.CurrentUser_UniqueID != string.Empty)
            {
                isOnline = true;

                // The listener is attached before this user spawns, so remote spawn and disconnect
                // events are handled from this point on.
                Dratelin_Net._Script.tcpComponent.OnMelvoLorMessageReceived += this.Tcp_Listener;

                SpawnGlobalUser(LoginClient._Script.CurrentUser_NAME, LoginClient._Script.CurrentUser_UniqueID, LoginClient._Script._Entity.IdentityData.Character.GameWorld_Location.BODY_LOCATION.position, LoginClient._Script._Entity.IdentityData.Character.GameWorld_Location.BODY_LOCATION.rotation, newGlobalPlayer_Object);
            }
            else
            {
                isOnline = false;

                // The spawn point's world position and Euler angles are copied field by field into
                // the template types SpawnGlobalUser takes.
                Vector3Template offlinePosition = new Vector3Template();

                offlinePosition.x = spawnPoint.position.x;
                offlinePosition.y = spawnPoint.position.y;
                offlinePosition.z = spawnPoint.position.z;

                Vector3Template offlineRotation = new Vector3Template();

                offlineRotation.x = spawnPoint.eulerAngles.x;
                offlineRotation.y = spawnPoint.eulerAngles.y;
                offlineRotation.z = spawnPoint.eulerAngles.z;

                SpawnGlobalUser("Offline_Player", SpawnManager._Script.offlinePlayerID, offlinePosition, offlineRotation, newGlobalPlayer_Object);
            }


        }
        else
        {
            Debug.LogError("Cant Find the objec to spawn: " +
                "The Spawnable Objects - Container scriptable-object Isnt Available");
        }
    }

    /// <summary>
    /// event_name selects the action; other event names are ignored.
    /// </summary>
    public void Tcp_Listener(string event_name, DratelinNetEvent_TCP e)
    {
        if(event_name == "Spawn_User")
        {
            var global_playername =  e.data()["Entity_USER_ACCOUNT_NAME"].str;
            var global_id =  e.data()["Entity_id"].str;

            // A user already in the world is not spawned again, so no object is taken for it.
            if(GameWorld._Script == null || GameWorld._Script.DataBase.GameWorld_UsersEntities_Dictionary.ContainsKey(global_id))
            {
                return;
            }

            Vector3Template spawnPosition = new Vector3Template();
            spawnPosition.x = e.data()["Entity_BODY_LOCATION"]["POSITION"]["x"].f;
            spawnPosition.y = e.data()["Entity_BODY_LOCATION"]["POSITION"]["y"].f;
            spawnPosition.z = e.data()["Entity_BODY_LOCATION"]["POSITION"]["z"].f;

            Vector3Template spawnRotation = new Vector3Template();
            spawnRotation.x = e.data()["Entity_BODY_LOCATION"]["ROTATION"]["x"].f;
            spawnRotation.y = e.data()["Entity_BODY_LOCATION"]["ROTATION"]["y"].f;
            spawnRotation.z = e.data()["Entity_BODY_LOCATION"]["ROTATION"]["z"].f;

            GameObject obj;

            // Example: after two disconnects the pool holds 2 objects, so of the next three
            // spawns, two reuse pooled objects and the third instantiates a new one.
            if(SpawnManager._Script.GameObjectsDataBaseTemplate.globalUserPrefab_SpawnPool.Count > 0)
            {
                obj = 
                SpawnManager._Script.GameObjectsDataBaseTemplate.globalUserPrefab_SpawnPool.Dequeue();

                // Pooled objects were parented under this handler when they disconnected, so they
                // are moved back to the scene root.
                obj.transform.SetParent(null);

                obj.SetActive(true);
            }
            else
            {
                obj = Instantiate(gameWorldObjectsDataBase.globalUserPrefab);
            }

            SpawnGlobalUser(global_playername, global_id, spawnPosition, spawnRotation, obj);
        }
        else if(event_name == "Disconnect_GlobalUser")
        {
            // Only a registered user that is still marked connected is torn down; a repeated or
            // unknown disconnect changes nothing.
            if(GameWorld._Script.DataBase.GameWorld_UsersEntities_Dictionary.ContainsKey(e.data()["Entity_id"].str))
            {
                if(GameWorld._Script.DataBase.GameWorld_UsersEntities_Dictionary[ e.data()["Entity_id"].str].thisGlobalUser.isConnected == true)
                {
                    //Disable the object; Disconect the object and return it
                    GlobalUser thisGlobalUser = 
                    GameWorld._Script.DataBase.GameWorld_UsersEntities_Dictionary[ e.data()["Entity_id"].str].thisGlobalUser;

                    thisGlobalUser.isConnected = false;
                    thisGlobalUser.isSpawn_Completed = false;

                    // The user leaves the users dictionary, so a later Spawn_User with the same ID
                    // spawns it again.
                    GameWorld._Script.DataBase.GameWorld_UsersEntities_Dictionary.Remove(e.data()["Entity_id"].str);
                    SpawnManager._Script.GameObjectsDataBaseTemplate.globalUserPrefab_SpawnPool.Enqueue(thisGlobalUser.gameObject);

                    // Parked under this handler while inactive, until a Spawn_User dequeues it.
                    thisGlobalUser.transform.SetParent(this.transform);

                    // Stops the entity's network listener from updating the pooled object.
                    thisGlobalUser._Entity._Network_Listener.stopUpdating = true;

                    // Identity is blanked, and SpawnGlobalUser writes a new ID and name when the
                    // object is reused.
                    thisGlobalUser._Entity.IdentityData.ID = "";
                    thisGlobalUser._Entity.IdentityData.NAME = "";

                    thisGlobalUser.gameObject.SetActive(false);

                    print(string.Format(e.data()["Entity_id"].str + "Disconnected"));
                }
            }
        }

    }

    /// <summary>
    /// Returns without changes when there is no game world or the ID is already registered.
    /// Otherwise it places the object, sets its identity and flags, fetches its nav agent once,
    /// registers it and starts it. The two checks below only log errors and do not stop the setup.
    /// </summary>
    void SpawnGlobalUser(string Name, string ID, Vector3Template position, Vector3Template rotation, GameObject obj)
    {
        if(GameWorld._Script == null || GameWorld._Script.DataBase.GameWorld_UsersEntities_Dictionary.ContainsKey(ID))
        {
            return;
        }


        if(gameWorldObjectsDataBase.globalUserPrefab == null)
        {
            Debug.LogError("GlobalPlayer_Prefab is missing from objects database template");
        }

        if(obj.GetComponent<GlobalUser>() == null || obj.GetComponent<Entity>() == null)
        {
            Debug.LogError("GlobalPlayer_Prefab is missing scripts, there could be more scripts missing");
        }

        // The rotation template holds Euler angles in degrees, which Quaternion.Euler turns into a
        // rotation.
        obj.transform.SetPositionAndRotation(new Vector3(position.x, position.y, position.z), Quaternion.Euler(rotation.x, rotation.y, rotation.z));
        obj.name = Name;


        GlobalUser newGlobalUser = obj.GetComponent<GlobalUser>();

        newGlobalUser._Entity = newGlobalUser.GetComponent<Entity>();

        //First we make sure that we can spawn local users that havent logged in..
        if((isOnline == true && ID == LoginClient._Script.CurrentUser_UniqueID) || isOnline == false)
        {
            newGlobalUser.isDeviceUser = true;
        }



        // The device user takes the login client's identity data, then ID and NAME are set below.
        // Without a login client, isConnected is left as it was.
        if(LoginClient._Script != null)
        {
            if(newGlobalUser.isDeviceUser) newGlobalUser._Entity.IdentityData = LoginClient._Script._Entity.IdentityData;
            newGlobalUser.isConnected = isOnline;
        }

        newGlobalUser._Entity.IdentityData.ID = ID;
        newGlobalUser._Entity.IdentityData.NAME = Name;
        


        //If Global User hasnt been registered; its the only way we will be sure that we 
        //have a global user...
        if(newGlobalUser._Entity.thisGlobalUser == null)
        {
            newGlobalUser._Entity.thisGlobalUser = newGlobalUser;
        }

        // A pooled object keeps the agent found on its first spawn, so the warp and disable happen
        // only once per object. The object needs a NavMeshAgent, or Warp is called on null.
        if(newGlobalUser._Entity.navMeshAgent == null)
        {
            newGlobalUser._Entity.navMeshAgent = newGlobalUser.GetComponent<NavMeshAgent>();

            // Warp returns false when it fails; it is then tried once more at the same position.
            if(!newGlobalUser._Entity.navMeshAgent.Warp(newGlobalUser.transform.position))
            {
                newGlobalUser._Entity.navMeshAgent.Warp(newGlobalUser.transform.position);
            }

            newGlobalUser._Entity.navMeshAgent.enabled = false;
        }

        // The ContainsKey check at the top keeps Add from throwing on a duplicate ID.
        GameWorld._Script.DataBase.GameWorld_UsersEntities_Dictionary.Add(ID, newGlobalUser._Entity);

        // Called last, once identity, flags and registration are all in place.
        newGlobalUser._Start();
    }

}
