// Stand-in for the game server (not the real server): the client's request format and the answer envelope.
// A request is a form POST with "p" = Util.EncryptAES("k=v" pairs joined by Util.ESCAPE_AND and
// Util.ESCAPE_EQUALS, then "h" = MD5(values + web hash)) and "h" = MD5(values) (Server.CreateParameter);
// the answer is {code, maintenance, downloadFlg, serverTime, masterVersion, result}, always HTTP 200.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;

namespace GameServer
{
	/// <summary>
	/// An error answer: code not 0 and result.popupData for the client's alert.
	/// </summary>
	internal sealed class ApiException : Exception
	{
		/// <summary>CheckHashManager.Response.ERROR_LOGIN_DATA_VERY_ERROR: the client returns to Title.</summary>
		public const int LOGIN_DATA_ERROR = (int)CheckHashManager.Response.ERROR_LOGIN_DATA_VERY_ERROR;
		public const int BAD_REQUEST = 10;
		public const int UNKNOWN_API = 11;
		public const int INVALID_PARAMETER = 12;
		public const int NAME_REFUSED = 100;
		public const int BIRTHDAY_REFUSED = 101;
		public const int SERVER_ERROR = 99;

		public int Code { get; private set; }
		public string Title { get; private set; }
		public string PopupMessage { get; private set; }

		public ApiException(int code, string title, string message)
			: base(message)
		{
			Code = code;
			Title = title;
			PopupMessage = message;
		}
	}

	/// <summary>
	/// The decoded parameters of one request, in the order the client wrote them.
	/// </summary>
	internal sealed class RequestParams
	{
		private readonly List<KeyValuePair<string, string>> m_Pairs = new List<KeyValuePair<string, string>>();
		private readonly Dictionary<string, string> m_Dict = new Dictionary<string, string>(StringComparer.Ordinal);

		public void Add(string key, string value)
		{
			m_Pairs.Add(new KeyValuePair<string, string>(key, value));
			m_Dict[key] = value;
		}

		public IList<KeyValuePair<string, string>> Pairs { get { return m_Pairs; } }

		public bool Has(string key)
		{
			return m_Dict.ContainsKey(key);
		}

		public string GetString(string key, string def = "")
		{
			string value;
			return m_Dict.TryGetValue(key, out value) && value != null ? value : def;
		}

		public long GetLong(string key, long def = 0)
		{
			long value;
			string text = GetString(key, null);
			if (text != null && long.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
			{
				return value;
			}
			return def;
		}

		public int GetInt(string key, int def = 0)
		{
			return (int)GetLong(key, def);
		}

		public uint GetUInt(string key, uint def = 0)
		{
			long value = GetLong(key, def);
			return value < 0 ? def : (uint)value;
		}

		/// <summary>True/False (bool.ToString) or a number (0 = false).</summary>
		public bool GetBool(string key, bool def = false)
		{
			string text = GetString(key, null);
			if (text == null)
			{
				return def;
			}
			bool b;
			if (bool.TryParse(text.Trim(), out b))
			{
				return b;
			}
			return GetLong(key, def ? 1 : 0) != 0;
		}
	}

	internal static class Protocol
	{
		/// <summary>Server.sWebHash: the salt of the "h" inside "p" (never changed by the client).</summary>
		public const string WEB_HASH = "WEB_HASH_PLACEHOLDER";
		/// <summary>Server.sUseHash: the salt of the outer "h" form field (empty).</summary>
		public const string USE_HASH = "";

		/// <summary>
		/// Form fields of a POST body (application/x-www-form-urlencoded or multipart/form-data).
		/// </summary>
		public static Dictionary<string, string> ParseForm(string contentType, byte[] body)
		{
			Dictionary<string, string> form = new Dictionary<string, string>(StringComparer.Ordinal);
			contentType = contentType ?? string.Empty;
			int boundaryAt = contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
			if (contentType.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase) && boundaryAt >= 0)
			{
				string boundary = contentType.Substring(boundaryAt + "boundary=".Length).Trim().Trim('"');
				int semicolon = boundary.IndexOf(';');
				if (semicolon >= 0)
				{
					boundary = boundary.Substring(0, semicolon);
				}
				ParseMultipart(Encoding.UTF8.GetString(body), boundary, form);
				return form;
			}

			string text = Encoding.UTF8.GetString(body);
			foreach (string part in text.Split('&'))
			{
				if (part.Length == 0)
				{
					continue;
				}
				int eq = part.IndexOf('=');
				string key = eq < 0 ? part : part.Substring(0, eq);
				string value = eq < 0 ? string.Empty : part.Substring(eq + 1);
				form[WebUtility.UrlDecode(key)] = WebUtility.UrlDecode(value);
			}
			return form;
		}

