// Stand-in for the game server (not the real server): the option menu's server parts — the notice setting
// (option/*), the item list (item/itemList), the album (album/albumList, album/detail) and the SNS share
// reward (sns/*, data/server/sns.json).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace GameServer
{
	internal static class OptionEndpoints
	{
		/// <summary>Data_SnsCoop.eRecieveType: 0 no reward offered, 1 not received yet, 2 received.</summary>
		private const int SNS_NO_REWARD = (int)Data_SnsCoop.eRecieveType.None;
		private const int SNS_REWARD_YET = (int)Data_SnsCoop.eRecieveType.Yet;
		private const int SNS_REWARD_RECEIVED = (int)Data_SnsCoop.eRecieveType.Recieved;

		public static void Register(EndpointTable table)
		{
			table.Add("option/getOptionSetting", GetOptionSetting);
			table.Add("option/updateOptionSetting", UpdateOptionSetting);
			table.Add("item/itemList", ItemList);
			table.Add("album/albumList", AlbumList);
			table.Add("album/detail", AlbumDetail);
			table.Add("sns/top", SnsTop);
			table.Add("sns/receiveReward", SnsReceiveReward);
		}

		//=====================================================================
		// Notice setting
		//=====================================================================

		/// <summary>R Data_GameOption: receive_flg (1 = the operator's notices are wanted).</summary>
		private static object GetOptionSetting(ApiContext ctx)
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["receive_flg"] = ctx.User.ReceiveFlg;
			return result;
		}

		/// <summary>P receiveFlg (0 or 1). R receive_flg as kept.</summary>
		private static object UpdateOptionSetting(ApiContext ctx)
		{
			if (!ctx.Params.Has("receiveFlg"))
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "receiveFlg is missing.");
			}
			ctx.User.ReceiveFlg = ctx.Params.GetUInt("receiveFlg") != 0 ? 1u : 0u;
			return GetOptionSetting(ctx);
		}

		//=====================================================================
		// Items
		//=====================================================================

		/// <summary>
		/// R Data_OptionItemList: userItemList [{mst_item_id, count (texts), limit_time, limit_time_color}],
		/// the stones first, then the items held in the order of the item master; only what the player has
		/// and the master knows. limit_time is the end of an item's item_limit_time (days from now), else "".
		/// </summary>
		private static object ItemList(ApiContext ctx)
		{
			UserState user = ctx.User;
			List<object> list = new List<object>();
			foreach (Dictionary<string, object> row in ctx.Data.Rows("item/mst_item"))
			{
				uint id = Json.GetUInt(row, "mst_item_id");
				int count = Rules.ItemCount(user, id);
				if (count <= 0)
				{
					continue;
				}
				int limitDays = Json.GetInt(row, "item_limit_time");
				Dictionary<string, object> item = new Dictionary<string, object>();
				item["mst_item_id"] = id.ToString(CultureInfo.InvariantCulture);
				item["count"] = count.ToString(CultureInfo.InvariantCulture);
				item["limit_time"] = limitDays > 0 ? Json.FormatTime(ctx.Now.Date.AddDays(limitDays)) : string.Empty;
				item["limit_time_color"] = string.Empty;
				list.Add(item);
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["userItemList"] = list;
			return result;
		}

		//=====================================================================
		// Album
		//=====================================================================

		/// <summary>
		/// R Data_AlbumList: albumList, one entry per character of the card master (by union_sort) that the
		/// player holds a card of or has in its album: mstCharaID, subheadName (the character's name) and
		/// userCardList — every card of that character by card_no: mstCardID (0 for a card not held and not
		/// in the album: an empty slot), cardNo, albumFlg (1 in the album).
		/// </summary>
		private static object AlbumList(ApiContext ctx)
		{
			UserState user = ctx.User;
			List<Dictionary<string, object>> charas = new List<Dictionary<string, object>>(ctx.Data.Rows("card/mst_chara"));
			charas.Sort((a, b) => Json.GetInt(a, "union_sort").CompareTo(Json.GetInt(b, "union_sort")));
			List<object> list = new List<object>();
			foreach (Dictionary<string, object> chara in charas)
			{
				uint charaId = Json.GetUInt(chara, "mst_chara_id");
				List<Dictionary<string, object>> cards = ctx.Data.Rows("card/mst_card").FindAll(c => Json.GetUInt(c, "mst_chara_id") == charaId);
				cards.Sort((a, b) => Json.GetInt(a, "card_no").CompareTo(Json.GetInt(b, "card_no")));
				List<object> cardList = new List<object>();
				bool any = false;
				foreach (Dictionary<string, object> card in cards)
				{
					uint mstCardId = Json.GetUInt(card, "mst_card_id");
					bool inAlbum = user.AlbumCards.Exists(c => c.MstCardId == mstCardId);
					bool held = user.Cards.Exists(c => c.MstCardId == mstCardId);
					any |= inAlbum || held;
					Dictionary<string, object> entry = new Dictionary<string, object>();
					entry["mstCardID"] = inAlbum || held ? mstCardId : 0u;
					entry["cardNo"] = Json.GetUInt(card, "card_no");
					entry["albumFlg"] = inAlbum ? 1 : 0;
					cardList.Add(entry);
				}
				if (!any)
				{
					continue;
				}
				Dictionary<string, object> item = new Dictionary<string, object>();
				item["mstCharaID"] = charaId;
				item["subheadName"] = Json.GetString(chara, "chara_name");
				item["userCardList"] = cardList;
				list.Add(item);
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["albumList"] = list;
			return result;
		}

		/// <summary>
		/// P cardNo. R UserCardData (Data_CardParam of the player's card with that number, in the card list
		/// or registered in the album) and haveEvolutionFlg (1 when that card has evolved and the master names
		/// its evolved card).
		/// </summary>
		private static object AlbumDetail(ApiContext ctx)
		{
			UserState user = ctx.User;
			uint cardNo = ctx.Params.GetUInt("cardNo");
			Dictionary<string, object> master = ctx.Data.Rows("card/mst_card").Find(c => Json.GetUInt(c, "card_no") == cardNo);
			if (master == null)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This card is not in the album.");
			}
			uint mstCardId = Json.GetUInt(master, "mst_card_id");
			CardState held = user.Cards.Find(c => c.MstCardId == mstCardId) ?? user.AlbumCards.Find(c => c.MstCardId == mstCardId);
			if (held == null)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This card is not in the album.");
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["UserCardData"] = Views.Card(ctx.Data, user, held);
			result["haveEvolutionFlg"] = held != null && held.EvolutionState > 0 && Json.GetUInt(master, "evolution_card_id") != 0 ? 1 : 0;
			return result;
		}

		//=====================================================================
		// SNS
		//=====================================================================

		/// <summary>
		/// P usrId. R Data_SnsCoop: sns_reward_type (0 when sns.json offers no reward, 1 not received yet,
		/// 2 received), twitter_text and line_text ({0} = the user id, filled in by the client).
		/// </summary>
		private static object SnsTop(ApiContext ctx)
		{
			Dictionary<string, object> sns = SnsData(ctx.Data);
			Dictionary<string, object> reward = Json.GetObject(sns, "reward");
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["sns_reward_type"] = Json.GetInt(reward, "rewardCount") <= 0 ? SNS_NO_REWARD
				: ctx.User.SnsRewardReceived ? SNS_REWARD_RECEIVED : SNS_REWARD_YET;
			result["twitter_text"] = Json.GetString(sns, "twitterText");
			result["line_text"] = Json.GetString(sns, "lineText");
			return result;
		}

		/// <summary>
		/// P usrId. Puts the share reward of sns.json into the present box, once; a second call or no reward
		/// offered is refused (code 12). R sns_reward_type (now 2).
		/// </summary>
		private static object SnsReceiveReward(ApiContext ctx)
		{
			UserState user = ctx.User;
			Dictionary<string, object> reward = Json.GetObject(SnsData(ctx.Data), "reward");
			if (Json.GetInt(reward, "rewardCount") <= 0)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "No reward is offered for sharing.");
			}
			if (user.SnsRewardReceived)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "The reward for sharing has already been received.");
			}
			Rules.AddPresent(ctx.State, user, Json.GetInt(reward, "rewardType"), Json.GetUInt(reward, "rewardTypeValue"),
				Json.GetInt(reward, "rewardCount"), Json.GetString(reward, "message"), ctx.Now);
			user.SnsRewardReceived = true;
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["sns_reward_type"] = SNS_REWARD_RECEIVED;
			return result;
		}

		private static readonly object s_SnsLock = new object();
		private static string s_SnsPath;
		private static Dictionary<string, object> s_Sns;

		/// <summary>data/server/sns.json (the share texts and the reward), read once.</summary>
		private static Dictionary<string, object> SnsData(GameData data)
		{
			string path = Path.Combine(data.ServerDir, "sns.json");
			lock (s_SnsLock)
			{
				if (s_Sns == null || s_SnsPath != path)
				{
					s_Sns = File.Exists(path) ? Json.Deserialize(GameData.ReadText(path)) as Dictionary<string, object> : null;
					s_Sns = s_Sns ?? new Dictionary<string, object>();
					s_SnsPath = path;
				}
				return s_Sns;
			}
		}
	}
}
