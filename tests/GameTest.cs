using System;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty engine with its own preferences file; online tests get the server
/// stand-in on free loopback ports.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameServer.Server server;

    static GameTest()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        SceneManager.sceneLoaded += (scene, mode) => Scenes.Build(scene.name);
    }

    protected GameTest()
    {
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json"));
        StandIn.Reset();
    }

    public virtual void Dispose()
    {
        StandIn.Reset();
        server?.Dispose();
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
    }

    /// <summary>
    /// What the game logs from now on.
    /// </summary>
    protected static StringWriter CaptureLog()
    {
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        return log;
    }

    protected void StartServer()
    {
        server = new GameServer.Server();
        server.Start(0, 0);
        Scenes.TcpPort = server.TcpPort;
        Scenes.UdpPort = server.UdpPort;
    }

    /// <summary>
    /// Runs frames of the given length until the condition holds; false after ten real seconds.
    /// </summary>
    protected static bool RunUntil(Func<bool> condition, float deltaTime = 0.05f)
    {
        DateTime end = DateTime.Now.AddSeconds(10);
        while (!condition())
        {
            if (DateTime.Now > end)
            {
                return false;
            }
            StandIn.Step(deltaTime);
            Thread.Sleep(1);
        }
        return true;
    }

    protected static void Frames(int count, float deltaTime = 0.02f)
    {
        for (int i = 0; i < count; i++)
        {
            StandIn.Step(deltaTime);
        }
    }

    /// <summary>
    /// The launcher scene, logged in as the given user, with the update check answered.
    /// </summary>
    protected static void LogIn(string name, string email)
    {
        Scenes.BuildLauncher();
        Frames(1);
        LoginClient._Script.loginUserName_InputField.text = name;
        LoginClient._Script.loginUserEmail_InputField.text = email;
        Scenes.LoginButton.onClick.Invoke();
        Assert.True(RunUntil(() => LoginClient._Script.PlayButton_.interactable));
    }

    /// <summary>
    /// Logged in, played through the loading scene, and spawned in the game scene.
    /// </summary>
    protected static IxvaVo.GlobalUser Play(string name, string email)
    {
        LogIn(name, email);
        LoginClient._Script.PlayButton_.onClick.Invoke();
        Assert.True(RunUntil(() => GameWorld._Script != null && GameWorld._Script.DataBase.GameWorld_UsersEntities_Dictionary.ContainsKey(LoginClient._Script.CurrentUser_UniqueID), 0.1f));
        return GameWorld._Script.DataBase.GameWorld_UsersEntities_Dictionary[LoginClient._Script.CurrentUser_UniqueID].thisGlobalUser;
    }
}
