// Stand-in for the game server (not the real server): mission/* — beginner and daily missions
// (data/server/missions.json). Progress is counted from what the player did: the user state keeps counters
// (lifetime totals and today's totals) of battles won, gacha cards drawn, stories read, interviews, unit
// edits and logins; CountAction bumps them after each request that is such an action, and any endpoint may
// call Count itself. A mission is cleared when its counter (or the player level) reaches its goal; claiming
// its reward sends the reward to the present box. Daily missions and today's counters start over each day.
// The beginner set has a completion reward (the row marked "complete"), claimable once every beginner
// mission's reward has been claimed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace GameServer
{
	internal static class MissionEndpoints
	{
		/// <summary>Counter names (missions.json "counter").</summary>
		public const string BATTLE_WIN = "battleWin";
		public const string GACHA_DRAW = "gachaDraw";
		public const string STORY_READ = "storyRead";
		public const string SKINSHIP = "skinship";
		public const string DECK_EDIT = "deckEdit";
		public const string LOGIN = "login";
		/// <summary>Not a counter: the player's level.</summary>
		public const string USER_LEVEL = "userLevel";

		/// <summary>MissionMenuBeginner / MissionMenuDaily receive types: 1 one mission, 2 the set or all.</summary>
		private const int RECEIVE_ALL = 2;

		private const uint BEGINNER_SET_ID = 1;

		public static void Register(EndpointTable table)
		{
			table.Add("mission/beginnerMissionList", BeginnerMissionList);
			table.Add("mission/receiveBeginnerMissionReward", ReceiveBeginnerMissionReward);
			table.Add("mission/dailyMissionList", DailyMissionList);
			table.Add("mission/receiveDailyMissionReward", ReceiveDailyMissionReward);
		}

		//=====================================================================
		// Counting
		//=====================================================================

		/// <summary>
		/// After every answered request (StandInServer): counts the player's actions — a battle won
		/// (battle/pvp/raid result with isWin 0), the cards a gacha drew, a story opened to read, an
		/// interview, a unit saved, a login.
		/// </summary>
		public static void CountAction(ApiContext ctx, object result)
		{
			UserState user = ctx.User;
			if (user == null || user.TutorialProgress != Rules.TUTORIAL_END)
			{
				return;
			}
			switch (ctx.Api)
			{
				case "battle/result":
				case "pvp/result":
				case "eventRaid/bossResult":
					if (ctx.Params.GetInt("isWin", 1) == 0)
					{
						Count(ctx, user, BATTLE_WIN);
					}
					break;
				case "gacha/gachaExec":
					Count(ctx, user, GACHA_DRAW, Math.Max(1, Json.GetList(result as Dictionary<string, object>, "getCard").Count));
					break;
				case "story/selectMain":
				case "story/selectCard":
				case "story/selectEvent":
					Count(ctx, user, STORY_READ);
					break;
				case "skinship/process":
					Count(ctx, user, SKINSHIP);
					break;
				case "unit/unitSave":
					Count(ctx, user, DECK_EDIT);
					break;
				case "common/userLogin":
					Count(ctx, user, LOGIN);
					break;
			}
		}

		/// <summary>Adds to a counter (lifetime and today's) and brings the missions up to date.</summary>
		public static void Count(ApiContext ctx, UserState user, string counter, int amount = 1)
		{
			Refresh(ctx, user);
			int value;
			user.Counters.TryGetValue(counter, out value);
			user.Counters[counter] = value + amount;
			user.DailyCounters.TryGetValue(counter, out value);
			user.DailyCounters[counter] = value + amount;
			Refresh(ctx, user);
		}

		/// <summary>
		/// Brings the player's missions up to date: rows the data gained, the daily start-over, progress
		/// from the counters, cleared missions, and the beginner set's completion.
		/// </summary>
		public static void Refresh(ApiContext ctx, UserState user)
		{
			foreach (Dictionary<string, object> row in Rows(ctx.Data))
			{
				uint id = Json.GetUInt(row, "id");
				if (!user.Missions.Exists(m => m.Id == id))
				{
					MissionState mission = new MissionState();
					mission.Id = id;
					mission.Type = Json.GetInt(row, "type", Rules.MISSION_BEGINNER);
					user.Missions.Add(mission);
				}
			}

			string today = HomeEndpoints.Day(ctx.Now);
			if (user.DailyCounterDay != today)
			{
				user.DailyCounterDay = today;
				user.DailyCounters.Clear();
				foreach (MissionState mission in user.Missions.FindAll(m => m.Type == Rules.MISSION_DAILY))
				{
					mission.Count = 0;
					mission.State = Rules.MISSION_IN_PROGRESS;
				}
			}

			bool allDetailsReceived = true;
			foreach (Dictionary<string, object> row in Rows(ctx.Data))
			{
				MissionState mission = Find(user, Json.GetUInt(row, "id"));
				if (Json.GetBool(row, "complete"))
				{
					continue;
				}
				int goal = Math.Max(1, Json.GetInt(row, "goal", 1));
				int progress = Progress(user, mission.Type, Json.GetString(row, "counter"));
				mission.Count = Math.Min(progress, goal);
				if (mission.State == Rules.MISSION_IN_PROGRESS && progress >= goal)
				{
					mission.State = Rules.MISSION_CLEARED;
				}
				if (mission.Type == Rules.MISSION_BEGINNER && mission.State != Rules.MISSION_RECEIVED)
				{
					allDetailsReceived = false;
				}
			}
			foreach (Dictionary<string, object> row in Rows(ctx.Data))
			{
				MissionState mission = Find(user, Json.GetUInt(row, "id"));
				if (Json.GetBool(row, "complete") && allDetailsReceived && mission.State == Rules.MISSION_IN_PROGRESS)
				{
					mission.State = Rules.MISSION_CLEARED;
				}
			}
		}

		private static int Progress(UserState user, int type, string counter)
		{
			if (counter == USER_LEVEL)
			{
				return user.Level;
			}
			int value;
			(type == Rules.MISSION_DAILY ? user.DailyCounters : user.Counters).TryGetValue(counter, out value);
			return value;
		}

		private static IEnumerable<Dictionary<string, object>> Rows(GameData data)
		{
			foreach (object item in data.Missions)
			{
				Dictionary<string, object> row = item as Dictionary<string, object>;
				if (row != null)
				{
					yield return row;
				}
			}
		}

		private static Dictionary<string, object> Row(GameData data, uint id)
		{
			foreach (Dictionary<string, object> row in Rows(data))
			{
				if (Json.GetUInt(row, "id") == id)
				{
					return row;
				}
			}
			return null;
		}

		private static MissionState Find(UserState user, uint id)
		{
			return user.Missions.Find(m => m.Id == id);
		}

		//=====================================================================
		// Lists
		//=====================================================================

		private static Dictionary<string, object> Reward(Dictionary<string, object> row)
		{
			Dictionary<string, object> reward = new Dictionary<string, object>();
			reward["reward_type"] = Json.GetInt(row, "rewardType");
			reward["reward_type_value"] = Json.GetUInt(row, "rewardTypeValue");
			reward["reward_count"] = Json.GetInt(row, "rewardCount");
			return reward;
		}

		private static Dictionary<string, object> Detail(Dictionary<string, object> row, MissionState mission, string idKey)
		{
			Dictionary<string, object> d = new Dictionary<string, object>();
			d[idKey] = mission.Id;
			d["mission_name"] = Json.GetString(row, "name");
			d["receive_type"] = mission.State;
			d["rewardData"] = Reward(row);
			return d;
		}

		private static Dictionary<string, object> BeginnerList(ApiContext ctx, UserState user, string message)
		{
			List<object> details = new List<object>();
			foreach (Dictionary<string, object> row in Rows(ctx.Data))
			{
				if (Json.GetInt(row, "type", Rules.MISSION_BEGINNER) == Rules.MISSION_BEGINNER && !Json.GetBool(row, "complete"))
				{
					details.Add(Detail(row, Find(user, Json.GetUInt(row, "id")), "mst_beginner_mission_detail_id"));
				}
			}
			Dictionary<string, object> set = new Dictionary<string, object>();
			set["mst_beginner_mission_id"] = BEGINNER_SET_ID;
			set["beginner_mission_receive_type"] = Rules.BeginnerSetState(user);
			set["background_image"] = WebImages.Path("mission_beginner_bg");
			set["complete_image"] = WebImages.Path("mission_beginner_complete");

			Dictionary<string, object> result = new Dictionary<string, object>();
			result["message"] = message;
			result["beginnerMission"] = set;
			result["beginnerMissionDetailList"] = details;
			return result;
		}

		private static Dictionary<string, object> DailyList(ApiContext ctx, UserState user, string message)
		{
			List<object> details = new List<object>();
			foreach (Dictionary<string, object> row in Rows(ctx.Data))
			{
				if (Json.GetInt(row, "type", Rules.MISSION_BEGINNER) != Rules.MISSION_DAILY)
				{
					continue;
				}
				MissionState mission = Find(user, Json.GetUInt(row, "id"));
				Dictionary<string, object> d = Detail(row, mission, "mst_daily_mission_detail_id");
				d["count"] = mission.Count;
				d["maxCount"] = Math.Max(1, Json.GetInt(row, "goal", 1));
				details.Add(d);
			}
			Dictionary<string, object> daily = new Dictionary<string, object>();
			daily["mst_daily_mission_id"] = uint.Parse(ctx.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);

			Dictionary<string, object> result = new Dictionary<string, object>();
			result["message"] = message;
			result["dailyMission"] = daily;
			result["dailyMissionDetailList"] = details;
			return result;
		}

		/// <summary>R Data_BeginnerMissionList: the set (with its state) and its missions.</summary>
		private static object BeginnerMissionList(ApiContext ctx)
		{
			Refresh(ctx, ctx.User);
			return BeginnerList(ctx, ctx.User, string.Empty);
		}

		/// <summary>R Data_DailyMissionList: today's missions with their progress.</summary>
		private static object DailyMissionList(ApiContext ctx)
		{
			Refresh(ctx, ctx.User);
			return DailyList(ctx, ctx.User, string.Empty);
		}

		//=====================================================================
		// Claims
		//=====================================================================

		/// <summary>Marks a cleared mission received and sends its reward to the present box.</summary>
		private static string Claim(ApiContext ctx, UserState user, MissionState mission)
		{
			Dictionary<string, object> row = Row(ctx.Data, mission.Id);
			mission.State = Rules.MISSION_RECEIVED;
			string name = Json.GetString(row, "name");
			Rules.AddPresent(ctx.State, user, Json.GetInt(row, "rewardType"), Json.GetUInt(row, "rewardTypeValue"),
				Json.GetInt(row, "rewardCount"), "Mission reward: " + name, ctx.Now);
			return PresentEndpoints.RewardName(ctx.Data, Json.GetInt(row, "rewardType"), Json.GetUInt(row, "rewardTypeValue"))
				+ " ×" + Json.GetInt(row, "rewardCount").ToString(CultureInfo.InvariantCulture);
		}

		private static ApiException NotClaimable()
		{
			return new ApiException(ApiException.INVALID_PARAMETER, "Missions", "This mission's reward can't be received now.");
		}

		/// <summary>
		/// P missionReceiveType (1 the mission mstBeginnerMissionDetailID, 2 the set's completion reward).
		/// R the list again, with message.
		/// </summary>
		private static object ReceiveBeginnerMissionReward(ApiContext ctx)
		{
			UserState user = ctx.User;
			Refresh(ctx, user);
			MissionState mission;
			if (ctx.Params.GetInt("missionReceiveType", 1) == RECEIVE_ALL)
			{
				mission = user.Missions.Find(m => m.Type == Rules.MISSION_BEGINNER && Json.GetBool(Row(ctx.Data, m.Id), "complete"));
			}
			else
			{
				uint id = ctx.Params.GetUInt("mstBeginnerMissionDetailID");
				mission = user.Missions.Find(m => m.Id == id && m.Type == Rules.MISSION_BEGINNER && !Json.GetBool(Row(ctx.Data, m.Id), "complete"));
			}
			if (mission == null || mission.State != Rules.MISSION_CLEARED)
			{
				throw NotClaimable();
			}
			string reward = Claim(ctx, user, mission);
			Refresh(ctx, user);
			return BeginnerList(ctx, user, "Sent to your present box:\n" + reward);
		}

		/// <summary>
		/// P receiveType (1 the mission mstDailyMissionDetailID, 2 every cleared one). R the list again, with
		/// message.
		/// </summary>
		private static object ReceiveDailyMissionReward(ApiContext ctx)
		{
			UserState user = ctx.User;
			Refresh(ctx, user);
			List<MissionState> claims;
			if (ctx.Params.GetInt("receiveType", 1) == RECEIVE_ALL)
			{
				claims = user.Missions.FindAll(m => m.Type == Rules.MISSION_DAILY && m.State == Rules.MISSION_CLEARED);
			}
			else
			{
				uint id = ctx.Params.GetUInt("mstDailyMissionDetailID");
				claims = user.Missions.FindAll(m => m.Id == id && m.Type == Rules.MISSION_DAILY && m.State == Rules.MISSION_CLEARED);
			}
			if (claims.Count == 0)
			{
				throw NotClaimable();
			}
			StringBuilder message = new StringBuilder("Sent to your present box:");
			foreach (MissionState mission in claims)
			{
				message.Append('\n').Append(Claim(ctx, user, mission));
			}
			return DailyList(ctx, user, message.ToString());
		}
	}
}
