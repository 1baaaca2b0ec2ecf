/*
 * Plays the raid-boss appearance cut-in. Initialize instantiates the animated prefab under this
 * object, inactive, and fills its two character images from optional sprites. TimeLine plays the
 * jingle and sound, activates the animation and fires the whiteout callback once after a fixed
 * countdown. When layer 0 of the animator passes the end of its state, it deactivates the
 * animation and ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleCutInEvoRaidAppear : BattleCutInBase
{
	[SerializeField]
	protected GameObject m_CutInRaidApperPref;

	private CutInChild m_CutInChild;
	private System.Action m_WhiteoutStartCallback;
	private Animator m_Animator;

	public override void FirstInitialize()
	{
		base.FirstInitialize();
	}

	public override void Initialize(Hashtable hash, System.Action endCallback = null)
	{
		base.Initialize(hash, endCallback);

		int raid_type = (int)hash["raid_boss_type"];

		GameObject eff = GameObject.Instantiate(m_CutInRaidApperPref);
		m_Animator = eff.GetComponent<Animator>();
		UtilBattle.AttachObject(m_Animator.gameObject, this.transform);
		m_CutInChild = m_Animator.gameObject.GetComponent<CutInChild>();
		m_Animator.gameObject.SetActive(false);

		// The callback is invoked without a null check, so "WhiteoutStCb" must be supplied.
		m_WhiteoutStartCallback = (System.Action)hash["WhiteoutStCb"];

		if (hash.ContainsKey("raid_spr"))
		{
			// Image 0 takes "raid_spr" and image 1 takes "evo_raid_spr"; either key may be absent,
			// leaving that image unchanged.
			m_CutInChild.CharaImgs[0].SetSprite((Sprite)hash["raid_spr"], true);
		}
		if (hash.ContainsKey("evo_raid_spr"))
		{
			m_CutInChild.CharaImgs[1].SetSprite((Sprite)hash["evo_raid_spr"], true);
		}
	}

	public override void disp()
	{
		base.disp();
	}

	public override void hide()
	{
		base.hide();
	}

	protected override IEnumerator TimeLine()
	{
		SoundManager.PlayJingle((uint)BattleConfig.eJingleNo.RaidBossAppear);
		SoundManager.PlaySE((uint)BattleConfig.eSeNo.RaidBossAppear);

		m_Animator.gameObject.SetActive(true);

		// カットイン中の遷移が始まるタイミング
		float changeTime = (2.95f / 1.5f);
		bool whiteoutFlag = false;

		bool endFlag = false;
		do
		{
			endFlag = AnimCheckEnd();
			changeTime -= TimeManager.deltaTime;
			// The flag limits the callback to one call; if the animation ends before the countdown
			// expires, it is never called.
			if (whiteoutFlag == false && changeTime < 0f)
			{
				whiteoutFlag = true;
				m_WhiteoutStartCallback();
			}
			yield return null;
		}
		while (endFlag == false);

		m_Animator.gameObject.SetActive(false);

		End();
	}

	private bool AnimCheckEnd()
	{
		AnimatorStateInfo stateInfo = m_Animator.GetCurrentAnimatorStateInfo(0);

		// normalizedTime reaches 1 when the current state has played through once.
		if (stateInfo.normalizedTime >= 1f)
			return true;

		return false;
	}
}
