public enum eResFileType
{
	Invalid,			//	不正値

	/* json *//* 1 */ Json,
	/* ab   *//* 2 */ AssetBundle,
	/* png  *//* 3 */ Png,
	/* tga  *//* 4 */ Tga,
	/* txt  *//* 5 */ Txt,
	/* wav  *//* 6 */ Wav,
	/* mp3  *//* 7 */ Mp3,
	/// <summary>
	/// The explicit 8 and 9 follow on from the implicit 1 to 7. Inserting an entry above would make
	/// them collide or leave gaps.
	/// </summary>
	TextAsset	= 8,
	Csv			= 9,		// CSV
	
	/// <summary>
	/// Num counts the entries including Invalid, so it is one more than the highest valid value.
	/// </summary>
	Num,
}
public enum eResGroupID
{
	/// <summary>
	/// Invalid at 0 makes an unset field read as invalid.
	/// </summary>
	Invalid,		//!< 不正値
	Se,				//!< SE
	Voice,			//!< 音声
	Bgm,			//!< BGM
	Sound,			//!< UI 効果音
	Gacha,			//!< ガチャ演出
	Txt,			//!< テキスト
	Atlas,			//!< アトラス
	Chara,			//!< キャラ
	CharaThum,		//!< キャラアイコン
	CharaBtlThum,	//!< キャラ戦闘シーン用アイコン
	CharaEnThum,	//!< キャラアイコン英語版
	CharaMini,		//!< キャラ戦略マップ
	CharaStand,		//!< キャラ立絵
	Json,			//!< JSON
	Enemy,			//!< エネミー
	EnemyThum,		//!< エネミーアイコン
	UnitModel,		//!< ユニットモデル
	StageBackground,							//!< ステージ背景
	EventKeyVisual,			//!< イベントキービジュアル
	/// <summary>
	/// The comment says "cooperative" although the member is named Event.
	/// </summary>
	Event,			//!< 協力
	EventAnnounceKeyVisual,	//!< イベントアナウンスキービジュアル
	CardThum,		//!< 武将写真
	CardListThum,	//!< 武将カード画面武将サムネイル
	CardStatus,		//!< 武将カード
	CardStatusFlame,//!< 武将カードフレーム
	CardStand,		//!< 武将立絵
	CardFrameName,	//!< 武将 名前フレーム
	SCardFrameName,	//!< 補佐武将 名前フレーム
	BushoName,		//!< 武将名前画像
	GachaKeyVisual,	//!< ガチャキービジュアル
	Item,			//!< アイテム
	ItemMini,		//!< アイテム（小）
	ItemPack,		//!< アイテムパック
	Bg,				//!< 背景
	Still,			//!< スチル
	Banner,			//!< バナー
	ChapterBG,		//!< 章背景
	Story,			//!< ストーリー
	Letter,			//!< 送信文
	BattleEffect,	//!< 自軍による戦闘エフェクト
	BattleEnemyEffect,	//!< 敵軍による戦闘エフェクト
	MainMenuBackground,	//!< メインメニュー背景
	Master,			//!< マスタデータ
	Reward,			//!< 報酬
    /// <summary>
    /// New groups go at the end so existing numeric values do not shift.
    /// </summary>
    UnionBattleKeyVisual,   //!< 連合戦キービジュアル
}
public enum eResType
{
	Invalid,	//!< 不正値

	AudioClip,							//!< AudioClip型
	/// <summary>
	/// Resources_LoadAll loads every asset at a path, not just one.
	/// </summary>
	Resources_LoadAll,					//!< Resources2.LoadAll型
	AssetBundle,						//!< AsssetBundle型
	Texture2D,							//!< Texture2D型
	Txt,								//!< テキスト型
	Sprite,								//!< Sprite型

