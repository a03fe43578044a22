// A plain stand-in for the game engine: the frame loop, messages, destruction, cloning and
// coroutines, plus the StandIn driver that programs and tests use in place of the engine's player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public static class StandIn
{
    // One frame: Start (once), Update, FixedUpdate per elapsed fixed step, LateUpdate, coroutines,
    // then pending Destroys and a pending scene load.
    public static void Step(float deltaTime) => Engine.Step(deltaTime);

    // Sends OnApplicationQuit to the enabled behaviours of active objects.
    public static void Quit() => Engine.Quit();

    // Keys change state at once; GetKeyDown/GetMouseButtonUp stay true until the end of the next Step.
    public static void PressKey(KeyCode key) => Input.Press(key);

    public static void ReleaseKey(KeyCode key) => Input.Release(key);

    public static void PressMouseButton(int button) => Input.Press(Input.MouseKey(button));

    public static void ReleaseMouseButton(int button) => Input.Release(Input.MouseKey(button));

    // The "Mouse X"/"Mouse Y" axes of the next Step.
    public static void MoveMouse(float dx, float dy) => Input.MoveMouse(dx, dy);

    // A GameObject in no scene (a prefab, as are its children): no messages; meant for Instantiate.
    public static GameObject NewPrefab(string name, GameObject parent = null)
    {
        var prefab = new GameObject(name, false, 0);
        prefab.transform.SetParent(parent?.transform, false);
        return prefab;
    }

    public static Sprite BlankSprite(string name = "") => new Sprite { name = name };

    // Destroys every GameObject and ScriptableObject at once (no messages), drops pending work, input
    // and the PlayerPrefs cache, zeroes time and opens a fresh scene. sceneLoaded keeps its handlers.
    public static void Reset(string sceneName = "") => Engine.Reset(sceneName);
}

internal static class Engine
{
    private const int DontDestroyHandle = -1;
    private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    private static readonly Assembly EngineAssembly = typeof(Object).Assembly;
    private static readonly object Keep = new object();
    private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
    private static readonly List<Coroutine> coroutines = new List<Coroutine>();
    private static readonly List<Object> pendingDestroy = new List<Object>();
    private static int nextHandle = 1;
    private static double fixedTime;
    internal static readonly List<GameObject> gameObjects = new List<GameObject>();
    internal static readonly List<ScriptableObject> scriptableObjects = new List<ScriptableObject>();
    internal static int activeHandle = nextHandle++;

    // Scene handles: 0 for prefabs, -1 for DontDestroyOnLoad, else the scene's.
    internal static bool IsLive(GameObject go) => !ReferenceEquals(go, null) && !go.destroyed && go.sceneHandle != 0;

    private static bool IsRunning(GameObject go) => IsLive(go) && go.activeInHierarchy;

    // Like the engine, an exception in game code is logged and the frame goes on.
    internal static void LogException(Exception e) => Console.Error.WriteLine(e);

    // The most derived parameterless method of that name declared by game code, private or not.
    internal static void Send(Object target, string message)
    {
        Type type = target.GetType();
        if (!messages.TryGetValue((type, message), out MethodInfo method))
        {
            for (Type t = type; method == null && t != null && t.Assembly != EngineAssembly; t = t.BaseType)
            {
                method = t.GetMethod(message, Declared, null, Type.EmptyTypes, null);
            }
            messages[(type, message)] = method;
        }
        try
        {
            if (method?.Invoke(target, null) is IEnumerator routine && target is MonoBehaviour behaviour)
            {
                behaviour.StartCoroutine(routine);
            }
        }
        catch (TargetInvocationException e)
        {
            LogException(e.InnerException ?? e);
        }
    }

    internal static void Enable(ScriptableObject so)
    {
        scriptableObjects.Add(so);
        so.enableSent = true;
        Send(so, "Awake");
        Send(so, "OnEnable");
    }

    // Brings a component's Awake/OnEnable/OnDisable state in line with its object and enabled flag.
    internal static void Refresh(Component c)
    {
        if (c.destroyed || c is Transform)
        {
            return;
        }
        if (!c.awoken && IsRunning(c.owner))
        {
            c.awoken = true;
            Send(c, "Awake");
        }
        bool want = !c.destroyed && c.awoken && IsRunning(c.owner) && (!(c is Behaviour b) || b.enabledFlag);
        if (want != c.enableSent)
        {
            c.enableSent = want;
            Send(c, want ? "OnEnable" : "OnDisable");
        }
    }

