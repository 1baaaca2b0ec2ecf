/*
 * Names of saved player settings; Count equals the number of entries before it.
 */
using UnityEngine;

/// <summary>
/// プレイヤー設定保存キー
/// </summary>
public enum ePlayerPrefsKey {
	SelectingDeckIndex,
	ResourcesDownloading,
	ShortDownloading,
	EventID,
	UnionBattleEventID,
	Count,
}
