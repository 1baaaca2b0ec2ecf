// Stand-in for the game server (not the real server): skinship — skinship/process (magic crystals raise a
// card's personal values; bonuses, card stories and the awakening open on the way), skinship/evolution
// (the awakening), skinship/breakawayCardList and skinship/releaseBreakaway (severed cards). The numbers
// are in data/server/skinship.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace GameServer
{
	internal static class SkinshipEndpoints
	{
		/// <summary>Data_UserItem.eItemType.MagicQuarts1..4: the crystals of skinshipPoint1..4.</summary>
		private const uint CRYSTAL_FIRST = (uint)Data_UserItem.eItemType.MagicQuarts1;
		private const int CRYSTAL_KINDS = 4;

		/// <summary>Configuration.eCardEvolutionState.</summary>
		private const int EVOLUTION_NONE = (int)Configuration.eCardEvolutionState.NORMAL;
		private const int EVOLUTION_POSSIBLE = (int)Configuration.eCardEvolutionState.EVOLUTION_POSSIBLE;
		private const int EVOLUTION_DONE = (int)Configuration.eCardEvolutionState.EVOLVED;

		/// <summary>BreakawayState: 1 severed (nothing can be done), 2 may be released.</summary>
		private const int BREAKAWAY_SEVERED = 1;
		private const int BREAKAWAY_RELEASABLE = 2;

		public static void Register(EndpointTable table)
		{
			table.Add("skinship/process", Process);
			table.Add("skinship/evolution", Evolution);
			table.Add("skinship/breakawayCardList", BreakawayCardList);
			table.Add("skinship/releaseBreakaway", ReleaseBreakaway);
		}

		/// <summary>
		/// P userCardID, mstCardID, skinshipPoint1..4 (crystals of items 10-13). The crystals are spent;
		/// personal axis k (1-4) rises by valuePerCrystal a crystal of kind k, a fifth axis by the total
		/// gain shared by fifthAxisShare; values stop at personal_max_value. R skinshipResult {script,
		/// userCardData, getPersonalBonusIDs (bonuses reached now), newStoryNames (card stories whose
		/// necessary_personal the personal total passed now, stories.json cardStories),
		/// evolutionFlg (1 = the card may awaken from now on), bottleType}, userCardDataList,
		/// userItemDataList.
		/// </summary>
		private static object Process(ApiContext ctx)
		{
			UserState user = ctx.User;
			Dictionary<string, object> settings = Settings(ctx.Data);
			CardState card = FindCard(ctx);
			if (card.BreakawayState == BREAKAWAY_SEVERED)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This member has broken away.");
			}
			int[] points = new int[CRYSTAL_KINDS];
			int sum = 0;
			for (int i = 0; i < CRYSTAL_KINDS; i++)
			{
				points[i] = ctx.Params.GetInt("skinshipPoint" + (i + 1).ToString(CultureInfo.InvariantCulture));
				if (points[i] < 0)
				{
					throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "Bad crystal count.");
				}
				if (Rules.ItemCount(user, CRYSTAL_FIRST + (uint)i) < points[i])
				{
					throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "You do not have enough crystals.");
				}
				sum += points[i];
			}
			if (sum == 0)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "No crystal was chosen.");
			}
			for (int i = 0; i < CRYSTAL_KINDS; i++)
			{
				Rules.AddItem(user, CRYSTAL_FIRST + (uint)i, -points[i]);
			}

			int perCrystal = Json.GetInt(settings, "valuePerCrystal", 5);
			int share = Math.Max(1, Json.GetInt(settings, "fifthAxisShare", 4));
			List<Dictionary<string, object>> personals = ctx.Data.CardPersonals(card.MstCardId);
			FitAxes(card, personals.Count);
			double totalBefore = PersonalTotal(ctx.Data, card);
			for (int k = 0; k < personals.Count; k++)
			{
				int gain = k < CRYSTAL_KINDS ? points[k] * perCrystal : sum * perCrystal / share;
				int max = Json.GetInt(personals[k], "personal_max_value", 100);
				card.PersonalValues[k] = Math.Min(max, card.PersonalValues[k] + gain);
			}

			List<object> newBonuses = new List<object>();
			foreach (uint bonusId in ReachedBonuses(ctx.Data, card))
			{
				if (!card.PersonalBonusIds.Contains(bonusId))
				{
					card.PersonalBonusIds.Add(bonusId);
					newBonuses.Add(bonusId);
				}
			}

			List<object> newStories = new List<object>();
			double totalAfter = PersonalTotal(ctx.Data, card);
			foreach (Dictionary<string, object> story in CardStories(ctx.Data, card.MstCardId))
			{
				double necessary = Json.GetDouble(story, "necessary_personal");
				if (totalBefore < necessary && necessary <= totalAfter)
				{
					newStories.Add(Json.GetString(story, "card_story_name"));
				}
			}
			card.OpenStoryCount = OpenedStoryCount(ctx.Data, card);

			int evolutionFlg = 0;
			if (card.EvolutionState == EVOLUTION_NONE && EvolutionCardId(ctx.Data, card.MstCardId) != 0 && AllAxesFull(personals, card))
			{
				card.EvolutionState = EVOLUTION_POSSIBLE;
				evolutionFlg = 1;
			}

			Dictionary<string, object> skinship = new Dictionary<string, object>();
			skinship["evolutionFlg"] = evolutionFlg;
			skinship["getPersonalBonusIDs"] = newBonuses;
			skinship["newStoryNames"] = newStories;
			skinship["script"] = Json.GetString(settings, "skinshipScript");
			skinship["userCardData"] = Views.Card(ctx.Data, user, card);
			skinship["bottleType"] = 0;

			Dictionary<string, object> result = new Dictionary<string, object>();
			result["skinshipResult"] = skinship;
			result["userCardDataList"] = Views.CardList(ctx, user);
			result["userItemDataList"] = Views.ItemList(user);
			return result;
		}

		/// <summary>
		/// P userCardID, mstCardID of a card that may awaken (evolution state 1). It becomes the master's
		/// evolution_card_id in evolution state 2, in the units too; its personal values stay and the
		/// awakened card's bonuses they reach are held. R evolutionDetail {evolution_script,
		/// userCardData}, userCardDataList, userDeckDataList, userData (last_evolution_card_id).
		/// </summary>
		private static object Evolution(ApiContext ctx)
		{
			UserState user = ctx.User;
			CardState card = FindCard(ctx);
			uint before = card.MstCardId;
			uint after = EvolutionCardId(ctx.Data, before);
			if (card.EvolutionState != EVOLUTION_POSSIBLE || after == 0)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This member can't awaken yet.");
			}
			if (user.Cards.Exists(c => c.MstCardId == after))
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "You already have the awakened member.");
			}
			card.MstCardId = after;
			card.EvolutionState = EVOLUTION_DONE;
			FitAxes(card, ctx.Data.CardPersonals(after).Count);
			card.PersonalBonusIds = ReachedBonuses(ctx.Data, card);
			card.OpenStoryCount = Math.Max(card.OpenStoryCount, OpenedStoryCount(ctx.Data, card));
			foreach (DeckState deck in user.Decks)
			{
				for (int i = 0; i < deck.MstCardIds.Count; i++)
				{
					if (deck.MstCardIds[i] == before)
					{
						deck.MstCardIds[i] = after;
					}
				}
			}
			if (user.MainCardId == before)
			{
				user.MainCardId = after;
			}
			user.LastEvolutionCardId = after;

			Dictionary<string, object> detail = new Dictionary<string, object>();
			detail["evolution_script"] = Json.GetString(Settings(ctx.Data), "awakeningScript");
			detail["userCardData"] = Views.Card(ctx.Data, user, card);

			Dictionary<string, object> result = new Dictionary<string, object>();
			result["evolutionDetail"] = detail;
			result["userData"] = Views.UserData(ctx, user);
			result["userCardDataList"] = Views.CardList(ctx, user);
			result["userDeckDataList"] = Views.DeckList(ctx, user);
			return result;
		}

		/// <summary>
		/// The card's breakaway state as every card report gives it: a severed card whose
		/// breakawayReleaseHours have passed (since breakawayTime) may be released from now on.
		/// </summary>
		public static int BreakawayState(GameData data, CardState card, DateTime now)
		{
			if (card.BreakawayState == BREAKAWAY_SEVERED && Json.ParseTime(card.BreakawayTime, DateTime.MinValue).AddHours(Json.GetInt(Settings(data), "breakawayReleaseHours", 24)) <= now)
			{
				card.BreakawayState = BREAKAWAY_RELEASABLE;
			}
			return card.BreakawayState;
		}

		/// <summary>R breakawayCardIDs: the cards that are broken away (severed or releasable).</summary>
		private static object BreakawayCardList(ApiContext ctx)
		{
			List<object> ids = new List<object>();
			foreach (CardState card in ctx.User.Cards)
			{
				if (BreakawayState(ctx.Data, card, ctx.Now) != 0)
				{
					ids.Add(card.MstCardId);
				}
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["breakawayCardIDs"] = ids;
			result["userCardDataList"] = Views.CardList(ctx, ctx.User);
			return result;
		}

		/// <summary>
		/// P mstCardID of a card that may be released (breakaway state 2): it is back. R scriptName (the
		/// story of its return), userCardDataList, userDeckDataList.
		/// </summary>
		private static object ReleaseBreakaway(ApiContext ctx)
		{
			UserState user = ctx.User;
			uint mstCardId = ctx.Params.GetUInt("mstCardID");
			CardState card = user.Cards.Find(c => c.MstCardId == mstCardId);
			if (card == null || card.BreakawayState != BREAKAWAY_RELEASABLE)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This member can't be called back now.");
			}
			card.BreakawayState = 0;
			card.BreakawayTime = string.Empty;

			Dictionary<string, object> result = new Dictionary<string, object>();
			result["scriptName"] = Json.GetString(Settings(ctx.Data), "breakawayScript");
			result["userCardDataList"] = Views.CardList(ctx, user);
			result["userDeckDataList"] = Views.DeckList(ctx, user);
			return result;
		}

		//=====================================================================
		// Rules shared with the card views
		//=====================================================================

		/// <summary>
		/// personal_value_total: the mean of the axes in percent of their personal_max_value, one decimal.
		/// </summary>
		public static double PersonalTotal(GameData data, CardState card)
		{
			List<Dictionary<string, object>> personals = data.CardPersonals(card.MstCardId);
			if (personals.Count == 0)
			{
				return 0;
			}
			double sum = 0;
			for (int k = 0; k < personals.Count; k++)
			{
				int value = k < card.PersonalValues.Count ? card.PersonalValues[k] : 0;
				sum += value * 100.0 / Math.Max(1, Json.GetInt(personals[k], "personal_max_value", 100));
			}
			return Math.Round(sum / personals.Count, 1, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// What the card's held bonuses add to one stat: personal_status_value of the statuses of that
		/// personal_status_kind (1 HP, 2 ATK, 3 DEF, 4 SPD).
		/// </summary>
		public static int BonusStat(GameData data, CardState card, int kind)
		{
			int add = 0;
			foreach (uint bonusId in card.PersonalBonusIds)
			{
				Dictionary<string, object> bonus = data.Row("skinship/mst_personal_bonus", bonusId);
				Dictionary<string, object> status = data.Row("skinship/mst_personal_status", Json.GetUInt(bonus, "mst_personal_status_id"));
				if (status != null && Json.GetInt(status, "personal_status_kind") == kind)
				{
					add += Json.GetInt(status, "personal_status_value");
				}
			}
			return add;
		}

		//=====================================================================
		// Helpers
		//=====================================================================

		private static readonly object s_SettingsLock = new object();
		private static string s_SettingsPath;
		private static Dictionary<string, object> s_Settings;

		/// <summary>data/server/skinship.json (read once).</summary>
		private static Dictionary<string, object> Settings(GameData data)
		{
			string path = Path.Combine(data.ServerDir, "skinship.json");
			lock (s_SettingsLock)
			{
				if (s_Settings == null || s_SettingsPath != path)
				{
					s_Settings = (File.Exists(path) ? Json.Deserialize(GameData.ReadText(path)) as Dictionary<string, object> : null)
						?? new Dictionary<string, object>();
					s_SettingsPath = path;
				}
				return s_Settings;
			}
		}

		/// <summary>The card of userCardID, which must be the player's card of mstCardID.</summary>
		private static CardState FindCard(ApiContext ctx)
		{
			uint userCardId = ctx.Params.GetUInt("userCardID");
			uint mstCardId = ctx.Params.GetUInt("mstCardID");
			CardState card = ctx.User.Cards.Find(c => c.UserCardId == userCardId && c.MstCardId == mstCardId);
			if (card == null)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This member is not yours.");
			}
			return card;
		}

		private static void FitAxes(CardState card, int axes)
		{
			while (card.PersonalValues.Count < axes)
			{
				card.PersonalValues.Add(0);
			}
		}

		/// <summary>The card's mst_personal_bonus rows whose personal_bonus_value its axis has reached.</summary>
		private static List<uint> ReachedBonuses(GameData data, CardState card)
		{
			List<uint> reached = new List<uint>();
			List<Dictionary<string, object>> personals = data.CardPersonals(card.MstCardId);
			for (int k = 0; k < personals.Count && k < card.PersonalValues.Count; k++)
			{
				uint personalId = Json.GetUInt(personals[k], "mst_personal_id");
				foreach (Dictionary<string, object> bonus in data.Rows("skinship/mst_personal_bonus"))
				{
					if (Json.GetUInt(bonus, "mst_personal_id") == personalId && card.PersonalValues[k] >= Json.GetInt(bonus, "personal_bonus_value"))
					{
						reached.Add(Json.GetUInt(bonus, "mst_personal_bonus_id"));
					}
				}
			}
			return reached;
		}

		/// <summary>The card's stories (stories.json cardStories, as story/cardStoryList lists them).</summary>
		private static List<Dictionary<string, object>> CardStories(GameData data, uint mstCardId)
		{
			return StoryEndpoints.Table(data, "cardStories").FindAll(r => Json.GetUInt(r, "mst_card_id") == mstCardId);
		}

		/// <summary>Card stories open: those whose necessary_personal the personal total has reached.</summary>
		private static int OpenedStoryCount(GameData data, CardState card)
		{
			double total = PersonalTotal(data, card);
			return CardStories(data, card.MstCardId).FindAll(r => Json.GetDouble(r, "necessary_personal") <= total).Count;
		}

		private static uint EvolutionCardId(GameData data, uint mstCardId)
		{
			uint after = Json.GetUInt(data.Card(mstCardId), "evolution_card_id");
			return data.Card(after) != null ? after : 0;
		}

		private static bool AllAxesFull(List<Dictionary<string, object>> personals, CardState card)
		{
			if (personals.Count == 0)
			{
				return false;
			}
			for (int k = 0; k < personals.Count; k++)
			{
				if (k >= card.PersonalValues.Count || card.PersonalValues[k] < Json.GetInt(personals[k], "personal_max_value", 100))
				{
					return false;
				}
			}
			return true;
		}
	}
}
