/*
 * Singleton factory that instantiates battle prefabs set in the inspector and places them under a
 * parent. Characters and HP gauges are reparented, given unit scale and positioned through
 * anchoredPosition3D, so those prefabs need a RectTransform. Effects, damage popups, reward items
 * and result items go through CreateObj instead. That path parents with UtilBattle.AttachObject
 * and sets localPosition. Each Create method returns the new instance or the component taken from
 * it.
 */
using UnityEngine;

public class BattleDataFactory : SingletonMonoBehaviour<BattleDataFactory> {
	[SerializeField, Header( "transform父項" )]
	private Transform fieldPlayerTrans;
	[SerializeField]
	private Transform fieldEnemyTrans;
	[SerializeField, Header( "生成用prefab" )]
	private GameObject playerCharaPref;
	[SerializeField]
	private GameObject enemyCharaPref;
	[SerializeField]
	private GameObject pvpEnemyCharaPref;
	[SerializeField]
	private GameObject hpGaugePref;
	[SerializeField]
	private GameObject m_BusholevelEffPref;
	[SerializeField]
	private GameObject m_MissonClearEffPref;
	[SerializeField]
	private GameObject m_WaveEndRewardEffPref;
	[SerializeField]
	private GameObject m_PlayerAttackCriticalEffPref;
	[SerializeField]
	protected DamagePopup m_DamagePopupPref;
	[SerializeField]
	private RewardItem m_RewardItemPref;
	[SerializeField]
	private BattleResultBushoItem m_ResultBushoItemPref;
	[SerializeField, Header("生成用prefab技能的特效")]
	private GameObject m_SkillHitEffPref;

	/// <summary>
	/// Selects which prefab CreateCharaObj clones.
	/// </summary>
	private enum eCharaType {
		Player,
		Enemy,
		PvPEnemy,
	}

	/// <summary>
	/// プレイヤーのキャラのオブジェクト生成のみ
	/// </summary>
	public BattlePlayer CreateBattlePlayerObj( Vector3 anchoredPosition3D ) {
		// Player characters go under fieldPlayerTrans, while both enemy kinds share
		// fieldEnemyTrans.
		return CreateCharaObj( fieldPlayerTrans, anchoredPosition3D, eCharaType.Player ).GetComponent<BattlePlayer>();
	}

	/// <summary>
	/// 敵側のキャラのオブジェクト生成のみ
	/// </summary>
	public BattleEnemy CreateBattleEnemyObj( Vector3 anchoredPosition3D ) {
		return CreateCharaObj( fieldEnemyTrans, anchoredPosition3D, eCharaType.Enemy ).GetComponent<BattleEnemy>();
	}

	/// <summary>
	/// PvPの敵側のキャラのオブジェクト生成のみ
	/// </summary>
	public BattlePvPEnemy CreateBattlePvPEnemyObj( Vector3 anchoredPosition3D ) {
		return CreateCharaObj( fieldEnemyTrans, anchoredPosition3D, eCharaType.PvPEnemy ).GetComponent<BattlePvPEnemy>();
	}

	/// <summary>
	/// キャラオブジェクト生成
	/// </summary>
	private GameObject CreateCharaObj( Transform parentTrans, Vector3 anchoredPosition3D, eCharaType charaType ) {
		// Each eCharaType value has its own prefab case, and a new value needs a case here as
		// well.
		GameObject obj = null;
		switch( charaType ) {
			case eCharaType.Player:
				obj = GameObject.Instantiate( playerCharaPref );
				break;
			case eCharaType.Enemy:
				obj = GameObject.Instantiate( enemyCharaPref );
				break;
			case eCharaType.PvPEnemy:
				obj = GameObject.Instantiate( pvpEnemyCharaPref );
				break;
			default:
				break;
		}
		Transform traObj = obj.transform;
		traObj.SetParent( parentTrans );
		// Unit scale is set after SetParent because reparenting keeps world scale by default,
		// which would change localScale under a scaled parent.
		traObj.localScale = Vector3.one; 
		// The as-cast yields null for a plain Transform, so the prefab must carry a RectTransform
		// for the position to be set.
		RectTransform rectTransObj = traObj as RectTransform; 
		rectTransObj.anchoredPosition3D = anchoredPosition3D;
		return obj;
	}

