// Stand-in for the game server (not the real server): presentBox/* — the present box. Rewards of other jobs
// (login bonus, missions, the starter set...) land there as presents (Rules.AddPresent); presentList shows
// the unreceived ones or the history, sorted and filtered by kind; receivePresent moves one or all of them
// into the player's stones, items and cards. A present waits presentDays (settings) and is gone after that;
// one that would take an item past its master item_limit_count stays in the box.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace GameServer
{
	internal static class PresentEndpoints
	{
		/// <summary>PresentBoxList.E_LISTMODE.</summary>
		private const int MODE_LIST = (int)PresentBoxList.E_LISTMODE.eLook;
		private const int MODE_HISTORY = (int)PresentBoxList.E_LISTMODE.eHistory;
		/// <summary>PresentBoxList's sort (1 new first, 2 old first) and receive types (1 one, 2 all).</summary>
		private const int SORT_OLD = 2;
		private const int RECEIVE_ALL = 2;
		/// <summary>Most history rows sent.</summary>
		private const int HISTORY_MAX = 100;

		public static void Register(EndpointTable table)
		{
			table.Add("presentBox/presentList", PresentList);
			table.Add("presentBox/receivePresent", ReceivePresent);
		}

		/// <summary>
		/// P mode (1 unreceived, 2 history), sort (1 new, 2 old), presentType (CSV of PresentBoxList.E_PRESENTTYPE;
		/// 0 = all kinds). R presentList: [{ID, rewardType, rewardTypeValue, rewardCount (as text), message,
		/// date}] — date is the time limit in the list and the receive time in the history.
		/// </summary>
		private static object PresentList(ApiContext ctx)
		{
			UserState user = ctx.User;
			bool history = ctx.Params.GetInt("mode", MODE_LIST) == MODE_HISTORY;
			List<PresentState> shown = history ? History(user) : Unreceived(ctx, user, ctx.Params.GetString("presentType", "0"));
			Sort(shown, ctx.Params.GetInt("sort", 1) == SORT_OLD, history);
			List<object> list = new List<object>();
			foreach (PresentState present in shown)
			{
				list.Add(View(ctx, present, history));
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["presentList"] = list;
			return result;
		}

		/// <summary>
		/// P receiveType (1 the present ID, 2 all unreceived of the kinds presentType names), ID, sort,
		/// presentType. R presentMsg (what was received, and what stayed because of an item limit),
		/// presentList (the presents received), and the player's game data.
		/// </summary>
		private static object ReceivePresent(ApiContext ctx)
		{
			UserState user = ctx.User;
			List<PresentState> wanted;
			if (ctx.Params.GetInt("receiveType", 1) == RECEIVE_ALL)
			{
				wanted = Unreceived(ctx, user, ctx.Params.GetString("presentType", "0"));
				Sort(wanted, ctx.Params.GetInt("sort", 1) == SORT_OLD, false);
			}
			else
			{
				uint id = ctx.Params.GetUInt("ID");
				PresentState present = Unreceived(ctx, user, "0").Find(p => p.Id == id);
				if (present == null)
				{
					throw new ApiException(ApiException.INVALID_PARAMETER, "Present box", "This present is no longer in the present box.");
				}
				wanted = new List<PresentState> { present };
			}

			StringBuilder received = new StringBuilder();
			StringBuilder kept = new StringBuilder();
			List<object> list = new List<object>();
			foreach (PresentState present in wanted)
			{
				string line = RewardName(ctx.Data, present.RewardType, present.RewardTypeValue) + " ×" + present.RewardCount.ToString(CultureInfo.InvariantCulture);
				if (!Give(ctx, user, present.RewardType, present.RewardTypeValue, present.RewardCount))
				{
					kept.Append('\n').Append(line);
					continue;
				}
				present.Received = true;
				present.ReceivedDate = Json.FormatTime(ctx.Now);
				received.Append('\n').Append(line);
				list.Add(View(ctx, present, true));
			}
			string message = received.Length > 0 ? "Received:" + received : "Nothing was received.";
			if (kept.Length > 0)
			{
				message += "\n\nLeft in the box (item limit reached):" + kept;
			}

			Dictionary<string, object> result = new Dictionary<string, object>();
			result["presentMsg"] = message;
			result["presentList"] = list;
			Views.AddUserGameData(result, ctx, user);
			return result;
		}

		//=====================================================================
		// Lists
		//=====================================================================

		/// <summary>Time a present stops waiting in the box.</summary>
		private static DateTime Limit(ApiContext ctx, PresentState present)
		{
			DateTime date = Json.ParseTime(present.Date, ctx.Now);
			return date.AddDays(ctx.Data.Setting("presentDays", 30));
		}

		/// <summary>Unreceived presents still in time whose kind is in the CSV filter.</summary>
		private static List<PresentState> Unreceived(ApiContext ctx, UserState user, string typeCsv)
		{
			HashSet<int> kinds = new HashSet<int>();
			foreach (string part in typeCsv.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int kind;
				if (int.TryParse(part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out kind))
				{
					kinds.Add(kind);
				}
			}
			bool all = kinds.Contains((int)PresentBoxList.E_PRESENTTYPE.eAll);
			return user.Presents.FindAll(p => !p.Received && Limit(ctx, p) > ctx.Now
				&& (all || kinds.Contains((int)Kind(ctx.Data, p.RewardType, p.RewardTypeValue))));
		}

		private static List<PresentState> History(UserState user)
		{
			List<PresentState> list = user.Presents.FindAll(p => p.Received);
			Sort(list, false, true);
			if (list.Count > HISTORY_MAX)
			{
				list.RemoveRange(HISTORY_MAX, list.Count - HISTORY_MAX);
			}
			return list;
		}

		/// <summary>New first (or old first) by the date sent (received date in the history), then by id.</summary>
		private static void Sort(List<PresentState> list, bool oldFirst, bool byReceived)
		{
			list.Sort((a, b) =>
			{
				int c = string.CompareOrdinal(byReceived ? a.ReceivedDate : a.Date, byReceived ? b.ReceivedDate : b.Date);
				if (c == 0)
				{
					c = a.Id.CompareTo(b.Id);
				}
				return oldFirst ? c : -c;
			});
		}

		private static Dictionary<string, object> View(ApiContext ctx, PresentState present, bool history)
		{
			DateTime date = history ? Json.ParseTime(present.ReceivedDate, ctx.Now) : Limit(ctx, present);
			Dictionary<string, object> d = new Dictionary<string, object>();
			d["ID"] = present.Id.ToString(CultureInfo.InvariantCulture);
			d["rewardType"] = present.RewardType.ToString(CultureInfo.InvariantCulture);
			d["rewardTypeValue"] = present.RewardTypeValue.ToString(CultureInfo.InvariantCulture);
			d["rewardCount"] = present.RewardCount.ToString(CultureInfo.InvariantCulture);
			d["message"] = present.Message;
			d["date"] = date.ToString("yyyy/MM/dd HH:mm", CultureInfo.InvariantCulture);
			return d;
		}

		/// <summary>
		/// The filter kind of a reward: cards, stones, magic crystals ("incense", what the perfume screen
		/// uses), other items, and the rest.
		/// </summary>
		private static PresentBoxList.E_PRESENTTYPE Kind(GameData data, int rewardType, uint value)
		{
			switch ((Configuration.eRewardType)rewardType)
			{
				case Configuration.eRewardType.Card:
					return PresentBoxList.E_PRESENTTYPE.eCard;
				case Configuration.eRewardType.Billing:
				case Configuration.eRewardType.BillingFT:
					return PresentBoxList.E_PRESENTTYPE.eStone;
				case Configuration.eRewardType.Item:
				case Configuration.eRewardType.ItemRaid:
				case Configuration.eRewardType.ItemUnionBattle:
					if (value == Rules.ITEM_FREE_STONE || value == Rules.ITEM_PAY_STONE)
					{
						return PresentBoxList.E_PRESENTTYPE.eStone;
					}
					if (Json.GetInt(data.Item(value), "item_type") == (int)MasterItemData.eItemType.MAGIC_CRYSTAL)
					{
						return PresentBoxList.E_PRESENTTYPE.eIncense;
					}
					return PresentBoxList.E_PRESENTTYPE.eItem;
				default:
					return PresentBoxList.E_PRESENTTYPE.eOther;
			}
		}

		//=====================================================================
		// Rewards
		//=====================================================================

		/// <summary>Item id a stone or item reward adds to (0 for rewards that are not items).</summary>
		private static uint ItemOf(int rewardType, uint value)
		{
			switch ((Configuration.eRewardType)rewardType)
			{
				case Configuration.eRewardType.Billing:
				case Configuration.eRewardType.BillingFT:
					return value == Rules.ITEM_PAY_STONE ? Rules.ITEM_PAY_STONE : Rules.ITEM_FREE_STONE;
				case Configuration.eRewardType.Item:
				case Configuration.eRewardType.ItemRaid:
				case Configuration.eRewardType.ItemUnionBattle:
					return value;
				default:
					return 0;
			}
		}

		/// <summary>Name of a reward for the messages (item or card master, else the kind).</summary>
		public static string RewardName(GameData data, int rewardType, uint value)
		{
			uint itemId = ItemOf(rewardType, value);
			if (itemId != 0)
			{
				return Json.GetString(data.Item(itemId), "item_name", "Item");
			}
			switch ((Configuration.eRewardType)rewardType)
			{
				case Configuration.eRewardType.Card:
					Dictionary<string, object> card = data.Card(value);
					return card == null ? "Card" : Json.GetString(card, "card_nickname") + " " + Json.GetString(card, "card_name");
				case Configuration.eRewardType.UserExp:
				case Configuration.eRewardType.UserExpRaid:
					return "Player EXP";
				case Configuration.eRewardType.CardExp:
				case Configuration.eRewardType.CardExpRaid:
					return "Card EXP";
				case Configuration.eRewardType.Honor:
					return Json.GetString(data.Row("honor/mst_honor", value), "honor_name", "Title");
				default:
					return ((Configuration.eRewardType)rewardType).ToString();
			}
		}

		/// <summary>
		/// Moves a reward into the player's stones, items, cards, exp, stories or titles. False (and
		/// nothing given) when it would take an item past its item_limit_count.
		/// </summary>
		public static bool Give(ApiContext ctx, UserState user, int rewardType, uint value, int count)
		{
			GameData data = ctx.Data;
			uint itemId = ItemOf(rewardType, value);
			if (itemId != 0)
			{
				Dictionary<string, object> item = data.Item(itemId);
				int limit = item == null ? int.MaxValue : Json.GetInt(item, "item_limit_count", int.MaxValue);
				if (limit > 0 && (long)Rules.ItemCount(user, itemId) + count > limit)
				{
					return false;
				}
				Rules.AddItem(user, itemId, count);
				return true;
			}
			switch ((Configuration.eRewardType)rewardType)
			{
				case Configuration.eRewardType.Card:
					for (int i = 0; i < Math.Max(1, count); i++)
					{
						Rules.GiveCard(ctx.State, data, user, value, ctx.Now);
					}
					break;
				case Configuration.eRewardType.UserExp:
				case Configuration.eRewardType.UserExpRaid:
					Rules.AddUserExp(data, user, count, ctx.Now);
					break;
				case Configuration.eRewardType.CardExp:
				case Configuration.eRewardType.CardExpRaid:
					CardState card = user.Cards.Find(c => c.MstCardId == user.MainCardId);
					if (card != null)
					{
						int rare = Json.GetInt(data.Card(card.MstCardId), "card_rare");
						card.Exp += Math.Max(0, count);
						card.Level = Math.Min(data.CardMaxLevel(rare, card.LimitBreakNum), Math.Max(card.Level, data.CardLevelForExp(rare, card.Exp)));
					}
					break;
				case Configuration.eRewardType.MainStory:
					if (!user.OpenedStories.Contains(value))
					{
						user.OpenedStories.Add(value);
					}
					break;
				case Configuration.eRewardType.Honor:
					if (!user.Honors.Contains(value))
					{
						user.Honors.Add(value);
					}
					break;
			}
			return true;
		}
	}
}
