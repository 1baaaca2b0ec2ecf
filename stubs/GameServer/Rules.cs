// Stand-in for the game server (not the real server): the plain game rules it applies to its state — new
// players, the starter set, BP/SP recovery, stones, items, cards and decks, missions — and the filling-in of
// a state file a test wrote by hand.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;

namespace GameServer
{
	internal static class Rules
	{
		/// <summary>TutorialManager.eFirstProgress.End.</summary>
		public const int TUTORIAL_END = (int)TutorialManager.eFirstProgress.End;
		/// <summary>TutorialManager.eFirstProgress.OPMovie: where the client starts a new player.</summary>
		public const int TUTORIAL_FIRST = (int)TutorialManager.eFirstProgress.OPMovie;
		/// <summary>TutorialManager.eSecondProgress.Max: number of later hint dialogs.</summary>
		public const int DIALOG_COUNT = (int)TutorialManager.eSecondProgress.Max;
		/// <summary>tutorial/dialogProgress number of the beginner-mission explanation.</summary>
		public const int DIALOG_BEGINNER_MISSION = 99;

		public const int MISSION_BEGINNER = 1;
		public const int MISSION_DAILY = 2;
		/// <summary>eMissionState values.</summary>
		public const int MISSION_IN_PROGRESS = (int)eMissionState.NoClear;
		public const int MISSION_CLEARED = (int)eMissionState.Cleared;
		public const int MISSION_RECEIVED = (int)eMissionState.RewardReceived;

		/// <summary>Data_UserItem.eItemType: items 1 and 2 are the stones, kept apart as FreeStone/PayStone.</summary>
		public const uint ITEM_FREE_STONE = (uint)Data_UserItem.eItemType.Stone;
		public const uint ITEM_PAY_STONE = (uint)Data_UserItem.eItemType.PayStone;

		//=====================================================================
		// Players
		//=====================================================================

		/// <summary>Player ID shown to others: "3" and the user id in 8 digits.</summary>
		public static string MakePlayerId(uint userId)
		{
			return "3" + userId.ToString("D8", CultureInfo.InvariantCulture);
		}

		public static string RandomHex(int bytes)
		{
			return Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant();
		}

		public static string RandomDigits(int count)
		{
			char[] digits = new char[count];
			for (int i = 0; i < count; i++)
			{
				digits[i] = (char)('0' + RandomNumberGenerator.GetInt32(10));
			}
			return new string(digits);
		}

		/// <summary>
		/// A new registered player with the starter stones, items and presents of data/server/starter.json.
		/// </summary>
		public static UserState NewUser(StateFile state, GameData data, DateTime now)
		{
			UserState user = new UserState();
			user.UserId = state.NextUserId++;
			user.PlayerId = MakePlayerId(user.UserId);
			user.LoginHash = RandomHex(16);
			user.Password = RandomDigits(8);
			user.RegistTime = Json.FormatTime(now);
			user.Level = 1;
			user.Exp = 0;
			user.TutorialProgress = TUTORIAL_FIRST;

			Dictionary<string, object> newUser = Json.GetObject(data.Starter, "newUser");
			user.FreeStone = Json.GetInt(newUser, "freeStone");
			user.PayStone = Json.GetInt(newUser, "payStone");
			foreach (object item in Json.GetList(newUser, "items"))
			{
				Dictionary<string, object> row = item as Dictionary<string, object>;
				AddItem(user, Json.GetUInt(row, "mst_item_id"), Json.GetInt(row, "count"));
			}
			foreach (object item in Json.GetList(newUser, "presents"))
			{
				Dictionary<string, object> row = item as Dictionary<string, object>;
				AddPresent(state, user, Json.GetInt(row, "rewardType"), Json.GetUInt(row, "rewardTypeValue"),
					Json.GetInt(row, "rewardCount"), Json.GetString(row, "message"), now);
			}
			Normalize(state, data, user, now);
			return user;
		}

