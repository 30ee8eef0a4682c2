// Stands in for the MiniJSON utility: objects decode to Hashtable, arrays to ArrayList, numbers to double.
using System.Collections;
using System.Globalization;
using System.Text;
using System.Text.Json;

public class MiniJSON
{
    public static object jsonDecode(string json)
    {
        if (json == null) { return null; }
        try
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                return Convert(document.RootElement);
            }
        }
        catch (JsonException)
        {
            return null;
        }
    }

    public static string jsonEncode(object json)
    {
        StringBuilder builder = new StringBuilder();
        Encode(json, builder);
        return builder.ToString();
    }

    static object Convert(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                Hashtable table = new Hashtable();
                foreach (JsonProperty property in element.EnumerateObject())
                {
                    table[property.Name] = Convert(property.Value);
                }
                return table;
            case JsonValueKind.Array:
                ArrayList list = new ArrayList();
                foreach (JsonElement item in element.EnumerateArray())
                {
                    list.Add(Convert(item));
                }
                return list;
            case JsonValueKind.String: return element.GetString();
            case JsonValueKind.Number: return element.GetDouble();
            case JsonValueKind.True: return true;
            case JsonValueKind.False: return false;
            default: return null;
        }
    }

    static void Encode(object value, StringBuilder builder)
    {
        if (value == null)
        {
            builder.Append("null");
        }
        else if (value is string || value is char)
        {
            builder.Append('"');
            foreach (char c in value.ToString())
            {
                if (c == '"' || c == '\\') { builder.Append('\\').Append(c); }
                else if (c == '\n') { builder.Append("\\n"); }
                else if (c == '\r') { builder.Append("\\r"); }
                else if (c == '\t') { builder.Append("\\t"); }
                else if (c < ' ') { builder.Append("\\u").Append(((int)c).ToString("x4")); }
                else { builder.Append(c); }
            }
            builder.Append('"');
        }
        else if (value is bool)
        {
            builder.Append((bool)value ? "true" : "false");
        }
        else if (value is IDictionary)
        {
            builder.Append('{');
            bool first = true;
            foreach (DictionaryEntry entry in (IDictionary)value)
            {
                if (!first) { builder.Append(','); }
                first = false;
                Encode(entry.Key.ToString(), builder);
                builder.Append(':');
                Encode(entry.Value, builder);
            }
            builder.Append('}');
        }
        else if (value is IList)
        {
            builder.Append('[');
            bool first = true;
            foreach (object item in (IList)value)
            {
                if (!first) { builder.Append(','); }
                first = false;
                Encode(item, builder);
            }
            builder.Append(']');
        }
        else
        {
            builder.Append(System.Convert.ToString(value, CultureInfo.InvariantCulture));
        }
    }
}
