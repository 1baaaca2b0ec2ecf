/*
 * Shows one troop as a row of five card thumbnails, plus an optional sixth for a helper, together
 * with the total power and a troop label. BeforeInit must run before any other setup call: it
 * loads the thumbnail prefab, fills m_ThumList up to five entries and clears the texts. InitMin,
 * InitMinFriend and InitBig each set the header for their layout and then call Init. Init fills
 * each thumbnail from the deck's master card IDs and the sprite dictionary. The two button
 * handlers forward to the callbacks that InitBig stores.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class BattleCardDeck : MonoBehaviour
{
	// テキスト関連
	const string TEXT_KEY_TOTALPOWER = "status_total_power";	// 総合力
	const string TEXT_KEY_UNIT = "status_union";				// 部隊

	/////////////////////////////////
	// 部隊所持情報
	/////////////////////////////////
	[Header("--卡片縮圖的父項")] [SerializeField]
	Transform m_ThumParent;
	[SerializeField]
	Text m_Total;
	[SerializeField]
	Text m_DeckName;		// 部隊名
	[SerializeField]
	Text m_TotalPawor;		// 総合力
	[SerializeField]
	Text m_DeckNumText;     // 部隊番号表記
	[SerializeField]
	GameObject m_DeckNum;
	Data_CardDeck m_Deck;
	/// <summary>
	/// BeforeInit and Init both loop over this count, and index DECK_CARD_NUM in m_ThumList is the
	/// helper's slot, one past the deck's cards.
	/// </summary>
	const int DECK_CARD_NUM = 5;					// 部隊に入るカードの枚数
	/// <summary>
	/// Zero-based: Init displays it plus one, so index 0 is shown as troop 1.
	/// </summary>
	int m_DeckIndex = 0;							// デッキ番号（表記用）
	System.Action m_GoUnitEditCallback = null;		// 部隊編成に行く用
	System.Action<int> m_AutoEditCallback = null;	// 自動編成用

	// テキスト表記フォーマット
	const string TEXT_KEY_TOTALPOWER_FORMAT = "result_reward_cammaformat";	// {1000,8}


	public void BeforeInit(){
		string re = "MenuPrefabs/CardThumnail";
		UnityEngine.Object obj = Resources.Load (re);

		for (int i = 0; i < DECK_CARD_NUM; i++) {
			// Only missing thumbnails are instantiated, so calling BeforeInit again keeps the
			// existing five instead of adding more.
			if (m_ThumList.Count <= i) {
				GameObject thum = Instantiate (obj) as GameObject;
				Util.Attach (m_ThumParent, thum.transform);
				m_ThumList.Add (thum.GetComponent<BattleCardThum> ());
			}
		}

		// The row stays hidden until Init switches it back on.
		m_ThumParent.gameObject.SetActive (false);
		if (m_DeckName != null) {
			m_DeckName.text = string.Empty;

		}
		m_TotalPawor.text = string.Empty;
		m_Total.text = GlobalText.GetText (TEXT_KEY_TOTALPOWER);
	}

	List<BattleCardThum> m_ThumList = new List<BattleCardThum>();
	List<ulong> m_uKeyList = new List<ulong> ();
	void OnDestroy()
	{
		// Every key in m_uKeyList is passed to ResourceLoad.Unload when this object is destroyed.
		for (int i = 0; i < m_uKeyList.Count; i++) {
			ResourceLoad.Unload (m_uKeyList[i]);
		}
	}

	// 表示タイプが上げると
	public void InitMinFriend( Data_BattleHelpUser data , Dictionary<uint,Sprite> cardList , Action<uint,uint> onLongClickCallback = null){
		// The helper's user name replaces the troop number, level text and skill icons are off,
		// and the cards are credited to the helper's user ID.
		m_DeckName.gameObject.SetActive ( true );
		m_DeckNum.SetActive (false);
		m_DeckName.text = data.userName;
		// トループの表示(ミニ)
		Init (data.deckData, cardList,null,data.userID,false , onLongClickCallback , false);
	}

	public void InitMin( Data_CardDeck data , Dictionary<uint,Sprite> cardList,int num, Action<uint,uint> onLongClickCallback = null){
		// This is the player's own troop in the small layout: the number label is on, the name is
		// hidden if present, and the cards belong to Global.UserId.
		if( m_DeckName ) m_DeckName.gameObject.SetActive ( false );
		m_DeckNum.SetActive (true);
		m_DeckIndex = num;
		Init (data, cardList, null, Global.UserId , false, onLongClickCallback, false);
	}

	// 表示タイプ大
	public void InitBig( int deckIndex, Data_CardDeck data , Dictionary<uint,Sprite> cardList, Data_BattleHelpUser friend ,
			bool isShowSpecialSkillIcon, Action<uint,uint> onLongClickCallback = null, System.Action goUnitEditCallback = null, System.Action<int> autoEditCallback = null
	) {
			// Only this layout stores the callbacks that OnGoUnitEdit and OnRecommended use.
			m_GoUnitEditCallback = goUnitEditCallback;
			m_AutoEditCallback = autoEditCallback;
			m_DeckIndex = deckIndex;
			if (m_DeckName != null) {
				m_DeckName.text = data.deckName ;
			}
			Init (data, cardList, friend, Global.UserId, true, onLongClickCallback , isShowSpecialSkillIcon );
	}

	// 初期化
	public void Init(Data_CardDeck data , Dictionary<uint,Sprite> cardList, Data_BattleHelpUser friend , uint cardUserId ,bool isLvDisp, Action<uint,uint> onLongClickCallback = null, bool isShowSpecialSkillIcon = false) {
		m_Deck = data;
		m_ThumParent.gameObject.SetActive (true);

		// 集合力の表示
		string text = string.Format (GlobalText.GetText (TEXT_KEY_TOTALPOWER_FORMAT),m_Deck.totalPower);
		m_TotalPawor.text = text;
		// 部隊番号の表示
		if (m_DeckNumText != null) {
			m_DeckNumText.text = string.Format (GlobalText.GetText(TEXT_KEY_UNIT), m_DeckIndex + 1);
		}

		// A level of 0 makes the thumbnail clear its level text. The level is the owned card's
		// Level when it is found in Global.userCardList, 1 when the card is not found, and 0 for
		// empty slots or when neither levels nor skill icons are wanted.
		int cardlv = 0;
		for (int i = 0; i < DECK_CARD_NUM; i++) {
			int iconType = 0;
			if (isLvDisp || isShowSpecialSkillIcon) {
				if ( i < m_Deck.masterCardIDs.Count){
					if (m_Deck.masterCardIDs[i] != 0) {
						// 効果獲得していない
						cardlv = 1;
						Data_CardParam param = Global.userCardList.Find(obj=>obj.MstCardId == m_Deck.masterCardIDs[i]);
						if (param != null)
						{
							cardlv = param.Level;
							iconType = param.iconType;
						}
					} else {
						cardlv = 0;
					}
				} else {
					cardlv = 0;
				}
			} else {
				cardlv = 0;
			}
			m_ThumList [i].Init (cardList [m_Deck.masterCardIDs [i]],
			                    false, Global.GetCardType( m_Deck.masterCardIDs[i]),
			                    m_Deck.masterCardIDs[i],
			                    cardUserId,
			                    cardlv,
			                    onLongClickCallback,1);
			// An icon type of 0 (also the default when the card was not looked up) hides the icon.
			if (isShowSpecialSkillIcon) {
				m_ThumList[i].ShowSpecialSkillIcon(iconType);
			}

		}
		// 協力者がいれば表示
		if (friend != null) {
			// The sixth thumbnail is cloned from the first only once and reused by later calls.
			// Its long press always opens details in the stage battle select menu, whatever
			// onLongClickCallback is.
			if (m_ThumList.Count <= DECK_CARD_NUM) {
				GameObject thumFriend = UnityEngine.Object.Instantiate (m_ThumList [0].gameObject);
				Util.Attach (m_ThumParent, thumFriend.transform);
				BattleCardThum thum = thumFriend.GetComponent<BattleCardThum> ();
				m_ThumList.Add (thum);
			}
			m_ThumList [DECK_CARD_NUM].Init (
				cardList [friend.mstCardID],
				false,
				Global.GetCardType( friend.mstCardID),
				friend.mstCardID,
				friend.userID,
				friend.cardLevel,
				(uint _mstCardId , uint _cardUserId) => {
					Global.OnLongThumnailClick(_mstCardId , _cardUserId, eMenu.MenuStageBattleSelect);
				},

				1
			);
			if (isShowSpecialSkillIcon) {
				m_ThumList[DECK_CARD_NUM].ShowSpecialSkillIcon(friend.iconType);
			}
		}
		gameObject.SetActive (true);
	}

	// 部隊編成へ移動
	public void OnGoUnitEdit()
	{
		if (m_GoUnitEditCallback != null) m_GoUnitEditCallback ();
	}

	// フォーメーションのおすすめ
	public void OnRecommended()
	{
		if (m_AutoEditCallback != null) m_AutoEditCallback(m_DeckIndex);
	}
}
