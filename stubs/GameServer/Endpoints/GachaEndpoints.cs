// Stand-in for the game server (not the real server): gacha/* — the gacha pages (data/server/gacha.json),
// their rates, the scout lineup and the draw: the price is taken by its price type (paid stones, any
// stones, or an item), the cards are drawn from the card master by the listed rarity rates, given to the
// player (a card held already raises its limit break, at the maximum it turns into its sale items), the
// bonus rewards are added and limited draws are counted.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace GameServer
{
	/// <summary>Draws of one gacha (mst_gacha_id) by one player, for the daily and total limits.</summary>
	internal sealed class GachaDrawState
	{
		public uint MstGachaId;
		public int Total;
		/// <summary>"yyyy-MM-dd" of the last draw; DayCount counts the draws of that day.</summary>
		public string Day = "";
		public int DayCount;
	}

	internal static class GachaEndpoints
	{
		/// <summary>Data_GachaList.eGachaType.</summary>
		private const int TYPE_UNION = (int)Data_GachaList.eGachaType.UNION;
		/// <summary>Data_GachaTypeParam.ePriceType.</summary>
		private const int PRICE_PAY = (int)Data_GachaTypeParam.ePriceType.PAY;
		private const int PRICE_NOTPAY = (int)Data_GachaTypeParam.ePriceType.NOTPAY;
		/// <summary>Configuration.eRewardType.</summary>
		private const int REWARD_CARD = (int)Configuration.eRewardType.Card;
		/// <summary>Data_GachaList.eGachaResultType: what a drawn card became (Data_CardParam get_type).</summary>
		private const int GET_NEW = (int)Data_GachaList.eGachaResultType.New;
		private const int GET_LIMIT_BREAK = (int)Data_GachaList.eGachaResultType.LimitBreak;
		private const int GET_CONVERTED = (int)Data_GachaList.eGachaResultType.MaxLimitBreak;

		/// <summary>gacha_limit_type: draws a day, draws in all.</summary>
		private const int LIMIT_DAILY = 1;
		private const int LIMIT_TOTAL = 2;

		/// <summary>Refusals of a draw (error popup; the client stays on the gacha page).</summary>
		public const int NOT_ENOUGH = 200;
		public const int LIMIT_REACHED = 201;

		private static readonly Random s_Random = new Random();

		public static void Register(EndpointTable table)
		{
			table.Add("gacha/gachaList", GachaList);
			table.Add("gacha/gachaEmissions", GachaEmissions);
			table.Add("gacha/emissionsCardDetail", EmissionsCardDetail);
			table.Add("gacha/scoutGachaLineup", ScoutGachaLineup);
			table.Add("gacha/gachaExec", GachaExec);
		}

		//=====================================================================
		// Data
		//=====================================================================

		/// <summary>One draw of a page: its single or multi entry (of one union on a union page).</summary>
		private sealed class Draw
		{
			public Dictionary<string, object> Page;
			public Dictionary<string, object> Param;
			/// <summary>0 except on a union page.</summary>
			public uint UnionId;
			public bool IsMulti;
		}

		private static List<Dictionary<string, object>> Pages(ApiContext ctx)
		{
			List<Dictionary<string, object>> pages = new List<Dictionary<string, object>>();
			string path = Path.Combine(ctx.Data.ServerDir, "gacha.json");
			Dictionary<string, object> root = File.Exists(path) ? Json.Deserialize(GameData.ReadText(path)) as Dictionary<string, object> : null;
			foreach (object item in Json.GetList(root, "gachas"))
			{
				Dictionary<string, object> page = item as Dictionary<string, object>;
				if (page != null)
				{
					pages.Add(page);
				}
			}
			pages.Sort((a, b) => Json.GetInt(a, "sortNo").CompareTo(Json.GetInt(b, "sortNo")));
			return pages;
		}

		/// <summary>Pages open now (no end_time, or not past it).</summary>
		private static List<Dictionary<string, object>> OpenPages(ApiContext ctx)
		{
			return Pages(ctx).FindAll(page => Json.ParseTime(Json.GetString(page, "end_time"), DateTime.MaxValue) >= ctx.Now);
		}

		/// <summary>Every draw of the pages, single before multi, union by union.</summary>
		private static List<Draw> Draws(List<Dictionary<string, object>> pages)
		{
			List<Draw> draws = new List<Draw>();
			foreach (Dictionary<string, object> page in pages)
			{
				if (Json.GetInt(page, "gachaType") == TYPE_UNION)
				{
					foreach (object item in Json.GetList(page, "unionGachaList"))
					{
						Dictionary<string, object> union = item as Dictionary<string, object>;
						AddDraw(draws, page, Json.GetObject(union, "single"), Json.GetUInt(union, "mst_union_id"), false);
						AddDraw(draws, page, Json.GetObject(union, "multi"), Json.GetUInt(union, "mst_union_id"), true);
					}
				}
				else
				{
					AddDraw(draws, page, Json.GetObject(page, "single"), 0, false);
					AddDraw(draws, page, Json.GetObject(page, "multi"), 0, true);
				}
			}
			return draws;
		}

		private static void AddDraw(List<Draw> draws, Dictionary<string, object> page, Dictionary<string, object> param, uint unionId, bool isMulti)
		{
			if (param.Count == 0)
			{
				return;
			}
			Draw draw = new Draw();
			draw.Page = page;
			draw.Param = param;
			draw.UnionId = unionId;
			draw.IsMulti = isMulti;
			draws.Add(draw);
		}

		private static Draw FindDraw(List<Draw> draws, uint gachaSetId)
		{
			return draws.Find(d => Json.GetUInt(d.Param, "gacha_set_id") == gachaSetId);
		}

		/// <summary>The other draw of the same page (and union): the multi of a single and the other way round.</summary>
		private static Draw Partner(List<Draw> draws, Draw draw)
		{
			return draws.Find(d => d.Page == draw.Page && d.UnionId == draw.UnionId && d.IsMulti != draw.IsMulti);
		}

		//=====================================================================
		// Limits
		//=====================================================================

		private static string Today(DateTime now)
		{
			return now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
		}

		/// <summary>Draws of this gacha still allowed, or -1 without a limit.</summary>
		private static int Remaining(UserState user, Dictionary<string, object> param, DateTime now)
		{
			int type = Json.GetInt(param, "gacha_limit_type");
			int limit = Json.GetInt(param, "gacha_limit_count");
			if (type != LIMIT_DAILY && type != LIMIT_TOTAL)
			{
				return -1;
			}
			GachaDrawState draws = user.GachaDraws.Find(g => g.MstGachaId == Json.GetUInt(param, "mst_gacha_id"));
			int used = 0;
			if (draws != null)
			{
				used = type == LIMIT_TOTAL ? draws.Total : (draws.Day == Today(now) ? draws.DayCount : 0);
			}
			return Math.Max(0, limit - used);
		}

		private static void CountDraw(UserState user, Dictionary<string, object> param, DateTime now)
		{
			uint id = Json.GetUInt(param, "mst_gacha_id");
			GachaDrawState draws = user.GachaDraws.Find(g => g.MstGachaId == id);
			if (draws == null)
			{
				draws = new GachaDrawState();
				draws.MstGachaId = id;
				user.GachaDraws.Add(draws);
			}
			string today = Today(now);
			if (draws.Day != today)
			{
				draws.Day = today;
				draws.DayCount = 0;
			}
			draws.DayCount++;
			draws.Total++;
		}

		//=====================================================================
		// gacha/gachaList
		//=====================================================================

		/// <summary>
		/// R gachaList (Data_GachaListParam: the pages open now, with the player's limits), itemList, and the
		/// stone counts.
		/// </summary>
		private static object GachaList(ApiContext ctx)
		{
			UserState user = ctx.User;
			List<object> list = new List<object>();
			foreach (Dictionary<string, object> page in OpenPages(ctx))
			{
				Dictionary<string, object> d = new Dictionary<string, object>();
				d["gachaType"] = Json.GetInt(page, "gachaType");
				d["mstGachaDisplayID"] = Json.GetUInt(page, "mstGachaDisplayID");
				d["gachaDisplayName"] = Json.GetString(page, "gachaDisplayName");
				d["gachaDisplaySubName"] = Json.GetString(page, "gachaDisplaySubName");
				d["description"] = Json.GetString(page, "description");
				d["mainImageList"] = Json.GetString(page, "mainImage");
				d["detailUrl"] = ctx.BaseUrl + "/" + Json.GetString(page, "detailUrl");
				if (page.ContainsKey("end_time"))
				{
					d["end_time"] = Json.GetString(page, "end_time");
				}
				bool drawn = false;
				if (Json.GetInt(page, "gachaType") == TYPE_UNION)
				{
					List<object> unions = new List<object>();
					foreach (object item in Json.GetList(page, "unionGachaList"))
					{
						Dictionary<string, object> union = item as Dictionary<string, object>;
						Dictionary<string, object> u = new Dictionary<string, object>();
						u["mst_union_id"] = Json.GetUInt(union, "mst_union_id");
						u["single"] = TypeParam(ctx, user, Json.GetObject(union, "single"));
						u["multi"] = TypeParam(ctx, user, Json.GetObject(union, "multi"));
						unions.Add(u);
						drawn |= HasDrawn(user, Json.GetObject(union, "single")) || HasDrawn(user, Json.GetObject(union, "multi"));
					}
					d["unionGachaList"] = unions;
				}
				else
				{
					d["single"] = TypeParam(ctx, user, Json.GetObject(page, "single"));
					d["multi"] = TypeParam(ctx, user, Json.GetObject(page, "multi"));
					drawn = HasDrawn(user, Json.GetObject(page, "single")) || HasDrawn(user, Json.GetObject(page, "multi"));
				}
				d["new_flg"] = Json.GetBool(page, "new") && !drawn ? 1 : 0;
				list.Add(d);
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["gachaList"] = list;
			result["itemList"] = Views.ItemList(user);
			result["paymentStoneCount"] = user.PayStone;
			result["freeStoneCount"] = user.FreeStone;
			return result;
		}

		private static bool HasDrawn(UserState user, Dictionary<string, object> param)
		{
			return param.Count > 0 && user.GachaDraws.Exists(g => g.MstGachaId == Json.GetUInt(param, "mst_gacha_id"));
		}

		/// <summary>Data_GachaTypeParam, or null (no button) for a page without that draw.</summary>
		private static object TypeParam(ApiContext ctx, UserState user, Dictionary<string, object> param)
		{
			if (param.Count == 0)
			{
				return null;
			}
			int remaining = Remaining(user, param, ctx.Now);
			Dictionary<string, object> d = new Dictionary<string, object>();
			d["mst_gacha_id"] = Json.GetUInt(param, "mst_gacha_id");
			d["gacha_set_id"] = Json.GetUInt(param, "gacha_set_id");
			d["gacha_name"] = Json.GetString(param, "gacha_name");
			d["description"] = Json.GetString(param, "description");
			d["prize_count"] = Json.GetInt(param, "prize_count", 1);
			d["price_type"] = Json.GetInt(param, "price_type");
			d["price_value"] = Json.GetUInt(param, "price_value");
			d["price_count"] = Json.GetInt(param, "price_count");
			d["gacha_limit_type"] = Json.GetInt(param, "gacha_limit_type");
			d["gacha_limit_count"] = Json.GetInt(param, "gacha_limit_count");
			d["present_text"] = Json.GetString(param, "present_text");
			d["scout_flg"] = Json.GetInt(param, "scout_flg");
			d["limit_flg"] = remaining == 0 ? 1 : 0;
			d["within_count"] = remaining;
			return d;
		}

		//=====================================================================
		// Rates
		//=====================================================================

		/// <summary>Cards of the master a draw can give, by rarity (of its union on a union page, or the pool's cards).</summary>
		private static Dictionary<int, List<uint>> PoolCards(GameData data, Draw draw)
		{
			Dictionary<string, object> pool = Json.GetObject(draw.Page, "pool");
			List<uint> only = new List<uint>();
			foreach (object id in Json.GetList(pool, "cards"))
			{
				only.Add(Convert.ToUInt32(id, CultureInfo.InvariantCulture));
			}
			Dictionary<int, List<uint>> byRare = new Dictionary<int, List<uint>>();
			foreach (Dictionary<string, object> card in data.Rows("card/mst_card"))
			{
				uint id = Json.GetUInt(card, "mst_card_id");
				if ((only.Count > 0 && !only.Contains(id)) || (draw.UnionId != 0 && data.CardUnionId(id) != draw.UnionId))
				{
					continue;
				}
				int rare = Json.GetInt(card, "card_rare");
				if (!byRare.ContainsKey(rare))
				{
					byRare[rare] = new List<uint>();
				}
				byRare[rare].Add(id);
			}
			return byRare;
		}

		/// <summary>
		/// Rarity rates of the pool (percent), highest rarity first, without rarities that have no card
		/// and scaled to 100; with minRare only the rarities from minRare up.
		/// </summary>
		private static List<KeyValuePair<int, double>> Rates(Draw draw, Dictionary<int, List<uint>> cards, int minRare)
		{
			List<KeyValuePair<int, double>> rates = new List<KeyValuePair<int, double>>();
			double total = 0;
			foreach (object item in Json.GetList(Json.GetObject(draw.Page, "pool"), "rates"))
			{
				Dictionary<string, object> row = item as Dictionary<string, object>;
				int rare = Json.GetInt(row, "rare");
				double rate = Json.GetDouble(row, "rate");
				if (rare < minRare || rate <= 0 || !cards.ContainsKey(rare))
				{
					continue;
				}
				rates.Add(new KeyValuePair<int, double>(rare, rate));
				total += rate;
			}
			for (int i = 0; i < rates.Count; i++)
			{
				rates[i] = new KeyValuePair<int, double>(rates[i].Key, rates[i].Value * 100.0 / total);
			}
			rates.Sort((a, b) => b.Key.CompareTo(a.Key));
			return rates;
		}

		private static string Percent(double value, int decimals)
		{
			return value.ToString("F" + decimals.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) + "%";
		}

		/// <summary>Data_GachaDisChargeList rows: each rarity with its rate and its cards' rates.</summary>
		private static List<object> EmissionRows(List<KeyValuePair<int, double>> rates, Dictionary<int, List<uint>> cards)
		{
			List<object> list = new List<object>();
			foreach (KeyValuePair<int, double> rate in rates)
			{
				List<uint> ids = cards[rate.Key];
				List<object> entries = new List<object>();
				foreach (uint id in ids)
				{
					Dictionary<string, object> entry = new Dictionary<string, object>();
					entry["reward_type"] = REWARD_CARD;
					entry["reward_type_value"] = id;
					entry["reward_count"] = 1;
					entry["card_rate"] = Percent(rate.Value / ids.Count, 3);
					entries.Add(entry);
				}
				Dictionary<string, object> row = new Dictionary<string, object>();
				row["rare"] = rate.Key;
				row["rare_rate"] = Percent(rate.Value, 2);
				row["emissions_list"] = entries;
				list.Add(row);
			}
			return list;
		}

		/// <summary>
		/// P gachaSetID. R emissions (the page's rates and cards) and decisionEmissions (the guaranteed last
		/// card of the page's multi draw, when it has one).
		/// </summary>
		private static object GachaEmissions(ApiContext ctx)
		{
			List<Draw> draws = Draws(OpenPages(ctx));
			Draw draw = FindDraw(draws, ctx.Params.GetUInt("gachaSetID"));
			if (draw == null)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This recruitment is not available.");
			}
			Dictionary<int, List<uint>> cards = PoolCards(ctx.Data, draw);
			Draw multi = draw.IsMulti ? draw : Partner(draws, draw);
			int guarantee = multi == null ? 0 : Json.GetInt(multi.Param, "guaranteeRare");

			Dictionary<string, object> result = new Dictionary<string, object>();
			result["emissions"] = EmissionRows(Rates(draw, cards, 0), cards);
			result["decisionEmissions"] = guarantee > 0 ? EmissionRows(Rates(draw, cards, guarantee), cards) : new List<object>();
			return result;
		}

		/// <summary>P mstCardID. R skillInfo (the card's skill text) and specialSkillInfo (none in this master).</summary>
		private static object EmissionsCardDetail(ApiContext ctx)
		{
			Dictionary<string, object> card = ctx.Data.Card(ctx.Params.GetUInt("mstCardID"));
			if (card == null)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "Unknown card.");
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["skillInfo"] = Json.GetString(ctx.Data.Skill(Json.GetUInt(card, "mst_card_skill_id")), "skill_info");
			result["specialSkillInfo"] = string.Empty;
			return result;
		}

		/// <summary>P gachaSetID (a scout draw). R lineup: the cards the player may pick (Data_GachaScoutListParam).</summary>
		private static object ScoutGachaLineup(ApiContext ctx)
		{
			Draw draw = FindDraw(Draws(OpenPages(ctx)), ctx.Params.GetUInt("gachaSetID"));
			if (draw == null || Json.GetInt(draw.Param, "scout_flg") == 0)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This recruitment has no lineup.");
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["lineup"] = Lineup(draw);
			return result;
		}

		/// <summary>The lineup of a scout draw; mst_gacha_lineup_id is the place in the list, from 1.</summary>
		private static List<object> Lineup(Draw draw)
		{
			List<object> lineup = new List<object>();
			List<object> cards = Json.GetList(draw.Param, "lineup");
			for (int i = 0; i < cards.Count; i++)
			{
				Dictionary<string, object> entry = new Dictionary<string, object>();
				entry["mst_gacha_lineup_id"] = i + 1;
				entry["reward_type"] = REWARD_CARD;
				entry["reward_type_value"] = Convert.ToUInt32(cards[i], CultureInfo.InvariantCulture);
				entry["reward_count"] = 1;
				lineup.Add(entry);
			}
			return lineup;
		}

		//=====================================================================
		// gacha/gachaExec
		//=====================================================================

		/// <summary>
		/// P mstGachaDisplayID, gachaSetID, mstGachaLineupID (scout). Checks the limit and the price, takes
		/// the price, draws prize_count cards (the last one of a multi draw at guaranteeRare or better; a
		/// scout draw gives the picked card), gives them and the bonus, counts the draw.
		/// R getCard (Data_CardParam with get_type), rewardList, present_text, limitFlg (this draw is used
		/// up now), limit_add_max_level (what a limit break adds to the max level), and the player's cards, items
		/// and stones.
		/// </summary>
		private static object GachaExec(ApiContext ctx)
		{
			UserState user = ctx.User;
			List<Draw> draws = Draws(OpenPages(ctx));
			Draw draw = FindDraw(draws, ctx.Params.GetUInt("gachaSetID"));
			if (draw == null || Json.GetUInt(draw.Page, "mstGachaDisplayID") != ctx.Params.GetUInt("mstGachaDisplayID"))
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This recruitment is not available.");
			}
			Dictionary<string, object> param = draw.Param;

			List<uint> picked = new List<uint>();
			if (Json.GetInt(param, "scout_flg") != 0)
			{
				int lineupId = ctx.Params.GetInt("mstGachaLineupID");
				List<object> lineup = Json.GetList(param, "lineup");
				if (lineupId < 1 || lineupId > lineup.Count)
				{
					throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "Please pick a member of the lineup.");
				}
				picked.Add(Convert.ToUInt32(lineup[lineupId - 1], CultureInfo.InvariantCulture));
			}

			if (Remaining(user, param, ctx.Now) == 0)
			{
				throw new ApiException(LIMIT_REACHED, "Recruit", "This recruitment can't be drawn any more for now.");
			}
			TakePrice(ctx, user, param);

			if (picked.Count == 0)
			{
				picked = DrawCards(ctx.Data, draw, Json.GetInt(param, "prize_count", 1));
			}
			List<object> getCards = new List<object>();
			foreach (uint mstCardId in picked)
			{
				getCards.Add(GiveDrawnCard(ctx, user, mstCardId));
			}

			List<object> rewards = new List<object>();
			foreach (object item in Json.GetList(param, "bonus"))
			{
				rewards.Add(GiveBonus(ctx, user, item as Dictionary<string, object>));
			}

			CountDraw(user, param, ctx.Now);

			Dictionary<string, object> result = new Dictionary<string, object>();
			result["getCard"] = getCards;
			result["rewardList"] = rewards;
			result["present_text"] = rewards.Count > 0 ? Json.GetString(draw.Page, "presentText") : string.Empty;
			result["limitFlg"] = Remaining(user, param, ctx.Now) == 0 ? 1 : 0;
			result["limit_add_max_level"] = ctx.Data.LimitBreakMaxLevel();
			Views.AddUserGameData(result, ctx, user);
			return result;
		}

		/// <summary>Takes the price by its price type (ShopEndpoints.TakePrice); refused when the player has too few.</summary>
		private static void TakePrice(ApiContext ctx, UserState user, Dictionary<string, object> param)
		{
			int priceType = Json.GetInt(param, "price_type");
			uint itemId = Json.GetUInt(param, "price_value");
			if (!ShopEndpoints.TakePrice(user, priceType, itemId, Json.GetInt(param, "price_count")))
			{
				string what = priceType == PRICE_PAY ? "paid stones"
					: priceType == PRICE_NOTPAY ? "stones"
					: Json.GetString(ctx.Data.Item(itemId), "item_name", "items");
				throw new ApiException(NOT_ENOUGH, "Recruit", "You don't have enough " + what + ".");
			}
		}

		/// <summary>Cards by the rarity rates; the last card of a multi draw with guaranteeRare from that rarity up.</summary>
		private static List<uint> DrawCards(GameData data, Draw draw, int count)
		{
			Dictionary<int, List<uint>> cards = PoolCards(data, draw);
			List<KeyValuePair<int, double>> rates = Rates(draw, cards, 0);
			int guarantee = Json.GetInt(draw.Param, "guaranteeRare");
			List<KeyValuePair<int, double>> lastRates = guarantee > 0 ? Rates(draw, cards, guarantee) : rates;
			if (rates.Count == 0 || lastRates.Count == 0)
			{
				throw new ApiException(ApiException.SERVER_ERROR, "Recruit", "This recruitment has no members.");
			}
			List<uint> drawn = new List<uint>();
			for (int i = 0; i < count; i++)
			{
				int rare = PickRare(i == count - 1 && count > 1 ? lastRates : rates);
				List<uint> ids = cards[rare];
				drawn.Add(ids[s_Random.Next(ids.Count)]);
			}
			return drawn;
		}

		private static int PickRare(List<KeyValuePair<int, double>> rates)
		{
			double roll = s_Random.NextDouble() * 100.0;
			foreach (KeyValuePair<int, double> rate in rates)
			{
				if (roll < rate.Value)
				{
					return rate.Key;
				}
				roll -= rate.Value;
			}
			return rates[rates.Count - 1].Key;
		}

		/// <summary>
		/// Gives one drawn card: new (get_type 1), a copy that raises the limit break (2), or at the highest
		/// limit break the card's sale items instead (3). Returns the card as the result lists it.
		/// </summary>
		private static Dictionary<string, object> GiveDrawnCard(ApiContext ctx, UserState user, uint mstCardId)
		{
			CardState owned = user.Cards.Find(c => c.MstCardId == mstCardId);
			int getType;
			if (owned == null)
			{
				getType = GET_NEW;
			}
			else if (owned.LimitBreakNum < ctx.Data.Setting("maxLimitBreak", 4))
			{
				getType = GET_LIMIT_BREAK;
			}
			else
			{
				getType = GET_CONVERTED;
			}
			CardState card;
			if (getType == GET_CONVERTED)
			{
				card = owned;
			}
			else
			{
				card = Rules.GiveCard(ctx.State, ctx.Data, user, mstCardId, ctx.Now);
			}
			Dictionary<string, object> view = Views.Card(ctx.Data, user, card);
			if (getType == GET_CONVERTED)
			{
				CardEndpoints.GiveSaleItems(ctx.Data, user, mstCardId);
			}
			view["get_type"] = getType;
			return view;
		}

		/// <summary>Adds a bonus reward (BattleEndpoints.GiveReward) and returns it as Data_RewardData.</summary>
		private static Dictionary<string, object> GiveBonus(ApiContext ctx, UserState user, Dictionary<string, object> bonus)
		{
			int type = Json.GetInt(bonus, "reward_type");
			uint value = Json.GetUInt(bonus, "reward_type_value");
			int count = Json.GetInt(bonus, "reward_count");
			BattleEndpoints.GiveReward(ctx, user, type, value, count);
			Dictionary<string, object> reward = new Dictionary<string, object>();
			reward["reward_type"] = type;
			reward["reward_type_value"] = value;
			reward["reward_count"] = count;
			reward["present_type"] = 0;
			reward["present_value"] = 0;
			reward["present_count"] = 0;
			return reward;
		}
	}
}
