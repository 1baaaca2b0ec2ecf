// Stand-in for the game server (not the real server): JSON text to and from plain values
// (Dictionary<string,object>, List<object>, long, double, string, bool, null), the shapes the client's
// MiniJSON reads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace GameServer
{
	internal static class Json
	{
		/// <summary>Date and time as the client reads them (DataBase / DataGetter).</summary>
		public const string DATETIME_FORMAT = "yyyy-MM-dd HH:mm:ss";

		public static string FormatTime(DateTime time)
		{
			return time.ToString(DATETIME_FORMAT, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Reads "yyyy-MM-dd HH:mm:ss" (or any invariant date text); empty or unreadable text gives def.
		/// </summary>
		public static DateTime ParseTime(string text, DateTime def)
		{
			if (string.IsNullOrEmpty(text))
			{
				return def;
			}
			DateTime time;
			if (DateTime.TryParseExact(text.Trim(), DATETIME_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out time)
				|| DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
			{
				return time;
			}
			return def;
		}

		//=====================================================================
		// Writing
		//=====================================================================

		public static string Serialize(object value)
		{
			StringBuilder sb = new StringBuilder();
			Write(sb, value);
			return sb.ToString();
		}

		private static void Write(StringBuilder sb, object value)
		{
			if (value == null)
			{
				sb.Append("null");
			}
			else if (value is string)
			{
				WriteString(sb, (string)value);
			}
			else if (value is bool)
			{
				sb.Append((bool)value ? "true" : "false");
			}
			else if (value is DateTime)
			{
				WriteString(sb, FormatTime((DateTime)value));
			}
			else if (value is Enum)
			{
				sb.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
			}
			else if (value is int || value is long || value is uint || value is short || value is ushort || value is byte || value is sbyte)
			{
				sb.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
			}
			else if (value is ulong)
			{
				sb.Append(((ulong)value).ToString(CultureInfo.InvariantCulture));
			}
			else if (value is float || value is double || value is decimal)
			{
				double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
				if (double.IsNaN(d) || double.IsInfinity(d))
				{
					d = 0;
				}
				sb.Append(d.ToString("R", CultureInfo.InvariantCulture));
			}
			else if (value is IDictionary)
			{
				IDictionary dict = (IDictionary)value;
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry entry in dict)
				{
					if (!first)
					{
						sb.Append(',');
					}
					first = false;
					WriteString(sb, Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
					sb.Append(':');
					Write(sb, entry.Value);
				}
				sb.Append('}');
			}
			else if (value is IEnumerable)
			{
				sb.Append('[');
				bool first = true;
				foreach (object item in (IEnumerable)value)
				{
					if (!first)
					{
						sb.Append(',');
					}
					first = false;
					Write(sb, item);
				}
				sb.Append(']');
			}
			else
			{
				WriteString(sb, Convert.ToString(value, CultureInfo.InvariantCulture));
			}
		}

		private static void WriteString(StringBuilder sb, string text)
		{
			sb.Append('"');
			foreach (char c in text)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < 0x20)
						{
							sb.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
						}
						else
						{
							sb.Append(c);
						}
						break;
				}
			}
			sb.Append('"');
		}

		//=====================================================================
		// Reading
		//=====================================================================

		/// <summary>
		/// Parses JSON text (comments and trailing commas allowed) into plain values.
		/// </summary>
		public static object Deserialize(string text)
		{
			JsonDocumentOptions options = new JsonDocumentOptions
			{
				AllowTrailingCommas = true,
				CommentHandling = JsonCommentHandling.Skip,
			};
			using (JsonDocument doc = JsonDocument.Parse(text, options))
			{
				return ToValue(doc.RootElement);
			}
		}

		private static object ToValue(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JsonProperty property in element.EnumerateObject())
					{
						dict[property.Name] = ToValue(property.Value);
					}
					return dict;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in element.EnumerateArray())
					{
						list.Add(ToValue(item));
					}
					return list;
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					long l;
					if (element.TryGetInt64(out l))
					{
						return l;
					}
					return element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		//=====================================================================
		// Plain value helpers
		//=====================================================================

		public static long GetLong(Dictionary<string, object> row, string key, long def = 0)
		{
			object value;
			if (row == null || !row.TryGetValue(key, out value) || value == null)
			{
				return def;
			}
			if (value is long)
			{
				return (long)value;
			}
			if (value is double)
			{
				return (long)(double)value;
			}
			if (value is bool)
			{
				return (bool)value ? 1 : 0;
			}
			long parsed;
			if (long.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed))
			{
				return parsed;
			}
			return def;
		}

		public static int GetInt(Dictionary<string, object> row, string key, int def = 0)
		{
			return (int)GetLong(row, key, def);
		}

		public static uint GetUInt(Dictionary<string, object> row, string key, uint def = 0)
		{
			return (uint)GetLong(row, key, def);
		}

		public static double GetDouble(Dictionary<string, object> row, string key, double def = 0)
		{
			object value;
			if (row == null || !row.TryGetValue(key, out value) || value == null)
			{
				return def;
			}
			if (value is double)
			{
				return (double)value;
			}
			if (value is long)
			{
				return (long)value;
			}
			double parsed;
			if (double.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
			{
				return parsed;
			}
			return def;
		}

		public static string GetString(Dictionary<string, object> row, string key, string def = "")
		{
			object value;
			if (row == null || !row.TryGetValue(key, out value) || value == null)
			{
				return def;
			}
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public static bool GetBool(Dictionary<string, object> row, string key, bool def = false)
		{
			object value;
			if (row == null || !row.TryGetValue(key, out value) || value == null)
			{
				return def;
			}
			if (value is bool)
			{
				return (bool)value;
			}
			return GetLong(row, key, def ? 1 : 0) != 0;
		}

		public static List<object> GetList(Dictionary<string, object> row, string key)
		{
			object value;
			if (row == null || !row.TryGetValue(key, out value))
			{
				return new List<object>();
			}
			return (value as List<object>) ?? new List<object>();
		}

		public static Dictionary<string, object> GetObject(Dictionary<string, object> row, string key)
		{
			object value;
			if (row == null || !row.TryGetValue(key, out value))
			{
				return new Dictionary<string, object>();
			}
			return (value as Dictionary<string, object>) ?? new Dictionary<string, object>();
		}
	}
}
