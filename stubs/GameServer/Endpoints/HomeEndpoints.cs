// Stand-in for the game server (not the real server): the home screen's extras — common/loginBonus (rookie,
// normal and event login bonuses, counted once a login day), event/viewedMovie (event announcements) and
// bitemark/userUpdate (bite-mark scenarios the server pushes) — and the rules common/userLogin and
// main/alwaysProcess use to raise them. Data: data/server/login_bonus.json, event_notices.json,
// bite_marks.json. Only players past the first tutorial get any of them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace GameServer
{
	internal static class HomeEndpoints
	{
		private const string KIND_ROOKIE = "rookie";
		private const string KIND_NORMAL = "normal";
		private const string KIND_EVENT = "event";

		private static readonly Dictionary<string, List<object>> s_Files = new Dictionary<string, List<object>>();

		public static void Register(EndpointTable table)
		{
			table.Add("common/loginBonus", LoginBonus);
			table.Add("event/viewedMovie", ViewedMovie);
			table.Add("bitemark/userUpdate", BiteMarkUpdate);
		}

		/// <summary>A list file under data/server/ (read once).</summary>
		private static List<object> DataList(GameData data, string file)
		{
			string path = Path.Combine(data.ServerDir, file);
			lock (s_Files)
			{
				List<object> list;
				if (!s_Files.TryGetValue(path, out list))
				{
					list = File.Exists(path) ? (Json.Deserialize(GameData.ReadText(path)) as List<object>) : null;
					list = list ?? new List<object>();
					s_Files[path] = list;
				}
				return list;
			}
		}

		private static IEnumerable<Dictionary<string, object>> Rows(GameData data, string file)
		{
			foreach (object item in DataList(data, file))
			{
				Dictionary<string, object> row = item as Dictionary<string, object>;
				if (row != null)
				{
					yield return row;
				}
			}
		}

		/// <summary>Running now (start_time..end_time, either may be missing).</summary>
		private static bool IsRunning(Dictionary<string, object> row, DateTime now)
		{
			DateTime start = Json.ParseTime(Json.GetString(row, "start_time"), DateTime.MinValue);
			DateTime end = Json.ParseTime(Json.GetString(row, "end_time"), DateTime.MaxValue);
			return start <= now && now <= end;
		}

		/// <summary>
		/// Announcements and bite marks go to players who were there before they started (a new player
		/// learns of what is running in the tutorial).
		/// </summary>
		private static bool StartedAfterJoining(Dictionary<string, object> row, UserState user)
		{
			DateTime start = Json.ParseTime(Json.GetString(row, "start_time"), DateTime.MinValue);
			DateTime joined = Json.ParseTime(user.RegistTime, DateTime.MinValue);
			return start > joined;
		}

		public static string Day(DateTime time)
		{
			return time.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
		}

		//=====================================================================
		// Login bonus
		//=====================================================================

		/// <summary>
		/// Counts the login day. On a player's first request of a new day each running bonus moves one day
		/// on, that day's reward goes to the present box, and the bonus waits to be shown (common/loginBonus
		/// shows it). The first day the stand-in sees a player only starts the count. A rookie bonus runs
		/// for a player's first days (the normal one waits until it is done) and ends at its last day; the
		/// normal one starts over after its last day; an event one runs in its period until its last day.
		/// Returns true while a bonus waits to be shown.
		/// </summary>
		public static bool CountLoginDay(ApiContext ctx, UserState user)
		{
			if (user.TutorialProgress != Rules.TUTORIAL_END)
			{
				return false;
			}
			string today = Day(ctx.Now);
			if (user.LoginBonusDay == today)
			{
				return user.LoginBonusPending.Count > 0;
			}
			bool first = string.IsNullOrEmpty(user.LoginBonusDay);
			user.LoginBonusDay = today;
			user.LoginBonusPending.Clear();
			if (first)
			{
				return false;
			}

			List<Dictionary<string, object>> running = new List<Dictionary<string, object>>();
			bool rookieRunning = false;
			foreach (Dictionary<string, object> row in Rows(ctx.Data, "login_bonus.json"))
			{
				string kind = Json.GetString(row, "kind");
				int days = Json.GetList(row, "days").Count;
				int count = BonusCount(user, Json.GetUInt(row, "id"));
				if (days == 0)
				{
					continue;
				}
				if (kind == KIND_ROOKIE && count < days)
				{
					running.Add(row);
					rookieRunning = true;
				}
				else if (kind == KIND_EVENT && count < days && IsRunning(row, ctx.Now))
				{
					running.Add(row);
				}
			}
			if (!rookieRunning)
			{
				foreach (Dictionary<string, object> row in Rows(ctx.Data, "login_bonus.json"))
				{
					if (Json.GetString(row, "kind") == KIND_NORMAL && Json.GetList(row, "days").Count > 0)
					{
						running.Add(row);
					}
				}
			}

			foreach (Dictionary<string, object> row in running)
			{
				uint id = Json.GetUInt(row, "id");
				List<object> days = Json.GetList(row, "days");
				LoginBonusState state = user.LoginBonuses.Find(b => b.Id == id);
				if (state == null)
				{
					state = new LoginBonusState();
					state.Id = id;
					user.LoginBonuses.Add(state);
				}
				state.Count = state.Count % days.Count + 1;
				Dictionary<string, object> reward = days[state.Count - 1] as Dictionary<string, object>;
				string message = string.Format(CultureInfo.InvariantCulture, "{0}: day {1}", Json.GetString(row, "loginBonusName"), state.Count);
				Rules.AddPresent(ctx.State, user, Json.GetInt(reward, "reward_type"), Json.GetUInt(reward, "reward_type_value"),
					Json.GetInt(reward, "reward_count"), message, ctx.Now);
				user.LoginBonusPending.Add(id);
			}
			return user.LoginBonusPending.Count > 0;
		}

		private static int BonusCount(UserState user, uint id)
		{
			LoginBonusState state = user.LoginBonuses.Find(b => b.Id == id);
			return state == null ? 0 : state.Count;
		}

		/// <summary>
		/// R rookieLoginBonusDataList, normalLoginBonusDataList, eventLoginBonusDataList (Data_LoginBonus):
		/// the bonuses counted today and not shown yet, each with the day reached (loginBonusCount). After
		/// this they are shown; all three lists are empty when nothing waits (the client goes home).
		/// </summary>
		private static object LoginBonus(ApiContext ctx)
		{
			UserState user = ctx.User;
			CountLoginDay(ctx, user);
			List<object> rookie = new List<object>();
			List<object> normal = new List<object>();
			List<object> special = new List<object>();
			foreach (Dictionary<string, object> row in Rows(ctx.Data, "login_bonus.json"))
			{
				uint id = Json.GetUInt(row, "id");
				if (!user.LoginBonusPending.Contains(id))
				{
					continue;
				}
				List<object> days = new List<object>();
				foreach (object item in Json.GetList(row, "days"))
				{
					Dictionary<string, object> day = item as Dictionary<string, object>;
					Dictionary<string, object> reward = new Dictionary<string, object>();
					reward["reward_type"] = Json.GetInt(day, "reward_type");
					reward["reward_type_value"] = Json.GetUInt(day, "reward_type_value");
					reward["reward_count"] = Json.GetInt(day, "reward_count");
					reward["effectType"] = Json.GetInt(day, "effectType");
					reward["letterID"] = Json.GetUInt(day, "letterID");
					days.Add(reward);
				}
				Dictionary<string, object> bonus = new Dictionary<string, object>();
				bonus["loginBonusName"] = Json.GetString(row, "loginBonusName");
				bonus["description"] = Json.GetString(row, "description");
				bonus["backgroundImage"] = WebImages.Path(Json.GetString(row, "backgroundImage"));
				bonus["loginBonusCount"] = BonusCount(user, id);
				bonus["bonusDataList"] = days;
				string kind = Json.GetString(row, "kind");
				(kind == KIND_ROOKIE ? rookie : kind == KIND_EVENT ? special : normal).Add(bonus);
			}
			user.LoginBonusPending.Clear();

			Dictionary<string, object> result = new Dictionary<string, object>();
			result["rookieLoginBonusDataList"] = rookie;
			result["normalLoginBonusDataList"] = normal;
			result["eventLoginBonusDataList"] = special;
			return result;
		}

		//=====================================================================
		// Event announcement
		//=====================================================================

		/// <summary>
		/// Data_EventAnnounce of the first running announcement the player has not seen (and that started
		/// after the player joined), or null.
		/// </summary>
		public static Dictionary<string, object> CurrentEventNotice(ApiContext ctx, UserState user)
		{
			if (user.TutorialProgress != Rules.TUTORIAL_END)
			{
				return null;
			}
			foreach (Dictionary<string, object> row in Rows(ctx.Data, "event_notices.json"))
			{
				uint id = Json.GetUInt(row, "mstEventNoticeID");
				if (user.ViewedEventNotices.Contains(id) || !IsRunning(row, ctx.Now) || !StartedAfterJoining(row, user))
				{
					continue;
				}
				List<object> cards = new List<object>();
				foreach (object item in Json.GetList(row, "cardList"))
				{
					Dictionary<string, object> card = item as Dictionary<string, object>;
					Dictionary<string, object> view = new Dictionary<string, object>();
					view["mst_card_id"] = Json.GetUInt(card, "mst_card_id");
					view["voice_name"] = Json.GetString(card, "voice_name");
					cards.Add(view);
				}
				Dictionary<string, object> notice = new Dictionary<string, object>();
				notice["mstEventNoticeID"] = id;
				notice["eventNoticeType"] = Json.GetInt(row, "eventNoticeType");
				notice["keyImageName"] = Json.GetString(row, "keyImageName");
				notice["bgImageName"] = Json.GetString(row, "bgImageName");
				notice["eventText"] = Json.GetString(row, "eventText");
				notice["cardList"] = cards;
				return notice;
			}
			return null;
		}

		/// <summary>P mstEventNoticeID: the announcement has been seen and is not sent again.</summary>
		private static object ViewedMovie(ApiContext ctx)
		{
			uint id = ctx.Params.GetUInt("mstEventNoticeID");
			if (id != 0 && !ctx.User.ViewedEventNotices.Contains(id))
			{
				ctx.User.ViewedEventNotices.Add(id);
			}
			return new Dictionary<string, object>();
		}

		//=====================================================================
		// Bite mark
		//=====================================================================

		/// <summary>
		/// The bite-mark scenario waiting for the player ("" for none): the one already pushed, else the
		/// first running one of bite_marks.json not read yet (and started after the player joined), which is
		/// pushed now.
		/// </summary>
		public static string CurrentBiteMark(ApiContext ctx, UserState user)
		{
			if (user.TutorialProgress != Rules.TUTORIAL_END)
			{
				return string.Empty;
			}
			if (string.IsNullOrEmpty(user.BiteMarkScript))
			{
				foreach (Dictionary<string, object> row in Rows(ctx.Data, "bite_marks.json"))
				{
					string script = Json.GetString(row, "script");
					if (script.Length > 0 && !user.ReadBiteMarks.Contains(script) && IsRunning(row, ctx.Now) && StartedAfterJoining(row, user))
					{
						user.BiteMarkScript = script;
						break;
					}
				}
			}
			return user.BiteMarkScript ?? string.Empty;
		}

		/// <summary>The pushed bite-mark scenario has been played: it is read and not sent again.</summary>
		private static object BiteMarkUpdate(ApiContext ctx)
		{
			UserState user = ctx.User;
			if (!string.IsNullOrEmpty(user.BiteMarkScript))
			{
				if (!user.ReadBiteMarks.Contains(user.BiteMarkScript))
				{
					user.ReadBiteMarks.Add(user.BiteMarkScript);
				}
				user.BiteMarkScript = string.Empty;
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["userData"] = Views.UserData(ctx, user);
			return result;
		}
	}
}
