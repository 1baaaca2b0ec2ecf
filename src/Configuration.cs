/*
 * Holds the game's fixed settings in one static class: save and download file names, name-length
 * limits, web page paths, prefab paths, screen size and special IDs. Enums give names to numeric
 * codes for rewards, cards, follows, sound effects and music. GetSchemeName chooses a scheme
 * string from the current server code in Global.server_cd and falls back to the debug scheme.
 * deviceCd and GetAppVersion forward to Util.GetOSType and Application.version each time they are
 * read, so nothing is cached here.
 */
using UnityEngine;

/// <summary>
/// 基本設定.
/// </summary>
public class Configuration
{
	// ■■ データ定数 
	/// <summary>セーブデータファイル名(共通データ用)</summary>
	public static readonly string CONFIG_SAVE_FILE_NAME = "senbura.sav";
	/// <summary>セーブデータファイル名(ユーザー別データ用)</summary>
	public static readonly string CONFIG_SAVE_USER_FILE_NAME = "senbura_usr.sav";
	/// <summary>セーブデータファイル名(バックアップされたユーザー別データ用)</summary>
	public static readonly string BACKUP_CONFIG_SAVE_USER_FILE_NAME = "senbura_backup_usr.sav";
	/// <summary>セーブデータファイル名(アプリ起動中のみ使用)接続先保存用 </summary>
	public static readonly string SERVER_CONFIG_SAVE_FILE_NAME = "senbura_srv.sav";
	/// <summary>セーブデータファイル名(アプリ起動中のみ使用)トークンデータ保存用 </summary>
	public static readonly string TOKEN_CONFIG_SAVE_FILE_NAME = "senbura_token.sav";
	/// <summary>セーブデータファイル名(アプリ起動中のみ使用) </summary>
	public static readonly string CONNECT_SAVE_FILE_NAME = "senbura_data_connect.sav";
	/// <summary>ダウンロードリストファイル名(サーバーから取得したダウンロードリストを保存するファイル)</summary>
	public static readonly string DOWNLOAD_LIST_SAVE_FILE_NAME = "download_list.save";
	/// <summary>装備スキル上限数</summary> 
	public readonly static int DECK_CARD_MAX = 5;

	/// <summary>
	/// Only Staging, Release and InReview get the release scheme; every other listed code, and any
	/// unlisted one, gets the debug scheme. For example, Develop gives "senburadebug" and Release
	/// gives "senbura".
	/// </summary>
	public static string GetSchemeName()
	{
		// The empty start value is always overwritten, because every branch, default included,
		// assigns scheme.
		string scheme = string.Empty;
		// Global.server_cd is read on each call, so the result follows whichever server is
		// currently selected.
		switch (Global.server_cd)
		{
		// These nine listed codes fall through to one shared debug assignment.
		case Elnotec.ServerCd.Check_Script:
		case Elnotec.ServerCd.Gl001:
		case Elnotec.ServerCd.Check_Kassen:
		case Elnotec.ServerCd.Gl002:
		case Elnotec.ServerCd.Gl003:
		case Elnotec.ServerCd.Develop:
		case Elnotec.ServerCd.Verify001:
		case Elnotec.ServerCd.Verify002:
		case Elnotec.ServerCd.Dev_Stg2:
			scheme = "senburadebug";
			break;
		// Only these three codes share the release scheme; any other server code, whether listed
		// or not, ends up with the debug one.
		case Elnotec.ServerCd.Staging:
		case Elnotec.ServerCd.Release:
		case Elnotec.ServerCd.InReview:
			scheme = "senbura";
			break;
		// 不明な接続先はデバッグ用 
		default:
			// Unknown codes also take the debug scheme, so an unlisted code never yields the
			// release scheme.
			scheme = "senburadebug";
			break;
		}

		return scheme;
	}

	/// <summary>端末種別</summary>
	public static int deviceCd
	{
		// Recomputed on every read by Util.GetOSType; no value is stored here.
		get { return Util.GetOSType(); }
	}

	/// <summary>アプリバージョン取得</summary>
	public static string GetAppVersion()
	{
		// Application.version is Unity's version string from the player settings, read fresh on
		// each call.
		return Application.version;
	}

	// PointType
	/// <summary>ポイントタイプ</summary>
	public enum ePointType : int
	{
		/// <summary>BP</summary>
		BP = 0,
		/// <summary>SP</summary>
		SP,
	}

	// CardRare
	/// <summary>カードレアリティ</summary>
	public enum eCardRare : int
	{
		/// <summary>N</summary>
		N = 1,
		/// <summary>S</summary>
		S,
		/// <summary>R</summary>
		R,
		/// <summary>SR</summary>
		SR,
		/// <summary>UR</summary>
		UR,
	}

