// Stand-in for the game server (not the real server): pvp/* — battles against the other players' units: the list of
// opponents of this round (each fought once; a round over starts the next), the battle (made by BattleLog from the
// two decks), heal, result and the resume of a PvP battle left unfinished.
using System.Collections.Generic;

namespace GameServer
{
	/// <summary>The PvP round (mstPvpID) and the opponents won against or lost to in it.</summary>
	internal sealed class PvpRecord
	{
		public uint MstPvpId = 1;
		public List<uint> Won = new List<uint>();
		public List<uint> Lost = new List<uint>();
	}

	internal static class PvpEndpoints
	{
		private const int PVP = (int)Configuration.eBattleReturnType.PvP;
		/// <summary>PvPListItem.E_BATTLE_STATE: not fought, won, lost.</summary>
		private const int STATE_NONE = 0;
		private const int STATE_WON = 1;
		private const int STATE_LOST = 2;

		public static void Register(EndpointTable table)
		{
			table.Add("pvp/battlePlayerList", BattlePlayerList);
			table.Add("pvp/generator", Generator);
			table.Add("pvp/recovery", Recovery);
			table.Add("pvp/result", Result);
			table.Add("pvp/battleComeback", BattleComeback);
		}

		/// <summary>The opponents: the other players made by the server that have a unit.</summary>
		private static List<UserState> Opponents(ApiContext ctx)
		{
			return ctx.State.Users.FindAll(u => u.Npc && u.Decks.Count > 0 && u.Decks[0].MstCardIds.Exists(id => id != 0));
		}

		private static int BattleState(UserState user, uint enemyUserId)
		{
			if (user.Pvp.Won.Contains(enemyUserId))
			{
				return STATE_WON;
			}
			return user.Pvp.Lost.Contains(enemyUserId) ? STATE_LOST : STATE_NONE;
		}

		/// <summary>
		/// R Data_PvP: battleUserData {name, level, deckDataList}, enemyUserDataList [{enemyUserID, enemyUserName,
		/// enemyUserLevel, deckDataList, battleState}], mstPvpID. When every opponent of the round has been fought the
		/// next round starts.
		/// </summary>
		private static object BattlePlayerList(ApiContext ctx)
		{
			UserState user = ctx.User;
			List<UserState> opponents = Opponents(ctx);
			if (opponents.Count > 0 && opponents.TrueForAll(o => BattleState(user, o.UserId) != STATE_NONE))
			{
				user.Pvp.MstPvpId++;
				user.Pvp.Won.Clear();
				user.Pvp.Lost.Clear();
			}
			Dictionary<string, object> own = new Dictionary<string, object>();
			own["name"] = user.UserName;
			own["level"] = user.Level;
			own["deckDataList"] = Views.DeckList(ctx, user);

			List<object> enemies = new List<object>();
			foreach (UserState opponent in opponents)
			{
				Dictionary<string, object> e = new Dictionary<string, object>();
				e["enemyUserID"] = opponent.UserId;
				e["enemyUserName"] = opponent.UserName;
				e["enemyUserLevel"] = opponent.Level;
				e["deckDataList"] = Views.Deck(ctx.Data, opponent, opponent.Decks[0]);
				e["battleState"] = BattleState(user, opponent.UserId);
				enemies.Add(e);
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["battleUserData"] = own;
			result["enemyUserDataList"] = enemies;
			result["mstPvpID"] = user.Pvp.MstPvpId;
			return result;
		}

		private static BattleRecord PvpRecordOf(UserState user)
		{
			if (user.Battle == null || user.Battle.Kind != PVP)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "There is no PvP battle going on.");
			}
			return user.Battle;
		}

		private static string EnemyName(ApiContext ctx, BattleRecord record)
		{
			UserState enemy = ctx.Store.FindUser(record.EnemyUserId);
			return enemy == null ? string.Empty : enemy.UserName;
		}

		/// <summary>
		/// P deckID, enemyUserID, mstPvpID, mstCardID1..5: a battle against an opponent of this round not fought yet
		/// (a battle left unfinished is given up). R Data_Battle_PvP.
		/// </summary>
		private static object Generator(ApiContext ctx)
		{
			UserState user = ctx.User;
			uint enemyUserId = ctx.Params.GetUInt("enemyUserID");
			UserState enemy = Opponents(ctx).Find(o => o.UserId == enemyUserId);
			if (enemy == null || ctx.Params.GetUInt("mstPvpID") != user.Pvp.MstPvpId || BattleState(user, enemyUserId) != STATE_NONE)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This opponent can't be fought now.");
			}
			DeckState deck = BattleEndpoints.RequestDeck(ctx);
			Dictionary<string, object> pvp = Json.GetObject(BattleEndpoints.BattleData(ctx.Data), "pvp");

