// Stand-in for the game server (not the real server): common/recovery — BP or SP recovered with stones
// (data/server/shop.json recoveryStonePrice; fills to the maximum) or with an item of the master (a BP or
// SP item adds its item_value, BP past the maximum going to additional BP; a gold recovery item fills up).
using System;
using System.Collections.Generic;

namespace GameServer
{
	internal static class RecoveryEndpoints
	{
		/// <summary>Configuration.ePointType.</summary>
		private const int POINT_BP = (int)Configuration.ePointType.BP;
		private const int POINT_SP = (int)Configuration.ePointType.SP;
		/// <summary>recoveryItemType sent by PopupRecovery.</summary>
		private const int BY_STONE = 1;
		private const int BY_ITEM = 2;
		/// <summary>MasterItemData.eItemType of the recovery items.</summary>
		private const int ITEM_BP = (int)MasterItemData.eItemType.BP;
		private const int ITEM_SP = (int)MasterItemData.eItemType.SP;
		private const int ITEM_GOLD_BP = (int)MasterItemData.eItemType.GOLD_BP_RECOVERY;
		private const int ITEM_GOLD_SP = (int)MasterItemData.eItemType.GOLD_SP_RECOVERY;

		/// <summary>Text key (menu_text.csv) of the message shown after a recovery; {0} is BP or SP.</summary>
		private const string MESSAGE_KEY = "common_stamina_recovery_done";

		public const int NOT_ENOUGH = 220;

		public static void Register(EndpointTable table)
		{
			table.Add("common/recovery", Recovery);
		}

		/// <summary>
		/// P recoveryType (0 BP, 1 SP), mstItemID, recoveryItemType (1 stone, 2 item). Takes the stones or
		/// one item and recovers. R recoveryValue (BP: regular plus additional BP after the recovery; SP: SP
		/// after it), popupMessageKey.
		/// </summary>
		private static object Recovery(ApiContext ctx)
		{
			UserState user = ctx.User;
			GameData data = ctx.Data;
			int pointType = ctx.Params.GetInt("recoveryType");
			int byType = ctx.Params.GetInt("recoveryItemType");
			if (pointType != POINT_BP && pointType != POINT_SP)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "Unknown recovery type.");
			}

			int max = pointType == POINT_BP ? data.MaxBp(user.Level) : data.MaxSp(user.Level);
			int current = pointType == POINT_BP ? Rules.CurrentBp(data, user, ctx.Now) : Rules.CurrentSp(data, user, ctx.Now);
			int after;
			if (byType == BY_STONE)
			{
				int price = Json.GetInt(ShopEndpoints.ShopData(ctx), "recoveryStonePrice", 1);
				if (!Rules.SpendStones(user, price))
				{
					throw new ApiException(NOT_ENOUGH, "Recovery", "You don't have enough stones.");
				}
				after = Math.Max(current, max);
			}
			else if (byType == BY_ITEM)
			{
				uint itemId = ctx.Params.GetUInt("mstItemID");
				Dictionary<string, object> item = data.Item(itemId);
				int itemType = Json.GetInt(item, "item_type", -1);
				bool fits = pointType == POINT_BP ? itemType == ITEM_BP || itemType == ITEM_GOLD_BP : itemType == ITEM_SP || itemType == ITEM_GOLD_SP;
				if (item == null || !fits)
				{
					throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This item does not recover " + (pointType == POINT_BP ? "BP." : "SP."));
				}
				if (Rules.ItemCount(user, itemId) < 1)
				{
					throw new ApiException(NOT_ENOUGH, "Recovery", "You have no " + Json.GetString(item, "item_name") + " left.");
				}
				Rules.AddItem(user, itemId, -1);
				after = itemType == ITEM_GOLD_BP || itemType == ITEM_GOLD_SP ? Math.Max(current, max) : current + Json.GetInt(item, "item_value");
			}
			else
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "Unknown recovery item type.");
			}

			int recoveryValue;
			if (pointType == POINT_BP)
			{
				// BP past the maximum is kept as additional BP, up to its own maximum.
				int extra = Math.Max(0, after - max);
				user.AdditionalBp = Math.Min(data.Setting("maxAdditionalBp", 100), user.AdditionalBp + extra);
				user.BpFullTime = FullTime(Math.Min(after, max), max, data.Setting("bpRecoverSeconds", 180), ctx.Now);
				recoveryValue = Rules.CurrentBp(data, user, ctx.Now) + user.AdditionalBp;
			}
			else
			{
				user.SpFullTime = FullTime(Math.Min(after, max), max, data.Setting("spRecoverSeconds", 180), ctx.Now);
				recoveryValue = Rules.CurrentSp(data, user, ctx.Now);
			}

			Dictionary<string, object> result = new Dictionary<string, object>();
			result["recoveryValue"] = recoveryValue;
			result["popupMessageKey"] = MESSAGE_KEY;
			result["userItemDataList"] = Views.ItemList(user);
			result["paymentStoneCount"] = user.PayStone;
			result["freeStoneCount"] = user.FreeStone;
			return result;
		}

		/// <summary>Time at which a point standing at value fills up again ("" when full).</summary>
		private static string FullTime(int value, int max, int recoverSeconds, DateTime now)
		{
			return value >= max ? string.Empty : Json.FormatTime(now.AddSeconds((max - value) * (double)recoverSeconds));
		}
	}
}
