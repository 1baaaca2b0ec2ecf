// Stand-in for the game server (not the real server): shop/* — the stone shop (data/server/shop.json) with
// the monthly spending limit of the chosen age group, the settlements of Billing's purchase check
// (getMarvItem, purchaseStart, receiptCheck, deleteSettlement, consumptionCancel), and the item packs bought
// with stones. Stones are only ever added by receiptCheck, for a started settlement whose store receipt
// names the same product and this player; the store stand-in never pays on its own.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace GameServer
{
	/// <summary>A settlement (API_McReceiptCheck): a purchase started with shop/purchaseStart.</summary>
	internal sealed class SettlementState
	{
		public ulong Id;
		public uint MstShopId;
		public string ProductId = "";
		/// <summary>API_McReceiptCheck.eSettlementStatusType: 1 started, 2 finished (receipt checked).</summary>
		public int Status = 1;
		/// <summary>API_McReceiptCheck.eProcessType: 1 buy, 2 use.</summary>
		public int ProcessType = 1;
		public int Stones;
		public string Time = "";
	}

	/// <summary>A finished purchase: counts towards the month's spending and keeps its store order id.</summary>
	internal sealed class PurchaseState
	{
		public uint MstShopId;
		public string OrderId = "";
		public int Price;
		public int Stones;
		public string Time = "";
	}

	/// <summary>Item packs bought by one player, for the daily and total limits.</summary>
	internal sealed class ItemPackBuyState
	{
		public uint MstItemShopId;
		public int Total;
		/// <summary>"yyyy-MM-dd" of the last buy; DayCount counts the buys of that day.</summary>
		public string Day = "";
		public int DayCount;
	}

	internal static class ShopEndpoints
	{
		/// <summary>API_McReceiptCheck values.</summary>
		private const int RESPONSE_NONE = (int)API_McReceiptCheck.eSettlementInfoType.None;
		private const int RESPONSE_SETTLEMENT = (int)API_McReceiptCheck.eSettlementInfoType.IsSettlement;
		private const int STATUS_START = (int)API_McReceiptCheck.eSettlementStatusType.Start;
		private const int STATUS_END = (int)API_McReceiptCheck.eSettlementStatusType.End;
		private const int PROCESS_BUY = (int)API_McReceiptCheck.eProcessType.Buy;
		private const int PROCESS_USE = (int)API_McReceiptCheck.eProcessType.Use;
		/// <summary>Data_ShopListParam.eShopPurchaseStatus.</summary>
		private const int PURCHASE_OK = (int)Data_ShopListParam.eShopPurchaseStatus.CanPurchase;
		private const int PURCHASE_OVER = (int)Data_ShopListParam.eShopPurchaseStatus.OverBillingPurchase;
		/// <summary>Billing's MC_ILLEGAL_RECEIPT_ERROR_CODE: a receipt already counted (the client drops it).</summary>
		private const int ILLEGAL_RECEIPT = 422;
		/// <summary>Data_GachaTypeParam.ePriceType of an item pack's price.</summary>
		private const int PRICE_PAY = (int)Data_GachaTypeParam.ePriceType.PAY;
		private const int PRICE_NOTPAY = (int)Data_GachaTypeParam.ePriceType.NOTPAY;
		private const int PRICE_ITEM = (int)Data_GachaTypeParam.ePriceType.ITEM;
		/// <summary>limitData.limitType.</summary>
		private const int LIMIT_DAILY = 1;
		private const int LIMIT_TOTAL = 2;

		/// <summary>Refusals (error popup).</summary>
		public const int OVER_MONTHLY_LIMIT = 210;
		public const int RECEIPT_REFUSED = 211;
		public const int NOT_ENOUGH = 212;
		public const int ITEM_PACK_LIMIT = 213;

		public static void Register(EndpointTable table)
		{
			table.Add("shop/top", Top);
			table.Add("shop/getMarvItem", GetMarvItem);
			table.Add("shop/deleteSettlement", DeleteSettlement);
			table.Add("shop/consumptionCancel", ConsumptionCancel);
			table.Add("shop/purchaseStart", PurchaseStart);
			table.Add("shop/receiptCheck", ReceiptCheck);
			table.Add("shop/itemPack", ItemPack);
			table.Add("shop/buyItem", BuyItem);
		}

		//=====================================================================
		// Data
		//=====================================================================

		public static Dictionary<string, object> ShopData(ApiContext ctx)
		{
			string path = Path.Combine(ctx.Data.ServerDir, "shop.json");
			Dictionary<string, object> root = File.Exists(path) ? Json.Deserialize(GameData.ReadText(path)) as Dictionary<string, object> : null;
			return root ?? new Dictionary<string, object>();
		}

		private static List<Dictionary<string, object>> Rows(Dictionary<string, object> shop, string key)
		{
			List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
			foreach (object item in Json.GetList(shop, key))
			{
				Dictionary<string, object> row = item as Dictionary<string, object>;
				if (row != null)
				{
					rows.Add(row);
				}
			}
			return rows;
		}

		private static Dictionary<string, object> Product(Dictionary<string, object> shop, Predicate<Dictionary<string, object>> match)
		{
			return Rows(shop, "products").Find(match);
		}

		//=====================================================================
		// Monthly limit
		//=====================================================================

		/// <summary>Spending limit of the age group in a month (0 = none).</summary>
		private static int MonthlyLimit(Dictionary<string, object> shop, int ageType)
		{
			return Json.GetInt(Json.GetObject(shop, "monthlyLimits"), ageType.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>What the player spent in the month of now.</summary>
		private static int SpentThisMonth(UserState user, DateTime now)
		{
			int total = 0;
			foreach (PurchaseState purchase in user.Purchases)
			{
				DateTime time = Json.ParseTime(purchase.Time, DateTime.MinValue);
				if (time.Year == now.Year && time.Month == now.Month)
				{
					total += purchase.Price;
				}
			}
			return total;
		}

		private static bool OverLimit(Dictionary<string, object> shop, UserState user, int price, DateTime now)
		{
			int limit = MonthlyLimit(shop, user.ShopAgeType);
			return limit > 0 && SpentThisMonth(user, now) + price > limit;
		}

		//=====================================================================
		// shop/top
		//=====================================================================

		/// <summary>
		/// P deviceCd, ageType (1 under 16, 2 16-19, 3 20 or older; kept for the purchases that follow).
		/// R overFlg (the month's spending has reached the age group's limit), shopDataList (purchaseStatus 1
		/// where a product would pass the limit), shopBannerDataList (shown now).
		/// </summary>
		private static object Top(ApiContext ctx)
		{
			UserState user = ctx.User;
			int ageType = ctx.Params.GetInt("ageType");
			Dictionary<string, object> shop = ShopData(ctx);
			if (!Json.GetObject(shop, "monthlyLimits").ContainsKey(ageType.ToString(CultureInfo.InvariantCulture)))
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "Please choose your age.");
			}
			user.ShopAgeType = ageType;
			int limit = MonthlyLimit(shop, ageType);

			List<object> products = new List<object>();
			foreach (Dictionary<string, object> row in Rows(shop, "products"))
			{
				products.Add(ProductView(shop, user, row, ctx.Now));
			}
			List<object> banners = new List<object>();
			foreach (Dictionary<string, object> row in Rows(shop, "banners"))
			{
				DateTime start = Json.ParseTime(Json.GetString(row, "start_time"), DateTime.MinValue);
				DateTime end = Json.ParseTime(Json.GetString(row, "end_time"), DateTime.MaxValue);
				if (start <= ctx.Now && ctx.Now <= end)
				{
					Dictionary<string, object> banner = new Dictionary<string, object>();
					banner["mst_shop_banner_id"] = Json.GetUInt(row, "mst_shop_banner_id");
					banner["image_file_name"] = Json.GetString(row, "image_file_name");
					banner["start_time"] = Json.GetString(row, "start_time");
					banner["end_time"] = Json.GetString(row, "end_time");
					banners.Add(banner);
				}
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["overFlg"] = limit > 0 && SpentThisMonth(user, ctx.Now) >= limit;
			result["shopDataList"] = products;
			result["shopBannerDataList"] = banners;
			result["paymentStoneCount"] = user.PayStone;
			result["freeStoneCount"] = user.FreeStone;
			return result;
		}

		/// <summary>Data_ShopListParam.</summary>
		private static Dictionary<string, object> ProductView(Dictionary<string, object> shop, UserState user, Dictionary<string, object> row, DateTime now)
		{
			int price = Json.GetInt(row, "shop_price");
			Dictionary<string, object> d = new Dictionary<string, object>();
			d["mst_shop_id"] = Json.GetUInt(row, "mst_shop_id");
			d["shop_name"] = Json.GetString(row, "shop_name");
			d["shop_sub_name"] = Json.GetString(row, "shop_sub_name");
			d["shop_price"] = price;
			d["store_product_id"] = Json.GetString(row, "store_product_id");
			d["ribbonText"] = Json.GetString(row, "ribbonText");
			d["isSale"] = Json.GetBool(row, "isSale");
			d["purchaseStatus"] = OverLimit(shop, user, price, now) ? PURCHASE_OVER : PURCHASE_OK;
			return d;
		}

		//=====================================================================
		// Settlements
		//=====================================================================

		/// <summary>
		/// P deviceCd. R responseType 1 when no settlement is open; else 3 with the latest open settlement's
		/// settlementID, status, processType and stoneCount.
		/// </summary>
		private static object GetMarvItem(ApiContext ctx)
		{
			UserState user = ctx.User;
			Dictionary<string, object> result = new Dictionary<string, object>();
			if (user.Settlements.Count == 0)
			{
				result["responseType"] = RESPONSE_NONE;
				return result;
			}
			SettlementState open = user.Settlements[user.Settlements.Count - 1];
			result["responseType"] = RESPONSE_SETTLEMENT;
			result["settlementID"] = open.Id;
			result["status"] = open.Status;
			result["processType"] = open.ProcessType;
			result["stoneCount"] = open.Stones;
			return result;
		}

		/// <summary>
		/// Closes the player's open settlements: a started purchase that never got a receipt is dropped
		/// (nothing was added for it), a finished one is already counted in the purchases.
		/// </summary>
		private static object DeleteSettlement(ApiContext ctx)
		{
			ctx.User.Settlements.Clear();
			return new Dictionary<string, object>();
		}

		/// <summary>P settlementID: cancels a stone use that did not finish (its stones are given back).</summary>
		private static object ConsumptionCancel(ApiContext ctx)
		{
			UserState user = ctx.User;
			ulong id = (ulong)ctx.Params.GetLong("settlementID");
			SettlementState settlement = user.Settlements.Find(s => s.Id == id);
			if (settlement != null)
			{
				if (settlement.ProcessType == PROCESS_USE && settlement.Status == STATUS_START)
				{
					user.FreeStone += settlement.Stones;
				}
				user.Settlements.Remove(settlement);
			}
			return new Dictionary<string, object>();
		}

		/// <summary>
		/// P deviceCd, mstShopID; or mstShopID 0 with the receipt and signature of a purchase the store paid
		/// but the server never saw (Billing's check of unfinished purchases). Opens a settlement.
		/// R settlementID; for a receipt already counted errorCode 422 and developerPayload instead.
		/// </summary>
		private static object PurchaseStart(ApiContext ctx)
		{
			UserState user = ctx.User;
			Dictionary<string, object> shop = ShopData(ctx);
			Dictionary<string, object> result = new Dictionary<string, object>();
			Dictionary<string, object> product;
			string receipt = ctx.Params.GetString("receipt");
			if (receipt.Length > 0)
			{
				Dictionary<string, object> purchase = Json.Deserialize(receipt) as Dictionary<string, object>;
				string productId = Json.GetString(purchase, "productId");
				product = Product(shop, p => Json.GetString(p, "store_product_id") == productId);
				if (product == null)
				{
					throw new ApiException(RECEIPT_REFUSED, "Shop", "This receipt names no product of the shop.");
				}
				string orderId = Json.GetString(purchase, "orderId");
				if (orderId.Length == 0 || user.Purchases.Exists(p => p.OrderId == orderId))
				{
					result["errorCode"] = ILLEGAL_RECEIPT;
					result["developerPayload"] = Json.GetString(purchase, "developerPayload");
					return result;
				}
			}
			else
			{
				uint mstShopId = ctx.Params.GetUInt("mstShopID");
				product = Product(shop, p => Json.GetUInt(p, "mst_shop_id") == mstShopId);
				if (product == null)
				{
					throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This product is not sold.");
				}
				if (OverLimit(shop, user, Json.GetInt(product, "shop_price"), ctx.Now))
				{
					throw new ApiException(OVER_MONTHLY_LIMIT, "Shop", "This purchase would pass this month's spending limit.");
				}
			}
			SettlementState settlement = new SettlementState();
			// Per player; Billing keeps it as text and reads it back with uint.Parse.
			settlement.Id = user.NextSettlementNo++;
			settlement.MstShopId = Json.GetUInt(product, "mst_shop_id");
			settlement.ProductId = Json.GetString(product, "store_product_id");
			settlement.Status = STATUS_START;
			settlement.ProcessType = PROCESS_BUY;
			settlement.Stones = Json.GetInt(product, "stones");
			settlement.Time = Json.FormatTime(ctx.Now);
			user.Settlements.Add(settlement);
			result["settlementID"] = settlement.Id;
			return result;
		}

		/// <summary>
		/// P deviceCd, productID, settlementID, receipt (the store's purchase JSON), signature. The receipt
		/// must be for this settlement's product, paid (purchaseState 0), for this player (developerPayload)
		/// and not counted before (orderId). Adds the product's paid stones, finishes the settlement and
		/// records the purchase. R ShopData (Data_ShopListParam) and the stone counts.
		/// </summary>
		private static object ReceiptCheck(ApiContext ctx)
		{
			UserState user = ctx.User;
			Dictionary<string, object> shop = ShopData(ctx);
			ulong id = (ulong)ctx.Params.GetLong("settlementID");
			string productId = ctx.Params.GetString("productID");
			SettlementState settlement = user.Settlements.Find(s => s.Id == id);
			Dictionary<string, object> purchase = Json.Deserialize(ctx.Params.GetString("receipt")) as Dictionary<string, object>;
			string orderId = Json.GetString(purchase, "orderId");
			bool valid = settlement != null && settlement.Status == STATUS_START && settlement.ProcessType == PROCESS_BUY
				&& settlement.ProductId == productId
				&& purchase != null && Json.GetString(purchase, "productId") == productId
				&& Json.GetInt(purchase, "purchaseState", -1) == 0
				&& Json.GetString(purchase, "developerPayload") == user.UserId.ToString(CultureInfo.InvariantCulture)
				&& orderId.Length > 0 && !user.Purchases.Exists(p => p.OrderId == orderId)
				&& ctx.Params.GetString("signature").Length > 0;
			Dictionary<string, object> product = valid ? Product(shop, p => Json.GetUInt(p, "mst_shop_id") == settlement.MstShopId) : null;
			if (product == null)
			{
				throw new ApiException(RECEIPT_REFUSED, "Shop", "The purchase could not be confirmed.");
			}

			user.PayStone += settlement.Stones;
			settlement.Status = STATUS_END;
			PurchaseState record = new PurchaseState();
			record.MstShopId = settlement.MstShopId;
			record.OrderId = orderId;
			record.Price = Json.GetInt(product, "shop_price");
			record.Stones = settlement.Stones;
			record.Time = Json.FormatTime(ctx.Now);
			user.Purchases.Add(record);

			Dictionary<string, object> result = new Dictionary<string, object>();
			result["ShopData"] = ProductView(shop, user, product, ctx.Now);
			result["paymentStoneCount"] = user.PayStone;
			result["freeStoneCount"] = user.FreeStone;
			return result;
		}

		//=====================================================================
		// Item packs
		//=====================================================================

		private static Dictionary<string, object> FindItemPack(ApiContext ctx, uint mstItemShopId)
		{
			Dictionary<string, object> pack = Rows(ShopData(ctx), "itemPacks").Find(p => Json.GetUInt(p, "mstItemShopID") == mstItemShopId);
			if (pack == null
				|| Json.ParseTime(Json.GetString(pack, "startTime"), DateTime.MinValue) > ctx.Now
				|| Json.ParseTime(Json.GetString(pack, "endTime"), DateTime.MaxValue) < ctx.Now)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This item pack is not sold now.");
			}
			return pack;
		}

		/// <summary>Packs the player bought (today for a daily limit, in all otherwise).</summary>
		private static int BuyCount(UserState user, Dictionary<string, object> pack, DateTime now)
		{
			ItemPackBuyState buys = user.ItemPackBuys.Find(b => b.MstItemShopId == Json.GetUInt(pack, "mstItemShopID"));
			if (buys == null)
			{
				return 0;
			}
			int type = Json.GetInt(Json.GetObject(pack, "limitData"), "limitType");
			if (type == LIMIT_DAILY)
			{
				return buys.Day == now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) ? buys.DayCount : 0;
			}
			return buys.Total;
		}

		private static bool LimitReached(UserState user, Dictionary<string, object> pack, DateTime now)
		{
			Dictionary<string, object> limit = Json.GetObject(pack, "limitData");
			int type = Json.GetInt(limit, "limitType");
			return (type == LIMIT_DAILY || type == LIMIT_TOTAL) && BuyCount(user, pack, now) >= Json.GetInt(limit, "limitCount");
		}

		/// <summary>
		/// Takes a price (Data_GachaTypeParam.ePriceType): paid stones only (0), any stones with the free
		/// ones first (1), or count of the item itemId (2). False, and nothing taken, when the player has
		/// too few or the price type is unknown. Gacha draws use it too.
		/// </summary>
		public static bool TakePrice(UserState user, int priceType, uint itemId, int count)
		{
			if (priceType == PRICE_PAY)
			{
				if (user.PayStone < count)
				{
					return false;
				}
				user.PayStone -= count;
				return true;
			}
			if (priceType == PRICE_NOTPAY)
			{
				return Rules.SpendStones(user, count);
			}
			if (priceType == PRICE_ITEM && Rules.ItemCount(user, itemId) >= count)
			{
				Rules.AddItem(user, itemId, -count);
				return true;
			}
			return false;
		}

		/// <summary>
		/// P mstItemShopID. R Data_ItemPack: mstItemShopID, itemName, description, rewardItemList, priceData,
		/// limitData (with this player's buyCount and limitFlg 1 when the limit is reached), startTime,
		/// endTime, image.
		/// </summary>
		private static object ItemPack(ApiContext ctx)
		{
			UserState user = ctx.User;
			Dictionary<string, object> pack = FindItemPack(ctx, ctx.Params.GetUInt("mstItemShopID"));
			Dictionary<string, object> limitRow = Json.GetObject(pack, "limitData");
			Dictionary<string, object> limit = new Dictionary<string, object>();
			limit["limitType"] = Json.GetInt(limitRow, "limitType");
			limit["limitCount"] = Json.GetInt(limitRow, "limitCount");
			limit["buyCount"] = BuyCount(user, pack, ctx.Now);
			limit["limitFlg"] = LimitReached(user, pack, ctx.Now) ? 1 : 0;

			Dictionary<string, object> result = new Dictionary<string, object>();
			result["mstItemShopID"] = Json.GetUInt(pack, "mstItemShopID");
			result["itemName"] = Json.GetString(pack, "itemName");
			result["description"] = Json.GetString(pack, "description");
			result["rewardItemList"] = Json.GetList(pack, "rewardItemList");
			result["priceData"] = Json.GetObject(pack, "priceData");
			result["limitData"] = limit;
			result["startTime"] = Json.GetString(pack, "startTime");
			result["endTime"] = Json.GetString(pack, "endTime");
			result["image"] = Json.GetString(pack, "image");
			return result;
		}

		/// <summary>
		/// P mstItemShopID. Checks the limit, takes the price (paid stones, any stones with the free ones
		/// first, or the item priceID), gives the rewards, counts the buy. R the player's items and stones.
		/// </summary>
		private static object BuyItem(ApiContext ctx)
		{
			UserState user = ctx.User;
			Dictionary<string, object> pack = FindItemPack(ctx, ctx.Params.GetUInt("mstItemShopID"));
			if (LimitReached(user, pack, ctx.Now))
			{
				throw new ApiException(ITEM_PACK_LIMIT, "Item pack", "You have bought as many of this pack as you can.");
			}
			Dictionary<string, object> price = Json.GetObject(pack, "priceData");
			if (!TakePrice(user, Json.GetInt(price, "priceType"), Json.GetUInt(price, "priceID"), Json.GetInt(price, "priceCount")))
			{
				throw new ApiException(NOT_ENOUGH, "Item pack", "You don't have enough to buy this pack.");
			}

			foreach (object item in Json.GetList(pack, "rewardItemList"))
			{
				Dictionary<string, object> reward = item as Dictionary<string, object>;
				BattleEndpoints.GiveReward(ctx, user, Json.GetInt(reward, "rewardType"), Json.GetUInt(reward, "rewardID"), Json.GetInt(reward, "rewardCount"));
			}

			uint packId = Json.GetUInt(pack, "mstItemShopID");
			ItemPackBuyState buys = user.ItemPackBuys.Find(b => b.MstItemShopId == packId);
			if (buys == null)
			{
				buys = new ItemPackBuyState();
				buys.MstItemShopId = packId;
				user.ItemPackBuys.Add(buys);
			}
			string today = ctx.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
			if (buys.Day != today)
			{
				buys.Day = today;
				buys.DayCount = 0;
			}
			buys.DayCount++;
			buys.Total++;

			Dictionary<string, object> result = new Dictionary<string, object>();
			Views.AddUserGameData(result, ctx, user);
			return result;
		}
	}
}
