/*
 * A static shop flow. Each entry point sets or clears the close callback and shows the age check.
 * The chosen age type is sent to "shop/top", with a parent confirmation first for the under-16
 * type. The response shows either the over-billing warning or the shop list. Buying an item with
 * status 1 shows a limit popup instead. Otherwise Billing.BuyItem runs, and afterwards shop/top is
 * requested again with the stored age type. The close callback, age type, item list, cached
 * response and webview flag are static state shared across these steps.
 */
using Facebook.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ショップの処理を管理するクラス
/// </summary>
public class ShopManager : MonoBehaviour
{
	/// <summary>広告でショップが開く年齢確認選択肢（戦闘時）</summary>
	private enum eAgeCheckType
	{
		/// <summary>
		/// The age popup returns these values as an int. Only Age16Less (1) adds the parent
		/// confirmation step.
		/// </summary>
		None = 0,
		Age16Less = 1,	// 16歳未満
		Age16And19 = 2,	// 16歳以上20歳未満
		Age20Over = 3,	// 20歳以上
	}
	/// <summary>クローズ時実行コールバック</summary>
	private static Action m_CloseCallback = null;

	/// <summary>年齢確認チェック</summary>
	private static int m_AgeType = 0;

	/// <summary>ショップ購入リスト</summary>
	private static List<Data_ShopListParam> ShopItemList;

	/// <summary>特商法・利用規約ボタンが押下されたか</summary>
	private static bool m_DispWebViewFlg = false;

	/// <summary>
	/// 石購入履歴・明細取得API通信データ
	/// </summary>
	private static Data_ShopCheckOverBilling m_ShopData;

		/// <summary>webviewビュー表示位置</summary>
	private static readonly Vector3 WEBVIEW_SIZE_TOP = new Vector3( -477.4f, 177.6f, 0.0f );
	/// <summary>webviewビュー表示位置</summary>
	private static readonly Vector3 WEBVIEW_SIZE_BOTTOM = new Vector3( 477.6f, -185.1f, 0.0f );

	/// <summary>
	/// 戦闘画面からのショップ参照先
	/// </summary>
	/// <param name="closeCallback">クローズ時実行機能</param>
	public static void BattleOpenShop( Action closeCallback = null )
	{
		// A null argument leaves m_CloseCallback unchanged, so any previously stored callback
		// stays in effect.
		if(closeCallback != null)
		{
			m_CloseCallback = closeCallback;
		}

		AgeCheckPopup();
	}

	/// <summary>
	/// ショップを起動<br/>
	/// ※ショップを参照
	/// </summary>
	public static void OpenShop()
	{
		// The last segment of the app version decides the route. For example, "1.2.105" gives 105,
		// which is at least 100, so the external sale channel opens. "1.2.3" goes to the IAP shop.
		// A non-numeric segment makes int.Parse throw.
		string[] str_array = Configuration.GetAppVersion().Split( '.' );
		if( int.Parse( str_array[ str_array.Length - 1 ] ) >= 100 ) {	//　アプリバージョンの最終値が100以上の場合は外部決済へ遷移
			hk.com.fennera.FenneraSDKUnity.OpenFenneraSaleChannel();
			return;
		}
		OpenIAPShop();
	}

	/// <summary>
	/// ショップを起動<br/>
	/// ※ショップを参照
	/// </summary>
	public static void OpenIAPShop()
	{
		// The callback is cleared so that a callback stored by an earlier BattleOpenShop does not
		// run for this shop.
		m_CloseCallback = null;
		AgeCheckPopup();
	}

	/// <summary>
	/// 年齢確認ポップアップ表示
	/// </summary>
	private static void AgeCheckPopup()
	{
		// The stored close callback is handed to the age popup as well, so the same callback
		// reaches every popup in the flow.
		PopupManager.ShowPopupShopAgeCheck( 
						GlobalText.GetText( GlobalTextID.SHOP_AGE_CONFIRM_POPUP_TITLE ),
						AgeCheck,
						m_CloseCallback );
	}

	private static void AgeCheck( int type )
	{
		// The age type is kept so that later refetches, after a purchase or a limit warning, reuse
		// the same value.
		m_AgeType = type;

		// 保護者ポップアップ表示
		if( (int)eAgeCheckType.Age16Less == type )
		{
			ParentsConfirmPopup( type );
		}
		else
		{
			ApiCheckOverBilling( type );
		}
	}

	/// <summary>
	/// 保護者確認ポップアップ表示
	/// </summary>
	private static void ParentsConfirmPopup( int type )
	{
		PopupManager.ShowPopupCommonCustomeMessage(
			GlobalText.GetText( GlobalTextID.SHOP_MINOR_CONFIRM_POPUP_TITLE ),
			GlobalText.GetText( GlobalTextID.SHOP_MINOR_POPUP_CONTENT1 ),
			GlobalText.GetText( GlobalTextID.SHOP_MINOR_POPUP_CONTENT2 ),
			2,
			m_CloseCallback,
			() => {
				// Confirming continues to shop/top with the same age type. The stored close
				// callback is passed to this popup too.
				ApiCheckOverBilling( type ); // OKされた時
			},
			1	// デフォルトを左ボタンにする（OKにさせない）
		);
	}

