/*
 * Shows the rewards of an area report as a popup. Init resets state and starts a coroutine on
 * BattleManager.Instance that loads every reward's name, sprite and resource key in parallel; when
 * all loads have reported back, LoadEndDisp creates one item under m_ItemParent for each reward
 * that got a sprite. OnOK ignores taps until the wait counted down in Update reaches zero, then
 * destroys the items, unloads each nonzero resource key and invokes the end callback.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// エリア報告で取得した報酬ポップアップ
/// </summary>
public class BattleResultAreaRewardPopup : MonoBehaviour
{
	/// <summary>
	/// Seconds of tap lock after Init; OnOK does nothing until Update has counted this down to
	/// zero.
	/// </summary>
	public const float CONST_FIRST_TAP_WAIT_TIME = 1.5f;

	[Header("--獎勵道具")]
	[SerializeField]
	private GameObject m_Item;

	[Header("--獎勵道具的父項")]
	[SerializeField]
	private GameObject m_ItemParent;

	private Action m_EndCallBack;

	/// <summary>
	/// One entry per input reward, at the same index, so the parallel loads each write to their own
	/// slot.
	/// </summary>
	private RewardData[] m_RewardDatas;
	private List<GameObject> m_RewardItemList;

	protected float m_TapWaitTime;

	/// <summary>
	/// A zero m_UKey means no resource is unloaded for this reward, and a null sprite keeps it from
	/// being displayed.
	/// </summary>
	private struct RewardData
	{
		public ulong m_UKey;
		public string m_ItemName;
		public Sprite m_ItemSpr;
		public Data_RewardData m_RewardData;

		public RewardData(ulong ukey, string itemName, Sprite itemSpr, Data_RewardData rewardData)
		{
			m_UKey = ukey;
			m_ItemName = itemName;
			m_ItemSpr = itemSpr;
			m_RewardData = rewardData;
		}

		/// <summary>
		/// Keeps m_RewardData from construction. Since this is a struct, it must be called on the
		/// array element itself so the stored value changes.
		/// </summary>
		public void SetData( ulong key, string itemName,Sprite itemSpr)
		{
			m_UKey = key;
			m_ItemName = itemName;
			m_ItemSpr = itemSpr;
		}
	}

	public virtual void Init( List<Data_RewardData> reward_data_list,Action endCallback = null)
	{
		m_EndCallBack = endCallback;
		m_RewardItemList = new List<GameObject>();
		m_EndCallBack = endCallback;
		gameObject.SetActive(true);
		m_TapWaitTime = CONST_FIRST_TAP_WAIT_TIME;
		// An empty list gives an empty array, and LoadEndDisp then creates no items.
		m_RewardDatas = new RewardData[reward_data_list.Count];

		BattleManager.Instance.StartCoroutine( GetRewadResource( reward_data_list ,()=>
		{
			LoadEndDisp();
		}));

	}

	private void LoadEndDisp()
	{

		for (int i = 0; i < m_RewardDatas.Length; ++i)
		{
			// Rewards without a sprite are skipped, so there can be fewer items than rewards.
			if (m_RewardDatas[i].m_ItemSpr != null)
			{
				GameObject obj    = Instantiate(m_Item);
				Util.Attach(m_ItemParent, obj);

				obj.GetComponent<RewardItem>().Init(m_RewardDatas[i].m_ItemSpr, m_RewardDatas[i].m_RewardData.reward_count, (Configuration.eRewardType)m_RewardDatas[i].m_RewardData.reward_type,m_RewardDatas[i].m_RewardData.reward_type_value);
				m_RewardItemList.Add(obj);
			}
		}

	}

	void Update()
	{
		//入力不可能タイマー管理
		if (m_TapWaitTime > 0.0f) {
			//時間経過
			m_TapWaitTime -= TimeManager.deltaTime;
			if( m_TapWaitTime <= 0.0f) {
				m_TapWaitTime = 0.0f;
			}
		}
	}

	//非表示
	public  void  Hide()
	{
		gameObject.SetActive(false);
	}


	/// <summary>
	/// Starts one LoadResource per reward at once, then polls each frame until every one has
	/// decremented the counter. With an empty list the callback runs right away.
	/// </summary>
	IEnumerator GetRewadResource( List<Data_RewardData>  reward_data_list, Action loadEndCallback)
	{
		int loadCount = reward_data_list.Count		;

		for (int i = 0; i<reward_data_list.Count; i++)
		{
			BattleManager.Instance.StartCoroutine(LoadResource( i,reward_data_list[i] ,()=>
			{
				loadCount--;
			}));
		}

		while (loadCount > 0)
		{
			yield return null;
		}

		// 終了コールバック
		loadEndCallback();
	}
	
	IEnumerator LoadResource( int index,Data_RewardData reward_data, Action loadEndCallback)
	{
		// 報酬データ準備
		m_RewardDatas[index] = new RewardData(0,string.Empty,null, reward_data	);

		yield return Global.GetRewardData( (Configuration.eRewardType)reward_data.reward_type,reward_data.reward_type_value, (name, ukey, img) =>
		{
			m_RewardDatas[index].SetData( ukey, name,img);
		});

		// 終了コールバック
		loadEndCallback();
	}


	/// <summary>
	/// OKを押した時の反応
	/// </summary>
	public void OnOK()
	{
		// タイマーが動いている間は処理を受け付けない
		if( m_TapWaitTime > 0.0f)
		{
			return;
		}

		SoundManager.PlaySE(1);

		for (int i = 0; i < m_RewardItemList.Count; ++i) { Destroy( m_RewardItemList[i]); }

		m_RewardItemList.Clear();

		// リソースアンロード
		for( int i = 0; i < m_RewardDatas.Length; ++i)
		{
			// Zero marks a reward whose resource was never loaded.
			if( m_RewardDatas[i].m_UKey != 0)
			{
				ResourceLoad.Unload( m_RewardDatas[i].m_UKey);
			}
		}

		if (m_EndCallBack != null)
		{
			m_EndCallBack();
		}
	}

}
