// A plain stand-in for the game engine: transforms, animation, movement, cameras and plain assets.
using System.Collections.Generic;

namespace UnityEngine;

// Position and rotation only (no scale).
public class Transform : Component
{
    internal Vector3 localPos;
    internal Quaternion localRot = Quaternion.identity;
    internal Transform parentT;
    internal readonly List<Transform> children = new List<Transform>();

    public Vector3 position
    {
        get => parentT == null ? localPos : parentT.TransformPoint(localPos);
        set => localPos = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * (value - parentT.position);
    }

    public Quaternion rotation
    {
        get => parentT == null ? localRot : parentT.rotation * localRot;
        set => localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
    }

    public Vector3 eulerAngles
    {
        get => rotation.eulerAngles;
        set => rotation = Quaternion.Euler(value);
    }

    public Vector3 forward => rotation * Vector3.forward;
    public Vector3 right => rotation * Vector3.right;
    public Vector3 up => rotation * Vector3.up;

    public Transform parent
    {
        get => parentT;
        set => SetParent(value);
    }

    public int childCount => children.Count;

    /// <summary>
    /// Past the last child this stub throws the list's ArgumentOutOfRangeException, where Unity
    /// throws its own UnityException.
    /// </summary>
    public Transform GetChild(int index) => children[index];

    public void SetParent(Transform parent) => SetParent(parent, true);

    public void SetParent(Transform parent, bool worldPositionStays)
    {
        if (ReferenceEquals(parent, parentT))
        {
            return;
        }
        for (Transform t = parent; t != null; t = t.parentT)
        {
            if (ReferenceEquals(t, this))
            {
                Debug.LogError("Cannot make " + name + " a child of its own descendant.");
                return;
            }
        }
        Vector3 worldPosition = position;
        Quaternion worldRotation = rotation;
        parentT?.children.Remove(this);
        parentT = parent;
        parent?.children.Add(this);
        if (worldPositionStays)
        {
            SetPositionAndRotation(worldPosition, worldRotation);
        }
        Engine.OnParentChanged(owner);
    }

    public void Translate(Vector3 translation) => Translate(translation, Space.Self);

    public void Translate(Vector3 translation, Space relativeTo)
    {
        position += relativeTo == Space.World ? translation : rotation * translation;
    }

    public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
    {
        this.position = position;
        this.rotation = rotation;
    }

    public Vector3 TransformPoint(Vector3 position) => this.position + rotation * position;
}

public class RectTransform : Transform
{
}

public static class RectTransformUtility
{
    /// <summary>
    /// This stub ignores cam and the rectangle's rotation and size, subtracts the rectangle's
    /// position from the point, and always returns true. Unity projects the point through the
    /// camera onto the rectangle's plane and returns false when it misses.
    /// </summary>
    public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
    {
        localPoint = screenPoint - (Vector2)rect.position;
        return true;
    }
}

/// <summary>
/// Unity's Camera renders and converts between screen and world points; this stub's is an empty
/// Behaviour with none of that.
/// </summary>
public class Camera : Behaviour
{
}

[RequireComponent(typeof(RectTransform))]
public class Canvas : Behaviour
{
    public Camera worldCamera { get; set; }
}

public class CanvasRenderer : Component
{
    private float alpha = 1f;

    public void SetAlpha(float alpha) => this.alpha = alpha;

    public float GetAlpha() => alpha;
}

public class Sprite : Object
{
}

public class Font : Object
{
    public Font()
    {
    }

    public Font(string name) => this.name = name;
}

public class Avatar : Object
{
}

public enum HumanBodyBones
{
    Hips, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot, Spine, Chest, Neck, Head,
    LeftShoulder, RightShoulder, LeftUpperArm, RightUpperArm, LeftLowerArm, RightLowerArm, LeftHand, RightHand, LeftToes, RightToes
}

public class Animator : Behaviour
{
    private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
    private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
    private readonly Dictionary<int, float> velocities = new Dictionary<int, float>();
    private readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
    private readonly Dictionary<int, string> states = new Dictionary<int, string>();

    public float speed { get; set; } = 1f;

    public Avatar avatar { get; set; }

    // 32-bit FNV-1a of the name's UTF-16 code units.
    public static int StringToHash(string name)
    {
        uint hash = 2166136261;
        foreach (char c in name ?? "")
        {
            hash = (hash ^ c) * 16777619;
        }
        return unchecked((int)hash);
    }

    public void SetBool(string name, bool value) => bools[StringToHash(name)] = value;

    public void SetBool(int id, bool value) => bools[id] = value;

    public bool GetBool(string name) => GetBool(StringToHash(name));

    public bool GetBool(int id) => bools.TryGetValue(id, out bool value) && value;

    public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);

    public void SetFloat(int id, float value)
    {
        floats[id] = value;
        velocities[id] = 0f;
    }

    public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(StringToHash(name), value, dampTime, deltaTime);

    // Eases the stored value toward the target, as Mathf.SmoothDamp with dampTime.
    public void SetFloat(int id, float value, float dampTime, float deltaTime)
    {
        velocities.TryGetValue(id, out float velocity);
        floats[id] = dampTime > 0f ? Mathf.SmoothDamp(GetFloat(id), value, ref velocity, dampTime, float.PositiveInfinity, deltaTime) : value;
        velocities[id] = dampTime > 0f ? velocity : 0f;
    }

    public float GetFloat(string name) => GetFloat(StringToHash(name));

    public float GetFloat(int id) => floats.TryGetValue(id, out float value) ? value : 0f;

    public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
    {
        states[layer < 0 ? 0 : layer] = stateName;
    }

    // Stand-in only: the state last played on the layer, or null.
    public string GetCurrentState(int layer) => states.TryGetValue(layer, out string state) ? state : null;

    public void SetLayerWeight(int layerIndex, float weight) => layerWeights[layerIndex] = weight;

    // With an avatar: the descendant named like the bone ("LeftToes"), or null.
    public Transform GetBoneTransform(HumanBodyBones humanBoneId)
    {
        return avatar == null ? null : FindDescendant(transform, humanBoneId.ToString());
    }

    private static Transform FindDescendant(Transform root, string boneName)
    {
        foreach (Transform child in root.children)
        {
            Transform found = child.name == boneName ? child : FindDescendant(child, boneName);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}

public enum CollisionFlags
{
    None = 0,
    Sides = 1,
    Above = 2,
    Below = 4
}

// Moves freely above a flat floor at y = 0.
public class CharacterController : Component
{
    public float radius { get; set; } = 0.5f;
    public float height { get; set; } = 2f;
    public Vector3 center { get; set; }
    public float stepOffset { get; set; } = 0.3f;
    public bool isGrounded { get; private set; }

    public CollisionFlags Move(Vector3 motion)
    {
        Vector3 target = transform.position + motion;
        isGrounded = target.y <= 0f;
        target.y = isGrounded ? 0f : target.y;
        transform.position = target;
        return isGrounded ? CollisionFlags.Below : CollisionFlags.None;
    }
}
