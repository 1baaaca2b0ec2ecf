/*
 * Holds inspector-edited timing data for a skill cut-in: an end time, a character hide time, and a
 * sSkillSetting with damage hit times, screen and icon shake windows, and sound cues. The class
 * only exposes this data, and damageHitCount is the number of entries in damageHitTimes.
 */
using UnityEngine;

/// <summary>
/// CutInUnitスキル用設定データ
/// </summary>
public class CutInSkillSetting : MonoBehaviour {

	[Header("演出結束時間")]
	public float m_EndTime = 0;
	[Header("角色破壞時間")]
	public float m_HideCharaTime = 1.0f;		// キャラ破壊時間


	/// <summary>
	/// 演出のSE再生タイプ
	/// </summary>
	public enum eSeType {
		/// <summary>
		/// These values set how a sound cue is played: once, in a loop, or stopped.
		/// </summary>
		OneShot = 0,
		Loop = 1,
		Stop = 2,
	};
	/// <summary>
	/// SE設定
	/// </summary>
	[System.Serializable]
	public struct sSeSetting {
		public float startTime;         // SE再生開始時間
		public uint seNo;               // SE再生する番号
		public eSeType seType;          // SE再生タイプ
	};
	[System.Serializable]
	public struct sShakeSetting {
		/// <summary>
		/// startTime and endTime bound the shake window, and m_Cycle and m_Magnitude give the
		/// values for each axis.
		/// </summary>
		public float startTime;
		public float endTime;

		
		[Header("搖晃")]
		public Vector2 m_Cycle;
		public Vector2 m_Magnitude;
	};


	//-------------------------------------------------------------------------
	//スキル設定
	//-------------------------------------------------------------------------
	[System.Serializable]
	public struct sSkillSetting {
		[Header("特效開始後Hit時的時間")]
		public float[] damageHitTimes;
		[Header("畫面搖晃設定")]
		public sShakeSetting[] screenShakes;
		[Header("角色icon搖晃設定（全部icon）")]
		public sShakeSetting[] iconShakes;
		[Header("SE設定")]
		public sSeSetting[] seList;
	};
	[SerializeField]
	private sSkillSetting m_SkillSetting;

	public int damageHitCount {
		// One hit is counted for each entry in damageHitTimes.
		get { return m_SkillSetting.damageHitTimes.Length; }
	}

	public sSkillSetting GetSkillSetting() {
		// The struct is returned as a copy, but its arrays are shared references, so changing
		// their elements changes the stored setting.
		return m_SkillSetting;
	}

	/// <summary>
	/// キャラ破壊時間
	/// </summary>
	public float HideCharaTime {
		get { return m_HideCharaTime; }
	}
};
