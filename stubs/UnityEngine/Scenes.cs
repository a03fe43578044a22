// A plain stand-in for the game engine: scenes exist only as names; loading one is driven by StandIn.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement;

public enum LoadSceneMode
{
    Single = 0,
    Additive = 1
}

public struct Scene
{
    private readonly string sceneName;

    internal Scene(string name) => sceneName = name;

    public string name => sceneName ?? "";
}

public static class SceneManager
{
    internal static Scene active;
    internal static string pendingLoad;

    public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

    public static Scene GetActiveScene() => active;

    // At the end of the current StandIn.Step: the scene's objects (except DontDestroyOnLoad ones) are
    // destroyed, the named scene becomes active and sceneLoaded is raised to build it.
    public static void LoadScene(string sceneName) => pendingLoad = sceneName ?? "";

    internal static void RaiseSceneLoaded()
    {
        foreach (Delegate handler in sceneLoaded?.GetInvocationList() ?? Array.Empty<Delegate>())
        {
            try
            {
                ((UnityAction<Scene, LoadSceneMode>)handler)(active, LoadSceneMode.Single);
            }
            catch (Exception e)
            {
                Engine.LogException(e);
            }
        }
    }
}
