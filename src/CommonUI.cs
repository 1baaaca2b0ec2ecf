/*
 * Drives the shared header panel. It shows BP, SP, stones, keys, gacha points and magic-quartz
 * counts, a menu title and icon, and a button row whose click handlers sit in a static array.
 * Static methods reach the component through the inherited Access helper. Start subscribes to
 * Global's update events, and each user-data update redraws BP and SP and restarts a published
 * one-second ticker. The ticker writes Global.localDateTime and calls OnUpdateRecoverTime, which
 * counts down the recovery timers and adds one BP or SP whenever a period ends. AddBP and
 * StartBpCoroutine animate the main and extra BP gauges one after the other, and
 * m_isExecutingBpCoroutine holds back BP redraws while they run.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;


/// <summary>
/// 共通ヘッダー
/// </summary>
public class CommonUI : CommonBehaviour<CommonUI> {

	// 時間表記用言語Key
	private const string TXT_KEY_TIMESPAN_FORMAT = "commonheader_timespan_format";

	// BP最大値表示書式
	private const string BP_LBL_BASE_FORMAT = "/{0}";

	// BP追加分表示Format
	private const string BP_LBL_EX_FORMAT = "<color=#9C00B0>{0}</color>";

	// メニュータイトル一覧
	private static readonly string[] MenuIconName = new string[] { 
		"com_icon_areadisplay_battle", 
		"com_icon_areadisplay_gacha", 
		"com_icon_areadisplay_other", 
		"com_icon_areadisplay_relation", 
		"com_icon_areadisplay_story", 
	};

	/// <summary>
	/// メニュータイトル
	/// </summary>
	private struct stMenuTitle
	{
		/// <summary>
		/// The second argument is a sprite name taken from MenuIconName, kept as strMenuIconName so
		/// Show can look it up in m_Atlas.
		/// </summary>
		public stMenuTitle( string textId, string menuArea ) 
		{
			strNameTextId = textId;
			strMenuIconName = menuArea;
		}

		public string	strNameTextId { get; private set; }
		public string	strMenuIconName { get; private set; }
	}

	// メニュータイトル
	private static readonly stMenuTitle[] m_MenuTitles = new stMenuTitle[ ]
	{
		new stMenuTitle( "menu_com_title_story",			MenuIconName[ (int)eMenuArea.Story ] ),
		new stMenuTitle( "menu_com_title_mainstory",		MenuIconName[ (int)eMenuArea.Story ] ),
		new stMenuTitle( "menu_com_title_skinship",			MenuIconName[ (int)eMenuArea.Story ] ),
		new stMenuTitle( "menu_com_title_battle",			MenuIconName[ (int)eMenuArea.Battle ] ),
		new stMenuTitle( "menu_com_title_pvpselect",		MenuIconName[ (int)eMenuArea.Battle ] ),
		new stMenuTitle( "menu_com_title_pvpconfirmation",	MenuIconName[ (int)eMenuArea.Battle ] ),
	};

	// コールバック
	private static Action[] m_ClickCallBacks = new Action[ (int)eButton.Length ];
	/// <summary>
	/// Static and kept until a later ShowTapGuard passes a new non-null callback.
	/// </summary>
	private static Action	m_TapGuardClickCallback = null;

	/// <summary>
	/// Values index MenuIconName, so their order must match that array. m_MenuTitles reads
	/// MenuIconName in its static initializer, so MenuIconName must stay declared above it.
	/// </summary>
	public enum eMenuArea
	{
		Battle,
		Gacha,
		Other,
		Relation,
		Story,
	}

	#region Enum
	/// <summary>
	/// メニュータイプ
	/// </summary>
	public enum eMenuType
	{
		/// <summary>
		/// Not a valid index: Show with None would read m_MenuTitles at -1.
		/// </summary>
		None = -1,
		Story,
		MainStory,
		SkinShip,
		Battle,
		PvPSelect,
		PvPConfirm,
		/// <summary>
		/// Equals the six entries of m_MenuTitles, which follow this enum's order.
		/// </summary>
		Length,
	}

	/// <summary>
	/// ボタン
	/// </summary>
	public enum eButton
	{
		Back = 0,
		Top,
		StonePlus,
		BPPlus,
		SPPlus,
		/// <summary>
		/// Sizes m_ClickCallBacks, so each button value from Back to SPPlus has one slot.
		/// </summary>
		Length,
	}

	/// <summary>
	/// ボタンのレイアウト
	/// </summary>
	public enum eButtonLayout
	{
		LayoutA = 0,
		LayoutB,
		LayoutC,
		LayoutD,
		LayoutE,
	}
	#endregion

	#region Field
	[Header("--父物件")]
	[SerializeField]
	private GameObject m_Root;

	[Header("--按鈕群組")]
	[SerializeField]
	private MenuButtonGroup m_ButtonGroup;
    
    [Header("--BP物件")]
    [SerializeField]
    private GameObject m_BPRoot;

	[Header("--BP條")]
	[SerializeField]
	private UIGauge m_BpGauge;

	[Header("--追加BP條")]
	[SerializeField]
	private UIGauge m_ExBpGauge;

	/// <summary>
	/// Holds the "/max" part written by SetBpText.
	/// </summary>
	[Header("--BP數量文字（分母部分）")]
	[SerializeField]
	private Text m_BPNumText1;

	/// <summary>
	/// Holds the current total, which SetBpText colours once it exceeds max.
	/// </summary>
	[Header("--BP數量文字（分子部分）")]
	[SerializeField]
	private Text m_BPNumText2;

	[Header("--BP回復時間")]
	[SerializeField]
	private Text m_BPTimeText;

	[Header("-SP物件")]
	[SerializeField]
	private GameObject m_SPRoot;

	[Header("-SP回復時間")]
	[SerializeField]
	private Text m_SPTimeText;

	[Header("--石頭物件")]
	[SerializeField]
	private GameObject m_StoneRoot;

	[Header("--鑰匙物件")]
	[SerializeField]
	private GameObject m_KeyRoot;

	[Header("--鑰匙數量")]
	[SerializeField]
	private Text m_KeyNumText;

	[Header("--魔石數量")]
	[SerializeField]
	private Text m_StoneNumText;

	[Header("--右上方的選單名稱")]
	[SerializeField]
	private Text m_MenuTitle;

	[Header("--右上方的選單icon")]
	[SerializeField]
	private Image m_MenuTitleIcon;

	[Header("--圖表")]
	[SerializeField]
	private UnityUIAtlas m_Atlas;

	/// <summary>
	/// One object per SP pip; SetSP activates the first n of them.
	/// </summary>
	[Header("--SP條")]
	[SerializeField]
	private GameObject[] m_SpList;

	[Header("--魔結晶道具")]
	[SerializeField]
	private GameObject m_MagicQuartzItem;

	[Header("--CanvasGroup")]
	[SerializeField]
	private CanvasGroup m_CanvasGroup;

	[Header("--tap guard")]
	[SerializeField]
	private GameObject m_TapGuard;
    
    [Header("--標頭")]
    [SerializeField]
    private GameObject m_Header;

	[Header("--首頁")]
	[SerializeField]
	private GameObject m_Home;

	[Header("--轉蛋點數")]
	[SerializeField]
	private GameObject m_GachaPoint;
	[Header("--轉蛋點數文字")]
	[SerializeField]
	private Text m_GachaPointNumText;

	[Header("--魔結晶1數量標籤")]
	[SerializeField]
	private Text m_MagicQuartz1Lbl;
	[Header("--魔結晶2數量標籤")]
	[SerializeField]
	private Text m_MagicQuartz2Lbl;
	[Header("--魔結晶3數量標籤")]
	[SerializeField]
	private Text m_MagicQuartz3Lbl;
	[Header("--魔結晶4數量標籤")]
	[SerializeField]
	private Text m_MagicQuartz4Lbl;

	/// <summary>
	/// Handed out by GetFrontRoot.
	/// </summary>
	[Header("--顯示於最上層用的位置")]
	[SerializeField]
	private Transform m_FrontRoot;

	/// <summary>
	/// The running published ticker; null when none is running, and replaced as a whole on each
	/// restart.
	/// </summary>
	private IConnectableObservable<DateTime>	m_LocalTimeEventAsObservable;	// local時刻イベント

	#region Property
	/// <summary>
	/// Time already passed in the current BP recovery period. It is updated on each tick while BP
	/// is below max and keeps its last value once BP is full.
	/// </summary>
	public static TimeSpan bpProgressTime
	{
		get;
		private set;
	}
	public static TimeSpan spProgressTime
	{
		get;
		private set;
	}
	/// <summary>
	/// Static bridge from SetLocalTime to this instance; null before Start and after OnDestroy.
	/// </summary>
	private static Action onLocalTimeUpdate
	{
		get;
		set;
	}

	// ユーザーBP回復onになった場合true
	private bool canRecoveryUserBp;

	// ユーザーSP回復onになった場合true
	private bool canRecoveryUserSp;

	// ユーザーBPゲージ増減処理中かどうか
	private bool m_isExecutingBpCoroutine;

	// ユーザーBPゲージamountの値
	private int m_BpGaugeValue;

	// ユーザー追加BPゲージamountの値
	private int m_ExBpGaugeValue;
	#endregion
	#endregion

	#region Callback
	/// <summary>
	/// 初期化
	/// </summary>
	private void Start() {
		// The key count is drawn once here; later changes arrive through OnUpdateItemData.
		m_KeyNumText.text = Util.ThousandsSep( Global.KeyCount );
		m_ButtonGroup.onClickEvent += OnClickButton;
		// The callback array is static, so these defaults outlive this instance, and a later
		// SetButtonCallback for the same button replaces them.
		m_ClickCallBacks[(int)eButton.BPPlus] = OnClickBPPlus;
		SetButtonCallback( CommonUI.eButton.StonePlus, ShopManager.OpenShop );

		// グローバル情報のコールバック登録
		Global.onUserDataUpdate += OnUpdateUserData;
		Global.onItemDataUpdate += OnUpdateItemData;
		Global.onStoneCountUpdate += OnUpdateStoneCount;

		// ローカル時刻初期化
		Global.localDateTime = default(DateTime);
		// Because Global.localDateTime was just reset to default(DateTime), a ticker started
		// before any SetLocalTime counts up from DateTime.MinValue. Hooking resubscribeLocalTime
		// lets the static SetLocalTime restart this instance's ticker.
		onLocalTimeUpdate = resubscribeLocalTime;
	}

	private void OnDestroy() {
		// Cleared first, so a SetLocalTime that arrives after destruction only stores the time and
		// no longer reaches this instance.
		onLocalTimeUpdate = null;
		Global.onUserDataUpdate -= OnUpdateUserData;
		Global.onItemDataUpdate -= OnUpdateItemData;
		Global.onStoneCountUpdate -= OnUpdateStoneCount;
	}

	/// <summary>
	/// ユーザー情報が更新された
	/// </summary>
	private void OnUpdateUserData() {
		// Redraws from the new Global values. It then drops the running ticker and starts a fresh
		// one from the current Global.localDateTime, so the first tick lands exactly on that time.
		SetBP( Global.UserBp, Global.UserMaxBp, Global.UserAdditionalBp, Global.UserMaxAdditionalBp );
		SetSP( Global.UserSp );

		destroyLocalTimeEvent();
		// Publish plus Connect runs a single shared timer; the empty completion handler ignores
		// completion.
		m_LocalTimeEventAsObservable = localTimeEventAsObservable( Global.localDateTime ).Publish();
		m_LocalTimeEventAsObservable.Connect();
		m_LocalTimeEventAsObservable.Subscribe( time => {
			Global.localDateTime = time;
			OnUpdateRecoverTime();
		}, () => { } );
	}

	/// <summary>
	/// ローカル時刻の再セットアップ
	/// </summary>
	private void resubscribeLocalTime()
	{
		// Same restart steps as OnUpdateUserData, without the BP and SP redraw.
		destroyLocalTimeEvent();
		m_LocalTimeEventAsObservable = localTimeEventAsObservable( Global.localDateTime ).Publish();
		m_LocalTimeEventAsObservable.Connect();
		m_LocalTimeEventAsObservable.Subscribe(time => {
			Global.localDateTime = time;
			OnUpdateRecoverTime();
			}, () => { } );
	}

    /// <summary>
    /// ローカル時間をサーバー時間で再スタートする
	/// サーバーレスポンスで呼ばれる
    /// </summary>
    public static void SetLocalTime(DateTime serverTime) {
		// The time is stored before the callback, so resubscribeLocalTime reads it as the base of
		// the new ticker. With no instance hooked, it is only stored and picked up by the next
		// OnUpdateUserData.
		Global.localDateTime = serverTime;
		if ( onLocalTimeUpdate != null )
		{
			onLocalTimeUpdate();
		}
    }

	/// <summary>
	/// ユーザーアイテム情報が更新された
	/// </summary>
	private void OnUpdateItemData() {
		SetGachaPointNum( Global.GachaPointCount );
		SetKeyNum( Global.KeyCount );
		SetMagicQuartz1( Global.MagicQuartz1Count );
		SetMagicQuartz2( Global.MagicQuartz2Count );
		SetMagicQuartz3( Global.MagicQuartz3Count );
		SetMagicQuartz4( Global.MagicQuartz4Count );
	}

	/// <summary>
	/// 統合石情報が更新された
	/// </summary>
	private void OnUpdateStoneCount() {
		SetStoneNum( Global.TotalStoneCount );
	}

	/// <summary>
	/// ローカル時刻の秒毎のイベント監視
	/// </summary>
	/// <param name="baseTime"></param>
	/// <returns></returns>
	private IObservable<DateTime> localTimeEventAsObservable( DateTime baseTime ) {
		// Timer emits 0, 1, 2… at once and then every second, and Select turns these into
		// baseTime, baseTime+1 s, baseTime+2 s. Repeat restarts the sequence if it completes, and
		// RepeatUntilDestroy ties its life to this component.
		return Observable.Timer( TimeSpan.FromSeconds( 0 ), TimeSpan.FromSeconds( 1 ) )
			.Select( x => baseTime.AddSeconds( x ) )
			.Repeat()
			.RepeatUntilDestroy(this);
	}

	private void destroyLocalTimeEvent()
	{
		// Returns early when no ticker was started or it was already torn down. Otherwise it
		// disposes the connection returned by Connect and clears the field, so the next start
		// begins from null.
		if ( m_LocalTimeEventAsObservable == null )
		{
			return;
		}
		m_LocalTimeEventAsObservable.Connect().Dispose();
		m_LocalTimeEventAsObservable = null;
	}

	/// <summary>
	/// 1秒毎の表示時間更新処理
	/// </summary>
	private void OnUpdateRecoverTime() {
		// Skips the tick until user data exists; the ticker keeps running and the subscriber still
		// advances the clock.
		if ( Global.isEmptyUserData ) {
			return;
		}

		// BP
		if ( Global.UserBp < Global.UserMaxBp ) {
			// BPが増える場合
			if ( canRecoveryUserBp && Global.UserBpFullRecoveryRemainingSeconds <= TimeSpan.Zero ) {
				// ユーザーBPを回復させる
				int IncreaseBp = 1;
				// A point is added only when the remaining time is at or below zero and an earlier
				// tick already set canRecoveryUserBp. The first tick after BP falls below max
				// therefore shows the timer without recovering. The step is one point, capped at
				// the gap to max, e.g. max 10 and BP 9 gives 10.
				if ( Global.UserMaxBp < Global.UserBp + IncreaseBp ) {
					IncreaseBp = Global.UserMaxBp - Global.UserBp;
				}
				// Global is bumped before AddBP, so it already holds the new value while the gauge
				// animates over 0.5 s. The timer then restarts at the full BpRecoverTime.
				Global.UserBp += IncreaseBp;
				// ゲージ増加演出
				AddBP( IncreaseBp, 0.5f );
				// 次の回復までの時間を再セット
				Global.UserBpFullRecoveryRemainingSeconds = TimeSpan.FromSeconds( Global.BpRecoverTime );
			}
			// Sets the flag for the next tick. At max, the label shows zero and recovery stops;
			// otherwise, the label shows the remaining time and the next tick may recover.
			if ( Global.UserBp == Global.UserMaxBp ) {
				m_BPTimeText.text = TimeFormat( TimeSpan.Zero );
				canRecoveryUserBp = false;
			} else {
				m_BPTimeText.text = TimeFormat( Global.UserBpFullRecoveryRemainingSeconds );
				canRecoveryUserBp = true;
			}
			// The part of the recovery period gone by, which the BP-full notification counts from.
			bpProgressTime = TimeSpan.FromSeconds( Global.BpRecoverTime ) - Global.UserBpFullRecoveryRemainingSeconds;
			// Trace with BpRecoverTime 180: right after a recovery 180 s remain, so bpProgressTime
			// is 0 and the field drops to 179. Each later tick adds a second of progress until the
			// remaining time reaches 0.
			Global.UserBpFullRecoveryRemainingSeconds = Global.UserBpFullRecoveryRemainingSeconds.Add( TimeSpan.FromSeconds( -1 ) );
		} else {
			// BPが既に満タンになっている場合
			Global.UserBpFullRecoveryRemainingSeconds = TimeSpan.FromSeconds( Global.BpRecoverTime ).Add( TimeSpan.FromSeconds( -1 ) );
			// With BP at or above max, the countdown is held at BpRecoverTime minus one second and
			// BP is forced down to max.
			Global.UserBp = Global.UserMaxBp;
			// Redraws only when no AddBP animation is running, so a fill in progress is not
			// snapped to its end value.
			if ( !m_isExecutingBpCoroutine ) {
				SetBP( Global.UserBp, Global.UserMaxBp, Global.UserAdditionalBp, Global.UserMaxAdditionalBp );
			}
			m_BPTimeText.text = TimeFormat( TimeSpan.Zero );
			canRecoveryUserBp = false;
		}

		// SP
		if ( Global.UserSp < Global.UserMaxSp ) {
			// SPが増える場合
			if ( canRecoveryUserSp && Global.UserSpFullRecoveryRemainingSeconds <= TimeSpan.Zero ) {
				// ユーザーSPを回復させる
				int IncreaseSp = 1;
				// Same rules as BP: a point is added only on a tick after canRecoveryUserSp was
				// set. The pips then redraw at once, with no animation, and the timer restarts at
				// SpRecoverTime.
				if ( Global.UserMaxSp < Global.UserSp + IncreaseSp ) {
					IncreaseSp = Global.UserMaxSp - Global.UserSp;
				}
				Global.UserSp += IncreaseSp;
				SetSP( Global.UserSp );
				Global.UserSpFullRecoveryRemainingSeconds = TimeSpan.FromSeconds( Global.SpRecoverTime );
			}
			if ( Global.UserSp == Global.UserMaxSp ) {
				m_SPTimeText.text = TimeFormat( TimeSpan.Zero );
				canRecoveryUserSp = false;
			} else {
				m_SPTimeText.text = TimeFormat( Global.UserSpFullRecoveryRemainingSeconds );
				canRecoveryUserSp = true;
			}
			// Elapsed part of the SP period, exposed through spProgressTime; e.g. SpRecoverTime
			// 600 with 450 s left gives 150 s.
			spProgressTime = TimeSpan.FromSeconds( Global.SpRecoverTime ) - Global.UserSpFullRecoveryRemainingSeconds;
			Global.UserSpFullRecoveryRemainingSeconds = Global.UserSpFullRecoveryRemainingSeconds.Add( TimeSpan.FromSeconds( -1 ) );
		} else {
			// SPが増えない場合
			Global.UserSpFullRecoveryRemainingSeconds = TimeSpan.FromSeconds( Global.SpRecoverTime ).Add( TimeSpan.FromSeconds( -1 ) );
			// Unlike BP, the pips are redrawn on every full tick, because no SP animation exists
			// to protect.
			Global.UserSp = Global.UserMaxSp;
			SetSP( Global.UserSp );
			m_SPTimeText.text = TimeFormat( TimeSpan.Zero );
			canRecoveryUserSp = false;
		}
	}

	// 時間表記
	private static string TimeFormat( TimeSpan span ) {
		// Only the Minutes and Seconds components are passed, so hours are dropped: 1 h 2 min 3 s
		// gives 2 and 3. A negative span yields negative components.
		return string.Format( GlobalText.GetText( TXT_KEY_TIMESPAN_FORMAT, string.Empty ), span.Minutes, span.Seconds );
	}

	/// <summary>
	/// ボタンが押された時の処理
	/// </summary>
	/// <param name="index"></param>
	private static void OnClickButton(int index) {
        // Top, SPPlus, StonePlus and BPPlus share one sound, while Back and any other index get
        // the other. The index must be below eButton.Length to fit m_ClickCallBacks.
        if((eButton)index == eButton.Top || (eButton)index == eButton.SPPlus || (eButton)index == eButton.StonePlus || (eButton)index == eButton.BPPlus ) {
            SoundManager.PlaySE( 2 );
        } else {
            SoundManager.PlaySE( 3 );
        }
		// An empty slot only plays the sound.
		if ( m_ClickCallBacks[index] != null ) {
			m_ClickCallBacks[index]();
		}
	}

	/// <summary>
	/// BPの＋が押された時の処理
	/// </summary>
	private static void OnClickBPPlus()
	{
		PopupManager.ShowPopupRecovery( Configuration.ePointType.BP );
	}

	/// <summary>
	/// SPの＋が押された時の処理
	/// </summary>
	private static void OnClickSPPlus()
	{
		// Registered for SPPlus only when ShowSp runs.
		PopupManager.ShowPopupRecovery( Configuration.ePointType.SP );
	}
	#endregion

	#region Public
	/// <summary>
	/// 全体の表示を開始する。
	/// </summary>
	/// <param name="menuType">Menu type.</param>
	public static void Show( eMenuType menuType ) {
		// menuType indexes m_MenuTitles, so None or Length are out of range. Only the icon is
		// taken from the entry; m_MenuTitle's text stays as it was.
		Access( ins => {
			ins.m_Root.SetActive( true );
			stMenuTitle	menuTitle = m_MenuTitles[ (int)menuType ];
			ins.m_MenuTitleIcon.SetSprite( ins.m_Atlas, menuTitle.strMenuIconName );
		} );
	}

	/// <summary>
	/// 全体の表示を開始する。
	/// </summary>
	public static void ShowTitle( eMenuArea areaTyep, string titleText )
	{
		Access( ins => {
			ins.m_Root.SetActive( true );
			ins.m_MenuTitle.text = titleText;
			ins.m_MenuTitleIcon.SetSprite( ins.m_Atlas, GetMenuIconName( areaTyep ) );
		} );
	}

	/// <summary>
	/// 指定したエリアに表示するアイコンの名前を取得する。
	/// </summary>
	private static string GetMenuIconName( eMenuArea areaType )
	{
		// Starts from the Other icon and swaps in the area's icon inside Access, so the Other icon
		// is returned whenever Access does not run its callback.
		string	menuIconName = MenuIconName[ (int)eMenuArea.Other ];	// その他に表示するファイル

		Access( ins => {
			menuIconName = MenuIconName[ (int)areaType ];
		} );

		return menuIconName;
	}

	/// <summary>
	/// 全体の表示を終了する。
	/// </summary>
	public static void Hide() {
		Access( ins => ins.m_Root.SetActive( false ) );
	}

	/// <summary>
	/// ボタンコールバックを登録する。
	/// </summary>
	/// <param name="button">Button.</param>
	/// <param name="onClick">On click.</param>
	public static void SetButtonCallback( eButton button, Action onClick ) {
		// Overwrites any earlier handler for that button. Passing null clears it, and
		// OnClickButton then only plays the sound.
		m_ClickCallBacks[(int)button] = onClick;
	}

	/// <summary>
	/// ボタンの有効無効を切り替える。
	/// </summary>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	/// <param name="buttons">Buttons.</param>
	public static void SetButtonEnable( bool enable, params eButton[] buttons ) {
		Access( ins => {
			// Toggles each listed button's content object; after the loop m_Home is hidden
			// whatever enable is.
			for ( int i = 0; i < buttons.Length; ++i ) {
				ins.m_ButtonGroup.GetContent( (int)buttons[i] ).gameObject.SetActive( enable );
			}
			ins.m_Home.SetActive( false );
		} );
	}

	/// <summary>
	/// ボタンを既定のレイアウトにする。
	/// </summary>
	public static void SetDefaultButtonLayout() {
		// Turns on Back, Top and StonePlus; BPPlus and SPPlus keep whatever state they had.
		SetButtonEnable( true, eButton.Back, eButton.Top, eButton.StonePlus );
	}

	/// <summary>
	/// ボタンのレイアウトを変更する
	/// </summary>
	/// <param name="eBtnLayout"></param>
	public static void SetButtonLayout( eButtonLayout eBtnLayout ) {
		// Every case, default included, sets all six blocks (BP, stone, key, SP, gacha point,
		// magic quartz), so a layout never inherits visibility from the previous one. Values
		// outside the enum fall to default, which shows stone and gacha point only.
		switch(eBtnLayout) {
			case eButtonLayout.LayoutA:
				ShowBP();
				ShowStone();
				HideKey();
				HideSp();
				HideGachaPoint();
				HideMagicQuartzItem();
				break;
			case eButtonLayout.LayoutB:
				ShowBP();
				ShowGachaPoint();
				ShowStone();
				HideKey();
				HideSp();
				HideMagicQuartzItem();
				break;
			case eButtonLayout.LayoutC:
				ShowBP();
				ShowKey();
				ShowStone();
				HideSp();
				HideGachaPoint();
				HideMagicQuartzItem();
				break;
			case eButtonLayout.LayoutD:
				ShowBP();
				ShowSp();
				ShowStone();
				HideKey();
				HideGachaPoint();
				HideMagicQuartzItem();
				break;
			case eButtonLayout.LayoutE:
				ShowMagicQuartzItem();
				HideBP();
				HideStone();
				HideKey();
				HideSp();
				HideGachaPoint();
				break;
			default:
				HideBP();
				ShowStone();
				HideKey();
				HideSp();
				ShowGachaPoint();
				HideMagicQuartzItem();
				break;
		}
	}

	/// <summary>
	/// BPを表示
	/// </summary>
	public static void ShowBP() {
		Access( ins => ins.m_BPRoot.SetActive( true ) );
	}

	/// <summary>
	/// BPを非表示
	/// </summary>
	public static void HideBP() {
		Access( ins => ins.m_BPRoot.SetActive( false ) );
	}

	/// <summary>
	/// SPを表示
	/// </summary>
	public static void ShowSp() {
		Access( ins => {
			ins.m_SPRoot.SetActive( true );

			// Each call re-registers OnClickSPPlus; HideSp leaves the handler in place.
			SetButtonCallback( eButton.SPPlus, OnClickSPPlus );
		} );
	}

	/// <summary>
	/// SPを非表示
	/// </summary>
	public static void HideSp() {
		Access( ins => ins.m_SPRoot.SetActive( false ) );
	}

	/// <summary>
	/// 鍵を表示
	/// </summary>
	public static void ShowKey() {
		Access( ins => ins.m_KeyRoot.SetActive( true ) );
	}

	/// <summary>
	/// 転生ポイントを表示
	/// </summary>
	public static void ShowGachaPoint() {
		Access( ins => ins.m_GachaPoint.SetActive( true ) );
	}

	/// <summary>
	/// 転生ポイントを非表示
	/// </summary>
	public static void HideGachaPoint() {
		Access( ins => ins.m_GachaPoint.SetActive( false ) );
	}

	/// <summary>
	/// 石を表示
	/// </summary>
	public static void ShowStone() {
		Access( ins => ins.m_StoneRoot.SetActive( true ) );
	}

	/// <summary>
	/// 石を非表示
	/// </summary>
	public static void HideStone() {
		Access( ins => ins.m_StoneRoot.SetActive( false ) );
	}

	/// <summary>
	/// 鍵を非表示
	/// </summary>
	public static void HideKey() {
		Access( ins => ins.m_KeyRoot.SetActive( false ) );
	}

	/// <summary>
	/// テロップを表示
	/// </summary>
	/// <param name="text"></param>
	public static void ShowTerop( string text ) {
	}

    /// <summary>
    /// ヘッダーを非表示
    /// </summary>
    public static void HideHeader() {
		Access( ins => ins.m_Header.SetActive( false ) );
    }

	/// <summary>
	/// ヘッダーを表示
	/// </summary>
	public static void ShowHeader() {
		Access( ins => {
			// Showing the header also hides the home object, as SetButtonEnable does.
			ins.m_Header.SetActive( true );
			ins.m_Home.SetActive( false );
		} );
	}

	/// <summary>
	/// 家を表示
	/// </summary>
	public static void ShowHome() {
		Access( ins => ins.m_Home.SetActive( true ) );
	}

	/// <summary>
	/// 家を非表示
	/// </summary>
	public static void HideHome() {
		Access( ins => ins.m_Home.SetActive( false ) );
	}

	/// <summary>
	/// テロップを非表示
	/// </summary>
	public static void HideTerop() {
	}

	/// <summary>
	/// フッターを表示
	/// </summary>
	public static void ShowFooter() {
	}

	/// <summary>
	/// フッターを非表示
	/// </summary>
	public static void HideFooter() {
	}

	/// <summary>
	/// BP量を設定する。
	/// </summary>
	/// <param name="value">Value.</param>
	/// <param name="max">Max.</param>
	public static void SetBP( int value, int max, int exValue, int exMax ) {
		Access( ins => {
			// Uses float division, e.g. value 7 of max 10 gives 0.7; a zero max yields an infinite
			// or NaN amount rather than an exception. The label shows value + exValue against max,
			// e.g. 7 + 3 against /10.
			ins.m_BpGauge.amount = value / (float)max;
			ins.m_ExBpGauge.amount = exValue / (float)exMax;
			SetBpText( value + exValue, max, ins.m_BPNumText1, ins.m_BPNumText2 );
			// AddBP animates from these cached values, so they must match what the gauges display.
			ins.m_BpGaugeValue = value;
			ins.m_ExBpGaugeValue = exValue;
		} );
	}

	/// <summary>
	/// BP量を数値ぶん増加させる
	/// </summary>
	/// <param name="value"></param>
	/// <param name="time"></param>
	public static void AddBP( long value, float time ) {
		Access( ins => {
			// Gains fill the main gauge first while it is below max: main 8, max 10, add 5 gives
			// Bp 2 then exBp 3. A loss while main plus extra stays under max comes from the main
			// gauge only.
			if ( value > 0 ? ins.m_BpGaugeValue < Global.UserMaxBp : ins.m_BpGaugeValue + ins.m_ExBpGaugeValue < Global.UserMaxBp ) {
				int Bp = (int)value + ins.m_BpGaugeValue > Global.UserMaxBp ? Global.UserMaxBp - ins.m_BpGaugeValue : (int)value;
				int exBp = (int)value - Bp;
				ins.StartBpCoroutine( Bp, ref ins.m_BpGaugeValue, Global.UserMaxBp, ins.m_BpGauge, time, exBp, ref ins.m_ExBpGaugeValue, Global.UserMaxAdditionalBp, ins.m_ExBpGauge, time );
			} else {
				// Otherwise the extra gauge moves first. A gain with main full goes wholly to
				// extra, and a loss drains extra before main: main 10, extra 3, add −4 gives exBp
				// −3 then Bp −1. The long is cast to int, so values beyond int range wrap.
				int exBp = (int)value + ins.m_ExBpGaugeValue < 0 ? -ins.m_ExBpGaugeValue : (int)value;
				int Bp = (int)value - exBp;
				ins.StartBpCoroutine( exBp, ref ins.m_ExBpGaugeValue, Global.UserMaxAdditionalBp, ins.m_ExBpGauge, time, Bp, ref ins.m_BpGaugeValue, Global.UserMaxBp, ins.m_BpGauge, time );
			}
		} );
	}

	public void StartBpCoroutine( int addValue1, ref int currentValue1, int maxValue1, UIGauge gauge1, float time1, int addValue2, ref int currentValue2, int maxValue2, UIGauge gauge2, float time2 ) {
		// Lambdas cannot capture ref parameters, so the start values are copied. The referenced
		// fields jump straight to their final values before any animation runs.
		int oldNowValue1 = currentValue1;
		int oldNowValue2 = currentValue2;
		currentValue1 += addValue1;
		currentValue2 += addValue2;
		float now1 = 0;
		float now2 = 0;
		int aftValue = currentValue1;
		// Stays set until the last animation step ends; meanwhile OnUpdateRecoverTime skips its
		// SetBP redraw.
		m_isExecutingBpCoroutine = true;
		StartCoroutine( Easing.RateTimeEasing( time1, ( r ) => {
			// Gauge one moves from its old value by r times the change, clamped to 0..maxValue1.
			// The label adds gauge two's old value, so the total stays right while only one gauge
			// moves.
			now1 = Mathf.Max(0, oldNowValue1 + r * addValue1 );
			now1 = Mathf.Min(now1, maxValue1 );
			gauge1.amount = now1 / maxValue1;
			aftValue = (int)now1 + oldNowValue2;
			SetBpText( aftValue, Global.UserMaxBp, m_BPNumText1, m_BPNumText2 );
		}, () => {
			// Gauge two starts only after gauge one finishes, with now1 holding gauge one's last
			// value for the label. With no change for gauge two, the flag clears at once.
			if ( addValue2 != 0 ) {
				StartCoroutine( Easing.RateTimeEasing( time2, ( r ) => {
					now2 = Mathf.Max(0, oldNowValue2 + r * addValue2 );
					now2 = Mathf.Min(now2, maxValue2 );
					gauge2.amount = now2 / maxValue2;
					aftValue = (int)now2 + (int)now1;
					SetBpText( aftValue, Global.UserMaxBp, m_BPNumText1, m_BPNumText2 );
				}, () => {
					m_isExecutingBpCoroutine = false;
				} ) );
			} else {
				m_isExecutingBpCoroutine = false;
			}
		} ) );
	}

	/// <summary>
	/// BPテキストの状態を変更する
	/// </summary>
	/// <param name="totalValue">現在量+追加分の合計</param>
	/// <param name="maxValue"></param>
	/// <param name="text"></param>
	public static void SetBpText( int totalValue, int maxValue, Text text1, Text text2 ) {
		// text1 always shows "/max". At or below max, text2 shows the plain total with a black
		// outline; above max, e.g. 12 of 10, it uses the coloured format with a white outline.
		// text2 needs a CircleOutline component, since GetComponent returns null without one.
		text1.text = string.Format( BP_LBL_BASE_FORMAT, maxValue );
		if ( totalValue <= maxValue ) {
			text2.text = string.Empty + totalValue;
			text2.GetComponent<CircleOutline>().SetColor( Color.black );
		} else {
			text2.text = string.Format( BP_LBL_EX_FORMAT, totalValue );
			text2.GetComponent<CircleOutline>().SetColor( Color.white );
		}
	}

	/// <summary>
	/// SPバーの表示量を指定する
	/// </summary>
	/// <param name="num"></param>
	public static void SetSP( int num ) {
		Access( ins => {
			// Pip i is active when i < num: num 3 with five pips shows pips 0–2. Zero or negative
			// hides all, and a num above the pip count shows all.
			for ( int i = 0; i < ins.m_SpList.Length; ++i ) {
				ins.m_SpList[i].SetActive( i < num );
			}
		} );
	}

	/// <summary>
	/// 鍵の表示量を指定する
	/// </summary>
	/// <param name="num"></param>
	public static void SetKeyNum( int num ) {
		Access( ins => ins.m_KeyNumText.text = Util.ThousandsSep( num ) );
	}

	/// <summary>
	/// 石の表示量を指定する
	/// </summary>
	/// <param name="num"></param>
	public static void SetStoneNum( int num ) {
		Access( ins => ins.m_StoneNumText.text = Util.ThousandsSep( num ) );
	}

	/// <summary>
	/// 転生ポイントの表示量を指定する
	/// </summary>
	/// <param name="num"></param>
	public static void SetGachaPointNum( int num ) {
		Access( ins => ins.m_GachaPointNumText.text = Util.ThousandsSep( num ) );
	}

	/// <summary>
	/// 表示のみ
	/// </summary>
	public static void SetMagicQuartz1( int num ) {
		// The four quartz labels only display counts pushed in by OnUpdateItemData.
		Access( ins => ins.m_MagicQuartz1Lbl.text = Util.ThousandsSep( num ) );
	}

	/// <summary>
	/// 表示のみ
	/// </summary>
	public static void SetMagicQuartz2( int num ) {
		Access( ins => ins.m_MagicQuartz2Lbl.text = Util.ThousandsSep( num ) );
	}

	/// <summary>
	/// 表示のみ
	/// </summary>
	public static void SetMagicQuartz3( int num ) {
		Access( ins => ins.m_MagicQuartz3Lbl.text = Util.ThousandsSep( num ) );
	}

	/// <summary>
	/// 表示のみ
	/// </summary>
	public static void SetMagicQuartz4( int num ) {
		Access( ins => ins.m_MagicQuartz4Lbl.text = Util.ThousandsSep( num ) );
	}

	/// <summary>
	/// 魔結晶を表示
	/// </summary>
	public static void ShowMagicQuartzItem() {
		Access( ins => ins.m_MagicQuartzItem.SetActive(true) );
	}

	/// <summary>
	/// 魔結晶を非表示
	/// </summary>
	public static void HideMagicQuartzItem() {
		Access( ins => ins.m_MagicQuartzItem.SetActive( false ) );
	}

	/// <summary>
	/// 最上位に表示するルートを取得する
	/// </summary>
	/// <returns></returns>
	public static Transform GetFrontRoot() {
		// Stays null if Access does not run its callback.
		Transform rootTrans = null;
		Access( ins => rootTrans = ins.m_FrontRoot );
		return rootTrans;
	}

	/// <summary>
	/// 入力を受け付けない
	/// </summary>
	public static void ShowTapGuard( Action OnClickCallback = null ) {
		// A null argument keeps the last stored callback, so it stays live across later shows;
		// HideTapGuard does not clear it.
		if ( OnClickCallback != null ) {
			m_TapGuardClickCallback = OnClickCallback;
		}
		Access( ins => ins.m_TapGuard.SetActive( true ) );
	}

	/// <summary>
	/// 入力を受け付けるように戻す
	/// </summary>
	public static void HideTapGuard() {
		Access( ins => ins.m_TapGuard.SetActive( false ) );
	}

	/// <summary>
	/// タップガードが押された場合の処理
	/// </summary>
	public void TapGuardOnClick() {
		Access( ins => {
			// Runs the static callback last stored by ShowTapGuard, if any.
			if ( m_TapGuardClickCallback != null ) {
				m_TapGuardClickCallback();
			}
		} );
	}

	/// <summary>
	/// ヘッダーのアルファ値を設定
	/// </summary>
	/// <param name="alpha">透明度に影響。0～1</param>
	public static void SetAlpha( float alpha ) {
		// The CanvasGroup alpha applies to the whole header, from 0 transparent to 1 opaque.
		Access( ins => ins.m_CanvasGroup.alpha = alpha );
	}

	/// <summary>
	/// BP回復時間を取得する
	/// </summary>
	/// <returns></returns>
	public static string GetBPTimeText() {
		string ret = string.Empty;
		Access( ins => {
			// Returns the label OnUpdateRecoverTime last wrote.
			ret = ins.m_BPTimeText.text;
		} );
		return ret;
	}

	/// <summary>
	/// SP回復時間を取得する
	/// </summary>
	/// <returns></returns>
	public static string GetSPTimeText() {
		string ret = string.Empty;
		Access( ins => {
			ret = ins.m_SPTimeText.text;
		} );
		return ret;
	}
	#endregion

    #region プラットフォーム依存
	/// <summary>
	/// android版V-UP機能のため、アプリ復帰時にフロントのデータを同期する
	/// </summary>
	/// <param name="pauseStatus"></param>
	void OnApplicationPause(bool pauseStatus) {
		// Does nothing before user data exists. On pause, the ticker is stopped so the countdown
		// does not run while paused. On resume, fresh data is requested and passed on through
		// Global.UpdateUserData. The ticker is not restarted here; it restarts the next time
		// OnUpdateUserData or SetLocalTime runs.
		if ( Global.isEmptyUserData ) {
			return;
		}
		if ( pauseStatus ) {
			destroyLocalTimeEvent();
		} else {
			Hashtable hash = new Hashtable();
			hash["userID"] = Global.UserId;
			Api.Request( "common/getUserGameData", hash,
				( result ) => {
					Global.UpdateUserData();
				}
			);
		}
	}
	#endregion
}
