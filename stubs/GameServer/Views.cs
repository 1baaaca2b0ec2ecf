// Stand-in for the game server (not the real server): the JSON shapes the client parses — userData
// (Data_User), cards (Data_CardParam), decks (Data_CardDeck), items (Data_UserItem) — built from the state
// and the master data.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
	internal static class Views
	{
		/// <summary>
		/// The keys any answer may carry to refresh the client's copy (Api.UserDataUpdate): userData,
		/// userCardDataList, userDeckDataList, userItemDataList, paymentStoneCount, freeStoneCount.
		/// </summary>
		public static void AddUserGameData(Dictionary<string, object> result, ApiContext ctx, UserState user)
		{
			result["userData"] = UserData(ctx, user);
			result["userCardDataList"] = CardList(ctx, user);
			result["userDeckDataList"] = DeckList(ctx, user);
			result["userItemDataList"] = ItemList(user);
			result["paymentStoneCount"] = user.PayStone;
			result["freeStoneCount"] = user.FreeStone;
		}

		/// <summary>Data_User.</summary>
		public static Dictionary<string, object> UserData(ApiContext ctx, UserState user)
		{
			GameData data = ctx.Data;
			DateTime now = ctx.Now;
			Dictionary<string, object> d = new Dictionary<string, object>();
			d["user_id"] = user.UserId;
			d["player_id"] = ParsePlayerId(user.PlayerId);
			d["user_nickname"] = user.NickName;
			d["user_name"] = user.UserName;
			d["birthday"] = user.Birthday;
			d["mst_union_id"] = user.UnionId;
			d["mst_card_id"] = user.MainCardId;
			d["favorite_chara_id"] = user.FavoriteCharaId;
			d["user_exp"] = user.Exp;
			d["user_level"] = user.Level;
			d["maxLevel"] = data.UserMaxLevel();
			d["user_max_bp"] = data.MaxBp(user.Level);
			d["user_bp"] = Rules.CurrentBp(data, user, now);
			d["user_max_additional_bp"] = data.Setting("maxAdditionalBp", 100);
			d["user_additional_bp"] = user.AdditionalBp;
			d["user_bp_fill_cure_time"] = Json.FormatTime(Rules.BpFillTime(user, now));
			d["BpRecoverTime"] = data.Setting("bpRecoverSeconds", 180);
			d["user_max_sp"] = data.MaxSp(user.Level);
			d["user_sp"] = Rules.CurrentSp(data, user, now);
			d["user_sp_fill_cure_time"] = Json.FormatTime(Rules.SpFillTime(user, now));
			d["SpRecoverTime"] = data.Setting("spRecoverSeconds", 180);
			d["user_max_follower"] = data.Setting("maxFollower", 30);
			d["user_follower"] = CountFollowers(ctx.State, user);
			d["user_max_follow"] = data.Setting("maxFollow", 30);
			d["user_follow"] = user.Follows.Count;
			d["bite_mark_script"] = user.BiteMarkScript;
			d["last_evolution_card_id"] = user.LastEvolutionCardId;
			d["download_version"] = user.DownloadVersion;
			d["app_version"] = user.AppVersion;
			d["device_code"] = user.DeviceCode;
			d["device_name"] = user.DeviceName;
			d["device_version"] = user.DeviceVersion;
			d["login_hash"] = user.LoginHash;
			if (!string.IsNullOrEmpty(user.InfoTime))
			{
				d["info_time"] = user.InfoTime;
			}
			if (!string.IsNullOrEmpty(user.LastLoginTime))
			{
				d["last_login_time"] = user.LastLoginTime;
			}
			d["beginner_mission_receive_type"] = Rules.BeginnerSetState(user);
			return d;
		}

		public static long ParsePlayerId(string playerId)
		{
			long id;
			return long.TryParse(playerId, NumberStyles.Integer, CultureInfo.InvariantCulture, out id) ? id : 0;
		}

		public static int CountFollowers(StateFile state, UserState user)
		{
			int count = 0;
			foreach (UserState other in state.Users)
			{
				if (other.Follows.Contains(user.UserId))
				{
					count++;
				}
			}
			return count;
		}

		//=====================================================================
		// Cards
		//=====================================================================

		public static List<object> CardList(ApiContext ctx, UserState user)
		{
			List<object> list = new List<object>();
			foreach (CardState card in user.Cards)
			{
				Dictionary<string, object> view = Card(ctx.Data, user, card);
				if (view != null)
				{
					list.Add(view);
				}
			}
			return list;
		}

		/// <summary>A stat at a level: the master value grown by cardStatGrowthPercent a level.</summary>
		public static int CardStat(GameData data, Dictionary<string, object> master, string key, int level)
		{
			double growth = data.Setting("cardStatGrowthPercent", 5) / 100.0;
			return (int)Math.Round(Json.GetLong(master, key) * (1.0 + growth * (level - 1)), MidpointRounding.AwayFromZero);
		}

		/// <summary>Data_CardParam, or null for a card whose master row is missing.</summary>
		public static Dictionary<string, object> Card(GameData data, UserState user, CardState card)
		{
			Dictionary<string, object> master = data.Card(card.MstCardId);
			if (master == null)
			{
				return null;
			}
			int rare = Json.GetInt(master, "card_rare");
			List<object> personalValues = new List<object>();
			foreach (int value in card.PersonalValues)
			{
				personalValues.Add(value);
			}
			uint skillId = Json.GetUInt(master, "mst_card_skill_id");

			Dictionary<string, object> d = new Dictionary<string, object>();
			d["user_card_id"] = card.UserCardId;
			d["user_id"] = user.UserId;
			d["mst_card_id"] = card.MstCardId;
			d["card_no"] = Json.GetUInt(master, "card_no");
			d["level"] = card.Level;
			d["hp"] = CardStat(data, master, "hp", card.Level) + SkinshipEndpoints.BonusStat(data, card, 1);
			d["atk"] = CardStat(data, master, "atk", card.Level) + SkinshipEndpoints.BonusStat(data, card, 2);
			d["def"] = CardStat(data, master, "def", card.Level) + SkinshipEndpoints.BonusStat(data, card, 3);
			d["spd"] = CardStat(data, master, "spd", card.Level) + SkinshipEndpoints.BonusStat(data, card, 4);
			d["exp"] = card.Exp;
			d["evolution_state"] = card.EvolutionState;
			d["limit_break_num"] = card.LimitBreakNum;
			d["max_level"] = data.CardMaxLevel(rare, card.LimitBreakNum);
			d["max_limit_break_num"] = data.Setting("maxLimitBreak", 4);
			d["breakaway_state"] = SkinshipEndpoints.BreakawayState(data, card, DateTime.Now);
			d["lock_flg"] = card.LockFlg ? 1 : 0;
			d["open_story_count"] = card.OpenStoryCount;
			d["max_story_count"] = data.Setting("cardStoryCount", 3);
			d["personal_value_total"] = SkinshipEndpoints.PersonalTotal(data, card);
			d["personal_bonus_ids"] = card.PersonalBonusIds.ConvertAll(id => (object)id);
			d["personal_value_list"] = personalValues;
			d["skill"] = skillId;
			d["skill_info"] = Json.GetString(data.Skill(skillId), "skill_info");
			d["story_ids"] = string.Empty;
			d["get_item_list"] = SaleItems(master);
			d["iconType"] = rare >= 3 ? 9 : 0;
			d["getTime"] = string.IsNullOrEmpty(card.GetTime) ? Json.FormatTime(DateTime.Now) : card.GetTime;
			return d;
		}

		/// <summary>
		/// What leaving the card gives (Data_CardSaleItem): the four magic crystals (items 10-13) in the
		/// counts of the master's sale_item_count.
		/// </summary>
		public static List<object> SaleItems(Dictionary<string, object> master)
		{
			List<object> list = new List<object>();
			string[] counts = Json.GetString(master, "sale_item_count").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < counts.Length; i++)
			{
				int count;
				if (int.TryParse(counts[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out count) && count > 0)
				{
					Dictionary<string, object> item = new Dictionary<string, object>();
					item["mst_item_id"] = 10 + i;
					item["count"] = count;
					list.Add(item);
				}
			}
			return list;
		}

		//=====================================================================
		// Decks
		//=====================================================================

		public static List<object> DeckList(ApiContext ctx, UserState user)
		{
			List<object> list = new List<object>();
			foreach (DeckState deck in user.Decks)
			{
				list.Add(Deck(ctx.Data, user, deck));
			}
			return list;
		}

		/// <summary>Data_CardDeck: empty slots are null in mstCardIDs.</summary>
		public static Dictionary<string, object> Deck(GameData data, UserState user, DeckState deck)
		{
			List<object> ids = new List<object>();
			List<object> cards = new List<object>();
			long power = 0;
			foreach (uint mstCardId in deck.MstCardIds)
			{
				CardState card = mstCardId == 0 ? null : user.Cards.Find(c => c.MstCardId == mstCardId);
				Dictionary<string, object> view = card == null ? null : Card(data, user, card);
				if (view == null)
				{
					ids.Add(null);
					continue;
				}
				ids.Add(mstCardId);
				cards.Add(view);
				power += Convert.ToInt64(view["hp"]) + Convert.ToInt64(view["atk"]) + Convert.ToInt64(view["def"]) + Convert.ToInt64(view["spd"]);
			}
			Dictionary<string, object> d = new Dictionary<string, object>();
			d["deckName"] = deck.DeckName;
			d["totalPower"] = power;
			d["mstCardIDs"] = ids;
			d["userCardList"] = cards;
			return d;
		}

		//=====================================================================
		// Items
		//=====================================================================

		/// <summary>Data_UserItem rows; the stones are not items here (paymentStoneCount/freeStoneCount).</summary>
		public static List<object> ItemList(UserState user)
		{
			List<object> list = new List<object>();
			foreach (ItemState item in user.Items)
			{
				Dictionary<string, object> d = new Dictionary<string, object>();
				d["id"] = item.MstItemId;
				d["user_id"] = user.UserId;
				d["mst_item_id"] = item.MstItemId;
				d["count"] = item.Count;
				list.Add(d);
			}
			return list;
		}
	}
}