	/// <summary>
	/// Num is the count including Invalid.
	/// </summary>
	Num,
}
public enum eSubGroupId
{
	/// <summary>
	/// Unlike the other resource enums, this one has no Invalid entry, so Chara is the default
	/// value 0.
	/// </summary>
	Chara,			//!< キャラ
	Enemy,			//!< エネミー
	Test,			//!< デバッグ用
	CardListThum,	//!< 武将カード選択画面武将一覧
	CardStatus,		//!< 武将カード画面拡大表示
	CardStatusFlame,//!< 武将カード専用枠
	CardStand,		//!< 武将立絵
	CardFrameName,	//!< 武将 名前フレーム
	SCardFrameName,	//!< 補佐武将 名前フレーム
	BushoName,		//!< 武将名前画像
	GachaKeyVisual,	//!< ガチャキービジュアル
	Item,			//!< アイテム
	ItemMini,		//!< アイテム（小）
	ItemPack,		//!< アイテムパック
	Honor,			//!< 称号画像
	BattleBg,		//!< バトル背景
	StoryBg,		//!< ストーリー背景
	Still,			//!< スチル
	EventKeyVisual,	//!< イベントキービジュアル
	EventAnnounceKeyVisual,	//!< イベントアナウンスキービジュアル
	Banner,			//!< バナー
	QuestSelectBg,	//!< クエスト選択背景
	Tips,			//!< ヒント
	Letter,			//!< 文章
	Icon,			//!< アイコン
	BattleEffect,	//!< 戦闘エフェクト
	BattleCardSkillEffect,	//!< 戦闘カードスキルエフェクト
	BattlePvPEnCardSkillEffect,		//!< 戦闘対人敵カードスキルエフェクト
	MainMenuBackground,	//!< メインメニュー背景
	ChapterBG,		//!< 章背景
	ChapterList,	//!< シナリオリスト
	ADVEffect,		//!< ADVエフェクト
	Tutorial,		//!< チュートリアル
    Text,		    //!< テキスト
	ADVText,		//!< テキスト
}
public enum eSoundKind
{
	NONE = -1,
	/// <summary>
	/// The valid kinds run from ENABLE_INDEX_START to ENABLE_INDEX_END inclusive, so SE, BGM and
	/// VOICE are 0 to 2 and can be used as array indices.
	/// </summary>
	ENABLE_INDEX_START = 0,
	
	SE = ENABLE_INDEX_START,
	BGM,
	VOICE,
	/// <summary>
	/// If a kind is added after VOICE, this end marker must move with it.
	/// </summary>
	ENABLE_INDEX_END = VOICE,
}
public enum eScene
{
	/// <summary>
	/// None is -1 so Boot stays 0.
	/// </summary>
	None = -1, // なし

	Boot = 0, // ブートシーン
	Title, // タイトルシーン
	MainMenu, // メインメニューシーン
	Story, // ストーリーシーン
	Battle, // バトルシーン
	Download, // ダウンロードシーン
	TestIphone5MainMenu,	// テストシーン（iPhone5用メインメニュー）

	/// <summary>
	/// Length counts the scenes. The marker below asks for additions to go after it, which leaves
	/// existing values unchanged.
	/// </summary>
	Length,
	//----------追加時はここより下に追加してください。---------
}
public enum eStoryCommand
{
	/// <summary>
	/// Member names are lowercase, likely so they match script command text as written.
	/// </summary>
	text,					//	コメント表示
	text_config_new,		//	コメント設定新規
	text_config_set,		//	コメント設定
	speak_chara,			//	キャラ会話
	voice,					//	ボイス
	chara_new,				//	キャラクター表示新規
	chara_show,				//	キャラクター表示
	chara_hide,				//	キャラクター非表示
	bg_new,					//	背景表示新規
	bg_show,				//	背景表示
	still_new,				//	スチル画像読み込み
	cg_show,				//	スチル画像表示
	play_bgm,				//	BGM再生
	play_se,				//	SE再生
	stop_se,				//	SE停止
	item_new,				//	アイテム新規
	item_show,				//	アイテム表示
	item_hide,				//	アイテム非表示
	quake,					//	画面震度
	vibration,				//	振動
	flash,					//	画面閃光
	fade_in,				//	フェードイン
	fade_out,				//	フェードアウト
	emotion_show,			//	感情表現
	get_up,					//	飛び起き演出
	fell_down,				//	倒れる演出
	crash,					//	尻もち
	scene_change,			//	画面全体遷移演出
	effect,					//	エフェクト
	scene_disc,				//	シーン説明文
	balloon_active,			//	ふきだし説明文
	wait,					//	ウエイト
	sepia_on,				//	セピア効果開始
	sepia_off,				//	セピア効果停止
	show_title,				//	ボイスストーリー用の文言表示
}

/// <summary>
/// テキストファイルのID
/// </summary>
public enum eTextFileId {
	TutorialText,	//	チュートリアルテキスト
	Menu,	//	メニューテキスト
	BattleMenu,      //  戦闘メニューテキスト
	Option,      //  オプションテキスト
	Tips,    //  ヒントテキスト
	PushNotification,   // プッシュ通知テキスト
	/// <summary>
	/// Length is the number of text files and must stay last.
	/// </summary>
	Length,	//	最大数
}
