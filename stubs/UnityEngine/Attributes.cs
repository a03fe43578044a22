// A plain stand-in for the game engine: the attributes the game's scripts put on their classes and fields.
using System;

namespace UnityEngine;

public class SerializeField : Attribute
{
}

public class HideInInspector : Attribute
{
}

/// <summary>
/// Unity's PropertyAttribute also has an order property that sets the drawing order; this stub has
/// none.
/// </summary>
[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
public abstract class PropertyAttribute : Attribute
{
}

[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
public class HeaderAttribute : PropertyAttribute
{
    public readonly string header;

    public HeaderAttribute(string header) => this.header = header;
}

[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
public class SpaceAttribute : PropertyAttribute
{
    public readonly float height;

    public SpaceAttribute() : this(8f)
    {
    }

    public SpaceAttribute(float height) => this.height = height;
}

public class TooltipAttribute : PropertyAttribute
{
    public readonly string tooltip;

    public TooltipAttribute(string tooltip) => this.tooltip = tooltip;
}

public class RangeAttribute : PropertyAttribute
{
    public readonly float min;
    public readonly float max;

    public RangeAttribute(float min, float max)
    {
        this.min = min;
        this.max = max;
    }
}

[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public class CreateAssetMenuAttribute : Attribute
{
    public string menuName { get; set; }
    public string fileName { get; set; }
    public int order { get; set; }
}

[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
public class DisallowMultipleComponent : Attribute
{
}

// AddComponent adds the required types first.
[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
public class RequireComponent : Attribute
{
    /// <summary>
    /// Unity exposes the required types as the public fields m_Type0, m_Type1 and m_Type2; this
    /// stub keeps them in one internal array.
    /// </summary>
    internal readonly Type[] types;

    public RequireComponent(Type requiredComponent) => types = new[] { requiredComponent };

    public RequireComponent(Type requiredComponent, Type requiredComponent2) => types = new[] { requiredComponent, requiredComponent2 };

    public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
    {
        types = new[] { requiredComponent, requiredComponent2, requiredComponent3 };
    }
}
