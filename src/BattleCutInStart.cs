/*
 * Plays the stage start banner. The Hashtable overload writes "title" and "num" into paired texts
 * and stops the child animation, then the Action overload resets the mask to zero width and hides
 * the main group. TimeLine waits 0.3 seconds, widens the mask to 1334 over 0.2 seconds, and shows
 * the group. It then plays the "Play" animation until CutInChild reports its end, waits another
 * 0.3 seconds and calls End.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleCutInStart : BattleCutInBase {

	[SerializeField] private Text m_StageNameText;
	[SerializeField] private Text m_StageName_AText;
	[SerializeField] private Text m_StageNumText;
	[SerializeField] private Text m_StageNum_AText;

	[SerializeField] private RectTransform m_MaskRect;
	[SerializeField] private CanvasGroup m_MaskCanvasGroup;
	[SerializeField] private CanvasGroup m_CanvasGroup;
	[SerializeField] private Outline m_StageNameOutline;
	[SerializeField] private CutInChild m_CutInChild;

	string m_stageName;

	public override void Initialize(Hashtable hash, Action endCallback = null)
    {
		m_stageName = (string)hash["title"];
		m_StageNameText.text = m_stageName;
		m_StageName_AText.text = m_stageName;

		var stage_align_num = (string)hash["num"];
		m_StageNumText.text = stage_align_num;
		m_StageNum_AText.text = stage_align_num;

		m_CutInChild.StopAnim();

		// Base setup and the mask reset happen in the Action overload, so this overload passes
		// only the callback on to it.
		Initialize(endCallback);
    }

	public override void Initialize(Action endCallback = null) {
		// 色々情報を受け取る
		base.Initialize(endCallback);

		// Only the width goes to 0; the mask keeps its height.
		m_MaskRect.sizeDelta = new Vector2(0, m_MaskRect.sizeDelta.y);
		m_MaskCanvasGroup.alpha = 1f;
		m_CanvasGroup.alpha = 0f;
	}

	// 表示
	public override void disp()
	{
		base.disp();
	}

    // 非表示
    public override void hide() {
		base.hide();
	}

    // 進行処理
    protected override IEnumerator TimeLine() {
        yield return UtilBattle.CreateWaitForSeconds(0.3f);

		Vector2 value = m_MaskRect.sizeDelta;
		// The width grows from 0 to 1334 over 0.2 seconds, while the y value copied at the start
		// stays the same.
		yield return StartCoroutine(UtilBattle.ChangeValue(0, 1334, 0.2f, (val) => 
		{
			value.x = val;
			m_MaskRect.sizeDelta = value;
		}));

		m_CanvasGroup.alpha = 1f;

		m_CutInChild.PlayAnim("Play", 0);
		// The do-while waits at least one frame after PlayAnim before checking for the end.
		do { yield return null; } while (!m_CutInChild.CheckEnd());

		yield return UtilBattle.CreateWaitForSeconds(0.3f);

		End();
	}
}
