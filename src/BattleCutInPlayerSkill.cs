/*
 * Plays a character skill cut-in on top of BattleCutInBase. FirstInitialize builds the effect
 * objects, Initialize reads one skill's data from a Hashtable and moves the caster's BattleChara
 * icon under m_CharaIconParent, and the TimeLine coroutine runs the sequence. That sequence fades
 * in a black background, enlarges the icon, plays the shared skill-name effect, then plays a left
 * or right stand effect (picked by skill type) alongside the skill effect. While those play, a
 * per-frame loop fires damage hits, screen and icon shakes, sound effects and the stand's "end"
 * flag from CutInSkillSetting timings. hide and TimeLine both put the icon back using the parent
 * and position saved in Initialize, so Initialize must run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleCutInPlayerSkill : BattleCutInBase {

	/// <summary>
	/// Initialize sets this to 0, and TimeLine fades it from 0 to 1 and later back to 0, over 0.3
	/// seconds each way.
	/// </summary>
	[SerializeField] private CanvasGroup m_BlackBG; // 黒背景

	[SerializeField] private Transform m_CharaIconParent;

	[Header("技能共通cut-in")]
	[SerializeField] private GameObject m_IconSkillEffPref; // アイコンつきスキルのエフェクト
	[SerializeField] private CutInChild m_CutInComSkillPref; // 共通スキルエフェクト
	private Sprite m_CardStand; // カードスタンド画像
	private List<BattleChara> m_Targets;

    private BattleChara m_CharaIcon; // アイコン
	/// <summary>
	/// Saved in Initialize before the icon is reparented, and written back in both TimeLine and
	/// hide.
	/// </summary>
	private Vector3 m_OriginIconPosition;
	private Transform m_OriginIconParent;
	private GameObject m_IconSkillEff; // アイコンスキルエフェクト
	private CutInChild m_ComSkillEff; // 確定演出
	private BattleConfig.eSkillType m_SkillType;
	/// <summary>
	/// Indexed in the same order as m_Targets and m_Target_states; CheckDamageHit reads only
	/// element [0] of each list.
	/// </summary>
	private List<long>[] m_DamageList;
	private uint[] m_Target_states;
    protected uint m_CharaID = 0;

    [SerializeField] private CutInChild m_LeftStandEffPref;
	private CutInChild m_LeftStandEff; // 左側スタンド演出
	[SerializeField] private CutInChild m_RightStandEffPref;
    private CutInChild m_RightStandEff; // 右側スタンド演出
    private CutInChild m_SkillEff; // スキル演出
	/// <summary>
	/// Assigned in TimeLine from m_LeftStandEff or m_RightStandEff; hide and CheckHideChara act on
	/// whichever was picked last.
	/// </summary>
	private CutInChild m_PlayStandEff; // 再生中のスタンド演出

    [Header("TEST")]
	private CutInChild m_SkillAttackEff; // 攻撃スキル演出
	private CutInChild m_SkillBuffEff; // バフスキル演出

	public override void FirstInitialize() {
		base.FirstInitialize();

        m_CharaID = 0;
		m_IconSkillEff = UnityEngine.Object.Instantiate(m_IconSkillEffPref);
		Util.Attach(gameObject, m_IconSkillEff);
		m_IconSkillEff.SetActive(false);

		m_ComSkillEff = UnityEngine.Object.Instantiate( m_CutInComSkillPref );
		m_ComSkillEff.gameObject.AttachObject( transform );

		// The null checks mean a repeated FirstInitialize keeps the existing stand effects instead
		// of making new ones.
		if (m_LeftStandEff == null)
		{
			m_LeftStandEff = UnityEngine.Object.Instantiate(m_LeftStandEffPref);
			transform.Attach(m_LeftStandEff.transform);
			m_LeftStandEff.hide();
		}
		if (m_RightStandEff == null)
		{
			m_RightStandEff = UnityEngine.Object.Instantiate(m_RightStandEffPref);
			transform.Attach(m_RightStandEff.transform);
			m_RightStandEff.hide();
		}
	}

	/// <summary>
	/// The casts expect the keys "cardstand", "charaIcon", "targets", "skillType", "skillName",
	/// "damageList" and "target_states"; only "skillEff" and "charaID" are checked for first.
	/// </summary>
	public override void Initialize(Hashtable hash, Action endCallback = null) {
		base.Initialize(endCallback);

		m_CardStand = (Sprite)hash["cardstand"];
		m_CharaIcon = (BattleChara)hash["charaIcon"];
		m_Targets = (List<BattleChara>)hash["targets"];
		m_SkillType = (BattleConfig.eSkillType)hash["skillType"];
		if (hash.ContainsKey("skillEff"))
		{
			m_SkillEff = (CutInChild)hash["skillEff"];

			Util.Attach(gameObject, m_SkillEff.gameObject);
		}
        
		var skillName = (string)hash["skillName"];

		m_DamageList = (List<long>[])hash["damageList"];
		m_Target_states = (uint[])hash["target_states"];

        // Reset on every call, so a cut-in without "charaID" plays no skill voice, because
        // TimeLine only plays one when the ID is above 0.
        m_CharaID = 0;
		if (hash.ContainsKey("charaID"))
		{
            m_CharaID = (uint)hash["charaID"];
		}
        
        m_BlackBG.alpha = 0f;
		m_ComSkillEff.CharaImg.SetSprite(m_CardStand, true);
		var pos = m_ComSkillEff.CharaImg.rectTransform.anchoredPosition3D;
		// Zeroing the vertical offset and resetting scale to 1 before SetNativeSize gives the
		// stand image the same starting layout on every call.
		pos.y = 0;
		m_ComSkillEff.CharaImg.rectTransform.anchoredPosition3D = pos;
		m_ComSkillEff.CharaImg.rectTransform.localScale = new Vector3(1f, 1f, 1f);
		m_ComSkillEff.CharaImg.SetNativeSize();

		// The world position and parent are captured before SetParent, so restoring both returns
		// the icon exactly to its place in the battle layout.
		m_OriginIconPosition = m_CharaIcon.transform.position;
		m_OriginIconParent = m_CharaIcon.transform.parent;
		m_CharaIcon.transform.SetParent(m_CharaIconParent);
        
		m_ComSkillEff.Message = skillName;
        
		// デバッグ用
		if (SingletonMonoBehaviour<TestBattle>.isInstance)
		{
			if (m_SkillAttackEff == null)
			{
				m_SkillAttackEff = UnityEngine.Object.Instantiate(SingletonMonoBehaviour<TestBattle>.Instance.m_SkillEffPref);
			}
			m_SkillEff = m_SkillAttackEff;

			Util.Attach(gameObject, m_SkillEff.gameObject);
			m_SkillEff.hide();
		}
	}
	public override void disp() {
		base.disp();

		m_ComSkillEff.hide();
	}

	/// <summary>
	/// 非表示にします
	/// </summary>
	public override void hide() {
		// The icon is restored only while this component is active and an icon is set; clearing
		// m_CharaIcon afterwards makes a second hide skip the restore.
		if(isActiveAndEnabled && m_CharaIcon != null)
		{
			m_CharaIcon.transform.SetParent(m_OriginIconParent);
			m_CharaIcon.transform.position = m_OriginIconPosition;
			m_CharaIcon.ChangeRootAlpha(1f);
			m_CharaIcon.SetIconScale(new Vector3(1f, 1f, 1f));

			m_IconSkillEff.SetActive(false);
		}
		m_CharaIcon = null;

		if (m_SkillEff != null)
		{
			m_SkillEff.hide();
		}
		if(m_PlayStandEff != null)
		{
			m_PlayStandEff.hide();
		}

		base.hide();
	}

	/// <summary>
	/// タイムラインを実行
	/// </summary>
	protected override IEnumerator TimeLine() {
		// 背景をフェードイン
		StartCoroutine(UtilBattle.ChangeValue(0f, 1f, 0.3f, (alpha) => {
			m_BlackBG.alpha = alpha;
		}));
		m_CharaIcon.SetCardSkillEffect(m_IconSkillEff);
		m_IconSkillEff.SetActive(true);

		yield return UtilBattle.CreateWaitForSeconds(0.13f);

		// 確定演出で拡大 
		var iconScale = new Vector3(1f, 1f, 1f);
		// The icon grows from 1 to 1.3 in x and y over 0.06 seconds, while z stays at 1.
		yield return StartCoroutine(UtilBattle.ChangeValue(1f, 1.3f, 0.06f, (value) => {
			iconScale.x = value;
			iconScale.y = value;
			m_CharaIcon.SetIconScale(iconScale);
		}));

		// SE再生
		SoundManager.PlaySE((uint)BattleConfig.eSeNo.SkillStart);

		yield return UtilBattle.CreateWaitForSeconds(0.51f);

		m_ComSkillEff.disp(false); 

		// アイコンフェードアウト
		yield return StartCoroutine(UtilBattle.ChangeValue(1f, 0f, 0.3f, (alpha) => {
			m_CharaIcon.ChangeRootAlpha(alpha);
		}));

		// The icon goes back to its original parent, position, alpha and scale here, before the
		// skill effect starts, so hide finds it already in place.
		m_CharaIcon.transform.SetParent(m_OriginIconParent);
		m_CharaIcon.transform.position = m_OriginIconPosition;
		m_CharaIcon.ChangeRootAlpha(1f);
		m_CharaIcon.SetIconScale(new Vector3(1f, 1f, 1f));

		yield return UtilBattle.CreateWaitForSeconds(0.2f);

		// SE再生
		SoundManager.PlaySE((uint)BattleConfig.eSeNo.SkillNameDisp);

		// アイコンスキルエフェクトを非表示
		m_IconSkillEff.SetActive(false);

		m_ComSkillEff.disp(false);

        // スキルボイス再生
        if (m_CharaID > 0)
		{
            if (m_SkillType == BattleConfig.eSkillType.PlayerAttack ||
                m_SkillType == BattleConfig.eSkillType.EnemyAttack)
			{
                UtilBattle.PlayVoice(BattleConfig.eBattleVoiceType.SkillAtk, m_CharaID, null);
            }
            else if (m_SkillType == BattleConfig.eSkillType.PlayerBuff ||
                m_SkillType == BattleConfig.eSkillType.EnemyBuff)
			{
                UtilBattle.PlayVoice(BattleConfig.eBattleVoiceType.SkillBuff, m_CharaID, null);
            }

        }

        // The do-while waits at least one frame, then keeps waiting until the shared effect
        // reports its end.
        do { yield return null; } while (!m_ComSkillEff.CheckEnd());

		m_ComSkillEff.hide(); // NOTE: 終了時にhide

		// 背景をフェードアウト
		yield return StartCoroutine(UtilBattle.ChangeValue(1f, 0f, 0.3f, (alpha) => {
			m_BlackBG.alpha = alpha;
		}));


		/****************************
		 * スキルエフェクト
		 */

		// 再生するスタンド背景演出を決める
		if(m_SkillType == BattleConfig.eSkillType.PlayerAttack 
		|| m_SkillType == BattleConfig.eSkillType.EnemyBuff)
		{
			m_PlayStandEff = m_LeftStandEff;
		}
		else if(m_SkillType == BattleConfig.eSkillType.PlayerBuff 
			 || m_SkillType == BattleConfig.eSkillType.EnemyAttack)
		{
			m_PlayStandEff = m_RightStandEff;
		}
		m_PlayStandEff.CharaImg.sprite = m_CardStand;
		var _pos = m_PlayStandEff.CharaImg.rectTransform.anchoredPosition3D;
		_pos.y = 0;
		m_PlayStandEff.CharaImg.rectTransform.anchoredPosition3D = _pos;
		m_PlayStandEff.CharaImg.rectTransform.localScale = new Vector3(1f, 1f, 1f);
		m_PlayStandEff.CharaImg.SetNativeSize();
		m_PlayStandEff.disp(false);// NOTE: 演出再生

		// Clearing "end" lets CheckHideChara set it once the hide time is reached.
		m_PlayStandEff.AnimatorData.SetBool("end", false);


		yield return UtilBattle.CreateWaitForSeconds(0.5f);

		m_SkillEff.disp(false);// NOTE: 演出再生

		// スキル側に設定してあるダメージ表示のタイミングを取得
		CutInSkillSetting skillSetting = m_SkillEff.GetComponent<CutInSkillSetting>();
		CutInSkillSetting.sSkillSetting setting = skillSetting.GetSkillSetting();

		// nowtime adds BattleManager.masterDeltaTime after each frame, and each counter points at
		// the next unfired entry in its list.
		float nowtime = 0f;	
		int nowHitCount = 0;
		int nowScrShakeCount = 0;
		int nowIconShakeCount = 0;
		int nowPlaySECount = 0;
		// NOTE: ここから演出描写区間
		do
		{
			// ダメージ表示(進行ダメージ表示)
			CheckDamageHit(nowtime, ref setting, ref nowHitCount);

			// 画面揺れ
			CheckScrShake(nowtime, ref setting.screenShakes, ref nowScrShakeCount);

			// アイコン揺れ
			CheckIconShake(nowtime, ref setting.iconShakes, ref nowIconShakeCount);

			// SE再生
			CheckPlaySE(nowtime, ref setting, ref nowPlaySECount);

			// キャラ消去
			CheckHideChara(nowtime, skillSetting.HideCharaTime);

			// Each Check call fires at most one entry per frame, so two entries due in the same
			// frame fire on two frames in a row; the body runs at least once even if m_EndTime is
			// 0.
			yield return null;		
			nowtime += BattleManager.masterDeltaTime;
		}
		while (nowtime < skillSetting.m_EndTime);

		// 最後の攻撃の場合
		if (SingletonMonoBehaviour<BattleManager>.Instance.GetBattleLog.last_attack)
		{
			TimeManager.timeScale = 0.3f;
		}
		// If HideCharaTime is later than m_EndTime, this loop waits until it. On the last attack
		// CheckHideChara returns at once, so the loop only passes time.
		while (nowtime < skillSetting.HideCharaTime)
		{
			yield return null;
			nowtime += BattleManager.masterDeltaTime;

			CheckHideChara(nowtime, skillSetting.HideCharaTime);
		}


		// 最後の攻撃の場合
		if (SingletonMonoBehaviour<BattleManager>.Instance.GetBattleLog.last_attack) {
			// On the last attack the end callback is called directly and the coroutine stops,
			// skipping the stand wait, the hides, End() and the position reset below.
			if (null != m_endCallback) {
				m_endCallback();
			}
			yield break;
		}

		do { yield return null; } while (!m_PlayStandEff.CheckEnd());

		m_SkillEff.hide();

		m_PlayStandEff.hide();

		End();

		// After End(), every player and enemy character is sent back to its initial position with
		// SetInitPos.
		for(int i=0; i< SingletonMonoBehaviour<BattleManager>.Instance.GetPlayerCharaManager.Get().Count; i++)
		{
			SingletonMonoBehaviour<BattleManager>.Instance.GetPlayerCharaManager.Get()[i].SetInitPos();
		}
		for (int i = 0; i < SingletonMonoBehaviour<BattleManager>.Instance.GetEnemyCharaManager.Get().Count; i++)
		{
			SingletonMonoBehaviour<BattleManager>.Instance.GetEnemyCharaManager.Get()[i].SetInitPos();
		}
	}

	/// <summary>
	/// ダメージ表示の確認
	/// </summary>
	private void CheckDamageHit(float nowtime, ref CutInSkillSetting.sSkillSetting setting, ref int nowHitCount)
	{
		// A hit fires once nowtime reaches the next damageHitTimes entry. Each target gets its
		// total divided by the hit count using long division, so 1000 over 3 hits gives 333 per
		// hit. Null targets are skipped, but j still advances, so the lists stay aligned.
		if (setting.damageHitTimes.Length > nowHitCount && nowtime >= setting.damageHitTimes[nowHitCount])
		{
			for (int j = 0; j < m_Targets.Count; ++j)
			{
				// NOTE: ダメージ表示(ダメージ表示・ライフゲージ調整・やられ判定)
				//       進行ダメージ表示はリザルト段階まで表示したくないので直接呼び出し
				if (m_Targets[j] == null)
				{
					continue;
				}
				m_Targets[j].DirectingDamage(m_DamageList[j][0] / setting.damageHitTimes.Length, m_Target_states[j], true, () => {});
			}

			nowHitCount++;
		}
	}

	/// <summary>
	/// 画面揺れの確認
	/// </summary>
	private void CheckScrShake(float nowtime, ref CutInSkillSetting.sShakeSetting[] screenShakes, ref int nowScrShakeCount)
	{
		if (screenShakes.Length > nowScrShakeCount && nowtime >= screenShakes[nowScrShakeCount].startTime)
		{
			// The shake lasts endTime minus startTime; for example, a start of 0.2 and an end of
			// 0.5 give 0.3 seconds.
			float time = screenShakes[nowScrShakeCount].endTime - screenShakes[nowScrShakeCount].startTime;

			SingletonMonoBehaviour<BattleManager>.Instance.RootActionObj.InitEffectShake(screenShakes[nowScrShakeCount].m_Cycle, screenShakes[nowScrShakeCount].m_Magnitude);
			SingletonMonoBehaviour<BattleManager>.Instance.RootActionObj.ShakeForEffect(time);
			nowScrShakeCount++;
		}
	}

	/// <summary>
	/// アイコン揺れの確認
	/// </summary>
	private void CheckIconShake(float nowtime, ref CutInSkillSetting.sShakeSetting[] screenShakes, ref int nowIconShakeCount)
	{
		// The screenShakes parameter here receives setting.iconShakes from TimeLine.
		if (screenShakes.Length > nowIconShakeCount && nowtime >= screenShakes[nowIconShakeCount].startTime)
		{
			float time = screenShakes[nowIconShakeCount].endTime - screenShakes[nowIconShakeCount].startTime;

			BattleMoveEffect effect = null;
			// The shake goes to the side opposite the stand effect: player buffs and enemy attacks
			// shake PlayerRootActionObj, and player attacks and enemy buffs shake
			// EnemyRootActionObj.
			if (m_SkillType == BattleConfig.eSkillType.PlayerBuff ||
				m_SkillType == BattleConfig.eSkillType.EnemyAttack)
			{
				effect = SingletonMonoBehaviour<BattleManager>.Instance.PlayerRootActionObj;
			}
			else if (m_SkillType == BattleConfig.eSkillType.PlayerAttack ||
					 m_SkillType == BattleConfig.eSkillType.EnemyBuff)
			{
				effect = SingletonMonoBehaviour<BattleManager>.Instance.EnemyRootActionObj;
			}

			effect.InitEffectShake(screenShakes[nowIconShakeCount].m_Cycle, screenShakes[nowIconShakeCount].m_Magnitude);
			effect.ShakeForEffect(time);
			nowIconShakeCount++;
		}
	}

	/// <summary>
	/// SEの確認
	/// </summary>
	private void CheckPlaySE(float nowtime, ref CutInSkillSetting.sSkillSetting setting, ref int nowPlaySECount)
	{
		if (setting.seList.Length > nowPlaySECount && nowtime >= setting.seList[nowPlaySECount].startTime)
		{
			// OneShot plays the sound once, Loop plays it looping, and Stop stops the sound group
			// with that number; any other type only moves the counter on.
			switch (setting.seList[nowPlaySECount].seType)
			{
				case CutInSkillSetting.eSeType.OneShot:
					SoundManager.PlaySE(setting.seList[nowPlaySECount].seNo);
					break;
				case CutInSkillSetting.eSeType.Loop:
					SoundManager.PlaySE(setting.seList[nowPlaySECount].seNo, true);
					break;
				case CutInSkillSetting.eSeType.Stop:
					SoundManager.StopSEGroup(setting.seList[nowPlaySECount].seNo);
					break;
				default:
					break;
			}
			nowPlaySECount++;
		}
	}

	/// <summary>
	/// キャラの消去確認
	/// </summary>
	private void CheckHideChara(float nowtime, float hideTime)
	{
		// On the last attack "end" is never set, so the stand animation is left running.
		if (SingletonMonoBehaviour<BattleManager>.Instance.GetBattleLog.last_attack)
		{
			return;
		}
		// The "end" flag is set only once, on the first frame where nowtime reaches hideTime.
		if (nowtime >= hideTime && !m_PlayStandEff.AnimatorData.GetBool("end"))
		{
			m_PlayStandEff.AnimatorData.SetBool("end", true);
		}
	}
}
