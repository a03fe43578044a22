// A plain stand-in for the game engine: the serializer's field rules, JsonUtility and PlayerPrefs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine;

internal static class Serialization
{
    private static readonly Assembly EngineAssembly = typeof(Object).Assembly;
    private static readonly Assembly CoreAssembly = typeof(object).Assembly;

    /// <summary>
    /// Only these four engine structs count as serializable here, and any other engine value type
    /// fails IsUserSerializable because of its assembly, so such fields are skipped by
    /// SerializedFields, ApplyDefaults and JsonUtility; Unity serializes engine structs such as
    /// Rect or Vector4.
    /// </summary>
    internal static bool IsEngineStruct(Type t) => t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Quaternion) || t == typeof(Color);

    internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

    // A [Serializable] class or struct of the game's own (not the BCL's, not an engine object).
    internal static bool IsUserSerializable(Type t)
    {
        return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsPrimitive && !t.IsEnum && !t.IsAbstract
            && !t.ContainsGenericParameters && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
            && t.Assembly != CoreAssembly && t.Assembly != EngineAssembly && !(t.Namespace ?? "").StartsWith("System", StringComparison.Ordinal);
    }

    // Primitives, enums, strings, the engine's structs, [Serializable] types, and lists/arrays of those;
    // references to engine objects only when engineObjects is set (JsonUtility leaves them out).
    internal static bool IsSerializableType(Type t, bool engineObjects, bool allowCollection = true)
    {
        if (t.IsPrimitive)
        {
            return t != typeof(IntPtr) && t != typeof(UIntPtr);
        }
        if (t.IsEnum || t == typeof(string) || IsEngineStruct(t))
        {
            return true;
        }
        if (typeof(Object).IsAssignableFrom(t))
        {
            return engineObjects;
        }
        if ((t.IsArray && t.GetArrayRank() == 1) || IsList(t))
        {
            return allowCollection && IsSerializableType(t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0], engineObjects, false);
        }
        return IsUserSerializable(t);
    }

    // Public or [SerializeField] instance fields of serializable types, base class first; the
    // engine's own classes contribute none.
    internal static List<FieldInfo> SerializedFields(Type type, bool engineObjects)
    {
        if (IsEngineStruct(type))
        {
            return type.GetFields(BindingFlags.Instance | BindingFlags.Public).ToList();
        }
        var chain = new List<Type>();
        for (Type t = type; t != null && t.Assembly != EngineAssembly && t.Assembly != CoreAssembly; t = t.BaseType)
        {
            chain.Insert(0, t);
        }
        return chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializableType(f.FieldType, engineObjects))
            .ToList();
    }

    internal static object New(Type t)
    {
        try
        {
            return Activator.CreateInstance(t, true);
        }
        catch (MissingMethodException)
        {
            return RuntimeHelpers.GetUninitializedObject(t);
        }
    }

    // What the engine's serializer gives a fresh object: "" for null strings, empty lists and
    // arrays, and new instances of [Serializable] classes, recursively (7 levels deep).
    internal static void ApplyDefaults(object target, int depth)
    {
        foreach (FieldInfo f in depth > 7 ? new List<FieldInfo>() : SerializedFields(target.GetType(), true))
        {
            Type t = f.FieldType;
            object value = f.GetValue(target);
            if (value == null && t == typeof(string))
            {
                f.SetValue(target, "");
            }
            else if (value == null && t.IsArray)
            {
                f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
            }
            else if (value == null && IsList(t))
            {
                f.SetValue(target, Activator.CreateInstance(t));
            }
            else if (IsUserSerializable(t))
            {
                value ??= New(t);
                ApplyDefaults(value, depth + 1);
                f.SetValue(target, value);
            }
        }
    }
}

// The engine's JSON rules over Newtonsoft's JSON tree: only serialized fields, no engine object
// references, enums as numbers; null strings, lists and classes are written as "", [] and {}.
public static class JsonUtility
{
    private const int MaxDepth = 10;

    public static string ToJson(object obj)
    {
        return obj == null || (obj is Object o && o == null) ? "" : ObjectToken(obj, 0).ToString(Formatting.None);
    }

    // Sets only the fields present in the JSON; nested classes and structs are overwritten in place.
    // An empty or malformed document throws an ArgumentException.
    public static void FromJsonOverwrite(string json, object objectToOverwrite)
    {
        if (objectToOverwrite == null)
        {
            throw new ArgumentNullException(nameof(objectToOverwrite));
        }
        if (string.IsNullOrWhiteSpace(json))
        {
            throw new ArgumentException("JSON parse error: The document is empty.");
        }
        try
        {
            Overwrite(objectToOverwrite, JObject.Parse(json), 0);
        }
        catch (Exception e) when (e is JsonException || e is FormatException || e is InvalidCastException || e is OverflowException)
        {
            throw new ArgumentException("JSON parse error: " + e.Message, e);
        }
    }

