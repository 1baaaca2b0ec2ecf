// Stand-in for the game server (not the real server): the player's cards and decks — unit/unitList and
// unit/unitSave (deck edit), unit/sale (members leave, their sale items are added), album/addAlbum and
// album/releaseAlbum (cards into and out of the album), card/cardDetail (own, other players' and reward
// cards) and card/cardLock.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
	internal static class CardEndpoints
	{
		public static void Register(EndpointTable table)
		{
			table.Add("unit/unitList", UnitList);
			table.Add("unit/unitSave", UnitSave);
			table.Add("unit/sale", Sale);
			table.Add("album/addAlbum", AddAlbum);
			table.Add("album/releaseAlbum", ReleaseAlbum);
			table.Add("card/cardDetail", CardDetail);
			table.Add("card/cardLock", CardLock);
		}

		/// <summary>
		/// P deckID (the client sends its user id here, UnitEditGroup.ReqUnitList): every deck is answered
		/// whatever it names. R userDeckDataList, userCardDataList.
		/// </summary>
		private static object UnitList(ApiContext ctx)
		{
			return DeckAndCards(ctx, ctx.User);
		}

		/// <summary>
		/// P deckID (1-based), mstCardID1..n (0 = empty slot). Every card must be the player's, at most
		/// once in the deck; deck 1 keeps at least one card. R userDeckDataList, userCardDataList.
		/// </summary>
		private static object UnitSave(ApiContext ctx)
		{
			UserState user = ctx.User;
			int deckId = ctx.Params.GetInt("deckID");
			DeckState deck = user.Decks.Find(d => d.DeckId == deckId);
			if (deck == null)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This unit does not exist.");
			}
			int deckSize = ctx.Data.Setting("deckSize", 5);
			List<uint> slots = new List<uint>();
			for (int i = 1; i <= deckSize; i++)
			{
				uint mstCardId = ctx.Params.GetUInt("mstCardID" + i.ToString(CultureInfo.InvariantCulture));
				if (mstCardId != 0)
				{
					if (user.Cards.Find(c => c.MstCardId == mstCardId) == null)
					{
						throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "A member of this unit is not yours.");
					}
					if (slots.Contains(mstCardId))
					{
						throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "A member can be in a unit only once.");
					}
				}
				slots.Add(mstCardId);
			}
			if (deckId == 1 && slots.TrueForAll(id => id == 0))
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "The first unit needs at least one member.");
			}
			deck.MstCardIds = slots;
			return DeckAndCards(ctx, user);
		}

		/// <summary>
		/// P mstCardIDs ("a,b,c"). The cards leave: none may be locked or in a unit. Their sale items
		/// (the master's sale_item_count, as get_item_list shows them) are added. R userCardDataList,
		/// userDeckDataList, userItemDataList.
		/// </summary>
		private static object Sale(ApiContext ctx)
		{
			UserState user = ctx.User;
			List<CardState> cards = FindOwnCards(user, ctx.Params.GetString("mstCardIDs"));
			foreach (CardState card in cards)
			{
				CheckMayLeaveList(user, card);
			}
			foreach (CardState card in cards)
			{
				GiveSaleItems(ctx.Data, user, card.MstCardId);
				user.Cards.Remove(card);
			}
			FixMainCard(user);

			Dictionary<string, object> result = DeckAndCards(ctx, user);
			result["userItemDataList"] = Views.ItemList(user);
			return result;
		}

		/// <summary>
		/// P mstCardIDs ("a,b,c"). The cards go into the album and leave the card list (the same rules as
		/// leaving). R userCardDataList, userDeckDataList.
		/// </summary>
		private static object AddAlbum(ApiContext ctx)
		{
			UserState user = ctx.User;
			List<CardState> cards = FindOwnCards(user, ctx.Params.GetString("mstCardIDs"));
			foreach (CardState card in cards)
			{
				CheckMayLeaveList(user, card);
			}
			foreach (CardState card in cards)
			{
				user.Cards.Remove(card);
				user.AlbumCards.RemoveAll(c => c.MstCardId == card.MstCardId);
				user.AlbumCards.Add(card);
			}
			FixMainCard(user);
			return DeckAndCards(ctx, user);
		}

		/// <summary>
		/// P mstCardID. Takes the card out of the album back into the card list (a card of the same id
		/// held meanwhile gets a limit break instead). R userCardDataList, userDeckDataList.
		/// </summary>
		private static object ReleaseAlbum(ApiContext ctx)
		{
			UserState user = ctx.User;
			uint mstCardId = ctx.Params.GetUInt("mstCardID");
			CardState card = user.AlbumCards.Find(c => c.MstCardId == mstCardId);
			if (card == null)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This member is not in the album.");
			}
			user.AlbumCards.Remove(card);
			CardState held = user.Cards.Find(c => c.MstCardId == mstCardId);
			if (held != null)
			{
				held.LimitBreakNum = Math.Min(ctx.Data.Setting("maxLimitBreak", 4), held.LimitBreakNum + 1);
			}
			else
			{
				card.LockFlg = false;
				user.Cards.Add(card);
			}
			return DeckAndCards(ctx, user);
		}

		/// <summary>
		/// P targetUserID, mstCardID. R cardData: the card of that player (its album too), a level 1 card
		/// of the master for targetUserID 0 (a reward's card), or mst_card_id 0 when the player does not
		/// hold it.
		/// </summary>
		private static object CardDetail(ApiContext ctx)
		{
			uint mstCardId = ctx.Params.GetUInt("mstCardID");
			if (ctx.Data.Card(mstCardId) == null)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This member does not exist.");
			}
			uint targetUserId = ctx.Params.GetUInt("targetUserID");
			Dictionary<string, object> cardData;
			if (targetUserId == 0)
			{
				CardState card = new CardState();
				card.MstCardId = mstCardId;
				card.GetTime = Json.FormatTime(ctx.Now);
				for (int i = Math.Max(1, ctx.Data.CardPersonals(mstCardId).Count); i > 0; i--)
				{
					card.PersonalValues.Add(0);
				}
				cardData = Views.Card(ctx.Data, new UserState(), card);
			}
			else
			{
				UserState target = ctx.Store.FindUser(targetUserId);
				if (target == null)
				{
					throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This player does not exist.");
				}
				CardState card = target.Cards.Find(c => c.MstCardId == mstCardId) ?? target.AlbumCards.Find(c => c.MstCardId == mstCardId);
				cardData = card != null ? Views.Card(ctx.Data, target, card) : NotHeld();
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["cardData"] = cardData;
			return result;
		}

		/// <summary>P mstCardID: turns the lock of the card over. R lock_flg (1 locked), userCardDataList.</summary>
		private static object CardLock(ApiContext ctx)
		{
			UserState user = ctx.User;
			uint mstCardId = ctx.Params.GetUInt("mstCardID");
			CardState card = user.Cards.Find(c => c.MstCardId == mstCardId);
			if (card == null)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This member is not yours.");
			}
			card.LockFlg = !card.LockFlg;
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["lock_flg"] = card.LockFlg ? 1 : 0;
			result["userCardDataList"] = Views.CardList(ctx, user);
			return result;
		}

		//=====================================================================
		// Helpers
		//=====================================================================

		private static Dictionary<string, object> DeckAndCards(ApiContext ctx, UserState user)
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["userDeckDataList"] = Views.DeckList(ctx, user);
			result["userCardDataList"] = Views.CardList(ctx, user);
			return result;
		}

		/// <summary>The player's cards of a "a,b,c" list; refused when empty, unknown or repeated.</summary>
		private static List<CardState> FindOwnCards(UserState user, string csv)
		{
			List<CardState> cards = new List<CardState>();
			foreach (string part in csv.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				uint mstCardId;
				if (!uint.TryParse(part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out mstCardId))
				{
					throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "Unknown member.");
				}
				CardState card = user.Cards.Find(c => c.MstCardId == mstCardId);
				if (card == null)
				{
					throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "A chosen member is not yours.");
				}
				if (!cards.Contains(card))
				{
					cards.Add(card);
				}
			}
			if (cards.Count == 0)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "No member was chosen.");
			}
			return cards;
		}

		/// <summary>A locked card or a card in a unit stays (the list masks them in its select mode).</summary>
		private static void CheckMayLeaveList(UserState user, CardState card)
		{
			if (card.LockFlg)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "A locked member can't leave.");
			}
			if (user.Decks.Exists(d => d.MstCardIds.Contains(card.MstCardId)))
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "A member of a unit can't leave.");
			}
		}

		/// <summary>Adds the items leaving gives: the card's get_item_list (Views.SaleItems).</summary>
		public static void GiveSaleItems(GameData data, UserState user, uint mstCardId)
		{
			foreach (object item in Views.SaleItems(data.Card(mstCardId)))
			{
				Dictionary<string, object> row = item as Dictionary<string, object>;
				Rules.AddItem(user, Json.GetUInt(row, "mst_item_id"), Json.GetInt(row, "count"));
			}
		}

		/// <summary>The home screen's card must be one the player still holds.</summary>
		private static void FixMainCard(UserState user)
		{
			if (!user.Cards.Exists(c => c.MstCardId == user.MainCardId))
			{
				user.MainCardId = user.Cards.Count > 0 ? user.Cards[0].MstCardId : 0;
			}
		}

		/// <summary>cardData of a card the player does not hold (CardStatus shows it as not owned).</summary>
		private static Dictionary<string, object> NotHeld()
		{
			Dictionary<string, object> d = new Dictionary<string, object>();
			d["mst_card_id"] = 0;
			d["user_card_id"] = 0;
			d["level"] = 0;
			d["personal_value_total"] = 0.0;
			d["personal_value_list"] = new List<object>();
			d["personal_bonus_ids"] = new List<object>();
			d["lock_flg"] = 0;
			return d;
		}
	}
}