    internal static void RefreshTree(GameObject go)
    {
        go.components.ToList().ForEach(Refresh);
        if (!IsRunning(go))
        {
            coroutines.FindAll(co => ReferenceEquals(co.owner.owner, go)).ForEach(co => co.done = true);
        }
        go.transformRef.children.ToList().ForEach(child => RefreshTree(child.owner));
    }

    private static List<GameObject> Tree(GameObject go, List<GameObject> into = null)
    {
        into ??= new List<GameObject>();
        into.Add(go);
        go.transformRef.children.ForEach(child => Tree(child.owner, into));
        return into;
    }

    private static void SetSceneHandle(GameObject go, int handle) => Tree(go).ForEach(g => g.sceneHandle = handle);

    // The moved subtree joins its new parent's scene (or prefab state).
    internal static void OnParentChanged(GameObject go)
    {
        if (go.transformRef.parentT != null)
        {
            SetSceneHandle(go, go.transformRef.parentT.owner.sceneHandle);
        }
        RefreshTree(go);
    }

    internal static void DontDestroyOnLoad(Object target)
    {
        Transform root = (target as GameObject ?? (target as Component)?.owner)?.transformRef;
        while (root?.parentT != null)
        {
            root = root.parentT;
        }
        if (IsLive(root?.owner))
        {
            SetSceneHandle(root.owner, DontDestroyHandle);
        }
    }

    // Swaps the object's Transform for a RectTransform, keeping its place in the hierarchy.
    internal static RectTransform MakeRectTransform(GameObject go)
    {
        if (go.transformRef is RectTransform existing)
        {
            return existing;
        }
        Transform old = go.transformRef;
        var rect = new RectTransform { owner = go, localPos = old.localPos, localRot = old.localRot, parentT = old.parentT };
        if (old.parentT != null)
        {
            old.parentT.children[old.parentT.children.IndexOf(old)] = rect;
        }
        rect.children.AddRange(old.children);
        rect.children.ForEach(child => child.parentT = rect);
        old.children.Clear();
        old.destroyed = true;
        go.components[0] = go.transformRef = rect;
        return rect;
    }

    internal static void Destroy(Object obj)
    {
        if (obj is Transform)
        {
            Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
        }
        else if (!ReferenceEquals(obj, null) && !obj.destroyed && !pendingDestroy.Contains(obj))
        {
            pendingDestroy.Add(obj);
        }
    }

    private static void FlushDestroys()
    {
        while (pendingDestroy.Count > 0)
        {
            Object[] batch = pendingDestroy.ToArray();
            pendingDestroy.Clear();
            foreach (Object obj in batch)
            {
                DestroyNow(obj);
            }
        }
    }

    // OnDisable to all, then OnDestroy to all that woke, then everything is marked destroyed.
    private static void DestroyNow(Object obj)
    {
        if (obj.destroyed)
        {
            return;
        }
        if (obj is ScriptableObject so)
        {
            if (so.enableSent)
            {
                so.enableSent = false;
                Send(so, "OnDisable");
            }
            Send(so, "OnDestroy");
            so.destroyed = true;
            scriptableObjects.Remove(so);
            return;
        }
        List<GameObject> tree = obj is GameObject go ? Tree(go) : new List<GameObject>();
        List<Component> parts = obj is Component single ? new List<Component> { single } : tree.SelectMany(g => g.components).ToList();
        foreach (Component c in parts.Where(c => c.enableSent))
        {
            c.enableSent = false;
            Send(c, "OnDisable");
        }
        foreach (Component c in parts.Where(c => c.awoken && !c.destroyed))
        {
            Send(c, "OnDestroy");
        }
        foreach (Component c in parts)
        {
            c.destroyed = true;
            c.owner?.components.Remove(c);
            coroutines.FindAll(co => ReferenceEquals(co.owner, c)).ForEach(co => co.done = true);
        }
        foreach (GameObject g in tree)
        {
            g.destroyed = true;
            gameObjects.Remove(g);
        }
        if (obj is GameObject root)
        {
            root.transformRef.parentT?.children.Remove(root.transformRef);
            root.transformRef.parentT = null;
        }
        obj.destroyed = true;
    }

