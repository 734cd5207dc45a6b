// Stand-in for the JSONObject library for Unity: only the members the game calls, parsing and writing done by System.Text.Json.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

/// <summary>
/// One JSON value: an object (the usual case), a number, a bool, a string, an array or null.
/// A JSONObject got from GetField shares its value with the parent, so changing it changes the parent.
/// </summary>
public class JSONObject
{
    private static readonly JsonSerializerOptions Compact = new JsonSerializerOptions
    {
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
    };

    private static readonly JsonSerializerOptions Pretty = new JsonSerializerOptions
    {
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        WriteIndented = true,
    };

    // A JsonObject for an object; null stands for the JSON null value.
    private JsonNode node;

    /// <summary>An empty object.</summary>
    public JSONObject()
    {
        node = new JsonObject();
    }

    /// <summary>
    /// Parses text. Empty or unreadable text gives a null value (no fields) unless strict, which
    /// throws JsonException instead; without strict, comments and trailing commas are allowed.
    /// maxDepth and storeExcessLevels are accepted and not used.
    /// </summary>
    public JSONObject(string str, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
    {
        var options = new JsonDocumentOptions
        {
            AllowTrailingCommas = !strict,
            CommentHandling = strict ? JsonCommentHandling.Disallow : JsonCommentHandling.Skip,
        };
        try
        {
            node = JsonNode.Parse(str ?? "", null, options);
        }
        catch (JsonException)
        {
            if (strict)
            {
                throw;
            }
            node = null;
        }
    }

    private JSONObject(JsonNode node)
    {
        this.node = node;
    }

    public bool HasField(string name)
    {
        return node is JsonObject obj && obj.ContainsKey(name);
    }

    /// <summary>The field's value, or null if there is no such field.</summary>
    public JSONObject GetField(string name)
    {
        if (node is JsonObject obj && obj.TryGetPropertyValue(name, out JsonNode value))
        {
            return new JSONObject(value);
        }
        return null;
    }

    /// <summary>
    /// Sets field to the named value when that is a whole number within int range and returns
    /// true; otherwise (absent, or of another type) sets field to fallback and returns false.
    /// </summary>
    public bool GetField(ref int field, string name, int fallback)
    {
        if (Value(name) is JsonValue value && value.GetValueKind() == JsonValueKind.Number)
        {
            if (value.TryGetValue(out int whole))
            {
                field = whole;
                return true;
            }
            if (value.TryGetValue(out double number) && number == System.Math.Floor(number)
                && number >= int.MinValue && number <= int.MaxValue)
            {
                field = (int)number;
                return true;
            }
        }
        field = fallback;
        return false;
    }

    /// <summary>
    /// Sets field to the named value when that is true or false and returns true; otherwise
    /// (absent, or of another type) sets field to fallback and returns false.
    /// </summary>
    public bool GetField(ref bool field, string name, bool fallback)
    {
        JsonValueKind kind = Value(name)?.GetValueKind() ?? JsonValueKind.Null;
        if (kind == JsonValueKind.True || kind == JsonValueKind.False)
        {
            field = kind == JsonValueKind.True;
            return true;
        }
        field = fallback;
        return false;
    }

    /// <summary>
    /// Sets field to the named value when that is a string and returns true; otherwise (absent,
    /// or of another type) sets field to fallback and returns false.
    /// </summary>
    public bool GetField(ref string field, string name, string fallback)
    {
        if (Value(name) is JsonValue value && value.GetValueKind() == JsonValueKind.String)
        {
            field = value.GetValue<string>();
            return true;
        }
        field = fallback;
        return false;
    }

    public void SetField(string name, string val)
    {
        Set(name, JsonValue.Create(val));
    }

    public void SetField(string name, int val)
    {
        Set(name, JsonValue.Create(val));
    }

    public void SetField(string name, bool val)
    {
        Set(name, JsonValue.Create(val));
    }

    /// <summary>
    /// Sets the field to obj's value (JSON null for a null obj). A value that already sits in
    /// another object (or is this object) is copied; otherwise obj shares it with this object.
    /// </summary>
    public void SetField(string name, JSONObject obj)
    {
        JsonNode value = obj?.node;
        if (value != null && (value.Parent != null || value == node))
        {
            value = value.DeepClone();
        }
        Set(name, value);
    }

    public override string ToString()
    {
        return ToString(false);
    }

    public string ToString(bool pretty)
    {
        return node == null ? "null" : node.ToJsonString(pretty ? Pretty : Compact);
    }

    private JsonNode Value(string name)
    {
        return node is JsonObject obj && obj.TryGetPropertyValue(name, out JsonNode value) ? value : null;
    }

    private void Set(string name, JsonNode value)
    {
        // A value that is not an object becomes an empty object on its first field.
        if (node is not JsonObject obj)
        {
            obj = new JsonObject();
            node = obj;
        }
        obj[name] = value;
    }
}
