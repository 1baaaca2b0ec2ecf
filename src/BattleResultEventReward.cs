/*
 * Shows event rewards one popup at a time. Init stores the list and starts one coroutine per
 * reward on the result manager; each coroutine writes the reward's icon and name into that
 * reward's own data and records its resource key. Disp opens the popups in list order, with each
 * close opening the next, and calls the end callback after the last one. Hide hides the object and
 * unloads the recorded keys.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// エリア報告で取得した報酬ポップアップ
/// </summary>
public class BattleResultEventReward : MonoBehaviour
{
	[SerializeField]
	private PopupEventRewardOpen	m_Popup;

	private Action m_EndCallBack;

	private List<Data_BattleEventReward> m_RewardDataList;
	private List<ulong>	m_uKeyList;

	private const string CARD_NAME_FORMAT = "[{0}]{1}";

	private BattleResultManager	m_ResultManager;

	//--------------------------------------------
	public void Init(List<Data_BattleEventReward> _reward_data_list, BattleResultManager _resultManager, Action _endCallback = null)
	{
		m_uKeyList = new List<ulong>();

		m_RewardDataList = _reward_data_list;

		m_EndCallBack = _endCallback;

		m_ResultManager = _resultManager;

		m_Popup.gameObject.SetActive(false);

		LoadRewardInit();
	}

	//-----------------------------------
	///! JSONで届いた情報からまずアイテム画像を取得
	private void LoadRewardInit()
	{
		// The loads are started but not awaited here.
		for (int i = 0; i < m_RewardDataList.Count; i++)
		{
			m_ResultManager.StartCoroutine(LoadReward(m_RewardDataList[i].reward, null));
		}
	}

	//------------------------------
	// アイテム情報と画像を取得する
	private IEnumerator LoadReward(Data_RewardData _data, Action _end)
	{
		yield return Global.GetRewardData((Configuration.eRewardType)_data.present_type, _data.present_value, (string _name, ulong _ukey, Sprite _sprite) =>
		{
			// Keys are collected in completion order so that Hide can unload them.
			m_uKeyList.Add(_ukey);
			_data.icon = _sprite;

			// Card rewards take their name from card master data as "[nickname]name", or just the
			// name when the nickname is empty.
			if (_data.present_type == (int)Configuration.eRewardType.Card)
			{
				MasterCardData	card_data = MasterBase<MasterCardData>.Get(_data.present_value.ToString());
				_name = string.IsNullOrEmpty	( card_data.CardNickName ) ? card_data.CardName : string.Format(CARD_NAME_FORMAT, card_data.CardNickName, card_data.CardName);
			}

			_data.item_name = _name;

		});

		if (_end != null)
		{
			_end();
		}
	}

	#region 表示処理

	// ---------------------------
	public void Disp()
	{
		RunDisp(0);
	}

	//! 非表示
	public void Hide()
	{
		gameObject.SetActive(false);

		// 使用したリソースをアンロード
		for (int i = 0; i < m_uKeyList.Count; ++i)
		{
			ResourceLoad.Unload(m_uKeyList[i]);
		}

	}

	//--------------------------------
	private void RunDisp(int runCnt)
	{
		// Past the last index the end callback runs, so an empty list ends at once.
		if (runCnt >= m_RewardDataList.Count)
		{
			if (m_EndCallBack != null)
			{
				m_EndCallBack();
			}
			return;
		}

		m_Popup.Open(m_RewardDataList[runCnt], () =>
		{
			RunDisp(++runCnt);
		});
	}

	#endregion

}
