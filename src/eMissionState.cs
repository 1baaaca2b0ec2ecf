using UnityEngine;

/// <summary>
/// ミッション状態
/// </summary>
public enum eMissionState
{
	/// <summary>
	/// Values start at 1, so a default 0 matches no state.
	/// </summary>
	NoClear			= 1,		/// <summary>進行中</summary>
	Cleared				,		/// <summary>達成済み</summary>
	RewardReceived		,		/// <summary>報酬受取済み</summary>
}
