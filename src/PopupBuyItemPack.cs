/*
 * Lets the player buy an item pack. The popup shows the pack's image, price and a confirm message;
 * buying either reports the buy limit or opens a consume-confirmation popup. Confirming there
 * sends a buy request, and its success callback shows a message listing every reward in the pack.
 * All text is looked up through GlobalText keys paired with the default strings declared at the
 * top.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupBuyItemPack : PopupBase
{
	private const string CONST_TEXT_KEY_BUY_TITLE = "item_pack_buy_title";
	private const string CONST_TEXT_KEY_BUY_CONFIRM_MESSAGE = "item_pack_buy_confirm_message";
	private const string CONST_TEXT_KEY_BUY_RESULT_MESSAGE = "item_pack_buy_result_message";
	private const string CONST_TEXT_KEY_BUY_LIMIT = "item_pack_buy_limit";
	private const string CONST_TEXT_KEY_ITEM_NAME = "menu_prebox_name";
	private const string CONST_TEXT_KEY_BUY_ITEM = "item_pack_buy_price";
	private const string CONST_TEXT_KEY_CONSUME_CONTENT = "common_consume_content";

	private const string CONST_DEFULT_TEXT_BUY_TITLE = "購買道具包";
	private const string CONST_DEFULT_TEXT_BUY_CONFIRM_MESSAGE = "確定購買嗎？";
	private const string CONST_DEFULT_TEXT_BUY_RESULT_MESAGE = "已領取道具。\n會直接獲得以下道具。\n<color=#ff3c3c>※若超過持有上限，則會送到禮物盒中。</color>";
	private const string CONST_DEFULT_TEXT_BUY_LIMIT = "已達購買上限，無法購買。";
	private const string CONST_DEFULT_TEXT_ITEM_NAME = "{0}　×　{1}";
	private const string CONST_DEFULT_TEXT_BUY_ITEM = "購買{0}個";
	private const string CONST_DEFULT_TEXT_CONSUME_CONTENT = "要使用{1}個{0}購買{2}嗎？";

	[Header("--道具包圖像")]
	[SerializeField]
	private Image m_ItemPackImage;
	[Header("--彈出視窗標籤")]
	[SerializeField]
	private Text m_PopupMessage;
	[Header("--按鈕標籤")]
	[SerializeField]
	private Text m_ButtonText;

	private Data_ItemPack m_DisplayItemPack;

	//------------------------------------------------------------------------------------------------------------------
	public void Open( Data_ItemPack data)
	{
		init( data);
		Open(GlobalText.GetText(CONST_TEXT_KEY_BUY_TITLE,CONST_DEFULT_TEXT_BUY_TITLE), Close);
	}

	//------------------------------------------------------------------------------------------------------------------
	private void init( Data_ItemPack data)
	{
		m_DisplayItemPack = data;

		m_PopupMessage.text = GlobalText.GetText(CONST_TEXT_KEY_BUY_CONFIRM_MESSAGE, CONST_DEFULT_TEXT_BUY_CONFIRM_MESSAGE);
		m_ButtonText.text = string.Format(GlobalText.GetText(CONST_TEXT_KEY_BUY_ITEM, CONST_DEFULT_TEXT_BUY_ITEM), m_DisplayItemPack.ItemPrice.PriceCount);
		// The sprite is assigned whenever the texture load calls back, which can be after the
		// popup is already open.
		StartCoroutine(ResourceLoad.LoadItemPackTexture(m_DisplayItemPack.MasterItemShopId, (uKey, obj, spr) =>
		{
			m_ItemPackImage.sprite = spr;
		}));
	}

	//------------------------------------------------------------------------------------------------------------------
	public void OnClickBuyButton()
	{
		// A LimitFlg of 1 blocks the purchase with a message; any other value goes on to
		// confirmation.
		if (m_DisplayItemPack.ItemBuyLimit.LimitFlg == 1)
		{
			PopupManager.ShowMessage(
			GlobalText.GetText(CONST_TEXT_KEY_BUY_TITLE, CONST_DEFULT_TEXT_BUY_TITLE),
			GlobalText.GetText(CONST_TEXT_KEY_BUY_LIMIT, CONST_DEFULT_TEXT_BUY_LIMIT),
			(System.Action close) =>
			{
				close();
			});
		}
		else
		{
			openConfirmPopup();
		}

		// This popup closes in both branches right after the next popup is requested. Later steps
		// read only m_DisplayItemPack, which is kept in this field.
		Close();
	}

	//------------------------------------------------------------------------------------------------------------------
	private void openConfirmPopup()
	{
		// In the content format, {0} is the currency name, {1} the price count and {2} the pack
		// name, matching the argument order. The item id and count are also passed separately.
		PopupManager.ShowPopupCommonConsumeConfirm(
		GlobalText.GetText(CONST_TEXT_KEY_BUY_TITLE, CONST_DEFULT_TEXT_BUY_TITLE),
		string.Format(GlobalText.GetText(CONST_TEXT_KEY_CONSUME_CONTENT, CONST_DEFULT_TEXT_CONSUME_CONTENT), getStoneName(m_DisplayItemPack.ItemPrice.PriceType), m_DisplayItemPack.ItemPrice.PriceCount, m_DisplayItemPack.ItemName),
		 getItemId(m_DisplayItemPack.ItemPrice.PriceType, m_DisplayItemPack.ItemPrice.PriceID),
		m_DisplayItemPack.ItemPrice.PriceCount,
		consumeItemPack);
	}

	//------------------------------------------------------------------------------------------------------------------
	private void consumeItemPack()
	{
		ItemShopRequest.BuyItemRequest(
		 m_DisplayItemPack.MasterItemShopId,
		 m_DisplayItemPack.ItemPrice.PriceCount,
		 () =>
		 {
			 PopupManager.ShowMessage(
			  GlobalText.GetText(CONST_TEXT_KEY_BUY_TITLE, CONST_DEFULT_TEXT_BUY_TITLE),
			  getResultString(),
			  (System.Action close) =>
			  {
				  close();
			  });
		 });
	}

	//------------------------------------------------------------------------------------------------------------------
	private string getResultString()
	{
		// Starts with the result message and a blank line, then adds one "name × count" line per
		// reward. For example, two rewards give the header followed by two lines.
		string result = GlobalText.GetText(CONST_TEXT_KEY_BUY_RESULT_MESSAGE, CONST_DEFULT_TEXT_BUY_RESULT_MESAGE) + "\n";
		for (int i = 0; i < m_DisplayItemPack.RewardItemList.Count; i++)
		{
			result += string.Format("\n" + GlobalText.GetText(CONST_TEXT_KEY_ITEM_NAME, CONST_DEFULT_TEXT_ITEM_NAME), m_DisplayItemPack.RewardItemList[i].RewardName, m_DisplayItemPack.RewardItemList[i].RewardCount);
		}
		return result;
	}

	//------------------------------------------------------------------------------------------------------------------
	private string getStoneName(Data_GachaTypeParam.ePriceType priceType)
	{
		// Only NOTPAY and PAY have a currency name. Any other price type, such as ITEM, returns an
		// empty string, which leaves {0} blank in the confirm text.
		string result = string.Empty;
		if (priceType == Data_GachaTypeParam.ePriceType.NOTPAY)
		{
			result = GlobalText.GetText(GlobalTextID.COMMON_SENGOKUISHI, string.Empty);
		}
		else if (priceType == Data_GachaTypeParam.ePriceType.PAY)
		{
			result = GlobalText.GetText(GlobalTextID.COMMON_PAY_SENGOKUISHI, string.Empty);
		}
		return result;
	}
	/// <summary>
	/// Gives the item id handed to the confirm popup. NOTPAY and PAY use the fixed ids 1 and 2,
	/// ITEM uses the pack's own price id, and any other type gives 0.
	/// </summary>
	private uint getItemId(Data_GachaTypeParam.ePriceType priceType, uint priceId)
	{
		switch (priceType)
		{
			case Data_GachaTypeParam.ePriceType.NOTPAY:
				return 1;
			case Data_GachaTypeParam.ePriceType.PAY:
				return 2;
			case Data_GachaTypeParam.ePriceType.ITEM:
				return priceId;
			default:
				return 0;
		}
	}
}
