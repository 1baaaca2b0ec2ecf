/*
 * Shows the gacha consumption popup in one of three modes: confirm use, not enough billing item,
 * or not enough item. Open forwards everything to OpenCoroutine. That coroutine resets the frame
 * to the normal layout, sets the back guard, and works out the unit word and item name from the
 * gacha type, scout data and price type. It then builds the layout for the mode, and for confirm
 * use and not enough item it waits for the item icon to load before setting the image. Only then
 * does it store the callback, activate the object and open the popup. OnClickYes marks an Enter
 * close, and OnDestroy runs the callback only in that case; OnDestroy also unloads the icon on
 * every close.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PopupGachaConsumeConfirm : PopupBase
{
	/// <summary>
	/// Starts at Close, the enum's default, so destroying the popup without pressing Yes never runs
	/// the callback.
	/// </summary>
	private eCloseType m_CloseType;
	private System.Action m_Callback;

	[SerializeField] private Text m_ContentLbl;
	[SerializeField] private GameObject m_ConsumeObj;
	[SerializeField] private GameObject m_NotBillingItemEnoughObj;
	[SerializeField] private GameObject m_NotItemEnoughObj;
	[SerializeField] private Text m_HaveItemValueLbl;
	[SerializeField] private Text m_UseItemValueLbl;
	[SerializeField] private Image m_ConsumeItemImg;
	[SerializeField] private Text m_BillingNotEnoughCountLbl;
	[SerializeField] private Text m_NotEnoughCountLbl;
	[SerializeField] private Image m_NotEnoughItemImg;
	[SerializeField] private RectTransform m_InFlame;
	[SerializeField] private RectTransform m_OutFlame;
	[SerializeField] private RectTransform m_TitleFlame;
	[SerializeField] private GameObject m_TitleTextObj;
	[SerializeField] private GameObject m_TouchScreenObj;
	[SerializeField] private UtilRawImagePattern m_FlameImagePattern;

	/// <summary>
	/// Switched off only for the billing-item shortage mode, so the background can be touched only
	/// in that mode.
	/// </summary>
	[SerializeField] private GameObject m_BackGuard;

	// アイコン画像リソース
	private Sprite m_ItemResource;
	
	// アイコン画像リソース取得用Key
	private ulong m_ItemResourceKey;

	// 大きい方 に小さい方をそろえるか(確定価格商品による、大小のちがいがある)
	private static readonly Vector3 NOTENOUGH_BILLING_ITEM_CONTENTLBL_POS = new Vector3(0.0f, 86.0f, 0.0f);
	/// <summary>
	/// These content label heights are used by the two shortage layouts. NORMAL_CONTENTLBL_POS is
	/// used by the confirm layout.
	/// </summary>
	private static readonly Vector3 NOTENOUGH_ITEM_CONTENTLBL_POS = new Vector3(0.0f, 47.0f, 0.0f);

	/// <summary>
	/// These are the normal frame sizes restored by LayoutReset; the outer and inner frames use the
	/// same size.
	/// </summary>
	private static readonly Vector2 NORMAL_OUTFRAME_SIZE = new Vector2(1056, 496);
	private static readonly Vector2 NORMAL_INFRAME_SIZE = new Vector2(1056, 496);
	private static readonly Vector3 NORMAL_TITLEFRAME_POS = new Vector3(0.0f, 219.0f, 0.0f);
	private static readonly Vector2 NORMAL_TITLEFRAME_SIZE = new Vector2(1040, 44);
	private static readonly Vector3 NORMAL_TOUCHSCREEN_POS = new Vector3(0.0f, -277f, 0.0f);
	private static readonly Vector3 NORMAL_TITLETEXT_POS = new Vector3(0.0f, 216.0f, 0.0f);
	private static readonly Vector3 NORMAL_CONTENTLBL_POS = new Vector3(0.0f, 119.0f, 0.0f);

	/// <summary>
	/// This smaller frame set is applied by SmallLayoutSet for both shortage modes. It does not
	/// include a content label position; each shortage layout sets that itself.
	/// </summary>
	private static readonly Vector3 SMALL_OUTFRAME_POS = new Vector3(0.0f, -6f, 0.0f);
	private static readonly Vector2 SMALL_OUTFRAME_SIZE = new Vector2(960, 408);
	private static readonly Vector3 SMALL_INFRAME_POS = new Vector3(0.0f, -6f, 0.0f);
	private static readonly Vector2 SMALL_INFRAME_SIZE = new Vector2(960, 408);
	private static readonly Vector3 SMALL_TITLEFRAME_POS = new Vector3(0.0f, 173.0f, 0.0f);
	private static readonly Vector2 SMALL_TITLEFRAME_SIZE = new Vector2(952, 44);
	private static readonly Vector3 SMALL_TOUCHSCREEN_POS = new Vector3(0.0f, -240f, 0.0f);
	private static readonly Vector3 SMALL_TITLETEXT_POS = new Vector3(0.0f, 170.0f, 0.0f);

	private enum eCloseType
	{
		Close,
		Enter
	}

	public enum eGachaConsumePopupType
	{
		Consume,
		NotEnoughBillingItem,
		NotEnoughItem
	}

	/// <summary>
	/// Places the count and the unit side by side; for example, 30 and "pcs" give "30pcs".
	/// </summary>
	private const string GACHA_NOTENOUGH_ITEM_COUNT_TEXT = "{0}{1}";
	/// <summary>
	/// The use count is shown at normal size and the unit in size-20 rich text; for example, 10 and
	/// "pcs" give "10&lt;size=20&gt;pcs&lt;/size&gt;".
	/// </summary>
	private const string GACHA_USE_BTN_FORMAT = "{0}<size=20>{1}</size>";

	// ガチャ処理に利用されるアイテムID
	private const int CONST_ITEMID_TYPE_CHECK_SENGOKUISHI = 1;

	/// <summary>
	/// The coroutine is started on this component, so this object must already be active when Open
	/// is called, even though OpenCoroutine activates it again later.
	/// </summary>
	public void Open(string title, eGachaConsumePopupType popupType, uint itemId, int itemUseCount, int haveItemCount, int afterItemUseCount, string countName, int gachaType, System.Action callback, string gachaName = null, int gachaCount = 0, int priceType = 0 , Data_GachaScoutListParam gachaScoutParam = null )
	{
		base.StartCoroutine (OpenCoroutine(title, popupType, itemId, itemUseCount, haveItemCount, afterItemUseCount, countName, gachaType, callback, gachaName, gachaCount, priceType, gachaScoutParam));
	}
	private IEnumerator OpenCoroutine(string title, eGachaConsumePopupType popupType, uint itemId, int itemUseCount, int haveItemCount, int afterItemUseCount, string countName, int gachaType, System.Action callback, string gachaName = null, int gachaCount = 0, int priceType = 0 , Data_GachaScoutListParam gachaScoutParam = null )
	{
		// Restores the normal frame and content label positions first, so a reused popup does not
		// keep the small layout from an earlier shortage mode.
		LayoutReset ();

		// 確定ガチャ商品購入の際は背景タッチ可能
		if (popupType == eGachaConsumePopupType.NotEnoughBillingItem)
		{
			m_BackGuard.SetActive (false);
		} 
		else
		{
			m_BackGuard.SetActive (true);
		}

		// アイテムの単位文字列
		string countHelpName = Global.GetItemUnitWord((Data_GachaList.eGachaType)gachaType);
		// パーツ交換所ガチャは単位がカードの方(実際に引く予定)になる為
		if (gachaType == (int)Data_GachaList.eGachaType.SCOUT)
		{
			// スカウトポイントの場合の単位(カード)
			if( gachaScoutParam == null )
			{
				// 石
				countHelpName = Global.GetItemUnitWord(Data_GachaList.eGachaType.PAY);
			}
			else
			{
				title = GlobalText.GetText(GlobalTextID.COMMON_EXCHANGE);
			}
		}

		// A price type of 2 overrides whichever unit was chosen above.
		if (priceType == 2)
		{
			countHelpName = GlobalText.GetText(GlobalTextID.GACHA_CONSUME_ITEM_MAI);
		}

		// アイテムの
		MasterItemData mstItemData = MasterBase<MasterItemData>.Get(itemId.ToString());
		string itemName = string.Empty;

		// EVENT and NORMAL use the special text only for the item id 1; PAY always uses the paid
		// text; a part exchange without scout data also uses the paid text.
		switch (gachaType)
		{
		// EVENT and NORMAL share the same logic: item id 1 gets its own text, and any other id
		// uses the master item name.
		case (int)Data_GachaList.eGachaType.EVENT:
			// 戦国石の場合は専用文字列を取る
			if (itemId == CONST_ITEMID_TYPE_CHECK_SENGOKUISHI)
			{
				itemName = GlobalText.GetText(GlobalTextID.COMMON_SENGOKUISHI);
			}
			else
			{
				itemName = mstItemData.ItemName;
			}
			break;
		case (int)Data_GachaList.eGachaType.NORMAL:
			// 戦国石の場合は専用文字列を取る
			if (itemId == CONST_ITEMID_TYPE_CHECK_SENGOKUISHI)
			{
				itemName = GlobalText.GetText(GlobalTextID.COMMON_SENGOKUISHI);
			}
			else
			{
				itemName = mstItemData.ItemName;
			}
			break;
		case (int)Data_GachaList.eGachaType.PAY:
			itemName = GlobalText.GetText(GlobalTextID.COMMON_PAY_SENGOKUISHI);
			break;
		case (int)Data_GachaList.eGachaType.SCOUT:
			// スカウトポイントの場合は専用文字列を取る.石を使用する
			if( gachaScoutParam == null )
			{
				itemName = GlobalText.GetText(GlobalTextID.COMMON_PAY_SENGOKUISHI);
			}
			else
			{
				itemName = mstItemData.ItemName;
			}
			break;
		default:
			itemName = mstItemData.ItemName;
			break;
		}

		// Any other popupType value skips every layout and still opens the popup after
		// LayoutReset.
		switch (popupType)
		{
		case eGachaConsumePopupType.Consume://確認
			// レイアウトをセットする
			SetConsumeLayout(mstItemData, itemName, itemUseCount, countName, gachaName, gachaType, gachaCount, haveItemCount, countHelpName, gachaScoutParam);
			// The layout is set first, and then the coroutine waits for the icon load. The
			// callback stores the sprite and its key, and OnDestroy later unloads that key.
			yield return StartCoroutine(ResourceLoad.LoadItemTexture (itemId, (key, resObj, obj) => {
				m_ItemResource = obj;
				m_ItemResourceKey = key;
			}));
			// Runs only after the load coroutine has finished, so m_ItemResource holds the sprite
			// that was just loaded.
			ImageExtension.SetSprite(m_ConsumeItemImg, m_ItemResource);
			break;
		case eGachaConsumePopupType.NotEnoughBillingItem://確定価格商品不足
			// No icon is loaded in this mode; the shortage count text is written inside the layout
			// method.
			SetNotEnoghBillingItemLayout(mstItemData, itemName, afterItemUseCount, countName);
			break;
		case eGachaConsumePopupType.NotEnoughItem://商品不足
			SetNotEnughItemLayout(mstItemData, itemName);
			yield return StartCoroutine(ResourceLoad.LoadItemTexture (itemId, (key, resObj, obj) => {
				m_ItemResource = obj;
				m_ItemResourceKey = key;
			}));
			ImageExtension.SetSprite(m_NotEnoughItemImg, m_ItemResource);
			// For example, an afterItemUseCount of 30 with countName "pcs" gives "30pcs".
			m_NotEnoughCountLbl.text = string.Format(GACHA_NOTENOUGH_ITEM_COUNT_TEXT, afterItemUseCount, countName);
			break;
		}

		// The callback is stored only after any icon load, just before the popup opens.
		m_Callback = callback;

		gameObject.SetActive( true );

		this.Open( title, this.ClosePopup );

		yield break;
	}

	/// <summary>
	/// 確認ポップアップのレイアウトにセットする
	/// </summary>
	/// <param name="_mstItemDadta">マスターアイテムデータ</param>
	/// <param name="_itemName">アイテム名</param>
	/// <param name="_itemUseCount">アイテム使用数</param>
	/// <param name="_countName">アイテムの数え方</param>
	/// <param name="_gachaName">ガチャ名</param>
	/// <param name="_gachaType">ガチャタイプ</param>
	/// <param name="_gachaCount">ガチャ回数</param>
	/// <param name="_haveItemCount">所持数</param>
	/// <param name="_countHelpName">アイテム数え方(単位)ヘルプ文字</param>
	private void SetConsumeLayout(MasterItemData _mstItemDadta, string _itemName, int _itemUseCount, string _countName, string _gachaName, 
		int _gachaType, int _gachaCount,int _haveItemCount, string _countHelpName, Data_GachaScoutListParam _gachaScoutParam)
	{
		// コンシュームオブジェを表示
		m_ConsumeObj.SetActive(true);
		// With no master data, the content label keeps whatever text it had, but the two count
		// labels below are still written.
		if (_mstItemDadta != null)
		{
			// スカウトポイントの場合(出現するカードランクを返してもらって表示文言を変更する)
			if( _gachaType == (int)Data_GachaList.eGachaType.SCOUT && _gachaScoutParam != null)
			{
				// In scout mode, the card is looked up by RewardTypeValue. The text gets the item
				// name, use count, count name, the card's rarity and its full name, instead of the
				// gacha name and count.
				MasterCardData mstCardData = MasterBase<MasterCardData>.Get(_gachaScoutParam.RewardTypeValue.ToString());
				m_ContentLbl.text = string.Format(GlobalText.GetText(GlobalTextID.GACHA_SCOUT_CONSUME_CONFIRM_POPUP_USE_ITEM), _itemName, _itemUseCount, _countName, mstCardData.CardRare, mstCardData.GetFullName());
			}
			else
			{
				// コンテンツテキスト(結果テキストの後に文字がつくのでパディング/コントロールテキストでは<space>タグがつかえない。
				m_ContentLbl.text = string.Format(GlobalText.GetText(GlobalTextID.GACHA_CONSUME_CONFIRM_POPUP_USE_ITEM), _itemName, _itemUseCount, _countName, _gachaName, _gachaCount);
			}
		}

		// アイテム所持数
		// 「個」「枚」「石」
		m_HaveItemValueLbl.text = _haveItemCount.ToString("#,0");
		// ガチャ1回使用数 (xxx隊 をもういちど読む ...個 ...個 の部分) 
		m_UseItemValueLbl.text = string.Format(GACHA_USE_BTN_FORMAT, _itemUseCount, _countHelpName);
	}

	/// <summary>
	/// 確認ポップアップのレイアウトにセットする(確定ガチャ不足用)
	/// </summary>
	/// <param name="_mstItemData">マスターアイテムデータ</param>
	/// <param name="_itemName">アイテム名</param>
	/// <param name="_afterItemUseCount">変更後の所持数</param>
	/// <param name="_countName">アイテムの単位</param>
	private void SetNotEnoghBillingItemLayout(MasterItemData _mstItemData, string _itemName, int _afterItemUseCount,string _countName)
	{
		// サイズコントロール
		SmallLayoutSet ();

		// This is set after SmallLayoutSet, which does not move the content label.
		m_ContentLbl.transform.localPosition = NOTENOUGH_BILLING_ITEM_CONTENTLBL_POS;
		// 確定ガチャ購入不足オブジェを表示
		m_NotBillingItemEnoughObj.SetActive( true );
		if (_mstItemData != null)
		{
			// コンテンツテキスト(結果テキストの後に文字がつくのでパディング/コントロールテキストでは<space>タグがつかえない)
			m_ContentLbl.text = string.Format(GlobalText.GetText(GlobalTextID.GACHA_CONSUME_CONFIRM_POPUP_NOT_BILLING_ITEM), _itemName);
		}
		// Written even when master data is null, using the count after use and the unit.
		m_BillingNotEnoughCountLbl.text =  string.Format(GlobalText.GetText(GlobalTextID.GACHA_CONSUME_CONFIRM_POPUP_NOT_BILLING_ITEM_COUNT),_afterItemUseCount,_countName);
	}

	/// <summary>
	/// 確認ポップアップのレイアウトにセットする(ガチャ用アイテム不足)
	/// </summary>
	/// <param name="_mstItemData">マスターアイテムデータ</param>
	/// <param name="_itemName">アイテム名</param>
	private void SetNotEnughItemLayout(MasterItemData _mstItemData, string _itemName)
	{
		// サイズコントロール
		SmallLayoutSet ();

		// This is set after SmallLayoutSet, which leaves the content label where LayoutReset put
		// it.
		m_ContentLbl.transform.localPosition = NOTENOUGH_ITEM_CONTENTLBL_POS;
		// ガチャ用アイテム不足オブジェを表示
		m_NotItemEnoughObj.SetActive( true );
		if (_mstItemData != null)
		{
			// 城主ガチャ石の場合は石を集めに行くテキスト表示
			if (_mstItemData.ItemId == 4)
			{
				//「＊＊＊を <color=#FFF8A0FF>戦場 で集めよう！</color>」
				// コンテンツテキスト(結果テキストの後に文字がつくのでパディング/コントロールテキストでは<space>タグがつかえない)
				m_ContentLbl.text = string.Format(GlobalText.GetText(GlobalTextID.GACHA_CONSUME_CONFIRM_POPUP_NOT_ITEM),_itemName, GlobalText.GetText(GlobalTextID.GACHA_CONSUME_CONFIRM_POPUP_GET_BATTLE));
			}
			else
			{
				// コンテンツテキスト(結果テキストの後に文字がつくのでパディング/コントロールテキストでは<space>タグがつかえない)
				//「＊＊＊を <color=#FFF8A0FF>イベントに参加して獲得しよう！</color>」
				m_ContentLbl.text = string.Format(GlobalText.GetText(GlobalTextID.GACHA_CONSUME_CONFIRM_POPUP_NOT_ITEM),_itemName, GlobalText.GetText(GlobalTextID.GACHA_CONSUME_CONFIRM_POPUP_GET_EVENT));
			}
		}
	}


	/// <summary>
	/// レイアウトリセット
	/// </summary>
	private void LayoutReset()
	{
		// The outer and inner frames go back to the origin at the normal size, and the title,
		// touch area, title text and content label go back to their normal positions.
		m_OutFlame.transform.localPosition = Vector3.zero;
		m_OutFlame.sizeDelta = NORMAL_OUTFRAME_SIZE;
		m_InFlame.transform.localPosition = Vector3.zero;
		m_InFlame.sizeDelta = NORMAL_INFRAME_SIZE;
		m_TitleFlame.transform.localPosition = NORMAL_TITLEFRAME_POS;
		m_TitleFlame.sizeDelta = NORMAL_TITLEFRAME_SIZE;
		m_TouchScreenObj.transform.localPosition = NORMAL_TOUCHSCREEN_POS;

		m_TitleTextObj.transform.localPosition = NORMAL_TITLETEXT_POS;

		m_ContentLbl.transform.localPosition = NORMAL_CONTENTLBL_POS;

		// This runs after the frame sizes change, so the frame image pattern is updated for the
		// new size.
		m_FlameImagePattern.PatternUpdate();
	}

	/// <summary>
	/// レイアウトサイズ設定
	/// </summary>
	private void SmallLayoutSet()
	{
		m_OutFlame.transform.localPosition = SMALL_OUTFRAME_POS;
		m_OutFlame.sizeDelta = SMALL_OUTFRAME_SIZE;
		m_InFlame.transform.localPosition = SMALL_INFRAME_POS;
		m_InFlame.sizeDelta = SMALL_INFRAME_SIZE;
		m_TitleFlame.transform.localPosition = SMALL_TITLEFRAME_POS;
		m_TitleFlame.sizeDelta = SMALL_TITLEFRAME_SIZE;
		m_TouchScreenObj.transform.localPosition = SMALL_TOUCHSCREEN_POS;

		m_TitleTextObj.transform.localPosition = SMALL_TITLETEXT_POS;

		// This is refreshed again after the frames shrink, just as in LayoutReset.
		m_FlameImagePattern.PatternUpdate();
	}

	public void OnClickYes()
	{
		SoundManager.PlaySE( 2u );
		m_CloseType = eCloseType.Enter;
		this.Close();
	}
	
	public void ClosePopup()
	{
		SoundManager.PlaySE( 6u );
		m_CloseType = eCloseType.Close;
		this.Close();
	}

	/// <summary>
	/// アイテム画像リソース解放
	/// </summary>
	private void ItemResourceRelease()
	{
		// Unloads the key stored by the most recent icon load.
		ResourceLoad.Unload (m_ItemResourceKey);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Only a Yes close runs the callback, with the touch guard turned on first.
		if( m_Callback != null && m_CloseType == eCloseType.Enter )
		{
			ScreenManager.touchGuardEnable = true;
			m_Callback();
		}

		// The icon is released on every close, whether or not the callback ran.
		ItemResourceRelease ();
	}
}
