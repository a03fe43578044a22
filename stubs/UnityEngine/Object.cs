// A plain stand-in for the game engine: objects, game objects, components and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

// A destroyed object compares equal to null, as in the engine.
public class Object
{
    private string objectName = "";
    internal bool destroyed;

    public string name
    {
        get => GetName();
        set => SetName(value);
    }

    internal virtual string GetName() => objectName;

    internal virtual void SetName(string value) => objectName = value ?? "";

    public static void Destroy(Object obj) => Engine.Destroy(obj);

    public static void DontDestroyOnLoad(Object target) => Engine.DontDestroyOnLoad(target);

    public static T Instantiate<T>(T original) where T : Object => Engine.Instantiate(original, null);

    public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Instantiate(original, parent);

    private static bool IsDead(Object o) => ReferenceEquals(o, null) || o.destroyed;

    public static bool operator ==(Object a, Object b) => IsDead(a) || IsDead(b) ? IsDead(a) && IsDead(b) : ReferenceEquals(a, b);

    public static bool operator !=(Object a, Object b) => !(a == b);

    public static implicit operator bool(Object o) => !IsDead(o);

    public override bool Equals(object other) => other == null ? destroyed : other is Object o && this == o;

    public override int GetHashCode() => base.GetHashCode();

    public override string ToString() => name + " (" + GetType().FullName + ")";
}

public sealed class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    private readonly List<Type> adding = new List<Type>();
    internal Transform transformRef;
    internal bool activeSelfFlag = true;
    internal int sceneHandle;

    public GameObject() : this("New Game Object")
    {
    }

    public GameObject(string name) : this(name, false, Engine.activeHandle)
    {
    }

    // Naming typeof(RectTransform) gives the object a RectTransform.
    public GameObject(string name, params Type[] components)
        : this(name, Array.IndexOf(components ?? Type.EmptyTypes, typeof(RectTransform)) >= 0, Engine.activeHandle)
    {
        foreach (Type type in components ?? Type.EmptyTypes)
        {
            AddComponent(type);
        }
    }

    internal GameObject(string name, bool rectTransform, int sceneHandle)
    {
        this.name = name;
        this.sceneHandle = sceneHandle;
        transformRef = rectTransform ? new RectTransform() : new Transform();
        transformRef.owner = this;
        components.Add(transformRef);
        Engine.gameObjects.Add(this);
    }

    public Transform transform => transformRef;

    public bool activeSelf => activeSelfFlag;

    public bool activeInHierarchy => activeSelfFlag && (transformRef.parentT == null || transformRef.parentT.owner.activeInHierarchy);

    public void SetActive(bool value)
    {
        if (activeSelfFlag != value)
        {
            activeSelfFlag = value;
            Engine.RefreshTree(this);
        }
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type componentType)
    {
        if (destroyed)
        {
            return null;
        }
        if (typeof(Transform).IsAssignableFrom(componentType))
        {
            return componentType == typeof(RectTransform) ? Engine.MakeRectTransform(this) : transformRef;
        }
        adding.Add(componentType);
        try
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in require.types)
                {
                    if (required != null && !adding.Contains(required) && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
        }
        finally
        {
            adding.Remove(componentType);
        }
        var component = (Component)Activator.CreateInstance(componentType, true);
        component.owner = this;
        Serialization.ApplyDefaults(component, 0);
        components.Add(component);
        Engine.Refresh(component);
        return component;
    }

    internal Component GetComponent(Type type) => components.Find(c => type.IsInstanceOfType(c) && !c.destroyed);

    public T GetComponent<T>()
    {
        foreach (Component c in components)
        {
            if (c is T found && !c.destroyed)
            {
                return found;
            }
        }
        return default;
    }

    // This object first, then its active children depth-first.
    public T GetComponentInChildren<T>(bool includeInactive = false)
    {
        // This object's own component is returned even when the object itself is inactive and
        // includeInactive is false; Unity returns a component only from an active GameObject in
        // that case.
        T found = GetComponent<T>();
        foreach (Transform child in transformRef.children)
        {
            if (found == null && (includeInactive || child.owner.activeSelfFlag))
            {
                found = child.owner.GetComponentInChildren<T>(includeInactive);
            }
        }
        return found;
    }
}

public class Component : Object
{
    internal GameObject owner;
    internal bool awoken;
    internal bool started;
    internal bool enableSent;

    public GameObject gameObject => owner;

    public Transform transform => owner?.transformRef;

    internal override string GetName() => owner != null ? owner.name : base.GetName();

    internal override void SetName(string value)
    {
        if (owner != null)
        {
            owner.name = value;
        }
        else
        {
            base.SetName(value);
        }
    }

    public T GetComponent<T>() => owner.GetComponent<T>();

    public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
}

public class Behaviour : Component
{
    internal bool enabledFlag = true;

    public bool enabled
    {
        get => enabledFlag;
        set
        {
            if (enabledFlag != value)
            {
                enabledFlag = value;
                Engine.Refresh(this);
            }
        }
    }
}

public class MonoBehaviour : Behaviour
{
    // Runs the routine up to its first yield at once; it stops when the object is destroyed or deactivated.
    public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

    public void StopCoroutine(Coroutine routine)
    {
        if (routine != null)
        {
            routine.done = true;
        }
    }

    public static void print(object message) => Debug.Log(message);
}

public class ScriptableObject : Object
{
    internal bool enableSent;

    public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

    public static ScriptableObject CreateInstance(Type type)
    {
        var instance = (ScriptableObject)Activator.CreateInstance(type, true);
        Serialization.ApplyDefaults(instance, 0);
        Engine.Enable(instance);
        return instance;
    }
}

public class YieldInstruction
{
}

public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public sealed class Coroutine : YieldInstruction
{
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal double waitUntil;
    internal Coroutine waitFor;
    internal int lastFrame;
    internal bool done;
}
