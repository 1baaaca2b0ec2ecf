// Stand-in for the game server (not the real server): eventSupporter/* — the union battle event of
// data/server/events.json ("union"): its page (event, union and player data), the union choice, the rewards (the
// player's point rewards, rank rewards and the union rewards), the ranking of the player's union and the extension of
// an enemy union's attack. The rule:
// - the player chooses a union once (a move, editionType 2, changes it); the union's quests are listed after that;
// - a union quest won gives "winPoint" points to the player and to the chosen union, and starts an enemy union's attack
//   when none is going on: its quest ("attackQuest") is listed for "attackMinutes"; a win there gives the points
//   "attackMultiple" times and offers to extend the attack ("extensionMinutes" for "extensionStones" stones, at most
//   "extensionCount" times);
// - the unions rank by their points ("unionPoints" of the others, plus the player's); the player ranks among the
//   players of the chosen union ("rivals"); point rewards are received once each when reached; rank and union
//   rewards only after the event (receive_end_time bounds them).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
	/// <summary>The player's part in the union battle event.</summary>
	internal sealed class UnionBattleRecord
	{
		/// <summary>The event this record is of (another event starts a new record).</summary>
		public uint EventId;
		/// <summary>The union chosen (0 = none yet).</summary>
		public uint UnionId;
		/// <summary>Points of the first and second half (editionType 1, 2).</summary>
		public int Point;
		public int Point2;
		/// <summary>Last phase the client reported seen (eventSupporter/statusUpdate).</summary>
		public int Status;
		/// <summary>End of the enemy union's attack going on ("" = none), and the extensions left for it.</summary>
		public string AttackUntil = "";
		public int ExtensionsLeft;
		/// <summary>achieve_id of the rewards received.</summary>
		public List<uint> Received = new List<uint>();
	}

	internal static class UnionBattleEndpoints
	{
		/// <summary>Data_UnionBattleMenu.eDispType: before the union is chosen, after.</summary>
		private const int DISPLAY_BEFORE_TOP = (int)Data_UnionBattleMenu.eDispType.BEFORE_TOP;
		private const int DISPLAY_TOP = (int)Data_UnionBattleMenu.eDispType.TOP;
		/// <summary>MenuUnionSelect.eSelectType sent as editionType: the first choice, a move.</summary>
		private const int SELECT_FIRST = (int)MenuUnionSelect.eSelectType.FirstSelect;
		private const int SELECT_MOVE = (int)MenuUnionSelect.eSelectType.MoveSelect;
		/// <summary>MenuRewardListItem.eAchiveType sent by receiveReward.</summary>
		private const int ACHIEVE_POINT = (int)MenuRewardListItem.eAchiveType.Point;
		private const int ACHIEVE_RANKING = (int)MenuRewardListItem.eAchiveType.Ranking;
		private const int ACHIEVE_UNION = (int)MenuRewardListItem.eAchiveType.UnionRanking;

		public static void Register(EndpointTable table)
		{
			table.Add("eventSupporter/top", Top);
			table.Add("eventSupporter/statusUpdate", StatusUpdate);
			table.Add("eventSupporter/unionSelect", UnionSelect);
			table.Add("eventSupporter/unionConfirm", UnionConfirm);
			table.Add("eventSupporter/userRewardList", UserRewardList);
			table.Add("eventSupporter/unionRewardList", UnionRewardList);
			table.Add("eventSupporter/receiveReward", ReceiveReward);
			table.Add("eventSupporter/receiveAllUserAchieveReward", ReceiveAllUserAchieveReward);
			table.Add("eventSupporter/userChoiceUnionRanking", UserChoiceUnionRanking);
			table.Add("eventSupporter/extendOtherUnionAttack", ExtendOtherUnionAttack);
		}

		private static Dictionary<string, object> Union(GameData data)
		{
			return Json.GetObject(EventEndpoints.Events(data), "union");
		}

		/// <summary>The event held now (the request's mstEventSupporterID, when given, must name it).</summary>
		private static Dictionary<string, object> HeldEvent(ApiContext ctx)
		{
			Dictionary<string, object> ev = Union(ctx.Data);
			EventEndpoints.CheckEventId(ctx, ev, "mst_event_supporter_id", "mstEventSupporterID");
			return ev;
		}

		/// <summary>The player's record of the event held now (a new event starts a new one).</summary>
		public static UnionBattleRecord Record(ApiContext ctx, UserState user)
		{
			uint id = Json.GetUInt(Union(ctx.Data), "mst_event_supporter_id");
			if (user.Events.Union.EventId != id)
			{
				user.Events.Union = new UnionBattleRecord();
				user.Events.Union.EventId = id;
			}
			return user.Events.Union;
		}

		/// <summary>Seconds left of the enemy union's attack (0 = none going on).</summary>
		public static int AttackSeconds(ApiContext ctx, UnionBattleRecord record)
		{
			DateTime until = Json.ParseTime(record.AttackUntil, DateTime.MinValue);
			return until > ctx.Now ? (int)Math.Min(int.MaxValue, Math.Ceiling((until - ctx.Now).TotalSeconds)) : 0;
		}

		private static int Edition(Dictionary<string, object> ev)
		{
			return Json.GetInt(ev, "editionType", 1);
		}

		/// <summary>Points of the half held now, and its point rewards.</summary>
		private static int HalfPoint(Dictionary<string, object> ev, UnionBattleRecord record)
		{
			return Edition(ev) == 2 ? record.Point2 : record.Point;
		}

		private static List<object> HalfTiers(Dictionary<string, object> ev)
		{
			return Json.GetList(ev, Edition(ev) == 2 ? "pointRewards2" : "pointRewards1");
		}

		/// <summary>The unions (events.json "unions" that are in the union master) by points: the others' and the player's.</summary>
		private static List<KeyValuePair<uint, int>> UnionStandings(ApiContext ctx, Dictionary<string, object> ev, UnionBattleRecord record)
		{
			Dictionary<string, object> points = Json.GetObject(ev, "unionPoints");
			List<KeyValuePair<uint, int>> list = new List<KeyValuePair<uint, int>>();
			foreach (uint union in EventEndpoints.Ids(ev, "unions"))
			{
				if (ctx.Data.Union(union) == null)
				{
					continue;
				}
				int point = Json.GetInt(points, union.ToString(CultureInfo.InvariantCulture));
				if (union == record.UnionId)
				{
					point += record.Point + record.Point2;
				}
				list.Add(new KeyValuePair<uint, int>(union, point));
			}
			list.Sort((a, b) => a.Value != b.Value ? b.Value.CompareTo(a.Value) : a.Key.CompareTo(b.Key));
			return list;
		}

		/// <summary>The player's rank among the players of the chosen union (0 = no points yet).</summary>
		private static List<RankingEntry> Standings(ApiContext ctx, Dictionary<string, object> ev, UnionBattleRecord record)
		{
			return EventEndpoints.Ranking(ctx, ev, record.Point + record.Point2, record.UnionId == 0 ? uint.MaxValue : record.UnionId);
		}

		/// <summary>Rank and union rewards are received after the event, until receive_end_time.</summary>
		private static bool RewardsFinal(ApiContext ctx, Dictionary<string, object> ev)
		{
			return ctx.Now > Json.ParseTime(Json.GetString(ev, "end_time"), DateTime.MaxValue)
				&& ctx.Now <= Json.ParseTime(Json.GetString(ev, "receive_end_time"), DateTime.MinValue);
		}

		//=====================================================================
		// Page
		//=====================================================================

		/// <summary>
		/// P mstEventSupporterID (0 = the event held now). Opens the event's page for the event quest list. R
		/// Data_UnionBattleMenu: displayType (1 until a union is chosen), status, centerPriod, advScript, mstEventStoryID,
		/// eventSupporterData, eventUserData {rank, point, next reward, badges, eventBattleFlg (an enemy attack going on)},
		/// eventUnionData {unionRanking, mstUnionID, getUnionPoint, unionRewardBadge}.
		/// </summary>
		private static object Top(ApiContext ctx)
		{
			UserState user = ctx.User;
			Dictionary<string, object> ev = HeldEvent(ctx);
			UnionBattleRecord record = Record(ctx, user);
			EventEndpoints.OpenPage(user, EventEndpoints.PAGE_UNION, record.EventId);
			List<object> tiers = HalfTiers(ev);
			int point = HalfPoint(ev, record);
			int rank = EventEndpoints.PlayerRank(Standings(ctx, ev, record));

			Dictionary<string, object> info = new Dictionary<string, object>();
			info["mst_event_supporter_id"] = record.EventId;
			info["background_image"] = Json.GetString(ev, "background_image");
			info["rule_image"] = Json.GetString(ev, "rule_image");
			info["banner_image"] = Json.GetString(ev, "banner_image");
			info["mst_gacha_display_id"] = Json.GetUInt(ev, "mst_gacha_display_id");
			info["event_time"] = EventEndpoints.PeriodText(ev, "start_time", "end_time");

			Dictionary<string, object> own = new Dictionary<string, object>();
			own["rank"] = rank == 0 ? "-" : rank.ToString(CultureInfo.InvariantCulture);
			own["point"] = point.ToString(CultureInfo.InvariantCulture);
			EventEndpoints.AddNextReward(own, tiers, point);
			own["editionType"] = Edition(ev);
			own["userRewardBadge"] = EventEndpoints.AnyReceivable(tiers, point, record.Received);
			own["eventBattleFlg"] = AttackSeconds(ctx, record) > 0;

			List<object> ranking = new List<object>();
			List<KeyValuePair<uint, int>> unions = UnionStandings(ctx, ev, record);
			for (int i = 0; i < unions.Count; i++)
			{
				Dictionary<string, object> row = new Dictionary<string, object>();
				row["mst_union_id"] = unions[i].Key;
				row["point"] = unions[i].Value.ToString(CultureInfo.InvariantCulture);
				row["rank"] = i > 0 && unions[i - 1].Value == unions[i].Value ? Json.GetInt(ranking[i - 1] as Dictionary<string, object>, "rank") : i + 1;
				ranking.Add(row);
			}
			Dictionary<string, object> unionData = new Dictionary<string, object>();
			unionData["unionRanking"] = ranking;
			unionData["mstUnionID"] = record.UnionId;
			unionData["getUnionPoint"] = (record.Point + record.Point2).ToString(CultureInfo.InvariantCulture);
			unionData["unionRewardBadge"] = RewardsFinal(ctx, ev) && UnionTiers(ctx, ev, record).Exists(t =>
				EventEndpoints.RankingRewardState(t as Dictionary<string, object>, UnionRank(ctx, ev, record), true, record.Received) == (int)Configuration.eReceiveButtonType.NotReceiveYet);

			Dictionary<string, object> result = new Dictionary<string, object>();
			result["displayType"] = record.UnionId == 0 ? DISPLAY_BEFORE_TOP : DISPLAY_TOP;
			result["status"] = Json.GetInt(ev, "status", (int)Data_UnionBattleMenu.eEventStatus.STATUS_FIRST_HALF);
			result["centerPriod"] = Edition(ev);
			result["advScript"] = new List<object>();
			result["mstEventStoryID"] = 0;
			result["eventSupporterData"] = info;
			result["eventUserData"] = own;
			result["eventUnionData"] = unionData;
			return result;
		}

		/// <summary>P mstEventSupporterID, status (20 or 40): the phase's story was seen. R nothing.</summary>
		private static object StatusUpdate(ApiContext ctx)
		{
			HeldEvent(ctx);
			Record(ctx, ctx.User).Status = ctx.Params.GetInt("status");
			return new Dictionary<string, object>();
		}

		//=====================================================================
		// Union choice
		//=====================================================================

		/// <summary>
		/// P mstEventSupporterID, editionType. R unionList [Data_SupporterUnionMove] (one per union of the choice screen, in
		/// its order: events.json "unions"), unionmove_background_image.
		/// </summary>
		private static object UnionSelect(ApiContext ctx)
		{
			Dictionary<string, object> ev = HeldEvent(ctx);
			UnionBattleRecord record = Record(ctx, ctx.User);
			List<object> list = new List<object>();
			foreach (uint union in EventEndpoints.Ids(ev, "unions"))
			{
				Dictionary<string, object> master = ctx.Data.Union(union);
				Dictionary<string, object> d = new Dictionary<string, object>();
				d["mst_event_supporter_unionmove_text_id"] = union;
				d["unionmove_text_set_id"] = record.EventId;
				d["mst_chara_id"] = Json.GetUInt(master, "union_leader_chara");
				// MenuUnionSelectItem.eEventArmyType: the union chosen now stays (1), another is a move (2).
				d["unionmove_type"] = union == record.UnionId ? 1 : 2;
				d["unionmove_text"] = union == record.UnionId ? "Stay with your union." : "Move to this union.";
				d["mst_union_id"] = union;
				d["supporter_union_desc"] = Json.GetString(master, "union_description");
				list.Add(d);
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["unionList"] = list;
			result["unionmove_background_image"] = Json.GetString(ev, "unionmove_background_image");
			return result;
		}

		/// <summary>
		/// P mstUnionID, mstEventSupporterID, editionType (1 the first choice, once; 2 a move). The union must be one of the
		/// event's. R the player's game data.
		/// </summary>
		private static object UnionConfirm(ApiContext ctx)
		{
			UserState user = ctx.User;
			Dictionary<string, object> ev = HeldEvent(ctx);
			UnionBattleRecord record = Record(ctx, user);
			uint union = ctx.Params.GetUInt("mstUnionID");
			int edition = ctx.Params.GetInt("editionType", SELECT_FIRST);
			if (!EventEndpoints.Ids(ev, "unions").Contains(union) || ctx.Data.Union(union) == null)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This union does not take part in the event.");
			}
			if (edition == SELECT_FIRST && record.UnionId != 0)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "A union has been chosen already.");
			}
			if (edition != SELECT_FIRST && edition != SELECT_MOVE)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "Unknown kind of choice.");
			}
			record.UnionId = union;
			Dictionary<string, object> result = new Dictionary<string, object>();
			Views.AddUserGameData(result, ctx, user);
			return result;
		}

		//=====================================================================
		// Battles
		//=====================================================================

		/// <summary>
		/// A union quest won (battle/result, through EventEndpoints): the points, the enemy union's attack that starts
		/// (otherUnionAttackData appearFlg 1) or, after a win in the attack, its extension offer (extensionData).
		/// </summary>
		public static void QuestWon(ApiContext ctx, UserState user, uint questId, BattleRecord battle, Dictionary<string, object> result)
		{
			Dictionary<string, object> ev = Union(ctx.Data);
			UnionBattleRecord record = Record(ctx, user);
			bool attack = questId == Json.GetUInt(ev, "attackQuest");
			int basePoint = Json.GetInt(ev, "winPoint");
			int multiple = attack ? Math.Max(1, Json.GetInt(ev, "attackMultiple", 1)) : 1;
			int before = HalfPoint(ev, record);
			if (Edition(ev) == 2)
			{
				record.Point2 += basePoint * multiple;
			}
			else
			{
				record.Point += basePoint * multiple;
			}
			result["eventData"] = EventEndpoints.BattleEventView(HalfTiers(ev), before, basePoint * multiple, basePoint, multiple);

			Dictionary<string, object> other = new Dictionary<string, object>();
			if (!attack && AttackSeconds(ctx, record) <= 0)
			{
				record.AttackUntil = Json.FormatTime(ctx.Now.AddMinutes(Json.GetInt(ev, "attackMinutes", 30)));
				record.ExtensionsLeft = Json.GetInt(ev, "extensionCount");
				other["appearFlg"] = 1;
				result["otherUnionAttackData"] = other;
			}
			else if (attack && AttackSeconds(ctx, record) > 0 && record.ExtensionsLeft > 0)
			{
				Dictionary<string, object> extension = new Dictionary<string, object>();
				extension["remainingExtensionCount"] = record.ExtensionsLeft;
				extension["useStoneCount"] = Json.GetInt(ev, "extensionStones");
				other["appearFlg"] = 0;
				other["extensionData"] = extension;
				result["otherUnionAttackData"] = other;
			}
		}

		/// <summary>
		/// P mstQuestID, beforeRemainingExtensionCount (must be the extensions left: a second tap is refused). Spends the
		/// stones (free first) and extends the attack. R remainingSeconds and the stone counts.
		/// </summary>
		private static object ExtendOtherUnionAttack(ApiContext ctx)
		{
			UserState user = ctx.User;
			Dictionary<string, object> ev = Union(ctx.Data);
			if (!EventEndpoints.InPeriod(ev, ctx.Now))
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This event is not held now.");
			}
			UnionBattleRecord record = Record(ctx, user);
			if (ctx.Params.GetUInt("mstQuestID") != Json.GetUInt(ev, "attackQuest") || AttackSeconds(ctx, record) <= 0)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "No enemy union attack is going on.");
			}
			if (record.ExtensionsLeft <= 0 || ctx.Params.GetInt("beforeRemainingExtensionCount") != record.ExtensionsLeft)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "The attack can't be extended again.");
			}
			if (!Rules.SpendStones(user, Json.GetInt(ev, "extensionStones")))
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "Not enough stones.");
			}
			record.ExtensionsLeft--;
			record.AttackUntil = Json.FormatTime(Json.ParseTime(record.AttackUntil, ctx.Now).AddMinutes(Json.GetInt(ev, "extensionMinutes", 10)));
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["remainingSeconds"] = AttackSeconds(ctx, record);
			result["paymentStoneCount"] = user.PayStone;
			result["freeStoneCount"] = user.FreeStone;
			return result;
		}

		//=====================================================================
		// Rewards and ranking
		//=====================================================================

		private static int UnionRank(ApiContext ctx, Dictionary<string, object> ev, UnionBattleRecord record)
		{
			int index = UnionStandings(ctx, ev, record).FindIndex(u => u.Key == record.UnionId);
			return index < 0 ? 0 : index + 1;
		}

		/// <summary>The union rewards for the chosen union's place: the winners' when it is first, the others' else.</summary>
		private static List<object> UnionTiers(ApiContext ctx, Dictionary<string, object> ev, UnionBattleRecord record)
		{
			return Json.GetList(ev, UnionRank(ctx, ev, record) == 1 ? "winUnionRewards" : "loseUnionRewards");
		}

		/// <summary>
		/// P mstEventSupporterID. R choiceUnionRankingAchieveRewardList [Data_RankingReward], achieveRewardList1 and 2
		/// [Data_EventReward] (the point rewards of each half), receive_time_ranking, receive_time_1, receive_time_2.
		/// </summary>
		private static object UserRewardList(ApiContext ctx)
		{
			Dictionary<string, object> ev = HeldEvent(ctx);
			UnionBattleRecord record = Record(ctx, ctx.User);
			string receive = EventEndpoints.PeriodText(ev, "start_time", "receive_end_time");
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["choiceUnionRankingAchieveRewardList"] = EventEndpoints.RankingRewardList(Json.GetList(ev, "rankingRewards"),
				EventEndpoints.PlayerRank(Standings(ctx, ev, record)), RewardsFinal(ctx, ev), record.Received);
			result["achieveRewardList1"] = EventEndpoints.PointRewardList(Json.GetList(ev, "pointRewards1"), record.Point, record.Received);
			result["achieveRewardList2"] = EventEndpoints.PointRewardList(Json.GetList(ev, "pointRewards2"), record.Point2, record.Received);
			result["receive_time_ranking"] = EventEndpoints.PeriodText(ev, "end_time", "receive_end_time");
			result["receive_time_1"] = receive;
			result["receive_time_2"] = receive;
			return result;
		}

		/// <summary>
		/// P mstEventSupporterID. R winUnionRewardList, loseUnionRewardList [Data_RankingReward], receive_time, winFlg (1 when
		/// the chosen union is first).
		/// </summary>
		private static object UnionRewardList(ApiContext ctx)
		{
			Dictionary<string, object> ev = HeldEvent(ctx);
			UnionBattleRecord record = Record(ctx, ctx.User);
			int rank = UnionRank(ctx, ev, record);
			bool final = RewardsFinal(ctx, ev);
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["winUnionRewardList"] = EventEndpoints.RankingRewardList(Json.GetList(ev, "winUnionRewards"), rank, final, record.Received);
			result["loseUnionRewardList"] = EventEndpoints.RankingRewardList(Json.GetList(ev, "loseUnionRewards"), rank, final, record.Received);
			result["receive_time"] = EventEndpoints.PeriodText(ev, "end_time", "receive_end_time");
			result["winFlg"] = rank == 1 ? 1 : 0;
			return result;
		}

		/// <summary>
		/// P mstEventSupporterID, achieveID, achieveType (1 point, 2 rank, 3 union). The reward must be reached and not
		/// received. R rewardMessage and the player's game data.
		/// </summary>
		private static object ReceiveReward(ApiContext ctx)
		{
			UserState user = ctx.User;
			Dictionary<string, object> ev = HeldEvent(ctx);
			UnionBattleRecord record = Record(ctx, user);
			uint achieveId = ctx.Params.GetUInt("achieveID");
			Dictionary<string, object> tier = null;
			bool receivable = false;
			switch (ctx.Params.GetInt("achieveType"))
			{
				case ACHIEVE_POINT:
					tier = EventEndpoints.FindTier(Json.GetList(ev, "pointRewards1"), achieveId);
					int point = record.Point;
					if (tier == null)
					{
						tier = EventEndpoints.FindTier(Json.GetList(ev, "pointRewards2"), achieveId);
						point = record.Point2;
					}
					receivable = tier != null && EventEndpoints.PointRewardState(tier, point, record.Received) == (int)Configuration.eReceiveButtonType.NotReceiveYet;
					break;
				case ACHIEVE_RANKING:
					tier = EventEndpoints.FindTier(Json.GetList(ev, "rankingRewards"), achieveId);
					receivable = tier != null && EventEndpoints.RankingRewardState(tier, EventEndpoints.PlayerRank(Standings(ctx, ev, record)),
						RewardsFinal(ctx, ev), record.Received) == (int)Configuration.eReceiveButtonType.NotReceiveYet;
					break;
				case ACHIEVE_UNION:
					tier = EventEndpoints.FindTier(UnionTiers(ctx, ev, record), achieveId);
					receivable = tier != null && EventEndpoints.RankingRewardState(tier, UnionRank(ctx, ev, record), RewardsFinal(ctx, ev), record.Received)
						== (int)Configuration.eReceiveButtonType.NotReceiveYet;
					break;
			}
			return EventEndpoints.ReceiveTier(ctx, user, tier, receivable, record.Received);
		}

		/// <summary>
		/// P mstEventSupporterID, editionFlg (0 the first half, 1 the second). Receives every point reward of that half
		/// reached. R rewardMessage, isContainEventStory and the player's game data.
		/// </summary>
		private static object ReceiveAllUserAchieveReward(ApiContext ctx)
		{
			UserState user = ctx.User;
			Dictionary<string, object> ev = HeldEvent(ctx);
			UnionBattleRecord record = Record(ctx, user);
			bool second = ctx.Params.GetInt("editionFlg") == 1;
			return EventEndpoints.ReceiveAllReached(ctx, user, Json.GetList(ev, second ? "pointRewards2" : "pointRewards1"), second ? record.Point2 : record.Point, record.Received);
		}

		/// <summary>P mstEventSupporterID, rank. R Data_Ranking of the players of the chosen union by points.</summary>
		private static object UserChoiceUnionRanking(ApiContext ctx)
		{
			Dictionary<string, object> ev = HeldEvent(ctx);
			UnionBattleRecord record = Record(ctx, ctx.User);
			return EventEndpoints.RankingView(ctx, ev, Standings(ctx, ev, record), record.EventId);
		}
	}
}
