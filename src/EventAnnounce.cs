/*
 * Plays an event announcement: it loads each announced card's stand image, name image and blurred
 * copy, then a background and its blur, the text texture and a key visual, and animates the cards
 * one after another. Init starts InitCoroutine, which loads everything in sequence and then starts
 * AnimationRun. AnimationRun calls AnimationFlow once per card and finally shows the key visual.
 * Every loaded resource key is collected in m_uKeyList so that OnExit can unload it. Ending goes
 * through EndAnnounce, which m_EndTouch lets run only once, whether it is reached from Init or
 * from the end button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventAnnounce : BaseMenu
{
	/// <summary>アニメーター アニメーション操作</summary>
	[SerializeField]
	private Animator m_CharaAnimator;
	/// <summary>閉じる前のアニメーター アニメーション操作</summary>
	[SerializeField]
	private Animator m_FadeAnimator;
	/// <summary>吹き出し立ち絵のImage</summary>
	[SerializeField]
	private Image m_BushoStandImg;
	/// <summary>吹き出し立ち絵のブラー画像</summary>
	[SerializeField]
	private RawImage m_BushoStandBlurImg;
	/// <summary>レアリティアイコン生成用</summary>
	[SerializeField]
	private Transform m_RareIconRoot;
	/// <summary>レアリティアイコン生成用Prefab</summary>
	[SerializeField]
	private GameObject m_RareIcon;
	/// <summary>武将名画像</summary>
	[SerializeField]
	private Image m_BushoNameImg;
	/// <summary> 背景Image </summary>
	[SerializeField]
	private Image m_BackImg;
	/// <summary> 背景のブラー画像 </summary>
	[SerializeField]
	private RawImage m_BackBlurImg;
	/// <summary> Key画像 </summary>
	[SerializeField]
	private Image m_KeyImg;
	/// <summary>テキスト用マテリアル</summary>
	[SerializeField]
	private Material m_TextMaterial;
	/// <summary> カードブラーに使用する用 </summary>
	[SerializeField]
	private Image m_BushoStandBlurBaseImg;
	/// <summary>レアリティ表示</summary>
	[SerializeField]
	private RarityDisplayer m_RarityDisplayer;
	/// <summary>ブリンク付きレアリティ表示</summary>
	[SerializeField]
	private RarityDisplayer m_BlinkRarityDisplayer;

	/// <summary>データ</summary>
	private Data_EventAnnounce m_DataAnnounce;
	/// <summary>武将カード</summary>
	private Sprite[] m_CardList;
	/// <summary>武将名</summary>
	private Sprite[] m_CardNameList;
	/// <summary>武将ブラー用 レンダーテクスチャ</summary>
	private RenderTexture[] m_BushoBlurRenderTextures;
	/// <summary>アナウンスのテキスト</summary>
	private Sprite m_AnnounceText;
	/// <summary>読み込んだリソースのキーリスト</summary>
	private List<System.UInt64> m_uKeyList;
	/// <summary>再生コルーチン</summary>
	private IEnumerator m_AnimCoroutine;
	/// <summary>アニメーションが終了したか</summary>
	private bool m_AnimEndFlg;
	/// <summary>アニメーションのハッシュ値判定用</summary>
	private int m_AnimHash;
	/// <summary>animCheckVal</summary>
	private float animCheckVal;

	/// <summary>武将帯ブラー用定数</summary>
	const int BLUR_EFFECT_VALUE = 1;

	/// <summary>連続押し下げ防止フラグ</summary>
	private bool m_EndTouch = false;

	// アニメーション周り
	private static readonly string ANIM_START_BOOL_NAME = "Start";
	/// <summary>
	/// Full-path state hashes, compared with GetCurrentAnimatorStateInfo(0).fullPathHash to tell
	/// when the animator has reached a given state.
	/// </summary>
	private static readonly int HASH_START = Animator.StringToHash("Base Layer.Start");
	private static readonly int HASH_TEXT = Animator.StringToHash("Base Layer.Text");
	private static readonly int HASH_BUSHOU = Animator.StringToHash("Base Layer.Bushou");
	private static readonly int HASH_BUSHOU_ROOP_A = Animator.StringToHash("Base Layer.Bushou_Roop_A");
	private static readonly int HASH_BUSHOU_ROOP_B = Animator.StringToHash("Base Layer.Bushou_Roop_B");

	/// <summary>
	/// Blur render textures are made at half this size, 667 by 375.
	/// </summary>
	private static readonly int RENDER_TEXTURE_DEF_SIZE_X = 1334;
	private static readonly int RENDER_TEXTURE_DEF_SIZE_Y = 750;

	/// 初期化
	public override void Init(Dictionary<string, object> hash)
	{
		base.Init(hash);
		CommonUI.Hide();

		// Without announcement data there is nothing to show, so the screen ends at once and no
		// loading coroutine is started.
		m_DataAnnounce = DataGetter.GetDicValue<Data_EventAnnounce>(hash, "eventMovieData", null);
		if (null == m_DataAnnounce)
		{
			EndAnnounce();
			return;
		}

		StartCoroutine(InitCoroutine());
	}

	/// <summary>初期化コルーチン</summary>
	private IEnumerator InitCoroutine()
	{
		// 参照を初期化
		m_CardList = new Sprite[m_DataAnnounce.cardList.Count];
		// These arrays are indexed by card position, so entry i of each belongs to cardList[i].
		m_CardNameList = new Sprite[m_DataAnnounce.cardList.Count];
		m_BushoBlurRenderTextures = new RenderTexture[m_DataAnnounce.cardList.Count];
		m_uKeyList = new List<ulong>();

		// LoadChara and LoadBG both render through the shared m_BushoStandBlurBaseImg, so each is
		// awaited before the next starts.
		yield return StartCoroutine(LoadChara());
		yield return StartCoroutine(LoadBG());

		// アナウンステキスト読み込み
		yield return StartCoroutine(ResourceLoad.LoadEventAnnounceTexture(m_DataAnnounce.eventText,
			(ukey, resObj, sp) =>
			{
				// テキスト画像を書き換える
				if (sp != null)
				{
					m_TextMaterial.mainTexture = sp.texture;
				}

				m_uKeyList.Add(ukey);
			}));

		//キービジュアル読み込み
		//非表示
		yield return StartCoroutine(ResourceLoad.LoadEventAnnounceKeyVisual(m_DataAnnounce.keyImageName,
			(ukey, resObj, sp) =>
			{
				m_KeyImg.sprite = sp;
				m_KeyImg.SetNativeSize();

				m_uKeyList.Add(ukey);
			}));

		// The key visual is loaded now but stays hidden until AnimationRun has shown every card.
		m_KeyImg.gameObject.SetActive(false);

		// BGMの再生開始
		SoundManager.PlayBGM(Configuration.eBGMNo.Eventnotice);

		// ストーリーボイスのアンインストール
		SoundManager.UninstallStoryVoice();
		SoundManager.InstallVoice(SoundManager.eVoiceFile.ElnotecMV_00);

		// フェードイン
		ScreenManager.FadeIn(() => { return; });
		// 再生開始
		m_AnimCoroutine = AnimationRun();
		// The animation starts only after all loading above has finished, so AnimationFlow reads
		// fully filled arrays.
		StartCoroutine(m_AnimCoroutine);
	}

	/// <summary>キャラクター情報読み込み</summary>
	private IEnumerator LoadChara()
	{
		int idx = 0;
		while (idx < m_DataAnnounce.cardList.Count)
		{
			// cnt is a per-iteration copy for the load callback, so the sprite lands at this
			// card's index.
			int cnt = idx;
			var cardData = m_DataAnnounce.cardList[idx];
			// 立絵読み込み
			yield return StartCoroutine(ResourceLoad.LoadCardStandTextrure(cardData.mst_card_id,
				(ukey, obj, sp) =>
				{
					m_CardList[cnt] = sp;
					m_uKeyList.Add(ukey);
				}));

			// 名前読み込み
			var mst = MasterBase<MasterCardData>.Get(cardData.mst_card_id.ToString());
			// When the master row is missing, no name is loaded and this card's name slot stays
			// null.
			if (mst != null)
			{
				// 名前読み込み
				yield return StartCoroutine(ResourceLoad.LoadBushoNameTexture(mst.CharaId,
					(ukey, resObj, sp) =>
					{
						m_CardNameList[idx] = sp;
						m_uKeyList.Add(ukey);
					}
				));
			}

			// The card sprite is put on the shared base image, which is then rendered with blur
			// into a half-size texture kept for this card.
			m_BushoStandBlurBaseImg.SetSprite(m_CardList[idx]);
			yield return RenderTextureCreate.CreateRenderTextureCoroutine(m_BushoStandBlurBaseImg.gameObject,
				(tex, obj, size) =>
				{
					m_BushoBlurRenderTextures[idx] = tex;
				}
				, true, null, true, BLUR_EFFECT_VALUE, RENDER_TEXTURE_DEF_SIZE_X / 2, RENDER_TEXTURE_DEF_SIZE_Y / 2);

			yield return null;
			++idx;
		}
	}

	/// <summary>背景読み込み</summary>
	private IEnumerator LoadBG()
	{
		Sprite sprite = null;
		yield return StartCoroutine(ResourceLoad.LoadStoryBgTexture(m_DataAnnounce.bgImageName,
			(ukey, resObj, sp) =>
			{
				m_BackImg.sprite = sp;
				sprite = sp;
				m_uKeyList.Add(ukey);
			}));

		// ブラー画像
		m_BushoStandBlurBaseImg.SetSprite(sprite);
		yield return RenderTextureCreate.CreateRenderTextureCoroutine(m_BushoStandBlurBaseImg.gameObject,
			(tex, obj, size) =>
			{
				m_BackBlurImg.texture = tex;
			}
			, true, null, true, BLUR_EFFECT_VALUE, RENDER_TEXTURE_DEF_SIZE_X / 2, RENDER_TEXTURE_DEF_SIZE_Y / 2);

		yield return null;
	}

	/// <summary>アニメーション実行</summary>
	private IEnumerator AnimationRun()
	{
		// キャラが設定されてる限りループ
		int idx = 0;
		// The do-while runs AnimationFlow at least once, so an empty card list still plays the
		// start and text animation through the no-card branch.
		do
		{
			// アニメーション一つ分終了待ち
			yield return StartCoroutine(AnimationFlow(idx));
			++idx;
		} while (m_DataAnnounce.cardList.Count > idx);

		// After every card has been shown, the fade object is switched on. After 0.3 seconds the
		// character animator is hidden and the key visual is shown.
		m_FadeAnimator.gameObject.SetActive(true);

		// 五月雨用の時間調整
		yield return new WaitForSeconds(0.3f);

		SoundManager.PlaySE(1020);

		m_CharaAnimator.gameObject.SetActive(false);
		m_KeyImg.gameObject.SetActive(true);
		// With no cards, AnimationFlow has already faded out, so the screen is faded back in after
		// a short delay to reveal the key visual.
		if (0 >= m_DataAnnounce.cardList.Count)
		{
			// テクスチャ初期設定の時間用のディレイ
			yield return new WaitForSeconds(0.2f);
			ScreenManager.FadeIn(null);
		}
	}

	/// <summary>アニメーション一つ分終了待ち</summary>
	private IEnumerator AnimationFlow(int count)
	{
		// アイコン位置の初期化をする為にDestroy
		if (0 != m_RareIconRoot.childCount)
		{
			// Destroy takes effect at the end of the frame, so childCount stays the same during
			// this loop and every previous rarity icon is removed.
			for(int a = 0; a < m_RareIconRoot.childCount; ++a)
			{
				Destroy(m_RareIconRoot.GetChild(a).gameObject);
			}
		}

		// For the first card, the full start animation plays with sound effects scheduled at 0.5
		// and 4.4 seconds, and the card part waits for the Bushou state. Later cards start
		// directly at Bushou_Roop_A and wait for Bushou_Roop_B.
		if (0 == count)
		{
			m_CharaAnimator.Play(HASH_START);
			m_CharaAnimator.SetBool(ANIM_START_BOOL_NAME, true);
			// 1回目のみは開始のSEから再生して「帯演出」~「オーブ演出」を待機。
			StartCoroutine(PlaySE(1024u, 0.5f));
			m_AnimHash = HASH_BUSHOU;

			// オーブ演出からは1回目に呼ぶ
			StartCoroutine(PlaySE(1015u, 4.4f));
		}
		else
		{
			m_CharaAnimator.Play(HASH_BUSHOU_ROOP_A);
			SoundManager.PlaySE(1015);
			m_AnimHash = HASH_BUSHOU_ROOP_B;
			yield return null;
		}

		// 武将がいない場合の処理
		if(0 >= m_DataAnnounce.cardList.Count)
		{
			// With no cards, the flow waits for the Text state to reach 90 percent of its length,
			// fades out and ends here without reaching the card code below.
			m_AnimHash = HASH_TEXT;
			// アニメーションが終わるまで待機
			while (true)
			{
				yield return null;

				if (m_CharaAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash == m_AnimHash)
				{
					if (m_CharaAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.9f)
					{
						// フェードアウト
						yield return ScreenManager.FadeOut();
						yield break;
					}
				}
			}
		}

		// Polls once a frame until the animator enters the target state chosen above; if it is
		// already there, no frame is waited.
		m_AnimEndFlg = false;
		// アニメーションが終わるまで待機
		do
		{
			if (m_CharaAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash == m_AnimHash)
			{
				m_AnimEndFlg = true;
			}
			else
			{
				yield return null;
			}
		} while (!m_AnimEndFlg); // モーションが終わるまでループ

		// キャラ情報
		var charaData = m_DataAnnounce.cardList[count];

		// 2回目以降は直接メンバの開始のモーションから再生して「武将演出」を待機する
		if (0 == count) StartCoroutine(PlaySE(1017u, 1.5f));
		else StartCoroutine(PlaySE(1017u, 0.5f));

		// 2回目以降は直接メンバの開始から再生。
		if (0 == count) StartCoroutine(PlaySE(1018u, 1.5f));
		else StartCoroutine(PlaySE(1018u, 0.5f));

		// The sound effects above are delayed 1.5 seconds for the first card and 0.5 seconds for
		// later ones. Meanwhile this card's stand image, blur texture and name image are shown.
		m_BushoStandImg.sprite = m_CardList[count];
		m_BushoStandBlurImg.texture = m_BushoBlurRenderTextures[count];
		m_BushoNameImg.sprite = m_CardNameList[count];

		var mstCardData = MasterBase<MasterCardData>.Get(charaData.mst_card_id.ToString());
		// レアリティ設定
		var rarityImages = new List<Image>();
		var blinkRarityImages = new List<Image>();
		// One icon is created per CardRare step, so CardRare 4 gives four icons. Both displayers
		// get these icons and the same colour.
		for (var i = 0; i < mstCardData.CardRare; i++)
		{
			var rarityObj = Instantiate(m_RareIcon);
			rarityObj.transform.SetParent(m_RareIconRoot, false);
			rarityImages.Add(rarityObj.GetComponent<Image>());
			blinkRarityImages.Add(rarityObj.GetComponentInChildren<Image>());
		}
		m_RarityDisplayer.SetImages(rarityImages.ToArray());
		m_BlinkRarityDisplayer.SetImages(blinkRarityImages.ToArray());
		var rarityColor = RarityDisplayer.ConvertToRarityColorFromCardRareColor(mstCardData.CardRareColor);
		m_RarityDisplayer.SetRarity(mstCardData.CardRare, rarityColor);
		m_BlinkRarityDisplayer.SetRarity(mstCardData.CardRare, rarityColor);

		// 武将演出が終わった後に1frame再生されないためのディレイ
		yield return new WaitForSeconds(1);

		m_AnimEndFlg = false;
		// m_AnimEndFlg is reused to wait for the voice to finish. When the card has no voice name
		// or its cue is missing, a fixed 3 seconds is waited instead.
		if (!string.IsNullOrEmpty(charaData.voice_name) && SoundManager.IsCueExists(charaData.voice_name))
		{
			SoundManager.PlayStoryVoice(charaData.voice_name, () => { m_AnimEndFlg = true; });
		}
		else
		{
			yield return new WaitForSeconds(3.0f);
			m_AnimEndFlg = true;
		}

		// 次キャラを表示させるまでの時間 or 最後のキャラの場合は画面落ちるまでの時間
		yield return new WaitUntil(() => m_AnimEndFlg);

		// Adds one more second before the next card or, for the last card, before the ending steps
		// in AnimationRun.
		yield return new WaitForSeconds(1);
	}

	/// <summary>指定SEを再生</summary>
	/// <param name="no">SE番号</param>
	/// <param name="time">再生までの時間（秒数）</param>
	private IEnumerator PlaySE(uint _no, float _time = 0.0f)
	{
		// A zero delay plays the sound at once, without waiting a frame.
		if (!Mathf.Approximately(_time, 0.0f))
		{
			yield return new WaitForSeconds(_time);
		}

		SoundManager.PlaySE(_no);
	}

	/// <summary>終了ボタンを押されたときの処理</summary>
	public void OnClickEnd()
	{
		// Once ending has begun, further presses do nothing, including the click sound.
		if (m_EndTouch)
		{
			return;
		}

		SoundManager.PlaySE(2);
		EndAnnounce();
	}

	/// <summary>アナウンス終了メソッド</summary>
	private void EndAnnounce()
	{
		if (m_EndTouch)
		{
			return;
		}

		// The flag is set before any request, so Init and the end button cannot start the ending
		// twice.
		m_EndTouch = true;
		// Without data there is no notice ID to report, so the screen only fades out to the main
		// menu.
		if (null == m_DataAnnounce)
		{
			ScreenManager.FadeOut(() =>
			{
				UnitySceneManager.LoadMenu(eMenu.MainMenu, null, true);
			});
			return;
		}

		Hashtable hash = new Hashtable();
		hash["mstEventNoticeID"] = m_DataAnnounce.mstEventNoticeID;

		// Reports the notice as viewed. The screen fades out and loads the main menu only on
		// success.
		Api.Request("event/viewedMovie", hash
			, (result) =>
			{
				ScreenManager.FadeOut(() => 
				{
					UnitySceneManager.LoadMenu(eMenu.MainMenu, null, true);
				});
			}
			, () =>
			{
				return null;
			});
	}

	public override void OnExit()
	{
		base.OnExit();

		// m_uKeyList is null if Init closed early, so nothing is unloaded in that case.
		int rcnt = m_uKeyList != null ? m_uKeyList.Count : 0;
		for (int a = 0; a < rcnt; ++a)
		{
			ResourceLoad.Unload(m_uKeyList[a]);
		}

		// Blur textures made in LoadChara and LoadBG are released here, and any voices still
		// playing are stopped.
		RenderTextureCreate.DeleteRenderTexture();

		SoundManager.StopAllVoice();
	}
}
