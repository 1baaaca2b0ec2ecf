/*
 * Shows the enemy-appear banner with a wave-number sprite. The child is instantiated once in
 * FirstInitialize. Initialize sets sprite slot 0 before the base initialisation. TimeLine shows
 * the child, plays a sound, polls CheckEnd each frame, then hides it and ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleCutInEnemyAppear : BattleCutInBase
{
	[SerializeField]
	protected GameObject m_CutInEnemyApperPref;

	[SerializeField]
	protected UnityUIAtlas m_battleUIAtlas;

	private CutInChild m_CutInChild;

	public override void FirstInitialize()
	{
		base.FirstInitialize();

		GameObject eff = GameObject.Instantiate(m_CutInEnemyApperPref);
		m_CutInChild = eff.GetComponent<CutInChild>();
		UtilBattle.AttachObject(m_CutInChild.gameObject, this.transform);
	}

	public override void Initialize(Hashtable hash, System.Action endCallback = null)
	{
		// The value must be boxed as a uint exactly; a boxed int fails the unbox.
		uint battle_num = (uint)hash["battle_num"];

		// "00" pads to two digits: 3 gives "battle_enemyappear_wave_03", while 123 stays "123".
		Sprite battle_over_num_sprite = m_battleUIAtlas.GetSprite( "battle_enemyappear_wave_" + battle_num.ToString("00") );

		m_CutInChild.SetSpriteRenderer( 0, battle_over_num_sprite );

		base.Initialize(hash, endCallback);
	}

	public override void disp()
	{
		// The child stays hidden on display until TimeLine shows it.
		m_CutInChild.hide();

		base.disp();
	}

	public override void hide()
	{
		m_CutInChild.hide();
		base.hide();
	}

	protected override IEnumerator TimeLine()
	{
		m_CutInChild.disp(false);

		SoundManager.PlaySE((uint)BattleConfig.eSeNo.EnemyAppear);

		bool endFlag = false;
		do
		{
			endFlag = m_CutInChild.CheckEnd();
			// The end flag is read before the yield, so the child hides one frame after CheckEnd
			// reports true.
			yield return null;
		}
		while (endFlag == false);

		m_CutInChild.hide();

		End();
	}
}