	// CardType
	/// <summary>カードタイプ</summary>
	public enum eCardType : int
	{
		/// <summary>
		/// GRAY starts at 0, so a default-initialized eCardType is GRAY rather than an unnamed
		/// value.
		/// </summary>
		GRAY = 0,
		RED,
		BLUE,
		GREEN,
		/// <summary>
		/// LENGTH is not a card color: it comes after the four colors and so equals 4, the color
		/// count, which suits an array size or a loop bound over card types.
		/// </summary>
		LENGTH,
	}

	// CardSpecialSkillType
	/// <summary>カードスペシャルスキルタイプ</summary>
	public enum eCardSpecialSkillType : int
	{
		/// <summary>なし</summary>
		NONE = 0,
		/// <summary>固有スキル(特殊能力)</summary>
		STATUSUP,
		/// <summary>固有スキル(アイテム増加)</summary>
		ITEMUP,
		/// <summary>固有スキル(どちらも有り)</summary>
		BOTH,
	}

	// eEventType
	/// <summary>イベント種別</summary>
	public enum eEventType
	{
		/// <summary>通常イベント</summary>
		Normal = 1,
		/// <summary>特殊イベント</summary>
		Special,
		/// <summary>共闘イベント(2人でエリアをこなすイベント)</summary>
		Coop,
		/// <summary>連合戦イベント(ユニオン対抗のイベント)</summary>
		UnionBattle,
	}

	// eBattleType
	/// <summary>戦闘種別</summary>
	public enum eBattleType
	{
		/// <summary>通常</summary>
		Normal = 1,
		/// <summary>特殊</summary>
		Special,
		/// <summary>イベント</summary>
		Event
	}

	// eBattleReturnType
	/// <summary>バトル終了後の遷移</summary>
	public enum eBattleReturnType
	{
		/// <summary>
		/// Starts at 1, so a zero value, as in an unset field, matches no member; casting 0 gives
		/// an unnamed value rather than Normal.
		/// </summary>
		Normal = 1,
		/// <summary>
		/// PvP and Coop get 2 and 3 by implicit increment, so inserting a member above them would
		/// shift their numbers.
		/// </summary>
		PvP,
		Coop,
	}

	// eRewardType
	/// <summary>報酬種別</summary>
	public enum eRewardType
	{
		/// <summary>クレジット(課金通貨)</summary>
		Billing = 1,
		/// <summary>アイテム</summary>
		Item,
		/// <summary>カード</summary>
		Card,
		/// <summary>ユーザー経験値</summary>
		UserExp,
		/// <summary>カード経験値</summary>
		CardExp,
		/// <summary>メインストーリー</summary>
		MainStory,
		/// <summary>カードストーリー</summary>
		CardStory,
		/// <summary>イベントストーリー</summary>
		EventStory,
		/// <summary>スチル</summary>
		Still,
		/// <summary>ユーザー経験値(レイド)</summary>
		UserExpRaid,
		/// <summary>カード経験値(レイド)</summary>
		CardExpRaid,
		/// <summary>アイテム(レイド)</summary>
		ItemRaid,
		/// <summary>アイテム(連合戦)</summary>
		ItemUnionBattle,
		/// <summary>称号</summary>
		Honor,
		/// <summary>コイン</summary>
		BillingFT = 77,
	}

	/// <summary>カードの最大覚醒数</summary>
	public static readonly int CARD_MAX_LIMITBREAK_COUNT = 5;

	/// <summary>ユーザー名の最小文字数</summary>
	public readonly static int USERNAME_INVALID_MIN_NAME_LENGTH = 1;
	/// <summary>呼ばれ名の最小文字数</summary>
	public readonly static int NICKNAME_INVALID_MIN_NAME_LENGTH = 1;
	/// <summary>ユーザー名の最大文字数</summary>
	public readonly static int USERNAME_INVALID_MAX_NAME_LENGTH = 10;
	/// <summary>呼ばれ名の最大文字数</summary>
	public readonly static int NICKNAME_INVALID_MAX_NAME_LENGTH = 6;

	/// <summary>クレジット決済 特例商取引法 Web遷移先URL</summary>
	public readonly static string SPECIFIED_COMMERCIAL_WEBVIEW_URL = "/webview/tos/legal.html";
	/// <summary>決済について Web遷移先URL</summary>
	public readonly static string SETTLEMENT_WEBVIEW_URL = "/webview/tos/shikin.html";
	/// <summary>よくある問い合わせ Web遷移先URL(本番)</summary>
	public readonly static string CONTACT_RELEASE_URL = "/webview/help/faq/";
	/// <summary>よくある問い合わせ Web遷移先URL(開発)</summary>
	public readonly static string CONTACT_DEV_URL = "/webview/help/faq/";

