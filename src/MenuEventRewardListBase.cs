/*
 * Base class for event reward menus. Init stores the hash and sets up the common UI. It then
 * either calls BackCardStatus when returning from card status, or reads the event id and calls the
 * subclass's ApiReq. The class also provides helpers that subclasses share: scrolling to the first
 * pending reward, the story-or-message flow after a receipt, and list icon loaders that call the
 * abstract SetLoadItemData. OnDestroy unloads each resource key that subclasses add to
 * resourceKeyList.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// イベント報酬リストの基底クラス
/// </summary>
public abstract class MenuEventRewardListBase : BaseMenu
{
	/// <summary>
	/// GenericのCreate関数指定用Enum
	/// </summary>
	public enum eRewardType
	{
		/// <summary>
		/// Passed to SetLoadItemData so that a subclass can load or name items differently for each
		/// list.
		/// </summary>
		POINT_REWARD,
		RANKING_REWARD,
	}

	// ウィンドウタイトル
	private const string WINDOW_TITLE		= "coop_title";

	//--Fields------------------------------------------
	/// <summary>
	/// APIリクエスト時に必要
	/// </summary>
	protected uint eventId;
	//----メンバ変数--
	[Header("--期間標籤")]
	[SerializeField] protected Text m_PeriodLbl = null;
	[Header("--無獎勵時的文字")]
	[SerializeField] protected Text m_NotRewardLbl = null;

	/// <summary>
	/// 一つ目のAPIリクエスト処理
	/// </summary>
	protected abstract void ApiReq();

	/// <summary>
	/// アイテム画像のロード
	/// </summary>
	protected abstract IEnumerator SetLoadItemData(Data_RewardData _data, MenuEventRewardListBase.eRewardType _rewardType, System.Action endCall = null);

	/// <summary>
	/// Keeps the hash given to Init for subclasses to read later.
	/// </summary>
	protected Dictionary<string, object> initHash = new Dictionary<string, object>();

	/// <summary>
	/// Every key added here is unloaded in OnDestroy.
	/// </summary>
	protected List<ulong> resourceKeyList = new List<ulong>();

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Init(Dictionary<string, object> hash)
	{
		base.Init(hash);

		initHash = hash;

		CommonUIInit();

		// Returning from card status skips both the event id read and the request, so eventId
		// stays at its default.
		if (hash.ContainsKey("cardStatus"))
		{
			BackCardStatus();

			ScreenManager.FadeIn(() =>
			{
				ScreenManager.touchGuardEnable = false;
			});
		}
		else
		{
			// APIリクエスト時に必要
			eventId = DataGetter.GetDicValue<uint>(hash, "id", 0);

			// api
			ApiReq();
		}
	}

	/// <summary>
	/// カードステータスから戻ってきた時にデータを設定する
	/// </summary>
	protected virtual void BackCardStatus()
	{
	}

	/// <summary>
	/// 共通UIの初期化
	/// </summary>
	protected virtual void CommonUIInit()
	{
		CommonUI.SetButtonLayout(CommonUI.eButtonLayout.LayoutD);
		CommonUI.ShowTitle(CommonUI.eMenuArea.Battle, GlobalText.GetText(WINDOW_TITLE));
		CommonUI.ShowHome();
	}

	/// <summary>
	/// リストから報酬が受け取り可の一番上のアイテムまでスクロールする
	/// </summary>
	/// <param name="listData"></param>
	/// <param name="itemList"></param>
	protected void ListMovePointRewardReceiveItem(List<Data_EventReward> listData, ItemListCreator itemList)
	{
		// Scrolls to the first reward that is not yet received or not yet achieved; nothing moves
		// when all are received.
		for (int i = 0; i < listData.Count; i++)
		{
			if (listData[i].receive_type == Configuration.eReceiveButtonType.NotReceiveYet || listData[i].receive_type == Configuration.eReceiveButtonType.NotAchieved)
			{
				itemList.MoveItem(i);
				break;
			}
		}
	}

	/// <summary>
	/// リストから報酬が受け取り可の一番上のアイテムまでスクロールする
	/// </summary>
	/// <param name="listData"></param>
	/// <param name="itemList"></param>
	protected void ListMoveRankingRewardReceiveItem(List<Data_RankingReward> listData, ItemListCreator itemList)
	{
		for (int i = 0; i < listData.Count; i++)
		{
			if (listData[i].receive_type == Configuration.eReceiveButtonType.NotReceiveYet || listData[i].receive_type == Configuration.eReceiveButtonType.NotAchieved)
			{
				itemList.MoveItem(i);
				break;
			}
		}
	}

	/// <summary>
	/// 報酬受取
	/// </summary>
	protected void ReceiveReward(object _result, eMenu _backMenu, Dictionary<string, object> _backData = null, params Data_RewardData[] _data)
	{
		// _backMenu, and _backData when it is not null, go into the story scene's hash so that the
		// story can return to the calling menu. back_data is left out when _backData is null.
		bool isContinue = false;
		string message = new DataBase(_result).getValue<string>("rewardMessage");
		Data_RewardData storydata = null;

		for (int i = 0; i < _data.Length; i++)
		{
			if (_data[i].present_type == (int)Configuration.eRewardType.EventStory)
			{
				isContinue = true;
				storydata = _data[i];
				break;
			}
		}

		if (isContinue)
		{// 報酬がストーリーだった時
		 //はい/いいえ
			PopupManager.ShowTwoSelect(GlobalText.GetText(GlobalTextID.COMMON_CONF), message, (bool isYes, PopupBase popup) =>
			{
				if (isYes)
				{
					Hashtable paramets = new Hashtable();
					paramets["mstEventStoryID"] = storydata.present_value;
					paramets["masterVersion"] = Global.master_version;

					Api.Request("story/selectEvent", paramets, (obj) =>
					{
						DataBase json = new DataBase(obj);
						Data_DownloadList voiceList = new Data_DownloadList(json.getValue<object>("voiceDownloadData"));
						Dictionary<string, object> hash = new Dictionary<string, object>();

						hash.Add("story_name", json.getValue<string>("scriptName"));
						hash.Add("first_rewards", json.CreateList<Data_RewardData>("rewardDataList"));
						if (_backData != null)
						{
							hash.Add("back_data", _backData);
						}
						hash.Add("back_menu", _backMenu);
						hash.Add("type", StoryScene.eStory_Type.EVENT);
						hash.Add("story_id", storydata.present_value);
						hash.Add("id", eventId);

						ScreenManager.FadeOut(() =>
						{
							VoiceMangeUtil.CheckFilesUpdate(voiceList,(isUpdate)=>
							{
								if(isUpdate)
								{
									VoiceMangeUtil.MoveDLScene(voiceList,eScene.Story,hash);
								}
								else
								{
									UnitySceneManager.LoadScene(eScene.Story, hash, true);
								}
							});
						});

					}, () =>
					{
						return null;
					});
					//Popup表示中に戻るボタンが反応しないようにブロック
					popup.onEndCloseEvent += (popup2) =>
					{
						InputManager.BackKeyEventLock(true);
					};
				}

				popup.Close();
			});
		}
		else
		{
			PopupManager.ShowMessage(GlobalText.GetText(GlobalTextID.COMMON_TITLE_RECIEVE), message, (System.Action end) =>
			{
				end.Invoke();
			}, null);
		}
	}

	/// <summary>
	/// ポイント報酬リスト画像の読み込み
	/// </summary>
	protected IEnumerator LoadResourcePointItem(List<Data_EventReward> _listData, System.Action _endCallback)
	{
		// A null list ends the loader without calling _endCallback.
		if (_listData == null)
			yield break;

		for (int index = 0; index < _listData.Count; index++)
		{
			yield return SetLoadItemData(_listData[index].reward_data, eRewardType.POINT_REWARD);
		}

		// Called without a null check, so callers must pass a callback.
		_endCallback();
	}

	/// <summary>
	/// ランキング報酬リスト画像の読み込み
	/// </summary>
	protected IEnumerator LoadResourceRankingItem(List<Data_RankingReward> _listData, System.Action _endCallback)
	{
		if (_listData == null)
			yield break;

		int endCnt = 0;

		for (int rank_idx = 0; rank_idx < _listData.Count; rank_idx++)
		{
			// The count is reset for each rank. The next rank starts only after all of this rank's
			// parallel loads have called back; an empty rank passes at once.
			endCnt = _listData[rank_idx].presentList.Count;

			for (int idx = 0; idx < _listData[rank_idx].presentList.Count; idx++)
			{
				// アイテムの取得に時間がかかるので、並列にして短縮する
				StartCoroutine(SetLoadItemData(_listData[rank_idx].presentList[idx], eRewardType.RANKING_REWARD, () =>
				{
					endCnt--;
				}));
			}

			yield return new WaitUntil(() =>
			{
				return endCnt <= 0;
			});

		}

		_endCallback();
	}

	/// <summary>
	/// 期間テキストを変更
	/// </summary>
	/// <param name="period"></param>
	protected void ChangePeriodLbl(string period)
	{
		// Menus whose layout has no period label skip this without error.
		if (m_PeriodLbl == null)
		{
			return;
		}

		m_PeriodLbl.text = period;
	}

	/// <summary>
	/// 報酬なしのテキストを変更
	/// </summary>
	protected void SetNotRewardLbl(bool isActive, string notRewardText = null)
	{
		if (m_NotRewardLbl == null)
		{
			return;
		}

		m_NotRewardLbl.gameObject.SetActive(isActive);
		// A null or empty text leaves the current label text unchanged and only sets visibility.
		if (!string.IsNullOrEmpty(notRewardText))
		{
			m_NotRewardLbl.text = notRewardText;
		}
	}

	protected virtual void OnDestroy()
	{
		// Overrides must call this base to keep unloading the loaded resources.
		for (int i = 0; i < resourceKeyList.Count; i++)
		{
			ResourceLoad.Unload(resourceKeyList[i]);
		}
	}
}
