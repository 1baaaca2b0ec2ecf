/*
 * Runs the battle cut-in where a hurt character asks the player for healing. Initialize(Hashtable)
 * stores the character, request data, callbacks and character ID. disp resets effects, buttons and
 * alphas and looks up that character's request and thanks messages. The TimeLine coroutine plays
 * the intro, then waits first for a tap on the text and then for a completed long press, polling
 * the m_TapEnd and m_LongPressEnd flags that the UI handlers OnTap, StartLongPress, LongPress and
 * EndPress set. A completed long press calls the heal API and shows thanks; a left or right flick
 * during either wait rejects the heal instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// ヒーリングカットイン
/// </summary>
public class BattleCutInHeal : BattleCutInBase
{
    //ヒーリング画像のカットインアニメーション
    [SerializeField]
    private CutInChild m_StartAnimCutInChild;

	//長押し判定実施用のボタン
	[SerializeField]
	private UtilLongPress m_CharaLongButton;

	//表示画像の前後タッチ用のボタン
	[Header("文字前後")]
	[SerializeField]
	private UtilButton m_TapButton;
	[SerializeField]
	private Text m_TextName;
	[SerializeField]
	private Text m_TextMessage;
	[SerializeField]
	private CanvasGroup m_TextAreaGroup;
	[SerializeField]
	private CanvasGroup m_TextMaskGroup;
	[SerializeField]
	private UtilObjectMove m_Arrow;

	[Header("操作提示")]
	[SerializeField]
	private GameObject m_HealHelpImg;

	[Header("特效prefab")]
	[SerializeField]
	private GameObject m_HealTouchPosEffPref;
	[SerializeField]
	private GameObject m_HealTouchEffPref;
	[SerializeField]
	private GameObject m_HealEndEffPref;

	[Header("設置特效用的父物件")]
	[SerializeField]
	private Transform m_Order10Trans;
	[SerializeField]
	private Transform m_Order110Trans;

	[SerializeField]
	private CanvasGroup m_CharaParentGroup;
    [SerializeField]
    protected GameObject m_CutInEnemyApperPref;

    [SerializeField]
	private CanvasGroup m_BackGroundGroup;
	[SerializeField]
	private RawImage m_CharaRawImg;

	/// <summary>
	/// Set only by LongPress and cleared in disp; TimeLine polls it to leave the long-press wait.
	/// </summary>
	private bool m_LongPressEnd = false;

	/// <summary>
	/// Created once in FirstInitialize and only toggled afterwards.
	/// </summary>
	protected GameObject m_HealTouchPosEff;
	protected GameObject m_HealTouchEff;
	protected GameObject m_HealEndEff;

    private CutInChild m_CutInChild;
	private MasterCharaMessageData m_HealRequestMsg;
	private MasterCharaMessageData m_HealTHANKMsg;

    protected uint m_CharaID;
	/// <summary>
	/// Set by OnTap; TimeLine clears it before each of its two tap waits.
	/// </summary>
	private bool m_TapEnd = false;
	/// <summary>
	/// True while the injured voice from disp plays; PlayVoiceWait holds back the request voice
	/// until it clears, so the two never overlap.
	/// </summary>
	private bool m_IsPlayVoice = false;

	private StoryChara m_Chara;
	private Hashtable m_RequestHash;
	private Action<Hashtable, Action> m_APIHeal;
	private Action m_RejectHealCallback;

	/// <summary>
	/// Face numbers passed to StoryChara: painful while requesting, smile after a heal.
	/// </summary>
	private int SMILE_FACE_NO = 4;
	private int PAINFUL_FACE_NO = 5;

	/// <summary>
	/// Instantiates each effect and cut-in once; disp and TimeLine then only toggle them. The touch
	/// effect goes under m_Order10Trans; the touch-position and end effects go under
	/// m_Order110Trans.
	/// </summary>
	public override void FirstInitialize()
    {
        base.FirstInitialize();

		m_HealTouchPosEff = Instantiate<GameObject>(m_HealTouchPosEffPref);
		m_HealTouchPosEff.AttachObject(m_Order110Trans);

		m_HealTouchEff = Instantiate<GameObject>(m_HealTouchEffPref);
		m_HealTouchEff.AttachObject(m_Order10Trans);

		m_HealEndEff = Instantiate<GameObject>(m_HealEndEffPref);
		m_HealEndEff.AttachObject(m_Order110Trans);

		m_CutInChild = Instantiate<GameObject>(m_CutInEnemyApperPref).GetComponent<CutInChild>();
        m_CutInChild.gameObject.AttachObject(this.transform);

		m_HealRequestMsg = null;
		m_HealTHANKMsg = null;
	}

    public override void Release()
    {
    }

	/// <summary>
	/// Must run before disp, which reads m_Chara and m_CharaID. The character is parked at x 667
	/// with scale 0.75 and stays inactive until disp shows it.
	/// </summary>
	public override void Initialize(Hashtable hash, Action endCallback = null)
	{
		m_TextName.text = (string)hash["charaName"];

		m_Chara = null;
		if (hash.ContainsKey("chara"))
		{
			m_Chara = (StoryChara)hash["chara"];

			RectTransform charaRect = m_Chara.GetComponent<RectTransform>();
			UtilBattle.AttachStoryCharaObject(charaRect.gameObject, m_CharaParentGroup.transform);
			charaRect.anchoredPosition3D = new Vector3(667f, 0, 0);
			m_Chara.transform.localScale = new Vector3(0.75f, 0.75f, 1f);

			m_Chara.gameObject.SetActive(false);
		}

		if (hash.ContainsKey("requestHash"))
		{
			m_RequestHash = (Hashtable)hash["requestHash"];
		}

		m_APIHeal = (Action<Hashtable,Action>)hash["APIHeal"];
		if (hash.ContainsKey("rejectHealCallback"))
		{
			m_RejectHealCallback = (Action)hash["rejectHealCallback"];
		}

		m_CharaID = 0u;
		if(hash.ContainsKey("charaID"))
		{
			// Unboxing demands a boxed uint; a boxed int under "charaID" throws
			// InvalidCastException.
			m_CharaID = (uint)hash["charaID"];
		}

		Initialize(endCallback);
	}

    public override void Initialize(Action endCallback = null)
    {
		base.Initialize(endCallback);

	}

	public override void disp()
    {
		// ヒーリング用演出を非表示に
		HealingEffectActive(false);

		m_HealEndEff.SetActive(false);

		// ボタン無効化
		m_TapButton.interactable = false;
		m_CharaLongButton.interactabale = false;

		//各種表示を非アクティブに
		m_TapButton.gameObject.SetActive(false);
		SetActiveHealHelp(false);
		m_CharaRawImg.gameObject.SetActive(false);

		m_TextAreaGroup.alpha = 0f;
		m_TextMaskGroup.alpha = 0f;
		m_CharaParentGroup.alpha = 0f;

		m_CutInChild.hide();

		//ヒーリング画像のカットインアニメーションを再生準備
		m_StartAnimCutInChild.AnimatorData.enabled = true;
		m_StartAnimCutInChild.StopAnim();

		// Keeps only this character's rows; Find returns null when a message type is absent, and
		// the text is then left empty.
		List<MasterCharaMessageData> masterCharaMessages = MasterCharaMessageData.ToList();
		List<MasterCharaMessageData> masterCharaMessage = masterCharaMessages.FindAll(x => x.CharaId == m_CharaID);
		if (masterCharaMessage != null)
		{
			m_HealRequestMsg = masterCharaMessage.Find(x => x.MessageType == (uint)MasterCharaMessageData.eMessageType.BATTLE_HEAL_REQUEST);
			m_HealTHANKMsg = masterCharaMessage.Find(x => x.MessageType == (uint)MasterCharaMessageData.eMessageType.BATTLE_HEAL_THANK);
		}

		// 回復(請求)のメッセージを表示
		if (m_HealRequestMsg != null)
		{
			ChangeMessage(m_HealRequestMsg.Message);
		}
		else
		{
			ChangeMessage(string.Empty);
		}

		// 請求時ボイス再生
		m_IsPlayVoice = true;
		// The completion callback clears m_IsPlayVoice, which releases PlayVoiceWait.
		UtilBattle.PlayVoice(BattleConfig.eBattleVoiceType.Injured, m_CharaID, () => { m_IsPlayVoice = false; } );

		m_LongPressEnd = false;

		base.disp();

		// The character is re-shown at (667, 101) with the painful face after the base display.
		m_Chara.gameObject.SetActive(true);
		m_Chara.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
		m_Chara.Show(PAINFUL_FACE_NO, new Vector3(667f, 101f, 0), 0);
	}

	public override void hide()
    {
		m_CutInChild.hide();
		base.hide();
	}

	protected override IEnumerator TimeLine()
	{
		// Blocks touches during the first tutorial until the recovery step has been checked.
		if (TutorialManager.IsFirstTutorial && !SingletonMonoBehaviour<TutorialManager>.Instance.IsBattleCheck(TutorialManager.eBattleProgress.Recovery))
		{
			SingletonMonoBehaviour<TutorialManager>.Instance.ShowTouchGuard();
		}

		//背景フェードイン
		yield return StartCoroutine(UtilBattle.ChangeValue(0, 1, 0.3f, (alpha) =>
		{
			m_BackGroundGroup.alpha = alpha;
		}));

		m_CutInChild.disp(false);

		SoundManager.PlaySE((uint)BattleConfig.eSeNo.HealInjury); ;

		//カットイン表示完了まで待つ
		bool endFlag = false;
		// Polls the cut-in every frame, then holds 0.4 s (400 / 1000f) before hiding it.
		do
		{
			endFlag = m_CutInChild.CheckEnd();
			yield return 0;
		} while (!endFlag);

		yield return UtilBattle.CreateWaitForSeconds(400 / 1000f);

		//カットイン非表示
		m_CutInChild.hide();

		//キャラクターが設定されるまで待機
		do
		{
			yield return 0;
		} while (m_Chara == null);

		DispTextArea();

		// The handle is kept so the request voice can be stopped at heal time if it is still
		// pending.
		Coroutine playvoiceCorou = StartCoroutine(PlayVoiceWait(BattleConfig.eBattleVoiceType.HealRequest, m_CharaID));

		// ヒーリング画像のカットイン表示
		bool startAnimEnd = false;
		m_StartAnimCutInChild.PlayAnim("Play");
		do
		{
			startAnimEnd = m_StartAnimCutInChild.CheckEnd();
			yield return 0;
		} while (!startAnimEnd);
		m_StartAnimCutInChild.StopAnim();
		// The animator stays off until the next disp enables it again.
		m_StartAnimCutInChild.AnimatorData.enabled = false;

		if (TutorialManager.IsFirstTutorial)
		{
			SingletonMonoBehaviour<TutorialManager>.Instance.TutorialBattleDesc(TutorialManager.eBattleProgress.Recovery);
		}

		//hideのタイミングを認識する為、前後タップを表示
		m_TapButton.interactable = true;
		m_TapEnd = false;

		bool end = false;
		do
		{
			yield return 0;

			// A horizontal flick rejects the heal; RejectHealAction runs on its own coroutine and
			// this one exits, so the heal API is never called.
			if (IsEnableFlick())
			{
				end = CheckFlick();
				if (end)
				{
					StartCoroutine(RejectHealAction());
					yield break;
				}
			}
		} while (!m_TapEnd);

		// The text fades out before the long press is enabled, so the two prompts never overlap.
		yield return StartCoroutine(CloseTextArea());

		// ヒーリング操作可能に
		m_CharaLongButton.interactabale = true;
		SetActiveHealHelp(true);

		do
		{
			yield return 0;

			if (IsEnableFlick())
			{
				end = CheckFlick();
				if (end)
				{
					StartCoroutine(RejectHealAction());
					yield break;
				}
			}
		} while (!m_LongPressEnd);

		bool apiEndFlag = false;
		// The API runs alongside the heal effects; apiEndFlag is only awaited after the thanks
		// text is open.
		m_APIHeal(m_RequestHash, () => { apiEndFlag = true; });

		// ヒーリング操作を不可に
		SetActiveHealHelp(false);
		m_CharaLongButton.interactabale = false;

		SoundManager.PlaySE((uint)BattleConfig.eSeNo.Heal);

		m_HealEndEff.SetActive(true);
		yield return UtilBattle.CreateWaitForSeconds(700 / 1000f);

		m_Chara.SetForm(0);
		m_Chara.SetFace(SMILE_FACE_NO);

		// Cuts any playing voice and the pending request voice so the thanks voice plays alone.
		SoundManager.StopAllVoice();

		if (playvoiceCorou != null)
		{
			StopCoroutine(playvoiceCorou);
		}

		UtilBattle.PlayVoice(BattleConfig.eBattleVoiceType.HealThanks, m_CharaID);

		// 回復(お礼)のメッセージを表示
		if (m_HealTHANKMsg != null)
		{
			ChangeMessage(m_HealTHANKMsg.Message);
		}
		else
		{
			ChangeMessage(string.Empty);
		}

		yield return StartCoroutine(OpenTextArea());

		// API処理の終了待ち
		do
		{
			yield return null;
		} while(!apiEndFlag);

		m_TapButton.interactable = true;
		m_TapEnd = false;

		// A final tap closes the text before the character slides out and End runs.
		do
		{
			yield return 0;
		} while (!m_TapEnd);

		CloseText();

		yield return StartCoroutine(CharaHide());

		End();
		yield break;
	}

	/// <summary>
	/// Polls each frame until the injured voice has finished, then plays the given voice.
	/// </summary>
	private IEnumerator PlayVoiceWait(BattleConfig.eBattleVoiceType btlViceType, uint charaID)
	{
		// 通常ボイス重複再生回避
		do
		{
			yield return null;
		} while (m_IsPlayVoice == true);

		UtilBattle.PlayVoice(btlViceType, charaID);
	}

	/// <summary>
	/// The reject callback fires immediately; End runs only after the 0.2 s fade.
	/// </summary>
	private IEnumerator RejectHealAction()
	{
		RejectHeal();

		yield return StartCoroutine(CharaBackHide());

		End();
	}

	/// <summary>
	/// The caller's reject callback is invoked here before the UI is shut down.
	/// </summary>
	private void RejectHeal()
	{
		SoundManager.PlaySE((uint)BattleConfig.eSeNo.HealReject);

		// 終了
		m_RejectHealCallback();

		m_CharaLongButton.interactabale = false;
		CloseText();
	}

	/// <summary>
	/// Swaps the live character for a render-texture snapshot on m_CharaRawImg, then slides the
	/// parent group from x 0 to -302.5 while fading alpha from 1 to 0 over 0.5 s. The snapshot
	/// object is destroyed afterwards.
	/// </summary>
	private IEnumerator CharaHide()
	{
		GameObject renderTexObj = null;

		RenderTextureCreate.CreateRenderTexture(m_Chara.gameObject, (RenderTexture tex, GameObject insObj, Vector2 size) =>
		{
			m_CharaRawImg.gameObject.SetActive(true);
			m_CharaRawImg.texture = tex;
			m_CharaRawImg.rectTransform.sizeDelta = size;

			renderTexObj = insObj;
		});

		// テクスチャ作成待ち
		do
		{
			yield return 0;
		} while (renderTexObj == null);

		m_Chara.Hide();

		StartCoroutine(Move(m_CharaParentGroup.gameObject, new Vector3(0f, 0f, 0f), new Vector3(-302.5f, 0f, 0f), 0.5f));
		yield return StartCoroutine(UtilBattle.ChangeValue(1f, 0f, 0.5f, (alpha) =>
		{
			m_CharaParentGroup.alpha = alpha;
		}));

		// 非表示
		HideCharaRenderTex(renderTexObj);
	}

	/// <summary>
	/// Same snapshot swap as CharaHide but with only a 0.2 s fade and no slide, used for a
	/// rejection.
	/// </summary>
	private IEnumerator CharaBackHide()
	{
		GameObject renderTexObj = null;

		RenderTextureCreate.CreateRenderTexture(m_Chara.gameObject, (RenderTexture tex, GameObject insObj, Vector2 size) =>
		{
			m_CharaRawImg.gameObject.SetActive(true);
			m_CharaRawImg.texture = tex;
			m_CharaRawImg.rectTransform.sizeDelta = size;

			renderTexObj = insObj;
		});

		// テクスチャ作成待ち
		do
		{
			yield return 0;
		} while (renderTexObj == null);

		m_Chara.Hide();

		yield return StartCoroutine(UtilBattle.ChangeValue(1f, 0f, 0.2f, (alpha) =>
		{
			m_CharaParentGroup.alpha = alpha;
		}));

		// 非表示
		HideCharaRenderTex(renderTexObj);
	}

	private void HideCharaRenderTex(GameObject renderTexObj)
	{
		m_CharaRawImg.gameObject.SetActive(false);

		if (renderTexObj != null)
		{
			Destroy(renderTexObj);
		}
	}

	/// <summary>
	/// The box fades in first and the mask second, 0.2 s each, for 0.4 s in total.
	/// </summary>
	private IEnumerator OpenTextArea()
	{
		DispTextArea();

		yield return StartCoroutine(UtilBattle.ChangeValue(0f, 1f, 0.2f, (val) =>
		{
			m_TextAreaGroup.alpha = val;
		}));

		yield return StartCoroutine(UtilBattle.ChangeValue(0f, 1f, 0.2f, (val) =>
		{
			m_TextMaskGroup.alpha = val;
		}));
	}

	private void DispTextArea()
	{
		m_TapButton.gameObject.SetActive(true);

		// The arrow bobs between y -320 and -330 at its current x over 0.7 s.
		m_Arrow.UpDown(new Vector3(m_Arrow.transform.localPosition.x, -320f), new Vector3(m_Arrow.transform.localPosition.x, -330f), 0.7f);
	}

	/// <summary>
	/// Both groups fade together in 0.2 s, and the tap button is hidden in the completion callback.
	/// </summary>
	private IEnumerator CloseTextArea()
	{
		yield return StartCoroutine(UtilBattle.ChangeValue(1f, 0f, 0.2f, (val) =>
		{
			m_TextAreaGroup.alpha = val;
			m_TextMaskGroup.alpha = val;
		}, () =>
		{
			m_TapButton.gameObject.SetActive(false);
		}));
	}

	private void CloseText()
	{
		m_TapButton.gameObject.SetActive(false);
	}

	public void OnTap()
	{
		m_TapEnd = true;
		m_TapButton.interactable = false;
	}

	/// <summary>
	/// The first call, when the touch effect is inactive, starts the loop SE and shows the effects.
	/// Every call moves the position effect to the touch point in world space with z set to 0.
	/// </summary>
	public void StartLongPress()
	{
		if(m_HealTouchEff.activeSelf == false)
		{
			SoundManager.PlaySE((uint)BattleConfig.eSeNo.HealLongPress);
			HealingEffectActive(true);
		}

		Vector2 touchPos = InputManager.GetTouchPos();
		Vector3 worldPos = UnityEngine.Camera.main.ScreenToWorldPoint(touchPos);
		worldPos.z = 0;

		m_HealTouchPosEff.transform.position = worldPos;
	}

	/// <summary>
	/// Called when the long press completes; it ends the loop sound and releases the TimeLine wait.
	/// </summary>
	public void LongPress()
	{
		SoundManager.StopSEGroup((uint)BattleConfig.eSeNo.HealLongPress);
		HealingEffectActive(false);
		m_LongPressEnd = true;
	}

	public void LongPressing()
	{
		if (m_LongPressEnd)
		{
			return;
		}
	}

	/// <summary>
	/// A release before completion resets the effects and restores the request text; after
	/// completion it does nothing.
	/// </summary>
	public void EndPress()
	{
		if(m_LongPressEnd == false)
		{
			// 何かしらの原因で終了したとき
			SoundManager.StopSEGroup((uint)BattleConfig.eSeNo.HealLongPress);
			HealingEffectActive(false);

			// 回復(請求)のメッセージを表示
			if (m_HealRequestMsg != null)
			{
				ChangeMessage(m_HealRequestMsg.Message);
			}
		}
	}

	/// <summary>
	/// Flicks count only when InputManager exists, the tutorial touch guard is off and time is not
	/// paused.
	/// </summary>
	private bool IsEnableFlick()
	{
		return (SingletonMonoBehaviour<InputManager>.isInstance &&
			InputManager.IsFlick() &&
			!ScreenManager.tutorialTouchGuardEnable &&
			TimeManager.timeScale > 0f);
	}

	/// <summary>
	/// Only Left and Right return true; any other direction is ignored.
	/// </summary>
	private bool CheckFlick()
	{
		switch (InputManager.GetFlickDir())
		{
			case TouchInput.eFlickDir.Left:
			case TouchInput.eFlickDir.Right:
				return true;

			default:
				break;
		}

		return false;
	}

	private void ChangeMessage(string message)
	{
		m_TextMessage.text = message;
	}

	private void HealingEffectActive(bool active)
	{
		// StartLongPress reads the touch effect's activeSelf to decide whether the press has
		// already started.
		m_HealTouchEff.SetActive(active);
		m_HealTouchPosEff.SetActive(active);
	}

	private void SetActiveHealHelp(bool active)
	{
		m_HealHelpImg.SetActive(active);
	}
}