	/// <summary>ホームページ遷移先URL</summary>
	public readonly static string HOME_PAGE_URL = "http://localhost/";

	/// <summary>Webview(デバッグウィンドウ)プレハブのパス</summary>
	public static string WEBVIEW_DEBUGWINDOW_PATH = "MenuPrefabs/Webview";
	/// <summary>Webview(共通)プレハブのパス</summary>
	public static string WEBVIEW_COMMON_PATH = "MenuPrefabs/WebviewCommon";
	/// <summary>画面サイズ</summary>
	public static Vector2 DISPLAY_SIZE = new Vector2(1334f, 750f);

	/// <summary>課金アイテムID(更新仕様料は課金アイテム内に含める)</summary>
	public readonly static uint SHOP_CHARGE_ITEM_ID = 0;
	/// <summary>自陣ID</summary>
	public readonly static uint ETC_ARMY_ID = 99;
	/// <summary>フレンド自陣キャラID</summary>
	public readonly static uint ETC_ARMY_CHARA_ID = 9001;

	/// <summary>最初に呼ばれるストーリー名</summary>
	public readonly static string FIRST_TITLECALL_FILENAME = "V0101_HO_0010";


	/// <summary>フォローしている種別</summary>
	public enum eFollowType
	{
		/// <summary>なし</summary>
		None = 0,
		/// <summary>フォロー中</summary>
		Follow = 1,
		/// <summary>フォローをやめる</summary>
		FollowRelase = 2,
		/// <summary>じぶんのフォロワーをやめさせる</summary>
		FollowerRelease = 3,
	}

	/// <summary>フォロー結果種別</summary>
	public enum eFollowResultType
	{
		/// <summary>成功</summary>
		SUCCESS = 1,
		/// <summary>フォロー限界</summary>
		FOLLOW_LIMIT = 101,
		/// <summary>フォロワー限界</summary>
		FOLLOWER_LIMIT = 102,
		/// <summary>フォローもフォロワーも限界</summary>
		FOLLOWE_FOLLOWER_LIMIT = 103,
		/// <summary>相手が見つからなかった</summary>
		SEARCH_FAILED = 201,
	}

	/// <summary>フレンド種別</summary>
	public enum eFriendType
	{
		/// <summary>フォロー/フォロワーなし</summary>
		NotFollowAndFollower = 0,
		/// <summary>フォローのみ</summary>
		Follow = 1,
		/// <summary>フォロワーのみ</summary>
		Follower = 2,
		/// <summary>相互フォロー</summary>
		MutalFollow = 3,
	}

	/// <summary>お知らせ種別</summary>
	public enum eInfoType
	{
		///<summary>通常</summary>
		Normal = 1,
		///<summary>イベント</summary>
		Event = 2,
		///<summary>不具合情報</summary>
		Bug = 3,
	}

	/// <summary>SE定義(マスタとは異なりますので注意！！)</summary>
	public enum eSENo
	{
		// 共通 
		CommonPushBtn = 1,
		/// <summary>
		/// Every sound effect member has an explicit number, so the values stay fixed even if
		/// members are moved or new ones are inserted between them.
		/// </summary>
		CommonDecisionBtn = 2,
		CommonCancelBtn = 3,
		CommonFlick = 4,
		CommonShowPopup = 5,
		CommonClosePopup = 6,
		CommonScroll = 7,
		CommonPushTab = 8,
		CommonNg = 9,
		CommonGetItem = 10,
		CommonRecoverAPBP = 11,
		CommonGetPoint = 12,
		/// <summary>
		/// The common group runs from 1 to 13 without gaps, and the login group continues at 14.
		/// </summary>
		CommonUsePoint = 13,

		// ログイン
		LoginPushStamp = 14,
		LoginReceiveLetter = 15,
		LoginCompleteBonus = 16,

		// バトル 
		BattlePushStart = 17,
		/// <summary>
		/// The battle group jumps from 17 to 29 and later to 65, 97 and 98; the gaps are numbers
		/// this enum leaves unused.
		/// </summary>
		BattleDamageEffect = 29,

		/// <summary>
		/// The SkinShip members sit in two ranges, 65 to 66 here and 1025 to 1029 further down, so
		/// grouping by name is not grouping by number.
		/// </summary>
		SkinShipChangedMap = 65,
		SkinShipGetReward = 66,

		BattleRaraBonus1 = 97,
		BattleRaraBonus2 = 98,

		// カード覚醒 
		AwakeAnimStart = 1004,
		/// <summary>
		/// With AwakeAnimStart at 1004, the awakening, story lock and gacha codes run consecutively
		/// up to 1020.
		/// </summary>
		AwakeAnimCircle = 1005,
		AwakeAnimEnd = 1006,

		// シーン遷移 
		StoryUseLock = 1007,
		StoryReleaseLock = 1008,

