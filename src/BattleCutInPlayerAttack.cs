/*
 * Plays the player attack cut-in, using the face, form, voice and sound number held by
 * BattleCutInAttack. m_MoveObj grows from zero scale while sliding in, then drifts right in
 * shrinking steps while Attack runs. On the battle's last attack the end callback fires and the
 * character stays shown; otherwise Leave runs, the character hides and End is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

/// <summary>
/// バトルカットインプレイヤー攻撃用。
/// </summary>
public class BattleCutInPlayerAttack : BattleCutInAttack
{

    public override void FirstInitialize()
    {
        base.FirstInitialize();
    }

    public override void Initialize(Hashtable hash, Action endCallback = null)
    {
		base.Initialize(hash, endCallback);
    }

	protected override IEnumerator TimeLine()
	{
		//掛け合いに表示させるキャラの設定
		m_Chara.Show(m_Face, Vector3.zero, m_Form);

		if (m_VoiceType != BattleConfig.eBattleVoiceType.None)
		{
			UtilBattle.PlayVoice(m_VoiceType, m_CharaID);
		}

		StartCoroutine(ChangeScale(m_MoveObj, new Vector3(0, 0, 1), new Vector3(1, 1, 1), 0.2f));
		// The path runs from (-544.5, -332.75) to (-262.57, -100) in 0.2 s. It then drifts 60.5
		// over 0.3 s, 30.25 over 0.15 s and 36.3 over 0.3 s.
		yield return StartCoroutine(Move(m_MoveObj, new Vector3(-544.5f, -332.75f, 0), new Vector3(-262.57f, -100f, 0f), 0.2f));

		yield return StartCoroutine(Move(m_MoveObj, new Vector3(-262.57f, -100f, 0f), new Vector3(-202.07f, -100f, 0f), 0.3f));

		yield return StartCoroutine(Move(m_MoveObj, new Vector3(-202.07f, -100f, 0f), new Vector3(-171.82f, -100f, 0f), 0.15f));

		// Attack is not awaited, so it runs during the final drift.
		StartCoroutine(Attack(m_SoundNo));

		yield return StartCoroutine(Move(m_MoveObj, new Vector3(-171.82f, -100f, 0f), new Vector3(-135.52f, -100f, 0f), 0.3f));

		if (SingletonMonoBehaviour<BattleManager>.Instance.GetBattleLog.last_attack == true)
		{
			if (m_endCallback != null)
			{
				m_endCallback();
			}
			yield break;
		}

		yield return StartCoroutine(Leave(new Vector3(-135.52f, -100f, 0f), new Vector3(60.5f, -100f, 0f), 0.1f));

		m_Chara.Hide();

		End();
		yield break;
	}

}
