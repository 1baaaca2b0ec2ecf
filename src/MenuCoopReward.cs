/*
 * Shows a coop event's ranking and point rewards in two scroll lists and switches between them
 * with a two-tab toggle. On a normal open, Init sends "eventRaid/userReward"; APISuccess then
 * parses both lists, starts their icon loaders, waits half a second, builds the lists and turns on
 * the requested tab. When the hash holds "cardStatus", Init instead restarts the loaders on
 * whatever lists the fields already hold. Receiving single or all point rewards rewrites
 * receive_type in m_PointData, which SetEnableAllRecieveButton reads to restyle the all-receive
 * button. Card icons and names are cached per present_value, so a card that repeats is fetched
 * once.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;

/// <summary>
/// イベントミッション結果一覧
/// </summary>
public class MenuCoopReward : BaseMenu {
	//--アイテムのサイズ(SceneEventReward基準)--    
	private const int CONST_ITEM_SIZE_ON_SINGLE_LINE = 256; //アイテム１行のサイズ
	/// <summary>
	/// A ranking row holding more than CONST_MAX_REWARD_ITEM_COUNT_ON_SINGLE_LINE items is drawn on
	/// two lines and takes this height instead of the single-line one.
	/// </summary>
	private const int CONST_ITEM_SIZE_ON_MULTI_LINE = 416; //アイテム２行のサイズ
	private const int CONST_MAX_REWARD_ITEM_COUNT_ON_SINGLE_LINE = 5;
	//--Fields------------------------------------------
	[SerializeField] private Text m_Period = null;
	[SerializeField] private RankingRewardItemListCreator m_RankingList = null;
	[SerializeField] private RectTransform m_RankingListItem = null;
	[SerializeField] private ItemListCreator m_PointList = null;
	[SerializeField] private RectTransform m_PointListItem = null;
	[SerializeField] private GameObject m_NotRewardText = null; //ランキングでもらえる報酬が無い時に表示するテキスト
	[SerializeField]
	private ToggleGroupContents m_Toggle = null;
	[SerializeField]
	private Button m_AllRecieveButton = null;
	[SerializeField]
	private Image m_ImgAllReceive = null;
	[SerializeField]
	private Text m_TxtAllReceive = null;
	[SerializeField]
	private UnityUIAtlas m_Atlas = null;
	/// <summary>
	/// Gets the unique key of each reward resource loaded through Global.GetRewardData in
	/// SetLoadItemData.
	/// </summary>
	private List<ulong> m_uKeyList = new List<ulong>();
	private List<Data_RankingReward> m_RankingData = null;
	private List<Data_EventReward> m_PointData = null;
	private uint m_EventID = 0;
	private string m_RankingTitme = null;
	private string m_PointTitme = null;
	/// <summary>
	/// Filled together with m_PointCardNameList and m_CardSpriteList in SetLoadItemData. Only
	/// m_CardSpriteList is checked for a cache hit, so the name dictionaries must get the same keys
	/// at the same time, or the cache-hit lookup throws.
	/// </summary>
	private Dictionary<uint, string> m_RankCardNameList = new Dictionary<uint, string>();//ランキング報酬のカード名
	private Dictionary<uint, string> m_PointCardNameList = new Dictionary<uint, string>();//ポイント報酬のカード名
	private Dictionary<uint, Sprite> m_CardSpriteList = new Dictionary<uint, Sprite>();//すでに取得してきたカードのアイコン

	/// <summary>
	/// Index 0 is the disabled look and 1 the enabled look, chosen by Convert.ToInt32 of the enable
	/// flag. The two arrays below use the same order and must stay aligned.
	/// </summary>
	private static readonly string[] TXT_ID_ALL_RECEIVED = 
	{
		"menu_prebox_btn_recieved",
		"menu_prebox_btn_recieve_all"
	};

	private static readonly string[] FILE_NAME_ALL_RECEIVE_BTN =
	{
		"com_btn_s_gray",
		"com_btn_s_off_yellow"
	};

	private static readonly Color32[] COLOR_ALL_RECEIVE_FONT =
	{
		new Color32(180, 180, 180, 255),
		new Color32(255, 255, 255, 255)
	};
	//--Properties--------------------------------------
	//--Term--------------------------------------
	private const string RECEIVE_TITLE_CONF = "common_conf";
	private const string TITLE = "coop_title";//報酬一覧
	private const string TITLE_RECIEVE = "common_recieve_popup_title";//報酬受け取り
	private const string CONST_RECIEVE_ALERT = "common_recieve_alert_msg";//報酬を受け取ってください
	private const string COMMON_YES = "common_yes";//はい
	private const string COMMON_NO = "common_no";//いいえ
	private const string RANKING_CARD_NAME_FORMAT = "[{0}]\n{1}"; //ランキング用カード名編集フォーマット
	private const string POINT_CARD_NAME_FORMAT = "[{0}]{1}"; //ポイント用カード名編集フォーマット

	//--Unity method------------------------------------

	private void OnDestroy()
	{
		// Restores the shared UI state that this menu changes.
		CommonUI.HideSp();
		CommonUI.ShowFooter();
		CommonUI.HideHome();
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	public override void Init( Dictionary<string, object> hash )
	{
		base.Init( hash );

		// Set when coming back from the card status screen; no request is sent and the toggle
		// handler is not subscribed on this path.
		if( hash.ContainsKey( "cardStatus" ) )
		{
			StartCoroutine( LoadResourceEvent( m_PointData, null ) );
			StartCoroutine( LoadResourceRanking( m_RankingData, null ) );

			ScreenManager.FadeIn( () =>
			{
				ScreenManager.touchGuardEnable = false;
			} );
		}
		else
		{
			// Missing "id" gives event 0.
			m_EventID = DataGetter.GetDicValue<uint>( hash , "id" , 0 );
			// With no "achive_type", the Ranking tab is opened.
			MenuRewardListItem.eAchiveType openType = DataGetter.GetDicValue<MenuRewardListItem.eAchiveType>( hash , "achive_type" , MenuRewardListItem.eAchiveType.Ranking );

			Hashtable paramets = new Hashtable();
			paramets[ "mstEventRaidID" ] = m_EventID;

			// The response is handled in a coroutine because APISuccess waits for icons before
			// building the lists.
			Api.Request( "eventRaid/userReward" , paramets , ( result ) =>
			{
				StartCoroutine( APISuccess( result , openType ) );
			} );

			//ラジオボタンの変更
			m_Toggle.onValueChanged += onValueChanged;
			// The handler is subscribed only on the request path, so tab switching works only
			// after a normal open.
			m_Toggle.ResetChildReference();
		}

		CommonUI.SetButtonLayout( CommonUI.eButtonLayout.LayoutD );
		CommonUI.ShowTitle( CommonUI.eMenuArea.Battle , GlobalText.GetText( TITLE ) );
		CommonUI.ShowHome();
	}

	private IEnumerator APISuccess( object result , MenuRewardListItem.eAchiveType opentype )
	{
		DataBase data = new DataBase( result );
		// Ranking rewards sit one level deeper than point rewards, under the "ranking" object.
		DataBase ranking = new DataBase( data.getValue<object>( "ranking" ) );
		m_RankingData	= ranking.CreateList<Data_RankingReward>( "rankingList" );
		m_PointData		= data.CreateList<Data_EventReward>( "userRewardList" );

		m_PointTitme = data.getValue<string>( "point_receive_time" );
		m_RankingTitme = data.getValue<string>( "ranking_receive_time" );

		// Each loader decrements endCnt when it finishes, but the layout below waits a fixed half
		// second rather than checking this counter. Icons that take longer are written into the
		// data after the lists are built.
		int endCnt = 2;
		StartCoroutine( LoadResourceEvent( m_PointData , () =>
		{
			endCnt --;
		} ) );

		StartCoroutine( LoadResourceRanking( m_RankingData , () =>
		{
			endCnt --;
		} ) );

		yield return new WaitForSeconds( 0.5f ); //アイコンの取得を待つ

		//アイテム数が５つを超えるものは２列表示にして横幅を調整
		var num = m_RankingData.Count( d => d.presentList.Count > CONST_MAX_REWARD_ITEM_COUNT_ON_SINGLE_LINE ) * CONST_ITEM_SIZE_ON_MULTI_LINE;
		num += m_RankingData.Count( d => d.presentList.Count <= CONST_MAX_REWARD_ITEM_COUNT_ON_SINGLE_LINE ) * CONST_ITEM_SIZE_ON_SINGLE_LINE;
		//ランキング報酬
		m_RankingList.Init( m_RankingData.Count , m_RankingListItem , (int index , GameObject obj) =>
		{
			MenuRewardRankingListItem listItem = obj.GetComponent<MenuRewardRankingListItem>();
			listItem.Init( m_EventID , m_RankingData[ index ] , ReceiveReward, MenuRewardRankingListItem.eRewardType.Coop );
		} , null , num );

		//コープポイント報酬
		m_PointList.Init( m_PointData.Count , m_PointListItem , (int index , GameObject obj) =>
		{
			MenuRewardListItem listItem = obj.GetComponent<MenuRewardListItem>();
			listItem.Init( m_EventID , m_PointData[ index ] , MenuRewardListItem.eAchiveType.Point , ReceiveReward , CheckEnableAllRecieveButton , MenuRewardListItem.eRewardType.Coop );
		} , null , true );

		// Scrolls to the first reward that is not yet received or not yet achieved. If every
		// reward is already received, the list is not moved.
		for( var i = 0; i < m_PointData.Count; i++ )
		{
			if( m_PointData[ i ].receive_type == Configuration.eReceiveButtonType.NotReceiveYet || m_PointData[ i ].receive_type == Configuration.eReceiveButtonType.NotAchieved )
			{
				m_PointList.MoveItem( i );
				break;
			}
		}

		SetEnableAllRecieveButton( m_PointData );

		// Exactly one tab is switched on, chosen by the type passed from Init.
		m_Toggle.contents[ 0 ].isOn = MenuRewardListItem.eAchiveType.Ranking == opentype;
		m_Toggle.contents[ 1 ].isOn = MenuRewardListItem.eAchiveType.Point == opentype;

		ScreenManager.FadeIn( () =>
		{
			ScreenManager.touchGuardEnable = false;
		} );
	}

	/// <summary>
	/// With the default 0, no entry is marked and only the button style is refreshed; the
	/// all-receive flow uses this after it has marked the entries itself.
	/// </summary>
	public void CheckEnableAllRecieveButton(uint achieveId = 0)
	{
		SetDataToAlreadyRecieve(m_PointData, achieveId);

		SetEnableAllRecieveButton(m_PointData);
	}

	/// <summary>
	/// 受け取ったポイント報酬をコレクションから探し、受け取り済みのデータに更新する
	/// </summary>
	/// <param name="list"></param>
	/// <param name="achieveId"></param>
	private void SetDataToAlreadyRecieve(List<Data_EventReward> list, uint achieveId = 0)
	{
		// Only the first entry whose achieve_id matches is marked; a zero id marks nothing.
		if (achieveId != 0)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].achieve_id == achieveId)
				{
					list[i].receive_type = Configuration.eReceiveButtonType.AlreadyRecieve;
					break;
				}
			}
		}
	}
	/// <summary>
	/// 一括受け取りボタンを活性化させる状態で表示するか判定して設定する
	/// </summary>
	/// <param name="list"></param>
	private void SetEnableAllRecieveButton(List<Data_EventReward> list)
	{
		// Any entry not yet received, including ones still NotAchieved, keeps the button enabled.
		// An empty list disables it.
		bool isEnableButton = false;
		for (int i = 0; i < m_PointData.Count; ++i)
		{
			if (m_PointData[i].receive_type != Configuration.eReceiveButtonType.AlreadyRecieve)
			{
				isEnableButton = true;
				break;
			}
		}

		// 活性非活性の設定
		m_AllRecieveButton.enabled = isEnableButton;

		// false maps to 0 and true to 1, selecting from the three look-up arrays.
		int index = Convert.ToInt32(isEnableButton);
		m_ImgAllReceive.sprite = m_Atlas.GetSprite(FILE_NAME_ALL_RECEIVE_BTN[index]);
		m_TxtAllReceive.text = GlobalText.GetText(TXT_ID_ALL_RECEIVED[index]);
		m_TxtAllReceive.color = COLOR_ALL_RECEIVE_FONT[index];
	}

	/// <summary>
	/// Acts only for the tab being switched on. Index 0 is the ranking tab; every other index shows
	/// the point list.
	/// </summary>
	private void onValueChanged( bool bIsOn , bool bValue , int num )
	{
		if( bIsOn )
		{
			if( num == 0 )
			{
				RankingShow();
			}
			else
			{
				PointShow();
			}
		}
	}

	private void RankingShow()
	{
		// The hidden list is moved 1334 units to the side rather than deactivated, so its built
		// items stay in place.
		m_RankingList.gameObject.transform.localPosition = Vector3.zero;
		m_PointList.gameObject.transform.localPosition = new Vector3( 1334 , 0 );

		// The data is still null until APISuccess has run, so only the positions change before
		// then.
		if( m_RankingData != null )
		{
			m_NotRewardText.SetActive( m_RankingData.Count <= 0 );
			m_Period.text = m_RankingTitme;
		}
	}

	public void PointShow()
	{
		m_RankingList.gameObject.transform.localPosition = new Vector3( 1334 , 0 , 0 );
		m_PointList.gameObject.transform.localPosition = Vector3.zero;

		if( m_PointData != null )
		{
			m_NotRewardText.SetActive( m_PointData.Count <= 0 );
			m_Period.text = m_PointTitme;
		}
	}

	/// <summary>
	/// If any received reward is an event story, the first one found triggers a yes/no popup
	/// offering to play it; otherwise the server's reward message is shown.
	/// </summary>
	private void ReceiveReward( object _result , params Data_RewardData[] _data )
	{
		bool isContinue = false;
		string message = new DataBase( _result ).getValue<string>( "rewardMessage" );
		Data_RewardData storydata = null;

		for( int i = 0; i < _data.Length; i++ )
		{
			if( _data[ i ].present_type == (int)Configuration.eRewardType.EventStory )
			{
				isContinue = true;
				storydata = _data[ i ];
				break;
			}
		}

		if( isContinue )
		{
			//はい/いいえ
			PopupManager.ShowTwoSelect( GlobalText.GetText( RECEIVE_TITLE_CONF ) , message , ( bool isYes , PopupBase popupBase ) =>
			{
				if( isYes )
				{
					Hashtable paramets = new Hashtable();
					// For a story reward, present_value holds the event story id.
					paramets[ "mstEventStoryID" ] = storydata.present_value;
					paramets[ "masterVersion" ] = Global.master_version;

					Api.Request( "story/selectEvent" , paramets , ( obj ) =>
					{
						DataBase json = new DataBase( obj );
						Data_DownloadList voiceList = new Data_DownloadList( json.getValue<object>( "voiceDownloadData" ) );
						Dictionary<string , object> hash = new Dictionary<string , object>();

						// Returning from the story reopens this menu with this event on the Point
						// tab.
						Dictionary<string , object> backhash = new Dictionary<string , object>();
						backhash.Add( "id" , m_EventID );
						backhash.Add( "achive_type" , MenuRewardListItem.eAchiveType.Point );

						hash.Add( "story_name" , json.getValue<string>( "scriptName" ) );
						hash.Add( "first_rewards" , json.CreateList<Data_RewardData>( "rewardDataList" ) );
						hash.Add( "back_data" , backhash );
						hash.Add( "back_menu" , eMenu.MenuCoopReward );
						hash.Add( "type" , StoryScene.eStory_Type.EVENT );
						hash.Add( "story_id" , storydata.present_value );
						hash.Add( "id" , m_EventID );

						// After the fade, voice files are checked. If an update is needed, the
						// download scene runs before the story; otherwise the story scene loads
						// directly.
						ScreenManager.FadeOut( () =>
						{
							VoiceMangeUtil.CheckFilesUpdate(voiceList,(isUpdate)=>
							{
								if(isUpdate)
								{
									VoiceMangeUtil.MoveDLScene(voiceList,eScene.Story,hash);
								}
								else
								{
									UnitySceneManager.LoadScene( eScene.Story , hash , true );
								}
							});
						} );

					} , () =>
					{
						return null;
					} );
					//Popup表示中に戻るボタンが反応しないようにブロック
					popupBase.onEndCloseEvent += ( popup ) =>
					{
						InputManager.BackKeyEventLock( true );
					};
				}

				// The popup closes whether or not the player chose yes.
				popupBase.Close();
			} );
		}
		else
		{
			PopupManager.ShowMessage( GlobalText.GetText( TITLE_RECIEVE ) , message , ( System.Action end ) =>
			{
				end.Invoke();
			} , null );
		}
	}

	protected override void OnBack()
	{
		base.OnBack();

		// Blocks touches during the fade back to the coop main menu, which is opened with the same
		// event id.
		ScreenManager.touchGuardEnable = true;

		Dictionary<string , object> dic = new Dictionary<string , object>();
		dic[ "id" ] = m_EventID;

		ScreenManager.FadeOut( () =>
		{
			UnitySceneManager.LoadMenu( eMenu.MenuCoopMain , dic , true );
		} );
	}

	/// <summary>
	/// イベントアイテムの画像読み込み
	/// </summary>
	private IEnumerator LoadResourceEvent( List<Data_EventReward> _list, Action _endCall )
	{
		// Loads one reward at a time; each SetLoadItemData finishes before the next starts.
		for( int idx = 0; idx < _list.Count; idx++ )
		{
			yield return SetLoadItemData( _list[idx].reward_data, MenuRewardListItem.eAchiveType.Point );
		}
		if( _endCall != null ) _endCall();
	}

	/// <summary>
	/// ランキングアイテムの画像読み込み
	/// </summary>
	private IEnumerator LoadResourceRanking( List<Data_RankingReward> _list, Action _endCall )
	{
		// Within each rank, all of its items load in parallel, and the loop waits until every one
		// reports back before moving to the next rank. Example: 3 items set endCnt to 3, and each
		// finished load decrements it until it reaches 0. A rank with no items passes the wait at
		// once.
		var endCnt = 0;

		for( int rank_idx = 0; rank_idx < _list.Count; rank_idx++ )
		{
			//アイテムの取得に時間がかかるので、並列にして短縮する
			endCnt = _list[ rank_idx ].presentList.Count;

			for( int idx = 0; idx < _list[ rank_idx ].presentList.Count; idx++ )
			{
				//アイテムの取得に時間がかかるので、並列にして短縮する
				StartCoroutine( SetLoadItemData( _list[ rank_idx ].presentList[ idx ] , MenuRewardListItem.eAchiveType.Ranking , ( ) =>
				{
					endCnt --;
				}) );
			}

			yield return new WaitUntil( ( ) =>
			{
				return endCnt <= 0;
			} );
		}

		if( _endCall != null ) _endCall();
	}

	/// <summary>
	/// 報酬アイテムのアイコンと名前の読み込み
	/// </summary>
	/// <returns></returns>
	/// <param name="_data">Data.</param>
	private IEnumerator SetLoadItemData( Data_RewardData _data, MenuRewardListItem.eAchiveType _type, System.Action endCall = null) 
	{
		//カードのアイコンを複数取得しない対応
		if (_data.present_type == (int)Configuration.eRewardType.Card)
		{
			// On a cache hit, the stored sprite and the name variant for this list are used, and
			// endCall runs without a request.
			if (m_CardSpriteList.ContainsKey(_data.present_value))
			{
				_data.icon = m_CardSpriteList[_data.present_value];
				// Ranking names use the format with a line break between nickname and name; point
				// names do not.
				_data.item_name = _type == MenuRewardListItem.eAchiveType.Point ? m_PointCardNameList[_data.present_value] : m_RankCardNameList[_data.present_value];
				if(endCall != null) endCall();
				yield break;
			}
		}

		// The callback runs once the reward's name, unique key and sprite are available.
		yield return Global.GetRewardData( (Configuration.eRewardType)_data.present_type , _data.present_value , (_name , _ukey , _sp) =>
		{
			if (_data.present_type == (int)Configuration.eRewardType.Card)
			{
				MasterCardData _cardData = MasterBase<MasterCardData>.Get( _data.present_value.ToString() );

				// Parallel loads of the same card can all miss the cache before any callback runs,
				// so this check keeps Dictionary.Add from throwing on a duplicate key.
				if (!m_CardSpriteList.ContainsKey(_data.present_value))
				{
					// A card with no nickname shows only its name. Otherwise it shows "[nickname]"
					// before the name.
					m_RankCardNameList.Add(_data.present_value, string.IsNullOrEmpty(_cardData.CardNickName) ? _cardData.CardName : string.Format(RANKING_CARD_NAME_FORMAT, _cardData.CardNickName, _cardData.CardName));
					m_PointCardNameList.Add(_data.present_value, string.IsNullOrEmpty(_cardData.CardNickName) ? _cardData.CardName : string.Format(POINT_CARD_NAME_FORMAT, _cardData.CardNickName, _cardData.CardName));
					m_CardSpriteList.Add(_data.present_value, _sp);
				}
				// For cards, the returned name is replaced by the formatted name for this list.
				_name = _type == MenuRewardListItem.eAchiveType.Point ? m_PointCardNameList[_data.present_value] : m_RankCardNameList[_data.present_value];
			}

			_data.icon		= _sp;
			_data.item_name = _name;
			m_uKeyList.Add( _ukey );

		} );
		// Called after the fetch, which is how LoadResourceRanking counts finished loads.
		if( endCall != null ) endCall();
	}

	/// <summary>
	/// 一括受け取りボタンクリック
	/// </summary>
	public void OnAllReceiveButtonClicked()
	{
		SoundManager.PlaySE( 2u, false );

		// Only NotReceiveYet counts here. A list holding only NotAchieved entries keeps the button
		// enabled, but clicking it shows the alert below.
		bool bIsMissedReceive = false;
		for( var i = 0; i < m_PointData.Count; ++i )
		{
			if( m_PointData[ i ].receive_type == Configuration.eReceiveButtonType.NotReceiveYet )
			{
				bIsMissedReceive = true;
				break;
			}
		}

		// 受け取れる報酬がない場合
		if( !bIsMissedReceive )
		{
			// 報酬を受け取ってください
			PopupManager.ShowMessage(GlobalText.GetText(TITLE_RECIEVE), GlobalText.GetText(CONST_RECIEVE_ALERT), (System.Action close) =>
			{
				close();
			}, null);
			return;
		}

		Hashtable paramets = new Hashtable();
		paramets["userID"] = Global.UserId;
		paramets["mstEventRaidID"] = m_EventID;

		Api.Request("eventRaid/receiveAllUserAchieveReward", paramets, (result) =>
		{
			// Marks each received item and redraws its button. m_PointData is updated separately
			// below.
			List<GameObject> contents = m_PointList.GetContents();
			for (int i = 0; i < contents.Count; ++i)
			{
				MenuRewardListItem item = contents[i].GetComponent<MenuRewardListItem>();
				if (item.m_Data.receive_type == Configuration.eReceiveButtonType.NotReceiveYet)
				{
					item.m_Data.receive_type = Configuration.eReceiveButtonType.AlreadyRecieve;
					item.ButtonSet();
				}
			}

			// 受け取ったポイントの報酬を取得
			for (int i = 0; i < m_PointData.Count; ++i)
			{
				if (m_PointData[i].receive_type == Configuration.eReceiveButtonType.NotReceiveYet)
				{
					m_PointData[i].receive_type = Configuration.eReceiveButtonType.AlreadyRecieve;
				}
			}

			// Called with no id, so it only restyles the button from the updated data.
			CheckEnableAllRecieveButton();

			var data = new DataBase(result);
			string message = data.getValue<string>("rewardMessage");
			// The server decides whether a story was among the rewards. If so, the player can jump
			// to the coop event story select menu.
			bool isContinue = data.getValue<bool>("isContainEventStory");

			if( isContinue )
			{
				var popup = PopupManager.ShowTwoSelect(new Vector2(960, 500), GlobalText.GetText(TITLE_RECIEVE), message, (bool yes, PopupBase popupBase) =>
				{
					if (yes)
					{
						var parameter = new Dictionary<string, object>();
						parameter["event_type"] = (uint)Configuration.eEventType.Coop;
						parameter["mst_event_id"] = m_EventID;
						parameter["back_eventpage"] = true;

						// Blocks touches while fading out to the story select menu.
						ScreenManager.touchGuardEnable = true;

						ScreenManager.FadeOut(() =>
						{
							UnitySceneManager.LoadMenu(eMenu.MenuEventStorySelect, parameter, true);
						});

						//Popup表示中に戻るボタンが反応しないようにブロック
						popupBase.onEndCloseEvent += (closedPopup) =>
						{
							InputManager.BackKeyEventLock(true);
						};
					}

					popupBase.Close();
				});
				// Hides both scrollbars of the popup.
				popup.SetScrollBar(false, false);
			}
			else
			{
				PopupManager.ShowMessage(GlobalText.GetText(TITLE_RECIEVE), message, (System.Action close) =>
				{
					close();
				}, null);
			}

		});
	}
}
