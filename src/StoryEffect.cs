/*
 * Plays one story effect. Show positions and activates the object, then starts coroutines that
 * wait for the animator's end state or for all particles to die, play timed sound effects, and
 * optionally auto-advance. EffectEnd is where the effect finishes: it stops the sound groups,
 * fires and clears the end callback, destroys any render object and deactivates the object.
 * ShowBlur first renders a character into a render texture and then calls Show. Pause, Resume and
 * ChangeSpeed scale the animator and particle simulation speeds together, following the scenario's
 * speed-up flag.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ストーリーで利用できるエフェクト
/// </summary>
public class StoryEffect : MonoBehaviour
{
    private static readonly string ANIM_NEXT_BOOL_NAME = "next";
    private static readonly float SPEED_NORMAL_TIME = 1.0f;
    private static readonly float SPEED_UP_TIME = 3.0f;
    /// <summary>
    /// Seconds AutNext waits before it calls the end callback.
    /// </summary>
    private static readonly float AUT_NEXT_TIME = 3.0f;

    #region serializeField
    [Header("--SE播放ID清單")]
    [SerializeField]
    private uint[] m_SeID;
    [Header("--SE播放時間清單")]
    [SerializeField]
    private float[] m_SETime;
    [Header("--動作粒子的父項")]
    [SerializeField]
    private GameObject m_ParticleRoot;

    [Header("--是否出現結束跨越狀態效果的演出")]
    [SerializeField]
    private bool m_EnactiveEffect = false;
    [Header("--結束演出名稱")]
    [SerializeField]
    private string m_EnactiveAnimHash;

    [Header("--明確指出必須消除的flag")]
    [SerializeField]
    private bool m_NotDisappear = false;
    #endregion

    /// <summary>隠れるアニメーションハッシュ</summary>
    private int HASH_HIDE;

    /// <summary>パーティクルリスト</summary>
    private List<ParticleSystem> m_Particles = null;
    /// <summary>このエフェクトで利用されるブリンクリスト</summary>
    private List<UtilImageBlink> m_Blinks = null;
    /// <summary>エフェクト利用のアニメータ</summary>
    private Animator m_Anim = null;
    /// <summary>現在SE再生回数</summary>
    private int m_NowSeCnt = 0;
    /// <summary>終了時のコールバック</summary>
    private Action m_EndCallback = null;

    /// <summary>レンダリング用オブジェクト</summary>
    private GameObject m_RenderObj;

    /// <summary>アニメーションで処理するか</summary>
    private bool IsAnimation { get { return null != m_Anim; } }

    void Awake()
    {
        // The effect starts inactive; Show activates it.
        gameObject.SetActive(false);
        m_Anim = GetComponent<Animator>();

        //ルートが在ればそちらを取得
        GameObject root = (null != m_ParticleRoot) ? m_ParticleRoot : gameObject;
        //パーティクリを取得
        m_Particles = new List<ParticleSystem>(root.GetComponentsInChildren<ParticleSystem>());
        // GetComponentsInChildren includes the root itself, so the root's own ParticleSystem is
        // removed and only child systems are tracked.
        ParticleSystem ptcon = root.GetComponent<ParticleSystem>();
        if (null != ptcon)
        {
            m_Particles.Remove(ptcon);
        }
        //ブリンクを取得
        m_Blinks = new List<UtilImageBlink>(root.GetComponentsInChildren<UtilImageBlink>());
    }

    /// <summary>
    /// 演出開始
    /// </summary>
    public virtual void Show(Vector3 pos, Action _endcallback)
    {
        // Deactivating first stops any coroutines left from a previous Show, because Unity stops a
        // behaviour's coroutines when its object is deactivated.
        gameObject.SetActive(false);

        m_EndCallback = _endcallback;

        transform.localPosition = pos;
        gameObject.SetActive(true);

        //出現演出終了検知
        if (IsAnimation)
        {
            // An animator takes precedence; when one exists, particles are not polled for
            // completion.
            StartCoroutine(AnimFlow());
        }
        else if (!m_Particles.IsNullOrEmpty())
        {
            StartCoroutine(ParticleFlow());
        }
        //SEの再生
        StartCoroutine(PlaySE());
        //維持フラグがある場合は自動で次へ進む
        if (m_NotDisappear)
        {
            // With m_NotDisappear set, AutNext calls the end callback after three seconds, but
            // only when the scenario is in auto mode.
            StartCoroutine(AutNext());
        }
        // Speed is applied after the coroutines start: 3 when speed-up is on, 1 otherwise.
        ChangeSpeed(StoryScenario.IsSpeedUp ? SPEED_UP_TIME : SPEED_NORMAL_TIME);
    }

    /// <summary>
    /// 自身をレンダリングしてぼかすモード
    /// </summary>
    public void ShowBlur(GameObject _chara, Action _endcallback)
    {
        // The callback is stored so it can be passed into Show once the render texture is ready.
        m_EndCallback = _endcallback;
        if (null != m_RenderObj)
        {
            // Any render object from a previous call is destroyed before a new one is created.
            Destroy(m_RenderObj.gameObject);
            m_RenderObj = null;
        }
        RenderTextureCreate.CreateRenderTexture(_chara,
            (rendTex, obj, size) =>
            {
                // The success callback assigns the texture to every RawImage under this effect and
                // sizes each to the rendered size. It then shows the effect at the character's
                // local x, with y forced to 0.
                m_RenderObj = obj;
                var img = GetComponentsInChildren<UnityEngine.UI.RawImage>();
                for (int i = 0; i < img.Length; i++)
                {
                    img[i].texture = rendTex;
                    img[i].rectTransform.sizeDelta = size;
                }
                Vector3 pos = _chara.transform.localPosition;
                pos.y = 0;
                Show(pos, m_EndCallback);
            },
            (obj) =>
            {
                // This second callback receives the created object and resets its local x to 0.
                Vector3 pos = obj.transform.localPosition;
                pos.x = 0;
                obj.transform.localPosition = pos;
            });
    }

    /// <summary>
    /// 終了演出開始
    /// </summary>
    public void Hide()
    {
        // With an end animation configured, setting the "next" bool lets the animator move on, and
        // AnimFlow ends the effect once the named state finishes. Otherwise the effect ends
        // immediately.
        if (IsAnimation && m_EnactiveEffect)
        {
            //指定のアニメーションを流す
            m_Anim.SetBool(ANIM_NEXT_BOOL_NAME, true);
        }
        else
        {
            EffectEnd();
        }
    }

    /// <summary>
    /// アニメーション終了検知
    /// </summary>
    private IEnumerator AnimFlow()
    {
        // One frame is skipped, then layer 0 is polled every frame.
        yield return null;
        //アニメーションが終了するまで監視
        for(; ;)
        {
            yield return null;
            AnimatorStateInfo info = m_Anim.GetCurrentAnimatorStateInfo(0);
            // Without an end animation, the target hash is whatever state is current, so the loop
            // ends as soon as the current state reaches normalizedTime 1. With one, it waits for
            // "Base Layer." plus the configured name to complete.
            HASH_HIDE = m_EnactiveEffect ? Animator.StringToHash("Base Layer." + m_EnactiveAnimHash) : info.fullPathHash;
            if (info.fullPathHash == HASH_HIDE && info.normalizedTime >= 1.0f)
            {
                break;
            }
        }
        EffectEnd();
    }

    /// <summary>
    /// パーティクル終了検知
    /// </summary>
    private IEnumerator ParticleFlow()
    {
        // Living particles are counted each frame. The yield comes before the while test, so at
        // least one frame passes before EffectEnd.
        int alivedCnt = 0;
        do
        {
            alivedCnt = 0;
            ActionAllParticle((particle) =>
            {
                if (particle.IsAlive())
                {
                    ++alivedCnt;
                }
            });
            yield return null;
        }
        while (0 < alivedCnt);
        EffectEnd();
    }

    /// <summary>
    /// SE再生
    /// </summary>
    private IEnumerator PlaySE()
    {
        //登録数分繰り返し再生
        m_NowSeCnt = 0;
        // m_SETime holds times measured from Show, and each wait is the gap from the previous
        // entry. For {0.5, 1.5} it waits 0.5 s, plays m_SeID[0], waits 1.0 s, then plays
        // m_SeID[1]. m_SeID needs at least as many entries as m_SETime.
        while (m_SETime.Length > m_NowSeCnt)
        {
            // A zero gap plays without yielding, so sounds with equal times start in the same
            // frame.
            if(!Mathf.Approximately(0.0f,GetWaitTime()))
            {
                yield return(new WaitForSeconds(GetWaitTime()));
            }
            SoundManager.PlaySE(m_SeID[m_NowSeCnt]);
            ++m_NowSeCnt;
        }
    }

    /// <summary>
    /// 自動で次へ進む
    /// </summary>
    private IEnumerator AutNext()
    {
        yield return(new WaitForSeconds(AUT_NEXT_TIME));
        // Unlike EffectEnd, this call does not clear m_EndCallback.
        if (null != m_EndCallback && StoryScenario.IsAut)
        {
            m_EndCallback();
        }
    }

    /// <summary>
    /// 現在の時間とSE間の待機時間を取得
    /// </summary>
    private float GetWaitTime()
    {
        float lastWaitTime = 0.0f;
        if( 0 != m_NowSeCnt)
        {
            // For the first entry, the previous time is taken as 0.
            lastWaitTime = m_SETime[m_NowSeCnt - 1];
        }
        return m_SETime[m_NowSeCnt] - lastWaitTime;
    }


    /// <summary>
    /// 全てのパーティクルに対してアクションを実行
    /// </summary>
    private void ActionAllParticle(Action<ParticleSystem> _callback)
    {
        for (int i = 0; i < m_Particles.Count; ++i)
        {
            _callback(m_Particles[i]);
        }
    }

    /// <summary>
    /// エフェクト終了
    /// </summary>
    private void EffectEnd()
    {
        // Every SE group listed in m_SeID is stopped, whether or not it has played yet.
        for (int i = 0; i < m_SeID.Length; ++i)
        {
            SoundManager.StopSEGroup(m_SeID[i]);
        }
        if (null != m_EndCallback)
        {
            // The callback is cleared after the call, so this path runs it at most once per Show.
            m_EndCallback();
            m_EndCallback = null;
        }
        if (null != m_RenderObj)
        {
            Destroy(m_RenderObj.gameObject);
            m_RenderObj = null;
        }
        // Deactivation also stops any coroutines still running, such as PlaySE or AutNext.
        gameObject.SetActive(false);
    }


    /// <summary>
    /// エフェクトの動きを一時停止
    /// </summary>
    public void Pause()
    {
        // Speed 0 freezes both the animator and the particle simulation. Blinks are paused
        // separately because ChangeSpeed does not touch them.
        ChangeSpeed(0.0f);
        for( int i=0; i<m_Blinks.Count; ++i)
        {
            m_Blinks[i].Pause();
        }
    }

    /// <summary>
    /// エフェクトの動きを復帰
    /// </summary>
    public void Resume()
    {
        ChangeSpeed(StoryScenario.IsSpeedUp ? SPEED_UP_TIME : SPEED_NORMAL_TIME);
        for (int i = 0; i < m_Blinks.Count; ++i)
        {
            m_Blinks[i].Resume();
        }
    }

    /// <summary>
    /// エフェクトのスピードを変更
    /// </summary>
    private void ChangeSpeed( float _PlaySpeed)
    {
        //アニメーションの動作速度操作
        if (IsAnimation)
        {
            m_Anim.speed = _PlaySpeed;
        }
        //パーティクルの動作速度操作
        ActionAllParticle((particle) =>
        {
            // MainModule is a struct, but setting simulationSpeed on the local copy still changes
            // the particle system itself.
            var main = particle.main;
            main.simulationSpeed = _PlaySpeed;
        });
    }

    /// <summary>
    /// テキストを進めた
    /// </summary>
    public void OnTouchTextEnd()
    {
        //終了演出は行わない
        m_EndCallback = null;
    }
}
