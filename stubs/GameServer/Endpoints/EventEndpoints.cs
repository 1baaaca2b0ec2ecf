// Stand-in for the game server (not the real server): what the raid event (RaidEndpoints.cs) and the union battle event
// (UnionBattleEndpoints.cs) share: their data (data/server/events.json), the player's records of them, their join to
// the event quest list and the stage battle result (BattleEndpoints calls in here), and the shapes of their reward
// lists and rankings.
// The event quest list (battle/questList, questListType 3) is the same request from the battle select and from an
// event's page, so the stand-in tells them apart by the page: opening an event's page (its top) gives the player a
// pass that the next event quest list uses up, and an event quest battle's result gives it again (the client goes
// back to the list). With the pass the list holds that event's quests (and the plain event quests); without it a
// player who has opened an event's page is sent back to the page (eventID, eventType), and one who never has sees the
// plain event quests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace GameServer
{
	/// <summary>The player's part in the events (UserState.Events).</summary>
	internal sealed class EventRecord
	{
		/// <summary>The event page opened last: "raid" or "union" ("" = none), and its id.</summary>
		public string PageKind = "";
		public uint PageId;
		/// <summary>The next event quest list lists the page's quests instead of sending the player to the page.</summary>
		public bool PagePass;
		public RaidRecord Raid = new RaidRecord();
		public UnionBattleRecord Union = new UnionBattleRecord();
	}

	/// <summary>A participant of a ranking (the player or another player of events.json "rivals").</summary>
	internal sealed class RankingEntry
	{
		public uint UserId;
		public string UserName = "";
		public int Level = 1;
		public uint MstCardId;
		public int Point;
		public bool IsPlayer;
		/// <summary>1-based place in the whole list; equal points share a rank.</summary>
		public int RecordId;
		public int Rank;
	}

	internal static class EventEndpoints
	{
		public const string PAGE_RAID = "raid";
		public const string PAGE_UNION = "union";
		private const int EVENT_QUEST_LIST = (int)Configuration.eBattleType.Event;
		/// <summary>Rows of a ranking page (MenuRanking asks for the next page from the rank after the last row).</summary>
		private const int RANKING_PAGE = 50;

		//=====================================================================
		// Data
		//=====================================================================

		private static readonly object s_Lock = new object();
		private static string s_Path;
		private static Dictionary<string, object> s_Events;

		/// <summary>data/server/events.json: "raid" and "union".</summary>
		public static Dictionary<string, object> Events(GameData data)
		{
			string path = Path.Combine(data.ServerDir, "events.json");
			lock (s_Lock)
			{
				if (s_Events == null || s_Path != path)
				{
					s_Events = File.Exists(path) ? (Json.Deserialize(GameData.ReadText(path)) as Dictionary<string, object>) : null;
					s_Events = s_Events ?? new Dictionary<string, object>();
					s_Path = path;
				}
				return s_Events;
			}
		}

		public static bool InPeriod(Dictionary<string, object> ev, DateTime now)
		{
			return ev.Count > 0 && Json.ParseTime(Json.GetString(ev, "start_time"), DateTime.MaxValue) <= now
				&& now <= Json.ParseTime(Json.GetString(ev, "end_time"), DateTime.MinValue);
		}

		/// <summary>"yyyy/MM/dd HH:mm ~ yyyy/MM/dd HH:mm" of two times of the data.</summary>
		public static string PeriodText(Dictionary<string, object> ev, string startKey, string endKey)
		{
			const string format = "yyyy/MM/dd HH:mm";
			return Json.ParseTime(Json.GetString(ev, startKey), DateTime.MinValue).ToString(format, CultureInfo.InvariantCulture) + " ~ "
				+ Json.ParseTime(Json.GetString(ev, endKey), DateTime.MinValue).ToString(format, CultureInfo.InvariantCulture);
		}

		public static List<uint> Ids(Dictionary<string, object> row, string key)
		{
			List<uint> ids = new List<uint>();
			foreach (object item in Json.GetList(row, key))
			{
				ids.Add(Convert.ToUInt32(item, CultureInfo.InvariantCulture));
			}
			return ids;
		}

		/// <summary>The id an event page request names: 0 (or none) means the event held now; another id must be it.</summary>
		public static void CheckEventId(ApiContext ctx, Dictionary<string, object> ev, string idKey, string paramKey)
		{
			uint id = ctx.Params.GetUInt(paramKey);
			if (!InPeriod(ev, ctx.Now) || (id != 0 && id != Json.GetUInt(ev, idKey)))
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This event is not held now.");
			}
		}

		/// <summary>Opening an event's page: it becomes the player's event page, with the pass for its quest list.</summary>
		public static void OpenPage(UserState user, string kind, uint id)
		{
			user.Events.PageKind = kind;
			user.Events.PageId = id;
			user.Events.PagePass = true;
		}

		//=====================================================================
		// Join to the event quest list and the stage battle result (BattleEndpoints)
		//=====================================================================

		/// <summary>The event (raid or union, held now) the player's page names, or null.</summary>
		private static Dictionary<string, object> PageEvent(ApiContext ctx, UserState user)
		{
			if (user.Events.PageKind != PAGE_RAID && user.Events.PageKind != PAGE_UNION)
			{
				return null;
			}
			Dictionary<string, object> ev = Json.GetObject(Events(ctx.Data), user.Events.PageKind);
			string idKey = user.Events.PageKind == PAGE_RAID ? "mst_event_raid_id" : "mst_event_supporter_id";
			return InPeriod(ev, ctx.Now) && Json.GetUInt(ev, idKey) == user.Events.PageId ? ev : null;
		}

		/// <summary>The quests of the raid or union event a quest belongs to ("" when it is a plain event quest).</summary>
		private static string QuestEvent(GameData data, uint questId)
		{
			Dictionary<string, object> events = Events(data);
			Dictionary<string, object> union = Json.GetObject(events, PAGE_UNION);
			if (Ids(Json.GetObject(events, PAGE_RAID), "quests").Contains(questId))
			{
				return PAGE_RAID;
			}
			if (Ids(union, "quests").Contains(questId) || Json.GetUInt(union, "attackQuest") == questId)
			{
				return PAGE_UNION;
			}
			return "";
		}

		/// <summary>
		/// Leaves out of the quests shown now (BattleEndpoints.Quests) the raid and union quests of events other than the
		/// player's page: the union's quests need a union chosen, its attack quest an enemy attack going on.
		/// </summary>
		public static void KeepShownQuests(ApiContext ctx, List<Dictionary<string, object>> quests)
		{
			UserState user = ctx.User;
			string page = user == null || PageEvent(ctx, user) == null ? "" : user.Events.PageKind;
			Dictionary<string, object> union = Json.GetObject(Events(ctx.Data), PAGE_UNION);
			quests.RemoveAll(q =>
			{
				uint questId = Json.GetUInt(q, "mst_quest_id");
				string kind = QuestEvent(ctx.Data, questId);
				if (kind.Length == 0)
				{
					return false;
				}
				if (kind != page)
				{
					return true;
				}
				if (kind == PAGE_UNION)
				{
					UnionBattleRecord record = UnionBattleEndpoints.Record(ctx, user);
					return record.UnionId == 0 || (questId == Json.GetUInt(union, "attackQuest") && UnionBattleEndpoints.AttackSeconds(ctx, record) <= 0);
				}
				return false;
			});
		}

		/// <summary>
		/// The event part of an event quest list (battle/questList questListType 3): questType (eEventType of the page's
		/// event), the raid boss button, the enemy attack's time left on its quest; and, unless the player holds the
		/// page's pass, eventID and eventType, which send the client to the page. The pass is used up.
		/// </summary>
		public static void AddQuestList(ApiContext ctx, int questListType, Dictionary<string, object> result)
		{
			UserState user = ctx.User;
			Dictionary<string, object> ev = questListType == EVENT_QUEST_LIST ? PageEvent(ctx, user) : null;
			if (ev == null)
			{
				return;
			}
			bool raid = user.Events.PageKind == PAGE_RAID;
			result["questType"] = raid ? (int)Configuration.eEventType.Coop : (int)Configuration.eEventType.UnionBattle;
			if (raid)
			{
				result["appearBossFlg"] = RaidEndpoints.Record(ctx, user).BossActive;
			}
			else
			{
				UnionBattleRecord record = UnionBattleEndpoints.Record(ctx, user);
				uint attackQuest = Json.GetUInt(ev, "attackQuest");
				foreach (object item in Json.GetList(result, "questList"))
				{
					Dictionary<string, object> quest = item as Dictionary<string, object>;
					if (Json.GetUInt(quest, "questID") == attackQuest)
					{
						Dictionary<string, object> time = new Dictionary<string, object>();
						time["remainingSeconds"] = UnionBattleEndpoints.AttackSeconds(ctx, record);
						quest["otherUnionAttackData"] = time;
					}
				}
			}
			if (!user.Events.PagePass)
			{
				result["eventID"] = user.Events.PageId;
				result["eventType"] = result["questType"];
			}
			user.Events.PagePass = false;
		}

		/// <summary>
		/// The event part of a stage battle's result (battle/result): a battle of a quest of the player's event page gives
		/// the pass back (the client returns to the list) and, when won, the event's points (RaidEndpoints,
		/// UnionBattleEndpoints).
		/// </summary>
		public static void AddBattleResult(ApiContext ctx, UserState user, BattleRecord record, bool win, Dictionary<string, object> result)
		{
			uint questId = Json.GetUInt(ctx.Data.Row("quest/mst_area", record.AreaId), "mst_quest_id");
			if (record.QuestListType != EVENT_QUEST_LIST || PageEvent(ctx, user) == null || QuestEvent(ctx.Data, questId) != user.Events.PageKind)
			{
				return;
			}
			user.Events.PagePass = true;
			if (!win)
			{
				return;
			}
			if (user.Events.PageKind == PAGE_RAID)
			{
				RaidEndpoints.QuestWon(ctx, user, record, result);
			}
			else
			{
				UnionBattleEndpoints.QuestWon(ctx, user, questId, record, result);
			}
		}

		//=====================================================================
		// Points and rewards
		//=====================================================================

		/// <summary>Data_BattleEventPoint (points as text, as the client keeps them).</summary>
		public static Dictionary<string, object> PointView(int before, int gained, int baseGained, int multiple)
		{
			Dictionary<string, object> d = new Dictionary<string, object>();
			d["getPointText"] = gained.ToString(CultureInfo.InvariantCulture);
			d["getBefPointText"] = baseGained.ToString(CultureInfo.InvariantCulture);
			d["multipleText"] = multiple > 1 ? multiple.ToString(CultureInfo.InvariantCulture) : "";
			d["befPoint"] = before.ToString(CultureInfo.InvariantCulture);
			d["aftPoint"] = (before + gained).ToString(CultureInfo.InvariantCulture);
			return d;
		}

		/// <summary>Data_BattleEvent: the points of the battle and the point rewards they reached.</summary>
		public static Dictionary<string, object> BattleEventView(List<object> tiers, int before, int gained, int baseGained, int multiple)
		{
			List<object> reached = new List<object>();
			foreach (object item in tiers)
			{
				Dictionary<string, object> tier = item as Dictionary<string, object>;
				int point = Json.GetInt(tier, "point");
				if (before < point && point <= before + gained)
				{
					Dictionary<string, object> r = new Dictionary<string, object>();
					r["reward"] = RewardOf(tier);
					r["point"] = point.ToString(CultureInfo.InvariantCulture);
					reached.Add(r);
				}
			}
			Dictionary<string, object> d = new Dictionary<string, object>();
			d["eventPoint"] = PointView(before, gained, baseGained, multiple);
			d["eventReward"] = reached;
			return d;
		}

		public static Dictionary<string, object> RewardOf(Dictionary<string, object> row)
		{
			return BattleLog.RewardView(Json.GetInt(row, "reward_type"), Json.GetUInt(row, "reward_type_value"), Json.GetInt(row, "reward_count"));
		}

		/// <summary>Configuration.eReceiveButtonType of a point reward: reached or not, received or not.</summary>
		public static int PointRewardState(Dictionary<string, object> tier, int point, List<uint> received)
		{
			if (received.Contains(Json.GetUInt(tier, "achieve_id")))
			{
				return (int)Configuration.eReceiveButtonType.AlreadyRecieve;
			}
			return point >= Json.GetInt(tier, "point") ? (int)Configuration.eReceiveButtonType.NotReceiveYet : (int)Configuration.eReceiveButtonType.NotAchieved;
		}

		/// <summary>Data_EventReward rows of point rewards (the reward's keys beside achieve_id).</summary>
		public static List<object> PointRewardList(List<object> tiers, int point, List<uint> received)
		{
			List<object> list = new List<object>();
			foreach (object item in tiers)
			{
				Dictionary<string, object> tier = item as Dictionary<string, object>;
				Dictionary<string, object> d = RewardOf(tier);
				d["achieve_id"] = Json.GetUInt(tier, "achieve_id");
				d["border_count"] = Json.GetInt(tier, "point").ToString(CultureInfo.InvariantCulture);
				d["border_text"] = "";
				d["receive_type"] = PointRewardState(tier, point, received);
				list.Add(d);
			}
			return list;
		}

		/// <summary>
		/// Data_RankingReward rows: rank rewards can't be received before the ranking is final (final = the time given, or
		/// never); then the rows of the player's rank can.
		/// </summary>
		public static List<object> RankingRewardList(List<object> tiers, int rank, bool final, List<uint> received)
		{
			List<object> list = new List<object>();
			foreach (object item in tiers)
			{
				Dictionary<string, object> tier = item as Dictionary<string, object>;
				Dictionary<string, object> d = new Dictionary<string, object>();
				uint id = Json.GetUInt(tier, "achieve_id");
				d["achieve_id"] = id;
				d["start_rank"] = Json.GetInt(tier, "start_rank");
				d["end_rank"] = Json.GetInt(tier, "end_rank");
				d["rankText"] = Json.GetString(tier, "rankText");
				d["receive_type"] = RankingRewardState(tier, rank, final, received);
				List<object> presents = new List<object>();
				foreach (object present in Json.GetList(tier, "presentList"))
				{
					presents.Add(RewardOf(present as Dictionary<string, object>));
				}
				d["presentList"] = presents;
				list.Add(d);
			}
			return list;
		}

		public static int RankingRewardState(Dictionary<string, object> tier, int rank, bool final, List<uint> received)
		{
			if (!final)
			{
				return (int)Configuration.eReceiveButtonType.CantRecieve;
			}
			if (received.Contains(Json.GetUInt(tier, "achieve_id")))
			{
				return (int)Configuration.eReceiveButtonType.AlreadyRecieve;
			}
			bool inRange = rank > 0 && Json.GetInt(tier, "start_rank") <= rank && rank <= Json.GetInt(tier, "end_rank");
			return inRange ? (int)Configuration.eReceiveButtonType.NotReceiveYet : (int)Configuration.eReceiveButtonType.NotAchieved;
		}

		public static Dictionary<string, object> FindTier(List<object> tiers, uint achieveId)
		{
			foreach (object item in tiers)
			{
				Dictionary<string, object> tier = item as Dictionary<string, object>;
				if (Json.GetUInt(tier, "achieve_id") == achieveId)
				{
					return tier;
				}
			}
			return null;
		}

		/// <summary>Gives rewards (a point tier's reward, or a rank tier's presentList) and marks the tier received. R the message.</summary>
		public static string GiveTier(ApiContext ctx, UserState user, Dictionary<string, object> tier, List<uint> received)
		{
			List<Dictionary<string, object>> rewards = new List<Dictionary<string, object>>();
			if (tier.ContainsKey("presentList"))
			{
				foreach (object present in Json.GetList(tier, "presentList"))
				{
					rewards.Add(present as Dictionary<string, object>);
				}
			}
			else
			{
				rewards.Add(tier);
			}
			List<string> lines = new List<string>();
			foreach (Dictionary<string, object> reward in rewards)
			{
				int type = Json.GetInt(reward, "reward_type");
				uint value = Json.GetUInt(reward, "reward_type_value");
				int count = Json.GetInt(reward, "reward_count");
				if (!PresentEndpoints.Give(ctx, user, type, value, count))
				{
					// An item at its limit goes to the present box instead.
					Rules.AddPresent(ctx.State, user, type, value, count, "Event reward", ctx.Now);
				}
				lines.Add(PresentEndpoints.RewardName(ctx.Data, type, value) + " ×" + count.ToString(CultureInfo.InvariantCulture));
			}
			received.Add(Json.GetUInt(tier, "achieve_id"));
			return string.Join("\n", lines) + " received.";
		}

		/// <summary>The next point reward not reached yet: userPoint / eventUserData's next reward and the points it needs.</summary>
		public static Dictionary<string, object> NextTier(List<object> tiers, int point)
		{
			foreach (object item in tiers)
			{
				Dictionary<string, object> tier = item as Dictionary<string, object>;
				if (Json.GetInt(tier, "point") > point)
				{
					return tier;
				}
			}
			return null;
		}

		/// <summary>userPoint / eventUserData: the next point reward (NextTier) and the points it needs (all 0 when none is left).</summary>
		public static void AddNextReward(Dictionary<string, object> d, List<object> tiers, int point)
		{
			Dictionary<string, object> next = NextTier(tiers, point);
			d["nextRewardNecessaryPoint"] = (next == null ? 0 : Json.GetInt(next, "point") - point).ToString(CultureInfo.InvariantCulture);
			d["presentType"] = next == null ? 0 : Json.GetInt(next, "reward_type");
			d["presentValue"] = next == null ? 0 : Json.GetUInt(next, "reward_type_value");
			d["presentCount"] = next == null ? 0 : Json.GetInt(next, "reward_count");
		}

		/// <summary>receiveReward: gives the tier, which must be receivable (refused else). R rewardMessage and the player's game data.</summary>
		public static Dictionary<string, object> ReceiveTier(ApiContext ctx, UserState user, Dictionary<string, object> tier, bool receivable, List<uint> received)
		{
			if (!receivable)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This reward can't be received.");
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["rewardMessage"] = GiveTier(ctx, user, tier, received);
			Views.AddUserGameData(result, ctx, user);
			return result;
		}

		/// <summary>
		/// receiveAllUserAchieveReward: gives every point reward reached and not received (refused when there is none). R
		/// rewardMessage, isContainEventStory and the player's game data.
		/// </summary>
		public static Dictionary<string, object> ReceiveAllReached(ApiContext ctx, UserState user, List<object> tiers, int point, List<uint> received)
		{
			List<string> messages = new List<string>();
			foreach (object item in tiers)
			{
				Dictionary<string, object> tier = item as Dictionary<string, object>;
				if (PointRewardState(tier, point, received) == (int)Configuration.eReceiveButtonType.NotReceiveYet)
				{
					messages.Add(GiveTier(ctx, user, tier, received));
				}
			}
			if (messages.Count == 0)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "There is no reward to receive.");
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["rewardMessage"] = string.Join("\n", messages);
			result["isContainEventStory"] = false;
			Views.AddUserGameData(result, ctx, user);
			return result;
		}

		/// <summary>A reached point reward not received yet.</summary>
		public static bool AnyReceivable(List<object> tiers, int point, List<uint> received)
		{
			foreach (object item in tiers)
			{
				if (PointRewardState(item as Dictionary<string, object>, point, received) == (int)Configuration.eReceiveButtonType.NotReceiveYet)
				{
					return true;
				}
			}
			return false;
		}

		//=====================================================================
		// Rankings
		//=====================================================================

		/// <summary>
		/// The player and the other players of "rivals" (those named are found among the players the server made, for their
		/// level and card), those with points, by points; equal points share a rank. union: only that union's rivals (0 = all).
		/// </summary>
		public static List<RankingEntry> Ranking(ApiContext ctx, Dictionary<string, object> ev, int playerPoint, uint union)
		{
			List<RankingEntry> entries = new List<RankingEntry>();
			UserState user = ctx.User;
			if (playerPoint > 0)
			{
				RankingEntry own = new RankingEntry();
				own.UserId = user.UserId;
				own.UserName = user.UserName;
				own.Level = user.Level;
				own.MstCardId = user.MainCardId;
				own.Point = playerPoint;
				own.IsPlayer = true;
				entries.Add(own);
			}
			uint npcId = 0;
			foreach (object item in Json.GetList(ev, "rivals"))
			{
				Dictionary<string, object> row = item as Dictionary<string, object>;
				if (union != 0 && Json.GetUInt(row, "unionId") != union)
				{
					continue;
				}
				string name = Json.GetString(row, "userName");
				UserState npc = ctx.State.Users.Find(u => u.Npc && u.UserName == name);
				RankingEntry e = new RankingEntry();
				e.UserId = npc != null ? npc.UserId : 900000 + (++npcId);
				e.UserName = name;
				e.Level = npc != null ? npc.Level : Json.GetInt(row, "level", 1);
				e.MstCardId = npc != null && npc.Cards.Count > 0 ? (npc.Cards.Exists(c => c.MstCardId == npc.MainCardId) ? npc.MainCardId : npc.Cards[0].MstCardId)
					: Json.GetUInt(row, "mstCardId");
				e.Point = Json.GetInt(row, "point");
				entries.Add(e);
			}
			entries.RemoveAll(e => e.Point <= 0);
			// By points; the player first among equals.
			entries.Sort((a, b) => a.Point != b.Point ? b.Point.CompareTo(a.Point) : b.IsPlayer.CompareTo(a.IsPlayer));
			for (int i = 0; i < entries.Count; i++)
			{
				entries[i].RecordId = i + 1;
				entries[i].Rank = i > 0 && entries[i - 1].Point == entries[i].Point ? entries[i - 1].Rank : i + 1;
			}
			return entries;
		}

		/// <summary>The player's rank (0 = not ranked: no points).</summary>
		public static int PlayerRank(List<RankingEntry> entries)
		{
			RankingEntry own = entries.Find(e => e.IsPlayer);
			return own == null ? 0 : own.Rank;
		}

		/// <summary>
		/// Data_Ranking: a page of rows from the rank asked for (0 = from the player's rank), the rank bands (events.json
		/// "rankingBands"), and the player's row and rank.
		/// </summary>
		public static Dictionary<string, object> RankingView(ApiContext ctx, Dictionary<string, object> ev, List<RankingEntry> entries, uint eventId)
		{
			RankingEntry own = entries.Find(e => e.IsPlayer);
			int from = ctx.Params.GetInt("rank");
			if (from <= 0)
			{
				from = own != null ? own.Rank : 1;
			}
			List<object> rows = new List<object>();
			foreach (RankingEntry e in entries)
			{
				if (e.Rank < from || rows.Count >= RANKING_PAGE)
				{
					continue;
				}
				Dictionary<string, object> d = new Dictionary<string, object>();
				d["trn_event_raid_ranking_id"] = e.RecordId;
				d["mst_event_raid_id"] = eventId;
				d["user_id"] = e.UserId;
				d["point"] = e.Point.ToString(CultureInfo.InvariantCulture);
				d["rank"] = e.Rank;
				d["user_name"] = e.UserName;
				d["user_level"] = e.Level;
				d["mst_card_id"] = e.MstCardId;
				// The first row of the whole list: nothing above to load.
				d["up_limit"] = e.RecordId == 1;
				d["recordID"] = e.RecordId;
				d["userEquippedHonorList"] = new List<object>();
				d["iconType"] = 0;
				d["specialSkillDropMagnify"] = 0;
				rows.Add(d);
			}
			List<object> bands = new List<object>();
			foreach (object item in Json.GetList(ev, "rankingBands"))
			{
				Dictionary<string, object> band = item as Dictionary<string, object>;
				Dictionary<string, object> b = new Dictionary<string, object>();
				b["start"] = Json.GetInt(band, "start");
				b["end"] = Json.GetInt(band, "end");
				bands.Add(b);
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["rankingList"] = rows;
			result["sortList"] = bands;
			// The standings are made anew at each request; the time of the hour keeps the pages of one look together.
			result["lastUpdateTime"] = ctx.Now.ToString("yyyy/MM/dd HH:00", CultureInfo.InvariantCulture);
			result["userRecordID"] = own == null ? 0 : own.RecordId;
			result["userRank"] = own == null ? 0 : own.Rank;
			return result;
		}
	}
}
