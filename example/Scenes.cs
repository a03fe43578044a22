/*
 * Builds each scene's objects in code as the scene loads, setting the fields that the scripts read
 * in their Awake, OnEnable and Start. Add creates each object inactive, lets a callback fill the
 * component, and then activates it, so those fields are in place before the component's first
 * callbacks run. The launcher connects the login UI to LoginClient and the network object to Host
 * and the ports. The loading scene adds UDP authentication and the loader. The game scene adds the
 * world, the spawners, the player and camera prefabs, and a hidden 27-slot abilities menu on the
 * canvas.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using IxvaVo;
using MelvoLor;

/// <summary>
/// Builds each scene as the engine would from its scene file: the objects, their components and
/// the inspector values that the scripts expect.
/// </summary>
public static class Scenes
{
    public const string Launcher = "Launcher";
    public const string Loading = "Loading";
    /// <summary>
    /// Program compares the active scene's name with this value to know that the game has started.
    /// </summary>
    public const string GameScene = "GameWorld";

    /// <summary>
    /// These are static, so they can be changed before the launcher is built; BuildLauncher copies
    /// them into Dratelin_Net.
    /// </summary>
    public static string Host = "127.0.0.1";
    public static int TcpPort = 7700;
    public static int UdpPort = 7701;

    /// <summary>
    /// Kept so Program can invoke the Login click directly.
    /// </summary>
    public static Button LoginButton;

    /// <summary>
    /// Builds the named scene; the engine does this when SceneManager.sceneLoaded names it.
    /// </summary>
    public static void Build(string name)
    {
        // Names not listed here build nothing.
        switch (name)
        {
            case Launcher: BuildLauncher(); break;
            case Loading: BuildLoading(); break;
            case GameScene: BuildGame(); break;
        }
    }

    /// <summary>
    /// A scene object whose inspector values are set before it wakes up.
    /// </summary>
    public static T Add<T>(string name, Action<T> inspector = null) where T : Component
    {
        GameObject obj = new GameObject(name);
        // An inactive object delays Awake and OnEnable until SetActive(true), so the inspector
        // callback runs first.
        obj.SetActive(false);
        T component = obj.AddComponent<T>();
        // Objects created by nested Add calls inside the callback are activated before this one.
        inspector?.Invoke(component);
        obj.SetActive(true);
        return component;
    }

    /// <summary>
    /// An asset of the main code's data files, read as the engine reads its assets.
    /// </summary>
    public static T LoadAsset<T>(string name) where T : ScriptableObject
    {
        // Each call returns a fresh instance, so the launcher and the game scene never share one
        // asset object.
        T asset = ScriptableObject.CreateInstance<T>();
        // The file is Resources/NAME.json beside the executable, and a missing file throws. Fields
        // absent from the JSON keep the defaults of the new instance.
        JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", name + ".json")), asset);
        asset.name = name;
        return asset;
    }

    public static void BuildLauncher()
    {
        // Host and ports are set while the object is inactive, so Start connects to these values.
        Add<Dratelin_Net>("Dratelin_Net", net => { net.host = Host; net.tcpPort = TcpPort; net.udpPort = UdpPort; });

        Add<Launcher_Update_Manager>("Launcher_Update_Manager", updates => updates.gameWorld_Dictionaries = LoadAsset<GameWorld_Dictionaries>("GameWorld_Dictionaries"));

        InputField userName = Add<InputField>("UserName_InputField");
        InputField userEmail = Add<InputField>("UserEmail_InputField");
        // Play starts disabled, and LoginClient enables it after the update check.
        Button playButton = Add<Button>("PlayButton", button => button.interactable = false);
        Add<Text>("PlayButton_Text", text => text.text = "Play").transform.SetParent(playButton.transform);

        // Login_Cache is added inside the callback, so it already exists when LoginClient's Start
        // fetches the cached login.
        LoginClient login = Add<LoginClient>("LoginClient", client =>
        {
            client.loginUserName_InputField = userName;
            client.loginUserEmail_InputField = userEmail;
            client.loginErrorAlert = Add<Text>("LoginErrorAlert");
            client.PlayButton_ = playButton;
            // Play loads the loading scene, not the game scene directly.
            client.loadLevel = Loading;
            client.login_Cache = client.gameObject.AddComponent<Login_Cache>();
            client.login_Cache.playerNameInputField = userName;
            client.login_Cache.playerEmailInputField = userEmail;
        });
        // Listeners are attached after Add returns, because login only exists at that point.
        playButton.onClick.AddListener(login.OnClick_Play);
        LoginButton = Add<Button>("LoginButton");
        LoginButton.onClick.AddListener(login.OnClick_Login);

        Add<Terms>("Terms", terms => terms.UserTerms = Add<Text>("UserTerms"));
        Add<ShowPasswordInputFieldContent>("ShowPassword", show => show.passwordInputField = Add<InputField>("Password_InputField", field => field.contentType = InputField.ContentType.Password));
    }

    public static void BuildLoading()
    {
        // Its Start reads LoginClient and Dratelin_Net, which stay alive from the launcher because
        // they are kept across scene loads.
        Add<Dratelin_Net_Udp_Authenticator>("Dratelin_Net_Udp_Authenticator");
        Add<GameLoader>("GameLoader", loader =>
        {
            loader.splashImage = Add<Image>("Splash");
            loader.loadingProgressBar = Add<Slider>("LoadingProgressBar");
            loader.loadLevel = GameScene;
        });
    }

    /// <summary>
    /// With no login client the game world keeps the dictionaries asset of its inspector, and the
    /// offline player spawns.
    /// </summary>
    public static void BuildGame()
    {
        Add<GameWorld>("GameWorld", world => world.DataBase = LoadAsset<GameWorld_Dictionaries>("GameWorld_Dictionaries"));
        Add<SpawnManager>("SpawnManager", spawn =>
        {
            // A fresh template is created here, and it carries the player and network camera
            // prefabs to SpawnManager.
            spawn.GameObjectsDataBaseTemplate = ScriptableObject.CreateInstance<GameWorldObjectsDataBase>();
            spawn.GameObjectsDataBaseTemplate.globalUserPrefab = PlayerPrefab();
            spawn.GameObjectsDataBaseTemplate.NetworkCamera = NetworkCameraPrefab();
        });
        Add<Network_Container_Spawner>("Network_Container_Spawner");
        Transform spawnPoint = new GameObject("SpawnPoint").transform;
        // Players spawn at (0, 0, 5).
        spawnPoint.position = new Vector3(0, 0, 5);
        Add<User_Spawner_Handler>("User_Spawner_Handler", spawner => spawner.spawnPoint = spawnPoint);
        Add<Zone1Manager>("Zone1Manager");

        Camera camera = Add<Camera>("Main Camera");
        Canvas canvas = Add<Canvas>("Canvas", c => c.worldCamera = camera);
        // The panel is created with new rather than Add, and its GameObject starts active until it
        // is hidden below.
        Abilities_Menu_Ui_Panel abilitiesMenu = new Abilities_Menu_Ui_Panel { AbilitiesMenuPanel = new GameObject("AbilitiesMenuPanel"), slots = new List<Ability_Slot>() };
        abilitiesMenu.AbilitiesMenuPanel.transform.SetParent(canvas.transform);
        // 27 slots, each an Image object placed under the panel.
        for (int i = 0; i < 27; i++)
        {
            Image icon = Add<Image>("AbilitySlot" + i);
            icon.transform.SetParent(abilitiesMenu.AbilitiesMenuPanel.transform);
            abilitiesMenu.slots.Add(new Ability_Slot { abilityPower_imagee = icon });
        }
        // The menu is hidden only after every slot is parented, and Escape shows it.
        abilitiesMenu.AbilitiesMenuPanel.SetActive(false);
        // UiManager comes last, so its fields point at the finished canvas and menu.
        Add<UiManager>("UiManager", ui =>
        {
            ui.canvas = canvas;
            ui.abilities_Menu_Ui_Panel = abilitiesMenu;
        });
    }

    /// <summary>
    /// The player prefab: the user with its classes on the root, and the animated model with its
    /// bones below it.
    /// </summary>
    public static GameObject PlayerPrefab()
    {
        GameObject player = StandIn.NewPrefab("GlobalUser");
        player.AddComponent<GlobalUser>();
        player.AddComponent<Barbarian_Class>().BARBARIAN_CLASS_DATA = LoadAsset<GameClassTemplate>("Barbarian_Class");
        // Each named ability gets a blank sprite carrying the ability's name, which is the name
        // Program prints for a slot. Entries with an empty name are skipped.
        foreach (Ability_Slot ability in player.GetComponent<Barbarian_Class>().BARBARIAN_CLASS_DATA.Abilities)
        {
            if (!string.IsNullOrEmpty(ability.abilityName))
            {
                ability.abilityPower_sprite = StandIn.BlankSprite(ability.abilityName);
            }
        }
        player.AddComponent<Fighter_Class>();
        player.AddComponent<Ranger_Class>();
        player.AddComponent<NavMeshAgent>();
        player.AddComponent<Aim>();

        GameObject model = StandIn.NewPrefab("Model");
        model.transform.SetParent(player.transform);
        // The Animator is given an Avatar, and HashIDs on the same object computes its hashes when
        // it wakes.
        model.AddComponent<Animator>().avatar = new Avatar();
        model.AddComponent<HashIDs>();
        // A LeftToes child is created under the model.
        StandIn.NewPrefab("LeftToes").transform.SetParent(model.transform);
        return player;
    }

    public static GameObject NetworkCameraPrefab()
    {
        GameObject networkCamera = StandIn.NewPrefab("NetworkCamera");
        networkCamera.AddComponent<Camera>();
        networkCamera.AddComponent<NetworkCamera>();
        return networkCamera;
    }
}
