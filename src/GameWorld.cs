/*
 * Keeps one scene-wide game world, reachable through _Script. It uses the launcher's dictionaries
 * when a login client exists and is otherwise flagged offline. It advances the game book on every
 * physics step.
 */
using UnityEngine;
using IxvaVo;

public class GameWorld : MonoBehaviour
{

    public static GameWorld _Script;

    public GameWorld_Dictionaries DataBase;

    public string Offline_PlayerID = "Offline_Player";

    public GameWorldEventSystem gameWorldEventSystem;

    private void OnEnable()
    {
        if (_Script == null)
        {
            _Script = this;
        }
        else if (_Script != null && _Script != this)
        {
            // A disabled copy gets no FixedUpdate calls, so only the registered instance advances
            // the game book.
            enabled = false;
        }
    }

    public bool isOffline { get; set; }

    void Awake()
    {
       // With no login client, DataBase keeps whatever the Inspector assigned.
       if(LoginClient._Script !=null)
        {
            DataBase = Launcher_Update_Manager._Script.gameWorld_Dictionaries;
        }
        else
        {
            isOffline = true;
        }
    }

    void FixedUpdate()
    {
        DataBase.NeverRage_Game_Book.Update();
    }

    // Update is called once per frame
    void Update()
    {
       
    }
}
