// Stand-in for the game server (not the real server): JSON text to and from plain values
// (Dictionary<string,object>, List<object>, long, double, string, bool, null), the shapes the client's
// MiniJSON reads; the MiniJSON stand-in does the writing and reading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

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
		// Writing and reading: MiniJSON's, with the server's own kinds made plain first
		//=====================================================================

		public static string Serialize(object value)
		{
			return MiniJSON.Json.Serialize(Plain(value));
		}

		/// <summary>
		/// What MiniJSON would write otherwise: times as DATETIME_FORMAT text, floats as doubles (NaN and
		/// infinity as 0), any sequence as a list, dictionary keys as invariant text.
		/// </summary>
		private static object Plain(object value)
		{
			if (value is DateTime)
			{
				return FormatTime((DateTime)value);
			}
			if (value is float || value is double || value is decimal)
			{
				double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
				return double.IsNaN(d) || double.IsInfinity(d) ? 0.0 : d;
			}
			if (value is IDictionary)
			{
				Dictionary<string, object> dict = new Dictionary<string, object>();
				foreach (DictionaryEntry entry in (IDictionary)value)
				{
					dict[Convert.ToString(entry.Key, CultureInfo.InvariantCulture)] = Plain(entry.Value);
				}
				return dict;
			}
			if (value is IEnumerable && !(value is string))
			{
				List<object> list = new List<object>();
				foreach (object item in (IEnumerable)value)
				{
					list.Add(Plain(item));
				}
				return list;
			}
			return value;
		}

		/// <summary>
		/// Parses JSON text (comments and trailing commas allowed) into plain values; text that is not JSON throws.
		/// </summary>
		public static object Deserialize(string text)
		{
			object value = MiniJSON.Json.Deserialize(text);
			if (value == null && text.Trim() != "null")
			{
				throw new FormatException("Not JSON text.");
			}
			return value;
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
