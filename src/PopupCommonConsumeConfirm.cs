/*
 * Asks the player to confirm spending a count of stones or items, or reports a shortage instead.
 * Open hands everything to init, which reads the item's master data and subtracts the owned amount
 * from the requested count. It then picks one of three views: a stone shortage with a shop button,
 * an item shortage, or a confirm view with the cost and the amount held. The confirm and
 * item-shortage views become visible only once the item sprite finishes loading. Consuming,
 * closing and going to the shop each close the popup, and only the first two run a callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 課金確認ポップアップ
/// </summary>
public class PopupCommonConsumeConfirm : PopupBase
{
	//val
	private const string CONST_TEXT_KEY_USER_ITEM                 = "common_use_multi_item";
  	private const string CONST_TEXT_KEY_STONE_SHORTAGE_MESSAGE    = "gacha_consume_confirm_popup_not_billing_item";
	private const string CONST_TEXT_KEY_ITEM_SHORTAGE_MESSAGE     = "gacha_consume_confirm_popup_not_item";
 	private const string CONST_TEXT_KEY_COMMON_UNIT               = "common_item_count_ko";

	//default text
	private const string CONST_DEAULT_TEXT_USER_ITEM              = "<size=30>使用</size>{0}<size=20>個</size>";
	/// <summary>
	/// Default formats passed with the keys above to GlobalText.GetText; {0} is the count or the
	/// stone or item name, and the stone message uses it twice.
	/// </summary>
	private const string CONST_DEAULT_TEXT_STONE_SHORTAGE_MESSAGE = "{0}不足。\n要至商店購買{0}嗎？";
	private const string CONST_DEAULT_TEXT_ITEM_SHORTAGE_MESSAGE  = "{0}不足。";
	private const string CONST_DEAULT_TEXT_COMMON_UNIT            = "{0}個";

	//---------------------------------------------------------+
	// params Label
	//---------------------------------------------------------+
	[Header ("--標籤")]
	[SerializeField]
	private Text m_CommonMessageText;
 
	//---------------------------------------------------------+
	// params Counsume Item
	//---------------------------------------------------------+
	[Header ("--使用道具")]
	[SerializeField]
	private GameObject m_ConsumeObject;
	[SerializeField]
	private Image m_ItemImage;
	[SerializeField]
	private Text m_ConsumeCountText;
	[SerializeField]
	private Text m_UserPossessionCountText;

	//---------------------------------------------------------+
	// params Stone shortage
	//---------------------------------------------------------+
	[Header ("--石不足時")]
	[SerializeField]
	private GameObject m_StoneShortageObject;
	[SerializeField]
	private Text m_StoneShortageCountText;

	//---------------------------------------------------------+
	// params Item shortage
	//---------------------------------------------------------+
	[Header ("--道具不足時")]
	[SerializeField]
	private GameObject m_ItemShortageObject;
	[SerializeField]
	private Text m_ItemShortagCountText;
	[SerializeField]
	private Image m_ItemShortagImage;

	//---------------------------------------------------------+
	// val
	//---------------------------------------------------------+
	private MasterItemData m_CounsumeItemData;
	/// <summary>
	/// The consume callback runs before closing when the consume button is pressed; the close
	/// callback runs from OnClose, which is also the window's own close action.
	/// </summary>
	private System.Action m_ConsumeCallback = null;
	private System.Action m_CloseCallback = null;

	//---------------------------------------------------------+
	// Open
	//---------------------------------------------------------+
	public void Open (
		string title,
		string content,    //content - コンテンツ文章         　石以外を消費するコンテンツ向け
		uint itemId,
		int  consumeCount,                                   //　使用数
		System.Action consumeCallback, //　使用確認後コールバック
		System.Action closeCallback    //  閉じる時のコールバック   
	)
	{
		// init builds the chosen view before the base Open, and closing the window goes through
		// OnClose, so it runs the close callback too.
		init ( content, itemId, consumeCount, consumeCallback, closeCallback );
		Open( title, () => { OnClose(); });
	}
	
	//---------------------------------------------------------+
	// init
	//---------------------------------------------------------+
	void init ( string content, uint itemId, int consumeCount, System.Action consumeCallback, System.Action closeCallback )
	{
		// The shortage is the requested count minus the amount held. Requesting 5 with 3 held
		// gives 2 and a shortage view showing 2, while requesting 3 with 5 held gives -2 and the
		// confirm view. Exactly enough counts as enough.
		this.m_ConsumeCallback = consumeCallback;
		this.m_CloseCallback = closeCallback;

		//★消費アイテム情報の取得
		m_CounsumeItemData = MasterBase<MasterItemData>.Get( itemId.ToString() );

		// ★ゲーム内ユーザーの所持石数取得(使用量が使用できる数より、少ない場合エラー表示)
		int itemCount = consumeCount - getItemCount();

		// 使用数が使用できる数より多い場合　⇒　道具がたらないエラー
 		if (itemCount > 0 )
		{
			// ★★　消費する金額が　有償石　, 無償石の場合　⇒ 石不足エラー
			if (m_CounsumeItemData.ItemType == 0 
			    || m_CounsumeItemData.ItemType == 1)
			{
				// Item types 0 and 1 are the stone types named by getStoneName; every other type
				// gets the item shortage view.
				showStoneShortage( itemCount );
			}
			else
			{
				showItemShortage( itemCount );
			}	
		}
		// ★★使用量が使用できる以下の場合は確認画面を表示
		else
		{	
			// The confirm view shows the requested count, not the difference.
			showConfirm( consumeCount, content );
		}	
	
	}

	void showConfirm( int count, string content )
	{
		//------------文言表示------------
		m_CommonMessageText.text = content;
 
		//------------消費道具表示------------
		//消費石数表示
		m_ConsumeCountText.text = string.Format( GlobalText.GetText( CONST_TEXT_KEY_USER_ITEM, CONST_DEAULT_TEXT_USER_ITEM ), count ); 
		//所持石数表示
		m_UserPossessionCountText.text = getItemCount().ToString();
	
		//------------カウンセルコンテンツ画像取得------------
		StartCoroutine( ResourceLoad.LoadItemTexture( m_CounsumeItemData.ItemResourceId, (uKey, obj, spr ) => { 
			//------------カウンセルコンテンツ画像設定 & 消費道具表示------------
			m_ItemImage.SetSprite( spr );
			// The consume panel appears only after the sprite arrives, so it stays hidden while
			// the image loads.
			m_ConsumeObject.SetActive( true );
		}));
	}
	
	/// <summary>
	/// Unlike the other views, this one appears at once and has no item image; its message names
	/// the stone type.
	/// </summary>
	void showStoneShortage( int shortageCount )
	{
		//------------文言表示------------
       	//「石が足りません。商店で購入しますか？」と表示する
		m_CommonMessageText.text = string.Format( GlobalText.GetText( CONST_TEXT_KEY_STONE_SHORTAGE_MESSAGE, CONST_DEAULT_TEXT_STONE_SHORTAGE_MESSAGE ), getStoneName() );

		//------------石不足数値設定------------
		m_StoneShortageCountText.text = string.Format( GlobalText.GetText( CONST_TEXT_KEY_COMMON_UNIT, CONST_DEAULT_TEXT_COMMON_UNIT ), shortageCount );
		
		//------------石不足表示------------
		m_StoneShortageObject.SetActive( true );
	}
	
	void showItemShortage( int shortageCount )
	{
		//------------文言表示------------
      	//「道具が足りません。」と表示する
		m_CommonMessageText.text = string.Format( GlobalText.GetText( CONST_TEXT_KEY_ITEM_SHORTAGE_MESSAGE, CONST_DEAULT_TEXT_ITEM_SHORTAGE_MESSAGE ), m_CounsumeItemData.ItemName );

		//------------アイテム不足数値設定------------
		m_ItemShortagCountText.text = string.Format( GlobalText.GetText( CONST_TEXT_KEY_COMMON_UNIT, CONST_DEAULT_TEXT_COMMON_UNIT ), shortageCount );

		//------------カウンセルコンテンツ画像取得------------
		StartCoroutine( ResourceLoad.LoadItemTexture( m_CounsumeItemData.ItemResourceId, (uKey, obj, spr ) => { 
			//------------カウンセルコンテンツ画像設定 & アイテム不足表示------------
			m_ItemShortagImage.SetSprite( spr );
			// As in the confirm view, the item-shortage panel appears only once the sprite has
			// loaded.
			m_ItemShortageObject.SetActive( true );
		}));
	}

	//---------------------------------------------------------+
	// OnClickConsumeButton
	//---------------------------------------------------------+
	public void OnClickConsumeButton()
	{
		if ( m_ConsumeCallback != null )
		{
			m_ConsumeCallback();
		}	
		Close();
	}

	//---------------------------------------------------------+
	// OnClose
	//---------------------------------------------------------+
	public void OnClose()
	{
		if ( m_CloseCallback != null )
		{
			m_CloseCallback();
		}	
		Close();
	}
	
	//---------------------------------------------------------+
	// OnShopButton
	//---------------------------------------------------------+
	public void OnShopButton()
	{
		// Goes to the shop without running either callback.
		ShopManager.OpenShop();
		Close();
	}
	
	//---------------------------------------------------------+
	// private method
	//---------------------------------------------------------+
	string getStoneName()
	{
		// Stays empty for item types other than 0 and 1, which init never passes here.
		string  stoneName = String.Empty;
		if( m_CounsumeItemData.ItemType == 0 ){
			stoneName = GlobalText.GetText( GlobalTextID.COMMON_PAY_SENGOKUISHI );
		}else if ( m_CounsumeItemData.ItemType == 1 ){
			stoneName = GlobalText.GetText( GlobalTextID.COMMON_SENGOKUISHI );
		}
		return stoneName;	
	}

	/// <summary>
	/// Owned amount by type: PURCHASE_FREE reads the total stone count, PURCHASE the paid stone
	/// count, and any other type the user's stock of this item id.
	/// </summary>
	int getItemCount()
	{
		//消費量が使用できる数を超える場合、エラー表示
		switch ( (MasterItemData.eItemType)m_CounsumeItemData.ItemType ) {
			case MasterItemData.eItemType.PURCHASE_FREE:
				return Global.TotalStoneCount;
			case MasterItemData.eItemType.PURCHASE:
				return Global.PayStoneCount;
			default:
				return Global.GetUserItemCount(m_CounsumeItemData.ItemId);
		}
	}
}