    private static JObject ObjectToken(object obj, int depth)
    {
        var result = new JObject();
        foreach (FieldInfo f in Serialization.SerializedFields(obj.GetType(), false))
        {
            JToken value = Token(f.GetValue(obj), f.FieldType, depth + 1);
            if (value != null)
            {
                result[f.Name] = value;
            }
        }
        return result;
    }

    private static JToken Token(object value, Type t, int depth)
    {
        if (t == typeof(string) || t.IsPrimitive || t.IsEnum)
        {
            return new JValue(t.IsEnum ? Convert.ToInt64(value) : value ?? "");
        }
        if (depth > MaxDepth)
        {
            return null;
        }
        if (t.IsArray || Serialization.IsList(t))
        {
            Type element = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
            var items = ((IEnumerable)value ?? Array.Empty<object>()).Cast<object>().Select(item => Token(item, element, depth + 1));
            return new JArray(items.Where(item => item != null));
        }
        return ObjectToken(value ?? Serialization.New(t), depth);
    }

    private static void Overwrite(object target, JObject data, int depth)
    {
        foreach (FieldInfo f in Serialization.SerializedFields(target.GetType(), false))
        {
            if (data.TryGetValue(f.Name, out JToken token))
            {
                f.SetValue(target, Value(token, f.FieldType, f.GetValue(target), depth + 1));
            }
        }
    }

    private static object Value(JToken token, Type t, object current, int depth)
    {
        if (t == typeof(string))
        {
            return token.Type == JTokenType.Null ? "" : token.Type == JTokenType.String ? (string)token : token.ToString(Formatting.None);
        }
        if (t.IsEnum)
        {
            return token.Type == JTokenType.String ? Enum.Parse(t, (string)token, true) : Enum.ToObject(t, token.ToObject<long>());
        }
        if (t.IsPrimitive)
        {
            return token.Type == JTokenType.Null ? current ?? Activator.CreateInstance(t) : token.ToObject(t);
        }
        if (t.IsArray || Serialization.IsList(t))
        {
            Type element = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
            object[] items = (token as JArray ?? new JArray()).Select(item => Value(item, element, null, depth + 1)).ToArray();
            IList result = t.IsArray ? Array.CreateInstance(element, items.Length) : (IList)Activator.CreateInstance(t);
            for (int i = 0; i < items.Length; i++)
            {
                if (t.IsArray)
                {
                    result[i] = items[i];
                }
                else
                {
                    result.Add(items[i]);
                }
            }
            return result;
        }
        if (current == null)
        {
            current = Serialization.New(t);
            Serialization.ApplyDefaults(current, 0);
        }
        if (token is JObject data && depth <= MaxDepth)
        {
            Overwrite(current, data, depth);
        }
        return current;
    }
}

// One JSON file of strings: PLAYERPREFS_PATH, else PlayerPrefs.json beside the program. Read on
// first use and written on every change.
public static class PlayerPrefs
{
    private static readonly object Gate = new object();
    private static Dictionary<string, string> values;
    private static string path;

    private static Dictionary<string, string> Values
    {
        get
        {
            if (values == null)
            {
                string fromEnvironment = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
                path = string.IsNullOrEmpty(fromEnvironment) ? Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json") : fromEnvironment;
                try
                {
                    values = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) : null;
                }
                catch (JsonException)
                {
                }
                values ??= new Dictionary<string, string>();
            }
            return values;
        }
    }

    public static string GetString(string key) => GetString(key, "");

    public static string GetString(string key, string defaultValue)
    {
        lock (Gate)
        {
            return Values.TryGetValue(key, out string value) ? value : defaultValue;
        }
    }

    public static bool HasKey(string key)
    {
        lock (Gate)
        {
            return Values.ContainsKey(key);
        }
    }

    public static void SetString(string key, string value) => Change(v => v[key] = value ?? "");

    public static void DeleteAll() => Change(v => v.Clear());

    internal static void DropCache()
    {
        lock (Gate)
        {
            values = null;
        }
    }

    private static void Change(Action<Dictionary<string, string>> change)
    {
        lock (Gate)
        {
            change(Values);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            // The file is rewritten on every SetString and DeleteAll, and nothing more is written
            // on quit; Unity keeps changes in memory until PlayerPrefs.Save or a normal quit
            // writes them to disk.
            File.WriteAllText(path, JsonConvert.SerializeObject(values, Formatting.Indented));
        }
    }
}