	/// <summary>
	/// 石購入履歴・明細取得API：通信処理
	/// </summary>
	private static void ApiCheckOverBilling( int type )
	{
		System.Collections.Hashtable param = new System.Collections.Hashtable();
		param["userID"] = Global.UserId;
		param["deviceCd"] = Configuration.deviceCd;
		// The age type is sent with the user and device codes, and the response's OverBillingFlg
		// is then checked.
		param["ageType"] = type;

		Api.Request("shop/top", param, (object result) => {
									ApiCheckOverBlinngSuccess( result );
					}, ApiCheckOverBillingFaild, true);
	}

	/// <summary>
	/// 石購入履歴・明細取得API：通信成功後の処理
	/// </summary>
	static void ApiCheckOverBlinngSuccess( object result )
	{
		// A null result shows nothing, so the flow ends silently.
		if( result != null )
		{
			Data_ShopCheckOverBilling shopData = new Data_ShopCheckOverBilling(result);
			// The response and its item list are cached. ItemBuy and the webview and breakdown
			// popups use them to rebuild the list.
			m_ShopData = shopData;
			ShopItemList = shopData.ShopListParam;
			if( shopData != null )
			{
				// 年齢確認選択による月毎の購入金額の取得
				if( shopData.OverBillingFlg )
				{
					AgeBillingOverPopup();
				}
				// ショップリストポップアップ表示
				else
				{
					ShopListPopupOpen( shopData.ShopListParam, shopData.ShopBannerList);
				}
			}
		}
	}

	/// <summary>
	/// 石購入履歴・明細取得API：通信失敗後の処理
	/// </summary>
	static IEnumerator ApiCheckOverBillingFaild( ) {
		// The failure handler ends at once without showing anything.
		yield return null;
	}

	/// <summary>
	/// 購入上限超えの場合ポップアップ表示
	/// </summary>
	private static void AgeBillingOverPopup()
	{
		PopupManager.ShowPopupCommonConfirmMessage(
			GlobalText.GetText( GlobalTextID.SHOP_AGE_CONFIRM_BILLING_OVER_POPUP1_TITLE ),
			GlobalText.GetText( GlobalTextID.SHOP_AGE_CONFIRM_BILLING_OVER_POPUP1_CONTENT ),
			() => {
					// クローズ時コールバックを実行
					if( m_CloseCallback != null )
					{
						// Dismissing the warning only runs the stored close callback, if there is
						// one.
						m_CloseCallback();
					}
			},
			true
		);
	}

	/// <summary>
	/// 購入時に購入上限超えの場合ポップアップ表示
	/// </summary>
	private static void BuyBillingOverPopup()
	{
		PopupManager.ShowPopupCommonConfirmMessage(
			GlobalText.GetText( GlobalTextID.SHOP_AGE_CONFIRM_BILLING_OVER_POPUP2_TITLE ),
			GlobalText.GetText( GlobalTextID.SHOP_AGE_CONFIRM_BILLING_OVER_POPUP2_CONTENT ),
			() => {
				// After the limit warning, shop/top is requested again with the stored age type,
				// which reopens either the list or the warning.
				ApiCheckOverBilling( m_AgeType );
			},
			true
		);
	}

	/// <summary>
	/// 商慣使用表記
	/// </summary>
	public static void SpecifiedCommercialPopup()
	{
        // Touch input is blocked before both branches.
        ScreenManager.touchGuardEnable = true;
        System.Collections.Hashtable param = new System.Collections.Hashtable();
		param["userID"] = Global.UserId;
		
		// m_DispWebViewFlg is a toggle. When it is false, the webview is created and the flag
		// flips to true. The webview's close callback flips it back and reopens the list from the
		// cached response. When it is true, the flag flips and the webview is deleted.
		if( !m_DispWebViewFlg )
		{
			m_DispWebViewFlg = !m_DispWebViewFlg;
			SingletonMonoBehaviour<WebviewManager>.Instance.CreatePopup
				(
					WEBVIEW_SIZE_TOP, WEBVIEW_SIZE_BOTTOM, GlobalText.GetText( GlobalTextID.SHOP_SPECIFIED_POPUP_TITLE ),
					Configuration.WEBVIEW_COMMON_PATH, null, () => {
						m_DispWebViewFlg = !m_DispWebViewFlg;
						if( m_ShopData != null )
						{
							ShopListPopupOpen( m_ShopData.ShopListParam, m_ShopData.ShopBannerList);
						}
					}
				);
			// The page URL is the domain followed by the configured path, and the user ID is
			// passed as a parameter.
			SingletonMonoBehaviour<WebviewManager>.Instance.DirectLoadUrl( WebviewManager.Domain + Configuration.SPECIFIED_COMMERCIAL_WEBVIEW_URL, param );
        }
		else
		{
			m_DispWebViewFlg = !m_DispWebViewFlg;
			SingletonMonoBehaviour<WebviewManager>.Instance.Delete();
		}
	}