		private static void ParseMultipart(string text, string boundary, Dictionary<string, string> form)
		{
			string delimiter = "--" + boundary;
			foreach (string rawPart in text.Split(new string[] { delimiter }, StringSplitOptions.None))
			{
				string part = rawPart;
				if (part.StartsWith("--", StringComparison.Ordinal))
				{
					continue;
				}
				int headerEnd = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
				int skip = 4;
				if (headerEnd < 0)
				{
					headerEnd = part.IndexOf("\n\n", StringComparison.Ordinal);
					skip = 2;
				}
				if (headerEnd < 0)
				{
					continue;
				}
				string headers = part.Substring(0, headerEnd);
				string value = part.Substring(headerEnd + skip);
				if (value.EndsWith("\r\n", StringComparison.Ordinal))
				{
					value = value.Substring(0, value.Length - 2);
				}
				else if (value.EndsWith("\n", StringComparison.Ordinal))
				{
					value = value.Substring(0, value.Length - 1);
				}
				int nameAt = headers.IndexOf("name=\"", StringComparison.OrdinalIgnoreCase);
				if (nameAt < 0)
				{
					continue;
				}
				int nameStart = nameAt + "name=\"".Length;
				int nameEnd = headers.IndexOf('"', nameStart);
				if (nameEnd < 0)
				{
					continue;
				}
				form[headers.Substring(nameStart, nameEnd - nameStart)] = value;
			}
		}

		/// <summary>
		/// Decrypts "p", splits it into its pairs and checks both hashes. Throws ApiException(BAD_REQUEST)
		/// when the request is not in the client's format or a hash does not match.
		/// </summary>
		public static RequestParams Decode(Dictionary<string, string> form)
		{
			string p;
			string h;
			if (!form.TryGetValue("p", out p) || !form.TryGetValue("h", out h) || string.IsNullOrEmpty(p))
			{
				throw BadRequest("The request has no parameters.");
			}

			// Base64 never holds a space: a '+' that reached us unescaped was read as one.
			p = p.Replace(' ', '+');

			string plain;
			try
			{
				plain = Encoding.UTF8.GetString(Util.DecryptAESByte(Convert.FromBase64String(p)));
			}
			catch (Exception)
			{
				throw BadRequest("The request could not be read.");
			}

			string[] parts = plain.Split(new string[] { Util.ESCAPE_AND }, StringSplitOptions.None);
			RequestParams request = new RequestParams();
			string innerHash = null;
			StringBuilder valueSum = new StringBuilder();
			for (int i = 0; i < parts.Length; i++)
			{
				int eq = parts[i].IndexOf(Util.ESCAPE_EQUALS, StringComparison.Ordinal);
				if (eq < 0)
				{
					throw BadRequest("The request could not be read.");
				}
				string key = parts[i].Substring(0, eq);
				string value = parts[i].Substring(eq + Util.ESCAPE_EQUALS.Length);
				if (i == parts.Length - 1 && key == "h")
				{
					innerHash = value;
					break;
				}
				request.Add(key, value);
				valueSum.Append(value);
			}

			if (innerHash == null
				|| !string.Equals(innerHash, Util.GetMD5Hash(valueSum.ToString() + WEB_HASH), StringComparison.OrdinalIgnoreCase)
				|| !string.Equals(h.Trim(), Util.GetMD5Hash(valueSum.ToString() + USE_HASH), StringComparison.OrdinalIgnoreCase))
			{
				throw BadRequest("The request was not accepted (hash mismatch).");
			}
			return request;
		}

		private static ApiException BadRequest(string message)
		{
			return new ApiException(ApiException.BAD_REQUEST, "Communication error", message);
		}

		/// <summary>
		/// The answer envelope. result is any JSON value (normally an object).
		/// </summary>
		public static Dictionary<string, object> Envelope(int code, bool maintenance, bool downloadFlg, DateTime now, uint masterVersion, object result)
		{
			Dictionary<string, object> envelope = new Dictionary<string, object>();
			envelope["code"] = code;
			envelope["maintenance"] = maintenance ? 1 : 0;
			envelope["downloadFlg"] = downloadFlg ? 1 : 0;
			envelope["serverTime"] = Json.FormatTime(now);
			envelope["masterVersion"] = masterVersion;
			envelope["result"] = result;
			return envelope;
		}

		/// <summary>
		/// result of an error answer: popupData with one OK button (the client runs the caller's failed()).
		/// </summary>
		public static Dictionary<string, object> ErrorResult(ApiException error)
		{
			Dictionary<string, object> popup = new Dictionary<string, object>();
			popup["title"] = error.Title ?? string.Empty;
			popup["message"] = error.PopupMessage ?? string.Empty;
			popup["rightBtnName"] = "OK";
			popup["rightBtnUrl"] = string.Empty;
			popup["leftBtnName"] = string.Empty;
			popup["leftBtnUrl"] = string.Empty;
			popup["applicationLayer"] = string.Empty;

			Dictionary<string, object> result = new Dictionary<string, object>();
			result["popupData"] = popup;
			result["retryFlag"] = 0;
			return result;
		}

		/// <summary>
		/// result of a maintenance answer: the client shows title and message, then returns to Title.
		/// </summary>
		public static Dictionary<string, object> MaintenanceResult(MaintenanceState maintenance)
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["title"] = maintenance.Title ?? string.Empty;
			result["message"] = maintenance.Message ?? string.Empty;
			return result;
		}
	}
}
