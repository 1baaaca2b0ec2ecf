/*
 * Asks the player to confirm retreating from battle and lists the rewards that would be lost.
 * Opening stores three callbacks and reads the reward list from the battle manager. It then starts
 * one load coroutine per reward, each filling m_RewardDatas at its own index, and after every load
 * reports back it creates a reward item for each entry that got a sprite. Either button runs its
 * own callback, queues the close callback and then closes. Closing destroys the spawned items and
 * unloads each loaded key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupBattleRetireConf : PopupBase
{
	[Header("--說明文字")]
	[SerializeField]
	protected Text m_Message;

	[Header("--獎勵道具")]
	[SerializeField]
	private GameObject m_Item;

	[Header("--獎勵道具的父項")]
	[SerializeField]
	private GameObject m_ItemParent;

	#region private變數

	/// <summary>
	/// One slot per reward, in the same order as the battle manager's reward list; a slot's key
	/// stays 0 and its sprite null until its fetch callback fills them.
	/// </summary>
	private RewardData[] m_RewardDatas;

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

		public void SetData(ulong key, string itemName, Sprite itemSpr)
		{
			m_UKey = key;
			m_ItemName = itemName;
			m_ItemSpr = itemSpr;
		}
	}

	protected List<GameObject> m_RewardItemList;

	protected System.Action m_YesCallback;

	protected System.Action m_NoCallback;

	protected System.Action m_CloseCallback;

	protected Vector3 m_RewardItemScale;

	#endregion

	#region 公開方法

	public virtual void Open(System.Action yesCallback, System.Action noCallback, System.Action _onCloseCallback)
	{
		_Open(Vector3.one, yesCallback, noCallback, _onCloseCallback);
	}

	public virtual void _Open(Vector3 rewardScale, System.Action yesCallback, System.Action noCallback, System.Action _onCloseCallback)
	{
		SetCallback(yesCallback, noCallback, _onCloseCallback);

		m_RewardItemScale = rewardScale;

		string title = string.Empty;

		var rewardDataList = BattleManager.Instance.GetRewardData;
		if (m_RewardItemList == null)
		{
			m_RewardItemList = new List<GameObject>();
		}
		// With no rewards nothing is loaded or spawned, and only the message is set.
		if (rewardDataList.Count != 0)
		{
			LoadRewardResource(rewardDataList);
		}

		SetMessage(rewardDataList.Count);

		Open(title, OnNo);
	}

	protected void SetCallback(System.Action yesCallback, System.Action noCallback, System.Action _onCloseCallback)
	{
		m_YesCallback = yesCallback;
		m_NoCallback = noCallback;
		m_CloseCallback = _onCloseCallback;
	}

	protected void LoadRewardResource(List<Data_RewardData> reward_data_list)
	{
		m_RewardDatas = new RewardData[reward_data_list.Count];
		StartCoroutine(GetRewadResource(reward_data_list, () =>
		{
			LoadEndDisp();
		}));
	}

	#endregion

	#region Override 方法

	protected virtual void SetMessage(int rewardListCount)
	{
		if (rewardListCount == 0)
		{
			m_Message.text = GlobalText.GetText(eTextFileId.Menu, GlobalTextID.BATTLE_RETIRE_MESSAGE_NO_REWARD, "-要從戰鬥中撤退嗎？");
			m_Message.alignment = TextAnchor.MiddleCenter;
		}
		else
		{
			m_Message.text = GlobalText.GetText(eTextFileId.Menu, GlobalTextID.BATTLE_RETIRE_MESSAGE, "-要從戰鬥中撤退嗎？\n將會失去目前獲得的獎勵。");
			m_Message.alignment = TextAnchor.UpperCenter;
		}
	}

	/// <summary>
	/// Runs after every load has finished. Rewards whose fetch gave no sprite are skipped, so there
	/// can be fewer items than rewards.
	/// </summary>
	protected virtual void LoadEndDisp()
	{
		for (int i = 0; i < m_RewardDatas.Length; i++)
		{
			if (m_RewardDatas[i].m_ItemSpr != null)
			{
				GameObject tmpItem = Instantiate(m_Item);
				Util.Attach(m_ItemParent, tmpItem);
				tmpItem.transform.SetScale(m_RewardItemScale);

				tmpItem.GetComponent<RewardItem>().Init(
					m_RewardDatas[i].m_ItemSpr,
					m_RewardDatas[i].m_RewardData.reward_count,
					(Configuration.eRewardType)m_RewardDatas[i].m_RewardData.reward_type,
					m_RewardDatas[i].m_RewardData.reward_type_value);
				m_RewardItemList.Add(tmpItem);
			}
		}
	}

	#endregion

	#region load

	/// <summary>
	/// The counter starts at the reward count and drops as each LoadResource ends. For example,
	/// three rewards start three coroutines, and the callback runs on the first frame after all
	/// three have reported.
	/// </summary>
	private IEnumerator GetRewadResource(List<Data_RewardData> reward_data_list, System.Action loadEndCallback)
	{
		int loadCount = reward_data_list.Count;

		for (int i = 0; i < reward_data_list.Count; i++)
		{
			StartCoroutine(LoadResource(i, reward_data_list[i], () =>
			{
				loadCount--;
			}));
		}

		while (loadCount > 0)
		{
			yield return null;
		}

		loadEndCallback();
	}

	private IEnumerator LoadResource(int index, Data_RewardData reward_data, System.Action loadEndCallback)
	{
		// Seeds the slot with the raw reward data before the fetch, so LoadEndDisp can read the
		// count and type even if the fetch never sets a key or sprite.
		m_RewardDatas[index] = new RewardData(0, string.Empty, null, reward_data);

		yield return Global.GetRewardData((Configuration.eRewardType)reward_data.reward_type, reward_data.reward_type_value, (string name, ulong key, Sprite img) =>
		{
			m_RewardDatas[index].SetData(key, name, img);
		});

		loadEndCallback();
	}

	#endregion

	#region Close popup

	private void PopupClose()
	{
		if (m_RewardItemList != null)
		{
			for (int i = 0; i < m_RewardItemList.Count; i++)
			{
				Destroy(m_RewardItemList[i]);
			}
			m_RewardItemList.Clear();
		}

		if (m_RewardDatas != null)
		{
			for (int i = 0; i < m_RewardDatas.Length; i++)
			{
				// A key of 0 marks a slot whose fetch gave no key, so there is nothing to unload
				// for it.
				if (m_RewardDatas[i].m_UKey != 0)
				{
					ResourceLoad.Unload(m_RewardDatas[i].m_UKey);
				}
			}
		}

		Close();
	}

	#endregion

	#region 按鈕

	public void OnYes()
	{
		if (m_YesCallback != null)
		{
			m_YesCallback();
		}

		// Subscribed before PopupClose, so the close callback runs when the base close finishes,
		// after the yes callback.
		onEndCloseEvent += (PopupBase) =>
		{
			m_CloseCallback();
		};
		PopupClose();
	}

	public void OnNo()
	{
		if (m_NoCallback != null)
		{
			m_NoCallback();
		}

		onEndCloseEvent += (PopupBase) =>
		{
			m_CloseCallback();
		};
		PopupClose();
	}

	#endregion
}
