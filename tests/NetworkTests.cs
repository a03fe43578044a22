/*
 * Runs the game's networking client against a loopback Peer opened for each test; the peer's TCP
 * and UDP ports go into Scenes before any client component is added. Connect adds a Dratelin_Net
 * component set to those ports, steps one frame and then has the peer accept it. Each test pushes
 * anonymous objects through the peer and steps frames until the client reacts, or reads what the
 * client sent back by event name. SpawnWithRemote builds the game scene as user A and has the peer
 * spawn user B, taking the spawn request and the first input datagram off the peer so later reads
 * see only what the test itself causes.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using IxvaVo;
using MelvoLor;
using Xunit;

/// <summary>
/// The networking client against a loopback peer of the test's own, which plays the server.
/// </summary>
public class NetworkTests : GameTest
{
    readonly Peer peer = Peer.Listen();

    public NetworkTests()
    {
        // Set after the base constructor has reset the engine, so every component added later in
        // the test reads the peer's ports.
        Scenes.TcpPort = peer.TcpPort;
        Scenes.UdpPort = peer.UdpPort;
    }

    public override void Dispose()
    {
        base.Dispose();
        peer.Dispose();
    }

    Dratelin_Net Connect()
    {
        Dratelin_Net net = Scenes.Add<Dratelin_Net>("Dratelin_Net", n => { n.tcpPort = Scenes.TcpPort; n.udpPort = Scenes.UdpPort; });
        // The client is stepped once before the peer accepts.
        Frames(1);
        peer.Accept();
        return net;
    }

    [Fact]
    public void Messages_reach_the_listeners_and_packets_reach_the_peer_as_JSON()
    {
        Dratelin_Net net = Connect();
        DratelinNetEvent_TCP received = null;
        net.tcpComponent.OnMelvoLorMessageReceived += (name, e) => received = e;
        // USER_INVENTORY is sent as the string "[1,2]" and must come back as a string through
        // .str, while n arrives as the number 3 through .f; a key the message lacks gives null.
        peer.Send(new { event_name = "GetGlobalUserDocument", data_type = "Inventory", USER_INVENTORY = "[1,2]", n = 3 });
        Assert.True(RunUntil(() => received != null));
        Assert.Equal("GetGlobalUserDocument", received.event_name);
        Assert.Equal("Inventory", received.data_type);
        Assert.Equal("[1,2]", received.data()["USER_INVENTORY"].str);
        Assert.Equal(3f, received.data()["n"].f);
        Assert.Null(received.data()["absent"]);

        net.Emit(new GameClient_Data_Download_REQUEST { event_name = "GameClient_GameBook_Message", request = "GetNpcDocument", entity_ID = "Deva", data_type = "Quests" });
        JObject request = peer.Receive("GameClient_GameBook_Message");
        Assert.Equal("GetNpcDocument", (string)request["request"]);
        Assert.Equal("Deva", (string)request["entity_ID"]);

        DratelinNet_UDP_GlobalUserInput_Packet packet = new DratelinNet_UDP_GlobalUserInput_Packet { event_name = "GlobalUserInput", PkgNo = 2 };
        // pos is indexed without being assigned, so a new packet already holds a position array.
        packet.pos[1] = 1.5f;
        net.udpComponnet.Send(packet);
        JObject datagram = peer.ReceiveUdp("GlobalUserInput");
        Assert.Equal(2f, (float)datagram["PkgNo"]);
        Assert.Equal(1.5f, (float)datagram["pos"][1]);
        // abilities is never set, yet the datagram carries four entries, so a packet's defaults go
        // out in full.
        Assert.Equal(4, ((JArray)datagram["abilities"]).Count);
    }

    [Fact]
    public void Udp_authentication_times_out_without_an_answer_and_succeeds_with_one()
    {
        Connect();
        LoginClient login = Scenes.Add<LoginClient>("LoginClient", l => l.CurrentUser_UniqueID = "A");
        Dratelin_Net_Udp_Authenticator authenticator = Scenes.Add<Dratelin_Net_Udp_Authenticator>("Authenticator");
        Frames(1);
        Assert.Equal("A", (string)peer.ReceiveUdp("Udp_Authentication")["_id"]);
        // 210 frames at the default 0.02 s make 4.2 s of game time with no answer from the peer.
        Frames(210);
        Assert.True(authenticator.isConnectionTimeOut);

        // A second authenticator is added under the same name, and its request is taken off the
        // peer before the answer is sent.
        authenticator = Scenes.Add<Dratelin_Net_Udp_Authenticator>("Authenticator");
        Frames(1);
        peer.ReceiveUdp("Udp_Authentication");
        peer.SendUdp(new { event_name = "Udp_Authenticated" });
        Assert.True(RunUntil(() => authenticator.isAuthenticated, 0.01f));
        // The same 4.2 s after the peer's Udp_Authenticated answer must not count as a timeout.
        Frames(210);
        Assert.False(authenticator.isConnectionTimeOut);
    }

    /// <summary>
    /// The device user "A" online in the game scene, with remote user "B" spawned by the peer.
    /// </summary>
    GlobalUser SpawnWithRemote(out Entity remote)
    {
        Connect();
        Scenes.Add<Launcher_Update_Manager>("Launcher_Update_Manager", u => u.gameWorld_Dictionaries = Scenes.LoadAsset<GameWorld_Dictionaries>("GameWorld_Dictionaries"));
        Scenes.Add<LoginClient>("LoginClient", l => { l.CurrentUser_UniqueID = "A"; l.CurrentUser_NAME = "Alice"; });
        SceneManager.LoadScene(Scenes.GameScene);
        Frames(2);
        peer.Receive("Spawn_Server_User");
        SendSpawnUser("B", "Bob");
        Assert.True(RunUntil(() => GameWorld._Script.DataBase.GameWorld_UsersEntities_Dictionary.ContainsKey("B")));
        remote = GameWorld._Script.DataBase.GameWorld_UsersEntities_Dictionary["B"];
        Assert.True(RunUntil(() => peer.Udp.Available > 0));
        peer.ReceiveUdp("GlobalUserInput");
        return GameWorld._Script.DataBase.GameWorld_UsersEntities_Dictionary["A"].thisGlobalUser;
    }

    void SendSpawnUser(string id, string name)
    {
        // Spawns at z 1, the position that the snapshot tests compare against.
        peer.Send(new { event_name = "Spawn_User", Entity_USER_ACCOUNT_NAME = name, Entity_id = id, Entity_BODY_LOCATION = new { POSITION = new { x = 1, y = 0, z = 1 }, ROTATION = new { x = 0, y = 0, z = 0 } } });
    }

    void SendSnapShot(int seqNo, float z)
    {
        // SS_Sz 2 counts the two array items, the id and then its data, and the one history entry
        // moves the user to (1, 0, z).
        peer.SendUdp(new { event_name = "SnapShot", SeqNo = seqNo, SS_Sz = 2, SnapShot_Array = new object[] { "B", new { Public_ID = "B", PosH_Sz = 1, Pos_History = new[] { new[] { 1f, 0f, z } } } } });
    }

    [Fact]
    public void Snapshots_are_taken_in_order_and_once_each()
    {
        GlobalUser alice = SpawnWithRemote(out Entity remote);
        // Sent as 2, 1, 1, 2: the client must end on z 3 from the last snapshot and keep it for 20
        // frames, with 3 as the next expected number.
        SendSnapShot(2, 9);
        SendSnapShot(1, 2);
        SendSnapShot(1, 8);
        SendSnapShot(2, 3);
        Assert.True(RunUntil(() => remote.transform.position.z == 3));
        Frames(20);
        Assert.Equal(3f, remote.transform.position.z);
        Assert.Equal(3f, alice._Network_Manager.inComing_UDP_PacketContainer.expectedSeqNo);
    }

    [Fact]
    public void Snapshot_removes_a_user_that_is_no_longer_connected_and_does_not_move_it()
    {
        GlobalUser alice = SpawnWithRemote(out Entity remote);
        // Marked as disconnected before any snapshot arrives.
        remote.thisGlobalUser.isConnected = false;
        SendSnapShot(1, 7);
        Assert.True(RunUntil(() => !GameWorld._Script.DataBase.GameWorld_UsersEntities_Dictionary.ContainsKey("B")));
        // The snapshot with z 7 must remove B without moving it: it stays at its spawn z 1 and
        // keeps one history entry.
        Assert.Equal(1f, remote.transform.position.z);
        Assert.Single(remote._Network_Listener._Current_Entity_SnapShotData.Pos_History);
    }

    [Fact]
    public void Remote_user_spawns_again_after_a_disconnect_and_a_repeated_spawn_takes_no_pooled_object()
    {
        SpawnWithRemote(out Entity remote);
        peer.Send(new { event_name = "Disconnect_GlobalUser", Entity_id = "B" });
        Assert.True(RunUntil(() => !remote.gameObject.activeSelf));
        // Spawning A, the device user's own id, must cause no second spawn of an existing user.
        SendSpawnUser("A", "Alice");
        SendSpawnUser("B", "Bob");
        Assert.True(RunUntil(() => remote.thisGlobalUser.isConnected));
        // B's respawn must reuse the same Entity, and the pool staying empty shows that no pooled
        // object was taken.
        Assert.Same(remote, GameWorld._Script.DataBase.GameWorld_UsersEntities_Dictionary["B"]);
        Assert.True(remote.gameObject.activeSelf);
        Assert.Empty(SpawnManager._Script.GameObjectsDataBaseTemplate.globalUserPrefab_SpawnPool);
    }

    [Fact]
    public void Login_client_with_no_user_spawns_the_offline_player_as_the_device_user()
    {
        Connect();
        // No CurrentUser_UniqueID is set, so the spawn falls back to the id held in
        // SpawnManager.offlinePlayerID.
        Scenes.Add<LoginClient>("LoginClient");
        SceneManager.LoadScene(Scenes.GameScene);
        Frames(2);
        GlobalUser user = GameWorld._Script.DataBase.GameWorld_UsersEntities_Dictionary[SpawnManager._Script.offlinePlayerID].thisGlobalUser;
        Assert.True(user.isDeviceUser && !user.isConnected);
        Assert.NotNull(user._NetworkCamera);
    }

    /// <summary>
    /// Nine frames of 0.25 s: a tick every 0.4 s comes each third frame, one every 0.8 s each fifth.
    /// </summary>
    [Fact]
    public void Every_input_goes_out_in_batches_of_four_and_the_lag_mode_ticks_less_often()
    {
        Connect();
        // Built with new and set up by hand, so its ticks run only when the test calls them.
        DratelinNet_GameClient_IO_Manager manager = new DratelinNet_GameClient_IO_Manager();
        manager.Set_Default_Values(false, null);
        for (int i = 0; i < 8; i++)
        {
            // pos[0] holds the input's index, which lets the loop below check that all eight
            // arrive in order.
            manager.Emit_Unreliably_UserInput(new DratelinNet_UDP_GlobalUserInput_Packet { event_name = "GlobalUserInput", pos = new[] { (float)i, 0f, 0f } });
        }
        int Ticks(NeverRageGameClient_FPS mode)
        {
            manager.client_FPS = mode;
            int ticks = 0;
            for (int frame = 0; frame < 9; frame++)
            {
                StandIn.Step(0.25f);
                manager.RRT_PING_PONG_FrameRate_TICK();
                ticks += manager.Pinging ? 1 : 0;
                // Pinging is cleared after every frame, so each frame adds at most one tick.
                manager.Pinging = false;
            }
            return ticks;
        }
        Assert.Equal(3, Ticks(NeverRageGameClient_FPS.SixtyFPS));
        // All eight inputs must have reached the peer by the end of the SixtyFPS run.
        for (int i = 0; i < 8; i++)
        {
            Assert.Equal(i, (float)peer.ReceiveUdp("GlobalUserInput")["pos"][0]);
        }
        Assert.Equal(1, Ticks(NeverRageGameClient_FPS.ThirtyFPS));
    }
}