		// ガチャ 
		GachaAnimStart = 1009,
		GachaAnimOpenDoor = 1010,
		GachaAnimFadeInMoon1 = 1011,
		GachaAnimFadeInMoon2 = 1012,
		GachaAnimShiningMoon = 1013,
		GachaAnimEnterCharaShadow = 1014,
		GachaAnimGlitterTransition = 1015,
		GachaAnimEnterCrest = 1016,
		GachaAnimEnterGlitter1 = 1017,
		GachaAnimEnterGlitter2 = 1018,
		GachaAnimOutCharaShadow = 1019,
		/// <summary>
		/// The gacha sequence ends at 1020; 1021 to 1024 are unused before the SkinShip range
		/// starts at 1025.
		/// </summary>
		GachaAnimTransitionResult = 1020,

		SkinShipShiningBottle = 1025,
		SkinShipMoveLightningBall = 1026,
		SkinShipEnterShiningBottle = 1027,
		SkinShipEnterAwakeBtn = 1028,
		/// <summary>
		/// 1029 is the highest sound effect value defined.
		/// </summary>
		SkinShipWaveAwakeBtn = 1029,
	}

	/// <summary>覚醒カード完了状態指定(EvolutionManager.ApplyCompleteKakusei関数用)</summary>
	public enum eCardBreakAwayState
	{
		/// <summary>通常</summary>
		NONE,
		/// <summary>覚醒完了</summary>
		BREAK_AWAY,
		/// <summary>覚醒限界解放</summary>
		BREAK_AWAY_RELEASE,
	}

	/// <summary>カードの状態段階</summary>
	public enum eCardEvolutionState
	{
		/// <summary>未進化</summary>
		NORMAL,
		/// <summary>進化可能</summary>
		EVOLUTION_POSSIBLE,
		/// <summary>進化済み</summary>
		EVOLVED,
	}

	/// <summary>ジングル定義</summary>
	public enum eJingleNo
	{
		/// <summary>ガチャ</summary>
		Gacha = 1,
		/// <summary>カード進化</summary>
		Evolution = 4,
	}

	/// <summary>瓶の種類</summary>
	public enum eSkinShipBottleType
	{
		/// <summary>青铜透明(1个)</summary>
		BRONZE = 1,
		/// <summary>银透明(2个)</summary>
		SILVER = 2,
		/// <summary>金透明(3个)</summary>
		GOLD = 3,
		/// <summary>超华丽的金色透明(3+Ｓｐ)</summary>
		GOLDSP = 4,
	}

	/// <summary>攻撃タイプ</summary>
	public enum eAttackType
	{
		/// <summary>攻撃タイプ 拳</summary>
		Knuckle = 1,
		/// <summary>攻撃タイプ 剣</summary>
		Sword = 2,
		/// <summary>攻撃タイプ 槍</summary>
		Spear = 3,
	}

	/// <summary>リワードボタン状態</summary>
	public enum eReceiveButtonType
	{
		/// <summary>未達成</summary>
		NotAchieved = 1,
		/// <summary>未受領</summary>
		NotReceiveYet,
		/// <summary>受領済み</summary>
		AlreadyRecieve,
		/// <summary>受取り不可</summary>
		CantRecieve = 11,
	}

	/// <summary>ログインボーナス有無 (userLogin の isLoginBonusFlg)</summary>
	public enum eLoginBonusFlg
	{
		/// <summary>なし</summary>
		NONE = 0,
		/// <summary>あり</summary>
		EXIST = 1,
	}

	/// <summary>BGM定義</summary>
	public enum eBGMNo
	{
		// 共通
		Title = 1,
		/// <summary>
		/// Title and MainMenu are 1 and 2, and Eventnotice skips 3 to take 4.
		/// </summary>
		MainMenu = 2,
		Eventnotice = 4,
		// ADV用BGM
		ADVOda = 5,
		/// <summary>
		/// The ADV members run consecutively from ADVOda at 5 to ADVPleasure at 21, one number per
		/// member.
		/// </summary>
		ADVToyotomi = 6,
		ADVUesugi = 7,
		ADVTakeda = 8,
		ADVSanada = 9,
		ADVDate = 10,
		ADVMouri = 11,
		ADVTokugawa = 12,
		ADVSkinship = 13,
		ADVSuckingBlood = 14,
		ADVUsually = 15,
		ADVComical = 16,
		ADVTension = 17,
		ADVSerious = 18,
		ADVSad = 19,
		ADVSweet = 20,
		ADVPleasure = 21,
		// バトル
		Battle = 22,
		/// <summary>
		/// Battle music follows at 22 and 23, which makes 23 the highest BGM value.
		/// </summary>
		RaidBattle = 23,
	}
}
