/*
 * Converts between JSON text and Hashtable or ArrayList values. Encoding walks the value
 * recursively into one StringBuilder and tests types in a fixed order: null, string or char, bool,
 * dictionary, other enumerable, convertible number, and last the ToString text written as a
 * string.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

/// <summary>
/// JSON for the local data file and the chests config: objects become Hashtables with string keys,
/// arrays ArrayLists and every number a double.
/// </summary>
public class MiniJSON
{
    public static object jsonDecode(string json)
    {
        return ff.ff_json.Decode(json, false, false);
    }

    public static string jsonEncode(object json)
    {
        StringBuilder sb = new StringBuilder();
        Encode(json, sb);
        return sb.ToString();
    }

    static void Encode(object value, StringBuilder sb)
    {
        if (value == null)
        {
            sb.Append("null");
        }
        else if (value is string || value is char)
        {
            sb.Append('"');
            foreach (char c in value.ToString())
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ')
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
        else if (value is bool)
        {
            sb.Append((bool)value ? "true" : "false");
        }
        else if (value is IDictionary)
        {
            sb.Append('{');
            bool first = true;
            foreach (DictionaryEntry entry in (IDictionary)value)
            {
                if (!first) sb.Append(',');
                first = false;
                Encode(entry.Key.ToString(), sb);
                sb.Append(':');
                Encode(entry.Value, sb);
            }
            sb.Append('}');
        }
        else if (value is IEnumerable)
        {
            sb.Append('[');
            bool first = true;
            foreach (object item in (IEnumerable)value)
            {
                if (!first) sb.Append(',');
                first = false;
                Encode(item, sb);
            }
            sb.Append(']');
        }
        else if (value is IConvertible)
        {
            // bool and string are IConvertible too, hence their earlier tests. Here, any
            // convertible number is written as a double in round-trip format with the invariant
            // culture, so 3 gives 3 and 0.1 gives 0.1 whatever the locale's decimal mark.
            sb.Append(Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture));
        }
        else
        {
            Encode(value.ToString(), sb);
        }
    }
}

public static class MiniJsonExtensions
{
    public static Hashtable hashtableFromJson(this string json)
    {
        // Returns null when the top level of the JSON is not an object, because as yields null
        // instead of throwing.
        return MiniJSON.jsonDecode(json) as Hashtable;
    }
}
