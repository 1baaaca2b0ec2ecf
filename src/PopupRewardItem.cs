/*
 * Shows one reward, whose name, count and sprite are fetched asynchronously before the popup
 * opens. The loaded resource key is kept and unloaded on destroy. WaitClose also waits through the
 * loading phase.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupRewardItem : PopupBase
{
	//===================================================================================
	// Private Mono-Inspector
	//===================================================================================
	[Header("--獎勵物件")]
	[SerializeField] private RewardItem m_Reward;

	[Header("--本文")]
	[SerializeField] private Text m_Text;

	
	//===================================================================================
	// Private Attribute
	//===================================================================================
	private ulong m_ResKey;
	/// <summary>
	/// True from the start of Open until the reward data arrives, so WaitClose keeps waiting even
	/// before the popup is showing.
	/// </summary>
	private bool m_IsLoading;
	
	/// <summary>
	/// OnDestroy
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Releases the resource whose key the GetRewardData callback stored.
		ResourceLoad.Unload(m_ResKey);
	}

	/// <summary>
	/// 開く
	/// </summary>
	/// <param name="title"></param>
	/// <param name="textFormat"></param>
	/// <param name="rewardData"></param>
	public void Open(string title, string textFormat, Data_RewardData rewardData)
	{
		m_IsLoading = true;
		Configuration.eRewardType rewardType = (Configuration.eRewardType)rewardData.reward_type;

		// The touch guard stays raised while the reward data loads and is lowered in the callback.
		ScreenManager.touchGuardEnable = true;
		Global.GetRewardData(rewardType, rewardData.reward_type_value, (name, key, sprite) =>
		{
			ScreenManager.touchGuardEnable = false;
			// textFormat receives the reward name as {0} and reward_count as {1}.
			m_Text.text = string.Format(textFormat, name, rewardData.reward_count);
			m_Reward.Init(sprite, rewardData.reward_count, rewardType, rewardData.reward_type_value);
			m_ResKey = key;
			m_IsLoading = false;

			// The base Open runs only after loading; its close action just closes.
			Open(title, () =>
			{
				Close();
			});
		});
	}
	/// <summary>
	/// 閉じる終わるまで待つ
	/// </summary>
	public override CustomYieldInstruction WaitClose()
	{
		// Ends only when the popup is neither showing nor still loading.
		return new WaitWhile(() => isShowing || m_IsLoading);
	}
}
