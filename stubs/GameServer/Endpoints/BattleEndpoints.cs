// Stand-in for the game server (not the real server): battle/* — the stage battles of normal, special and event quests:
// the quest list with its areas, missions and rewards, the helpers, the battle itself (made by BattleLog from the
// deck's cards and the area's enemies of data/server/battle.json), heal, continue, retreat, result (experience, level
// up, card experience, area missions, rewards) and the resume of a battle left unfinished (battleComeBackID).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace GameServer
{
	/// <summary>A stage area played: how often it was cleared and its three area missions.</summary>
	internal sealed class AreaRecord
	{
		public uint AreaId;
		public int ClearCount;
		public List<bool> Missions = new List<bool> { false, false, false };
	}

	internal static class BattleEndpoints
	{
		private const int STAGE = (int)Configuration.eBattleReturnType.Normal;
		private const int WIN = (int)BattleConfig.eWinCd.Win;
		/// <summary>mst_mission_requirement ids: clear the area, nobody falls, clear within param1 turns.</summary>
		private const uint REQUIREMENT_CLEAR = 1;
		private const uint REQUIREMENT_NOBODY_FALLS = 2;
		private const uint REQUIREMENT_TURNS = 3;

		public static void Register(EndpointTable table)
		{
			table.Add("battle/questList", QuestList);
			table.Add("battle/getHelpUserDataList", HelpUserDataList);
			table.Add("battle/generator", Generator);
			table.Add("battle/recovery", Recovery);
			table.Add("battle/battleContinue", BattleContinue);
			table.Add("battle/retire", Retire);
			table.Add("battle/result", Result);
			table.Add("battle/battleComeback", BattleComeback);
		}

		//=====================================================================
		// Data
		//=====================================================================

		private static readonly object s_Lock = new object();
		private static string s_BattlePath;
		private static Dictionary<string, object> s_Battle;

		/// <summary>data/server/battle.json: heal gauge, continue price, rewards, enemies, each area's waves, PvP.</summary>
		public static Dictionary<string, object> BattleData(GameData data)
		{
			string path = Path.Combine(data.ServerDir, "battle.json");
			lock (s_Lock)
			{
				if (s_Battle == null || s_BattlePath != path)
				{
					s_Battle = File.Exists(path) ? (Json.Deserialize(GameData.ReadText(path)) as Dictionary<string, object>) : null;
					s_Battle = s_Battle ?? new Dictionary<string, object>();
					s_BattlePath = path;
				}
				return s_Battle;
			}
		}

		private static Dictionary<string, object> EnemyRow(GameData data, uint id)
		{
			foreach (object item in Json.GetList(BattleData(data), "enemies"))
			{
				Dictionary<string, object> row = item as Dictionary<string, object>;
				if (Json.GetUInt(row, "id") == id)
				{
					return row;
				}
			}
			return null;
		}

		private static Dictionary<string, object> AreaBattle(GameData data, uint areaId)
		{
			return Json.GetObject(Json.GetObject(BattleData(data), "areas"), areaId.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>The waves of an area (battle.json; an area missing there gets wave_count waves of the first enemy).</summary>
		private static List<BattleWave> AreaWaves(GameData data, Dictionary<string, object> area)
		{
			uint areaId = Json.GetUInt(area, "mst_area_id");
			Dictionary<string, object> battle = AreaBattle(data, areaId);
			List<object> rows = Json.GetList(battle, "waves");
			List<BattleWave> waves = new List<BattleWave>();
			int count = Math.Max(1, Json.GetInt(area, "wave_count", rows.Count));
			for (int w = 0; w < count; w++)
			{
				Dictionary<string, object> row = w < rows.Count ? rows[w] as Dictionary<string, object> : null;
				BattleWave wave = new BattleWave();
				wave.Bgm = Json.GetUInt(battle, "bgm", (uint)BattleConfig.eBGMNo.Battle);
				wave.Background = Json.GetUInt(battle, "background", 1);
				wave.LotsId = Json.GetInt(row, "lotsID", w == count - 1 ? (int)BattleConfig.eDirectingType.Boss : (int)BattleConfig.eDirectingType.Zako);
				List<object> ids = Json.GetList(row, "enemies");
				if (ids.Count == 0)
				{
					for (int i = 0; i < Math.Max(1, Json.GetInt(area, "appear_enemy_count", 1)); i++)
					{
						ids.Add(1L);
					}
				}
				foreach (object id in ids)
				{
					if (wave.Enemies.Count < BattleLog.SLOTS)
					{
						wave.Enemies.Add(BattleLog.EnemyUnit(EnemyRow(data, Convert.ToUInt32(id, CultureInfo.InvariantCulture))));
					}
				}
				foreach (object r in Json.GetList(row, "rewards"))
				{
					wave.Rewards.Add(Reward(r as Dictionary<string, object>));
				}
				waves.Add(wave);
			}
			return waves;
		}

		public static BattleReward Reward(Dictionary<string, object> row)
		{
			BattleReward reward = new BattleReward();
			reward.Type = Json.GetInt(row, "reward_type");
			reward.Value = Json.GetUInt(row, "reward_type_value");
			reward.Count = Json.GetInt(row, "reward_count");
			return reward;
		}

		//=====================================================================
		// Quest list
		//=====================================================================

		/// <summary>The quests of a list type (mst_quest quest_type) shown now, by sort_no.</summary>
		private static List<Dictionary<string, object>> Quests(ApiContext ctx, int questListType)
		{
			List<Dictionary<string, object>> quests = new List<Dictionary<string, object>>();
			foreach (Dictionary<string, object> row in ctx.Data.Rows("quest/mst_quest"))
			{
				DateTime start = Json.ParseTime(Json.GetString(row, "start_time"), DateTime.MinValue);
				DateTime end = Json.ParseTime(Json.GetString(row, "end_time"), DateTime.MaxValue);
				if (Json.GetInt(row, "quest_type") == questListType && start <= ctx.Now && ctx.Now <= end)
				{
					quests.Add(row);
				}
			}
			quests.Sort((a, b) => Json.GetInt(a, "sort_no").CompareTo(Json.GetInt(b, "sort_no")));
			// The raid and union event quests are shown for the event page the player is on (EventEndpoints).
			EventEndpoints.KeepShownQuests(ctx, quests);
			return quests;
		}

		/// <summary>The areas of a quest, by sort_no.</summary>
		private static List<Dictionary<string, object>> Areas(GameData data, uint questId)
		{
			List<Dictionary<string, object>> areas = data.Rows("quest/mst_area").FindAll(a => Json.GetUInt(a, "mst_quest_id") == questId);
			areas.Sort((a, b) => Json.GetInt(a, "sort_no").CompareTo(Json.GetInt(b, "sort_no")));
			return areas;
		}

		private static AreaRecord FindArea(UserState user, uint areaId)
		{
			return user.Areas.Find(a => a.AreaId == areaId);
		}

		private static bool Cleared(UserState user, uint areaId)
		{
			AreaRecord record = FindArea(user, areaId);
			return record != null && record.ClearCount > 0;
		}

		/// <summary>
		/// The quests listed for the player: normal quests open one after another (a quest opens when every area of
		/// the one before is cleared); special and event quests are all open while they run.
		/// </summary>
		private static List<Dictionary<string, object>> OpenQuests(ApiContext ctx, int questListType)
		{
			List<Dictionary<string, object>> open = new List<Dictionary<string, object>>();
			foreach (Dictionary<string, object> quest in Quests(ctx, questListType))
			{
				if (questListType == (int)Configuration.eBattleType.Normal && open.Count > 0
					&& !Areas(ctx.Data, Json.GetUInt(open[open.Count - 1], "mst_quest_id")).TrueForAll(a => Cleared(ctx.User, Json.GetUInt(a, "mst_area_id"))))
				{
					break;
				}
				open.Add(quest);
			}
			return open;
		}

		/// <summary>An area can be played when its quest is listed and the area before it in the quest is cleared.</summary>
		private static bool AreaOpen(ApiContext ctx, Dictionary<string, object> area, int questListType)
		{
			uint questId = Json.GetUInt(area, "mst_quest_id");
			if (!OpenQuests(ctx, questListType).Exists(q => Json.GetUInt(q, "mst_quest_id") == questId))
			{
				return false;
			}
			List<Dictionary<string, object>> areas = Areas(ctx.Data, questId);
			int index = areas.FindIndex(a => Json.GetUInt(a, "mst_area_id") == Json.GetUInt(area, "mst_area_id"));
			return index == 0 || (index > 0 && Cleared(ctx.User, Json.GetUInt(areas[index - 1], "mst_area_id")));
		}

		/// <summary>
		/// P questListType (Configuration.eBattleType). R questList [Data_BattleQuest {questID, listImage, areaList
		/// [Data_BattleArea]}], appearBossFlg, questType. The raid and union events add their part (EventEndpoints.AddQuestList:
		/// their quests, and eventID and eventType to send the client to the event's page).
		/// </summary>
		private static object QuestList(ApiContext ctx)
		{
			int questListType = ctx.Params.GetInt("questListType", (int)Configuration.eBattleType.Normal);
			List<object> quests = new List<object>();
			foreach (Dictionary<string, object> quest in OpenQuests(ctx, questListType))
			{
				List<object> areas = new List<object>();
				foreach (Dictionary<string, object> area in Areas(ctx.Data, Json.GetUInt(quest, "mst_quest_id")))
				{
					areas.Add(AreaView(ctx, area, questListType));
				}
				Dictionary<string, object> q = new Dictionary<string, object>();
				q["questID"] = Json.GetUInt(quest, "mst_quest_id");
				// A list banner's name ends in its number (ResourceLoad.LoadListBannerSprite parses it).
				q["listImage"] = "list_" + Json.GetUInt(quest, "mst_quest_id").ToString("D7", CultureInfo.InvariantCulture);
				q["areaList"] = areas;
				quests.Add(q);
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["questList"] = quests;
			result["appearBossFlg"] = false;
			result["questType"] = questListType;
			EventEndpoints.AddQuestList(ctx, questListType, result);
			return result;
		}

		/// <summary>Data_BattleArea: mission marks, BP, open or not, the enemies met, the clear reward.</summary>
		private static Dictionary<string, object> AreaView(ApiContext ctx, Dictionary<string, object> area, int questListType)
		{
			uint areaId = Json.GetUInt(area, "mst_area_id");
			AreaRecord record = FindArea(ctx.User, areaId);
			BattleReward reward = ClearReward(ctx.Data, areaId, record == null || record.ClearCount == 0);
			Dictionary<string, object> d = new Dictionary<string, object>();
			d["areaID"] = areaId;
			for (int i = 0; i < 3; i++)
			{
				d["mission" + (i + 1).ToString(CultureInfo.InvariantCulture) + "_complete_flg"] = record != null && record.Missions[i];
			}
			d["useBp"] = Json.GetInt(area, "use_ap");
			d["possibleFlg"] = AreaOpen(ctx, area, questListType);
			d["enemyDataList"] = EnemiesMet(AreaWaves(ctx.Data, area));
			d["rewardDataList"] = BattleLog.RewardView(reward.Type, reward.Value, reward.Count);
			return d;
		}

		/// <summary>Data_BattleArea enemyDataList: the enemies met in the waves, each once.</summary>
		internal static List<object> EnemiesMet(List<BattleWave> waves)
		{
			List<object> enemies = new List<object>();
			List<uint> seen = new List<uint>();
			foreach (BattleWave wave in waves)
			{
				foreach (BattleUnit enemy in wave.Enemies)
				{
					if (enemy != null && !seen.Contains(enemy.EnemyId))
					{
						seen.Add(enemy.EnemyId);
						Dictionary<string, object> e = new Dictionary<string, object>();
						e["mst_enemy_id"] = enemy.EnemyId;
						e["enemy_name"] = enemy.Name;
						e["element_id"] = enemy.ElementId;
						enemies.Add(e);
					}
				}
			}
			return enemies;
		}

		/// <summary>The area's reward for a clear: firstClearReward the first time, clearReward after.</summary>
		private static BattleReward ClearReward(GameData data, uint areaId, bool first)
		{
			Dictionary<string, object> battle = AreaBattle(data, areaId);
			return Reward(Json.GetObject(battle, first && battle.ContainsKey("firstClearReward") ? "firstClearReward" : "clearReward"));
		}

		//=====================================================================
		// Helpers
		//=====================================================================

		/// <summary>
		/// P deckFlg, questListType. R helpUserDataList [Data_BattleHelpUser]: the players this one follows first, then
		/// the other players, battle.json "helpers" at most.
		/// </summary>
		private static object HelpUserDataList(ApiContext ctx)
		{
			UserState user = ctx.User;
			List<UserState> helpers = new List<UserState>();
			foreach (UserState other in ctx.State.Users)
			{
				if (other.UserId != user.UserId && LeaderCard(other) != null && user.Follows.Contains(other.UserId))
				{
					helpers.Add(other);
				}
			}
			foreach (UserState other in ctx.State.Users)
			{
				if (other.UserId != user.UserId && LeaderCard(other) != null && !helpers.Contains(other))
				{
					helpers.Add(other);
				}
			}
			int max = Json.GetInt(BattleData(ctx.Data), "helpers", 5);
			List<object> list = new List<object>();
			for (int i = 0; i < helpers.Count && i < max; i++)
			{
				list.Add(HelperView(ctx, user, helpers[i]));
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["helpUserDataList"] = list;
			return result;
		}

		/// <summary>The card a player lends as a helper: the main card, else the first card.</summary>
		private static CardState LeaderCard(UserState user)
		{
			return user.Cards.Find(c => c.MstCardId == user.MainCardId) ?? (user.Cards.Count > 0 ? user.Cards[0] : null);
		}

		/// <summary>Configuration.eFriendType of the other player as this one sees it.</summary>
		public static int FriendType(UserState user, UserState other)
		{
			bool follow = user.Follows.Contains(other.UserId);
			bool follower = other.Follows.Contains(user.UserId);
			if (follow && follower)
			{
				return (int)Configuration.eFriendType.MutalFollow;
			}
			if (follow)
			{
				return (int)Configuration.eFriendType.Follow;
			}
			return follower ? (int)Configuration.eFriendType.Follower : (int)Configuration.eFriendType.NotFollowAndFollower;
		}

		private static int IconType(GameData data, uint mstCardId)
		{
			return Json.GetInt(data.Card(mstCardId), "card_rare") >= 3 ? 9 : 0;
		}

		/// <summary>Points the helper brings (battle.json helpPointItem, given with the result): more from a followed player.</summary>
		private static int HelpPoint(UserState user, UserState helper)
		{
			return user.Follows.Contains(helper.UserId) ? 10 : 5;
		}

		/// <summary>Data_BattleHelpUser (the same keys serve Data_BTResult_Helper).</summary>
		internal static Dictionary<string, object> HelperView(ApiContext ctx, UserState user, UserState helper)
		{
			CardState card = LeaderCard(helper);
			Dictionary<string, object> deck = Views.Deck(ctx.Data, helper, helper.Decks.Count > 0 ? helper.Decks[0] : new DeckState());
			Dictionary<string, object> d = new Dictionary<string, object>();
			d["userID"] = helper.UserId;
			d["mstCardID"] = card.MstCardId;
			d["userName"] = helper.UserName;
			d["cardLevel"] = card.Level;
			d["friendFlg"] = user.Follows.Contains(helper.UserId);
			d["userLevel"] = helper.Level;
			d["deckData"] = deck;
			d["totalPower"] = deck["totalPower"];
			d["helpPoint"] = HelpPoint(user, helper);
			d["mstItemID"] = Json.GetUInt(BattleData(ctx.Data), "helpPointItem", 4);
			d["friendType"] = FriendType(user, helper);
			d["userEquippedHonorList"] = new List<object>();
			d["iconType"] = IconType(ctx.Data, card.MstCardId);
			d["specialSkillDropMagnify"] = 0;
			return d;
		}

		//=====================================================================
		// The battle
		//=====================================================================

		/// <summary>The cards of mstCardID1..5 as the request names them (0 = empty slot); each must be the player's.</summary>
		public static DeckState RequestDeck(ApiContext ctx)
		{
			DeckState deck = new DeckState();
			deck.DeckId = ctx.Params.GetInt("deckID", 1);
			for (int i = 1; i <= Configuration.DECK_CARD_MAX; i++)
			{
				uint id = ctx.Params.GetUInt("mstCardID" + i.ToString(CultureInfo.InvariantCulture));
				if (id != 0 && !ctx.User.Cards.Exists(c => c.MstCardId == id))
				{
					throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "A card of this unit is not yours.");
				}
				deck.MstCardIds.Add(id);
			}
			if (deck.MstCardIds.TrueForAll(id => id == 0))
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This unit has no cards.");
			}
			return deck;
		}

		private static BattleRecord StageRecord(UserState user)
		{
			if (user.Battle == null || user.Battle.Kind != STAGE)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "There is no battle going on.");
			}
			return user.Battle;
		}

		/// <summary>
		/// P areaID, deckID, helpUserID, helpCardID, mstCardID1..5, questListType. Spends the area's BP and makes the
		/// battle. R Data_Battle; or only battleComeBackID while another battle is unfinished.
		/// </summary>
		private static object Generator(ApiContext ctx)
		{
			UserState user = ctx.User;
			if (user.Battle != null)
			{
				Dictionary<string, object> comeBack = new Dictionary<string, object>();
				comeBack["battleComeBackID"] = user.Battle.Kind;
				return comeBack;
			}
			uint areaId = ctx.Params.GetUInt("areaID");
			int questListType = ctx.Params.GetInt("questListType", (int)Configuration.eBattleType.Normal);
			Dictionary<string, object> area = ctx.Data.Row("quest/mst_area", areaId);
			if (area == null || !AreaOpen(ctx, area, questListType))
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This area can't be played.");
			}
			DeckState deck = RequestDeck(ctx);
			UserState helper = null;
			CardState helperCard = null;
			uint helpUserId = ctx.Params.GetUInt("helpUserID");
			uint helpCardId = ctx.Params.GetUInt("helpCardID");
			if (helpUserId != 0 && Json.GetInt(area, "no_helper_flg") == 0)
			{
				helper = ctx.Store.FindUser(helpUserId);
				helperCard = helper == null || helper.UserId == user.UserId ? null : helper.Cards.Find(c => c.MstCardId == helpCardId);
				if (helperCard == null)
				{
					throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This helper is not available.");
				}
			}
			if (!Rules.SpendBp(ctx.Data, user, Json.GetInt(area, "use_ap"), ctx.Now))
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "Not enough BP.");
			}

			BattleRecord record = new BattleRecord();
			record.Kind = STAGE;
			record.AreaId = areaId;
			record.QuestListType = questListType;
			record.DeckId = deck.DeckId;
			record.HelpUserId = helperCard == null ? 0 : helpUserId;
			record.HelpCardId = helperCard == null ? 0 : helpCardId;
			record.StartTime = Json.FormatTime(ctx.Now);
			record.Setup.Players = BattleLog.DeckUnits(ctx.Data, user, deck, helperCard, helper);
			record.Setup.Waves = AreaWaves(ctx.Data, area);
			record.Setup.MaxRecoveryPoint = Json.GetInt(BattleData(ctx.Data), "recoveryPoint", 3);
			user.Battle = record;
			user.BattleComeBackId = STAGE;
			return BattleLog.StageBattle(BattleLog.Run(record.Setup), areaId, questListType, 1, 1);
		}

		/// <summary>
		/// P turnID, areaID, waveID: the heal request at that turn is accepted. R Data_Battle from that wave and turn on.
		/// </summary>
		private static object Recovery(ApiContext ctx)
		{
			BattleRecord record = StageRecord(ctx.User);
			int wave = ctx.Params.GetInt("waveID");
			int turn = ctx.Params.GetInt("turnID");
			AcceptHeal(record.Setup, wave, turn);
			return BattleLog.StageBattle(BattleLog.Run(record.Setup), record.AreaId, record.QuestListType, wave, turn);
		}

		/// <summary>Records an accepted heal, when the battle asks for one there and the gauge has a point.</summary>
		public static void AcceptHeal(BattleSetup setup, int wave, int turn)
		{
			if (!BattleLog.Run(setup).HasHealRequest(wave, turn) || setup.Heals.Exists(p => p.Is(wave, turn)))
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "No one asks for a heal at this turn.");
			}
			if (BattleLog.RecoveryNow(setup) <= 0)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "The heal gauge is empty.");
			}
			setup.Heals.Add(BattlePoint.At(wave, turn));
		}

		/// <summary>
		/// P areaID, waveID, turnID: after a loss, pays the continue (battle.json continueStones, free stones first) and
		/// revives the unit. R Data_Battle from that wave and turn on, with the stone counts.
		/// </summary>
		private static object BattleContinue(ApiContext ctx)
		{
			UserState user = ctx.User;
			BattleRecord record = StageRecord(user);
			int wave = ctx.Params.GetInt("waveID");
			int turn = ctx.Params.GetInt("turnID");
			if (Json.GetInt(ctx.Data.Row("quest/mst_area", record.AreaId), "enable_continue_flg", 1) == 0)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This area can't be continued.");
			}
			if (!BattleLog.Run(record.Setup).HasLoss(wave, turn) || record.Setup.Continues.Exists(p => p.Is(wave, turn)))
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "There is no loss to continue from at this turn.");
			}
			if (!Rules.SpendStones(user, Json.GetInt(BattleData(ctx.Data), "continueStones", BattleConfig.s_READONLY_USE_CONTINUE_STONE)))
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "Not enough stones.");
			}
			record.Setup.Continues.Add(BattlePoint.At(wave, turn));
			Dictionary<string, object> result = BattleLog.StageBattle(BattleLog.Run(record.Setup), record.AreaId, record.QuestListType, wave, turn);
			result["paymentStoneCount"] = user.PayStone;
			result["freeStoneCount"] = user.FreeStone;
			return result;
		}

		/// <summary>P waveID, turnID, refuseCounts: the player leaves the battle (no rewards; the BP stays spent).</summary>
		private static object Retire(ApiContext ctx)
		{
			StageRecord(ctx.User);
			EndBattle(ctx.User);
			return new Dictionary<string, object>();
		}

		public static void EndBattle(UserState user)
		{
			user.Battle = null;
			user.BattleComeBackId = 0;
		}

		/// <summary>
		/// P isWin (0 win, 1 loss): the end the client reports (a win the battle made must agree with); the battle is over.
		/// R the win.
		/// </summary>
		internal static bool ReportedEnd(ApiContext ctx, UserState user, BattleRun run)
		{
			bool win = ctx.Params.GetInt("isWin", WIN) == WIN;
			if (win && !run.Won)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This battle was not won.");
			}
			EndBattle(user);
			return win;
		}

		/// <summary>R the unfinished stage battle from its start (Data_Battle).</summary>
		private static object BattleComeback(ApiContext ctx)
		{
			BattleRecord record = StageRecord(ctx.User);
			return BattleLog.StageBattle(BattleLog.Run(record.Setup), record.AreaId, record.QuestListType, 1, 1);
		}

		//=====================================================================
		// Result
		//=====================================================================

		/// <summary>
		/// P isWin (0 win, 1 loss), refuseCounts. A win (which the battle made must agree with) gives the area's
		/// experience to the player and the deck's cards, the wave and clear rewards and the area missions reached.
		/// R Api_battle_Result {questID, areaID, userInfo, cardDataList, missionInfo, waveReward, areaReward,
		/// helpUserData} and the player's game data.
		/// </summary>
		private static object Result(ApiContext ctx)
		{
			UserState user = ctx.User;
			GameData data = ctx.Data;
			BattleRecord record = StageRecord(user);
			BattleRun run = BattleLog.Run(record.Setup);
			bool win = ReportedEnd(ctx, user, run);
			Dictionary<string, object> area = data.Row("quest/mst_area", record.AreaId);
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["questID"] = Json.GetUInt(area, "mst_quest_id");
			result["areaID"] = record.AreaId;
			EventEndpoints.AddBattleResult(ctx, user, record, win, result);
			if (!win)
			{
				Views.AddUserGameData(result, ctx, user);
				return result;
			}

			AreaRecord areaRecord = FindArea(user, record.AreaId);
			if (areaRecord == null)
			{
				areaRecord = new AreaRecord();
				areaRecord.AreaId = record.AreaId;
				user.Areas.Add(areaRecord);
			}
			bool firstClear = areaRecord.ClearCount == 0;
			areaRecord.ClearCount++;

			Dictionary<string, object> battle = AreaBattle(data, record.AreaId);
			result["userInfo"] = GiveUserExp(ctx, user, Json.GetInt(battle, "exp", Json.GetInt(area, "use_ap") * 10));
			result["cardDataList"] = GiveCardExp(ctx, user, record.Setup, Json.GetInt(battle, "cardExp", Json.GetInt(area, "use_ap") * 5));
			result["missionInfo"] = AreaMissions(ctx, user, areaRecord, run);

			List<object> waveRewards = new List<object>();
			foreach (BattleReward reward in MergedRewards(record.Setup))
			{
				GiveReward(ctx, user, reward);
				waveRewards.Add(BattleLog.RewardView(reward.Type, reward.Value, reward.Count));
			}
			result["waveReward"] = waveRewards;
			BattleReward clearReward = ClearReward(data, record.AreaId, firstClear);
			GiveReward(ctx, user, clearReward);
			result["areaReward"] = new List<object> { BattleLog.RewardView(clearReward.Type, clearReward.Value, clearReward.Count) };

			UserState helper = record.HelpUserId == 0 ? null : ctx.Store.FindUser(record.HelpUserId);
			if (helper != null && LeaderCard(helper) != null)
			{
				Rules.AddItem(user, Json.GetUInt(BattleData(data), "helpPointItem", 4), HelpPoint(user, helper));
				result["helpUserData"] = HelperView(ctx, user, helper);
			}
			Views.AddUserGameData(result, ctx, user);
			return result;
		}

		/// <summary>The rewards of every wave, the same reward counted together.</summary>
		private static List<BattleReward> MergedRewards(BattleSetup setup)
		{
			List<BattleReward> merged = new List<BattleReward>();
			foreach (BattleWave wave in setup.Waves)
			{
				foreach (BattleReward reward in wave.Rewards)
				{
					BattleReward same = merged.Find(r => r.Type == reward.Type && r.Value == reward.Value);
					if (same != null)
					{
						same.Count += reward.Count;
					}
					else
					{
						BattleReward copy = new BattleReward();
						copy.Type = reward.Type;
						copy.Value = reward.Value;
						copy.Count = reward.Count;
						merged.Add(copy);
					}
				}
			}
			return merged;
		}

		/// <summary>Gives a reward (Configuration.eRewardType: stones, an item, a card, user exp).</summary>
		public static void GiveReward(ApiContext ctx, UserState user, BattleReward reward)
		{
			GiveReward(ctx, user, reward.Type, reward.Value, reward.Count);
		}

		public static void GiveReward(ApiContext ctx, UserState user, int type, uint value, int count)
		{
			switch ((Configuration.eRewardType)type)
			{
				case Configuration.eRewardType.Billing:
					user.FreeStone += count;
					break;
				case Configuration.eRewardType.Item:
					Rules.AddItem(user, value, count);
					break;
				case Configuration.eRewardType.Card:
					for (int i = 0; i < Math.Max(1, count); i++)
					{
						Rules.GiveCard(ctx.State, ctx.Data, user, value, ctx.Now);
					}
					break;
				case Configuration.eRewardType.UserExp:
					Rules.AddUserExp(ctx.Data, user, count, ctx.Now);
					break;
			}
		}

		/// <summary>
		/// Adds user exp (a level-up fills BP and gives battle.json levelUpReward for each level). R Data_BTResult_UserInfo.
		/// </summary>
		public static Dictionary<string, object> GiveUserExp(ApiContext ctx, UserState user, int exp)
		{
			GameData data = ctx.Data;
			int beforeLevel = user.Level;
			int beforeExp = user.Exp;
			int levels = Rules.AddUserExp(data, user, exp, ctx.Now);
			List<object> levelUpRewards = new List<object>();
			int levelUpCount = 0;
			if (levels > 0)
			{
				BattleReward reward = Reward(Json.GetObject(BattleData(data), "levelUpReward"));
				reward.Count *= levels;
				if (reward.Type != 0 && reward.Count > 0)
				{
					GiveReward(ctx, user, reward);
					levelUpRewards.Add(BattleLog.RewardView(reward.Type, reward.Value, reward.Count));
					levelUpCount = reward.Count;
				}
			}
			Dictionary<string, object> d = new Dictionary<string, object>();
			d["exp"] = user.Exp - beforeExp;
			d["beforeExp"] = beforeExp;
			d["beforeLevel"] = beforeLevel;
			d["afterLevel"] = user.Level;
			d["beforeMaxBp"] = data.MaxBp(beforeLevel);
			d["afterMaxBp"] = data.MaxBp(user.Level);
			d["beforeMaxFollow"] = data.Setting("maxFollow", 30);
			d["afterMaxFollow"] = data.Setting("maxFollow", 30);
			d["userMaxLevel"] = data.UserMaxLevel();
			d["levelUpReward"] = levelUpRewards;
			if (levelUpCount > 0)
			{
				d["levelUpRewardCount"] = levelUpCount;
			}
			return d;
		}

		/// <summary>
		/// Adds card exp to the player's own cards of the battle (not the helper's), up to the rarity's max level.
		/// R cardDataList [Data_BTResult_MilitaryInfo].
		/// </summary>
		public static List<object> GiveCardExp(ApiContext ctx, UserState user, BattleSetup setup, int exp)
		{
			GameData data = ctx.Data;
			List<object> list = new List<object>();
			for (int s = 0; s < setup.Players.Count && s < Configuration.DECK_CARD_MAX; s++)
			{
				BattleUnit unit = setup.Players[s];
				CardState card = unit == null ? null : user.Cards.Find(c => c.UserCardId == unit.UserCardId);
				if (card == null)
				{
					continue;
				}
				int rare = Json.GetInt(data.Card(card.MstCardId), "card_rare");
				int maxLevel = data.CardMaxLevel(rare, card.LimitBreakNum);
				// A level written by hand without its exp starts at that level's exp (as Rules.Normalize does for the player).
				card.Exp = Math.Max(card.Exp, CardLevelTotalExp(data, rare, card.Level));
				int beforeLevel = card.Level;
				int beforeExp = card.Exp;
				if (card.Level < maxLevel)
				{
					card.Exp += exp;
					card.Level = Math.Min(maxLevel, Math.Max(card.Level, data.CardLevelForExp(rare, card.Exp)));
				}
				Dictionary<string, object> d = new Dictionary<string, object>();
				d["exp"] = card.Exp - beforeExp;
				d["beforeExp"] = beforeExp;
				d["afterExp"] = card.Exp;
				d["beforeLevel"] = beforeLevel;
				d["afterLevel"] = card.Level;
				d["masterCardID"] = card.MstCardId;
				d["maxLevel"] = maxLevel;
				list.Add(d);
			}
			return list;
		}

		/// <summary>Total exp at which a card level of the rarity starts (mst_card_level; 0 for a level it lacks).</summary>
		private static int CardLevelTotalExp(GameData data, int rare, int level)
		{
			Dictionary<string, object> row = data.Rows("card/mst_card_level").Find(r => Json.GetInt(r, "card_rare") == rare && Json.GetInt(r, "card_lv") == level);
			return Json.GetInt(row, "total_exp");
		}

		/// <summary>
		/// The area's three missions (mst_area_mission by mission_no): reached this time 1 (with battle.json
		/// missionReward), reached before 2, not reached 0. R Data_BTResult_MissionInfo {achievement {1,2,3}, rewardInfo}.
		/// </summary>
		private static Dictionary<string, object> AreaMissions(ApiContext ctx, UserState user, AreaRecord record, BattleRun run)
		{
			Dictionary<string, object> achievement = new Dictionary<string, object>();
			List<object> rewards = new List<object>();
			BattleReward reward = Reward(Json.GetObject(BattleData(ctx.Data), "missionReward"));
			foreach (Dictionary<string, object> mission in ctx.Data.Rows("quest/mst_area_mission"))
			{
				int no = Json.GetInt(mission, "mission_no");
				if (Json.GetUInt(mission, "mst_area_id") != record.AreaId || no < 1 || no > 3)
				{
					continue;
				}
				int state = (int)BattleConfig.eMissionClearType.NotClear;
				if (record.Missions[no - 1])
				{
					state = (int)BattleConfig.eMissionClearType.AlreadyCleared;
				}
				else if (MissionReached(mission, run))
				{
					state = (int)BattleConfig.eMissionClearType.Clear;
					record.Missions[no - 1] = true;
					if (reward.Type != 0 && reward.Count > 0)
					{
						GiveReward(ctx, user, reward);
						rewards.Add(BattleLog.RewardView(reward.Type, reward.Value, reward.Count));
					}
				}
				achievement[no.ToString(CultureInfo.InvariantCulture)] = state;
			}
			Dictionary<string, object> d = new Dictionary<string, object>();
			d["achievement"] = achievement;
			d["rewardInfo"] = rewards;
			return d;
		}

		internal static bool MissionReached(Dictionary<string, object> mission, BattleRun run)
		{
			switch (Json.GetUInt(mission, "mission_requirement_id"))
			{
				case REQUIREMENT_CLEAR:
					return run.Won;
				case REQUIREMENT_NOBODY_FALLS:
					return run.Won && !run.AnyFell;
				case REQUIREMENT_TURNS:
					return run.Won && run.Turns <= Json.GetInt(mission, "param1");
				default:
					return false;
			}
		}
	}
}
