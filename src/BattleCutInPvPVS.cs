/*
 * Plays a PvP versus cut-in. FirstInitialize creates the animated prefab once, keeps its Animator
 * and CutInChild, and hides it. Initialize attaches up to two StoryChara models to that child's
 * first and second CharaImgs. TimeLine shows the animation, plays two sound effects at about 0.5
 * and 0.83 seconds, waits for the first layer's state to finish, then hides it and calls End.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// バトル中演出（動画）
/// </summary>
public class BattleCutInPvPVS : BattleCutInBase {

    [SerializeField] protected GameObject m_CutInRaidApperPref; // レイド出現演出プレファブ
    private CutInChild m_CutInChild;
    private Animator m_Animator; // アニメーター
    /// <summary>
    /// When both "chara" and "vsChara" are given, this ends up holding the versus character.
    /// </summary>
    private StoryChara m_Chara;

    // 各初期化処理
    public override void FirstInitialize() {
		base.FirstInitialize();

		m_Animator = UnityEngine.Object.Instantiate(m_CutInRaidApperPref).GetComponent<Animator>();
        m_Animator.gameObject.AttachObject(transform);

        m_CutInChild = m_Animator.gameObject.GetComponent<CutInChild>();
		m_Animator.gameObject.SetActive(false);
	}
    public override void Initialize(Hashtable hash, Action endCallback = null)
    {
		// 色々情報を受け取る
		base.Initialize(hash, endCallback);

        if (hash.ContainsKey("chara"))
        {
            m_Chara = (StoryChara)hash["chara"];
			// "chara_form" and "chara_face" are cast without a check, so they must come with
			// "chara".
			int form = (int)hash["chara_form"];
			int face = (int)hash["chara_face"];

			m_Chara.gameObject.AttachObject(m_CutInChild.CharaImgs[0].transform);
			// Both characters are scaled to 0.65; this one sits at (-40, 250) and the versus one
			// at (40, 300).
			m_Chara.transform.SetScale(0.65f, 0.65f, 1);
			m_Chara.transform.SetPos(-40, 250f, 1);
			m_Chara.SetForm(form, false);
			m_Chara.SetFace(face);

			// The image's alpha is set to 0, so the image itself is fully transparent.
			m_CutInChild.CharaImgs[0].color = new Color(1f, 1f, 1f, 0f);
        }
        if ( hash.ContainsKey("vsChara"))
        {
			m_Chara = (StoryChara)hash["vsChara"];
			int form = (int)hash["vsChara_form"];
			int face = (int)hash["vsChara_face"];

			m_Chara.gameObject.AttachStoryCharaObject(m_CutInChild.CharaImgs[1].transform);
			m_Chara.transform.SetScale(0.65f, 0.65f, 1);
			m_Chara.transform.SetPos(40, 300f, 1);
			m_Chara.SetForm(form, false);
			m_Chara.SetFace(face);
			
			m_CutInChild.CharaImgs[1].color = new Color(1f, 1f, 1f, 0f);
		}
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
		m_Animator.gameObject.SetActive(true);

		// WaitForSeconds runs on Unity's scaled time, so both sound-effect delays follow
		// Time.timeScale.
		yield return new WaitForSeconds(0.5f);

        SoundManager.PlaySE((uint)BattleConfig.eSeNo.PvPStart01);

        yield return new WaitForSeconds(0.33f);

		SoundManager.PlaySE((uint)BattleConfig.eSeNo.PvPStart02);

		bool endFlag = false;
        do
        {
            endFlag = AnimCheckEnd();

            yield return null;
        }
		while (!endFlag);

		m_Animator.gameObject.SetActive(false);

        End();
	}

    // アニメーション終了チェック
    private bool AnimCheckEnd() {
		// A normalizedTime of 1 or more means the current state on layer 0 has played through at
		// least once.
		if (m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
		{
			return true;
		}
		return false;
	}
}
