/*
 * Shows the defeat cut-in. disp hides the background and cut-in child. TimeLine sets the time
 * scale to 1, shows both, plays the lose SE, waits 3 s and calls the end callback directly rather
 * than End. skip activates the object and background at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

/// <summary>
/// バトル敗北カットイン
/// </summary>
public class BattleCutInLose : BattleCutInBase
{
	[SerializeField]
	private CanvasGroup m_BGGroup;
	[SerializeField]
	protected GameObject m_CutInLosePref;

	private CutInChild m_CutInChild;

	public override void FirstInitialize()
    {
		base.FirstInitialize();

		m_CutInChild = Instantiate<GameObject>(m_CutInLosePref).GetComponent<CutInChild>();
		m_CutInChild.gameObject.AttachObject(this.transform);
	}

	/// <summary>
	/// The Hashtable is ignored; only the callback is passed on.
	/// </summary>
	public override void Initialize(Hashtable hash, Action endCallback = null)
	{
		base.Initialize(endCallback);
	}

    public override void disp()
    {
		m_BGGroup.gameObject.SetActive(false);
		m_CutInChild.hide();

		base.disp();
	}

	public override void hide()
	{
		base.hide();
	}

	public override void skip()
	{
		base.skip();

		gameObject.SetActive(true);
		m_BGGroup.gameObject.SetActive(true);
	}

	protected override IEnumerator TimeLine()
	{
		TimeManager.timeScale = 1f;

		m_BGGroup.gameObject.SetActive(true);
		m_CutInChild.disp(false);

		SoundManager.PlaySE((uint)BattleConfig.eSeNo.Lose);

		yield return UtilBattle.CreateWaitForSeconds(3f);

		if (m_endCallback != null)
		{
			m_endCallback();
		}
	}
}
