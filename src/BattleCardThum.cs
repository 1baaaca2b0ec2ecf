/*
 * Fills one card thumbnail: the picture, a type icon and a frame taken from one of two atlases,
 * the level text, the rarity, and an optional special skill icon. Long presses and taps are routed
 * to the callbacks given to Init. A card ID of 0 makes the slot empty by hiding the picture,
 * frame, type icon and skill icon. OnItemLongTap overrides the base grid item's handler, and
 * OnClickItem serves taps when Init was given a tap callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// バトル時のカード縮小画像表示
/// </summary>
public class BattleCardThum : BaseGridItem
{

	// テキスト関連
	const string TEXT_ID_LV = "status_lvl2";	// Lvさ(文章)

	////////////////////
	// 縮小画像表示用
	////////////////////
	[Header("--卡片縮圖")] [SerializeField]
	Image m_CardThum = null;
	[Header("--卡片外框")] [SerializeField]
	Image m_Frame = null;
	[Header("--卡片背景")] [SerializeField]
	Image m_Back = null;
	[Header("--卡片屬性類型")] [SerializeField]
	Image m_Type = null;
	[Header("--卡片等級")] [SerializeField]
	Text m_CardLvTxt = null;
	[Header("--卡片稀有度icon")] [SerializeField]
	RarityDisplayer m_RarityDisplayer = null;
	[Header("--卡片圖表")] [SerializeField]
	UnityUIAtlas m_Atlas = null;
	[Header("--新的圖表")] [SerializeField]
	UnityUIAtlas m_NewAtlas = null;
	[Header("--長按元件")] [SerializeField]
	UtilLongPress m_LongPressComponent = null;		// 長押しコンポーネント
	[Header("--捲動用長按元件")] [SerializeField]
	UtilPressButton m_ScrollLongPressComponent = null;	// 長押しコンポーネント
	[Header("--特攻用icon")] [SerializeField]
	UnityEngine.GameObject m_SpecialSkillIcon = null;				// 特効インジケーター

	uint m_MstCardId = 0;			// マスターデータ内のムモリアID
	uint m_CardUserId = 0;			// カードを持っているユーザーID
	Action<uint,uint> m_LongTapCallback = null;	// 長押し時のコールバック
	Action<int> m_TapCallback = null;	// タップ時のコールバック
	int m_Num;

	// 属性タイプ文字
	readonly string USER_FRAME_FORMAT = "com_frame_chara_top";		// ユーザーキャラ心スプライト名
	readonly string ENEMY_FRAME_FORMAT = "com_frame_chara_top_silver";	// 敵キャラ心スプライト名
	readonly string NEW_USER_FRAME_FORMAT = "com_chara_frame_bright";		// ユーザーキャラ心スプライト名
	readonly string NEW_ENEMY_FRAME_FORMAT = "com_chara_frame_dark";	// 敵キャラ心スプライト名
	readonly string TYPE_FORMAT = "com_frame_icon_{0}";				// タイプ別格納対応が名前側にある
	readonly string NEW_TYPE_FORMAT = "com_chara_frame_type_{0}";				// タイプ別格納対応が名前側にある

	enum eSpecialSkillIconType {
		None = 0,
		DamageUp = 1,
		PointUp = 2,
		DamageAndPointUp = 3,
	}

	// ===== ===== ===== ===== =====

	/// <summary>
	/// 初期化関数
	/// </summary>
	/// <param name="isEnemy">敵かどうか</param>
	public void Init(Sprite card, bool isEnemy, int type, uint cardId, uint cardUserId = 0, int cardLv = 0, Action<uint,uint> longTapCallback = null, int longTapComponentType = 1, int num = 0, System.Action<int> tapCallback = null) {

		m_CardThum.sprite = card;
		// The long-press component is switched off on every call, and only type 1 with a callback
		// switches it on again.
		m_LongPressComponent.enabled = false;

		// When the new atlas is assigned it takes priority. A type name X gives "com_frame_icon_X"
		// in the old atlas and "com_chara_frame_type_X" in the new one.
		if (m_NewAtlas == null) {
			string typeName = SenkokuUtil.GetCardTypeName(type);
			m_Type.sprite = m_Atlas.GetSprite (string.Format (TYPE_FORMAT, typeName));
			string frameName = isEnemy ? ENEMY_FRAME_FORMAT : USER_FRAME_FORMAT;
			m_Frame.sprite = m_Atlas.GetSprite (frameName);
		} else {
			string typeName = SenkokuUtil.GetCardTypeName(type);
			m_Type.sprite = m_NewAtlas.GetSprite (string.Format (NEW_TYPE_FORMAT, typeName));
			string frameName = isEnemy ? NEW_ENEMY_FRAME_FORMAT : NEW_USER_FRAME_FORMAT;
			m_Frame.sprite = m_NewAtlas.GetSprite (frameName);
		}

		m_MstCardId = cardId;
		m_CardUserId = cardUserId;

		if (longTapCallback != null) {
			// Type 1 uses the plain long-press component. Type 2 uses the scroll-aware one and
			// also keeps the tap callback and the num that OnClickItem passes back. Any other
			// value leaves the stored callbacks as they were.
			if (longTapComponentType == 1) {
				m_LongPressComponent.enabled = true;
				m_LongTapCallback = longTapCallback;
			} else
			if (longTapComponentType == 2) {
				m_ScrollLongPressComponent.enabled = true;
				m_LongTapCallback = longTapCallback;
				if (tapCallback != null) {
					m_TapCallback = tapCallback;
					m_Num = num;
				}
			}
		}

		if (m_CardLvTxt != null) {
			if (cardLv != 0) {
				// For example, level 12 shows the localized level text, a space and "12".
				m_CardLvTxt.text =  GlobalText.GetText(TEXT_ID_LV) + " " + cardLv.ToString();
			} else {
				m_CardLvTxt.text = string.Empty;
			}
		}

		// Master data is looked up by the card ID as a string. When no entry is found, the rarity
		// is set to 0 with gold colour.
		MasterCardData md = MasterCardData.Get(m_MstCardId.ToString());
		if (md != null)
		{
			m_RarityDisplayer.SetRarity(md.CardRare, RarityDisplayer.ConvertToRarityColorFromCardRareColor(md.CardRareColor));
		}
		else
		{
			m_RarityDisplayer.SetRarity(0, RarityDisplayer.eRarityColor.Gold);
		}

		if (cardId == 0){
			SetEmpty();
		}else{
			m_CardThum.gameObject.SetActive(true);
			m_Frame.gameObject.SetActive(true);
			m_Type.gameObject.SetActive(true);
		}

		// 初回チュートリアルなら、タップ無効
		if (TutorialManager.IsFirstTutorial) {
			m_LongPressComponent.enabled = false;
			m_LongTapCallback = null;
		}

	}

	/// <summary>
	/// 空のカードテクスチャを貼る
	/// </summary>
	public void SetEmpty() {
		m_CardThum.gameObject.SetActive(false);
		m_Frame.gameObject.SetActive(false);
		m_Type.gameObject.SetActive(false);

		hideSpecialSkillIcon();
	}

	/// <summary>
	/// 長押し時に呼ばれるやつ
	/// </summary>
	public override void OnItemLongTap() {
		// Empty slots (ID 0) ignore long presses even when a callback is stored.
		if (m_LongTapCallback != null && m_MstCardId != 0) {
			SoundManager.PlaySE(2u, false);
			m_LongTapCallback(m_MstCardId, m_CardUserId);
		}
	}

	/// <summary>
	/// タップに反応する
	/// </summary>
	public void OnClickItem(){
		if (m_TapCallback != null) {
			SoundManager.PlaySE(2u, false);
			m_TapCallback (m_Num);
		}
	}

	/// <summary>
	/// Any value other than None shows the same single icon object; the other enum values are not
	/// told apart here.
	/// </summary>
	public void ShowSpecialSkillIcon(int iconType) {
		if (iconType == (int)eSpecialSkillIconType.None) {
			hideSpecialSkillIcon();
			return;
		}
		if (m_SpecialSkillIcon != null) {
			m_SpecialSkillIcon.SetActive(true);
		}
	}

	private void hideSpecialSkillIcon() {
		if (m_SpecialSkillIcon != null) {
			m_SpecialSkillIcon.SetActive(false);
		}
	}
}
