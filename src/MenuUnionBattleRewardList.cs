/*
 * Shows the union battle reward lists, with ranking rewards and first-half and second-half point
 * rewards on separate tabs, each built by its own ItemListCreator. ApiReq requests the user reward
 * list for eventId. APISuccess parses the three lists, starts their resource loading, waits half a
 * second, reads the period labels, builds the lists and the receive-all buttons, wires the tab
 * handler, and fades in. Single receives go through ReceiveCall into the base ReceiveReward.
 * Receive-all calls a bulk API, then marks both the visible rows and the backing data as received.
 * SetLoadItemData caches card names and sprites per card id so repeated cards skip reloading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 報酬一覧画面
/// </summary>
public class MenuUnionBattleRewardList : MenuEventRewardListBase
{
	/// <summary>リスト種別</summary>
	private enum eList
	{
		/// <summary>ランキング</summary>
		Ranking,
		/// <summary>ポイント</summary>
		PointFormerHalf,
		PointLatterHalf,
		/// <summary>数</summary>
		Length
	}
	/// <summary>
	/// Indexes the receive-all button, image and text arrays. Its int value is also sent as
	/// editionFlg: 0 for the first half, 1 for the second half.
	/// </summary>
	private enum ePeriodType
	{
		FormerHalf,
		LatterHalf,
	}

	[Header("道具清單")]
	[SerializeField] private ItemListCreator[] m_ItemListCreators;
	[Header("排名表道具")]
	[SerializeField] private RectTransform m_rctRewardRankingItem;
	[Header("點數獎勵清單道具")]
	[SerializeField] private RectTransform m_rctRewardItem;
	[Header("標籤切換按鈕")]
	[SerializeField] private ToggleGroupContents m_Toggle;
	[Header("全部領取按鈕")]
	[SerializeField] private Button[] m_AllRecieveButton;
	[Header("全部領取按鈕圖像")]
	[SerializeField] private Image[] m_ImgAllReceive;
	[Header("全部領取按鈕文字圖像")]
	[SerializeField] private Text[] m_TxtAllReceive;
	[Header("圖表")]
	[SerializeField] private UnityUIAtlas m_Atlas;

	private List<Data_RankingReward> m_RankingData;
	private List<Data_EventReward> m_PointDataFormerHalf;
	private List<Data_EventReward> m_PointDataLatterHalf;
	/// <summary>
	/// Card names are cached per present_value in two layouts, ranking and point, alongside the
	/// sprite in m_CardSpriteList.
	/// </summary>
	private Dictionary<uint, string> m_RankCardNameList = new Dictionary<uint, string>();
	private Dictionary<uint, string> m_PointCardNameList = new Dictionary<uint, string>();
	private Dictionary<uint, Sprite> m_CardSpriteList = new Dictionary<uint, Sprite>();
	/// <summary>
	/// Period labels indexed like eList (ranking, first half, second half). The field is null until
	/// APISuccess fills it, which is why onValueChanged checks it.
	/// </summary>
	private string[] m_Time = null;

	private const string TITLE						= "rewardlist_title";
	private static readonly string[] TXT_ID_ALL_RECEIVED = { "menu_prebox_btn_recieved", "menu_prebox_btn_recieve_all" };
	/// <summary>
	/// Indexed by Convert.ToInt32 of the enabled flag: 0 gives the gray, disabled look and 1 gives
	/// the enabled look. The two arrays on either side use the same indexing.
	/// </summary>
	private static readonly string[] FILE_NAME_ALL_RECEIVE_BTN = { "com_btn_s_gray", "com_btn_s_off_yellow" };
	private const string RECEIVE_TITLE_CONF			= "common_conf";			// 確認
	private static readonly Color32[] COLOR_ALL_RECEIVE_FONT = 
	{
		new Color32(0xB4, 0xB4, 0xB4, 0xFF),
		new Color32(0xFF, 0xFF, 0xFF, 0xFF),
	};
	private static readonly string[] TIME_TXT_KEY = {
		"receive_time_ranking" ,
		"receive_time_1" ,
		"receive_time_2"};

	private const string TITLE_RECIEVE				= "common_recieve_popup_title";
	private const string CONST_RECIEVE_ALERT			= "common_recieve_alert_msg";	// アイテムを受け取っていません。
	private const string COMMON_YES					= "common_yes";
	private const string COMMON_NO					= "common_no";

	const string RANKING_CARD_NAME_FORMAT	= "[{0}]\n{1}";
	const string POINT_CARD_NAME_FORMAT		= "[{0}]{1}";

	const string BUTTON_COLOR_GRAY = "#b4b4b4ff";

	/// <summary>戻ったときのカードの状態</summary>
	protected override void BackCardStatus()
	{
		// Restarts icon and name loading for all three lists with empty completion callbacks.
		StartCoroutine(LoadResourcePointItem(m_PointDataFormerHalf, delegate(){}));
		StartCoroutine(LoadResourcePointItem(m_PointDataLatterHalf, delegate(){}));
		StartCoroutine(LoadResourceRankingItem(m_RankingData, delegate(){}));
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		CommonUI.ShowFooter();
		CommonUI.HideHome();
	}

	protected override void CommonUIInit()
	{
		CommonUI.SetButtonLayout(CommonUI.eButtonLayout.LayoutA);
		CommonUI.ShowTitle(CommonUI.eMenuArea.Battle, GlobalText.GetText(TITLE));
		CommonUI.ShowHome();
	}

	protected override void ApiReq()
	{
		Hashtable req = new Hashtable();
		req["mstEventSupporterID"] = eventId;
		Api.Request("eventSupporter/userRewardList", req, delegate (object result) { StartCoroutine(APISuccess(result)); });
	}

	private IEnumerator APISuccess(object result)
	{
		DataBase data = new DataBase(result);

		m_RankingData = data.CreateList<Data_RankingReward>("choiceUnionRankingAchieveRewardList");
		m_PointDataFormerHalf = data.CreateList<Data_EventReward>("achieveRewardList1");
		m_PointDataLatterHalf = data.CreateList<Data_EventReward>("achieveRewardList2");

		//リスト作る処理
		StartCoroutine(LoadResourcePointItem(m_PointDataFormerHalf, delegate() { }));
		StartCoroutine(LoadResourcePointItem(m_PointDataLatterHalf, delegate() { }));
		StartCoroutine(LoadResourceRankingItem(m_RankingData, delegate() { }));

		// A fixed half-second pause after starting the loaders. It does not wait for them to
		// finish.
		yield return new WaitForSeconds(0.5f);

		m_Time = new string[TIME_TXT_KEY.Length];
		for (int i = 0; i < m_Time.Length; ++i)
		{
			m_Time[i] = data.getValue<string>(TIME_TXT_KEY[i]);
		}

		// 順位リスト生成
		m_ItemListCreators[(int)eList.Ranking].Init(m_RankingData.Count, m_rctRewardRankingItem, (index, obj) =>
			{
				obj.GetComponent<MenuRewardRankingListItem>().Init(eventId, m_RankingData[index], ReceiveCall, MenuRewardRankingListItem.eRewardType.UnionBattle);
			}
			, null, true
		);
		// 形成前半
		InitPointList(m_PointDataFormerHalf, eList.PointFormerHalf, CheckFormerHalfAllRecieveButton);
		// 形成後半
		InitPointList(m_PointDataLatterHalf, eList.PointLatterHalf, CheckLatterHalfAllRecieveButton);

		SetEnableAllRecieveButton(m_PointDataFormerHalf, ePeriodType.FormerHalf);
		SetEnableAllRecieveButton(m_PointDataLatterHalf, ePeriodType.LatterHalf);

		// タブ遷移処理登録
		m_Toggle.onValueChanged += onValueChanged;
		m_Toggle.ResetChildReference();
		// 仮でランキング報酬をセットしている（使用中色で固定されるため）
		m_Toggle.contents[(int)eList.Ranking].isOn = false;
		// The second-half tab is selected when it has entries, otherwise the first-half tab. The
		// ranking tab always starts off.
		m_Toggle.contents[(int)eList.PointFormerHalf].isOn = m_PointDataLatterHalf.Count == 0 ? true : false;
		m_Toggle.contents[(int)eList.PointLatterHalf].isOn = m_PointDataLatterHalf.Count == 0 ? false : true;

		ScreenManager.FadeIn(delegate () 
			{
				ScreenManager.touchGuardEnable = false; 
			}
		);
	}

	private void InitPointList(List<Data_EventReward> list, eList e, Action<uint> allRecieveButtonClickedCallback)
	{
		// An empty list hides its tab and grays its label, and its ItemListCreator is never
		// initialized.
		if (list.Count == 0)
		{
			ToggleContents tc = m_Toggle.contents[(int)e];
			tc.SetActive(false);
			Color col;
			// "#b4b4b4ff" is the same gray as COLOR_ALL_RECEIVE_FONT[0].
			ColorUtility.TryParseHtmlString(BUTTON_COLOR_GRAY, out col);
			tc.Text.color = col;
			return;
		}

		ItemListCreator itemListCreator = m_ItemListCreators[(int)e];
		itemListCreator.Init(list.Count, m_rctRewardItem, (index, obj) =>
			{
				obj.GetComponent<MenuRewardListItem>().Init(eventId, list[index], MenuRewardListItem.eAchiveType.Point, ReceiveCall, allRecieveButtonClickedCallback, MenuRewardListItem.eRewardType.UnionBattle);
			}
			, null
		);

		// Scrolls to the first row that is not yet received or not yet achieved. For example,
		// statuses AlreadyRecieve, AlreadyRecieve, NotReceiveYet give MoveItem(2). If every row
		// was already received, no scroll happens.
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].receive_type != Configuration.eReceiveButtonType.NotReceiveYet &&
				list[i].receive_type != Configuration.eReceiveButtonType.NotAchieved)
			{
				continue;
			}
			itemListCreator.MoveItem(i);
			break;
		}
	}

	public void CheckFormerHalfAllRecieveButton(uint achieveId = 0)
	{
		// With the default achieveId of 0 nothing is marked, and only the button state is
		// recomputed.
		SetDataToAlreadyRecieve(m_PointDataFormerHalf, achieveId);
		SetEnableAllRecieveButton(m_PointDataFormerHalf, ePeriodType.FormerHalf);
	}

	public void CheckLatterHalfAllRecieveButton(uint achieveId = 0)
	{
		SetDataToAlreadyRecieve(m_PointDataLatterHalf, achieveId);
		SetEnableAllRecieveButton(m_PointDataLatterHalf, ePeriodType.LatterHalf);
	}

	//ローカルデータの方は領収済みにしておき、次に戻ったときはAPIで最新のを取りに行っているので問題ない
	private void SetDataToAlreadyRecieve(List<Data_EventReward> list, uint achieveId = 0)
	{
		// Only the first row with a matching achieve_id is marked as received.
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

	private void SetEnableAllRecieveButton(List<Data_EventReward> list, ePeriodType e)
	{
		bool enableButton = false;
		// The button is enabled if any row is not AlreadyRecieve, which includes NotAchieved rows.
		// For example, [AlreadyRecieve, NotAchieved] gives enabled and index 1.
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].receive_type != Configuration.eReceiveButtonType.AlreadyRecieve)
			{
				enableButton = true;
				break;
			}
		}
		m_AllRecieveButton[(int)e].enabled = enableButton;
		int iEnable = Convert.ToInt32(enableButton);
		m_ImgAllReceive[(int)e].sprite = m_Atlas.GetSprite(FILE_NAME_ALL_RECEIVE_BTN[iEnable]);
		m_TxtAllReceive[(int)e].text = GlobalText.GetText(TXT_ID_ALL_RECEIVED[iEnable]);
		m_TxtAllReceive[(int)e].color = COLOR_ALL_RECEIVE_FONT[iEnable];
	}

	private void onValueChanged(bool bIsOn, bool bValue, int num)
	{
		// ONになっていなければ処理しない
		if (!bIsOn) 
		{
			return;
		}
		// ボタンの数以上なら処理しない
		int contentNum = (int)eList.Length;
		// num is the tab index; values at or beyond eList.Length are ignored.
		if (contentNum <= num ) 
		{
			return;
		}
		// シーンベースで使用しているのと別のものなので別でスクロール位置のチェックと停止処理
		for (int i = 0; i < contentNum; i++)
		{
			if (i == num)
			{
				m_ItemListCreators[i].transform.localPosition = Vector3.zero;
			}
			else
			{
				m_ItemListCreators[i].transform.localPosition = new Vector3(1334, 0, 0);
				m_ItemListCreators[i].StopMovement();
			}
		}

		if (m_Time != null)
		{
			ChangePeriodLbl(m_Time[num]);
		}
	}

	protected void ReceiveCall(object _result, params Data_RewardData[] _data)
	{
		Dictionary<string, object> dic = new Dictionary<string, object>();
		// This menu, the event id and the Point type are passed to the base ReceiveReward.
		dic.Add("id", eventId);
		dic.Add("achive_type", MenuRewardListItem.eAchiveType.Point);

		ReceiveReward(_result, eMenu.UnionBattleRewardList, dic, _data);
	}

	/// <summary>
	/// 戻る
	/// </summary>
	override protected void OnBack()
	{
		base.OnBack();
		ScreenManager.touchGuardEnable = true;

		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic["id"] = eventId;
		ScreenManager.FadeOut(() =>
		{
			UnitySceneManager.LoadMenu(eMenu.UnionBattleMainMenu, dic, true);
		});
	}

	protected override IEnumerator SetLoadItemData(Data_RewardData _data, eRewardType _type, Action endCall = null)
	{
		Configuration.eRewardType rewardType = (Configuration.eRewardType)_data.present_type;

		// A cached card reuses its stored sprite and name, skips GetRewardData, and adds no new
		// resource key.
		if(rewardType == Configuration.eRewardType.Card && m_CardSpriteList.ContainsKey(_data.present_value))
		{
			_data.icon = m_CardSpriteList[_data.present_value];
			// Point rewards use the inline name layout, and every other type uses the ranking
			// layout.
			_data.item_name = _type == eRewardType.POINT_REWARD ? m_PointCardNameList[_data.present_value] : m_RankCardNameList[_data.present_value];
			if (endCall != null)
			{
				endCall();
			}
			yield break;
		}

		yield return Global.GetRewardData(rewardType, _data.present_value, (_name, _ukey, _sp) =>
		{
			if (rewardType == Configuration.eRewardType.Card)
			{
				MasterCardData result = MasterBase<MasterCardData>.Get(_data.present_value.ToString());
				string rankName, pointName;
				// Example with nickname "A" and name "B": the ranking name is "[A]\nB" and the
				// point name is "[A]B". Without a nickname, both are just the card name.
				if(string.IsNullOrEmpty( result.CardNickName))
				{
					rankName = result.CardName;
					pointName = result.CardName;
				}
				else
				{
					rankName = string.Format(RANKING_CARD_NAME_FORMAT , result.CardNickName , result.CardName );
					pointName = string.Format(POINT_CARD_NAME_FORMAT , result.CardNickName , result.CardName);
				}
				// Only the first load of a card fills the caches; later loads of the same card
				// still set the icon from _sp.
				if(!m_CardSpriteList.ContainsKey(_data.present_value))
				{
					m_RankCardNameList.Add(_data.present_value, rankName);
					m_PointCardNameList.Add(_data.present_value, pointName);
					m_CardSpriteList.Add(_data.present_value, _sp);
				}

				_name = _type == eRewardType.POINT_REWARD ? m_PointCardNameList[_data.present_value] : m_RankCardNameList[_data.present_value];
			}

			// データの登録
			_data.icon = _sp;
			_data.item_name = _name;

			// キーの登録
			resourceKeyList.Add(_ukey);
		});

		if (endCall != null)
		{
			endCall();
		}
	}

	public void OnFormerAllReceiveButtonClicked()
	{
		OnAllReceiveButtonClicked(m_ItemListCreators[(int)eList.PointFormerHalf], m_PointDataFormerHalf, ePeriodType.FormerHalf);
	}

	public void OnLatterAllReceiveButtonClicked()
	{
		OnAllReceiveButtonClicked(m_ItemListCreators[(int)eList.PointLatterHalf], m_PointDataLatterHalf, ePeriodType.LatterHalf);
	}

	
	private void OnAllReceiveButtonClicked(ItemListCreator itemListCreator, List<Data_EventReward> list, ePeriodType e)
	{
		/// システム音
		SoundManager.PlaySE(2u);

		// At least one NotReceiveYet row is required; otherwise an alert is shown and no request
		// is sent.
		bool anyItemReceivable = false;
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].receive_type != Configuration.eReceiveButtonType.NotReceiveYet)
			{
				continue;
			}
			anyItemReceivable = true;
			break;
		}
		// もし達成しているアイテムがない場合はReturn
		if(!anyItemReceivable)
		{
			PopupManager.ShowMessage(GlobalText.GetText(TITLE_RECIEVE),
				GlobalText.GetText(CONST_RECIEVE_ALERT),
				(close) =>
				{
					close();
				});
			return;
		}

		//一括受け取りAPIと、データの更新処理は同時に実行する
		Hashtable req = new Hashtable();
		req["userID"] = Global.UserId;
		req["mstEventSupporterID"] = eventId;
		req["editionFlg"] = (int)e;

		Api.Request("eventSupporter/receiveAllUserAchieveReward", req, (object result) =>
			{
				// 適応する場合はエフェクトをかける
				List<GameObject> contents = itemListCreator.GetContents();
				for (int i = 0; i < contents.Count; i++)
				{
					MenuRewardListItem contentsScript = contents[i].GetComponent<MenuRewardListItem>();
					if (contentsScript.m_Data.receive_type != Configuration.eReceiveButtonType.NotReceiveYet)
					{
						continue;
					}
					contentsScript.m_Data.receive_type = Configuration.eReceiveButtonType.AlreadyRecieve;
					contentsScript.ButtonSet();
				}
				// データも変更
				for (int i = 0; i < list.Count; i++)
				{
					if (list[i].receive_type != Configuration.eReceiveButtonType.NotReceiveYet)
					{
						continue;
					}
					list[i].receive_type = Configuration.eReceiveButtonType.AlreadyRecieve;
				}
				// 一括受け取りボタンのON/OFF
				SetEnableAllRecieveButton(list, e);

				// ポップアップ
				DataBase data = new DataBase(result);
				string message = data.getValue<string>("rewardMessage");
				bool containEventStory = data.getValue<bool>("isContainEventStory");
				// When the rewards include an event story, a yes/no popup is shown. Choosing yes
				// fades out to MenuEventStorySelect with back_eventpage set.
				if (containEventStory)
				{
					var popup = PopupManager.ShowTwoSelect(new Vector2(960, 500),
							GlobalText.GetText(TITLE_RECIEVE),
							message,
							(yes, popupBase) =>
							{
								if (yes == true)
								{
									Dictionary<string, object> hash = new Dictionary<string, object>();
									hash["event_type"] = (uint)Configuration.eEventType.UnionBattle;
									hash["mst_event_id"] = eventId;
									hash["back_eventpage"] = true;

									ScreenManager.touchGuardEnable = true;
									ScreenManager.FadeOut(() =>
									{
										UnitySceneManager.LoadMenu(eMenu.MenuEventStorySelect, hash, true);
									});

									// After the popup closes on the way out, the back key is
									// locked.
									popupBase.onEndCloseEvent += _ => { InputManager.BackKeyEventLock(true); };
								}
								// もう一度戻る必要がないので強制で閉じる
								popupBase.Close();
							}
						);
					popup.SetScrollBar(false, false);
				}
				else
				{
					PopupManager.ShowMessage(GlobalText.GetText(TITLE_RECIEVE),
						message,
						(close) =>
						{
							close();
						});
				}
			});
	}

}
