// Stand-in for the game server (not the real server): common/* — in-review check, registration, login,
// push token, the player's game data, news.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
	internal static class CommonEndpoints
	{
		/// <summary>Elnotec.StartServerCd: 1 in review, 2 release.</summary>
		private const int IN_REVIEW = (int)Elnotec.StartServerCd.InReview;
		private const int RELEASE = (int)Elnotec.StartServerCd.Release;

		/// <summary>Configuration.eLoginBonusFlg.NONE: go straight to the main menu.</summary>
		private const int LOGIN_BONUS_NONE = (int)Configuration.eLoginBonusFlg.NONE;
		/// <summary>Configuration.eLoginBonusFlg.EXIST: show the login bonus first (HomeEndpoints counts the day).</summary>
		private const int LOGIN_BONUS_EXIST = (int)Configuration.eLoginBonusFlg.EXIST;

		/// <summary>The name limits the registration popup also applies (Configuration.*_INVALID_MAX_NAME_LENGTH).</summary>
		private const int USERNAME_MAX = 10;
		private const int NICKNAME_MAX = 6;

		public static void Register(EndpointTable table)
		{
			table.Add("common/checkInReview", CheckInReview, false);
			table.Add("common/userRegist", UserRegist, false);
			table.Add("common/userLogin", UserLogin);
			table.Add("common/registPushToken", RegistPushToken);
			table.Add("common/getUserGameData", GetUserGameData);
			table.Add("common/infolist", InfoList);
			table.Add("common/readInfo", ReadInfo);
		}

		/// <summary>
		/// P appVersion, deviceCode. R in_review_status: 1 when the app version is the one under review
		/// (state reviewAppVersion), else 2.
		/// </summary>
		private static object CheckInReview(ApiContext ctx)
		{
			string appVersion = ctx.Params.GetString("appVersion");
			bool inReview = !string.IsNullOrEmpty(ctx.State.ReviewAppVersion) && appVersion == ctx.State.ReviewAppVersion;
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["in_review_status"] = inReview ? IN_REVIEW : RELEASE;
			return result;
		}

		/// <summary>
		/// P userNickname, userName, appVersion, deviceCode, deviceName, deviceVersion, birthday (MMDD),
		/// devicePushToken. Makes the player; R Data_UserRegist (the game data follows with getUserGameData).
		/// </summary>
		private static object UserRegist(ApiContext ctx)
		{
			string userName = ctx.Params.GetString("userName").Trim();
			string nickName = ctx.Params.GetString("userNickname").Trim();
			string birthday = ctx.Params.GetString("birthday").Trim();
			CheckName(ctx.Data, userName, USERNAME_MAX, "user name");
			CheckName(ctx.Data, nickName, NICKNAME_MAX, "nickname");
			CheckBirthday(birthday);

			UserState user = Rules.NewUser(ctx.State, ctx.Data, ctx.Now);
			user.UserName = userName;
			user.NickName = nickName;
			user.Birthday = birthday;
			ReadDevice(ctx, user);
			user.DevicePushToken = ctx.Params.GetString("devicePushToken");
			if (ctx.State.NewUsersFinishTutorial)
			{
				user.TutorialProgress = Rules.TUTORIAL_END;
				user.BeginnerMissionExplained = true;
				Rules.GrantUnionCards(ctx.State, ctx.Data, user, Rules.DefaultUnionId(ctx.Data), ctx.Now);
				Rules.Normalize(ctx.State, ctx.Data, user, ctx.Now);
			}
			ctx.State.Users.Add(user);
			ctx.User = user;

			Dictionary<string, object> result = new Dictionary<string, object>();
			result["userID"] = user.UserId;
			result["userNickname"] = user.NickName;
			result["userName"] = user.UserName;
			result["exp"] = user.Exp;
			result["level"] = user.Level;
			result["userMaxAp"] = ctx.Data.MaxSp(user.Level);
			result["userAp"] = Rules.CurrentSp(ctx.Data, user, ctx.Now);
			result["userMaxBp"] = ctx.Data.MaxBp(user.Level);
			result["userBp"] = Rules.CurrentBp(ctx.Data, user, ctx.Now);
			result["loginHash"] = user.LoginHash;
			result["masterVersion"] = ctx.Files.MasterVersion;
			result["downloadVersion"] = user.DownloadVersion;
			result["password"] = user.Password;
			result["playerID"] = user.PlayerId;
			return result;
		}

		private static void CheckName(GameData data, string name, int max, string what)
		{
			if (name.Length == 0 || name.Length > max)
			{
				throw new ApiException(ApiException.NAME_REFUSED, "Registration",
					string.Format(CultureInfo.InvariantCulture, "Please enter a {0} of 1 to {1} characters.", what, max));
			}
			foreach (string word in data.SettingList("ngWords"))
			{
				if (word.Length > 0 && name.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0)
				{
					throw new ApiException(ApiException.NAME_REFUSED, "Registration",
						string.Format(CultureInfo.InvariantCulture, "This {0} can't be used. Please choose another one.", what));
				}
			}
		}

		/// <summary>"MMDD" of a real date (29 February allowed).</summary>
		private static void CheckBirthday(string birthday)
		{
			int month;
			int day;
			bool ok = birthday.Length == 4
				&& int.TryParse(birthday.Substring(0, 2), NumberStyles.None, CultureInfo.InvariantCulture, out month)
				&& int.TryParse(birthday.Substring(2, 2), NumberStyles.None, CultureInfo.InvariantCulture, out day)
				&& month >= 1 && month <= 12 && day >= 1 && day <= DateTime.DaysInMonth(2000, month);
			if (!ok)
			{
				throw new ApiException(ApiException.BIRTHDAY_REFUSED, "Registration", "Please enter a valid birthday.");
			}
		}

		internal static void ReadDevice(ApiContext ctx, UserState user)
		{
			if (ctx.Params.Has("appVersion"))
			{
				user.AppVersion = ctx.Params.GetString("appVersion");
			}
			if (ctx.Params.Has("deviceCode"))
			{
				user.DeviceCode = ctx.Params.GetInt("deviceCode");
			}
			if (ctx.Params.Has("deviceName"))
			{
				user.DeviceName = ctx.Params.GetString("deviceName");
			}
			if (ctx.Params.Has("deviceVersion"))
			{
				user.DeviceVersion = ctx.Params.GetString("deviceVersion");
			}
		}

		/// <summary>
		/// P userID, appVersion, masterVersion, devicePushToken, deviceVersion, deviceCode, appHash, rooted.
		/// R the routing of UserLogin.LoginSuccess: isLoginBonusFlg, battleComeBackID, tutorialProgress,
		/// dialogTurtorialProgress (12 flags "0,1,..."), beginnerMissionFlg, dlEndFlg (the player's files
		/// are older than the server's).
		/// </summary>
		private static object UserLogin(ApiContext ctx)
		{
			UserState user = ctx.User;
			ReadDevice(ctx, user);
			string token = ctx.Params.GetString("devicePushToken");
			if (!string.IsNullOrEmpty(token))
			{
				user.DevicePushToken = token;
			}
			user.LoginCount++;
			user.LastLoginTime = Json.FormatTime(ctx.Now);

			List<string> flags = new List<string>();
			foreach (bool seen in user.DialogProgress)
			{
				flags.Add(seen ? "1" : "0");
			}

			Dictionary<string, object> result = new Dictionary<string, object>();
			result["isLoginBonusFlg"] = HomeEndpoints.CountLoginDay(ctx, user) ? LOGIN_BONUS_EXIST : LOGIN_BONUS_NONE;
			result["battleComeBackID"] = user.BattleComeBackId;
			result["tutorialProgress"] = user.TutorialProgress;
			result["dialogTurtorialProgress"] = string.Join(",", flags);
			result["beginnerMissionFlg"] = user.BeginnerMissionExplained;
			result["dlEndFlg"] = user.DownloadVersion != 0 && user.DownloadVersion != ctx.Files.DownloadVersion;
			return result;
		}

		/// <summary>P deviceCode, devicePushToken.</summary>
		private static object RegistPushToken(ApiContext ctx)
		{
			ctx.User.DevicePushToken = ctx.Params.GetString("devicePushToken");
			if (ctx.Params.Has("deviceCode"))
			{
				ctx.User.DeviceCode = ctx.Params.GetInt("deviceCode");
			}
			return new Dictionary<string, object>();
		}

		/// <summary>R userData, userCardDataList, userDeckDataList, userItemDataList, paymentStoneCount, freeStoneCount.</summary>
		private static object GetUserGameData(ApiContext ctx)
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			Views.AddUserGameData(result, ctx, ctx.User);
			return result;
		}

		/// <summary>
		/// News shown now (data/server/news.json between start_time and end_time), newest first, new_flg
		/// while unread. R infoList (Data_NewsInfo).
		/// </summary>
		private static object InfoList(ApiContext ctx)
		{
			List<Dictionary<string, object>> shown = CurrentNews(ctx);
			List<object> list = new List<object>();
			foreach (Dictionary<string, object> row in shown)
			{
				uint id = Json.GetUInt(row, "mst_info_id");
				Dictionary<string, object> info = new Dictionary<string, object>();
				info["mst_info_id"] = id;
				info["info_type"] = Json.GetInt(row, "info_type", 1);
				info["info_icon"] = Json.GetInt(row, "info_icon", 1);
				info["info_image_path"] = Json.GetString(row, "info_image_path");
				info["info_title"] = Json.GetString(row, "info_title");
				info["link_url"] = Json.GetString(row, "link_url");
				info["start_time"] = Json.GetString(row, "start_time");
				info["new_flg"] = ctx.User.ReadInfos.Contains(id) ? 0 : 1;
				list.Add(info);
			}
			ctx.User.InfoTime = Json.FormatTime(ctx.Now);
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["infoList"] = list;
			return result;
		}

		/// <summary>P mstInfoID: marks the news read.</summary>
		private static object ReadInfo(ApiContext ctx)
		{
			uint id = ctx.Params.GetUInt("mstInfoID");
			if (!ctx.User.ReadInfos.Contains(id))
			{
				ctx.User.ReadInfos.Add(id);
			}
			return new Dictionary<string, object>();
		}

		public static List<Dictionary<string, object>> CurrentNews(ApiContext ctx)
		{
			List<Dictionary<string, object>> shown = new List<Dictionary<string, object>>();
			foreach (object item in ctx.Data.News)
			{
				Dictionary<string, object> row = item as Dictionary<string, object>;
				if (row == null)
				{
					continue;
				}
				DateTime start = Json.ParseTime(Json.GetString(row, "start_time"), DateTime.MinValue);
				DateTime end = Json.ParseTime(Json.GetString(row, "end_time"), DateTime.MaxValue);
				if (start <= ctx.Now && ctx.Now <= end)
				{
					shown.Add(row);
				}
			}
			shown.Sort((a, b) => string.CompareOrdinal(Json.GetString(b, "start_time"), Json.GetString(a, "start_time")));
			return shown;
		}

		/// <summary>True when any news shown now is unread.</summary>
		public static bool HasUnreadNews(ApiContext ctx, UserState user)
		{
			foreach (Dictionary<string, object> row in CurrentNews(ctx))
			{
				if (!user.ReadInfos.Contains(Json.GetUInt(row, "mst_info_id")))
				{
					return true;
				}
			}
			return false;
		}
	}
}
