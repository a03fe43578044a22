/*
 * Gives the scene a single holder, _Script, for the world objects database and the ID used for an
 * offline player. A duplicate destroys its whole GameObject.
 */
using MelvoLor.Utility;
using UnityEngine;

/// <summary>
/// Unity refuses to add a second copy of this component to the same GameObject.
/// </summary>
[DisallowMultipleComponent]
public class SpawnManager : MonoBehaviour
{
    /// <summary>
    /// User_Spawner_Handler gives this ID to the player spawned when offline.
    /// </summary>
    [ReadOnly_Utility]
    public string offlinePlayerID = "TestID123432324421";

   
    public GameWorldObjectsDataBase GameObjectsDataBaseTemplate ;

    public static SpawnManager _Script;

    private void OnEnable()
    {
        if (_Script == null)
        {
            _Script = this;
        }
        else if(_Script != this)
        {
            Debug.Log("Destroying LoginClient, theres one in the scene");

            Destroy(this.gameObject);
        }
    }

  
}
