// Stand-in for MiniJSON (MiniJSON.Json): reads and writes JSON through System.Text.Json, giving the
// value kinds MiniJSON gives: Dictionary<string, object>, List<object>, long, double, string, bool, null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        static readonly JsonDocumentOptions ReadOptions = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip,
        };

        /// <summary>
        /// Parses a JSON text. Objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;,
        /// integers long, other numbers double. Text that is not JSON gives null.
        /// </summary>
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            json = json.TrimStart('\uFEFF');
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json, ReadOptions))
                {
                    return ToValue(doc.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        static object ToValue(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> table = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        table[p.Name] = ToValue(p.Value);
                    }
                    return table;
                case JsonValueKind.Array:
                    List<object> array = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        array.Add(ToValue(item));
                    }
                    return array;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    string raw = e.GetRawText();
                    long l;
                    // Integer text that does not fit a long comes back here as a double. So does
                    // integer text with an exponent: 1e3 gives 1000.0. MiniJSON reads any number
                    // without a decimal point as a long and returns 0 for both of these.
                    if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && e.TryGetInt64(out l))
                    {
                        return l;
                    }
                    double d;
                    return e.TryGetDouble(out d) ? d : double.Parse(raw, NumberStyles.Float, CultureInfo.InvariantCulture);
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Writes a value as JSON: dictionaries (any IDictionary) as objects, lists as arrays,
        /// numbers in invariant culture, enums as their numbers, anything else as its string.
        /// </summary>
        public static string Serialize(object obj)
        {
            StringBuilder builder = new StringBuilder();
            WriteValue(builder, obj);
            return builder.ToString();
        }

        static void WriteValue(StringBuilder builder, object value)
        {
            if (value == null)
            {
                builder.Append("null");
            }
            else if (value is string s)
            {
                WriteString(builder, s);
            }
            else if (value is bool b)
            {
                builder.Append(b ? "true" : "false");
            }
            else if (value is IDictionary dict)
            {
                builder.Append('{');
                bool first = true;
                foreach (DictionaryEntry entry in dict)
                {
                    if (!first)
                    {
                        builder.Append(',');
                    }
                    WriteString(builder, entry.Key.ToString());
                    builder.Append(':');
                    WriteValue(builder, entry.Value);
                    first = false;
                }
                builder.Append('}');
            }
            else if (value is IList list)
            {
                builder.Append('[');
                bool first = true;
                foreach (object item in list)
                {
                    if (!first)
                    {
                        builder.Append(',');
                    }
                    WriteValue(builder, item);
                    first = false;
                }
                builder.Append(']');
            }
            else if (value is char c)
            {
                WriteString(builder, c.ToString());
            }
            else if (value is Enum)
            {
                // Enums are written as their numbers, such as 2, while MiniJSON writes an enum as
                // the quoted string of its name.
                builder.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
            }
            else if (value is float f)
            {
                builder.Append(f.ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is double || value is decimal)
            {
                builder.Append(Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is int || value is uint || value is long || value is ulong
                || value is short || value is ushort || value is sbyte || value is byte)
            {
                builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else
            {
                WriteString(builder, Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }

        static void WriteString(StringBuilder builder, string str)
        {
            builder.Append('"');
            foreach (char c in str)
            {
                switch (c)
                {
                    case '"': builder.Append("\\\""); break;
                    case '\\': builder.Append("\\\\"); break;
                    case '\b': builder.Append("\\b"); break;
                    case '\f': builder.Append("\\f"); break;
                    case '\n': builder.Append("\\n"); break;
                    case '\r': builder.Append("\\r"); break;
                    case '\t': builder.Append("\\t"); break;
                    default:
                        if (c < ' ' || c > '~')
                        {
                            builder.Append("\\u");
                            builder.Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            builder.Append(c);
                        }
                        break;
                }
            }
            builder.Append('"');
        }
    }
}
