/*
 * Shows a six-page flickable union selector with a header icon per union, a footer whose colour,
 * crest and text image cross-fade on each change, and a select button. Init picks tutorial or
 * battle mode. Battle mode first requests the union list from the server, then builds either
 * first-selection pages (key visuals plus server data) or move pages (one standing character per
 * union). Flicks, arrow calls and icon taps all update m_UnionIndex, shift the grid by one page
 * and refresh the shown page through OnArmyShift. Confirming sends the chosen union id, then fades
 * to the next menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//軍勢選択ページ
public class MenuUnionSelect : BaseMenu {

	//------------------------------
	//合戦選択
	public enum eArmyType
	{
		/// <summary>
		/// Read from the "event_type" parameter. Only EverOrSecret (3) maps to the move screen;
		/// every other value, including the default 0, maps to FirstSelect.
		/// </summary>
		FirstHalfSelect = 1,
		LatterHalfSelect = 2,
		EverOrSecret = 3
	}

	//------------------------------
	//選択画面
	public enum eSelectType
	{
		/// <summary>
		/// Sent to the server as editionType, so these numeric values matter.
		/// </summary>
		FirstSelect = 1,	//初回軍勢選択
		MoveSelect = 2	//軍勢選択
	}

	//------------------------------
	//選択画面
	public enum eType
	{
		Tutorial,					//チュートリアル
		Battle,						//戦闘
	}

	//軍パトID
	private static readonly uint[] ARMY_ID = { 1,2,3,4,5,6 };

	//軍勢ページの表示先
	[Header("--軍勢頁面表格")]
	[SerializeField]
	private PagingGrid m_PageGridLayout;

	//軍勢icon配置用
	[Header("--軍勢icon按鈕群組")]
	[SerializeField]
	private MenuButtonGroup m_ButtonGroup;

	//軍勢ページの生成先
	[Header("--軍勢頁面")]
	[SerializeField]
	private MenuUnionSelectItem m_SelectItem;

	//軍勢ページアイコンの生成先
	[Header("--軍勢icon")]
	[SerializeField]
	private ArmyIcon m_Icon;

	//軍勢フッター
	[Header("--層次")]
	[SerializeField]
	private Image m_FooterGradation;

	//フッター家紋
	[Header("--家紋")]
	[SerializeField]
	private UICrossFade m_Crest;

	//フッター文章イメージ
	[Header("--文字圖像")]
	[SerializeField]
	private UICrossFade m_TextImage;

	//フッター家紋アトラス
	[Header("--圖表")]
	[SerializeField]
	private UnityUIAtlas m_Atlas;

	//軍勢代表色
	[Header("--頁尾軍勢代表色")]
	[SerializeField]
	private Image m_FooterColor;

	//検討用背景
	[Header("--活動用背景")]
	[SerializeField]
	private Image m_BackGround;

	//フリック時の軍勢ごとに生成されるページ
	private ItemObjectList<MenuUnionSelectItem> m_PageItems;

	//前回表示ページ
	private int m_PrevPageIndex = 1;

	//軍勢ページ
	private int m_UnionIndex;

	//生成したアイコンリスト保持
	private List<ArmyIcon> m_ArmyIconList = new List<ArmyIcon>();

	//フッターテキストリスト保持
	private List<Sprite> m_TextImageList = new List<Sprite>();

	//キービジュアルリスト
	private List<Sprite> m_KeyImageList = new List<Sprite>();

	//戦闘用情報
	private List<Data_SupporterUnionMove> m_Data = new List<Data_SupporterUnionMove>();

	//次のメニュー保持
	private eMenu m_Next_Menu;

	//フェードコルーチン
	private Coroutine m_FadeCoroutine;

	//戻るメニュー遷移先
	private eMenu m_BackMenu;

	//---------------------------------
	//バナーメニュー用

	//イベントID保持
	private uint m_EventId;

	//背景ID
	private string m_BackgroundId;

	//タイプ保持
	private eType m_Type;

	//遷移タイプ
	private eArmyType m_TransfersType;

	//遷移タイプ　初回か軍勢選択
	private eSelectType m_EventType;

	//表示キャラクター差分
	private List<StoryChara> m_StoryChara = new List<StoryChara>();

	//---------------------------
	//ローカライズ
	private const string SELECT_UNION_FIRST_HALF_POPUP_TEXT = "select_unionbattle_firsthalf_popup_text";
	private const string SELECT_UNION_LATTER_HALF_POPUP_TEXT = "select_unionbattle_latterhalf_popup_text";
	private const string UNION_SELECT_MOVE_POPUP_TEXT = "select_unionbattle_move_popup_text";

	//メモリ解放で消すようのリスト
	private List<ulong> m_uKeys = new List<ulong>();

	#region UNITY_METHOD
	//破棄
	private void OnDestroy()
	{
		m_TextImageList = null;

		// Every ukey recorded by the texture loads is released here before the resource manager is
		// told to free memory.
		for( int i = 0; i < m_uKeys.Count; ++i )
		{
			ResourceLoad.Unload( m_uKeys[i] );
		}

		SingletonMonoBehaviour<ResourceManager>.Instance.DidReceiveMemoryWarning( string.Empty );
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		//フリック時
		if( IsEnableFlick() )
		{
			// A left flick advances to the next union and a right flick goes back one. Wrapping at
			// the ends is handled in ArrowChangePage.
			switch( InputManager.GetFlickDir() )
			{
			case TouchInput.eFlickDir.Left:
				ArrowChangePage( 1 );
				break;

			case TouchInput.eFlickDir.Right:
				ArrowChangePage( -1 );
				break;
			}
		}
	}
	#endregion //UNITY_METHOD

	#region override methods

	//初期化
	public override void Init( Dictionary<string, object> hash )
	{
		base.Init( hash );

		//タイプ保持
		m_Type = TutorialManager.IsFirstTutorial ? eType.Tutorial : eType.Battle;

		// Tutorial mode skips the server request and builds pages at once. Battle mode builds them
		// only after the unionSelect response arrives.
		if( m_Type == eType.Tutorial )
		{
			//初回
			StartCoroutine( InitCoro() );
		}
		else
		{
			//合戦選択遷移場合
			m_TransfersType = (eArmyType)DataGetter.GetDicValue<int>( hash, "event_type", 0 );

			//イベントIDを保持する
			m_EventId = DataGetter.GetDicValue<uint>( hash, "mst_event_id", 0 );

			//初回か軍勢移動
			m_EventType = (m_TransfersType==eArmyType.EverOrSecret) ? eSelectType.MoveSelect : eSelectType.FirstSelect;

			//渡す軍勢タイプの変換
			var hash1 = new Hashtable()
			{
				{ "userID", Global.UserId },
				{ "mstEventSupporterID", m_EventId },
				{ "editionType", (int)m_EventType },
			};

			//軍勢情報取得
			Api.Request( "eventSupporter/unionSelect", hash1, result =>
			{
				//軍勢情報保持
				StartCoroutine( ArmySelectApiSuccess( result ) );

			} );

			//次のメニュー保持
			m_Next_Menu = DataGetter.GetDicValue<eMenu>( hash, "next_menu", eMenu.UnionBattleMainMenu );
		}

		// The footer text image is used only in tutorial mode, where InitTutorial fills
		// m_TextImageList.
		m_TextImage.gameObject.SetActive( (m_Type == eType.Tutorial) );
	}
	#endregion //override methods

	//軍勢ガチャの成功時
	private IEnumerator ArmySelectApiSuccess( object result )
	{
		//レスポンスデータ差し込み
		var data = new DataBase( result );

		//見える対象データのみを抽出してリスト化
		m_Data = data.CreateList<Data_SupporterUnionMove>( "unionList" );

		//背景ID
		m_BackgroundId = data.getValue<string>( "unionmove_background_image" );

		// FirstSelect sets back to the event top and builds the key-visual pages. MoveSelect sets
		// back to the main menu and builds the character pages.
		if( m_EventType == eSelectType.FirstSelect )
		{
			//戻る場合はイベントTOPに遷移させる
			m_BackMenu = eMenu.UnionBattleMainMenu;

			//初回軍勢割り当て
			yield return StartCoroutine( InitCoro() );
		}
		else if( m_EventType == eSelectType.MoveSelect )
		{
			//戻る場合はメインメニューに戻す
			m_BackMenu = eMenu.MainMenu;

			//移動ページへの遷移
			yield return StartCoroutine( InitUnionMoveCoro() );
		}
	}

	//初期化全般
	private IEnumerator InitCoro()
	{
		//軍勢ごとのアイコン生成
		for( int i = 0; i < ARMY_ID.Length; i++ )
		{
			//生成
			var icon = Instantiate( m_Icon );
			Util.Attach( m_ButtonGroup.gameObject, icon.gameObject );

			//軍勢IDをリストから渡す
			icon.Init( i, ARMY_ID[i] );
			// Icons are added in ARMY_ID order, so list position i matches the union index i used
			// by TabButtonActiveChange.
			m_ArmyIconList.Add( icon );
		}

		//軍勢アイコンをボタンにセット
		m_ButtonGroup.onClickEvent += OnClickHeaderArmy;
		// Called after all six icons are attached, so the group's child references include each of
		// them.
		m_ButtonGroup.ResetChildReference();

		//フリック時の軍勢ページを生成
		m_PageItems = new ItemObjectList<MenuUnionSelectItem>( m_SelectItem, 2, m_PageGridLayout.transform );

		//テクスチャロード
		//軍勢名の数分回す
		for( int i = 0; i < ARMY_ID.Length; i++ )
		{
			// Each load is awaited before the next one starts, so m_KeyImageList index i holds the
			// key visual for ARMY_ID[i]. SetItem relies on this order.
			yield return StartCoroutine( ResourceLoad.LoadTutorialKeyVisualTexture( ARMY_ID[i], ( ukey, obj, sp ) =>
			{
				//キービジュアル保持
				m_KeyImageList.Add( sp );

				//削除用ukey保持
				m_uKeys.Add( ukey );

			} ) );
		}

		//モード別初期化
		switch( m_Type )
		{
		//チュートリアル
		case eType.Tutorial:
			yield return StartCoroutine( InitTutorial() );
			break;

		//戦闘
		case eType.Battle:
			yield return StartCoroutine( InitBattle() );
			break;
		}


		//軍勢の初期化
		MovePage( 0 );

		//アクティブ
		TabButtonActiveChange( 0 );

		//初回作成が完了するか待つ
		yield return new WaitWhile( () => m_PageItems == null );

		//フェードイン
		ScreenManager.FadeIn( () =>
		{
			FadeInEnd();
		}

		);
	}

	//移動ページへの初期化全般
	private IEnumerator InitUnionMoveCoro()
	{
		// Reset before each character request and set by its callback, so characters are created
		// one at a time and m_StoryChara stays in ARMY_ID order.
		bool isDone = false;

		//軍勢ごとのアイコン生成
		for( int i = 0; i < ARMY_ID.Length; i++ )
		{
			//生成
			var icon = Instantiate( m_Icon );
			Util.Attach( m_ButtonGroup.gameObject, icon.gameObject );

			//軍勢IDをリストから渡す
			icon.Init( i, ARMY_ID[i] );
			m_ArmyIconList.Add( icon );

			//キャラ表示ID生成
			isDone = false;
			// m_Data is indexed by icon position, so it must hold at least as many entries as
			// ARMY_ID.
			StoryChara.Create( m_Data[i].mst_chara_id.ToString(),m_Data[i].mst_chara_id, gameObject.transform, ( StoryChara obje ) =>
			{
				// Characters start hidden; SetItem shows only the one for the current page.
				obje.Hide();
				m_StoryChara.Add( obje );
				isDone = true;
			} );
			yield return new WaitWhile( () => (isDone == false) );
		}

		//軍勢ページを生成
		m_PageItems = new ItemObjectList<MenuUnionSelectItem>( m_SelectItem, 2, m_PageGridLayout.transform );

		//軍勢アイコンをボタンにセット
		m_ButtonGroup.onClickEvent += OnClickHeaderArmy;
		m_ButtonGroup.ResetChildReference();

		//戦闘時の軍勢
		yield return StartCoroutine( InitBattle() );

		//軍勢の初期化
		MovePage( 0 );

		//アクティブ
		TabButtonActiveChange( 0 );

		//フェードイン
		ScreenManager.FadeIn( () =>
		{
			FadeInEnd();
		}

		);
	}

	//初回軍勢データ作成
	private IEnumerator InitTutorial()
	{
		//テクスチャ生成
		for( int i = 0; i < ARMY_ID.Length; i++ )
		{
			yield return StartCoroutine( ResourceLoad.LoadTutorialKeyTextTexture( ARMY_ID[i], ( ukey, obj, sp ) =>
			{
				//テキストイメージ保持
				m_TextImageList.Add( sp );

				//削除用ukey保持
				m_uKeys.Add( ukey );

			} ) );
		}
	}

	//戦闘時の処理
	private IEnumerator InitBattle()
	{
		//ヘッダーの戻るボタン追加
		CommonUI.SetButtonLayout( CommonUI.eButtonLayout.LayoutA );
		CommonUI.ShowTitle( CommonUI.eMenuArea.Battle, GlobalText.GetText( GlobalTextID.UNION_BATTLE_TITLE, "活動" ) );

		//スクロール禁止
		ScreenManager.ScrollEnable( false );
		// The per-union footer colour image is hidden in battle mode.
		m_FooterColor.gameObject.SetActive( false );

		//背景画像読み込み
		yield return StartCoroutine( ResourceLoad.LoadArmySelectBGSprite( m_BackgroundId, ( ukey, obj, sp ) =>
		{
			m_BackGround.gameObject.SetActive( true );
			m_BackGround.SetSprite( sp );
			//削除用ukey保持
			m_uKeys.Add( ukey );

		} ) );
	}

	//フェード終了後に呼ばれる
	private void FadeInEnd()
	{
		//チュートリアルの場合
		if( TutorialManager.IsFirstTutorial )
		{
			//初回遷移時の処理スタート
			TutorialManager.TutorialProcessRun();
		}
	}

	/// <summary>
	/// ページ変更
	/// </summary>
	/// <param name="shift">シフト値</param>
	public void ArrowChangePage( int shift )
	{
		//フリック中だった場合
		if( m_PageGridLayout.isShifting ) { return; }

		//ページめくりSE
		SoundManager.PlaySE( 4u );

		//ページ管理
		m_UnionIndex = (int)Mathf.Repeat( m_UnionIndex + shift, ARMY_ID.Length );

		//ページセット
		m_PageGridLayout.ShiftPage( shift );
		// m_UnionIndex was wrapped with Mathf.Repeat before this call. With six unions, a shift of
		// +1 from 5 gives 0, and -1 from 0 gives 5.
		OnArmyShift();

		//アクティブ変化
		TabButtonActiveChange( m_UnionIndex );
	}

	//ボタンを押した時の処理
	private void OnClickHeaderArmy( int index )
	{
		// Taps during a page animation are ignored, as are taps on the union already shown.
		if( m_PageGridLayout.isShifting )
		{
			return;
		}

		//すでにその画面にいるならスルー
		if( m_UnionIndex == index )
		{
			return;
		}

		//タブ切り替わり
		SoundManager.PlaySE( 1u );
		MovePage( index );
	}

	// ページを指定
	private void MovePage( int index )
	{
		int shift = 0;
		// Picks a one-page shift direction and treats the ends as adjacent: going from 0 to 5
		// shifts -1 and from 5 to 0 shifts +1; otherwise the sign follows the index comparison.
		// For example, 2 to 4 shifts +1. The initial MovePage(0) from index 0 falls to the else
		// branch and also shifts +1.
		if( m_UnionIndex == 0 && index == ARMY_ID.Length - 1 )
		{
			shift = -1;
		}
		else if( m_UnionIndex == ARMY_ID.Length - 1 && index == 0 )
		{
			shift = 1;
		}
		else if( m_UnionIndex > index )
		{
			shift = -1;
		}
		else
		{
			shift = 1;
		}

		//ページ管理
		m_UnionIndex = index;

		//ページセット
		m_PageGridLayout.ShiftPage( shift );
		OnArmyShift();
	}

	//アイコンのアクティブ切り替え
	private void TabButtonActiveChange( int index )
	{
		//タブ別でBGM切り替え
		SoundManager.PlayBGM( (Configuration.eBGMNo)( (int)Configuration.eBGMNo.ADVOda + index ) );

		// BGM is chosen by offsetting ADVOda by the union index. nowIndex defaults to 0 when no
		// icon is on; the previously selected icon supplies the starting colour for the footer
		// fade.
		int nowIndex = 0;

		//現在選択されている軍勢に合わせてアイコンを処理
		for( int i = 0; i < m_ArmyIconList.Count; i++ )
		{
			//On中であればNOWのインデックスに保持する
			if( m_ArmyIconList[i].IsOn() )
			{
				nowIndex = i;
			}
			// IsOn is read before the selection is set, so the loop captures the old selection
			// before changing it.
			m_ArmyIconList[i].SetSellect( i == index );
		}

		//家紋色チェンジ
		UnionDispChange( nowIndex, index );
	}

	//移動時の処理
	private void OnArmyShift()
	{
		// The item to fill is chosen by the grid's page index, not the union index, since only two
		// page items were created.
		int idx = m_PageGridLayout.pageIndex;

		//移動後の数と変わっていなければ処理しない
		if( m_PrevPageIndex == m_UnionIndex )
		{
			// m_PrevPageIndex starts at 1, so the first MovePage(0) is not skipped here.
			return;
		}

		//移動後の数をアクティブ変化
		SetItem( m_PageItems[idx] );

		//タブボタンアクティブ
		TabButtonActiveChange( m_UnionIndex );
	}

	//軍勢ごとの処理
	private void SetItem( MenuUnionSelectItem _item )
	{
		switch( m_Type )
		{
		//チュートリアル
		case eType.Tutorial:
			_item.Init( ARMY_ID[m_UnionIndex], m_KeyImageList[m_UnionIndex], OnClickSelectButton );
			break;
		//戦闘
		case eType.Battle:

			//初回か選択か
			if( m_EventType == eSelectType.FirstSelect )
			{
				_item.Init( ARMY_ID[m_UnionIndex], m_KeyImageList[m_UnionIndex], OnClickSelectButton, m_Data[m_UnionIndex] );
			}
			//移動
			else if( m_EventType == eSelectType.MoveSelect )
			{
				// Hides the previously shown character before the new one is parented and shown on
				// this page item.
				m_StoryChara[m_PrevPageIndex].Hide();
				_item.InitUnionMove( ARMY_ID[m_UnionIndex], m_StoryChara[m_UnionIndex], OnClickSelectButton, m_Data[m_UnionIndex]  );
			}
			break;
		}

		//前回表示ページ　を　今回のページ　に上書きする
		m_PrevPageIndex = m_UnionIndex;
	}

	//フリック可能か
	private bool IsEnableFlick()
	{
		// Flicks are accepted only when the input manager exists, no touch guard or popup is
		// active, and the grid is not already shifting.
		return SingletonMonoBehaviour<InputManager>.isInstance
			&& InputManager.IsFlick()
			&& !ScreenManager.touchGuardEnable
			&& PopupManager.showingCount == 0
			&& !m_PageGridLayout.isShifting;
	}

	/// <summary>
	/// 軍勢選択ボタンを押した時
	/// </summary>
	public void OnClickSelectButton()
	{
		//必要SE
		SoundManager.PlaySE( 2u );

		//モード別処理
		switch( m_Type )
		{
		//チュートリアル
		case eType.Tutorial:
			// Tutorial mode hands the chosen union id straight to the tutorial flow, without a
			// popup.
			TutorialManager.TutorialProcessRun( ARMY_ID[m_UnionIndex] );
			break;
		case eType.Battle:
			//初回か　選択によってローカライズを切り替え
			string _str = string.Empty;
			// The popup text key follows the event_type passed to Init. FirstHalfSelect and
			// LatterHalfSelect both send FirstSelect as editionType but use different wording.
			switch( m_TransfersType)
			{
				//初回前半遷移
			case eArmyType.FirstHalfSelect:
				_str = SELECT_UNION_FIRST_HALF_POPUP_TEXT;
				break;
				//初回後半移動
			case eArmyType.LatterHalfSelect:
				_str = SELECT_UNION_LATTER_HALF_POPUP_TEXT;
				break;
			case eArmyType.EverOrSecret:
				 _str = UNION_SELECT_MOVE_POPUP_TEXT;
				break;
			}

			// Next is handed to the popup rather than called here. The union name comes from
			// master data keyed by the union id string.
			PopupManager.ShowPopupUnionSelect( MasterBase<MasterUnionData>.Get( ARMY_ID[m_UnionIndex].ToString() ).UnionName, GlobalText.GetText( _str, "" ),Next, (int)m_EventType );

			break;
		}

	}

	//server通信
	private void Next()
	{
		//api呼ぶ
		var hash = new Hashtable()
		{
			{ "userID", Global.UserId },
			{ "mstUnionID", ARMY_ID[m_UnionIndex] },
			{ "mstEventSupporterID", m_EventId },
			{ "editionType", (int)m_EventType },
		};

		//センサ侍ることの防止用
		ScreenManager.touchGuardEnable = true;

		//軍勢選択
		Api.Request( "eventSupporter/unionConfirm", hash, result =>
		{
			// The touch guard set before this request also disables flicking through
			// IsEnableFlick.
			ArmyConfirmApiSuccess( result );
		} );
	}

	//軍勢選択API成功時
	private void ArmyConfirmApiSuccess( object result )
	{
		//レスポンスデータ差し込み
		var data = new DataBase( result );

		//遷移メニューへパラメータを渡す
		var hash = new Dictionary<string, object>()
		{
			{ "id" , m_EventId},
		};

		//センサ侍ることの防止用
		ScreenManager.touchGuardEnable = true;

		//フェードアウト
		ScreenManager.FadeOut( () =>
		{
			// Goes to the menu read from "next_menu" in Init and passes the event id under "id".
			UnitySceneManager.LoadMenu( m_Next_Menu, hash, true );
		}
		);

	}

	//色をそれぞれの軍勢の色に変える
	private Color GetFamilyCrestColor( int rollNum )
	{
		// Maps the zero-based union index to a one-based army id; for example, index 0 gives id 1,
		// matching ARMY_ID.
		return Global.ArmyColor( ( uint )rollNum + 1 );
	}

	//UnionBaseColor切り替え
	private void UnionDispChange( int now, int next )
	{
		//フェード処理が動いていれば　KILL
		if( m_FadeCoroutine != null )
		{
			// The running fade is stopped first, so two fades never write the gradation colour at
			// once.
			StopCoroutine( m_FadeCoroutine );
		}

		Color prevColor = GetFamilyCrestColor( now );
		Color footerColor = GetFamilyCrestColor( next );
		Sprite crest = Global.GetFamilyCrestSprite( m_Atlas, ( uint )next + 1 );

		//状態に合わせて画像切り替え
		m_FadeCoroutine = StartCoroutine( Easing.RateTimeEasing( m_PageGridLayout.m_CenteringTime, r =>
		{
			// Uses the grid's m_CenteringTime, the same duration passed to the crest cross-fade,
			// so both footer changes last equally long.
			m_FooterGradation.color = Color.Lerp( prevColor, footerColor, r );
		} ) );

		//家紋切り替え
		m_Crest.CrossFade( crest, m_PageGridLayout.m_CenteringTime, footerColor );
		// m_TextImageList is filled only by InitTutorial, so in battle mode it is empty and this
		// step is skipped.
		if( m_TextImageList.Count > next )
		{
			m_TextImage.CrossFade( m_TextImageList[next], m_PageGridLayout.m_CenteringTime, Color.white );
		}
	}

	/// <summary>
	/// 戻るボタンを押した時の処理
	/// </summary>
	protected override void OnBack()
	{
		base.OnBack();

		//戻る遷移用への値追加
		var hash = new Dictionary<string, object>() { { "id", m_EventId } };

		//センサ侍ることの防止用
		ScreenManager.touchGuardEnable = true;

		//前のメニューに戻る
		ScreenManager.FadeOut( () =>
		{
			// m_BackMenu is set in ArmySelectApiSuccess: the event top for first selection, the
			// main menu for moving.
			UnitySceneManager.LoadMenu( m_BackMenu ,hash, true );
		}
		);
	}
}