    // A copy of the object's hierarchy in the parent's scene (else the active one), named "(Clone)",
    // woken at once. For a component, its object is cloned and the clone's component returned.
    internal static T Instantiate<T>(T original, Transform parent) where T : Object
    {
        if (ReferenceEquals(original, null) || original.destroyed)
        {
            throw new ArgumentException("The Object you want to instantiate is null.");
        }
        var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
        if (original is ScriptableObject so)
        {
            var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
            map[so] = copy;
            CopyFields(so, copy, map);
            copy.name = so.name + "(Clone)";
            Enable(copy);
            return (T)(Object)copy;
        }
        GameObject source = original as GameObject ?? (original as Component)?.owner
            ?? throw new ArgumentException("Cannot instantiate an object of type " + original.GetType().Name + ".");
        GameObject clone = CloneTree(source, map);
        foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
        {
            CopyFields(pair.Key, pair.Value, map);
            if (pair.Key is Behaviour b)
            {
                ((Behaviour)pair.Value).enabledFlag = b.enabledFlag;
            }
        }
        clone.name = source.name + "(Clone)";
        if (parent != null)
        {
            clone.transformRef.parentT = parent;
            parent.children.Add(clone.transformRef);
        }
        else
        {
            clone.transformRef.localPos = source.transformRef.position;
            clone.transformRef.localRot = source.transformRef.rotation;
        }
        SetSceneHandle(clone, parent != null ? parent.owner.sceneHandle : activeHandle);
        RefreshTree(clone);
        return (T)map[original];
    }

    private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
    {
        var clone = new GameObject(source.name, source.transformRef is RectTransform, 0) { activeSelfFlag = source.activeSelfFlag };
        clone.transformRef.localPos = source.transformRef.localPos;
        clone.transformRef.localRot = source.transformRef.localRot;
        map[source] = clone;
        map[source.transformRef] = clone.transformRef;
        foreach (Component c in source.components.Where(c => !(c is Transform) && !c.destroyed))
        {
            var copy = (Component)Activator.CreateInstance(c.GetType(), true);
            copy.owner = clone;
            clone.components.Add(copy);
            map[c] = copy;
        }
        foreach (Transform child in source.transformRef.children)
        {
            Transform childClone = CloneTree(child.owner, map).transformRef;
            childClone.parentT = clone.transformRef;
            clone.transformRef.children.Add(childClone);
        }
        return clone;
    }

    // Every field declared below the engine's base classes. References into the cloned hierarchy are
    // remapped; lists, arrays, structs and [Serializable] classes are copied deeply; other reference
    // types (dictionaries, events, ...) keep the clone's own initial value.
    private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
    {
        for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
            && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
        {
            CopyDeclaredFields(t, from, to, map, 0);
        }
    }

    private static void CopyDeclaredFields(Type t, object from, object to, Dictionary<Object, Object> map, int depth)
    {
        // Private fields without SerializeField are copied too; Unity's Instantiate copies only
        // serialized fields, so there a clone's non-serialized fields keep their initial values.
        foreach (FieldInfo f in t.GetFields(Declared))
        {
            object value = CopyValue(f.GetValue(from), map, depth);
            if (value != Keep)
            {
                f.SetValue(to, value);
            }
        }
    }

    private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
    {
        Type t = value?.GetType();
        if (value is Object o)
        {
            return map.TryGetValue(o, out Object mapped) ? mapped : o;
        }
        if (value == null || t.IsPrimitive || t.IsEnum || value is string || Serialization.IsEngineStruct(t) || depth > 10)
        {
            return value;
        }
        if (t.IsValueType)
        {
            CopyDeclaredFields(t, value, value, map, depth + 1);
            return value;
        }
        if ((t.IsArray && t.GetArrayRank() == 1) || Serialization.IsList(t))
        {
            var source = (IList)value;
            IList copy = t.IsArray ? Array.CreateInstance(t.GetElementType(), source.Count) : (IList)Activator.CreateInstance(t);
            for (int i = 0; i < source.Count; i++)
            {
                object item = CopyValue(source[i], map, depth + 1);
                item = item == Keep ? source[i] : item;
                if (t.IsArray)
                {
                    copy[i] = item;
                }
                else
                {
                    copy.Add(item);
                }
            }
            return copy;
        }
        if (!Serialization.IsUserSerializable(t))
        {
            return Keep;
        }
        object clone = Serialization.New(t);
        for (Type s = t; s != typeof(object); s = s.BaseType)
        {
            CopyDeclaredFields(s, value, clone, map, depth + 1);
        }
        return clone;
    }

    internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
        if (routine == null || owner.destroyed || !IsRunning(owner.owner))
        {
            Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
            return null;
        }
        var coroutine = new Coroutine { owner = owner, routine = routine };
        coroutines.Add(coroutine);
        Resume(coroutine);
        return coroutine;
    }

    private static void Resume(Coroutine c)
    {
        c.lastFrame = Time.frameCount;
        c.waitFor = null;
        c.waitUntil = 0.0;
        try
        {
            c.done |= !c.routine.MoveNext();
        }
        catch (Exception e)
        {
            LogException(e);
            c.done = true;
        }
        if (c.done)
        {
            return;
        }
        // A null or any other yielded value, including yield instructions other than
        // WaitForSeconds and Coroutine, makes the routine resume on the next Step; Unity gives
        // instructions such as WaitForFixedUpdate or WaitForEndOfFrame their own timing.
        switch (c.routine.Current)
        {
            case WaitForSeconds wait:
                c.waitUntil = Time.now + wait.seconds;
                break;
            case Coroutine other:
                c.waitFor = other;
                break;
            case IEnumerator nested:
                c.waitFor = StartCoroutine(c.owner, nested);
                break;
        }
    }

    private static void RunCoroutines()
    {
        foreach (Coroutine c in coroutines.ToArray())
        {
            c.done |= c.owner.destroyed || !IsRunning(c.owner.owner);
            bool waiting = c.waitUntil > Time.now + 1e-6 || (c.waitFor != null && !c.waitFor.done);
            if (!c.done && c.lastFrame != Time.frameCount && !waiting)
            {
                Resume(c);
            }
        }
        coroutines.RemoveAll(c => c.done);
    }

    private static List<MonoBehaviour> Behaviours()
    {
        return gameObjects.Where(IsLive).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
    }

    internal static void Step(float deltaTime)
    {
        Time.frameCount++;
        Time.now += deltaTime;
        Time.deltaTime = deltaTime;
        Input.BeginFrame(deltaTime);
        List<MonoBehaviour> behaviours = Behaviours();
        foreach (MonoBehaviour b in behaviours.Where(b => b.enableSent && !b.started))
        {
            b.started = true;
            Send(b, "Start");
        }
        SendToStarted(behaviours, "Update");
        // FixedUpdate runs here after Update and as many times as the accumulated time allows,
        // with no cap; Unity runs the fixed steps before Update and limits them by
        // Time.maximumDeltaTime. Example: a Step of 0.05 with the default 0.02 step gives two
        // FixedUpdates and carries 0.01 into the next Step.
        for (fixedTime += deltaTime; Time.fixedDeltaTime > 0f && fixedTime + 1e-7 >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
        {
            Time.deltaTime = Time.fixedDeltaTime;
            SendToStarted(behaviours, "FixedUpdate");
        }
        Time.deltaTime = deltaTime;
        SendToStarted(behaviours, "LateUpdate");
        // Coroutines resume here after LateUpdate; Unity resumes coroutines that yielded null
        // after Update and before LateUpdate.
        RunCoroutines();
        FlushDestroys();
        if (SceneManager.pendingLoad != null)
        {
            LoadPendingScene();
        }
        Input.EndFrame();
    }

    private static void SendToStarted(List<MonoBehaviour> behaviours, string message)
    {
        foreach (MonoBehaviour b in behaviours)
        {
            if (b.enableSent && b.started)
            {
                Send(b, message);
            }
        }
    }

    private static void LoadPendingScene()
    {
        string sceneName = SceneManager.pendingLoad;
        SceneManager.pendingLoad = null;
        gameObjects.FindAll(go => go.sceneHandle > 0 && go.transformRef.parentT == null).ForEach(DestroyNow);
        FlushDestroys();
        activeHandle = nextHandle++;
        SceneManager.active = new Scene(sceneName);
        SceneManager.RaiseSceneLoaded();
    }

    internal static void Quit() => Behaviours().Where(b => b.enableSent).ToList().ForEach(b => Send(b, "OnApplicationQuit"));

    internal static void Reset(string sceneName)
    {
        foreach (GameObject go in gameObjects)
        {
            go.components.ForEach(c => c.destroyed = true);
            go.destroyed = true;
        }
        scriptableObjects.ForEach(so => so.destroyed = true);
        gameObjects.Clear();
        scriptableObjects.Clear();
        coroutines.Clear();
        pendingDestroy.Clear();
        fixedTime = Time.now = 0.0;
        Time.deltaTime = 0f;
        Time.frameCount = 0;
        Time.fixedDeltaTime = 0.02f;
        Input.Clear();
        PlayerPrefs.DropCache();
        SceneManager.pendingLoad = null;
        activeHandle = nextHandle++;
        SceneManager.active = new Scene(sceneName);
    }
}
