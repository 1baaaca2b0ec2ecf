/*
 * Plays the unit-skill cut-in: Initialize reads a hashtable and builds one character card per slot
 * in a grid, and the TimeLine coroutine slides the cards in. For each triggered skill it then
 * greys out the cards that are not taking part, brings the ones that are forward, shows the skill
 * name and plays a voice from one participant. A shared counter, moveCount, is decremented by one
 * callback that is passed to every card, and each stage waits frame by frame until the counter
 * reaches zero. FirstInitialize must run before Initialize, because it creates the card list and
 * the skill-name effect used later. After the last skill the end effect shows, the cards are
 * destroyed, the end callback fires and the cut-in hides.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// CutIn「ユニットスキル」
/// </summary>
public class BattleCutInUnitSkill : BattleCutInBase {

	const float CONST_DELAY_TIME = 0.2f;		// 終了ディレイ

	[SerializeField]
	private GridLayoutGroup m_GridLayout;		// キャラクターの並びをグリッドにして管理する
	[SerializeField]
	private CanvasGroup m_WhileOitGroup;		// 待機状態の時のグループ

	[Header("特效prefab")]
	// エフェクト
	[SerializeField]
	private GameObject m_EndEffPref;

	// コンポーネント
	[SerializeField]
	protected CutInUnitSkillCharaCard m_CutInCardPref;			// カットインカード部分 Unitスキルで使う
	[SerializeField]
	protected GameObject m_CutInSkillNamePref;					// 攻撃スキル名

	// ローカル変数
	private CutInChild m_CutInChild_Card;
	private GameObject m_ImpactEff;

	private GameObject m_EndEff;								// Won!!文字
	private List<Data_BattleUnitSkillDataList> m_UnitskillDataList;		// 発動したスキル情報
	private GameObject m_CutInSkillNameEff;					// CutIn 攻撃名
	uint[] mstCharaIdList;

	// メンバ変数
	private List<CutInUnitSkillCharaCard> m_UnitSkillCharaCardList;

	/// <summary>
	/// BattleCutIn初期化
	/// Unity的Start
	/// 初回１回のみ呼ばれる
	/// </summary>
	public override void FirstInitialize() {
		m_EndEff = Instantiate(m_EndEffPref);
		UtilBattle.AttachObject(m_EndEff, transform);
		m_EndEff.SetActive(false);
		m_UnitSkillCharaCardList = new List<CutInUnitSkillCharaCard>();
		m_CutInSkillNameEff = Instantiate(m_CutInSkillNamePref);
		UtilBattle.AttachObject(m_CutInSkillNameEff, transform);
		m_CutInSkillNameEff.SetActive(false);
		mstCharaIdList = new uint[0];
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize(Hashtable hash, System.Action endCallback = null) {
		// num is expected to be at least 1, and charaCardList, eyePosList and mstCharaIdList need
		// at least num entries, because each is indexed by slot.
		int num = (int)hash["num"];
		Sprite[] charaCardList = (Sprite[])hash["charaCardList"];
		m_UnitskillDataList = (List<Data_BattleUnitSkillDataList>)hash["unitskillDaraList"];
		float[] eyePosList = (float[])hash["eyePosList"];
		mstCharaIdList = (uint[])hash[ "mstCharaIdList" ];

		var size = new Vector2(0, 750);
		// Each cell's width is the 1334-wide row minus the spacing for every card, divided by the
		// number of cards; with num 4 and spacing.x 10 that gives (1334 - 40) / 4 = 323.5.
		size.x = (1334f - m_GridLayout.spacing.x * num) / num;
		m_GridLayout.cellSize = size;
		// Cards are built from the last slot down and the list is reversed afterwards, so list
		// index i ends up matching slot i and charaCardList[i].
		for (int i = num - 1; i >= 0; i--) {
			var cutInCard = Instantiate(m_CutInCardPref);

			var cardTrans = cutInCard.transform;
			cardTrans.SetParent(m_GridLayout.transform);
			cardTrans.localPosition = Vector3.zero;
			cardTrans.localScale = Vector3.one;

			// This centres the row on zero; with num 4 and width 323.5, slot 0 sits at -647 +
			// 161.75 = -485.25 and slot 3 at +485.25.
			cutInCard.SetPosition(new Vector3((-size.x * num / 2f) + size.x / 2 + size.x * i, 0, 0));		// 座標の設定
			cutInCard.SetMaskSize(size);
			cutInCard.SetChara(charaCardList[i], eyePosList[i]);

			m_UnitSkillCharaCardList.Add(cutInCard);
		}
		m_UnitSkillCharaCardList.Reverse();

		base.Initialize(hash, endCallback);
	}

	/// <summary>
	/// カットイン表示
	/// </summary>
	public override void disp() {
		base.disp();

		// The grid stays hidden until TimeLine has waited 0.3 seconds.
		m_GridLayout.gameObject.SetActive(false);
		m_EndEff.SetActive(false);
	}

	/// <summary>
	/// 非表示
	/// </summary>
	public override void hide() {
		base.hide();
	}

	/// <summary>
	/// UI化したカード削除
	/// </summary>
	void DestroyCardObj() {
		// Clearing the list after destroying the cards lets the next Initialize start from empty,
		// since Initialize only appends.
		for (int i = 0; i < m_UnitSkillCharaCardList.Count; i++) {
			Destroy(m_UnitSkillCharaCardList[i].gameObject);
		}
		m_UnitSkillCharaCardList.Clear();
	}

	/// <summary>
	/// CutIn演出タイムライン
	/// </summary>
	/// <returns></returns>
	protected override IEnumerator TimeLine() {

		// 演出開始してからレイアウトを表示するまで待つ
		yield return UtilBattle.CreateWaitForSeconds(0.3f);


		m_GridLayout.gameObject.SetActive(true);

		// 移動終了カウント用
		int moveCount = 0;
		// 移動終了コールバック
		System.Action EndMoveCharaList = () => {
			moveCount--;
		};

		// The counter is set before any MoveIn starts, and each card decrements it once when its
		// staggered move (0.05 seconds times its index) finishes.
		moveCount = m_UnitSkillCharaCardList.Count;
		for (int i = 0; i < m_UnitSkillCharaCardList.Count; i++) {
			m_UnitSkillCharaCardList[i].Init();
			m_UnitSkillCharaCardList[i].MoveIn(i, 0.05f * i, EndMoveCharaList);
		}
		// A do-while always yields at least one frame, even when the count is already zero.
		do {
			yield return null;
		} while (moveCount > 0);
		SoundManager.PlaySE((uint)BattleConfig.eSeNo.UnitSkillCardAllIn, false);

		yield return UtilBattle.CreateWaitForSeconds(0.03f);

		var skillName = m_CutInSkillNameEff.GetComponent<CutInChild>();
		// 発動したスキル一覧の数レイヤーの再生
		for (int skillCnt = 0; skillCnt < m_UnitskillDataList.Count; skillCnt++) {
			// 発動位置情報
			var posIdList = m_UnitskillDataList[skillCnt].position;

			var mst_unit_skill = MasterBase<MasterUnitSkillData>.Get( m_UnitskillDataList[ skillCnt ].mst_unit_skill_id.ToString() );
			// 参加キャラのClient上でのリストを作成
			var charaIdList = new List<uint>();

			// ボイスデータ
			BattleConfig.eBattleVoiceType unitSkillVoiceType;
			// A UnitVoiceType of 1 selects the attack voice; every other value selects the defend
			// voice.
			switch(mst_unit_skill.UnitVoiceType) {
				case 1:unitSkillVoiceType = BattleConfig.eBattleVoiceType.UnitSkill_Atk; break;
				default :	unitSkillVoiceType = BattleConfig.eBattleVoiceType.UnitSkill_Def; break;
			}


			// Every card calls back exactly once here, either when its fade ends or at once if it
			// is already in the requested colour.
			moveCount = m_UnitSkillCharaCardList.Count;
			for (int i = 0; i < m_UnitSkillCharaCardList.Count; i++) {
				// 参加していないカードは色を白黒に変える
				if (!posIdList.Contains(i)) {
					m_UnitSkillCharaCardList[i].FadeBlackColor(EndMoveCharaList);
				}
				// 参加キャラは色を元に戻す
				else {
					m_UnitSkillCharaCardList[i].FadeWhiteColor(EndMoveCharaList);
					// 参加キャラのClient上でのID取得
					charaIdList.Add(mstCharaIdList[i]);
				}
			}


			// The voice character is picked at random among the participants, because the integer
			// Random.Range excludes its upper bound.
			uint voiceCharaId = charaIdList[UnityEngine.Random.Range(0, charaIdList.Count)];
			do {
				yield return null;
			} while (moveCount > 0);

			// Only the participating cards run Move2, so the counter is reset to the number of
			// participants.
			moveCount = posIdList.Count;
			for (int i = 0; i < posIdList.Count; i++) {
				m_UnitSkillCharaCardList[posIdList[i]].Move2(EndMoveCharaList);
			}

			skillName.Message = mst_unit_skill.UnitSkillName;
			skillName.Message2 = mst_unit_skill.UnitSkillInfo;
			// Turning the effect off and then on again restarts it for each skill, even though it
			// is already active from the previous one.
			m_CutInSkillNameEff.SetActive(false);
			m_CutInSkillNameEff.SetActive(true);
			SoundManager.PlaySE((uint)BattleConfig.eSeNo.UnitSkillDispSkillName, false);

			UtilBattle.PlayVoice(unitSkillVoiceType, voiceCharaId);

			do {
				yield return null;
			} while (moveCount > 0);

			// The end effect appears only after the last skill's participant moves have finished.
			if (skillCnt == m_UnitskillDataList.Count - 1) {
				// 全部終了したらウィンエフェクト再生
				m_EndEff.SetActive(true);
			}
		}

		yield return UtilBattle.CreateWaitForSeconds(0.3f);

		m_GridLayout.gameObject.SetActive(false);
		m_CutInSkillNameEff.SetActive(false);

		// タイトルバックにチェンする前のラスト終演ディレイ
		yield return UtilBattle.CreateWaitForSeconds(0.1f);

		// The cards are destroyed before the end callback runs, and hide follows only after a
		// further CONST_DELAY_TIME.
		DestroyCardObj();

		// 演出終了コールバック
		if (m_endCallback != null) {
			m_endCallback();
		}
		// 終了ディレイ
		yield return UtilBattle.CreateWaitForSeconds(CONST_DELAY_TIME);


		// 終わったので非表示にする
		hide();
	}
};
