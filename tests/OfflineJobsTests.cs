/*
 * Exercises the parts of the client that run with no server connection: launcher widgets, the
 * offline game scene and its components. Tests either add one component through Scenes.Add, with a
 * setup callback that wires its references before any frame runs, or build a whole scene and step
 * it with Frames. Keyboard and mouse input comes from StandIn press and release calls. Where a
 * test needs a second run of the game, StandIn.Reset followed by a rebuild plays that part.
 * SpawnOffline is the shared entry to the offline player.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using IxvaVo;
using IxvaVo.GameContent;
using Xunit;

/// <summary>
/// The jobs that work without the server: launcher pieces, the offline game scene and its parts.
/// </summary>
public class OfflineJobsTests : GameTest
{
    /// <summary>
    /// Builds the game scene, lets one frame pass so the offline player is spawned, then looks that
    /// player up in the world's user dictionary by the spawn manager's offline ID and returns its
    /// GlobalUser.
    /// </summary>
    static GlobalUser SpawnOffline()
    {
        Scenes.BuildGame();
        Frames(1);
        return GameWorld._Script.DataBase.GameWorld_UsersEntities_Dictionary[SpawnManager._Script.offlinePlayerID].thisGlobalUser;
    }

    [Fact]
    public void Terms_start_writes_the_launcher_notice()
    {
        // The Text is created inside the setup callback so Terms already holds it when its first
        // frame runs; only the fixed prefix and the legal-terms part are checked, not the version
        // value.
        Terms terms = Scenes.Add<Terms>("Terms", t => t.UserTerms = Scenes.Add<Text>("UserTerms"));
        Frames(1);
        Assert.StartsWith("Launcher Version: ", terms.UserTerms.text);
        Assert.Contains("| Legal Terms: https://", terms.UserTerms.text);
    }

    [Fact]
    public void Cached_login_is_seen_by_the_next_run_until_it_is_deleted()
    {
        Scenes.BuildLauncher();
        Frames(1);
        LoginClient._Script.login_Cache.SaveUserName_SaveUserEmail("Alice", "alice@example.com");

        // Reset plus a rebuild plays a second launch, which must fill both fields from what the
        // first launch saved.
        StandIn.Reset();
        Scenes.BuildLauncher();
        Frames(1);
        Login_Cache cache = LoginClient._Script.login_Cache;
        Assert.Equal("Alice", LoginClient._Script.loginUserName_InputField.text);
        Assert.Equal("alice@example.com", cache.playerEmailInputField.text);

        // Deleting alone leaves the fields as they are, so the fetch is run again to show that a
        // reload after deletion gives empty strings.
        cache.DeleteAll_User_Pref_Data();
        cache._Fetch_All_Cached_Login_Data();
        Assert.Equal("", LoginClient._Script.loginUserName_InputField.text);
        Assert.Equal("", cache.playerEmailInputField.text);
    }

    [Fact]
    public void Show_password_makes_the_field_plain_text()
    {
        // The field starts as Password so the click has a content type to change.
        ShowPasswordInputFieldContent show = Scenes.Add<ShowPasswordInputFieldContent>("ShowPassword", s => s.passwordInputField = Scenes.Add<InputField>("Password", f => f.contentType = InputField.ContentType.Password));
        show.OnClick_showPassword();
        Assert.Equal(InputField.ContentType.Standard, show.passwordInputField.contentType);
    }

    [Fact]
    public void Offline_player_spawns_at_the_spawn_point_as_a_Barbarian_and_keeps_a_given_class()
    {
        GlobalUser user = SpawnOffline();
        Assert.Equal("Offline_Player", user.name);
        // The offline player is placed at the spawn point (0, 0, 5), is a device user, has
        // finished spawning and is not connected.
        Assert.Equal(new Vector3(0, 0, 5), user.transform.position);
        Assert.True(user.isDeviceUser && user.isSpawn_Completed && !user.isConnected);
        Assert.Equal(0.5f, user.characterController.height);
        Assert.NotNull(user._NetworkCamera);
        Assert.Same(user, user._Aim.thisGlobalUser);
        // Offline spawning creates no network listener for the player's entity.
        Assert.Null(user._Entity._Network_Listener);
        Assert.Equal(GameClassName.Barbarian, user._Entity.IdentityData.Character.Identity.CLASS);

        StandIn.Reset();
        Scenes.BuildGame();
        // The prefab's class is changed after the scene is built but before the frame that spawns
        // the player, so the player comes out as a Fighter; the spawn keeps the class it is given
        // rather than always setting Barbarian.
        SpawnManager._Script.GameObjectsDataBaseTemplate.globalUserPrefab.GetComponent<Entity>().IdentityData.Character.Identity.CLASS = GameClassName.Fighter;
        Frames(1);
        Assert.Equal(GameClassName.Fighter, GameWorld._Script.DataBase.GameWorld_UsersEntities_Dictionary[SpawnManager._Script.offlinePlayerID].IdentityData.Character.Identity.CLASS);
    }

    [Fact]
    public void Game_book_reports_a_quest_giver_only_once_quest_1_1_names_one()
    {
        SpawnOffline();
        // Capture starts after spawning so that only the two lookups below reach the log.
        StringWriter log = CaptureLog();
        GameWorld._Script.DataBase.NeverRage_Game_Book.Get_Chapter_NPC_Name_ID("1.2");
        Frames(3);
        // Chapter 1.2 writes no quest-giver message even after three frames.
        Assert.DoesNotContain("Ready to give quest", log.ToString());
        GameWorld._Script.DataBase.NeverRage_Game_Book.Get_Chapter_NPC_Name_ID("1.1");
        Frames(1);
        // For 1.1 the giver's name is printed directly in front of the message, hence the joined
        // text.
        Assert.Contains("DevaReady to give quest", log.ToString());
    }

    [Fact]
    public void Ability_slot_gives_its_key_only_for_its_own_ability()
    {
        Ability_Slot rage = new Ability_Slot { abilityName = "Rage", key = KeyCode.R };
        // Click returns the slot's key only when the name matches the slot's ability; any other
        // name gives KeyCode.None.
        Assert.Equal(KeyCode.R, rage.Click("Rage"));
        Assert.Equal(KeyCode.None, rage.Click("Sprint"));
    }

    [Fact]
    public void Key_task_completes_once_every_key_is_pressed_and_resets()
    {
        Task_KeyCode_Listener task = new Task_KeyCode_Listener { taskActionKeys = new[] { new TaskActionKey { keyToBePressed = "W" }, new TaskActionKey { keyToBePressed = "A" } } };
        // Trace: W marks the first key, so the task is incomplete; X matches no key; A marks the
        // last one and reports completed; the next A starts a new round and is incomplete again.
        Assert.Equal("task_incomplete", task.KeyCheck("W"));
        Assert.Equal("task_incomplete", task.KeyCheck("X"));
        Assert.Equal("task_completed", task.KeyCheck("A"));
        Assert.Equal("task_incomplete", task.KeyCheck("A"));

        task.Reset_Keys_Completion_Status_InArray();
        // After an explicit reset every key's isDone is 0.
        Assert.All(task.taskActionKeys, key => Assert.Equal(0, key.isDone));

        // With isPasscodeArray set to 1, a matching W no longer marks the first key.
        task.isPasscodeArray = 1;
        task.KeyCheck("W");
        Assert.Equal(0, task.taskActionKeys[0].isDone);
    }

    /// <summary>
    /// Reads through UiManager on each use, so after a rebuild it gives the current scene's panel.
    /// </summary>
    static Abilities_Menu_Ui_Panel Menu { get { return UiManager._Script.abilities_Menu_Ui_Panel; } }

    /// <summary>
    /// The key is held for exactly one frame and then released, so each call counts as one press of
    /// Escape.
    /// </summary>
    static void PressEscape()
    {
        StandIn.PressKey(KeyCode.Escape);
        Frames(1);
        StandIn.ReleaseKey(KeyCode.Escape);
    }

    [Fact]
    public void Escape_toggles_the_abilities_menu_with_the_Barbarian_icons_and_back_and_drag_reach_it()
    {
        SpawnOffline();
        GameObject panel = Menu.AbilitiesMenuPanel;
        PressEscape();
        Assert.True(panel.activeSelf);
        // For a Barbarian, slot 0 shows Rage and slot 26 shows Sprint, while slot 2 gets no icon.
        Assert.Equal("Rage", Menu.slots[0].abilityPower_imagee.sprite.name);
        Assert.Equal("Sprint", Menu.slots[26].abilityPower_imagee.sprite.name);
        Assert.Null(Menu.slots[2].abilityPower_imagee.sprite);

        PressEscape();
        Assert.False(panel.activeSelf);
        // Opens the menu again so that the back button has an open panel to close.
        PressEscape();
        UiManager._Script.onClick_AbilitiesMenu_Back_Button();
        Assert.False(panel.activeSelf);

        // Dragging moves the panel to the pointer position with z 0, here while the panel is
        // closed.
        UiManager._Script.onMouseDrag_AbilitiesMenu(new PointerEventData(null) { position = new Vector2(120, 40) });
        Assert.Equal(new Vector3(120, 40, 0), panel.transform.position);
    }

    [Fact]
    public void Abilities_menu_leaves_the_icons_of_a_class_with_too_few_abilities()
    {
        GlobalUser user = SpawnOffline();
        // Removing ability 26 leaves the class short of the menu's slots; the menu still opens,
        // but slot 0 is left without an icon.
        user.GetComponent<Barbarian_Class>().BARBARIAN_CLASS_DATA.Abilities.RemoveAt(26);
        PressEscape();
        Assert.True(Menu.AbilitiesMenuPanel.activeSelf);
        Assert.Null(Menu.slots[0].abilityPower_imagee.sprite);
    }

    [Fact]
    public void Damage_numbers_show_on_free_texts_and_are_reused_once_all_are_used()
    {
        PopUpText_Manager manager = Scenes.Add<PopUpText_Manager>("PopUps", m => m.PopUpText_Objects = new[] { Scenes.Add<Text>("Damage1").gameObject, Scenes.Add<Text>("Damage2").gameObject });
        // The pool parent is a child of the manager; after the first frame both pooled texts start
        // hidden.
        Scenes.Add<PopUpText_Ref_Parent>("Pool").transform.SetParent(manager.transform);
        Frames(1);
        Assert.False(manager.PopUpText_Objects[0].activeSelf);

        // The first call takes the first hidden text and shows the amount with a minus sign in the
        // given colour: 12.5 gives "-12.5" and 3 gives "-3"; the second text stays hidden until
        // the next call.
        manager.ShowPopUpText(12.5f, Color.red);
        Text first = manager.PopUpText_Objects[0].GetComponent<Text>();
        Assert.True(first.gameObject.activeSelf);
        Assert.Equal("-12.5", first.text);
        Assert.Equal(Color.red, first.color);
        Assert.False(manager.PopUpText_Objects[1].activeSelf);

        manager.ShowPopUpText(3, Color.white);
        Assert.Equal("-3", manager.PopUpText_Objects[1].GetComponent<Text>().text);
        Frames(1);
        // One frame later both texts are hidden again, the out-of-queue count is back to 0 and the
        // text sits under the pool parent.
        Assert.False(first.gameObject.activeSelf || manager.PopUpText_Objects[1].activeSelf);
        Assert.Equal(0, manager.PopUpText_OutOfQue_Count);
        Assert.Same(manager.PopUpText_Ref_Parent, first.transform.parent);

        manager.ShowPopUpText(1, Color.white);
        manager.ShowPopUpText(2, Color.white);
        // Texts hidden from outside the manager still bring the count back to 0 after a frame.
        first.gameObject.SetActive(false);
        manager.PopUpText_Objects[1].SetActive(false);
        Frames(1);
        Assert.Equal(0, manager.PopUpText_OutOfQue_Count);
    }

    [Fact]
    public void Network_container_spawner_builds_its_containers_once()
    {
        // The containers exist as soon as the component is added, with the global user container
        // nested under NetworkContainers; a second spawner disables itself, so only one set is
        // built.
        Network_Container_Spawner spawner = Scenes.Add<Network_Container_Spawner>("Containers");
        Assert.Equal("NetworkContainers", spawner.NetworkContainers.name);
        Assert.Same(spawner.NetworkContainers.transform, spawner.GlobalUserContainer.transform.parent);
        Assert.Equal("DeviceUserContainer", spawner.DeviceUserContainer.name);
        Assert.False(Scenes.Add<Network_Container_Spawner>("Copy").enabled);
    }

    [Fact]
    public void Ai_names_itself_detects_nodes_and_finds_paths()
    {
        // One node is placed at the origin; the detection checks below measure distances to it.
        NodeContainer nodes = Scenes.Add<NodeContainer>("Nodes", n => n.Nodes = new[] { new GameObject("Node") });
        AiEntity ai = Scenes.Add<AiEntity>("Ai");
        ai.gameObject.AddComponent<Ai>();
        // The Ai component and a child Animator are added before the first frame so the AiEntity
        // can find them when it starts.
        new GameObject("Body").AddComponent<Animator>().transform.SetParent(ai.transform);
        ai.setAi_ID("ai-1");
        ai.setAi_Name("Hound");
        ai.DataBase.Patrol = true;
        Assert.Equal("ai-1", ai.DataBase.id);
        Assert.Equal("Hound", ai.Ai_Name);

        ai.transform.position = new Vector3(0, 0, 3);
        Frames(1);
        Animator animator = ai.GetComponentInChildren<Animator>();
        // At 3 units from the node the patrol flag is set.
        Assert.True(animator.GetBool("isPatroling"));
        ai.transform.position = new Vector3(0, 0, 0.4f);
        Frames(1);
        // At 0.4 units from the node the patrol flag is cleared.
        Assert.False(animator.GetBool("isPatroling"));

        Transform target = new GameObject("Target").transform;
        target.position = new Vector3(4, 0, 2);
        AiPathFinder finder = ai.GetComponent<AiPathFinder>();
        finder.Patrol(target);
        // Patrol and Chase both set the NavMeshAgent's destination to the target's current
        // position.
        Assert.Equal(target.position, finder.navAgent.destination);
        target.position = new Vector3(-1, 0, 0);
        finder.Chase(target);
        Assert.Equal(target.position, ai.GetComponent<NavMeshAgent>().destination);
        Assert.Same(ai.GetComponent<Ai>(), finder.thisAi);

        // Each manager exposes the instance that was added as its static script.
        Assert.Same(nodes, NodeContainer._Script);
        AiAgroManager agro = Scenes.Add<AiAgroManager>("Agro");
        Assert.Same(agro, AiAgroManager.ManagerScript);
    }

    [Fact]
    public void Tutorial_dialogue_fills_its_lines()
    {
        Zone1_Intro_DialogueTemplate dialogue = Scenes.Add<Zone1_Intro_DialogueTemplate>("Dialogue");
        // The dialogue lines are already filled in when the component is added.
        Assert.StartsWith("Use WASD to move", dialogue.MovementInstruction1);
        Assert.Equal("I am Garyx, The Guardian Angel of Flames", dialogue.GuardianEmber_TutorialText2);
        Assert.Same(dialogue, Zone1_Intro_DialogueTemplate._Script);

        Zone1_Intro_DialogueTemplate copy = Scenes.Add<Zone1_Intro_DialogueTemplate>("Copy");
        dialogue.gameObject.SetActive(false);
        dialogue.gameObject.SetActive(true);
        Frames(1);
        // A second copy is destroyed within a frame, while the first survives being disabled and
        // enabled again and stays the static instance.
        Assert.True(dialogue != null && copy == null);
        Assert.Same(dialogue, Zone1_Intro_DialogueTemplate._Script);
    }

    [Fact]
    public void Heavy_movement_component_turns_keys_into_animator_values_and_the_shield()
    {
        Animator animator = Scenes.Add<Animator>("Fighter");
        HeavyMovementAnimations heavy = animator.gameObject.AddComponent<HeavyMovementAnimations>();
        // cameraT is private, so reflection gives it a fresh transform and movement does not
        // depend on a scene camera.
        typeof(HeavyMovementAnimations).GetField("cameraT", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(heavy, new GameObject("Camera").transform);
        StandIn.PressKey(KeyCode.W);
        StandIn.PressMouseButton(1);
        Frames(1);
        Assert.True(animator.GetBool("isInCombat"));
        Assert.Equal(1f, animator.GetFloat("Vertical"));
        // W gives Vertical 1 and sets the combat flag, and holding the right mouse button raises
        // the shield.
        Assert.True(animator.GetBool("isShieldUp"));

        StandIn.ReleaseKey(KeyCode.W);
        StandIn.PressKey(KeyCode.D);
        StandIn.ReleaseMouseButton(1);
        Frames(1);
        Assert.Equal(0f, animator.GetFloat("Vertical"));
        Assert.Equal(1f, animator.GetFloat("Horizontal"));
        // Moving from W to D gives Vertical 0 and Horizontal 1, and releasing the button lowers
        // the shield.
        Assert.False(animator.GetBool("isShieldUp"));
    }

    [Fact]
    public void Entity_creates_its_listener_for_a_user_and_marks_the_left_toes_once_spawned()
    {
        Entity loose = Scenes.Add<Entity>("Loose");
        loose.Initialize_Network_Listener();
        // An Entity that belongs to no user gets no listener.
        Assert.Null(loose._Network_Listener);

        GlobalUser user = SpawnOffline();
        user._Entity.Initialize_Network_Listener();
        // For the spawned user a listener is created and starts out not stopped.
        Assert.False(user._Entity._Network_Listener.stopUpdating);

        user._Entity.Find_Avatar_Anatomy_Property_Transform();
        // Called twice, yet the left toes carry only one BONE child, and it sits at the toe's
        // position.
        user._Entity.Find_Avatar_Anatomy_Property_Transform();
        Transform toes = user.animator.GetBoneTransform(HumanBodyBones.LeftToes);
        Assert.Equal(1, toes.childCount);
        Assert.Equal("BONE", toes.GetChild(0).name);
        Assert.Equal(toes.position, toes.GetChild(0).position);
    }

    [Fact]
    public void Idle_state_records_the_transform_after_a_second_and_pushes_decay()
    {
        GlobalUser user = SpawnOffline();
        for (int i = 0; i < 5; i++)
        {
            user.deviceUser_Network_Packets_Emitter._Update_Idle_State();
        }
        // Five updates are not enough to mark the player idle.
        Assert.False(user.deviceUser_Network_Packets_Emitter.isIdling);
        user.deviceUser_Network_Packets_Emitter._Update_Idle_State();
        // The sixth update marks idling and records the position, putting z 5 into pos[2] of the
        // input packet.
        Assert.True(user.deviceUser_Network_Packets_Emitter.isIdling);
        Assert.Equal(5f, user.device_User_KeyBoard_Mouse_Input.inputCache.pos[2]);

        user.device_User_CharacterController_Free_Movement._AddForce(Vector3.right, 0.1f);
        user.device_User_CharacterController_Free_Movement._Update_Free_Movement_(Vector2.zero);
        // A force of 0.1 moves the player not at all along x.
        Assert.Equal(0f, user.transform.position.x);

        user.device_User_CharacterController_Free_Movement._AddForce(Vector3.right, 10);
        user.device_User_CharacterController_Free_Movement._Update_Free_Movement_(Vector2.zero);
        // A force of 10 moves the player more than 0.1 along x and leaves an impact between 5 and
        // 9.99 after one update, reduced but not spent.
        Assert.True(user.transform.position.x > 0.1f);
        Assert.InRange(user.device_User_CharacterController_Free_Movement.currentImpact.x, 5f, 9.99f);
    }
}