		/// <summary>
		/// Fills what a player's record lacks: player id, hint flags, decks, missions, card intimacy, and
		/// for a player past the first tutorial the cards the tutorial gives.
		/// </summary>
		public static void Normalize(StateFile state, GameData data, UserState user, DateTime now)
		{
			if (string.IsNullOrEmpty(user.PlayerId))
			{
				user.PlayerId = MakePlayerId(user.UserId);
			}
			if (string.IsNullOrEmpty(user.RegistTime))
			{
				user.RegistTime = Json.FormatTime(now);
			}
			if (user.Level < 1)
			{
				user.Level = 1;
			}
			user.Level = Math.Min(data.UserMaxLevel(), Math.Max(user.Level, data.UserLevelForExp(user.Exp)));
			// A level written by hand without exp starts at that level's exp.
			user.Exp = Math.Max(user.Exp, data.UserLevelTotalExp(user.Level));
			while (user.DialogProgress.Count < DIALOG_COUNT)
			{
				user.DialogProgress.Add(false);
			}

			if (!user.Npc && user.Missions.Count == 0)
			{
				foreach (object item in data.Missions)
				{
					Dictionary<string, object> row = item as Dictionary<string, object>;
					MissionState mission = new MissionState();
					mission.Id = Json.GetUInt(row, "id");
					mission.Type = Json.GetInt(row, "type", MISSION_BEGINNER);
					user.Missions.Add(mission);
				}
			}

			if (user.TutorialProgress == TUTORIAL_END && user.Cards.Count == 0)
			{
				GrantUnionCards(state, data, user, user.UnionId, now);
			}

			foreach (CardState card in user.Cards)
			{
				if (card.UserCardId == 0)
				{
					card.UserCardId = state.NextUserCardId++;
				}
				if (string.IsNullOrEmpty(card.GetTime))
				{
					card.GetTime = Json.FormatTime(now);
				}
				int axes = Math.Max(1, data.CardPersonals(card.MstCardId).Count);
				while (card.PersonalValues.Count < axes)
				{
					card.PersonalValues.Add(0);
				}
			}

			int deckCount = data.Setting("deckCount", 3);
			int deckSize = data.Setting("deckSize", 5);
			while (user.Decks.Count < deckCount)
			{
				DeckState deck = new DeckState();
				deck.DeckId = user.Decks.Count + 1;
				user.Decks.Add(deck);
			}
			foreach (DeckState deck in user.Decks)
			{
				if (string.IsNullOrEmpty(deck.DeckName))
				{
					deck.DeckName = "Unit " + deck.DeckId.ToString(CultureInfo.InvariantCulture);
				}
				while (deck.MstCardIds.Count < deckSize)
				{
					deck.MstCardIds.Add(0);
				}
			}
			if (user.Cards.Count > 0 && !user.Decks.Exists(d => d.MstCardIds.Exists(id => id != 0)))
			{
				for (int i = 0; i < deckSize && i < user.Cards.Count; i++)
				{
					user.Decks[0].MstCardIds[i] = user.Cards[i].MstCardId;
				}
			}

			if (user.MainCardId == 0 && user.Cards.Count > 0)
			{
				user.MainCardId = user.Cards[0].MstCardId;
			}
			if (user.FavoriteCharaId == 0)
			{
				user.FavoriteCharaId = user.MainCardId != 0
					? Json.GetUInt(data.Card(user.MainCardId), "mst_chara_id")
					: Json.GetUInt(data.Union(DefaultUnionId(data)), "union_leader_chara");
			}
			if (user.UnionId == 0 && user.Cards.Count > 0)
			{
				user.UnionId = data.CardUnionId(user.Cards[0].MstCardId);
			}
		}

		public static uint DefaultUnionId(GameData data)
		{
			return Json.GetUInt(data.Starter, "defaultUnionId", 1);
		}

		/// <summary>
		/// The cards the first tutorial's union gacha gives (starter.json unionCards), and the union.
		/// </summary>
		public static void GrantUnionCards(StateFile state, GameData data, UserState user, uint unionId, DateTime now)
		{
			if (data.Union(unionId) == null)
			{
				unionId = DefaultUnionId(data);
			}
			user.UnionId = unionId;
			Dictionary<string, object> unionCards = Json.GetObject(data.Starter, "unionCards");
			foreach (object id in Json.GetList(unionCards, unionId.ToString(CultureInfo.InvariantCulture)))
			{
				GiveCard(state, data, user, Convert.ToUInt32(id, CultureInfo.InvariantCulture), now);
			}
		}

		/// <summary>
		/// Other players for friends, helpers and PvP (data/server/players.json), made once.
		/// </summary>
		public static void EnsureOtherPlayers(StateFile state, GameData data, DateTime now)
		{
			if (state.Users.Exists(u => u.Npc))
			{
				return;
			}
			foreach (object item in data.Players)
			{
				Dictionary<string, object> row = item as Dictionary<string, object>;
				UserState npc = new UserState();
				npc.Npc = true;
				npc.UserId = state.NextUserId++;
				npc.PlayerId = MakePlayerId(npc.UserId);
				npc.UserName = Json.GetString(row, "userName");
				npc.NickName = Json.GetString(row, "nickName");
				npc.Level = Json.GetInt(row, "level", 1);
				npc.UnionId = Json.GetUInt(row, "unionId");
				npc.FavoriteCharaId = Json.GetUInt(row, "favoriteCharaId");
				npc.TutorialProgress = TUTORIAL_END;
				npc.LastLoginTime = Json.FormatTime(now.AddHours(-Json.GetInt(row, "hoursSinceLogin", 1)));
				foreach (object c in Json.GetList(row, "cards"))
				{
					Dictionary<string, object> cardRow = c as Dictionary<string, object>;
					CardState card = GiveCard(state, data, npc, Json.GetUInt(cardRow, "mstCardId"), now);
					if (card != null)
					{
						card.Level = Json.GetInt(cardRow, "level", 1);
					}
				}
				Normalize(state, data, npc, now);
				state.Users.Add(npc);
			}
		}

