/*
 * Holds one battle participant's HP and drives how it reacts on screen: the HP gauge, a
 * damage-crack image, a greyed portrait when dead, a damage effect, a damage popup and a shake.
 * Init must run before anything else, because it creates the gauge and the damage and heal effect
 * objects that Reset, SetHP and the damage coroutine rely on. Damage starts in DirectingDamage,
 * which clamps HP at once. A coroutine then stages the visuals over time and only at the end
 * commits the final HP and alive state. Attack, skill, heal and death directing are virtual hooks
 * that subclasses can override; here they are empty or just invoke the callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class BattleChara : MonoBehaviour
{
	private const int CONST_HEAL_BLINK_COUNT = 3;

	/// <summary>
	/// Current HP. AddHP and SetHP keep it between 0 and m_maxHP, but the NowHP setter writes it
	/// unchecked.
	/// </summary>
	private long m_nowHP = 0;
	private long m_maxHP = 0;
	[SerializeField]
	protected Image m_damageCrackImage = null; // ダンペン中粒子

	[SerializeField]
	protected Image m_charaImage = null;
	[SerializeField]
	protected GameObject m_damageEffPref = null;
	[SerializeField]
	protected GameObject m_HealGlassEffPref = null;
	[SerializeField]
	protected Transform m_HpGaugeParentTrans = null;
	[SerializeField]
	protected CanvasGroup m_RootCanvasGroup = null;
	[SerializeField]
	protected RectTransform m_OffsetRectTrans = null;

	// キャラ属性アイコン
	[SerializeField]
	protected Image m_AttrIcon = null;
	private bool	m_HasChara		= false;
	[SerializeField]
	protected UnityUIAtlas m_BattleUIAtlas = null;

	private BattleHPGauge m_HpGauge = null;
	protected Sprite m_CharaSpr = null;
	protected Sprite m_CardStandSpr = null;
	protected Sprite m_CharaThumSpr = null;
	protected GameObject m_damageEff = null;
	protected Coroutine m_DirectingCorou = null;
	protected GameObject m_HealGlassEff = null;
	protected GameObject m_AttackEff = null;
	protected GameObject m_CrtAttackEff = null;
	protected CutInChild m_CardSkillEff = null;

	/// <summary>
	/// Shake driver that Update polls every frame and that shakeForDamage starts.
	/// </summary>
	private UtilShake damageLocalShake = new UtilShake (70f, 10f, 12f, 12f);
	/// <summary>
	/// Resting local position, recorded at the end of Init. Shake offsets are added to it, and the
	/// damage coroutine and SetInitPos restore it.
	/// </summary>
	private Vector3 initLocalPos;

	private BattleConfig.eTargetState m_AliveState = BattleConfig.eTargetState.Alive;

	// ----------------------
	// プロパティ
	// ----------------------

	// 現在HP
	public long NowHP {
		set {
			m_nowHP = value;
		}
		get {
			return m_nowHP;
		}
	}

	// Max HP.
	public long MaxHP {
		get {
			return m_maxHP;
		}
	}

	// -------------
	// パブリックメソッド
	// -------------

	public bool HasChara {
		get {
			return m_HasChara;
		}
	}

	/// <summary>
	/// Only x and y are offset from initLocalPos, and a zero offset leaves the position untouched,
	/// so the icon has to be put back explicitly after a shake.
	/// </summary>
	void Update(){
		// シェイクの更新
		var offsetPos = damageLocalShake.getPos ();
		if (offsetPos != Vector3.zero) {
			var newPos = transform.localPosition;
			newPos.x = initLocalPos.x + offsetPos.x;
			newPos.y = initLocalPos.y + offsetPos.y;
			transform.localPosition = newPos;
		}
	}

	void OnDestroy(){
		// CharaSprite属性はprefabになったタイミングでNULLを突っ込んでいるので削除しておく
		m_CharaSpr = null;
		m_CharaThumSpr = null;
		m_CardStandSpr = null;
	}

	// 初期化
	public virtual void Init(bool hasChara, long _nowHP, long maxHP,Sprite charaSpr, Sprite charaThumSpr, GameObject atkEff, GameObject crtAtkEff, Sprite cardStandSpr = null, GameObject cardSkillEff = null) {
		// The portrait image shows the thumbnail sprite. charaSpr and cardStandSpr are only
		// stored.
		m_HasChara = hasChara;

		m_CharaSpr = charaSpr;
		m_CardStandSpr = cardStandSpr;
		m_charaImage.sprite = charaThumSpr;
		charaThumSpr = null;

		m_AttackEff = atkEff;
		m_CrtAttackEff = crtAtkEff;

		// The cut-in is instantiated as a fresh copy with no parent and is hidden straight away.
		if (cardSkillEff != null) {
			m_CardSkillEff = GameObject.Instantiate(cardSkillEff).GetComponent<CutInChild>();
			m_CardSkillEff.hide ();
		}

		m_nowHP = _nowHP;
		m_maxHP = maxHP;

		// The gauge is created only on the first Init. Later calls reuse it and only reset its
		// values.
		if (m_HpGauge == null) {
			GameObject hpGaugeObj = SingletonMonoBehaviour<BattleDataFactory>.Instance.CreateHPGauge(m_HpGaugeParentTrans, new Vector3(0, 0, 0));
			m_HpGauge = hpGaugeObj.GetComponent<BattleHPGauge>();
		}
		m_HpGauge.Init(NowHP, MaxHP);

		// ダンペン用
		m_damageCrackImage.gameObject.SetActive(false);

		// ダメージEFF生成
		m_damageEff = GameObject.Instantiate(m_damageEffPref);

		// Parented to this icon at the local origin with unit scale, and kept inactive until a hit
		// turns it on.
		Transform cachedTransform = m_damageEff.transform;
		cachedTransform.SetParent(transform);
		cachedTransform.localPosition = new Vector3(0, 0, 0);
		cachedTransform.localScale = new Vector3(1, 1, 1);
		m_damageEff.SetActive(false);

		// 回復グラスEFF生成
		m_HealGlassEff = GameObject.Instantiate(m_HealGlassEffPref);

		Transform cachedTransformHealGlass = m_HealGlassEff.transform;
		cachedTransformHealGlass.SetParent(transform);
		cachedTransformHealGlass.localPosition = new Vector3(0, 0, 0);
		cachedTransformHealGlass.localScale = new Vector3(1, 1, 1);
		m_HealGlassEff.SetActive(false);

		m_AliveState = BattleConfig.eTargetState.Alive;

		// Goes through SetHP, which clamps HP and updates the gauge, and derives the alive state
		// from HP. For example, 0 of 1000 gives Dead and a grey portrait.
		SetHPCalcState (m_nowHP);

		initLocalPos = transform.localPosition;
	}
		
	// 戦闘前に初期化する
	public virtual void Reset() {

		// Needs the gauge and damage effect that Init creates. It clears the crack, the effect and
		// the grey tint but leaves m_AliveState as it was.
		m_HpGauge.Init(NowHP, MaxHP);

		m_damageCrackImage.gameObject.SetActive(false);
		m_damageEff.SetActive(false);

		m_charaImage.color = new Color(1,1,1);
	}

	public void Show() {
		gameObject.SetActive(true);
	}

	public void Hide() {
		gameObject.SetActive(false);
	}

	// 攻撃演出
	public virtual void DirectingAttack(List<BattleChara> targets, List<long>[] damageList, uint[] target_states, uint criticalType, Action endCallback = null) {}

	// ダメージ演出
	public virtual void DirectingDamage(long damage, uint target_state, bool iconShakeFlag, Action endCallback) {
		// HP drops immediately through AddHP, so NowHP is already final while the animation plays,
		// and beforeHP keeps the start value for the gauge tween. For example, 800 HP with 300
		// damage gives NowHP 500 at once and a gauge tween from 800 to 500.
		long beforeHP = NowHP;
		AddHP(-damage);

		// ダメージ表示用
		DamagePopup damageObj = SingletonMonoBehaviour<BattleDataFactory>.Instance.CreateDamagePopup(transform, new Vector3(0, -60.0f, 0));
		damageObj.Init(damage, new Vector3(0, -60.0f, 0));
		damageObj.gameObject.SetActive(false);
		// The handle is stored so StopDirecting can cancel the coroutine. A second call overwrites
		// the handle of any earlier one.
		m_DirectingCorou = StartCoroutine(_DirectingDamage(damageObj, beforeHP, NowHP, target_state, iconShakeFlag, endCallback));
	}

	// ダメージ演出
	private IEnumerator _DirectingDamage(DamagePopup damagePopup, long beforeHP, long afterHP, uint target_state, bool iconShakeFlag, Action endCallback) {

		// Sequence: a 0.2 s pause, then the state, crack and tint are set, the effect and popup
		// are shown, a 0.3 s pause follows, then a 0.5 s gauge tween, and finally the HP commit,
		// cleanup and callback.
		yield return UtilBattle.CreateWaitForSeconds(0.20f);

		m_AliveState = (BattleConfig.eTargetState)target_state;

		// 死亡演出
		if (m_AliveState == BattleConfig.eTargetState.Dead) {
			SetActiveDamageCrack(false);
			m_charaImage.color = new Color(0.4f, 0.4f, 0.4f);
		} 
		else if(((float)NowHP/(float)MaxHP)<=0.25f){
			SetActiveDamageCrack(true);
		}

		m_damageEff.SetActive(true);

		if (iconShakeFlag) {
			shakeForDamage (0.4f);
		}

		damagePopup.gameObject.SetActive(true);
		yield return UtilBattle.CreateWaitForSeconds(0.3f);

		// HPゲージ
		yield return StartCoroutine(UtilBattle.ChangeValue((float)(beforeHP), (float)afterHP, 0.5f, (float val) => { m_HpGauge.SetValue(val); }));

		// Re-applies the clamped HP and reconciles the crack and tint with the passed state, so
		// the final look follows that state.
		SetHP(afterHP, target_state);

		m_damageEff.SetActive(false);

		// Snaps back to the resting position in case the shake left an offset.
		transform.localPosition = initLocalPos;
		GameObject.Destroy(damagePopup.gameObject);

		if (endCallback != null) {
			endCallback();
		}
	}

	// HP回復演出開始
	public virtual void DirectingRequestHeal(Hashtable requestHash, Action<Hashtable, Action> APIHeal, Action rejectHealCallback, Action endCallback = null) {
		m_DirectingCorou = StartCoroutine(_DirectingRequestHeal(requestHash, APIHeal, rejectHealCallback, endCallback));
	}

	// HP回復演出リクエスト送信演出
	protected virtual IEnumerator _DirectingRequestHeal(Hashtable requestHash, Action<Hashtable, Action> APIHeal, Action rejectHealCallback, Action endCallback) {
		// The base version only yields one frame and invokes none of the passed callbacks.
		yield return null;
	}


	// スキル演出
	// skillId : スキルID, targets : 対象者の情報, skillType : スキルタイプ, damageList : [0] = ダメージ, [1] = 超越ダメージ
	public virtual void DirectingSkill(List<BattleChara> targets, uint skillId, BattleConfig.eSkillType skillType, List<long>[] damageList, uint[] target_states, Action endCallback = null) {
		// The base class has no skill animation and completes at once through the callback.
		if (endCallback != null) { endCallback(); }
	}


	// 死亡ダメージ
	public virtual void DeadDamage(Action endCallback = null) {
		if (endCallback != null) { endCallback(); }
	}


	// 演出を中止
	public virtual void StopDirecting() {
		// Stopping the coroutine also skips its cleanup steps, so the damage effect, popup,
		// position and endCallback can stay as they were mid-sequence.
		if (m_DirectingCorou != null) {
			StopCoroutine(m_DirectingCorou);
		}
	}

	// ダメージクラック設定
	public void SetActiveDamageCrack(bool active) {
		m_damageCrackImage.gameObject.SetActive(active);
	}

	// スキルヒットEFF生成
	public void HitSkill() {
		SingletonMonoBehaviour<BattleDataFactory>.Instance.CreateSkillHitEff(transform, Vector3.zero);
	}
		
	/// <summary>
	/// Clamps the result to the range 0 to MaxHP but leaves the gauge and alive state alone. With
	/// MaxHP 1000, 900 + 300 gives 1000 and 100 − 300 gives 0. Returns the new HP.
	/// </summary>
	public long AddHP(long addHP) {
		long hp = NowHP;
			
		// 加算後の値を確認
		hp += addHP;
		if (hp <= 0) {
			// 0以下になる場合
			hp = 0;
		}
		else if (hp >= MaxHP) {
			// 　Max以上になる場合
			hp = MaxHP;
		}
		NowHP = hp;

		return NowHP;
	}

	// HP更新(演出なし)
	public virtual void SetHP(long hp, uint target_state) {
		// The alive state comes from the caller, not from HP, so a unit can be Dead with HP above
		// 0. The tint and crack follow that state.
		SetHP (hp);
		m_AliveState = (BattleConfig.eTargetState)target_state;
		if (m_AliveState == BattleConfig.eTargetState.Dead) {
			SetActiveDamageCrack(false);
			m_charaImage.color = new Color(0.4f, 0.4f, 0.4f);
		} else {
			m_charaImage.color = new Color(1,1,1);
			// ダンペン
			if((float)NowHP/(float)MaxHP > 0.25f){
				SetActiveDamageCrack(false);
			}
			else{
				SetActiveDamageCrack(true);
			}
		}
	}

	/// <summary>
	/// Same visual rules as SetHP(long, uint), but the state is inferred: Dead exactly when the
	/// stored HP is 0 or less.
	/// </summary>
	public virtual void SetHPCalcState (long hp)
	{
		SetHP (hp);
		if (NowHP <= 0) {
			m_AliveState = BattleConfig.eTargetState.Dead;
		} else {
			m_AliveState = BattleConfig.eTargetState.Alive;
		}
		if (m_AliveState == BattleConfig.eTargetState.Dead) {
			SetActiveDamageCrack (false);
			m_charaImage.color = new Color (0.4f, 0.4f, 0.4f);
		} else {
			m_charaImage.color = new Color (1, 1, 1);
			// ダンペン
			if ((float)NowHP / (float)MaxHP > 0.25f) {
				SetActiveDamageCrack (false);
			} else {
				SetActiveDamageCrack (true);
			}
		}
	}

	public virtual void SetHP(long hp) {

		// With MaxHP 0, for example before Init, the call returns at once and leaves HP and the
		// gauge unchanged.
		if (MaxHP == 0) {
			return;
		}

		// 加算後の値を確認
		if (hp <= 0)
			hp = 0;
		else if (hp >= MaxHP) {
			hp = MaxHP;
		}

		NowHP = hp;
		m_HpGauge.SetValue(NowHP);
	}

	/// <summary>
	/// Applies damage without animation. This path can only hide the crack, never show it, so
	/// dropping to a quarter or less leaves the crack as it was.
	/// </summary>
	public virtual void SetDamage(long damage)
	{
		AddHP(-damage);
		m_HpGauge.SetValue(NowHP); ;
		if((float)NowHP/(float)MaxHP > 0.25f){
			SetActiveDamageCrack(false);
		}
	}

	/// <summary>
	/// HPが0以下かどうかを返す
	/// </summary>
	public bool IsDead() {

		// Judged from HP alone, not from m_AliveState, so it can disagree with a state set through
		// SetHP(long, uint).
		if (NowHP <= 0) {
			return true;
		}
		return false;
	}

	// ダメージを受けた時に使うシェイクのON。シェイク時間を指定
	public void shakeForDamage(float shakeTime) {
		damageLocalShake.start (shakeTime);
	}

	// ルートのアルファ値を設定する
	public void ChangeRootAlpha(float alpha){
		m_RootCanvasGroup.alpha = alpha;
	}

	// アイコンの表示大きさを変更できるように準備しておく
	// m_OffsetRectTransのサイズを変更できるだけで、このクラスに記載する見た目や位置に関わるものはこのクラスにて操作がなされている
	public void SetIconScale(Vector3 iconScale){
		m_OffsetRectTrans.localScale = iconScale;
	}

	public void SetCardSkillEffect(GameObject iconSkillEff){
		Util.Attach (gameObject, iconSkillEff);
	}

	public GameObject GetAttackEffect(){
		return m_AttackEff;
	}

	public GameObject GetCrtAttackEffect(){
		return m_CrtAttackEff;
	}

	protected void SetElementIcon(int element_id)
	{
		// Builds the sprite name from a fixed prefix plus the card type name from SenkokuUtil,
		// then looks it up in the battle UI atlas.
		string cardTypeName = SenkokuUtil.GetCardTypeName(element_id);
		string spriteName = string.Format("btl_icon_tipe_{0}", cardTypeName);
		m_AttrIcon.sprite = m_BattleUIAtlas.GetSprite(spriteName);
	}

	public void SetInitPos(){
		// Restores the position recorded at the end of Init.
		transform.localPosition = initLocalPos;
	}
}
