// A plain stand-in for the game engine: keyboard and mouse input driven by StandIn, time and logging.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public enum KeyCode
{
    None = 0,
    Tab = 9,
    Return = 13,
    Escape = 27,
    Space = 32,
    Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
    A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    UpArrow = 273, DownArrow, RightArrow, LeftArrow,
    RightShift = 303, LeftShift, RightControl, LeftControl,
    Mouse0 = 323, Mouse1, Mouse2
}

// Keys change state at once; GetKeyDown/GetMouseButtonUp stay true until the end of the next frame.
public static class Input
{
    private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
    private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
    private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
    private static float pendingX, pendingY, mouseX, mouseY, horizontal, vertical;

    public static bool GetKey(KeyCode key) => held.Contains(key);
    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    public static bool GetMouseButtonDown(int button) => down.Contains(MouseKey(button));
    public static bool GetMouseButtonUp(int button) => up.Contains(MouseKey(button));

    public static float GetAxisRaw(string axisName)
    {
        switch (axisName)
        {
            case "Horizontal":
                return Keys(KeyCode.D, KeyCode.RightArrow) - Keys(KeyCode.A, KeyCode.LeftArrow);
            case "Vertical":
                return Keys(KeyCode.W, KeyCode.UpArrow) - Keys(KeyCode.S, KeyCode.DownArrow);
            case "Mouse X":
                return mouseX;
            case "Mouse Y":
                return mouseY;
            default:
                throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }
    }

    // Horizontal and Vertical move toward the keys' value by 3 units a second.
    public static float GetAxis(string axisName)
    {
        return axisName == "Horizontal" ? horizontal : axisName == "Vertical" ? vertical : GetAxisRaw(axisName);
    }

    internal static KeyCode MouseKey(int button) => button >= 0 && button <= 2 ? KeyCode.Mouse0 + button : KeyCode.None;

    private static float Keys(KeyCode key, KeyCode alternative) => held.Contains(key) || held.Contains(alternative) ? 1f : 0f;

    private static float Smooth(float current, float raw, float deltaTime)
    {
        if (raw * current < 0f)
        {
            current = 0f;
        }
        return Mathf.MoveTowards(current, raw, 3f * deltaTime);
    }

    internal static void Press(KeyCode key)
    {
        if (key != KeyCode.None && held.Add(key))
        {
            down.Add(key);
        }
    }

    internal static void Release(KeyCode key)
    {
        if (held.Remove(key))
        {
            up.Add(key);
        }
    }

    internal static void MoveMouse(float dx, float dy)
    {
        pendingX += dx;
        pendingY += dy;
    }

    internal static void BeginFrame(float deltaTime)
    {
        mouseX = pendingX;
        mouseY = pendingY;
        pendingX = pendingY = 0f;
        horizontal = Smooth(horizontal, GetAxisRaw("Horizontal"), deltaTime);
        vertical = Smooth(vertical, GetAxisRaw("Vertical"), deltaTime);
    }

    internal static void EndFrame()
    {
        down.Clear();
        up.Clear();
    }

    internal static void Clear()
    {
        held.Clear();
        EndFrame();
        pendingX = pendingY = mouseX = mouseY = horizontal = vertical = 0f;
    }
}

public static class Time
{
    internal static double now;

    public static float time => (float)now;
    public static float deltaTime { get; internal set; }
    public static int frameCount { get; internal set; }
    public static float fixedDeltaTime { get; set; } = 0.02f;
}

/// <summary>
/// Unity records both calls in its log and Console window with a stack trace; this stub writes
/// plain lines, Log to standard output and LogError to standard error.
/// </summary>
public static class Debug
{
    public static void Log(object message) => Console.Out.WriteLine(message?.ToString() ?? "Null");
    public static void LogError(object message) => Console.Error.WriteLine(message?.ToString() ?? "Null");
}