		/// <summary>
		/// Makes a state file written by hand usable: counters past the ids in use, every player filled in,
		/// the other players present.
		/// </summary>
		public static void NormalizeState(StateFile state, GameData data, DateTime now)
		{
			foreach (UserState user in state.Users)
			{
				if (user.UserId == 0)
				{
					user.UserId = state.NextUserId++;
				}
				state.NextUserId = Math.Max(state.NextUserId, user.UserId + 1);
				foreach (CardState card in user.Cards)
				{
					state.NextUserCardId = Math.Max(state.NextUserCardId, card.UserCardId + 1);
				}
				foreach (PresentState present in user.Presents)
				{
					state.NextPresentId = Math.Max(state.NextPresentId, present.Id + 1);
				}
			}
			foreach (UserState user in state.Users)
			{
				Normalize(state, data, user, now);
			}
			EnsureOtherPlayers(state, data, now);
		}

		//=====================================================================
		// BP / SP
		//=====================================================================

		private static int CurrentPoint(string fullTime, int max, int recoverSeconds, DateTime now)
		{
			DateTime full = Json.ParseTime(fullTime, DateTime.MinValue);
			if (full <= now || recoverSeconds <= 0)
			{
				return max;
			}
			int missing = (int)Math.Ceiling((full - now).TotalSeconds / recoverSeconds);
			return Math.Max(0, max - Math.Min(missing, max));
		}

		public static int CurrentBp(GameData data, UserState user, DateTime now)
		{
			return CurrentPoint(user.BpFullTime, data.MaxBp(user.Level), data.Setting("bpRecoverSeconds", 180), now);
		}

		public static int CurrentSp(GameData data, UserState user, DateTime now)
		{
			return CurrentPoint(user.SpFullTime, data.MaxSp(user.Level), data.Setting("spRecoverSeconds", 180), now);
		}

		/// <summary>Time at which BP is full (now when it is full already).</summary>
		public static DateTime BpFillTime(UserState user, DateTime now)
		{
			DateTime full = Json.ParseTime(user.BpFullTime, DateTime.MinValue);
			return full > now ? full : now;
		}

		public static DateTime SpFillTime(UserState user, DateTime now)
		{
			DateTime full = Json.ParseTime(user.SpFullTime, DateTime.MinValue);
			return full > now ? full : now;
		}

		/// <summary>Uses BP (additional BP first, then regular BP, as the client counts); false when there is not enough.</summary>
		public static bool SpendBp(GameData data, UserState user, int amount, DateTime now)
		{
			int bp = CurrentBp(data, user, now);
			if (bp + user.AdditionalBp < amount)
			{
				return false;
			}
			int fromBp = amount - Math.Min(user.AdditionalBp, amount);
			user.AdditionalBp -= amount - fromBp;
			user.BpFullTime = Json.FormatTime(BpFillTime(user, now).AddSeconds(fromBp * data.Setting("bpRecoverSeconds", 180)));
			return true;
		}

		/// <summary>Fills BP to its maximum.</summary>
		public static void RecoverBp(UserState user, DateTime now)
		{
			user.BpFullTime = string.Empty;
		}

		//=====================================================================
		// Exp and levels
		//=====================================================================

		/// <summary>Adds user exp; a level-up fills BP (the usual rule). Returns the levels gained.</summary>
		public static int AddUserExp(GameData data, UserState user, int exp, DateTime now)
		{
			int before = user.Level;
			user.Exp += Math.Max(0, exp);
			user.Level = Math.Min(data.UserMaxLevel(), Math.Max(user.Level, data.UserLevelForExp(user.Exp)));
			if (user.Level > before)
			{
				RecoverBp(user, now);
			}
			return user.Level - before;
		}

		//=====================================================================
		// Stones and items
		//=====================================================================

