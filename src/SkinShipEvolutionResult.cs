/*
 * Plays the awakening result screen for the card set through the static
 * SetSkinShipEvolutionResultData before this menu loads. InitCoroutine builds the before and after
 * card panels and the stand character, looks up the awakening voice, then starts the animator and
 * fades in from white. AnimPlay polls until the animator state finishes and then shows the touch
 * guard, while SoundPlay fires timed sounds in parallel. OnTouch fades out and loads
 * SkinShipCardStatus.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



///@brief スキンシップ覚醒結果画面メニュー
public class SkinShipEvolutionResult :  BaseMenu
{
    //////////////////////////////////////////////////////////////////
    #region parameter.
    //////////////////////////////////////////////////////////////////

    /// <summary>スタンドキャラレンダリングサイズA</summary>
    static readonly Vector3 STAND_CHARA_TARGET_SCALE = new Vector3(1.45f, 1.45f, 1);

    /// <summary>
    /// 演出アニメーター
    /// </summary>
    [SerializeField]
    private Animator m_EvolveAnimator;

    /// <summary>タップガードオブジェクト</summary>
    [SerializeField]
    private GameObject m_TouchGuard;

    /// <summary>カード画像を表示する場所</summary>
    [SerializeField]
    private Transform m_BeforeCardInfoRoot;
    [SerializeField]
    private Transform m_AfterCardInfoRoot;

    /// カード画像プレハブ
    [SerializeField]
    private CardInfo m_CardInfoPrefabObj;

    /// 立ち絵テクスチャを表示する場所
    [SerializeField]
    private Transform m_CharaRoot;
    private Sprite m_CharaStandResource;

    /// <summary>
    /// Static despite its prefix; it keeps its value after this menu closes.
    /// </summary>
    private static Data_CardParam m_UserCardParamData = null;

    // 覚醒ボイスの時事用フォーマット
    private const string EVOLUTION_VOICE_FORMAT = "ElnotecMV_{0}";

    // スタンドキャラ生成呼び出し時の名前
    private const string STAND_CHARA_CREATE_ROOT_NAME = "mainChara";

    // タップ時のフェードアウト時間
    private const float FADE_OUT_TIME = 1.0f;

    // 発生させるボイスID
    private string m_VoiceFileName;

    #endregion

    //////////////////////////////////////////////////////////////////
    #region method.
    //////////////////////////////////////////////////////////////////

    /// <summary>
    /// スキンシップ覚醒結果のデータセット
    /// </summary>
    /// <param name="cardParam">カードパラメータ</param>
    public static void SetSkinShipEvolutionResultData(Data_CardParam cardParam)
    {
        m_UserCardParamData = cardParam;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_Hash">Hash</param>
    public override void Init(Dictionary<string, object> _Hash)
    {
        base.Init(_Hash);
        // Held off so the animation starts only after all content is built.
        m_EvolveAnimator.enabled = false;

        StartCoroutine(InitCoroutine());
    }

    /// <summary>
    /// 初期化コルーチン
    /// </summary>
    private IEnumerator InitCoroutine()
    {
        // Without card data nothing is built and the screen is never faded in.
        if (m_UserCardParamData != null)
        {
            // タイミング調整のために1フレ待つ
            yield return null;

            SoundManager.StopBGM();
            SoundManager.UninstallStoryVoice();
            SoundManager.InstallStoryVoice(string.Format(EVOLUTION_VOICE_FORMAT, "00"));

            // 覚醒前のカードIDを所得する
            uint beforeEvolvedCardId = 0;
            MasterCardData mstCard = MasterCardData.Get(m_UserCardParamData.MstCardId.ToString());
            if(mstCard != null)
            {
                // The before panel uses the master CardNo as its id; it stays 0 when the master
                // record is missing.
                beforeEvolvedCardId = mstCard.CardNo;
            }

            // 進化前のカードの表示情報を取得
            CardInfo beforeCardInfoObj = Instantiate(m_CardInfoPrefabObj);
            // Each panel's setup is awaited before it is parented, and SetParent with false keeps
            // its local transform values.
            yield return beforeCardInfoObj.InitSetCoroutine(beforeEvolvedCardId, (int)Configuration.eCardEvolutionState.NORMAL);
            beforeCardInfoObj.transform.SetParent(m_BeforeCardInfoRoot, false);

            // 進化後のカードの表示情報を取得
            CardInfo afterCardInfoObj = Instantiate(m_CardInfoPrefabObj);
            // The after panel uses the card's own master id in the EVOLVED state.
            yield return afterCardInfoObj.InitSetCoroutine(m_UserCardParamData.MstCardId, (int)Configuration.eCardEvolutionState.EVOLVED);
            afterCardInfoObj.transform.SetParent(m_AfterCardInfoRoot, false);

            // スタンド用のカードのマスタデータを取得
            MasterCardData mstData = MasterCardData.Get(m_UserCardParamData.MstCardId.ToString());
            MasterCharaMessageData mstCharaMessageData = Global.GetMasterCharaMessageData(mstData.CharaId, (int)MasterCharaMessageData.eMessageType.EVOLUTION);
            if (mstCharaMessageData != null)
            {
                // Without an EVOLUTION message record the voice name stays null, and SoundPlay
                // then skips the voice.
                m_VoiceFileName = mstCharaMessageData.VoiceId;
            }

            if (mstData != null)
            {
                // スタンド表示
                yield return SetStandChara(mstData.CharaId, m_CharaRoot);
            }

            // アニメーターを有効化して演出開始
            m_EvolveAnimator.enabled = true;

            // FADE_OUT_TIME is also used as the fade-in length; the jingle, input release and
            // AnimPlay start only when the fade ends.
            ScreenManager.FadeIn(FADE_OUT_TIME, Color.white ,() =>
            {
                SoundManager.PlayJingle(4u);

                ScreenManager.touchGuardEnable = false;
                StartCoroutine(AnimPlay());
            });
        }
        yield break;
    }

    /// <summary>
    /// タップガードが出るまで演出を回し続けるメソッド
    /// </summary>
    private IEnumerator AnimPlay()
    {
        bool endFlg = false;

        // Sounds run on their own timeline, independent of the polling below.
        StartCoroutine(SoundPlay());

        // 演出が終わるまで巡回
        do
        {
            // Checked once per frame until the animator reports its current state finished.
            endFlg = AnimCheckEnd();
            yield return null;
        } while (!endFlg);

        // The touch guard appears only after the animation has ended.
        m_TouchGuard.SetActive(true);
    }

    /// <summary>
    /// スタンドの立ち絵を生成するコルーチン
    /// </summary>
    /// <param name="charaId">生成したいキャラのID</param>
    /// <param name="root">生成したい場所</param>
    public static IEnumerator SetStandChara(uint charaId, Transform root)
    {
        // Set by the creation callback; if that callback never runs, this coroutine never ends.
        bool isCreated = false;

        // スタンドキャラを生成
        StoryChara.Create(STAND_CHARA_CREATE_ROOT_NAME, charaId, root, (obj) =>
        {
            obj.Show(0, Vector3.zero, 1);

            // The target scale is applied after Show, e.g. 1.45 on x and y.
            obj.transform.localScale = STAND_CHARA_TARGET_SCALE;

            isCreated = true;
        });

        yield return new WaitWhile(()=>
            {
                return !isCreated;
            });

        yield break;
    }

    /// <summary>
    /// 差分前 →ボイス→差分後 ※差分前のカードはほぼ使いまわしなので一々ロードを行わない
    /// </summary>
    private IEnumerator SoundPlay()
    {
        // Timeline from AnimPlay's start: sounds at 2 s, 3 s and 7 s, and the voice at 8 s.
        yield return new WaitForSeconds(2f);
        // 差分前の画像は既にあるので、音から
        SoundManager.PlaySE(1004);
        yield return new WaitForSeconds(1f);
        // ボイス発動
        SoundManager.PlaySE(1005);
        yield return new WaitForSeconds(4f);
        // 差分後画像表示
        SoundManager.PlaySE(1006);
        yield return new WaitForSeconds(1f);
        if (string.IsNullOrEmpty(m_VoiceFileName) == false)
        {
            SoundManager.PlayVoiceName(m_VoiceFileName);
        }
    }

    /// <summary>
    /// アニメの終了チェック
    /// </summary>
    private bool AnimCheckEnd()
    {
        // Checks layer 0 only; a normalizedTime of 1 or more means the current state has played
        // through at least once.
        if (m_EvolveAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// タップ時の処理
    /// </summary>
    public void OnTouch()
    {
        // Sound effects fade over 3 seconds while the screen fades to white over FADE_OUT_TIME.
        SoundManager.StopAllSE(false, 3.0f);
        ScreenManager.FadeOut(FADE_OUT_TIME, Color.white, () =>
        {
            // Loaded without a hash, so SkinShipCardStatusMenu takes the card from its static
            // evolution result.
            UnitySceneManager.LoadMenu(eMenu.SkinShipCardStatus);

        });

        // Hidden right away, while the fade-out is still running.
        m_TouchGuard.SetActive(false);
    }
    #endregion
    //////////////////////////////////////////////////////////////////
}
