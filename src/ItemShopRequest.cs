/*
 * Static helpers for the item shop API: one fetches a pack's details and wraps the result in
 * Data_ItemPack, and the other buys a pack.
 */
using System.Collections;
using UnityEngine;

public class ItemShopRequest
{
	/// <summary>
	/// 商品情報をもらうためのAPI通信
	/// </summary>
	/// <param name="success">APIの成功時に呼び出すDelegate</param>
	public static void ItemPackRequest(int itemPackId, System.Action<object> success = null, System.Action failed = null)
	{
		var request = new Hashtable();
		request["mstItemShopID"] = itemPackId;
		Api.Request(
			"shop/itemPack",
			request,
			result =>
			{
				var itemPack = new Data_ItemPack(result);
				success?.Invoke(itemPack);
			},
			() =>
			{
				failed?.Invoke();
				return null;
			}
		);
	}

	/// <summary>
	/// 商品を購入可能かどうか判定するAPI通信
	/// </summary>
	/// <param name="success">APIの成功時に呼び出すDelegate</param>
	public static void BuyItemRequest(int itemPackId, int itemPriceCount, System.Action success = null, System.Action failed = null)
	{
		// The buyItem request is sent only from the callback passed to Billing.UseBillingItem,
		// which receives the price as a count. The outcome of that request reaches the caller's
		// delegates.
		Billing.UseBillingItem((uint)itemPriceCount,
		() =>
		{
			var request = new Hashtable();
			request["mstItemShopID"] = itemPackId;
			Api.Request(
				"shop/buyItem",
				request,
				_ =>
				{
					success?.Invoke();
				},
				() =>
				{
					failed?.Invoke();
					return null;
				}
			);
		});
	}
}
