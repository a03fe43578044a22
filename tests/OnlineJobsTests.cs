/*
 * Exercises a logged-in client talking to a game server over loopback: login, content updates,
 * saving and loading, the loading scene, spawning and the network traffic of play. Each test gets
 * a server started by the constructor; RestartServer swaps it for one built from edited data, and
 * Scenes takes the new ports so later launcher builds connect to it. Other players are Peer
 * instances that log in and spawn through the same server, which lets a test watch what the client
 * sends and feed it input. Waiting uses RunUntil on a condition or a fixed number of Frames,
 * sometimes with a given time step.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using IxvaVo;
using IxvaVo.GameContent;
using MelvoLor;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// The jobs of a logged-in client talking to the server stand-in over loopback.
/// </summary>
public class OnlineJobsTests : GameTest
{
    /// <summary>
    /// xUnit builds a new instance of the class for every test, so each test gets its own server.
    /// </summary>
    public OnlineJobsTests()
    {
        StartServer();
    }

    /// <summary>
    /// Dictionaries held by the launcher's update manager, where downloaded and saved world content
    /// ends up.
    /// </summary>
    static GameWorld_Dictionaries Data { get { return Launcher_Update_Manager._Script.gameWorld_Dictionaries; } }

    /// <summary>
    /// The server stand-in again, on the given data.
    /// </summary>
    void RestartServer(JObject data)
    {
        server.Dispose();
        // A unique temp file name keeps one test's data from overwriting another's.
        string path = Path.Combine(Path.GetTempPath(), "server-" + System.Guid.NewGuid().ToString("N") + ".json");
        File.WriteAllText(path, data.ToString());
        server = new GameServer.Server(path);
        server.Start(0, 0);
        // Copies the ports the new server reports into Scenes so that later launcher builds reach
        // it.
        Scenes.TcpPort = server.TcpPort;
        Scenes.UdpPort = server.UdpPort;
    }

    static JObject ServerData()
    {
        // Base server content shipped beside the test binaries; tests edit a parsed copy and pass
        // it to RestartServer.
        return JObject.Parse(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "ServerData.json")));
    }

    [Fact]
    public void Login_gets_the_users_ID_and_caches_it_and_a_refused_login_shows_the_message()
    {
        LogIn("Alice", "alice@example.com");
        // A successful login stores a 32-character ID, copies it into the entity's identity and
        // caches the e-mail in PlayerPrefs.
        Assert.Equal(32, LoginClient._Script.CurrentUser_UniqueID.Length);
        Assert.Equal("Alice", LoginClient._Script.CurrentUser_NAME);
        Assert.Equal(LoginClient._Script.CurrentUser_UniqueID, LoginClient._Script._Entity.IdentityData.ID);
        Assert.Equal("alice@example.com", PlayerPrefs.GetString("Email"));

        StandIn.Reset();
        Scenes.BuildLauncher();
        Frames(1);
        // The name is cleared after the cache has filled it, so the login goes out without a name.
        LoginClient._Script.loginUserName_InputField.text = "";
        Scenes.LoginButton.onClick.Invoke();
        Assert.True(RunUntil(() => LoginClient._Script.loginErrorAlert.text == "Name and e-mail are required"));
        // After the refusal the ID stays empty.
        Assert.Equal("", LoginClient._Script.CurrentUser_UniqueID);
    }

    [Fact]
    public void Major_update_installs_each_NPCs_own_quests_and_enables_Play()
    {
        JObject data = ServerData();
        ((JArray)data["npcs"]).Add(JObject.FromObject(new { id = "Garyx", quest = new { _id = "1.2", title = "Flames", lore = "", summary = "", task = new object[0] } }));
        RestartServer(data);
        LogIn("Alice", "alice@example.com");
        // Waits until both NPCs are installed with exactly one quest each, which shows each NPC
        // receives only its own quest.
        Assert.True(RunUntil(() => Data.GameWorld_NPCEntities_Dictionary.Count == 2 && Data.GameWorld_NPCEntities_Dictionary.Values.All(npc => npc.IdentityData.Quests.Count == 1)));
        Quest quest = Data.GameWorld_NPCEntities_Dictionary["Deva"].IdentityData.Quests[0];
        // The quest ID is split into chapter and page, both "1" here.
        Assert.Equal("1", quest.Chapter);
        Assert.Equal("1", quest.Page);
        Assert.Equal("First Steps", quest.Title);
        Assert.Equal("Flames", Data.GameWorld_NPCEntities_Dictionary["Garyx"].IdentityData.Quests[0].Title);
        Assert.Equal("NPC", Data.GameWorld_NPCEntities_Dictionary["Deva"].IdentityData.TYPE);
        // Installed updates are recorded under their version key.
        Assert.True(Data.gameUpdates.ContainsKey("1.0.0"));
    }

    [Fact]
    public void Patch_update_enables_nothing()
    {
        JObject data = ServerData();
        // With the server's version set to 1.0.0, the login is handled as a patch.
        data["game_version"] = "1.0.0";
        RestartServer(data);
        Scenes.BuildLauncher();
        Frames(1);
        // Capture starts before the login so that the patch message is caught.
        StringWriter log = CaptureLog();
        LoginClient._Script.loginUserName_InputField.text = "Alice";
        LoginClient._Script.loginUserEmail_InputField.text = "alice@example.com";
        Scenes.LoginButton.onClick.Invoke();
        Assert.True(RunUntil(() => log.ToString().Contains("Start ienum for patch")));
        Assert.False(LoginClient._Script.PlayButton_.interactable);
        // A patch leaves Play disabled and installs no NPCs.
        Assert.Empty(Data.GameWorld_NPCEntities_Dictionary);
    }

    [Fact]
    public void Quit_saves_the_NPCs_and_the_next_start_loads_them_and_updates_their_tasks()
    {
        LogIn("Alice", "alice@example.com");
        Assert.True(RunUntil(() => Data.GameWorld_NPCEntities_Dictionary.Count == 1 && Data.GameWorld_NPCEntities_Dictionary["Deva"].IdentityData.Quests.Count == 1));
        StandIn.Quit();
        // Quitting saves the whole dictionaries under one PlayerPrefs key, and the saved text
        // includes the NPC's ID.
        Assert.Contains("Deva", PlayerPrefs.GetString("GameWorld_Dictionaries"));

        StandIn.Reset();
        LogIn("Alice", "alice@example.com");
        // Read right after the second login, with no wait, so the NPC must come from the saved
        // data.
        Entity deva = Data.GameWorld_NPCEntities_Dictionary["Deva"];
        Assert.Equal("First Steps", deva.IdentityData.Quests[0].Title);
        // The task list is filled only later from the server: one key-press task whose four keys
        // keep their order.
        Assert.True(RunUntil(() => deva.IdentityData.Quests[0].task.Count == 1));
        Task task = deva.IdentityData.Quests[0].task[0];
        Assert.Equal(TaskTypeEnum.key_press, task.type);
        Assert.Equal("Press W, A, S and D to move", task.textLines);
        Assert.Equal(new[] { "W", "A", "S", "D" }, task.keyCode_listener.taskActionKeys.Select(k => k.keyToBePressed));
    }

    [Fact]
    public void Play_loads_the_loading_scene_which_downloads_the_documents_and_loads_the_game()
    {
        LogIn("Alice", "alice@example.com");
        LoginClient._Script.PlayButton_.onClick.Invoke();
        Frames(1);
        // One frame after Play, the loading scene is active.
        Assert.Equal(Scenes.Loading, SceneManager.GetActiveScene().name);

        // Waits in 0.1 time steps until loading finishes and the game scene is active.
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == Scenes.GameScene, 0.1f));
        LivingEntity_DataBaseTemplate identity = LoginClient._Script._Entity.IdentityData;
        // The downloaded documents set an empty item list, soul z -6, and a body at z 3 with
        // rotation y 90 in zone 1.
        Assert.Equal("[]", identity.Inventory.ITEMSID_Array);
        Assert.Equal(-6f, identity.Character.GameWorld_Location.SOUL_LOCATION.position.z);
        Assert.Equal(3f, identity.Character.GameWorld_Location.BODY_LOCATION.position.z);
        Assert.Equal(90f, identity.Character.GameWorld_Location.BODY_LOCATION.rotation.y);
        Assert.Equal(1f, identity.Character.GameWorld_Location.BODY_LOCATION.Zone_Number);
    }

    [Fact]
    public void Loading_stops_when_UDP_authentication_times_out()
    {
        LogIn("Alice", "alice@example.com");
        // An ID the server does not know makes UDP authentication fail.
        LoginClient._Script.CurrentUser_UniqueID = "unknown";
        LoginClient._Script.PlayButton_.onClick.Invoke();
        Frames(200, 0.05f);
        Assert.True(Dratelin_Net_Udp_Authenticator._Script.isConnectionTimeOut);
        Assert.Equal(Scenes.Loading, SceneManager.GetActiveScene().name);
        // After the timeout the client stays in the loading scene and the inventory text is never
        // filled.
        Assert.Equal("", LoginClient._Script._Entity.IdentityData.Inventory.ITEMSID_Array);
    }

    [Fact]
    public void Online_user_spawns_at_its_body_location_and_tells_the_server()
    {
        using Peer bob = Peer.Connect(server);
        // The other player spawns first, so it is already online to receive the spawn message for
        // the new user.
        bob.Play("Bob");
        GlobalUser alice = Play("Alice", "alice@example.com");
        // The device user is placed at its body location (2, 0, 3), turned to 90 degrees.
        Assert.Equal(new Vector3(2, 0, 3), alice.transform.position);
        Assert.Equal(90f, alice.transform.eulerAngles.y, 3);
        Assert.True(alice.isDeviceUser && alice.isConnected && alice.isSpawn_Completed);
        Assert.Equal("Alice", (string)bob.Receive("Spawn_User")["Entity_USER_ACCOUNT_NAME"]);
    }

    [Fact]
    public void Remote_players_spawn_and_are_pooled_on_disconnect_and_reused()
    {
        GlobalUser alice = Play("Alice", "alice@example.com");
        Peer bob = Peer.Connect(server);
        string bobID = bob.Play("Bob");
        // Remote users arrive through the server and are stored by their ID.
        Assert.True(RunUntil(() => Data.GameWorld_UsersEntities_Dictionary.ContainsKey(bobID)));
        GlobalUser remote = Data.GameWorld_UsersEntities_Dictionary[bobID].thisGlobalUser;
        Assert.Equal("Bob", remote.name);
        Assert.False(remote.isDeviceUser);
        Assert.Equal(new Vector3(2, 0, 3), remote.transform.position);

        // Closing the peer's sockets disconnects it.
        bob.Dispose();
        // The remote user is deactivated, marked disconnected and has its listener stopped, so it
        // is kept rather than destroyed.
        Assert.True(RunUntil(() => !remote.gameObject.activeSelf));
        Assert.False(remote.isConnected);
        Assert.True(remote._Entity._Network_Listener.stopUpdating);

        using Peer carol = Peer.Connect(server);
        string carolID = carol.Play("Carol");
        Assert.True(RunUntil(() => Data.GameWorld_UsersEntities_Dictionary.ContainsKey(carolID)));
        // The next player to join reuses the same pooled GlobalUser, which is active and connected
        // again.
        Assert.Same(remote, Data.GameWorld_UsersEntities_Dictionary[carolID].thisGlobalUser);
        Assert.True(remote.gameObject.activeSelf && remote.isConnected);
    }

    [Fact]
    public void Keys_go_into_the_packet_and_walk_run_and_animate_the_character()
    {
        GlobalUser alice = Play("Alice", "alice@example.com");
        StandIn.PressKey(KeyCode.W);
        Frames(30);
        DratelinNet_UDP_GlobalUserInput_Packet packet = alice.device_User_KeyBoard_Mouse_Input.inputCache;
        // Holding W sets the vertical axis to 1 in the packet, while ability 0 stays 0.
        Assert.Equal(1f, packet.KB_HV[1]);
        Assert.Equal(0f, packet.abilities[0]);
        Vector3 walked = alice.transform.position - new Vector3(2, 0, 3);
        Assert.True(walked.magnitude > 0.3f);
        Assert.Equal(0f, alice.transform.position.y);
        // The packet position is the transform's x rounded to three decimals, for example 2.12345
        // becomes 2.123.
        Assert.Equal(Mathf.Round(alice.transform.position.x * 1000) / 1000, packet.pos[0]);
        // Walking puts the movement speed parameter between 0.3 and 0.5.
        Assert.InRange(alice.animator.GetFloat(alice.hashIDs.freeLocomotion_State_MovementSpeed_Float), 0.3f, 0.5f);

        StandIn.PressKey(KeyCode.LeftShift);
        Vector3 before = alice.transform.position;
        Frames(30);
        // With Shift held, the same 30 frames cover more than twice the walking distance.
        Assert.True((alice.transform.position - before).magnitude > 2 * walked.magnitude);

        StandIn.ReleaseKey(KeyCode.LeftShift);
        StandIn.PressKey(KeyCode.R);
        StandIn.MoveMouse(0.1234f, -0.5678f);
        Frames(1);
        // R sets ability slot 0 to 1.
        Assert.Equal(1f, alice.device_User_KeyBoard_Mouse_Input.inputCache.abilities[0]);
        // Mouse deltas are rounded to two decimals: 0.1234 becomes 0.12 and -0.5678 becomes -0.57.
        Assert.Equal(new[] { 0.12f, -0.57f }, alice.device_User_KeyBoard_Mouse_Input.inputCache.Mouse);
    }

    [Fact]
    public void Camera_turns_with_the_mouse_and_the_keys_walk_relative_to_it()
    {
        GlobalUser alice = Play("Alice", "alice@example.com");
        StandIn.PressKey(KeyCode.W);
        StandIn.PressKey(KeyCode.D);
        Frames(50);
        // W with D turns the character to about 135 degrees, and it stays there with further
        // frames.
        Assert.InRange(alice.transform.eulerAngles.y, 134f, 136f);
        Frames(50);
        Assert.InRange(alice.transform.eulerAngles.y, 134f, 136f);

        StandIn.ReleaseKey(KeyCode.D);
        StandIn.MoveMouse(90, 0);
        Frames(1);
        // A horizontal mouse move of 90 turns the camera to 180 degrees within one frame.
        Assert.Equal(180f, alice._NetworkCamera.transform.eulerAngles.y, 3);
        Frames(50);
        // With only W held, the character turns to face the camera's new heading of about 180
        // degrees.
        Assert.InRange(alice.transform.eulerAngles.y, 179f, 181f);

        StandIn.MoveMouse(0, -1000);
        Frames(1);
        // A very large downward move clamps the camera pitch at 85.
        Assert.Equal(85f, alice._NetworkCamera.pitch);
    }

    [Fact]
    public void Fighter_moves_with_heavy_movement_and_raises_the_shield_in_combat()
    {
        LogIn("Alice", "alice@example.com");
        // The class is changed after login but before Play, so the spawned player is a Fighter.
        LoginClient._Script._Entity.IdentityData.Character.Identity.CLASS = GameClassName.Fighter;
        LoginClient._Script.PlayButton_.onClick.Invoke();
        Assert.True(RunUntil(() => GameWorld._Script != null && GameWorld._Script.DataBase.GameWorld_UsersEntities_Dictionary.Count == 1, 0.1f));
        GlobalUser alice = GameWorld._Script.DataBase.GameWorld_UsersEntities_Dictionary.Values.First().thisGlobalUser;
        // The combat flag is set directly so that the shield input takes effect.
        alice._Entity.IdentityData.User_Status.Combat_Status.is_InCombat = true;
        StandIn.PressKey(KeyCode.W);
        StandIn.PressMouseButton(1);
        Frames(30);
        Assert.True(alice.animator.GetBool("isInCombat"));
        Assert.True(alice.animator.GetBool("isShieldUp"));
        Assert.Equal(1f, alice.animator.GetFloat("Vertical"));
        // In combat the Fighter still walks forward with W while the shield is up.
        Assert.True((alice.transform.position - new Vector3(2, 0, 3)).magnitude > 0.3f);

        StandIn.ReleaseMouseButton(1);
        Frames(1);
        Assert.False(alice.animator.GetBool("isShieldUp"));
    }

    [Fact]
    public void Rage_plays_for_its_length_and_refuses_a_recast()
    {
        GlobalUser alice = Play("Alice", "alice@example.com");
        Animator animator = alice.animator;
        StandIn.PressKey(KeyCode.R);
        Frames(1);
        Barbarian_Class barbarian = alice._Barbarian_Class;
        Assert.True(barbarian.rage.isCasting);
        // Pressing R starts Rage and puts its state on animator layer 9.
        Assert.Equal("Ability_Rage", animator.GetCurrentState(9));
        float castEnd = barbarian.rage.animation_castEndTime;

        StandIn.ReleaseKey(KeyCode.R);
        Frames(10);
        StandIn.PressKey(KeyCode.R);
        Frames(1);
        // A second press 10 frames later leaves the end time unchanged, so a recast during casting
        // is refused.
        Assert.Equal(castEnd, barbarian.rage.animation_castEndTime);

        Frames(50);
        Assert.False(barbarian.rage.isCasting);
        // After 50 more frames casting is over and layer 9 is back in "New State".
        Assert.Equal("New State", animator.GetCurrentState(9));
    }

    [Fact]
    public void Inputs_go_out_in_batches_of_four_with_sequence_numbers_and_the_answer_gives_the_round_trip()
    {
        using Peer bob = Peer.Connect(server);
        string bobID = bob.Play("Bob");
        GlobalUser alice = Play("Alice", "alice@example.com");
        StandIn.PressKey(KeyCode.W);
        // Waits in 0.02 time steps for the first sequence number after W is pressed.
        RunUntil(() => alice._Network_Manager.sendQueue_SequenceNumber == 1, 0.02f);
        Newtonsoft.Json.Linq.JObject snapShot = bob.ReceiveUdp("SnapShot");
        // The other player receives a snapshot holding the sender's ID and a batch size of 4.
        Assert.Equal(4, (int)snapShot["SnapShot_Array"][1]["PosH_Sz"]);
        Assert.Equal(alice.device_User_KeyBoard_Mouse_Input.inputCache._id, (string)snapShot["SnapShot_Array"][0]);

        // The ping gets its answer and pinging stops.
        Assert.True(RunUntil(() => alice._Network_Manager.PONG, 0.02f));
        Assert.False(alice._Network_Manager.Pinging);
        Assert.True(RunUntil(() => alice._Network_Manager.sendQueue_SequenceNumber == 11, 0.1f));
        // Sequence numbers climb to 11 and then start again at 1.
        Assert.True(RunUntil(() => alice._Network_Manager.sendQueue_SequenceNumber == 1, 0.1f));
    }

    [Fact]
    public void Remote_users_move_along_the_snapshots_positions()
    {
        GlobalUser alice = Play("Alice", "alice@example.com");
        using Peer bob = Peer.Connect(server);
        string bobID = bob.Play("Bob");
        Assert.True(RunUntil(() => Data.GameWorld_UsersEntities_Dictionary.ContainsKey(bobID)));
        for (int i = 0; i < 4; i++)
        {
            // Four input packets, numbered 0 to 3 in one sequence, each move z one step on from 3.
            bob.SendUdp(new { event_name = "GlobalUserInput", _id = bobID, SeqNo = 1, PkgNo = i, PkgSz = 4, pos = new[] { 2f, 0f, 3f + i }, rot = new[] { 0f, 0f, 0f } });
        }
        Transform remote = Data.GameWorld_UsersEntities_Dictionary[bobID].transform;
        // The remote user ends at the last packet's position, z 6.
        Assert.True(RunUntil(() => remote.position == new Vector3(2, 0, 6)));
    }

    [Fact]
    public void Quest_1_1_sets_the_zone_quest_and_the_game_book_quest_giver()
    {
        // Capture starts before Play so that the game book's message is caught.
        StringWriter log = CaptureLog();
        Play("Alice", "alice@example.com");
        // Entering the zone sets quest 1.1 as the current quest.
        Assert.True(RunUntil(() => Zone1Manager._Script.currentQuestID == "1.1"));
        Frames(2);
        // Two frames later the game book logs the quest giver for 1.1, as in the offline test.
        Assert.Contains("DevaReady to give quest", log.ToString());
    }
}
