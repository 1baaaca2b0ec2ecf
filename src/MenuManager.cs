using UnityEngine;

/// <summary>
/// Handlers receive the index of the clicked tab.
/// </summary>
public delegate void OnClickTabItem(int index);

public enum eLoginBonusType
{
	Normal,					// 通常
	Beginner,				// 初心者
	Special,				// 特別
}

public enum eMenu
{
	/// <summary>
	/// None is -1 so the first real menu starts at 0.
	/// </summary>
	None										= -1,	// なし
	LoginBonus,				// ログインボーナスメニュー
	MainMenu,				// メインメニュー
	StoryMenuSelect,			// ストーリーメニュー
	ArmySelect,			// 軍選択画面
	MainStorySelect,			// ストーリーメニュー選択
	MenuCardStorySelect,			// 武将ストーリーメニュー選択
	PresentBox,					// プレゼントボックス
	SkinShipCardStatus, 		// 了武将スキン艦画面
	SkinShipTransferPerfume,	// スキン艦香水移動画面
	SkinShipEvolutionResult,	// スキン艦覚時演出画面
	MenuBattleSelect,			// バトル選択メニュー
	MenuStageBattleSelect,		// 通常バトル選択メニュー
	/// <summary>
	/// This value is kept so later members keep their numbers; removing it would shift every value
	/// after it.
	/// </summary>
	NotUse_MenuSpecialBattleSelect,	// NONUSE：特別バトル選択メニュー
	MenuPvPBattleSelect,		// 対人バトル選択メニュー
	MenuPvPBattleConfirm,		// 対人バトル確認メニュー
	MenuEventBattleSelect,		// イベントバトル選択メニュー
	MenuStoryCorrelation,		// ストーリーメニューとマップの関連付け
	MenuEventSelect,			// イベントメニュー
	MenuEventStorySelect,		// イベントストーリー選択メニュー
	MenuCoopMain,				// 協力
	MenuCoopAllReward,			// 協力報酬
	MenuCoopRaid,				// 協力レイド
	MenuCoopReward,				// 協力報酬
	MenuRanking,				// 累計ランキング
	GachaMenu,					// ガチャメニュー
	GachaResultAnimation,		// ガチャ結果アニメーション
	GachaResult,				// ガチャ結果
	UnitEdit,					// 軍編成
	CardSelectBase,				// オーダー選択
	FriendListMenu,				// フレンド一覧
	FriendSearchMenu,			// フレンド検索
	ProfilePageMenu,			// プロフィールページ
	TestIphone5MainMenu,		// テスト処理用
	CardStatus,					// オーダー強化
	MissionBeginner,			// ミッション（初心者）
	MissionDaily,				// ミッション（デイリー）
	OptionGameOption,			// オプション（ゲーム）
	OptionUserProfile,			// オプション（ユーザー情報）
	OptionItemList,				// オプション（アイテム一覧）	
	OptionFriend,				// オプション（フレンド）
	OptionCredit,				// オプション（クレジット画面）
	AlbumCharaSelect,			// キャラ図鑑-キャラ選択画面
	AlbumCharaCardSelect,		// キャラ図鑑-キャラカード選択画面
	VoiceManageMenu,			// ボイス管理メニュー
	MainStoryVoiceMenu,			// ボイスストーリーメニュー（メインストーリー）
	EventStoryVoiceMenu,		// ボイスストーリーメニュー（イベントストーリー）
	MenuStillStory,				// スチル回想ストーリーメニュー
	MenuMovie,					// ムービー回想記録メニュー
	MenuEmpty,					// 空メニュー
	MenuUnionSelect,			// 連合戦選択メニュー
	MenuEventAnnounce,			// イベントアナウンス
    UnionBattleMainMenu,        // 連合戦メインメニュー
    UnionBattleRewardList,      // 個人献上報酬一覧
    UnionBattleUnionRewardList, // 連合戦戦果報酬一覧
	/// <summary>
	/// Length equals the number of real menus, as long as new entries go before it.
	/// </summary>
	Length,
}
