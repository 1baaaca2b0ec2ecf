// Stand-in for the game server (not the real server): the data take-over (migration/*). Saving gives the
// player a take-over code (shown with its player id); loading on another install with that player id and
// code hands the player over: a new login hash (the old install's no longer logs in) and the code used up.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace GameServer
{
	internal static class MigrationEndpoints
	{
		/// <summary>Answer code of a refused take-over (wrong player id or code).</summary>
		public const int TAKEOVER_REFUSED = 102;

		/// <summary>Letters of a take-over code: upper case (the client upper-cases what is typed), no 0/O, 1/I.</summary>
		private const string CODE_CHARS = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
		private const int CODE_LENGTH = 8;

		public static void Register(EndpointTable table)
		{
			table.Add("migration/userLink", UserLink);
			// Sent from the title screen too, before any login: open to anyone.
			table.Add("migration/dataLink", DataLink, false);
		}

		/// <summary>
		/// P accessToken, IDToken, password, nonce (the client's own placeholders). Makes a new take-over
		/// code (an earlier one stops working). R password, accessToken (the code), IDToken (the player id).
		/// </summary>
		private static object UserLink(ApiContext ctx)
		{
			UserState user = ctx.User;
			user.TakeOverCode = NewCode();
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["password"] = user.Password;
			result["accessToken"] = user.TakeOverCode;
			result["IDToken"] = user.PlayerId;
			return result;
		}

		/// <summary>
		/// P accessToken (the code), IDToken (the player id), nonce, loginHash, appVersion, deviceCode,
		/// deviceName, deviceVersion. Refused with code 102 unless a player has that id and code. R userID,
		/// playerID, userName, userNickname, loginHash (new), password, downloadVersion, accessToken (empty:
		/// the code is used up), IDToken.
		/// </summary>
		private static object DataLink(ApiContext ctx)
		{
			string playerId = ctx.Params.GetString("IDToken").Trim();
			string code = ctx.Params.GetString("accessToken").Trim().ToUpperInvariant();
			UserState user = ctx.Store.FindUserByPlayerId(playerId);
			if (user == null || user.Npc || string.IsNullOrEmpty(user.TakeOverCode) || code != user.TakeOverCode)
			{
				throw new ApiException(TAKEOVER_REFUSED, "Data take-over",
					"The player ID or the take-over code is wrong.\nPlease check them and try again.");
			}
			user.TakeOverCode = string.Empty;
			user.LoginHash = Rules.RandomHex(16);
			CommonEndpoints.ReadDevice(ctx, user);
			ctx.User = user;

			Dictionary<string, object> result = new Dictionary<string, object>();
			result["userID"] = user.UserId;
			result["playerID"] = user.PlayerId;
			result["userName"] = user.UserName;
			result["userNickname"] = user.NickName;
			result["loginHash"] = user.LoginHash;
			result["password"] = user.Password;
			result["downloadVersion"] = user.DownloadVersion;
			result["accessToken"] = string.Empty;
			result["IDToken"] = user.PlayerId;
			return result;
		}

		private static string NewCode()
		{
			char[] code = new char[CODE_LENGTH];
			for (int i = 0; i < CODE_LENGTH; i++)
			{
				code[i] = CODE_CHARS[RandomNumberGenerator.GetInt32(CODE_CHARS.Length)];
			}
			return new string(code);
		}
	}
}
