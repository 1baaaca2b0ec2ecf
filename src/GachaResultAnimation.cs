/*
 * Plays the gacha result presentation for one or more drawn cards, then passes the same result
 * data on to the gacha result menu. Init starts InitCoroutine, which loads each card's stand and
 * name sprites and renders a blurred texture for each stand. CheckGachaType then starts either the
 * single flow or the multi flow at card 0. Each flow fills the shared images and rarity displays,
 * fades in, and polls the Animator each frame until a target state is reached, then marks the
 * state END. Touches go through OnAnimationSkip, which starts the animation on the first touch and
 * afterwards skips it, advances to the next card through NextGacha, or calls GachaEnd.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using UniRx;

/// <summary>
/// ガチャ結果演出用クラス.
/// </summary>
public class GachaResultAnimation : BaseMenu
{
	/// <summary>
	/// ガチャタイプ.
	/// </summary>
	public enum eGachaType
	{
		None	= 0,	// なし.
		Single	= 1,	// 単発.
		Multi	= 2,	// 10連.
	}

	/// <summary>
	/// 演出ステート.
	/// </summary>
	private enum eGachaAnimState
	{
		PLAYING	= 1,	// 再生中.
		END		= 2,	// 終了.
	}

	// ガチャタイプ.
	private eGachaType m_GachaType;

	// ガチャ結果演出アニメーター.
	[SerializeField]
	private Animator m_GachaResultAnimator;

	// 武将ボイステキスト.
	[SerializeField]
	private Text m_BushoVoiceTextLbl;

	// 武将スタンド(マスク用).
	[SerializeField]
	private Image m_BushoStandMaskImg;

	// 武将スタンド.
	[SerializeField]
	private Image m_BushoStandImge;

	// 武将スタンドブラー素材画像.
	[SerializeField]
	private Image m_BushoStandBlurBaseImg;

	// 武将スタンドブラーRawImage1.
	[SerializeField]
	private RawImage m_BushoStandBlurRawImg1;

	// 武将スタンドブラーRawImage2.
	[SerializeField]
	private RawImage m_BushoStandBlurRawImg2;

	// 武将スタンドブラーRawImage3.
	[SerializeField]
	private RawImage m_BushoStandBlurRawImg3;

	// 武将スタンド背景フェード用オブジェクト.
	[SerializeField]
	private UtilObjectMove m_FadeObject;

	// 10連星ポップ用配列.
	[SerializeField]
	private GameObject[] m_RareIcons;

	// レアリティー演出表示.
	[SerializeField]
	private RarityDisplayer m_RarityDisplayer = null;

	// レアリティー演出表示(光源).
	[SerializeField]
	private RarityDisplayer m_GlowRarityDisplayer = null;

	// 武将名画像.
	[SerializeField]
	private Image m_BushoNameImg;

	// 武将家紋.
	[SerializeField]
	private Image m_BushoCrestImg;

	// 武将家紋ブラー画像.
	[SerializeField]
	private Image m_BushoCrestBlurImg;

	// 家紋atlas.
	[SerializeField]
	private UnityUIAtlas m_GachaCrestAtlas;

	// ガチャ結果プロパティ.
	private Data_GachaResultList m_GachaResultList;

	// ガチャリストパラメータ.
	private Data_GachaListParam m_GachaListParam;

	// カードリスト.
	private List<uint> m_MstCardIdList = new List<uint>();

	// リソースキーリスト.
	private List<ulong> m_ResourceKeyList = new List<ulong>();

	// ユニオン選択インデックス.
	private int m_UnionSelectIndex = UNION_SELECT_INIT_INDEX;

	// 武将スタンドスプライト.
	private Sprite[] m_BushoStandSprites;

	// 武将名スプライト.
	private Sprite[] m_BushoNameSprites;

	// アニメコルーチン.
	private IEnumerator m_AnimCoroutine;

	// アニメサウンドコルーチン.
	private IEnumerator m_AnimSoundCoroutine;
	/// <summary>
	/// Holds the SoundPlay2 run started from SoundPlay, so that skip, NextGacha and GachaEnd can
	/// stop it; it stays null until SoundPlay reaches that point.
	/// </summary>
	private IEnumerator m_AnimSound2Coroutine;

	// アニメ終了フラグ.
	private bool m_AnimEndFlg = false;

	/// <summary>
	/// Starts at END. It becomes PLAYING in the single flow's fade-in callback, in
	/// MultiGachaSoundStart or in NextGacha, and returns to END when a flow's wait loop finishes.
	/// Touch handling reads it to choose between skipping the running animation and moving on.
	/// </summary>
	private eGachaAnimState m_AnimState = eGachaAnimState.END;

	// マルチガチャ表示回数.
	private int m_MultiNowCount = 0;

	// スキップフラグ.
	private bool m_IsGachaSkip = false;

	// タッチスキップフラグ.
	private bool m_IsTouchSkip = false;

	// スキップ許可フラグ.
	private bool m_IsSkipEnable = false;

	// 単発アニメーションハッシュ.
	private int m_SingleAnimHash = 0;

	// 10連ガチャアニメーションハッシュ.
	private int m_MultiAnimHash = 0;

	// 武将ブラー素材テクスチャ.
	private RenderTexture[] m_BushoBlurRenderTextures;

	// 10連星キャラリスト.
	private List<uint> m_UnionIdList = new List<uint>();

	// アニメステートハッシュ値.
	private static readonly int HASH_IDLE_RESULT	= Animator.StringToHash("Base Layer.Idle_Result");
	/// <summary>
	/// Compared with AnimatorStateInfo.fullPathHash on layer 0, so the layer prefix and state names
	/// must match the Animator controller exactly.
	/// </summary>
	private static readonly int HASH_REN_RESULT		= Animator.StringToHash("Base Layer.10Ren_Result");
	private static readonly int HASH_REN_TRANSITION	= Animator.StringToHash("Base Layer.10Ren_Trantision");
	private static readonly int HASH_RESULT			= Animator.StringToHash("Base Layer.Result");

	// パラメータ名定数.
	private static readonly string ANIM_ULTRA_BOOL_NAME					= "ultra";
	private static readonly string ANIM_SRARE_BOOL_NAME					= "srare";
	private static readonly string ANIM_RARE_BOOL_NAME					= "rare";
	private static readonly string ANIM_NORMAL_BOOL_NAME				= "normal";
	private static readonly string ANIM_MULTI_TRIGGER_NAME				= "multi";
	private static readonly string ANIM_MULTI_NEXT_TRIGGER_NAME			= "multi_next";
	private static readonly string ANIM_MULTI_REN_RESULT				= "multi_start";
	private static readonly string ANIM_START_BOOL_NAME					= "start";
	private static readonly string ANIM_ULTRA_WIPE_START_BOOL_NAME		= "ultra_wipe_start";
	/// <summary>
	/// Crest sprite names are built from the union id padded with TWO_DIGIT_FORMAT; for example,
	/// union id 5 gives kamon_05 and kamon_blur_05.
	/// </summary>
	private const string GACHA_KAMON_BASE_NAME							= "kamon_{0}";
	private const string GACHA_KAMON_BLUR_BASE_NAME						= "kamon_blur_{0}";
	private const int BLUR_EFFECT_VALUE 								= 1;
	/// <summary>
	/// Blur textures are created at half of this size: 1334 / 2 = 667 by 750 / 2 = 375.
	/// </summary>
	private const int RENDER_TEXTURE_DEF_SIZE_X							= 1334;
	private const int RENDER_TEXTURE_DEF_SIZE_Y							= 750;
	private const string GACHA_VOICE_FORMAT								= "ElnotecMV_{0}";
	private const int UNION_SELECT_INIT_INDEX							= -1;
	private const float ANIMATION_FADEIN_TIME							= 0.5f;
	private const float MULTI_ANIM_PROGRESS_CHECK_VALUE					= 0.5f;	// 10連ガチャアニメーションの比較値.
	private string m_VoiceName;	// ボイス名.
	/// <summary>
	/// Threshold passed to Global.AnimatorCheckEndValue in the multi wait loop; it is set to
	/// MULTI_ANIM_PROGRESS_CHECK_VALUE before each wait.
	/// </summary>
	private float m_AnimCheckVal = 0f;
	/// <summary>
	/// False until the first touch; that touch sets the start bool and starts the prepared sound
	/// coroutine instead of skipping.
	/// </summary>
	private bool m_IsTouchStart = false;
	private const string TWO_DIGIT_FORMAT					= "00";
	/// <summary>
	/// イニシャライズ.
	/// </summary>
    public override void Init(Dictionary<string, object> hash)
	{
		base.Init(hash);
		CommonUIInitialize();
		// UI setup happens at once, while loading and the animation flow continue in InitCoroutine
		// over later frames.
		StartCoroutine(InitCoroutine(hash));
	}

	/// <summary>
	/// イニシャライズコルーチン
	/// </summary>
	/// <param name="hash">プロパティ.</param>
	public IEnumerator InitCoroutine(Dictionary<string, object> hash = null)
	{
		// Reads the same keys that ResultTransition writes back. The gachaResultList entry is
		// required, since its count is read below.
		if (hash.ContainsKey("gachaResultList")) {
			m_GachaResultList = (Data_GachaResultList)hash["gachaResultList"];
		}

		if (hash.ContainsKey("gachaListParam")) {
			m_GachaListParam = (Data_GachaListParam)hash["gachaListParam"];
		}

		// Stays UNION_SELECT_INIT_INDEX (-1) when the key is absent, and ResultTransition then
		// leaves it out.
		if (hash.ContainsKey("unionSelectIndex")) {
			m_UnionSelectIndex = (int)hash["unionSelectIndex"];
		}

		//--------------------------------------------------
		// ガチャ結果件数.
		int maxCount = m_GachaResultList.GachaResultParam.Count;
		// All three arrays are indexed by result position; slots for cards without master data
		// stay null.
		m_BushoStandSprites = new Sprite[ maxCount ];
		m_BushoNameSprites = new Sprite[ maxCount ];
		m_BushoBlurRenderTextures = new RenderTexture[ maxCount ];


		//--------------------------------------------------
		// 武将のスタンドとスプライト取得.
		for( int i = 0; i < m_GachaResultList.GachaResultParam.Count; i ++ )
		{
			// Every result's id is added, including those without master data, so this list keeps
			// the result count and order.
			m_MstCardIdList.Add( m_GachaResultList.GachaResultParam[i].MstCardId );

			MasterCardData mstCard = MasterCardData.Get(m_GachaResultList.GachaResultParam[i].MstCardId.ToString());
			if (mstCard != null) {
				// Each load is awaited before the next starts, so loads run one at a time; every
				// resource key returned is recorded for ResourceUnLoad in OnExit.
				yield return StartCoroutine(ResourceLoad.LoadCardStandTextrure(m_GachaResultList.GachaResultParam[i].MstCardId, (key, resObj, obj) => {
					m_BushoStandSprites[i] = obj;
					m_ResourceKeyList.Add(key);
				}));

				yield return StartCoroutine(ResourceLoad.LoadBushoNameTexture(mstCard.CharaId, (key, resObj, obj) => {
					m_BushoNameSprites[i] = obj;
					m_ResourceKeyList.Add(key);
				}));
			}
		}


		//--------------------------------------------------
		// 武将スタンドブラー素材を作成する.
		for( int i = 0; i < m_BushoStandSprites.Length; i ++ )
		{
			// スプライトの情報更新
			m_BushoStandBlurBaseImg.SetSprite( m_BushoStandSprites[i] );

			// The shared base image is rendered to a new texture with blur value 1 at half the
			// default size; the callback stores the result at the same index as its sprite.
			yield return RenderTextureCreate.CreateRenderTextureCoroutine(
				m_BushoStandBlurBaseImg.gameObject,
				(tex, obj, size) => { m_BushoBlurRenderTextures[i] = tex; },
				true, null, true, BLUR_EFFECT_VALUE, RENDER_TEXTURE_DEF_SIZE_X / 2, RENDER_TEXTURE_DEF_SIZE_Y / 2);
			// Waits one extra frame before the base image is given the next sprite.
			yield return null;
		}

		// Replaces any installed story voice set with the one named by GACHA_VOICE_FORMAT, filled
		// with the literal text of TWO_DIGIT_FORMAT.
		SoundManager.UninstallStoryVoice();
		SoundManager.InstallStoryVoice(string.Format(GACHA_VOICE_FORMAT, TWO_DIGIT_FORMAT));

		//--------------------------------------------------
		// ガチャタイプチェック.
		CheckGachaType();
    }

	/// <summary>
	/// ガチャタイプチェック.
	/// </summary>
	private void CheckGachaType()
	{
		// More than one result runs the multi flow from card 0; one or zero results run the single
		// flow, which ends at once on zero.
		if (1 < m_MstCardIdList.Count) {
			// マルチガチャ.
			m_GachaType = eGachaType.Multi;
			m_AnimCoroutine = MultiGachaAnimationFlow(0);
			StartCoroutine(m_AnimCoroutine);
		} else {
			// シングルガチャ.
			m_GachaType = eGachaType.Single;
			m_AnimCoroutine = SingleGachaAnimationFlow();
			StartCoroutine(m_AnimCoroutine);
		}
	}

	/// <summary>
	/// シングルガチャ演出.
	/// </summary>
	private IEnumerator SingleGachaAnimationFlow()
	{
		if (m_MstCardIdList.Count == 0) {
			yield break;
		}

		m_SingleAnimHash = 0;

		MasterCardData mstCardData = MasterCardData.Get(m_MstCardIdList[0].ToString());
		if (mstCardData == null) {
			yield break;
		}

		// ウルトラレアの時ボイスを再生する.
		if (mstCardData.CardRare == (int)Configuration.eCardRare.UR) {
			// Only a UR card sets the message label and m_VoiceName, which SoundPlay later checks.
			SetCharaMessage(mstCardData);
		}

		yield return null;
		// レアリティ別演出.
		string animBoolName = GetAnimBoolName(mstCardData.CardRare);
		// Chooses the Animator branch by rarity through GetAnimBoolName; the Animator is still
		// disabled here and starts after the images are set.
		m_GachaResultAnimator.SetBool(animBoolName, true);

		// レアリティ設定。レアリティ(ex.SRなど)と色(シルバー・ゴールドなど)を設定する.
		RarityDisplayer.eRarityColor rarityColor = RarityDisplayer.ConvertToRarityColorFromCardRareColor(mstCardData.CardRareColor);
		m_RarityDisplayer.SetRarity(mstCardData.CardRare, rarityColor);
		m_GlowRarityDisplayer.SetRarity(mstCardData.CardRare, rarityColor);

		// 武将スタンド背景用の画像セット.
		MasterCharaData mstChara = MasterCharaData.Get(mstCardData.CharaId.ToString());
		if (mstChara != null) {
			// Stand, name and crest images are set only when character data exists.
			yield return SetSingleImg(0, mstChara.UnionId);
		}

		// アニメ開始.
		m_GachaResultAnimator.enabled = true;

		// Everything in this callback runs when the fade-in completes: touches are let through,
		// skipping is enabled, and the sound coroutine is created but not started, because
		// OnAnimationSkip starts it on the first touch.
		yield return ScreenManager.FadeIn(() => {
			// タッチスキップが出来るようにガードが外される.
			ScreenManager.touchGuardEnable = false;
			m_AnimState = eGachaAnimState.PLAYING;
			m_IsSkipEnable = true;
			// BGM停止.
			SoundManager.StopBGM();
			// ジングル再生.
			SoundManager.PlayJingle((uint)CriWareCueSheet.CueId.jingle_gacha_rare);

			m_AnimSoundCoroutine = SoundPlay(mstCardData.CardRare);
			SoundManager.PlaySE((uint)CriWareCueSheet.CueId.se_gacha_welcome00);
		});

		// アニメーション再生終了チェック.
		m_AnimEndFlg = false;
		// AnimatorCheckEnd with type 0 returns true once layer 0 is in the Result state with
		// normalized time below 1, so this loop ends when the Animator enters Result. The hash is
		// reread each frame, so GachaSingleSkip can redirect the wait.
		m_SingleAnimHash = HASH_RESULT;
		do {
			if (AnimatorCheckEnd(m_SingleAnimHash)) {
				m_AnimEndFlg = true;
			}
			yield return null;
		} while (!m_AnimEndFlg);

		// END makes the next touch call GachaEnd through GachaSingleSkip.
		m_AnimState = eGachaAnimState.END;
	}

	/// <summary>
	/// シングルガチャ用武将画像準備コルーチン.
	/// </summary>
	/// <returns></returns>
	private IEnumerator SetSingleImg(int count, uint unionId) {
		// The same sprite goes on the mask and main stand images, and the same blur texture on all
		// three blur layers; count must be inside the arrays sized in InitCoroutine.
		m_BushoStandMaskImg.SetSprite( m_BushoStandSprites[ count ] );
		m_BushoStandImge.SetSprite( m_BushoStandSprites[ count ] );
		m_BushoStandBlurRawImg1.texture = m_BushoBlurRenderTextures[ count ];
		m_BushoStandBlurRawImg2.texture = m_BushoBlurRenderTextures[ count ];
		m_BushoStandBlurRawImg3.texture = m_BushoBlurRenderTextures[ count ];
		m_BushoNameImg.SetSprite( m_BushoNameSprites[ count ] );
		// The union id is formatted with TWO_DIGIT_FORMAT; for example, 12 gives kamon_12 and 3
		// gives kamon_03.
		m_BushoCrestImg.SetSprite( m_GachaCrestAtlas.GetSprite( string.Format( GACHA_KAMON_BASE_NAME, unionId.ToString( TWO_DIGIT_FORMAT ) ) ) );
		m_BushoCrestBlurImg.SetSprite( m_GachaCrestAtlas.GetSprite( string.Format( GACHA_KAMON_BLUR_BASE_NAME, unionId.ToString( TWO_DIGIT_FORMAT ) ) ) );
		yield break;
	}

	/// <summary>
	/// ガチャをスキップ.
	/// </summary>
	public void OnAnimationSkip()
	{
		// シングルガチャ.
		if (m_GachaType == eGachaType.Single) {
			// First touch sets the start bool and starts the sound coroutine prepared in the
			// fade-in callback; later touches go to the type-specific skip handler.
			if(!m_IsTouchStart) {
				m_IsTouchStart = true;
				m_GachaResultAnimator.SetBool(ANIM_START_BOOL_NAME, true);
				StartCoroutine(m_AnimSoundCoroutine);
			} else {
				GachaSingleSkip();
			}
		}
		// マルチガチャ.
		else if (m_GachaType == eGachaType.Multi) {
			// Same first-touch handling as the single branch; only the skip handler differs.
			if(!m_IsTouchStart) {
				m_IsTouchStart = true;
				m_GachaResultAnimator.SetBool(ANIM_START_BOOL_NAME, true);
				StartCoroutine(m_AnimSoundCoroutine);
			} else {
				GachaMultiSkip();
			}
		}
	}

	/// <summary>
	/// シングルガチャスキップ.
	/// </summary>
	private void GachaSingleSkip()
	{
		// 演出再生中.
		if (m_AnimState == eGachaAnimState.PLAYING) {
			// m_IsTouchSkip is set here and never cleared in this class, so this skip runs at most
			// once, and later touches while PLAYING do nothing.
			if (m_IsTouchSkip) return;
			m_IsTouchSkip = true;

			// 全てのSE停止.
			SoundManager.StopAllSE(false, 3.0f);
			// すべてのボイスも停止.
			SoundManager.StopAllVoice();
			if (m_AnimSoundCoroutine != null) StopCoroutine(m_AnimSoundCoroutine);
			if (m_AnimSound2Coroutine != null) StopCoroutine(m_AnimSound2Coroutine);
			// スキップガード.
			ScreenManager.touchGuardEnable = true;
			// フェードで演出スキップを隠す.
			m_FadeObject.FadeIn(0.5f, () => {
				// 演出スキップ.
				m_GachaResultAnimator.Play(HASH_IDLE_RESULT);
				// Changing the hash that the single flow's loop polls lets that loop end once the
				// Animator is in Idle_Result, which then sets the state to END.
				m_SingleAnimHash = HASH_IDLE_RESULT;

				// フェード処理.
				m_FadeObject.FadeOut(0.5f, () => {
					ScreenManager.touchGuardEnable = false;
				});
			});
		}
		// 演出終了.
		else if (m_AnimState == eGachaAnimState.END) {
			// ガチャ終了.
			GachaEnd();
		}
	}

	/// <summary>
	/// マルチガチャスキップ.
	/// </summary>
	private void GachaMultiSkip()
	{
		// 1回目.
		if (m_MultiNowCount == 0) {
			// 演出再生中.
			if (m_AnimState == eGachaAnimState.PLAYING) {
				if (m_IsTouchSkip) return;
				m_IsTouchSkip = true;

				// 全てのSE停止.
				SoundManager.StopAllSE(false, 3.0f);
				// すべてのボイスも停止.
				SoundManager.StopAllVoice();
				if (m_AnimSoundCoroutine != null) StopCoroutine(m_AnimSoundCoroutine);
				if (m_AnimSound2Coroutine != null) StopCoroutine(m_AnimSound2Coroutine);
				// スキップガード.
				ScreenManager.touchGuardEnable = true;
				// フェードで演出スキップを隠す.
				m_FadeObject.FadeIn(0.5f, () => {
					// 演出スキップ.
					m_GachaResultAnimator.Play(HASH_IDLE_RESULT);
					// The multi flow's wait loop polls this field each frame, so it now waits on
					// Idle_Result instead of Result.
					m_MultiAnimHash = HASH_IDLE_RESULT;
					// フェード処理.
					m_FadeObject.FadeOut(0.5f, () => {
						ScreenManager.touchGuardEnable = false;
					});
				});
			}
			// 演出終了.
			else if (m_AnimState == eGachaAnimState.END) {
				// Advancing from card 0 uses the multi trigger; the count goes from 0 to 1 here,
				// and later touches reach the else branch below.
				m_MultiNowCount ++;
				if (m_MultiNowCount < m_MstCardIdList.Count) {
					NextGacha(ANIM_MULTI_TRIGGER_NAME);
				}
			}
		}
		// 2回目以降.
		else {
			// 演出終了.
			if (m_AnimState == eGachaAnimState.END) {
				// Example with 10 cards: touches after cards 1 to 8 start cards 2 to 9 with
				// multi_next. The touch after card 9 makes the count 10, which is not below 10, so
				// GachaEnd runs. Touches while a later card is PLAYING are ignored.
				m_MultiNowCount ++;
				if (m_MultiNowCount < m_MstCardIdList.Count) {
					NextGacha(ANIM_MULTI_NEXT_TRIGGER_NAME);
				} else {
					// ガチャ終了.
					GachaEnd();
				}
			}
		}
	}

	/// <summary>
	/// アニメーションBOOLパラメータ名取得.
	/// </summary>
	/// <param name="rare">Rare.</param>
	private string GetAnimBoolName(int rare) {
		string name = string.Empty;
		switch( rare )
		{
		// ウルトラレア.
		case (int)Configuration.eCardRare.UR:		name = ANIM_ULTRA_BOOL_NAME;		break;
		// レア.
		case (int)Configuration.eCardRare.R:		name = ANIM_RARE_BOOL_NAME;			break;
		// SRレア.
		case (int)Configuration.eCardRare.SR:		name = ANIM_SRARE_BOOL_NAME;		break;
		// ノーマル.
		case (int)Configuration.eCardRare.N:
		case (int)Configuration.eCardRare.S:		name = ANIM_NORMAL_BOOL_NAME;		break;
		// Unknown rarities fall back to the normal bool, the same as N and S.
		default:	name = ANIM_NORMAL_BOOL_NAME;		break;
		}
		return name;
	}

	/// <summary>
	/// 次のガチャ(マルチ).
	/// </summary>
	/// <param name="triggerName">Trigger name.</param>
	private void NextGacha(string triggerName)
	{
		// Set before the new flow starts, so GachaMultiSkip ignores touches made during the
		// transition wait.
		m_AnimState = eGachaAnimState.PLAYING;

		// アニメーションサウンド停止.
		if (m_AnimSoundCoroutine != null) StopCoroutine(m_AnimSoundCoroutine);
		if (m_AnimSound2Coroutine != null) StopCoroutine(m_AnimSound2Coroutine);
		SoundManager.StopAllSE(false, 3.0f);

		// アニメトリガーセット.
		m_GachaResultAnimator.SetTrigger(triggerName);
		// ガチャアニメ再生コルーチンを再開させる。
		if (m_AnimCoroutine != null) StopCoroutine(m_AnimCoroutine);
		// The old flow is stopped and a new one is started at m_MultiNowCount, which
		// GachaMultiSkip has already incremented.
		m_AnimCoroutine = MultiGachaAnimationFlow(m_MultiNowCount);
		StartCoroutine(m_AnimCoroutine);
	}

	/// <summary>
	/// マルチガチャ演出.
	/// </summary>
	private IEnumerator MultiGachaAnimationFlow(int count)
	{
		// Also written here, so the count matches the card being shown when the flow is started
		// from CheckGachaType.
		m_MultiNowCount = count;

		m_MultiAnimHash = 0;

		// ウルトラレアが含まれているかどうか.
		bool ultraFlg = false;

		if (m_MstCardIdList.Count == 0) {
			yield break;
		}

		// ボイス再生は10連の中から最上位レアリティのものを流す.
		MasterCardData mstCardData = MasterCardData.Get (m_MstCardIdList[count].ToString ());
		if (mstCardData != null) {
			// Only card 0 scans the whole batch. The Animator bool comes from the highest rarity,
			// while the message and voice come from card 0's character when that highest rarity is
			// UR.
			if (count == 0) {
				// 最上位レアリティを格納する
				List<int> rareList =	new List<int>();
				// GetRarityList also fills m_UnionIdList, which SetMultiImg1 and SetMultiImg2
				// index by card position; those indexes line up only when every card has both
				// master records.
				rareList = GetRarityList(rareList);
				// Sorts in descending order so index 0 holds the highest value; for example, 2, 4,
				// 1 becomes 4, 2, 1.
				rareList.Sort((a, b) =>
							  {
								  return b - a;
							  });
				// アニメーション操作用の変数名
				string raraBoolName = GetAnimBoolName(rareList[0]);

				if( rareList[0] == (int)Configuration.eCardRare.UR ) {
					SetCharaMessage(mstCardData);
					ultraFlg = true;
				}

				yield return null;
				
				m_GachaResultAnimator.SetBool(raraBoolName, true);
			} else {
				// アニメーション演出終了待ち.
				bool transitionAnimEndFlg = false;
				
				// For later cards, waits until the Animator has entered the 10Ren_Trantision state
				// set off by NextGacha's trigger, then half a second more before swapping images.
				do{
					if(AnimatorCheckStart(HASH_REN_TRANSITION)){
							transitionAnimEndFlg = true;
					}
					yield return null;
				}while(!transitionAnimEndFlg);
				yield return new WaitForSeconds(0.5f);
			}
			
			// 武将情報セット.
			if (count == 0) {
				// Card 0 sets every image layer; later cards first fire the multi_start trigger
				// and then use SetMultiImg2, which replaces fewer layers.
				yield return SetMultiImg1(count);
			} else {
				m_GachaResultAnimator.SetTrigger(ANIM_MULTI_REN_RESULT);
				
				yield return SetMultiImg2(count);
			}
			
			// レアリティ設定。レアリティ(ex.SRなど)と色(シルバー・ゴールドなど)を設定する.
			RarityDisplayer.eRarityColor rarityColor = RarityDisplayer.ConvertToRarityColorFromCardRareColor(mstCardData.CardRareColor);
			m_RarityDisplayer.SetRarity(mstCardData.CardRare, rarityColor);
			m_GlowRarityDisplayer.SetRarity(mstCardData.CardRare, rarityColor);

			// アニメ開始.
			// アニメーション開始とサウンド再生.
			if (count == 0) {
				m_GachaResultAnimator.enabled = true;

				// Card 0 enables the Animator and fades in; later cards skip the fade and start
				// MultiSoundPlay through SetMultiAnimationSteate.
				yield return ScreenManager.FadeIn(() => {
					MultiGachaSoundStart(ultraFlg);
				});
				// Card 0 waits on the Result state and later cards wait on 10Ren_Result, both with
				// the 0.5 threshold.
				m_MultiAnimHash = HASH_RESULT;
				m_AnimCheckVal = MULTI_ANIM_PROGRESS_CHECK_VALUE;
			} else {
				SetMultiAnimationSteate();
			}
			
			// アニメーション再生終了チェック.
			m_AnimEndFlg = false;
			
			do{
				// The state hash and threshold are reread each frame, so GachaMultiSkip can
				// redirect this wait to Idle_Result.
				if(Global.AnimatorCheckEndValue(m_GachaResultAnimator, m_MultiAnimHash, m_AnimCheckVal)){
					m_AnimEndFlg = true;
				}
				yield return null;
			}while(!m_AnimEndFlg);
			
			// END lets the next touch advance through GachaMultiSkip.
			m_AnimState = eGachaAnimState.END;
		}
	}

	/// <summary>
	/// アニメーション状態のセット.
	/// </summary>
	private void SetMultiAnimationSteate(){
		// MultiSoundPlay starts at once here, unlike SoundPlay, which waits for the first touch.
		m_AnimSoundCoroutine = MultiSoundPlay();
		StartCoroutine(m_AnimSoundCoroutine);
		
		m_MultiAnimHash = HASH_REN_RESULT;
		m_AnimCheckVal = MULTI_ANIM_PROGRESS_CHECK_VALUE;
	}
	
	/// <summary>
	/// 10連で取得したガチャのレアリティ一覧を取得する.
	/// </summary>
	/// <returns>The rarity list.</returns>
	/// <param name="_rarityList">List.</param>
	private List<int> GetRarityList(List<int> _rarityList)
	{
		// 対象リストに追加する.
		for( int i = 0; i < m_MstCardIdList.Count; i ++ )
		{
			// Cards without master data add nothing to either list, so both lists can be shorter
			// than m_MstCardIdList.
			var mstCardData = MasterCardData.Get (m_MstCardIdList [i].ToString ());
			if (mstCardData != null) {
				_rarityList.Add(mstCardData.CardRare);
				MasterCharaData mstChara = MasterCharaData.Get(mstCardData.CharaId.ToString());
				if(mstChara != null) {
					m_UnionIdList.Add(mstChara.UnionId);
				}
			}
		}
		return _rarityList;
	}

	/// <summary>
	/// マルチガチャ演出開始時間にサウンド開始する.
	/// </summary>
	private void MultiGachaSoundStart(bool _ultraFlg)
	{
		// タッチスキップが出来るようにガードが外される.
		ScreenManager.touchGuardEnable = false;
		m_AnimState = eGachaAnimState.PLAYING;
		m_IsSkipEnable = true;
		// BGM停止.
		SoundManager.StopBGM();
		// ジングル再生.
		SoundManager.PlayJingle((uint)CriWareCueSheet.CueId.jingle_gacha_rare);
		// サウンド再生コルーチン準備.
		if (_ultraFlg) {
			// Only UR or N is passed, so the first multi card gets either the UR sound path or the
			// ordinary one.
			m_AnimSoundCoroutine = SoundPlay((int)Configuration.eCardRare.UR);
		} else {
			m_AnimSoundCoroutine = SoundPlay((int)Configuration.eCardRare.N);
		}

		// 10連音再生.
		SoundManager.PlaySE((uint)CriWareCueSheet.CueId.se_gacha_welcome00);
	}

	/// <summary>
	/// ボイス再生のメッセージ.
	/// </summary>
	/// <param name="_mstCardData">_mst card data.</param>
	private void SetCharaMessage(MasterCardData _mstCardData)
	{
		// ウルトラレアの時ボイスを再生する.
		MasterCharaMessageData charaMasterData = Global.GetMasterCharaMessageData(_mstCardData.CharaId, (int)MasterCharaMessageData.eMessageType.GACHA);
		if (charaMasterData != null) {
			if (charaMasterData != null) {
				string str = charaMasterData.Message;
				// An empty message leaves the label text unchanged, but the voice id is stored
				// either way.
				if (!string.IsNullOrEmpty(str)) {
					m_BushoVoiceTextLbl.text = str;
				}
				m_VoiceName = charaMasterData.VoiceId;
			}
		}
	}

	/// <summary>
	/// マルチガチャの始め用武将画像準備コルーチン.
	/// </summary>
	private IEnumerator SetMultiImg1( int count )
	{
		// 武将スタンドを入れ替える.
		m_BushoStandMaskImg.SetSprite( m_BushoStandSprites[ count ] );
		m_BushoStandImge.SetSprite( m_BushoStandSprites[ count ] );
		m_BushoStandBlurRawImg1.texture = m_BushoBlurRenderTextures[ count ];
		m_BushoStandBlurRawImg2.texture = m_BushoBlurRenderTextures[ count ];
		m_BushoStandBlurRawImg3.texture = m_BushoBlurRenderTextures[ count ];
		m_BushoNameImg.SetSprite( m_BushoNameSprites[ count ] );
		m_BushoCrestImg.SetSprite( m_GachaCrestAtlas.GetSprite( string.Format( GACHA_KAMON_BASE_NAME, m_UnionIdList[ count ].ToString( TWO_DIGIT_FORMAT ) ) ) );
		m_BushoCrestBlurImg.SetSprite( m_GachaCrestAtlas.GetSprite( string.Format( GACHA_KAMON_BLUR_BASE_NAME, m_UnionIdList[ count ].ToString( TWO_DIGIT_FORMAT ) ) ) );

		yield break;
	}

	/// <summary>
	/// マルチガチャの2回目以降用武将画像準備コルーチン.
	/// </summary>
	private IEnumerator SetMultiImg2( int count )
	{
		// 武将スタンドを入れ替える.
		m_BushoStandImge.SetSprite( m_BushoStandSprites[ count ] );
		// Only the main stand, the second blur layer, the name and the crests change; the mask
		// image and blur layers 1 and 3 keep card 0's content.
		m_BushoStandBlurRawImg2.texture = m_BushoBlurRenderTextures[ count ];
		m_BushoNameImg.SetSprite( m_BushoNameSprites[ count ] );
		m_BushoCrestImg.SetSprite( m_GachaCrestAtlas.GetSprite( string.Format( GACHA_KAMON_BASE_NAME, m_UnionIdList[ count ].ToString( TWO_DIGIT_FORMAT ) ) ) );
		m_BushoCrestBlurImg.SetSprite( m_GachaCrestAtlas.GetSprite( string.Format( GACHA_KAMON_BLUR_BASE_NAME, m_UnionIdList[ count ].ToString( TWO_DIGIT_FORMAT ) ) ) );

		yield break;
	}

	/// <summary>
	/// Returns true only when layer 0's current state is animHash. Type 0 then requires normalized
	/// time below 1, type 1 requires 1 or more, and any other type returns false.
	/// </summary>
	private bool AnimatorCheckEnd(int animHash, int type = 0) {
		if (m_GachaResultAnimator != null) {
			AnimatorStateInfo stateInfo = m_GachaResultAnimator.GetCurrentAnimatorStateInfo(0);

			if (stateInfo.fullPathHash == animHash) {
				if (type == 0) {
					if (stateInfo.normalizedTime < 1.0f) return true;
				}
				else if (type == 1) {
					if (stateInfo.normalizedTime >= 1.0f) return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Returns true when layer 0's current state is animHash and normalized time is zero or more,
	/// that is, once the state has been entered.
	/// </summary>
	private bool AnimatorCheckStart(int animHash) {
		if (m_GachaResultAnimator != null) {
			AnimatorStateInfo stateInfo = m_GachaResultAnimator.GetCurrentAnimatorStateInfo(0);
			if (stateInfo.fullPathHash == animHash) {
				if (0 <= stateInfo.normalizedTime) return true;
			}
		}
		return false;
	}

	/// <summary>
	/// サウンド再生.
	/// </summary>
	/// <param name="cardRare">Card rare.</param>
	private IEnumerator SoundPlay(int cardRare)
	{
		// Timeline from the start: ren1 at 1.2 s, then ren2 and ren3 at 2.8 s. UR adds the gong at
		// 3.3 s and reaches ren5 at 6.1 s; other rarities reach ren5 at 5.6 s.
		yield return new WaitForSeconds(1.2f);
		// 勾玉を持ち上げる.
		SoundManager.PlaySE((uint)CriWareCueSheet.CueId.se_gacha_ren1);

		// SE17　光オーラ
		yield return new WaitForSeconds(1.6f);
		SoundManager.PlaySE((uint)CriWareCueSheet.CueId.se_gacha_ren2);

		// 周辺に飛び出した光
		SoundManager.PlaySE((uint)CriWareCueSheet.CueId.se_gacha_ren3);

		if (cardRare == (int)Configuration.eCardRare.UR) {
			yield return new WaitForSeconds(0.5f);

			// ウルトラレア SE39 銅鑼
			SoundManager.PlaySE ((uint)CriWareCueSheet.CueId.se_gacha_003);
			yield return new WaitForSeconds(1.0f);
		} else {
			yield return new WaitForSeconds(1.0f);
		}

		// SE20 飛び出してくる
		yield return new WaitForSeconds(1.8f);
		SoundManager.PlaySE((uint)CriWareCueSheet.CueId.se_gacha_ren5);

		// ウルトラレアでボイスがあればボイスを再生する
		if( cardRare == (int)Configuration.eCardRare.UR && !string.IsNullOrEmpty(m_VoiceName) ) {
			// ボイス
			SoundManager.PlayVoiceName(m_VoiceName, delegate() {
				// Runs from the voice callback, so the wipe bool and SoundPlay2 follow the end of
				// the voice.
				m_GachaResultAnimator.SetBool(ANIM_ULTRA_WIPE_START_BOOL_NAME, true);// wipe開始.
				m_AnimSound2Coroutine = SoundPlay2();
				StartCoroutine(m_AnimSound2Coroutine);
			});
		}
		else if (cardRare == (int)Configuration.eCardRare.UR)
		{
			// ボイスが無い時のタイマー
			Observable.Timer(TimeSpan.FromSeconds(2.5))
					.Subscribe(_ =>
							{
									// UR without a voice id only sets the wipe bool after 2.5 s,
									// and SoundPlay2 does not run on this path. AddTo(this)
									// disposes the timer if this component is destroyed first.
									m_GachaResultAnimator.SetBool(ANIM_ULTRA_WIPE_START_BOOL_NAME, true);// wipe開始.
							}).AddTo(this);
		}
		else {
			// Non-UR cards start SoundPlay2 1.9 s after ren5, which is 7.5 s after SoundPlay
			// began.
			yield return new WaitForSeconds(1.9f);
			m_AnimSound2Coroutine = SoundPlay2();
			StartCoroutine(m_AnimSound2Coroutine);
		}
	}

	/// <summary>
	/// サウンド再生2.
	/// </summary>
	/// <returns>The play2.</returns>
	private IEnumerator SoundPlay2()
	{
		// SE40 チャイム_D4,G4
		SoundManager.PlaySE((uint)CriWareCueSheet.CueId.se_gacha_004);

		// SE24 5連華咲く音
		yield return new WaitForSeconds(1.5f);
		// Times from the start of SoundPlay2: chime at 0, ren6 at 1.5 s, ren7 at 2.0 s, ren8 at
		// 2.1 s and se_gacha_005 at 2.9 s.
		SoundManager.PlaySE((uint)CriWareCueSheet.CueId.se_gacha_ren6);

		// SE22　飛び出した光
		yield return new WaitForSeconds(0.5f);
		SoundManager.PlaySE((uint)CriWareCueSheet.CueId.se_gacha_ren7);

		// SE23 拡散する光
		yield return new WaitForSeconds(0.1f);
		SoundManager.PlaySE((uint)CriWareCueSheet.CueId.se_gacha_ren8);

		// SE41 鼓(俵)
		yield return new WaitForSeconds(0.8f);
		SoundManager.PlaySE((uint)CriWareCueSheet.CueId.se_gacha_005);
	}

	/// <summary>
	/// サウンド再生(10連ガチャ).
	/// </summary>
	private IEnumerator MultiSoundPlay()
	{
		// SE21 5連華咲く音
		yield return new WaitForSeconds(0.2f);
		// Shorter burst for later multi cards: ren6 at 0.2 s, ren7 at 0.4 s and ren8 at 0.5 s.
		SoundManager.PlaySE((uint)CriWareCueSheet.CueId.se_gacha_ren6);

		// SE22　飛び出した光
		yield return new WaitForSeconds(0.2f);
		SoundManager.PlaySE((uint)CriWareCueSheet.CueId.se_gacha_ren7);

		// SE23 拡散する光
		yield return new WaitForSeconds(0.1f);
		SoundManager.PlaySE((uint)CriWareCueSheet.CueId.se_gacha_ren8);
	}

	/// <summary>
	/// ガチャ結果画面へ遷移.
	/// </summary>
	private void ResultTransition()
	{
		// Uses the same keys that InitCoroutine reads, so the result menu receives the data this
		// screen got; null fields and an unchanged union index are left out.
		Dictionary<string, object> hash = new Dictionary<string, object>();
		if (m_GachaResultList != null) {
			hash.Add("gachaResultList", m_GachaResultList);
		}
		if (m_GachaListParam != null) {
			hash.Add("gachaListParam", m_GachaListParam);
		}
		if (m_UnionSelectIndex != UNION_SELECT_INIT_INDEX) {
			hash.Add("unionSelectIndex", m_UnionSelectIndex);
		}

		// SE 39 目視遷移
		SoundManager.PlaySE((uint)CriWareCueSheet.CueId.se_gacha_006);

		// In the fade-out callback, the render textures are deleted and the RenderTextureCreate
		// singleton's object is destroyed before the result menu loads.
		ScreenManager.FadeOut(() => {
			// レンダーテクスチャ削除.
			RenderTextureCreate.DeleteRenderTexture();
			GameObject.Destroy (SingletonMonoBehaviour<RenderTextureCreate>.Instance.gameObject);

			// ガチャ結果画面へ.
			UnitySceneManager.LoadMenu (eMenu.GachaResult,hash, true);
		});
	}

	/// <summary>
	/// ガチャエンド.
	/// </summary>
	private void GachaEnd()
	{
		// The touch guard goes on first so no further touch reaches this screen during the
		// transition.
		ScreenManager.touchGuardEnable = true;

		// 全サウンド停止.
		SoundManager.StopAllSE(false, 3.0f);
		SoundManager.StopAllVoice();
		// The flow coroutine is stopped so it cannot set state or poll the Animator after the
		// transition starts.
		if (m_AnimCoroutine != null) StopCoroutine(m_AnimCoroutine);
		if (m_AnimSoundCoroutine != null) StopCoroutine(m_AnimSoundCoroutine);
		if (m_AnimSound2Coroutine != null) StopCoroutine(m_AnimSound2Coroutine);

		// 画面遷移.
		ResultTransition();
	}

	/// <summary>
	/// ガチャスキップ.
	/// スキップボタンに対してのコールバック.
	/// </summary>
	public void OnGachaSkip()
	{
		// Ignored until a flow's fade-in callback has enabled skipping, and only the first call
		// gets through.
		if (!m_IsSkipEnable) return;
		if (m_IsGachaSkip) return;
		m_IsGachaSkip = true;
		
		// スキップ音.
		SoundManager.PlaySE((uint)CriWareCueSheet.CueId.SE_0002);
		
		// ガチャスキップ.
		GachaEnd();
	}

	/// <summary>
	/// CommonUI初期化.
	/// </summary>
	private void CommonUIInitialize()
	{
		CommonUI.Show(CommonUI.eMenuType.SkinShip);
		CommonUI.HideHeader();
		CommonUI.HideFooter();
	}

	public override void OnExit() {
		base.OnExit();
		// Restores the common UI layout and footer that CommonUIInitialize changed, then unloads
		// the loaded card resources.
		CommonUI.SetDefaultButtonLayout();
		CommonUI.ShowFooter();

		ResourceUnLoad();
	}

	/// <summary>
	/// アセットを解放する.
	/// </summary>
	void ResourceUnLoad()
	{
		// Unloads every key gathered by the load callbacks in InitCoroutine.
		for(int i=0; i< m_ResourceKeyList.Count; i++) {
			ResourceLoad.Unload(m_ResourceKeyList[i]);
		}
	}

	static System.Action eventCurrentSkipAction;
	static System.Action currentSkipAction;
}
