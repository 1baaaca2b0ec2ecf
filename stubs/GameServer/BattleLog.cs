// Stand-in for the game server (not the real server): the battle log maker. The server computes a whole battle and
// the client replays it (Data_Battle, Data_Battle_Wave, Data_BattleDetail, Data_Battle_PvP). The rule is plain:
// - a turn: first at most one heal request (a player card at 30% HP or less that has not asked yet, while the heal
//   gauge has points), then every fighter alive acts once, fastest first (players before enemies on a tie, then by
//   slot); an action is an attack on the opponent in front (the lowest slot alive) for max(1, atk - def/2) damage,
//   every fifth attack or so a critical hit for half as much again (kept even: the client shows it as two halves);
// - a wave ends when one side has fallen: a marker entry (annihilationType 2 enemies fell, 1 players fell). HP
//   carries over to the next wave; the waves after a loss are sent with their enemies and an empty log.
// - the player's choices change the log from that point on: a heal accepted (battle/recovery) fills that card's HP and
//   takes a point of the gauge; a continue after a loss (battle/battleContinue) revives every card instead of the
//   loss marker. The battle is made again from the start with all the choices so far, so what was replayed already
//   stays the same, and the client splices in the log from the first entry of that turn (BattleManager
//   .ReloadBattleData).
// Used by the stage and PvP battles, the tutorial battle and the raid boss (union battles are stage battles): build a BattleSetup,
// BattleLog.Run it, and turn the run into the answer with StageBattle / PvpBattle.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
	/// <summary>One fighter: a card (the player's, a helper's, a PvP opponent's) or an enemy.</summary>
	internal sealed class BattleUnit
	{
		public uint UserCardId;
		public uint MstCardId;
		public uint EnemyId;
		public string Name = "";
		public uint Image;
		public uint ElementId;
		public uint WeaponId;
		/// <summary>A raid boss (coop battles): sent as mst_raid_boss_id, raid_boss_name, raid_boss_image.</summary>
		public uint RaidBossId;
		public int MaxHp;
		/// <summary>HP at the start of the battle (0 = MaxHp): a raid boss hurt in earlier fights.</summary>
		public int StartHp;
		public int Atk;
		public int Def;
		public int Spd;
	}

	internal sealed class BattleReward
	{
		/// <summary>Configuration.eRewardType.</summary>
		public int Type;
		public uint Value;
		public int Count;
	}

	internal sealed class BattleWave
	{
		/// <summary>By slot (6 at most); null = an empty slot.</summary>
		public List<BattleUnit> Enemies = new List<BattleUnit>();
		/// <summary>BattleConfig.eDirectingType: 1 small enemies, 2 boss.</summary>
		public int LotsId = 1;
		public uint Bgm;
		public uint Background = 1;
		/// <summary>Shown when the wave is cleared (and given with the result of a win).</summary>
		public List<BattleReward> Rewards = new List<BattleReward>();
	}

	/// <summary>A turn of a wave (both 1-based, as the client sends waveID and turnID).</summary>
	internal sealed class BattlePoint
	{
		public int Wave;
		public int Turn;

		public static BattlePoint At(int wave, int turn)
		{
			BattlePoint point = new BattlePoint();
			point.Wave = wave;
			point.Turn = turn;
			return point;
		}

		public bool Is(int wave, int turn)
		{
			return Wave == wave && Turn == turn;
		}
	}

	/// <summary>Everything a battle is made from, kept until its result so the same battle can be made again.</summary>
	internal sealed class BattleSetup
	{
		/// <summary>By slot (6 at most: 5 deck slots and the helper); null = an empty slot.</summary>
		public List<BattleUnit> Players = new List<BattleUnit>();
		public List<BattleWave> Waves = new List<BattleWave>();
		/// <summary>Points of the heal gauge (Data_Battle maxRecoveryPoint); a heal takes one.</summary>
		public int MaxRecoveryPoint;
		/// <summary>Heal requests the player accepted.</summary>
		public List<BattlePoint> Heals = new List<BattlePoint>();
		/// <summary>Losses the player continued from.</summary>
		public List<BattlePoint> Continues = new List<BattlePoint>();
	}

	/// <summary>A battle left unfinished (UserState.Battle): what it was started with, until its result.</summary>
	internal sealed class BattleRecord
	{
		/// <summary>Configuration.eBattleReturnType: 1 stage, 2 PvP, 3 coop.</summary>
		public int Kind;
		public BattleSetup Setup = new BattleSetup();
		public uint AreaId;
		public int QuestListType;
		public int DeckId;
		public uint HelpUserId;
		public uint HelpCardId;
		public uint EnemyUserId;
		public uint MstPvpId;
		public string StartTime = "";
	}

	/// <summary>A battle made by BattleLog.Run.</summary>
	internal sealed class BattleRun
	{
		public BattleSetup Setup;
		/// <summary>The log of each wave (empty for the waves after a loss).</summary>
		public List<List<Dictionary<string, object>>> Logs = new List<List<Dictionary<string, object>>>();
		/// <summary>The players' HP at the start of each wave.</summary>
		public List<int[]> StartHp = new List<int[]>();
		public bool Won;
		/// <summary>Wave and turn of the end (1-based).</summary>
		public BattlePoint End;
		/// <summary>Turns played, all waves together.</summary>
		public int Turns;
		/// <summary>True when any player card fell.</summary>
		public bool AnyFell;
		/// <summary>Points left on the heal gauge at the end.</summary>
		public int RecoveryLeft;
		/// <summary>Where heal requests are (each the first entry of its turn).</summary>
		public List<BattlePoint> HealRequests = new List<BattlePoint>();
		/// <summary>Where the players fell (the loss markers).</summary>
		public List<BattlePoint> Losses = new List<BattlePoint>();

		public bool HasHealRequest(int wave, int turn)
		{
			return HealRequests.Exists(p => p.Is(wave, turn));
		}

		public bool HasLoss(int wave, int turn)
		{
			return Losses.Exists(p => p.Is(wave, turn));
		}
	}

	internal static class BattleLog
	{
		public const int SLOTS = 6;
		public const int TEAM_PLAYER = (int)BattleConfig.eActorsTeamType.Player;
		public const int TEAM_ENEMY = (int)BattleConfig.eActorsTeamType.Enemy;
		public const int ACTION_ATTACK = (int)BattleConfig.eActionType.Attack;
		public const int ACTION_HEAL = (int)BattleConfig.eActionType.Heal;
		public const int ACTION_CONTINUE = (int)BattleConfig.eActionType.Continue;
		public const int PLAYERS_FELL = (int)BattleConfig.eAllDeadType.PlayerDead;
		public const int ENEMIES_FELL = (int)BattleConfig.eAllDeadType.EnemyDead;
		/// <summary>A card asks for a heal at this share of its HP or below.</summary>
		public const int HEAL_REQUEST_PERCENT = 30;
		/// <summary>A wave still going after this many turns is lost (it can't happen with the damage rule).</summary>
		public const int MAX_TURNS = 99;

		/// <summary>Makes the whole battle from the setup and the choices in it.</summary>
		public static BattleRun Run(BattleSetup setup)
		{
			BattleRun run = new BattleRun();
			run.Setup = setup;
			int[] playerHp = new int[SLOTS];
			for (int s = 0; s < SLOTS; s++)
			{
				playerHp[s] = Unit(setup.Players, s) == null ? 0 : Unit(setup.Players, s).MaxHp;
			}
			bool[] asked = new bool[SLOTS];
			int recovery = setup.MaxRecoveryPoint;
			bool over = false;

			for (int w = 0; w < setup.Waves.Count; w++)
			{
				List<Dictionary<string, object>> log = new List<Dictionary<string, object>>();
				run.Logs.Add(log);
				run.StartHp.Add((int[])playerHp.Clone());
				if (over)
				{
					continue;
				}
				int wave = w + 1;
				List<BattleUnit> enemies = setup.Waves[w].Enemies;
				int[] enemyHp = new int[SLOTS];
				for (int s = 0; s < SLOTS; s++)
				{
					enemyHp[s] = Unit(enemies, s) == null ? 0 : (Unit(enemies, s).StartHp > 0 ? Unit(enemies, s).StartHp : Unit(enemies, s).MaxHp);
				}

				int turn = 1;
				while (true)
				{
					int sub = 0;
					// The heal request opens the turn, so the client's splice (from the turn's first entry) lands on it.
					int asking = recovery > 0 ? HealRequester(setup.Players, playerHp, asked) : -1;
					if (asking >= 0)
					{
						asked[asking] = true;
						run.HealRequests.Add(BattlePoint.At(wave, turn));
						if (setup.Heals.Exists(p => p.Is(wave, turn)))
						{
							playerHp[asking] = setup.Players[asking].MaxHp;
							recovery--;
						}
						Dictionary<string, object> heal = Entry(turn, ++sub, asking, TEAM_PLAYER, ACTION_HEAL, 0, playerHp, enemyHp);
						heal["targetID"] = (asking + 1).ToString(CultureInfo.InvariantCulture);
						heal["targetTeam"] = TEAM_PLAYER;
						log.Add(heal);
					}

					foreach (int[] actor in Order(setup.Players, enemies))
					{
						int team = actor[0];
						int slot = actor[1];
						int[] ownHp = team == TEAM_PLAYER ? playerHp : enemyHp;
						int[] foeHp = team == TEAM_PLAYER ? enemyHp : playerHp;
						List<BattleUnit> own = team == TEAM_PLAYER ? setup.Players : enemies;
						List<BattleUnit> foes = team == TEAM_PLAYER ? enemies : setup.Players;
						if (ownHp[slot] <= 0)
						{
							continue;
						}
						int target = FirstAlive(foeHp);
						if (target < 0)
						{
							break;
						}
						sub++;
						bool critical = (turn * 7 + slot * 3 + sub) % 5 == 0;
						int damage = Damage(own[slot], foes[target], critical);
						foeHp[target] = Math.Max(0, foeHp[target] - damage);
						if (team == TEAM_ENEMY && foeHp[target] == 0)
						{
							run.AnyFell = true;
						}
						Dictionary<string, object> attack = Entry(turn, sub, slot, team, ACTION_ATTACK, critical ? 1 : 0, playerHp, enemyHp);
						string key = (target + 1).ToString(CultureInfo.InvariantCulture);
						attack["targetID"] = key;
						attack["targetTeam"] = team == TEAM_PLAYER ? TEAM_ENEMY : TEAM_PLAYER;
						attack["damage" + key] = damage.ToString(CultureInfo.InvariantCulture);
						attack["targetState" + key] = foeHp[target] == 0 ? (int)BattleConfig.eTargetState.Dead : (int)BattleConfig.eTargetState.Alive;
						log.Add(attack);
						if (FirstAlive(foeHp) < 0)
						{
							break;
						}
					}

					if (FirstAlive(enemyHp) < 0)
					{
						Dictionary<string, object> marker = Entry(turn, ++sub, 0, TEAM_PLAYER, 0, 0, playerHp, enemyHp);
						marker["annihilationType"] = ENEMIES_FELL;
						log.Add(marker);
						run.Turns += turn;
						run.End = BattlePoint.At(wave, turn);
						break;
					}
					if (FirstAlive(playerHp) < 0 || turn >= MAX_TURNS)
					{
						run.Losses.Add(BattlePoint.At(wave, turn));
						if (setup.Continues.Exists(p => p.Is(wave, turn)))
						{
							// Every card stands up again with full HP; the battle goes on with the next turn.
							for (int s = 0; s < SLOTS; s++)
							{
								playerHp[s] = Unit(setup.Players, s) == null ? 0 : setup.Players[s].MaxHp;
							}
							log.Add(Entry(turn, ++sub, 0, TEAM_PLAYER, ACTION_CONTINUE, 0, playerHp, enemyHp));
						}
						else
						{
							Dictionary<string, object> marker = Entry(turn, ++sub, 0, TEAM_PLAYER, 0, 0, playerHp, enemyHp);
							marker["annihilationType"] = PLAYERS_FELL;
							log.Add(marker);
							run.Turns += turn;
							run.End = BattlePoint.At(wave, turn);
							over = true;
							break;
						}
					}
					turn++;
				}
			}
			run.Won = !over;
			run.RecoveryLeft = recovery;
			return run;
		}

		private static BattleUnit Unit(List<BattleUnit> units, int slot)
		{
			return slot < units.Count ? units[slot] : null;
		}

		private static int FirstAlive(int[] hp)
		{
			for (int s = 0; s < hp.Length; s++)
			{
				if (hp[s] > 0)
				{
					return s;
				}
			}
			return -1;
		}

		/// <summary>The first card alive at 30% HP or below that has not asked for a heal yet, or -1.</summary>
		private static int HealRequester(List<BattleUnit> players, int[] hp, bool[] asked)
		{
			for (int s = 0; s < SLOTS; s++)
			{
				BattleUnit unit = Unit(players, s);
				if (unit != null && !asked[s] && hp[s] > 0 && hp[s] * 100 <= unit.MaxHp * HEAL_REQUEST_PERCENT)
				{
					return s;
				}
			}
			return -1;
		}

		/// <summary>Everyone by speed, fastest first; players before enemies on a tie, then by slot. {team, slot}.</summary>
		private static List<int[]> Order(List<BattleUnit> players, List<BattleUnit> enemies)
		{
			List<int[]> order = new List<int[]>();
			for (int s = 0; s < SLOTS; s++)
			{
				if (Unit(players, s) != null)
				{
					order.Add(new int[] { TEAM_PLAYER, s });
				}
			}
			for (int s = 0; s < SLOTS; s++)
			{
				if (Unit(enemies, s) != null)
				{
					order.Add(new int[] { TEAM_ENEMY, s });
				}
			}
			Func<int[], int> speed = a => (a[0] == TEAM_PLAYER ? players : enemies)[a[1]].Spd;
			order.Sort((a, b) =>
			{
				int c = speed(b).CompareTo(speed(a));
				if (c == 0)
				{
					c = a[0].CompareTo(b[0]);
				}
				return c == 0 ? a[1].CompareTo(b[1]) : c;
			});
			return order;
		}

		/// <summary>max(1, atk - def/2); a critical hit half as much again, made even.</summary>
		public static int Damage(BattleUnit attacker, BattleUnit target, bool critical)
		{
			int damage = Math.Max(1, attacker.Atk - target.Def / 2);
			if (critical)
			{
				damage = Math.Max(2, (damage * 3 / 2 + 1) / 2 * 2);
			}
			return damage;
		}

		/// <summary>A log entry (Data_BattleDetail) with everyone's HP after it.</summary>
		private static Dictionary<string, object> Entry(int turn, int sub, int playerSlot, int team, int action, int critical, int[] playerHp, int[] enemyHp)
		{
			Dictionary<string, object> e = new Dictionary<string, object>();
			e["battleTurn"] = turn;
			e["subButtleTurn"] = sub;
			e["playerID"] = playerSlot.ToString(CultureInfo.InvariantCulture);
			e["playerTeam"] = team;
			e["actionType"] = action;
			e["actionTypeValue"] = 0;
			e["criticalType"] = critical;
			for (int s = 0; s < SLOTS; s++)
			{
				string n = (s + 1).ToString(CultureInfo.InvariantCulture);
				e["userHP" + n] = playerHp[s];
				e["enemyHP" + n] = enemyHp[s];
			}
			return e;
		}

		//=====================================================================
		// Answers
		//=====================================================================

		/// <summary>
		/// Data_Battle of a stage (or coop) battle: the waves from fromWave on (1-based), the first of them from the first
		/// entry of fromTurn (1 = the whole wave).
		/// </summary>
		public static Dictionary<string, object> StageBattle(BattleRun run, uint areaId, int questListType, int fromWave, int fromTurn)
		{
			List<object> waves = new List<object>();
			for (int w = fromWave - 1; w < run.Setup.Waves.Count; w++)
			{
				BattleWave wave = run.Setup.Waves[w];
				Dictionary<string, object> d = new Dictionary<string, object>();
				d["waveNo"] = w + 1;
				d["lotsID"] = wave.LotsId;
				d["bgm"] = wave.Bgm;
				d["background"] = wave.Background;
				d["battleDetail"] = w == fromWave - 1 ? FromTurn(run.Logs[w], fromTurn) : new List<object>(run.Logs[w]);
				d["userCardDataList"] = CardList(run.Setup.Players, run.StartHp[w], run.Setup.Players.Count);
				d["unitSkillDataList"] = new List<object>();
				d["enemyDataList"] = EnemyList(wave.Enemies);
				List<object> rewards = new List<object>();
				foreach (BattleReward reward in wave.Rewards)
				{
					rewards.Add(RewardView(reward.Type, reward.Value, reward.Count));
				}
				d["rewardDataList"] = rewards;
				waves.Add(d);
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["areaID"] = areaId;
			result["questListType"] = questListType;
			result["recoveryPoint"] = RecoveryNow(run.Setup);
			result["maxRecoveryPoint"] = run.Setup.MaxRecoveryPoint;
			result["wave"] = waves;
			return result;
		}

		/// <summary>
		/// Data_Battle_PvP: one wave whose keys sit at the top (the opponent's cards in enemyCardDataList), its log from
		/// the first entry of fromTurn.
		/// </summary>
		public static Dictionary<string, object> PvpBattle(BattleRun run, string enemyUserName, int fromTurn)
		{
			BattleWave wave = run.Setup.Waves[0];
			Dictionary<string, object> d = new Dictionary<string, object>();
			d["waveNo"] = 1;
			d["lotsID"] = wave.LotsId;
			d["bgm"] = wave.Bgm;
			d["background"] = wave.Background;
			d["questListType"] = 0;
			d["recoveryPoint"] = RecoveryNow(run.Setup);
			d["maxRecoveryPoint"] = run.Setup.MaxRecoveryPoint;
			d["enemyUserName"] = enemyUserName ?? string.Empty;
			d["battleDetail"] = FromTurn(run.Logs[0], fromTurn);
			d["userCardDataList"] = CardList(run.Setup.Players, run.StartHp[0], run.Setup.Players.Count);
			d["unitSkillDataList"] = new List<object>();
			int[] enemyHp = new int[SLOTS];
			for (int s = 0; s < SLOTS; s++)
			{
				enemyHp[s] = Unit(wave.Enemies, s) == null ? 0 : wave.Enemies[s].MaxHp;
			}
			d["enemyCardDataList"] = CardList(wave.Enemies, enemyHp, wave.Enemies.Count);
			d["enemyUnitSkillDataList"] = new List<object>();
			return d;
		}

		/// <summary>Points left on the heal gauge now: the maximum less the heals accepted so far.</summary>
		public static int RecoveryNow(BattleSetup setup)
		{
			return Math.Max(0, setup.MaxRecoveryPoint - setup.Heals.Count);
		}

		private static List<object> FromTurn(List<Dictionary<string, object>> log, int turn)
		{
			List<object> list = new List<object>();
			bool on = false;
			foreach (Dictionary<string, object> e in log)
			{
				on = on || Convert.ToInt32(e["battleTurn"], CultureInfo.InvariantCulture) >= turn;
				if (on)
				{
					list.Add(e);
				}
			}
			return list;
		}

		/// <summary>Data_BattleUserCardDataList by slot (null for an empty slot).</summary>
		private static List<object> CardList(List<BattleUnit> units, int[] hp, int count)
		{
			List<object> list = new List<object>();
			for (int s = 0; s < count && s < SLOTS; s++)
			{
				BattleUnit unit = units[s];
				if (unit == null)
				{
					list.Add(null);
					continue;
				}
				Dictionary<string, object> d = new Dictionary<string, object>();
				d["user_card_id"] = unit.UserCardId;
				d["mst_card_id"] = unit.MstCardId;
				d["hp"] = hp[s];
				d["max_hp"] = unit.MaxHp;
				list.Add(d);
			}
			return list;
		}

		/// <summary>Data_BattleEnemyDataList for all six slots (null for an empty slot; BattleEnemyManager reads six).</summary>
		private static List<object> EnemyList(List<BattleUnit> enemies)
		{
			List<object> list = new List<object>();
			for (int s = 0; s < SLOTS; s++)
			{
				BattleUnit unit = Unit(enemies, s);
				if (unit == null)
				{
					list.Add(null);
					continue;
				}
				Dictionary<string, object> d = new Dictionary<string, object>();
				if (unit.RaidBossId != 0)
				{
					d["mst_raid_boss_id"] = unit.RaidBossId;
					d["raid_boss_name"] = unit.Name;
					d["raid_boss_image"] = unit.Image;
				}
				else
				{
					d["mst_enemy_id"] = unit.EnemyId;
					d["enemy_name"] = unit.Name;
					d["enemy_image"] = unit.Image;
				}
				d["element_id"] = unit.ElementId;
				d["weapon_id"] = unit.WeaponId;
				d["hp"] = unit.StartHp > 0 ? unit.StartHp : unit.MaxHp;
				d["max_hp"] = unit.MaxHp;
				list.Add(d);
			}
			return list;
		}

		/// <summary>Data_RewardData: the reward and the same for display.</summary>
		public static Dictionary<string, object> RewardView(int type, uint value, int count)
		{
			Dictionary<string, object> d = new Dictionary<string, object>();
			d["reward_type"] = type;
			d["reward_type_value"] = value;
			d["reward_count"] = count;
			d["present_type"] = type;
			d["present_value"] = value;
			d["present_count"] = count;
			return d;
		}

		//=====================================================================
		// Fighters
		//=====================================================================

		/// <summary>A card of its owner as a fighter, with the stats the card list shows (Views.Card).</summary>
		public static BattleUnit CardUnit(GameData data, UserState owner, CardState card)
		{
			Dictionary<string, object> view = card == null ? null : Views.Card(data, owner, card);
			if (view == null)
			{
				return null;
			}
			BattleUnit unit = new BattleUnit();
			unit.UserCardId = card.UserCardId;
			unit.MstCardId = card.MstCardId;
			unit.Name = Json.GetString(data.Card(card.MstCardId), "card_name");
			unit.ElementId = Json.GetUInt(data.Card(card.MstCardId), "element_id");
			unit.MaxHp = Json.GetInt(view, "hp");
			unit.Atk = Json.GetInt(view, "atk");
			unit.Def = Json.GetInt(view, "def");
			unit.Spd = Json.GetInt(view, "spd");
			return unit;
		}

		/// <summary>An enemy of data/server/battle.json ("enemies": id, name, image, element, weapon, hp, atk, def, spd).</summary>
		public static BattleUnit EnemyUnit(Dictionary<string, object> row)
		{
			if (row == null)
			{
				return null;
			}
			BattleUnit unit = new BattleUnit();
			unit.EnemyId = Json.GetUInt(row, "id");
			unit.Name = Json.GetString(row, "name");
			unit.Image = Json.GetUInt(row, "image", unit.EnemyId);
			unit.ElementId = Json.GetUInt(row, "element");
			unit.WeaponId = Json.GetUInt(row, "weapon");
			unit.MaxHp = Json.GetInt(row, "hp", 100);
			unit.Atk = Json.GetInt(row, "atk");
			unit.Def = Json.GetInt(row, "def");
			unit.Spd = Json.GetInt(row, "spd");
			return unit;
		}

		/// <summary>
		/// The player's deck (5 slots) as fighters by slot, and the helper's card in slot 6 when there is one (helper: its
		/// owner, for the stats the owner's card list shows).
		/// </summary>
		public static List<BattleUnit> DeckUnits(GameData data, UserState user, DeckState deck, CardState helperCard, UserState helper = null)
		{
			List<BattleUnit> units = new List<BattleUnit>();
			for (int s = 0; s < Configuration.DECK_CARD_MAX; s++)
			{
				uint id = deck != null && s < deck.MstCardIds.Count ? deck.MstCardIds[s] : 0;
				units.Add(id == 0 ? null : CardUnit(data, user, user.Cards.Find(c => c.MstCardId == id)));
			}
			if (helperCard != null)
			{
				units.Add(CardUnit(data, helper ?? user, helperCard));
			}
			return units;
		}
	}
}
