/*
 * Enemy version of the attack cut-in. It optionally rescales the character image from the hash,
 * then shows the character and plays its voice unless the type is None. It slides the moving
 * object through fixed waypoints, runs the leave step, hides the character and ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleCutInEnemyAttack : BattleCutInAttack
{
	public override void Initialize(Hashtable hash, System.Action endCallback = null)
	{
		base.Initialize(hash, endCallback);

		//使用するキャラの大きさ
		if (hash.Contains("chara_scale"))
		{
			Vector3 chara_scale = (Vector3)hash["chara_scale"];
			m_CharaImage.transform.localScale = chara_scale;
		}
	}

	protected override IEnumerator TimeLine()
	{
		if (m_Chara != null)
		{
			m_Chara.Show(m_Face, Vector3.zero, m_Form);
		}

		if (m_VoiceType != BattleConfig.eBattleVoiceType.None)
		{
			UtilBattle.PlayVoice(m_VoiceType, m_CharaID);
		}

		// Not awaited, so the scale-up from zero runs alongside the first 0.2 s move.
		StartCoroutine(ChangeScale(m_MoveObj, new Vector3(0f, 0f, 1f), new Vector3(1f, 1f, 1f), 0.2f));
		yield return StartCoroutine(Move(m_MoveObj, new Vector3(544.5f, 280.75f, 0), new Vector3(262.57f, 0, 0), 0.2f));
		yield return StartCoroutine(Move(m_MoveObj, new Vector3(262.57f, 0, 0), new Vector3(202.07f, 0, 0), 0.3f));
		yield return StartCoroutine(Move(m_MoveObj, new Vector3(202.07f, 0, 0), new Vector3(171.82f, 0, 0), 0.15f));
		// Also not awaited, so the attack overlaps the next move. The awaited moves and leave take
		// 0.2 + 0.3 + 0.15 + 0.3 + 0.1 = 1.05 s.
		StartCoroutine(Attack(m_SoundNo));
		yield return StartCoroutine(Move(m_MoveObj, new Vector3(171.82f, 0, 0), new Vector3(135.52f, 0, 0), 0.3f));
		yield return StartCoroutine(Leave(new Vector3(135.52f, 0, 0), new Vector3(-60.5f, 0, 0), 0.1f));

		if (m_Chara != null)
		{
			m_Chara.Hide();
		}

		End();
	}
}
