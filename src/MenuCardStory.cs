/*
 * Shows the story menu for one card. Init works out the card ID from the incoming parameters and
 * requests story/cardStoryList. APISuccsses then fills the header (name, affection percentage,
 * crest, stand image, and for S rarity the sub-character mini icons) and builds the story list.
 * Clicking a list button requests story/selectCard and moves to the Story scene, passing back data
 * so this menu can be rebuilt later. Loaded resource keys are kept in m_uKeyList and released in
 * OnExit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 618	// StartCoroutine 警告抑制

/// <summary>
/// カードストーリーメニュー
/// </summary>
public class MenuCardStory : BaseMenu
{
	#region 変数群
	[Header("--親愛度百分比文字")]
	[SerializeField] private Text m_PersonalText;

	[Header("親愛度百分比文字小數點")]
	[SerializeField] private Text m_PersonalPointText;

	[Header("--角色名稱文字")]
	[SerializeField] private Text		m_CardName;

	[Header("--無限劇情")]
	[SerializeField] private ItemListCreator		m_List;

	[Header("--清單顯示道具")]
	[SerializeField] private RectTransform		m_ListItem;

	[Header("--卡片圖像")]
	[SerializeField] private Image		m_CardImage;

	[Header("--迷你角色icon")]
	[SerializeField] private CardStoryMiniIconsController	m_MiniIconsController;

	[Header("--家紋")]
	[SerializeField] private Image			m_Crest;

	[Header("--共通圖表")]
	[SerializeField] private UnityUIAtlas		m_CommonAtlas;

	[Header("--按鈕管理")]
	[SerializeField] private MenuButtonGroup	m_ButtonGroup;

	[Header("--交流物件")]
	[SerializeField] private GameObject m_SkinShipObj;

	private static readonly string CRESTFORMAT				= "com_symbol_{0}";
	private static readonly string NICKNAMEFORMAT			= "cardstory_nickname";
	private static readonly string NAMEFORMAT				= "cardstory_name";
	private static readonly string TITLE					= "cardstory_title";
	private static readonly Vector3 S_CHARA_POS			= new Vector3( -460f, -70f, 0f );
	private static readonly Vector3 CHARA_POS				= new Vector3( -408f, 0f, 0f );

	private Data_CardStory		   m_Data;
	private UInt32				   m_SelectCardID	= 0;
	private Data_CardParam		   m_CardParam	= null;
	/// <summary>
	/// Passed in by the caller and handed back unchanged in OnBack; it stays 0 when absent.
	/// </summary>
	private int					   m_BackCardStatusFlg;
	private eMenu				   m_BackMenu;

	/// <summary>
	/// Keys of the stand image and mini icons loaded here, released in OnExit.
	/// </summary>
	private List<UInt64>		   m_uKeyList = new List<UInt64>();
	#endregion


	#region 関数群

	private void Start()
	{
		// Button numbers are list indexes, set by MenuCardStoryItem.Init.
		m_ButtonGroup.onClickEvent += OnClickStory;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="hash"></param>
	public override void Init( Dictionary<string, object> hash )
	{
		base.Init( hash );

		CommonUI.SetButtonLayout( CommonUI.eButtonLayout.LayoutA );
		CommonUI.ShowTitle( CommonUI.eMenuArea.Story, GlobalText.GetText( TITLE ) );
		CommonUI.ShowHome();

		// A full card param wins over a bare card ID. The skinship object is shown only when a
		// param was given, since OnClickSkinship forwards that param.
		if ( hash.ContainsKey( "selected_card_param" ) )
		{
			m_CardParam	 = (Data_CardParam)hash[ "selected_card_param" ];
			m_SelectCardID = m_CardParam.MstCardId;
		}
		else if ( hash.ContainsKey( "selected_card_id" ) )
		{
			m_SelectCardID = (UInt32)hash[ "selected_card_id" ];
		}

		if ( hash.ContainsKey( "back_cardStatusFlg" ) )
		{
			m_BackCardStatusFlg = (int)hash[ "back_cardStatusFlg" ];
		}

		m_BackMenu = DataGetter.GetDicValue( hash, "back_menu", eMenu.CardSelectBase );
		m_SkinShipObj.SetActive( m_CardParam != null );

		System.Collections.Hashtable postData = new System.Collections.Hashtable();
		//ポストデータ作成
		postData[ "mstCardID" ] = m_SelectCardID;
		// The card number comes from the master card data, looked up with the card ID as a string.
		postData[ "cardNo" ] = MasterBase<MasterCardData>.Get( m_SelectCardID.ToString() ).CardNo;
		Api.Request( "story/cardStoryList", postData, 
						( obj ) =>
						{
							// Handled in a coroutine because filling the header waits on image
							// loads.
							StartCoroutine( APISuccsses( obj ) );
						} );
	}

	/// <summary>
	/// API成功時のコールバック
	/// </summary>
	/// <param name="_result"></param>
	/// <returns></returns>
	private IEnumerator APISuccsses( System.Object _result )
	{
		m_Data  = new Data_CardStory( _result );

		// Creates one item per story, and resets the button group's child references once the
		// items exist.
		m_List.Init( m_Data.cardStoryList.Count, m_ListItem, OnUpdateItem, () => {
			m_ButtonGroup.ResetChildReference();
		}, true );

		// Without a nickname only the name fills the format; otherwise both nickname and name do.
		m_CardName.text  = string.IsNullOrEmpty( m_Data.card_nickname ) == true ? string.Format( GlobalText.GetText( NAMEFORMAT ), m_Data.card_name ) : string.Format( GlobalText.GetText( NICKNAMEFORMAT ), m_Data.card_nickname, m_Data.card_name );
		// Rounded to one decimal away from zero, then split into the integer part with a dot and a
		// single tenths digit; for example, 12.96 rounds to 13.0 and shows "13." and "0".
		double personal = Math.Round( (double)m_Data.personal, 1, MidpointRounding.AwayFromZero );
		m_PersonalText.text = ( (int)Math.Floor( personal ) ).ToString() + ".";
		// With 45.678 the value rounds to 45.7, giving the single fraction digit 7 before the
		// percent suffix.
		m_PersonalPointText.text = ( (int)Math.Round( ( personal - Math.Floor( personal ) ) * 10 ) ).ToString() + GlobalTextID.PERCENT_FORMAT; 

		bool isRearity_S = m_Data.card_rare == (int)Configuration.eCardRare.S; 

		MasterCharaData mstChara = MasterBase<MasterCharaData>.Get( m_Data.mst_chara_id.ToString() ); 
		// The union ID is zero-padded to three digits; for example, 7 gives "com_symbol_007".
		m_Crest.sprite = m_CommonAtlas.GetSprite( string.Format( CRESTFORMAT, mstChara.UnionId.ToString( "000" ) ) );

		// Waits for the stand image to load before positioning it; S rarity uses a different
		// position.
		yield return StartCoroutine( ResourceLoad.LoadCardStandTextrure( m_Data.mst_card_id, ( ukey, obj, sp ) => {
				m_uKeyList.Add( ukey );
				m_CardImage.sprite = sp;
		} ) );

		m_CardImage.transform.localPosition = isRearity_S ? S_CHARA_POS : CHARA_POS;

		if ( isRearity_S == true )
		{
			// Zero entries are skipped. Icons load one after another, and the display is adjusted
			// once all are added.
			for ( int i = 0; i <m_Data.subCharaList.Count; ++i )
			{
				if ( m_Data.subCharaList[ i ] == 0 )
				{
					continue;
				}

				yield return StartCoroutine( ResourceLoad.LoadCharadMiniIconTextrure( m_Data.subCharaList[i], ( ukey, obj, sp ) => {
					m_MiniIconsController.AddIcon( sp );
					m_uKeyList.Add( ukey );
				} ) );
			}

			m_MiniIconsController.AdjustDisplay();
		}
		// Fades in only after every image above has loaded.
		ScreenManager.FadeIn();
	}

	/// <summary>
	/// アイテムの情報を更新
	/// </summary>
	/// <param name="_num"></param>
	/// <param name="_obj"></param>
	private void OnUpdateItem( int _num, GameObject _obj )
	{
		// Called by the list for each row, with that row's story index.
		MenuCardStoryItem item = _obj.GetComponent<MenuCardStoryItem>();
		item.Init( _num, m_Data.cardStoryList[ _num ] );
	}

	/// <summary>
	/// ストーリーを開始する
	/// </summary>
	private void OnClickStory( int _num )
	{
		SoundManager.PlaySE( 2u );

		System.Collections.Hashtable postData = new System.Collections.Hashtable();
		//ポストデータ作成
		postData[ "cardNo" ] = m_Data.card_no;
		postData[ "mstCardStoryID" ] = m_Data.cardStoryList[ _num ].mst_card_story_id;
		postData["masterVersion"] = Global.master_version;

		Api.Request("story/selectCard", postData,
			(obj) =>
			{
				var data = new DataBase(obj);
				ScreenManager.FadeOut(() =>
				{
					//音楽を止める
					SoundManager.StopBGM(false);

					Dictionary<string, object> dic = new Dictionary<string, object>();
					dic.Add("story_name", data.getValue<string>("scriptName"));
					dic.Add("back_menu", eMenu.MenuCardStorySelect);
					dic.Add("first_rewards", data.CreateList<Data_RewardData>("rewardDataList"));
					dic.Add("type", StoryScene.eStory_Type.CARD);
					dic.Add("story_id", m_Data.card_no);

					// back_data lets the Story scene return to this menu with the same card, read
					// through the same keys Init checks; the ID is added only when nonzero.
					var backData = new System.Collections.Generic.Dictionary<string, object>();
					if (m_CardParam != null)
					{
						backData.Add("selected_card_param", m_CardParam);
					}
					if (m_SelectCardID != 0)
					{
						backData.Add("selected_card_id", m_SelectCardID);
					}
					dic.Add("back_data", backData);

					var voiceList = new Data_DownloadList(data.getValue<object>("voiceDownloadData"));

					// Voice files are checked first. An update goes through the download scene
					// carrying dic; otherwise the Story scene loads and all menus are destroyed.
					VoiceMangeUtil.CheckFilesUpdate(voiceList, (bool isUpdate) =>
					{
						if (isUpdate)
						{
							VoiceMangeUtil.MoveDLScene(voiceList, eScene.Story, dic);
						}
						else
						{
							UnitySceneManager.LoadScene(eScene.Story, dic, destroyAllMenu: true);
						}
					});
				});
			});
	}

	/// <summary>
	/// Forwards the card param received in Init to the skinship card status menu.
	/// </summary>
	public void OnClickSkinship()
	{
		SoundManager.PlaySE( 2u );

		Dictionary<string, object> hash = new Dictionary<string, object>();
		hash.Add( "userCardParamData", m_CardParam ); 

		ScreenManager.FadeOut( () =>
		{
			UnitySceneManager.LoadMenu( eMenu.SkinShipCardStatus, hash );
		} );
	}
	#region baseMenu
	/// <summary>
	/// 戻る
	/// </summary>
	protected override void OnBack()
	{
		base.OnBack();

		// The target menu defaults to CardSelectBase and receives the card story type and the
		// status flag this menu was given.
		Dictionary<string, object> hash = new Dictionary<string, object>();
		hash.Add( "type", CardSelectBase.eType.CardStory );
		hash.Add( "back", eMenu.StoryMenuSelect );
		hash.Add( "back_cardStatusFlg", m_BackCardStatusFlg);

		ScreenManager.FadeOut( () =>
		{
			UnitySceneManager.LoadMenu( m_BackMenu, hash, false );
		} );
	}

	/// <summary>
	/// Resources loaded here are released on exit, together with the mini icons, and the default
	/// button layout is restored.
	/// </summary>
	public override void OnExit()
	{
		base.OnExit();

		for( int i = 0; i < m_uKeyList.Count; ++i )
		{
			ResourceLoad.Unload( m_uKeyList[i] );
		}

		m_MiniIconsController.DestroyAllIcons();
		CommonUI.SetDefaultButtonLayout();
	}
	#endregion

	#endregion
}