	/// <summary>
	/// 買い物かごを確認
	/// </summary>
	public static void SettlementPopup()
	{
        ScreenManager.touchGuardEnable = true;
        System.Collections.Hashtable param = new System.Collections.Hashtable();
		param["userID"] = Global.UserId;
		
		// This uses the same flag as SpecifiedCommercialPopup, so whichever of the two webviews is
		// open, calling either method deletes it.
		if( !m_DispWebViewFlg )
		{
			m_DispWebViewFlg = !m_DispWebViewFlg;
			SingletonMonoBehaviour<WebviewManager>.Instance.CreatePopup
				(
					WEBVIEW_SIZE_TOP, WEBVIEW_SIZE_BOTTOM, GlobalText.GetText( GlobalTextID.SHOP_SETTLEMENT_POPUP_TITLE ),
					Configuration.WEBVIEW_COMMON_PATH, null, () => {
						m_DispWebViewFlg = !m_DispWebViewFlg;

						if( m_ShopData != null )
						{
							ShopListPopupOpen( m_ShopData.ShopListParam, m_ShopData.ShopBannerList);
						}
					}
				);
			SingletonMonoBehaviour<WebviewManager>.Instance.DirectLoadUrl( WebviewManager.Domain + Configuration.SETTLEMENT_WEBVIEW_URL, param );
        }
		else
		{
			m_DispWebViewFlg = !m_DispWebViewFlg;
			SingletonMonoBehaviour<WebviewManager>.Instance.Delete();
		}
	}

	/// <summary>
	/// 搖石の内訳
	/// </summary>
	public static void StoneBreakDownPopup()
	{
		// The totals shown come from Global. Closing the popup reopens the list only when a
		// shop/top response has been cached.
		PopupManager.ShowPopupShopStoneBreakDown(
			GlobalText.GetText( GlobalTextID.SHOP_STONE_BREAKDOWN_POPUP_TITLE ),
			Global.TotalStoneCount, Global.PayStoneCount, Global.StoneCount, 
			() => {
				if( m_ShopData != null )
				{
					ShopListPopupOpen( m_ShopData.ShopListParam, m_ShopData.ShopBannerList);
				}
			}
		);
	}

	/// <summary>
	/// ショップリストポップアップ表示
	/// </summary>
	private static void ShopListPopupOpen( List<Data_ShopListParam> dataShopParamList, List<Data_ShopBanner> banerList )
	{
		// The stored close callback goes to the list popup, and ItemBuy is used as the buy handler
		// for every row.
		PopupManager.ShowPopupShopList(
			GlobalText.GetText( GlobalTextID.SHOP_LIST_POPUP_TITLE ),
			dataShopParamList,
			ItemBuy,
			banerList,
			m_CloseCallback
		);
	}

	/// <summary>
	/// 購入処理
	/// </summary>
	private static void ItemBuy(uint mstShopId, int purchaseStatus, string productID)
	{
		// Status 1 shows the limit popup and no purchase is made.
		if (purchaseStatus == 1)
		{
			BuyBillingOverPopup();
		}
		else
		{
			// The map goes from product ID to price over the cached list. A duplicate
			// StoreProductId makes Dictionary.Add throw.
			Dictionary<string, int> dictShopList = new Dictionary<string, int>();
			foreach (var item in ShopItemList)
			{
				dictShopList.Add(item.StoreProductId,item.ShopPrice);
			}
			// 購入処理
			Billing.BuyItem( mstShopId, dictShopList, productID, ( uint add_num, DataBase result ) => {
			}, ItemBuyFinishedPopup, () => {
				// ItemBuyFinishedPopup is passed as the success step. This last callback requests
				// shop/top again with the stored age type.
				ApiCheckOverBilling( m_AgeType );
			} );
		}
	}

	/// <summary>
	/// 購入成功時ポップアップ表示
	/// </summary>
	private static void ItemBuyFinishedPopup()
	{
		PopupManager.ShowPopupCommonConfirmMessage(
			GlobalText.GetText( GlobalTextID.SHOP_BILLING_SUCCESS_POPUP_TITLE ),
			GlobalText.GetText( GlobalTextID.SHOP_BILLING_SUCCESS_POPUP_CONTENT ),
			() => {
				// Confirming the success popup requests shop/top again, so the list and the
				// purchase statuses are rebuilt from fresh data.
				ApiCheckOverBilling( m_AgeType );
			},
			true
		);
	}
}