			BattleRecord record = new BattleRecord();
			record.Kind = PVP;
			record.DeckId = deck.DeckId;
			record.EnemyUserId = enemyUserId;
			record.MstPvpId = user.Pvp.MstPvpId;
			record.StartTime = Json.FormatTime(ctx.Now);
			record.Setup.Players = TrimEmpty(BattleLog.DeckUnits(ctx.Data, user, deck, null));
			BattleWave wave = new BattleWave();
			wave.Bgm = Json.GetUInt(pvp, "bgm", (uint)BattleConfig.eBGMNo.Battle);
			wave.Background = Json.GetUInt(pvp, "background", 1);
			wave.Enemies = TrimEmpty(BattleLog.DeckUnits(ctx.Data, enemy, enemy.Decks[0], null));
			record.Setup.Waves.Add(wave);
			record.Setup.MaxRecoveryPoint = Json.GetInt(BattleEndpoints.BattleData(ctx.Data), "recoveryPoint", 3);
			user.Battle = record;
			user.BattleComeBackId = PVP;
			return BattleLog.PvpBattle(BattleLog.Run(record.Setup), enemy.UserName, 1);
		}

		/// <summary>
		/// The empty slots at the end of a deck left out: the PvP answer carries userCardDataList at its top, where the
		/// client's Api.UserDataUpdate also reads it as the card list (the result sends the real one again).
		/// </summary>
		private static List<BattleUnit> TrimEmpty(List<BattleUnit> units)
		{
			while (units.Count > 0 && units[units.Count - 1] == null)
			{
				units.RemoveAt(units.Count - 1);
			}
			return units;
		}

		/// <summary>P turnID: the heal request at that turn is accepted. R Data_Battle_PvP from that turn on.</summary>
		private static object Recovery(ApiContext ctx)
		{
			BattleRecord record = PvpRecordOf(ctx.User);
			int turn = ctx.Params.GetInt("turnID");
			BattleEndpoints.AcceptHeal(record.Setup, 1, turn);
			return BattleLog.PvpBattle(BattleLog.Run(record.Setup), EnemyName(ctx, record), turn);
		}

		/// <summary>R the unfinished PvP battle from its start (Data_Battle_PvP).</summary>
		private static object BattleComeback(ApiContext ctx)
		{
			BattleRecord record = PvpRecordOf(ctx.User);
			return BattleLog.PvpBattle(BattleLog.Run(record.Setup), EnemyName(ctx, record), 1);
		}

		/// <summary>
		/// P isWin (0 win, 1 loss), refuseCounts. Marks the opponent won or lost; experience for both (less for a
		/// loss), card experience and battle.json pvp winReward for a win. R Api_battle_Result {userInfo, cardDataList,
		/// waveReward} and the player's game data.
		/// </summary>
		private static object Result(ApiContext ctx)
		{
			UserState user = ctx.User;
			BattleRecord record = PvpRecordOf(user);
			bool win = BattleEndpoints.ReportedEnd(ctx, user, BattleLog.Run(record.Setup));
			if (record.MstPvpId == user.Pvp.MstPvpId)
			{
				(win ? user.Pvp.Won : user.Pvp.Lost).Add(record.EnemyUserId);
			}
			Dictionary<string, object> pvp = Json.GetObject(BattleEndpoints.BattleData(ctx.Data), "pvp");
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["userInfo"] = BattleEndpoints.GiveUserExp(ctx, user, Json.GetInt(pvp, win ? "winExp" : "loseExp"));
			List<object> rewards = new List<object>();
			if (win)
			{
				result["cardDataList"] = BattleEndpoints.GiveCardExp(ctx, user, record.Setup, Json.GetInt(pvp, "cardExp"));
				BattleReward reward = BattleEndpoints.Reward(Json.GetObject(pvp, "winReward"));
				if (reward.Type != 0 && reward.Count > 0)
				{
					BattleEndpoints.GiveReward(ctx, user, reward);
					rewards.Add(BattleLog.RewardView(reward.Type, reward.Value, reward.Count));
				}
			}
			result["waveReward"] = rewards;
			Views.AddUserGameData(result, ctx, user);
			return result;
		}
	}
}
