using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using IxvaVo;
using MelvoLor;
using MelvoLor.Utility;

/// <summary>
/// Logs the user in through the server and starts the update check. Kept across scenes, so the
/// loading and game scenes read the user's ID, name and identity from here.
/// </summary>
[RequireComponent(typeof(Entity))]
public class LoginClient : MonoBehaviour
{
    public static LoginClient _Script;

    [ReadOnly_Utility] public string CurrentUser_UniqueID;
    [ReadOnly_Utility] public string CurrentUser_NAME;
    [ReadOnly_Utility] public Entity _Entity;

    public Login_Cache login_Cache;
    public InputField loginUserName_InputField;
    public InputField loginUserEmail_InputField;
    public Text loginErrorAlert;
    public Button PlayButton_;

    [Tooltip("Scene loaded by the Play button")]
    public string loadLevel;

    [System.Serializable]
    private class LoginPacket
    {
        public string event_name = "Login";
        public string name = "";
        public string email = "";
    }

    /// <summary>
    /// Keeps the first instance alive across scene loads and destroys later duplicates.
    /// </summary>
    void OnEnable()
    {
        if (_Script == null)
        {
            _Script = this;
        }
        else if (_Script != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        _Entity = GetComponent<Entity>();
    }

    void Start()
    {
        if (login_Cache != null)
        {
            login_Cache._Fetch_All_Cached_Login_Data();
        }

        Dratelin_Net._Script.tcpComponent.OnMelvoLorMessageReceived += Tcp_Listener;
    }

    public void OnClick_Login()
    {
        LoginPacket loginPacket_ = new LoginPacket();
        loginPacket_.name = loginUserName_InputField.text;
        loginPacket_.email = loginUserEmail_InputField.text;

        Dratelin_Net._Script.Emit(loginPacket_);
    }

    public void Enable_Play_Button()
    {
        PlayButton_.interactable = true;
    }

    public void OnClick_Play()
    {
        if (PlayButton_.interactable)
        {
            SceneManager.LoadScene(loadLevel);
        }
    }

    /// <summary>
    /// A refused login only shows the server's message; an accepted one is cached and starts the
    /// update check.
    /// </summary>
    void Tcp_Listener(string event_name, DratelinNetEvent_TCP e)
    {
        if (event_name != "Login_Callback")
        {
            return;
        }

        if (e.data()["error"] != null)
        {
            loginErrorAlert.text = e.data()["error"].str;
            return;
        }

        CurrentUser_UniqueID = _Entity.IdentityData.ID = e.data()["_id"].str;
        CurrentUser_NAME = _Entity.IdentityData.NAME = e.data()["name"].str;
        _Entity.IdentityData.EMAIL = loginUserEmail_InputField.text;

        login_Cache.SaveUserName_SaveUserEmail(CurrentUser_NAME, _Entity.IdentityData.EMAIL);

        Launcher_Update_Manager._Script.Check_GameVersion();
    }

    void OnApplicationQuit()
    {
        if (Dratelin_Net._Script != null)
        {
            Dratelin_Net._Script.tcpComponent.OnMelvoLorMessageReceived -= Tcp_Listener;
        }
    }
}
