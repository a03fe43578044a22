/*
 * Runs the game for a set number of seconds, 40 by default, and scripts the input a player would
 * give. Each pass sleeps 16 ms and then advances StandIn by the real time that has passed, so
 * frames run at roughly 60 a second. Scenes.Build is hooked to sceneLoaded before the first
 * LoadScene, so each scene gets its objects as it loads. Online, the loop fills the login fields,
 * clicks Login, and clicks Play once the server's reply enables it. All timed input after that is
 * measured from the moment the game scene first becomes active.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using IxvaVo;

/// <summary>
/// The start: does the engine's part on the engine stand-in. It builds the scenes, runs about 60
/// frames a second, and does what a player's clicks and keys would do.
///   example NAME EMAIL [SECONDS]   logs in to the server stand-in and plays online
///   example offline [SECONDS]      the game scene alone, with the offline player
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // Invariant culture makes float.Parse and the printed numbers use '.' on any machine. The
        // default covers threads started later, and the second line covers this thread.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        // Any other first argument means online mode, where args[0] is the name and args[1] is the
        // email.
        bool offline = args.Length > 0 && args[0] == "offline";
        if (!offline && args.Length < 2)
        {
            Console.Error.WriteLine("usage: example NAME EMAIL [SECONDS] | example offline [SECONDS]");
            return 2;
        }
        // SECONDS is args[1] offline and args[2] online. For example, "example offline 10" gives
        // 10, and a missing argument gives 40. Text that is not a number throws here.
        float seconds = float.Parse(args.Length > (offline ? 1 : 2) ? args[offline ? 1 : 2] : "40", CultureInfo.InvariantCulture);

        // This must be registered before LoadScene, or the first scene would load with no objects
        // in it.
        SceneManager.sceneLoaded += (scene, mode) => Scenes.Build(scene.name);
        SceneManager.LoadScene(offline ? Scenes.GameScene : Scenes.Launcher);

        Stopwatch clock = Stopwatch.StartNew();
        double last = 0;
        float gameSceneStart = -1;
        int printed = 0;
        bool playClicked = false;
        bool menuShown = false;
        int turned = 0;
        while (clock.Elapsed.TotalSeconds < seconds)
        {
            Thread.Sleep(16);
            double now = clock.Elapsed.TotalSeconds;
            // Passing the measured gap, not a fixed 16 ms, keeps game time in step with the clock
            // even when Sleep overshoots.
            StandIn.Step((float)(now - last));
            last = now;

            // Time.frameCount equals 2 on only one pass, so the login is sent exactly once.
            if (!offline && Time.frameCount == 2)
            {
                LoginClient._Script.loginUserName_InputField.text = args[0];
                LoginClient._Script.loginUserEmail_InputField.text = args[1];
                Scenes.LoginButton.onClick.Invoke();
            }
            // playClicked limits this to one click. interactable turns true only when
            // LoginClient.Enable_Play_Button runs.
            if (!offline && !playClicked && LoginClient._Script.PlayButton_.interactable)
            {
                playClicked = true;
                Screen("Play is enabled: clicking Play");
                LoginClient._Script.PlayButton_.onClick.Invoke();
            }
            // Nothing below runs until the game scene is active.
            if (SceneManager.GetActiveScene().name != Scenes.GameScene)
            {
                continue;
            }
            // -1 marks "not yet started", so t counts from the first frame of the game scene.
            if (gameSceneStart < 0)
            {
                gameSceneStart = Time.time;
            }
            float t = Time.time - gameSceneStart;
            // Offline, Escape is held from 1 s until the menu appears. Online, it is never
            // pressed. Because Hold presses only on a change, UiManager sees one key-down and
            // toggles the menu once.
            Hold(KeyCode.Escape, offline && t > 1 && !menuShown);
            Abilities_Menu_Ui_Panel menu = UiManager._Script.abilities_Menu_Ui_Panel;
            // menuShown makes the slot listing print only once.
            if (menu.AbilitiesMenuPanel.activeSelf && !menuShown)
            {
                menuShown = true;
                Screen("Escape pressed: abilities menu open");
                for (int i = 0; i < menu.slots.Count; i++)
                {
                    // Slots with no sprite are skipped, so only slots that hold an ability are
                    // listed.
                    if (menu.slots[i].abilityPower_imagee.sprite != null)
                    {
                        Screen("  slot " + i + ": " + menu.slots[i].abilityPower_imagee.sprite.name);
                    }
                }
            }
            // W is held from 2 to 6 s and from 7 to 10 s. LeftShift is added from 4 to 6 s,
            // covering the last 2 s of the first walk.
            Hold(KeyCode.W, (t > 2 && t < 6) || (t > 7 && t < 10));
            Hold(KeyCode.LeftShift, t > 4 && t < 6);
            // The mouse moves 10 per frame from 6.5 s. That is nine frames, for 90 in total, and
            // the message prints on the ninth.
            if (t > 6.5f && turned < 90)
            {
                StandIn.MoveMouse(10, 0);
                turned += 10;
                if (turned == 90) Screen("mouse moved: camera turned 90 degrees, walking on with W");
            }
            // R is held for 0.2 s, which gives one press and one release.
            Hold(KeyCode.R, t > 8 && t < 8.2f);
            // printed counts whole seconds. At t = 3.4 with printed = 3, it lists the players and
            // becomes 4. After a long frame, the missed listings follow one per frame.
            if (t >= printed + 1)
            {
                printed++;
                PrintPlayers();
            }
        }
        StandIn.Quit();
        Screen("quit");
        return 0;
    }

    /// <summary>
    /// Sends a press or release only when the wanted state differs from the current key state, so
    /// calling it every frame with the same value does nothing.
    /// </summary>
    static void Hold(KeyCode key, bool down)
    {
        if (down && !Input.GetKey(key))
        {
            StandIn.PressKey(key);
        }
        else if (!down && Input.GetKey(key))
        {
            StandIn.ReleaseKey(key);
        }
    }

    /// <summary>
    /// The example's screen: each player in the game world with its position.
    /// </summary>
    static void PrintPlayers()
    {
        // Null entries and inactive players are skipped. The device user's line is marked.
        foreach (Entity entity in GameWorld._Script.DataBase.GameWorld_UsersEntities_Dictionary.Values)
        {
            if (entity != null && entity.gameObject.activeInHierarchy)
            {
                Vector3 p = entity.transform.position;
                Screen(string.Format(CultureInfo.InvariantCulture, "{0,-16} ({1:0.00}, {2:0.00}, {3:0.00}){4}", entity.IdentityData.NAME, p.x, p.y, p.z, entity.thisGlobalUser.isDeviceUser ? "  <- you" : ""));
            }
        }
    }

    /// <summary>
    /// Every line the example shows goes through here with the same prefix.
    /// </summary>
    static void Screen(string line)
    {
        Console.WriteLine("[screen] " + line);
    }
}
