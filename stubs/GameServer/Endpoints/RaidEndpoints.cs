// Stand-in for the game server (not the real server): eventRaid/* — the coop raid event of data/server/events.json
// ("raid"): its page (points, rank, the boss, the opening story), the raid boss, the boss battle, the point, ranking and
// all-player rewards and the ranking. The rule:
// - a boss is out from the start; it stays until it falls, escapes at its limit time or the player retreats; then a win
//   in one of the raid's event quests brings the next one (the next row of "bosses", the last one again after the end);
// - a boss fight costs SP ("spCost") and is made by BattleLog from the deck and the boss, which starts with the HP left
//   from the fights before; the HP the fight takes stays taken, won or lost;
// - points: the damage done, "defeatPoint" more for the fall, "questWinPoint" for a raid quest won; the rank is the
//   place among the player and the other players of "rivals" by points;
// - point rewards are received once each when reached; ranking rewards only once the ranking is final
//   (ranking_delivery_time); all-player rewards when the points of everyone together reach them.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
	/// <summary>The player's part in the raid event.</summary>
	internal sealed class RaidRecord
	{
		/// <summary>The raid this record is of (another raid starts a new record).</summary>
		public uint EventId;
		public int Point;
		/// <summary>Row of events.json "bosses" of the boss out now, or of the next one.</summary>
		public int BossIndex;
		public bool BossActive;
		public int BossHp;
		/// <summary>When the boss out now escapes.</summary>
		public string BossLimit = "";
		/// <summary>The boss out now has been shown on the raid screen (eventRaid/bossAppear status 2 after 1).</summary>
		public bool BossSeen;
		public int Defeated;
		/// <summary>achieve_id of the point, ranking and all-player rewards received.</summary>
		public List<uint> Received = new List<uint>();
	}

	internal static class RaidEndpoints
	{
		private const int COOP = (int)Configuration.eBattleReturnType.Coop;
		/// <summary>MenuRewardListItem.eAchiveType sent by receiveReward.</summary>
		private const int ACHIEVE_ALL = (int)MenuRewardListItem.eAchiveType.All;
		private const int ACHIEVE_POINT = (int)MenuRewardListItem.eAchiveType.Point;
		private const int ACHIEVE_RANKING = (int)MenuRewardListItem.eAchiveType.Ranking;

		public static void Register(EndpointTable table)
		{
			table.Add("eventRaid/top", Top);
			table.Add("eventRaid/bossAppear", BossAppear);
			table.Add("eventRaid/bossGenerator", BossGenerator);
			table.Add("eventRaid/bossRecovery", BossRecovery);
			table.Add("eventRaid/bossResult", BossResult);
			table.Add("eventRaid/giveup", Giveup);
			table.Add("eventRaid/battleComeback", BattleComeback);
			table.Add("eventRaid/userReward", UserReward);
			table.Add("eventRaid/receiveReward", ReceiveReward);
			table.Add("eventRaid/receiveAllUserAchieveReward", ReceiveAllUserAchieveReward);
			table.Add("eventRaid/allReward", AllReward);
			table.Add("eventRaid/ranking", Ranking);
		}

		private static Dictionary<string, object> Raid(GameData data)
		{
			return Json.GetObject(EventEndpoints.Events(data), "raid");
		}

		private static uint RaidId(GameData data)
		{
			return Json.GetUInt(Raid(data), "mst_event_raid_id");
		}

		/// <summary>The raid held now (the request's mstEventRaidID, when given, must name it).</summary>
		private static Dictionary<string, object> HeldRaid(ApiContext ctx)
		{
			Dictionary<string, object> raid = Raid(ctx.Data);
			EventEndpoints.CheckEventId(ctx, raid, "mst_event_raid_id", "mstEventRaidID");
			return raid;
		}

		/// <summary>
		/// The player's record of the raid held now: a new raid starts with no points and its first boss out; a boss whose
		/// limit time has passed has escaped.
		/// </summary>
		public static RaidRecord Record(ApiContext ctx, UserState user)
		{
			RaidRecord record = user.Events.Raid;
			uint id = RaidId(ctx.Data);
			if (record.EventId != id)
			{
				record = new RaidRecord();
				record.EventId = id;
				user.Events.Raid = record;
				Appear(ctx, record);
			}
			if (record.BossActive && ctx.Now > Json.ParseTime(record.BossLimit, DateTime.MaxValue))
			{
				record.BossActive = false;
			}
			return record;
		}

		private static Dictionary<string, object> BossRow(GameData data, int index)
		{
			List<object> bosses = Json.GetList(Raid(data), "bosses");
			return bosses.Count == 0 ? new Dictionary<string, object>() : bosses[Math.Min(index, bosses.Count - 1)] as Dictionary<string, object>;
		}

		/// <summary>The next boss comes out with full HP until its limit time.</summary>
		private static void Appear(ApiContext ctx, RaidRecord record)
		{
			Dictionary<string, object> boss = BossRow(ctx.Data, record.BossIndex);
			record.BossActive = true;
			record.BossSeen = false;
			record.BossHp = Json.GetInt(boss, "hp", 1000);
			record.BossLimit = Json.FormatTime(ctx.Now.AddMinutes(Json.GetInt(boss, "limitMinutes", 60)));
		}

		private static BattleUnit BossUnit(GameData data, RaidRecord record)
		{
			Dictionary<string, object> boss = BossRow(data, record.BossIndex);
			BattleUnit unit = new BattleUnit();
			unit.RaidBossId = Json.GetUInt(boss, "mst_raid_boss_id");
			unit.Name = Json.GetString(boss, "raid_boss_name");
			unit.Image = Json.GetUInt(boss, "raid_boss_image");
			unit.ElementId = Json.GetUInt(boss, "element_id");
			unit.MaxHp = Json.GetInt(boss, "hp", 1000);
			unit.StartHp = record.BossHp;
			unit.Atk = Json.GetInt(boss, "atk");
			unit.Def = Json.GetInt(boss, "def");
			unit.Spd = Json.GetInt(boss, "spd");
			return unit;
		}

		/// <summary>The player's rank among the raid's players (0 = no points yet).</summary>
		private static List<RankingEntry> Standings(ApiContext ctx, RaidRecord record)
		{
			return EventEndpoints.Ranking(ctx, Raid(ctx.Data), record.Point, 0);
		}

		/// <summary>Everyone's points together (the all-player rewards).</summary>
		private static int AllPoints(ApiContext ctx, RaidRecord record)
		{
			int sum = 0;
			foreach (RankingEntry e in Standings(ctx, record))
			{
				sum += e.Point;
			}
			return sum;
		}

		private static bool RankingFinal(ApiContext ctx)
		{
			return ctx.Now >= Json.ParseTime(Json.GetString(Raid(ctx.Data), "ranking_delivery_time"), DateTime.MaxValue);
		}

		//=====================================================================
		// Page
		//=====================================================================

		/// <summary>EventRaidData.eEventPeriodType: before 0, held 1, results on view 2, over 3.</summary>
		private static int PeriodType(Dictionary<string, object> raid, DateTime now)
		{
			if (now < Json.ParseTime(Json.GetString(raid, "start_time"), DateTime.MaxValue))
			{
				return (int)EventRaidData.eEventPeriodType.Befor;
			}
			if (now <= Json.ParseTime(Json.GetString(raid, "end_time"), DateTime.MinValue))
			{
				return (int)EventRaidData.eEventPeriodType.Start;
			}
			return now <= Json.ParseTime(Json.GetString(raid, "view_end_time"), DateTime.MinValue)
				? (int)EventRaidData.eEventPeriodType.View : (int)EventRaidData.eEventPeriodType.End;
		}

		/// <summary>EventRaidData.</summary>
		private static Dictionary<string, object> RaidView(ApiContext ctx, Dictionary<string, object> raid)
		{
			Dictionary<string, object> d = new Dictionary<string, object>();
			foreach (string key in new string[] { "event_raid_name", "event_raid_desc", "banner_image", "rule_image", "start_time",
				"end_time", "ranking_delivery_time", "view_end_time", "background_image" })
			{
				d[key] = Json.GetString(raid, key);
			}
			d["mst_event_raid_id"] = Json.GetUInt(raid, "mst_event_raid_id");
			d["raid_item_type"] = Json.GetInt(raid, "raid_item_type");
			d["raid_item_value"] = Json.GetUInt(raid, "raid_item_value");
			d["mst_gacha_display_id"] = Json.GetUInt(raid, "mst_gacha_display_id");
			d["event_time"] = EventEndpoints.PeriodText(raid, "start_time", "end_time");
			d["eventPeriodType"] = PeriodType(raid, ctx.Now);
			d["open_event_story_flg"] = true;
			return d;
		}

		/// <summary>
		/// P mstEventRaidID (0 = the raid held now). Opens the raid's page for the event quest list. R Data_CoopMenu:
		/// eventRaidData, userPoint {rank, point, the next point reward and the points it needs, reward badges, storyID
		/// (the opening story while unread)}, appearBossFlg, scriptName.
		/// </summary>
		private static object Top(ApiContext ctx)
		{
			UserState user = ctx.User;
			Dictionary<string, object> raid = HeldRaid(ctx);
			RaidRecord record = Record(ctx, user);
			EventEndpoints.OpenPage(user, EventEndpoints.PAGE_RAID, record.EventId);
			List<object> tiers = Json.GetList(raid, "pointRewards");
			int rank = EventEndpoints.PlayerRank(Standings(ctx, record));
			uint story = Json.GetUInt(raid, "openingStoryId");

			Dictionary<string, object> point = new Dictionary<string, object>();
			point["rank"] = rank;
			point["point"] = record.Point.ToString(CultureInfo.InvariantCulture);
			EventEndpoints.AddNextReward(point, tiers, record.Point);
			point["receiveUserRewardFlg"] = EventEndpoints.AnyReceivable(tiers, record.Point, record.Received);
			point["receiveRankingRewardFlg"] = RankingFinal(ctx)
				&& Json.GetList(raid, "rankingRewards").Exists(t => EventEndpoints.RankingRewardState(t as Dictionary<string, object>, rank, true, record.Received) == (int)Configuration.eReceiveButtonType.NotReceiveYet);
			point["storyID"] = story != 0 && !user.ReadEventStories.Contains(story) ? story : 0;
			point["aggregationFlg"] = false;

			Dictionary<string, object> result = new Dictionary<string, object>();
			result["eventRaidData"] = RaidView(ctx, raid);
			result["userPoint"] = point;
			result["appearBossFlg"] = record.BossActive;
			result["scriptName"] = "";
			return result;
		}

		//=====================================================================
		// Boss
		//=====================================================================

		/// <summary>Data_CoopRaid of the boss out now.</summary>
		private static Dictionary<string, object> BossView(ApiContext ctx, RaidRecord record, int status)
		{
			Dictionary<string, object> boss = BossRow(ctx.Data, record.BossIndex);
			Dictionary<string, object> d = new Dictionary<string, object>();
			d["mst_event_raid_id"] = record.EventId;
			d["mst_raid_boss_id"] = Json.GetUInt(boss, "mst_raid_boss_id");
			d["status"] = status;
			d["raid_boss_name"] = Json.GetString(boss, "raid_boss_name");
			d["level"] = Json.GetInt(boss, "level", 1);
			d["guide"] = Json.GetString(boss, "guide");
			d["hp"] = record.BossHp;
			d["hp_max"] = Json.GetInt(boss, "hp", 1000);
			d["raid_boss_image"] = Json.GetUInt(boss, "raid_boss_image");
			d["limit_time"] = record.BossLimit;
			d["element_id"] = Math.Max(1, Json.GetInt(boss, "element_id", 1));
			d["raid_boss_type"] = Json.GetInt(boss, "raid_boss_type");
			d["raid_bonus_rate"] = Json.GetString(boss, "raid_bonus_rate");
			return d;
		}

		/// <summary>
		/// R raidBossData (Data_CoopRaid: status 1 the first time it is shown, then 2) and userDeckDataList. No boss out:
		/// refused.
		/// </summary>
		private static object BossAppear(ApiContext ctx)
		{
			UserState user = ctx.User;
			HeldRaid(ctx);
			RaidRecord record = Record(ctx, user);
			if (!record.BossActive)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "No boss is out now. Win a raid quest to bring the next one.");
			}
			int status = record.BossSeen ? (int)Data_CoopRaid.eBossStatus.Apper : (int)Data_CoopRaid.eBossStatus.First;
			record.BossSeen = true;
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["raidBossData"] = BossView(ctx, record, status);
			result["userDeckDataList"] = Views.DeckList(ctx, user);
			return result;
		}

		/// <summary>Uses SP; false when there is not enough.</summary>
		private static bool SpendSp(GameData data, UserState user, int amount, DateTime now)
		{
			if (Rules.CurrentSp(data, user, now) < amount)
			{
				return false;
			}
			user.SpFullTime = Json.FormatTime(Rules.SpFillTime(user, now).AddSeconds(amount * data.Setting("spRecoverSeconds", 180)));
			return true;
		}

		private static BattleRecord CoopRecord(UserState user)
		{
			if (user.Battle == null || user.Battle.Kind != COOP)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "There is no raid battle going on.");
			}
			return user.Battle;
		}

		/// <summary>
		/// P mstEventRaidID, mstCardID1..5. Spends the raid's SP and makes the fight against the boss out now, from the HP
		/// it has left. R Data_Battle (one wave, the boss); or only battleComeBackID while another battle is unfinished.
		/// </summary>
		private static object BossGenerator(ApiContext ctx)
		{
			UserState user = ctx.User;
			if (user.Battle != null)
			{
				Dictionary<string, object> comeBack = new Dictionary<string, object>();
				comeBack["battleComeBackID"] = user.Battle.Kind;
				return comeBack;
			}
			Dictionary<string, object> raid = HeldRaid(ctx);
			RaidRecord record = Record(ctx, user);
			if (!record.BossActive)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "The boss is gone.");
			}
			DeckState deck = BattleEndpoints.RequestDeck(ctx);
			if (!SpendSp(ctx.Data, user, Json.GetInt(raid, "spCost", 1), ctx.Now))
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "Not enough SP.");
			}
			BattleRecord battle = new BattleRecord();
			battle.Kind = COOP;
			battle.DeckId = deck.DeckId;
			battle.StartTime = Json.FormatTime(ctx.Now);
			battle.Setup.Players = BattleLog.DeckUnits(ctx.Data, user, deck, null);
			BattleWave wave = new BattleWave();
			wave.LotsId = (int)BattleConfig.eDirectingType.Boss;
			wave.Bgm = (uint)BattleConfig.eBGMNo.Battle;
			wave.Enemies.Add(BossUnit(ctx.Data, record));
			battle.Setup.Waves.Add(wave);
			battle.Setup.MaxRecoveryPoint = Json.GetInt(BattleEndpoints.BattleData(ctx.Data), "recoveryPoint", 3);
			user.Battle = battle;
			user.BattleComeBackId = COOP;
			return BattleLog.StageBattle(BattleLog.Run(battle.Setup), 0, 0, 1, 1);
		}

		/// <summary>P turnID (waveID): the heal request at that turn is accepted. R Data_Battle from that turn on.</summary>
		private static object BossRecovery(ApiContext ctx)
		{
			BattleRecord battle = CoopRecord(ctx.User);
			int wave = ctx.Params.GetInt("waveID", 1);
			int turn = ctx.Params.GetInt("turnID");
			BattleEndpoints.AcceptHeal(battle.Setup, wave, turn);
			return BattleLog.StageBattle(BattleLog.Run(battle.Setup), 0, 0, wave, turn);
		}

		/// <summary>R the unfinished boss fight from its start (Data_Battle).</summary>
		private static object BattleComeback(ApiContext ctx)
		{
			BattleRecord battle = CoopRecord(ctx.User);
			return BattleLog.StageBattle(BattleLog.Run(battle.Setup), 0, 0, 1, 1);
		}

		/// <summary>The boss's HP after the fight: the last entry of its log.</summary>
		public static int BossHpAfter(BattleRun run)
		{
			BattleUnit boss = run.Setup.Waves[0].Enemies[0];
			List<Dictionary<string, object>> log = run.Logs[0];
			int start = boss.StartHp > 0 ? boss.StartHp : boss.MaxHp;
			return log.Count == 0 ? start : Convert.ToInt32(log[log.Count - 1]["enemyHP1"], CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// P isWin (0 win, 1 loss), refuseCounts. The damage done stays on the boss and counts as points (a win, which the
		/// fight made must agree with, is the boss's fall: defeatPoint more, and the next boss waits for a raid quest won).
		/// R Api_battle_Result {userInfo (a win), eventData (points and the point rewards reached), mstEventRaidID} and the
		/// player's game data.
		/// </summary>
		private static object BossResult(ApiContext ctx)
		{
			UserState user = ctx.User;
			BattleRecord battle = CoopRecord(user);
			BattleRun run = BattleLog.Run(battle.Setup);
			bool win = BattleEndpoints.ReportedEnd(ctx, user, run);
			Dictionary<string, object> raid = Raid(ctx.Data);
			RaidRecord record = Record(ctx, user);
			BattleUnit boss = battle.Setup.Waves[0].Enemies[0];
			int hpBefore = boss.StartHp > 0 ? boss.StartHp : boss.MaxHp;
			int hpAfter = run.Won ? 0 : BossHpAfter(run);
			int damage = Math.Max(0, hpBefore - hpAfter);
			int gained = damage;
			bool sameBoss = record.BossActive && boss.RaidBossId == Json.GetUInt(BossRow(ctx.Data, record.BossIndex), "mst_raid_boss_id");
			if (sameBoss)
			{
				record.BossHp = Math.Max(0, record.BossHp - damage);
				if (record.BossHp == 0)
				{
					record.BossActive = false;
					record.Defeated++;
					record.BossIndex++;
					gained += Json.GetInt(raid, "defeatPoint");
				}
			}
			int before = record.Point;
			record.Point += gained;

			Dictionary<string, object> result = new Dictionary<string, object>();
			if (win)
			{
				result["userInfo"] = BattleEndpoints.GiveUserExp(ctx, user, Json.GetInt(raid, "winExp", 50));
			}
			result["eventData"] = EventEndpoints.BattleEventView(Json.GetList(raid, "pointRewards"), before, gained, gained, 1);
			result["mstEventRaidID"] = record.EventId;
			Views.AddUserGameData(result, ctx, user);
			return result;
		}

		/// <summary>P mstEventRaidID: the player retreats from the boss out now (it leaves; the next one waits for a raid quest won).</summary>
		private static object Giveup(ApiContext ctx)
		{
			HeldRaid(ctx);
			RaidRecord record = Record(ctx, ctx.User);
			record.BossActive = false;
			return new Dictionary<string, object>();
		}

		/// <summary>
		/// A raid quest won (battle/result, through EventEndpoints): questWinPoint points, and the next boss comes out when
		/// none is (raidBossData: the client shows it coming and opens the raid screen).
		/// </summary>
		public static void QuestWon(ApiContext ctx, UserState user, BattleRecord battle, Dictionary<string, object> result)
		{
			Dictionary<string, object> raid = Raid(ctx.Data);
			RaidRecord record = Record(ctx, user);
			int before = record.Point;
			int gained = Json.GetInt(raid, "questWinPoint");
			record.Point += gained;
			result["eventData"] = EventEndpoints.BattleEventView(Json.GetList(raid, "pointRewards"), before, gained, gained, 1);
			result["mstEventRaidID"] = record.EventId;
			if (!record.BossActive)
			{
				Appear(ctx, record);
				Dictionary<string, object> boss = BossRow(ctx.Data, record.BossIndex);
				Dictionary<string, object> d = new Dictionary<string, object>();
				d["mst_raid_boss_id"] = Json.GetUInt(boss, "mst_raid_boss_id");
				d["raid_boss_image"] = Json.GetUInt(boss, "raid_boss_image");
				d["evolution_raid_boss_image"] = Json.GetUInt(boss, "evolution_raid_boss_image", Json.GetUInt(boss, "raid_boss_image"));
				d["raid_boss_type"] = Json.GetInt(boss, "raid_boss_type");
				result["raidBossData"] = d;
			}
		}

		//=====================================================================
		// Rewards and ranking
		//=====================================================================

		/// <summary>
		/// P mstEventRaidID. R ranking {rankingList [Data_RankingReward]}, userRewardList [Data_EventReward] (the point
		/// rewards), point_receive_time, ranking_receive_time.
		/// </summary>
		private static object UserReward(ApiContext ctx)
		{
			Dictionary<string, object> raid = HeldRaid(ctx);
			RaidRecord record = Record(ctx, ctx.User);
			Dictionary<string, object> ranking = new Dictionary<string, object>();
			ranking["rankingList"] = EventEndpoints.RankingRewardList(Json.GetList(raid, "rankingRewards"),
				EventEndpoints.PlayerRank(Standings(ctx, record)), RankingFinal(ctx), record.Received);
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["ranking"] = ranking;
			result["userRewardList"] = EventEndpoints.PointRewardList(Json.GetList(raid, "pointRewards"), record.Point, record.Received);
			result["point_receive_time"] = EventEndpoints.PeriodText(raid, "start_time", "view_end_time");
			result["ranking_receive_time"] = EventEndpoints.PeriodText(raid, "ranking_delivery_time", "view_end_time");
			return result;
		}

		/// <summary>
		/// P mstEventRaidID, achieveID, achieveType (1 point, 2 ranking, 0 all-player). The reward must be reached and not
		/// received. R rewardMessage and the player's game data.
		/// </summary>
		private static object ReceiveReward(ApiContext ctx)
		{
			UserState user = ctx.User;
			Dictionary<string, object> raid = HeldRaid(ctx);
			RaidRecord record = Record(ctx, user);
			uint achieveId = ctx.Params.GetUInt("achieveID");
			int type = ctx.Params.GetInt("achieveType");
			Dictionary<string, object> tier;
			bool receivable;
			switch (type)
			{
				case ACHIEVE_POINT:
					tier = EventEndpoints.FindTier(Json.GetList(raid, "pointRewards"), achieveId);
					receivable = tier != null && EventEndpoints.PointRewardState(tier, record.Point, record.Received) == (int)Configuration.eReceiveButtonType.NotReceiveYet;
					break;
				case ACHIEVE_RANKING:
					tier = EventEndpoints.FindTier(Json.GetList(raid, "rankingRewards"), achieveId);
					receivable = tier != null && EventEndpoints.RankingRewardState(tier, EventEndpoints.PlayerRank(Standings(ctx, record)), RankingFinal(ctx), record.Received)
						== (int)Configuration.eReceiveButtonType.NotReceiveYet;
					break;
				case ACHIEVE_ALL:
					tier = EventEndpoints.FindTier(Json.GetList(raid, "allRewards"), achieveId);
					receivable = tier != null && EventEndpoints.PointRewardState(tier, AllPoints(ctx, record), record.Received) == (int)Configuration.eReceiveButtonType.NotReceiveYet;
					break;
				default:
					tier = null;
					receivable = false;
					break;
			}
			return EventEndpoints.ReceiveTier(ctx, user, tier, receivable, record.Received);
		}

		/// <summary>P mstEventRaidID. Receives every point reward reached. R rewardMessage, isContainEventStory, game data.</summary>
		private static object ReceiveAllUserAchieveReward(ApiContext ctx)
		{
			UserState user = ctx.User;
			Dictionary<string, object> raid = HeldRaid(ctx);
			RaidRecord record = Record(ctx, user);
			return EventEndpoints.ReceiveAllReached(ctx, user, Json.GetList(raid, "pointRewards"), record.Point, record.Received);
		}

		/// <summary>P mstEventRaidID. R rewardList [Data_EventReward] of the all-player rewards (by everyone's points), point_receive_time.</summary>
		private static object AllReward(ApiContext ctx)
		{
			Dictionary<string, object> raid = HeldRaid(ctx);
			RaidRecord record = Record(ctx, ctx.User);
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["rewardList"] = EventEndpoints.PointRewardList(Json.GetList(raid, "allRewards"), AllPoints(ctx, record), record.Received);
			result["point_receive_time"] = EventEndpoints.PeriodText(raid, "start_time", "view_end_time");
			return result;
		}

		/// <summary>P mstEventRaidID, rank. R Data_Ranking of the raid's players by points.</summary>
		private static object Ranking(ApiContext ctx)
		{
			Dictionary<string, object> raid = HeldRaid(ctx);
			RaidRecord record = Record(ctx, ctx.User);
			return EventEndpoints.RankingView(ctx, raid, Standings(ctx, record), record.EventId);
		}
	}
}
