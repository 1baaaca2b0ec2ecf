using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// イベントのルールを一番最初だけ開いた際に記録するクラス
/// </summary>
public static class EventRuleInitialDisplayRecorder
{
	/// <summary>
	/// セーブデータにイベントIDを送ります
	/// </summary>
	/// <param name="key">The key.</param>
	/// <param name="id">The identifier.</param>
	public static void SetEventId(ePlayerPrefsKey key, uint id)
	{
		// IDs are stored as one comma-separated string, e.g. "3,7" plus 9 becomes "3,7,9".
		// Duplicates are not checked.
		var savedItemData = PlayerPrefsManager.GetString(key, string.Empty);
		var savedEventIDString = string.Empty;
		// 空なら
		if (savedItemData == string.Empty)
		{
			savedEventIDString = id.ToString();
		}
		// 空でないならID付け足して、","挟む
		else
		{
			var savedIds = savedItemData.Split(',');
			var newIds = new string[savedIds.Length + 1];
			savedIds.CopyTo(newIds, 0);
			newIds[savedIds.Length] = id.ToString();
			savedEventIDString = string.Join(",", newIds);
		}
		PlayerPrefsManager.SetString(key, savedEventIDString);
	}

	/// <summary>
	/// イベントIDが保存してあるか探る
	/// </summary>
	/// <param name="key">The key.</param>
	/// <param name="id">The identifier.</param>
	/// <returns></returns>
	public static bool CheckEventId(ePlayerPrefsKey key, uint id)
	{
		// セーブデータと照らし合わせる
		var savedItemData = PlayerPrefsManager.GetString(key, string.Empty);
		// Matches whole tokens, so 1 does not match "12". An empty save splits to {""} and matches
		// nothing.
		var splitData = savedItemData.Split(',');
		return splitData.Contains(id.ToString());
	}
}
