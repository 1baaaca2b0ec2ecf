/*
 * Shows one helper player's entry in a co-op raid list: the first card of their deck, name, level,
 * total deck power and friend status. Init must be called for each entry; the card thumbnail is
 * created from a prefab on first use and reused after that.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuCoopRaidHelpItem : MonoBehaviour
{
	[SerializeField]
	private GameObject m_CardThumPre;

	[SerializeField]
	private GameObject m_CardParent;

	[SerializeField]
	private Text m_UserName;

	[SerializeField]
	private Text m_UserLv;

	[SerializeField]
	private Text m_UserPower;

	[SerializeField]
	private Image m_FriendImage;

	[SerializeField]
	private GameObject m_MutualObj;

	[SerializeField]
	private MenuButtonContents m_button;

	[SerializeField]
	private Sprite[] m_FriendImages;

	private BattleCardThum _cardThum;

	/// <summary>
	/// Instantiates the thumbnail prefab under m_CardParent only on first access, so repeated Init
	/// calls reuse one thumbnail.
	/// </summary>
	private BattleCardThum CardThum
	{
		get
		{
			if (_cardThum == null)
			{
				GameObject thumObj = Object.Instantiate(m_CardThumPre);
				Util.Attach(m_CardParent, thumObj);
				_cardThum = thumObj.GetComponent<BattleCardThum>();
			}
			return _cardThum;
		}
	}

	public void Init(Data_BattleHelpUser _data, Sprite _card, int num, System.Action<int> onClickCallback, System.Action onLongPressCallback)
	{
		// Only the deck's first card is shown, so masterCardIDs must not be empty; a long press
		// opens the card detail, then calls onLongPressCallback.
		CardThum.Init(_card, isEnemy: false, Global.GetCardType(_data.deckData.masterCardIDs[0]), _data.deckData.masterCardIDs[0], _data.userID, 0, delegate(uint mstCardId, uint cardUserId)
		{
			Global.OnLongThumnailClick(mstCardId, cardUserId, eMenu.MenuCoopRaid);
			onLongPressCallback();
		}, 2, num, onClickCallback);
		m_UserName.text = _data.userName;
		m_UserLv.text = _data.userLevel.ToString();
		m_UserPower.text = Util.ThousandsSep(_data.deckData.totalPower);
		m_MutualObj.SetActive(_data.friendType == (uint)Configuration.eFriendType.MutalFollow);
		// friendType indexes m_FriendImages directly; type 0 hides the icon but still needs a slot
		// in the array.
		m_FriendImage.sprite = m_FriendImages[_data.friendType];
		m_FriendImage.enabled = _data.friendType != 0;
		// Stores the entry index on the button for its click handler and enables it.
		m_button.buttonNum = num;
		m_button.button.enabled = true;
	}
}