	/// <summary>
	/// キャラのHPゲージ生成
	/// </summary>
	public GameObject CreateHPGauge( Transform parentTrans, Vector3 anchoredPosition3D ) {
		GameObject gaugeObj = GameObject.Instantiate( hpGaugePref );

		Transform traGauge = gaugeObj.transform;
		traGauge.SetParent( parentTrans );
		traGauge.localScale = Vector3.one;
		traGauge.localScale = Vector3.one;
		RectTransform rectTransGauge = traGauge as RectTransform;
		rectTransGauge.anchoredPosition3D = anchoredPosition3D;

		return gaugeObj;
	}

	/// <summary>
	/// プレイヤーの攻撃のクリエフェクト生成
	/// </summary>
	public GameObject CreatePlayerAttackCriticalEff( Transform parentTrans, Vector3 localPosition ) {
		return CreateObj(m_PlayerAttackCriticalEffPref, parentTrans, localPosition );
	}

	/// <summary>
	/// 武将のレベルアップのエフェクト
	/// </summary>
	public GameObject CreateBushoLevelUpEff( Transform parentTrans, Vector3 localPosition ) {
		return CreateObj( m_BusholevelEffPref, parentTrans, localPosition );
	}

	/// <summary>
	/// ミッションクリアエフェクト
	/// </summary>
	public GameObject CreateMissonClearEff( Transform parentTrans, Vector3 localPosition ) {
		return CreateObj(m_MissonClearEffPref, parentTrans, localPosition );
	}

	/// <summary>
	/// ウェーブ終了時の報酬演出
	/// </summary>
	public GameObject CreateWaveEndRewardEff( Transform parentTrans, Vector3 localPosition ) {
		return CreateObj(m_WaveEndRewardEffPref, parentTrans, localPosition );
	}

	/// <summary>
	/// 技能が始まる時に出る演出
	/// </summary>
	public GameObject CreateSkillHitEff( Transform parentTrans, Vector3 localPosition ) {
		return CreateObj(m_SkillHitEffPref, parentTrans, localPosition);
	}

	/// <summary>
	/// オブジェクト生成
	/// </summary>
	private GameObject CreateObj( GameObject effPref, Transform parentTrans, Vector3 localPosition ) {
		GameObject efObj = GameObject.Instantiate(effPref);
		// localPosition is applied after attaching, so it is measured in parentTrans space.
		UtilBattle.AttachObject( efObj, parentTrans );
		efObj.transform.localPosition = localPosition;

		return efObj;
	}

	/// <summary>
	/// ダメージ表示生成
	/// </summary>
	public DamagePopup CreateDamagePopup( Transform parentTrans, Vector3 localPosition ) {
		// The prefab component's gameObject is cloned and the component is fetched again from the
		// clone, so the caller gets the copy rather than the prefab's own component.
		GameObject dmgObj = CreateObj( m_DamagePopupPref.gameObject, parentTrans, localPosition );
		return dmgObj.GetComponent<DamagePopup>();
	}

	public RewardItem CreateRewardItem( Transform parentTrans, Vector3 localPosition ) {
		GameObject itemObj = CreateObj( m_RewardItemPref.gameObject, parentTrans, localPosition );
		return itemObj.GetComponent<RewardItem>();
	}

	public BattleResultBushoItem CreateResultBushoItem( Transform parentTrans, Vector3 localPosition ) {
		GameObject itemObj = CreateObj( m_ResultBushoItemPref.gameObject, parentTrans, localPosition );
		return itemObj.GetComponent<BattleResultBushoItem>();
	}
}
