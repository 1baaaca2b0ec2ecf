/*
 * One row in the shop list. Init copies the shop ID, product ID and purchase status from a
 * Data_ShopListParam and fills in the image, name, campaign ribbon, bonus label and price. It also
 * stores the buy callback. OnBuyItem, wired to the buy button, passes those three stored values
 * back to that callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ショップのリストの中に動的に生成されるショップの個別Item
/// </summary>
public class ShopItem : MonoBehaviour
{
	/// <summary>商品画像オブジェクト</summary>
	[SerializeField]
	private Image m_ItemImg = null;

	/// <summary>商品名ラベル</summary>
	[SerializeField]
	private Text m_ItemNameLbl = null;

	/// <summary>キャンペーン表示オブジェクト</summary>
	[SerializeField]
	private GameObject m_ItemCampaignObj = null;

	/// <summary>キャンペーン表示ラベル</summary>
	[SerializeField]
	private Text m_ItemCampaignDispLbl = null;

	/// <summary>購入額ラベル</summary>
	[SerializeField]
	private Text m_ItemValLbl = null;

	/// <summary>ボーナスの個数ラベル</summary>
	[SerializeField]
	private Text m_ItemBonusCountLbl = null;
	
	/// <summary>ラベル背景のアウトライン</summary>
	[SerializeField]
	private CircleOutline m_ItemValOutLine = null;
	
	/// <summary>金額フォーマット文言</summary>
	private const string YEN_FORMAT = "<size=24>NTD</size>{0:#,#}";

	/// <summary>デフォルト金額背景円のアウトラインカラー</summary>
	private static readonly Color32 ITEM_OUTLINE_DEF_COLOR = new Color32(246, 156, 0, 255);
	/// <summary>キャンペーン付き金額背景円のアウトラインカラー</summary>
	private static readonly Color32 ITEM_OUTLINE_CAMPAIGN_COLOR = new Color32(0, 209, 39, 255);

	/// <summary>購入ボタン押下時の処理</summary>
	private Action<uint,int,string> m_OnBuyClickCallback = null;
	/// <summary>マスタテーブルのショップID？</summary>
	private uint m_MstShopId = 0;
	/// <summary>
	/// The store product ID, passed back on purchase so the billing code can identify the item.
	/// </summary>
	private string m_ProductID = "";
	/// <summary>
	/// The purchase status as an int. ShopManager.ItemBuy treats 1 as the purchase limit having
	/// been reached.
	/// </summary>
	private int m_PurchaseStatus = 0;
	/// <summary>
	/// 個別ショップアイテム初期化
	/// </summary>
	/// <param name="index">リスト上のインデックス</param>
	/// <param name="shopListParam">ショップ一覧通信データ</param>
	/// <param name="thumnail">商品(注文書)サムネイル画像</param>
	/// <param name="onBuyCallback">購入処理用コールバック</param>
	public void Init( int index, Data_ShopListParam shopListParam, Sprite thumnail, Action<uint, int, string> onBuyCallback )
	{
		m_MstShopId = shopListParam.MstShopId;
		m_ProductID = shopListParam.StoreProductId;
		m_PurchaseStatus = (int)shopListParam.PurchaseStatus;
		// サムネイル画像
		m_ItemImg.SetSprite( thumnail );

		// 商品名
		m_ItemNameLbl.text = shopListParam.ShopName;

		// The outline is reset to the default orange first, so a row without a campaign never
		// keeps the green colour.
		m_ItemValOutLine.SetColor( ITEM_OUTLINE_DEF_COLOR );
		// キャンペーン表示ラベル
		if( !string.IsNullOrEmpty( shopListParam.RibbonText ) ) {
			// A non-empty ribbon text shows the campaign object and switches the price outline to
			// green.
			m_ItemCampaignObj.SetActive( true );
			m_ItemCampaignDispLbl.text = shopListParam.RibbonText;
			
			m_ItemValOutLine.SetColor( ITEM_OUTLINE_CAMPAIGN_COLOR );
		}
		else {
			m_ItemCampaignObj.SetActive( false );
		}
		
		// ボーナスの個数ラベル
		if( !string.IsNullOrEmpty(shopListParam.ShopSubName) )
		{
			// The bonus label is shown only when ShopSubName has text.
			m_ItemBonusCountLbl.gameObject.SetActive(true);
			m_ItemBonusCountLbl.text = shopListParam.ShopSubName;
		}
		else
		{
			m_ItemBonusCountLbl.gameObject.SetActive(false);
		}

		//金額欄
		m_ItemValLbl.text = string.Format(YEN_FORMAT, shopListParam.ShopPrice);
		m_OnBuyClickCallback = onBuyCallback;
	}

	/// <summary>
	/// 購入ボタンの検知
	/// </summary>
	public void OnBuyItem()
	{
		// If Init was never called, no callback is stored and a click does nothing.
		if (m_OnBuyClickCallback != null)
		{
			m_OnBuyClickCallback( m_MstShopId, m_PurchaseStatus, m_ProductID );
		}
	}
}
