// A small replacement for the JSON object library that the game's scripts were written against:
// only the members the scripts read, with the parsing handed to Newtonsoft.Json.
using Newtonsoft.Json.Linq;

public class JSONObject
{
    readonly JToken token;

    public JSONObject(string json) : this(JToken.Parse(json)) { }

    JSONObject(JToken token)
    {
        this.token = token;
    }

    /// <summary>The field of an object, or null when it is absent.</summary>
    public JSONObject this[string key]
    {
        get
        {
            JToken value = (token as JObject)?[key];
            return value == null ? null : new JSONObject(value);
        }
    }

    /// <summary>The element of an array, or null past its end.</summary>
    public JSONObject this[int index]
    {
        get
        {
            JArray array = token as JArray;
            return array == null || index < 0 || index >= array.Count ? null : new JSONObject(array[index]);
        }
    }

    /// <summary>The text of a string, or the JSON text of any other value.</summary>
    public string str
    {
        get { return token.Type == JTokenType.String ? (string)token : token.ToString(Newtonsoft.Json.Formatting.None); }
    }

    /// <summary>The value of a number, or 0 for anything else.</summary>
    public float f
    {
        get { return token.Type == JTokenType.Float || token.Type == JTokenType.Integer ? (float)token : 0f; }
    }

    /// <summary>The number of elements of an array or fields of an object.</summary>
    public int Count
    {
        get { return token is JContainer container ? container.Count : 0; }
    }

    public override string ToString()
    {
        return token.ToString(Newtonsoft.Json.Formatting.None);
    }
}