		public static int ItemCount(UserState user, uint mstItemId)
		{
			if (mstItemId == ITEM_FREE_STONE)
			{
				return user.FreeStone;
			}
			if (mstItemId == ITEM_PAY_STONE)
			{
				return user.PayStone;
			}
			ItemState item = user.Items.Find(i => i.MstItemId == mstItemId);
			return item == null ? 0 : item.Count;
		}

		/// <summary>Adds (or with a negative count removes) items; stones go to FreeStone/PayStone.</summary>
		public static void AddItem(UserState user, uint mstItemId, int count)
		{
			if (mstItemId == 0 || count == 0)
			{
				return;
			}
			if (mstItemId == ITEM_FREE_STONE)
			{
				user.FreeStone = Math.Max(0, user.FreeStone + count);
				return;
			}
			if (mstItemId == ITEM_PAY_STONE)
			{
				user.PayStone = Math.Max(0, user.PayStone + count);
				return;
			}
			ItemState item = user.Items.Find(i => i.MstItemId == mstItemId);
			if (item == null)
			{
				item = new ItemState();
				item.MstItemId = mstItemId;
				user.Items.Add(item);
			}
			item.Count = Math.Max(0, item.Count + count);
		}

		/// <summary>Uses stones, free ones first; false when there are not enough.</summary>
		public static bool SpendStones(UserState user, int count)
		{
			if (user.FreeStone + user.PayStone < count)
			{
				return false;
			}
			int fromFree = Math.Min(user.FreeStone, count);
			user.FreeStone -= fromFree;
			user.PayStone -= count - fromFree;
			return true;
		}

		//=====================================================================
		// Cards
		//=====================================================================

		/// <summary>
		/// Gives a card of the master. A player holds one card per master id: a second copy raises its
		/// limit break instead (up to maxLimitBreak). Returns the card, or null for an unknown id.
		/// </summary>
		public static CardState GiveCard(StateFile state, GameData data, UserState user, uint mstCardId, DateTime now)
		{
			if (data.Card(mstCardId) == null)
			{
				return null;
			}
			CardState owned = user.Cards.Find(c => c.MstCardId == mstCardId);
			if (owned != null)
			{
				owned.LimitBreakNum = Math.Min(data.Setting("maxLimitBreak", 4), owned.LimitBreakNum + 1);
				return owned;
			}
			CardState card = new CardState();
			card.UserCardId = state.NextUserCardId++;
			card.MstCardId = mstCardId;
			card.Level = 1;
			card.GetTime = Json.FormatTime(now);
			int axes = Math.Max(1, data.CardPersonals(mstCardId).Count);
			for (int i = 0; i < axes; i++)
			{
				card.PersonalValues.Add(0);
			}
			user.Cards.Add(card);
			if (user.MainCardId == 0)
			{
				user.MainCardId = mstCardId;
			}
			return card;
		}

		//=====================================================================
		// Presents
		//=====================================================================

		public static PresentState AddPresent(StateFile state, UserState user, int rewardType, uint rewardTypeValue, int rewardCount, string message, DateTime now)
		{
			PresentState present = new PresentState();
			present.Id = state.NextPresentId++;
			present.RewardType = rewardType;
			present.RewardTypeValue = rewardTypeValue;
			present.RewardCount = rewardCount;
			present.Message = message ?? string.Empty;
			present.Date = Json.FormatTime(now);
			user.Presents.Add(present);
			return present;
		}

		public static bool HasUnreceivedPresent(UserState user)
		{
			return user.Presents.Exists(p => !p.Received);
		}

		//=====================================================================
		// Missions
		//=====================================================================

		/// <summary>1 while any beginner mission is not received yet, else 2 (daily).</summary>
		public static int CurrentMissionType(UserState user)
		{
			return user.Missions.Exists(m => m.Type == MISSION_BEGINNER && m.State != MISSION_RECEIVED) ? MISSION_BEGINNER : MISSION_DAILY;
		}

		/// <summary>State of the beginner mission set as a whole (eMissionState).</summary>
		public static int BeginnerSetState(UserState user)
		{
			List<MissionState> beginner = user.Missions.FindAll(m => m.Type == MISSION_BEGINNER);
			if (beginner.TrueForAll(m => m.State == MISSION_RECEIVED))
			{
				return MISSION_RECEIVED;
			}
			if (beginner.TrueForAll(m => m.State != MISSION_IN_PROGRESS))
			{
				return MISSION_CLEARED;
			}
			return MISSION_IN_PROGRESS;
		}

		public static int ReceivableMissionCount(UserState user, int missionType)
		{
			return user.Missions.FindAll(m => m.Type == missionType && m.State == MISSION_CLEARED).Count;
		}
	}
}
