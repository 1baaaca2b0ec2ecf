/*
 * Plays the raid boss appearance cut-in. Initialize creates a new copy of the animated prefab on
 * every call, sets its sprite, and stores the whiteout callback. TimeLine plays the jingle and
 * sound effect, shows the animation, and calls the whiteout callback once after about 1.97 seconds
 * of TimeManager time. It then waits for layer 0's state to finish before hiding the animation and
 * calling End.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// バトル中演出（動画）
/// </summary>
public class BattleCutInRaidAppear : BattleCutInBase {

    [SerializeField] protected GameObject m_CutInRaidApperPref; // レイド出現演出プレファブ
    private CutInChild m_CutInChild;
    private System.Action m_WhiteoutStartCallback;        // 白フェードアウトを始めさせるコールバック
    private Animator m_Animator; // アニメーター

    // 各初期化処理
    public override void FirstInitialize() {
		base.FirstInitialize();
	}
	public override void Initialize(Hashtable hash, Action endCallback = null)
    {
		// 色々情報を受け取る
		base.Initialize(hash, endCallback);

		// A fresh instance is created and attached under this transform each time Initialize runs.
		m_Animator = UnityEngine.Object.Instantiate(m_CutInRaidApperPref).GetComponent<Animator>();
        m_Animator.gameObject.AttachObject(transform);

        m_CutInChild = m_Animator.gameObject.GetComponent<CutInChild>();
		m_Animator.gameObject.SetActive(false);

		// The "WhiteoutStCb" key is cast without a check and later called directly in TimeLine.
		m_WhiteoutStartCallback = (System.Action)hash["WhiteoutStCb"];

        if (hash.ContainsKey("raid_spr"))
        {
			 m_CutInChild.CharaImg.SetSprite((Sprite)hash["raid_spr"]);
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
        // サウンド
        SoundManager.PlayJingle( (uint)BattleConfig.eJingleNo.RaidBossAppear );
		SoundManager.PlaySE( (uint)BattleConfig.eSeNo.RaidBossAppear );

		m_Animator.gameObject.SetActive(true);

		// On each frame the animation end is checked before the countdown, so the callback fires
		// on the first frame the countdown drops below 0, and only once because of whiteoutFlag.
		// If the animation finishes first, the callback is never called.
		float time = 1.9666667f;
		bool whiteoutFlag = false;
        bool endFlag = false;
        do
        {
            endFlag = AnimCheckEnd();

            time -= TimeManager.deltaTime;
            if (!whiteoutFlag && 0 > time) {
                whiteoutFlag = true;
                m_WhiteoutStartCallback();
            }

            yield return null;
        }
		while (!endFlag);

		m_Animator.gameObject.SetActive(false);

        End();
	}

    // アニメーション終了チェック
    private bool AnimCheckEnd() {
		if (m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
		{
			return true;
		}
		return false;
	}
}
