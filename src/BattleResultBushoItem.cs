/*
 * Animates one officer's experience gain on the battle result screen. Initialize turns the
 * cumulative exp from the result info into exp within the current level, using master level data
 * for the card's rarity. It also fills the texts, the card thumbnail and the gauge, and creates a
 * level-up effect when the level will rise. The caller then calls UpdateResult every frame until
 * it returns false; each call moves part of the gain into the gauge, and on overflow
 * UpdateNextLevel raises the shown level and resets the gauge range. DispLastData applies all
 * remaining exp at once for skipping.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

//武将経験値獲得用リザルトアイテム
public class BattleResultBushoItem : MonoBehaviour
{
	private const string TXT_KEY_PLUS_LV = "result_busho_plus_lv";

	private const string TXT_KEY_CAMMAFORMAT = "result_reward_cammaformat";
	private const string TXT_ID_EXP_FORMAT = "result_busho_exp_format";			//!< 経験値アイテムの所持状況フォーマット文字列

	//Lvが100を超えているときのPos
	private const float NOWLV_100OVER_POS_ARROW_X = -68;
	private const float NOWLV_100OVER_POS_AFTERLV_X = 23;
	private const float NOWLV_100OVER_POS_PLUSLV_X = 133;
	private const float AFTERLV_100OVER_POS_AFTERLV_X = 6;
	private const float AFTERLV_100OVER_POS_PLUSLV_X = 114;

	[SerializeField]
	private Text m_BushoNameText;
	[SerializeField]
	private Text m_BeforeLvText;
	[SerializeField]
	private Image m_ArrowImage;
	[SerializeField]
	private Text m_AfterLvText;
	[SerializeField]
	private Text m_PlusLvText;
	[SerializeField]
	private Text m_GetExpText;
	[SerializeField]
	private Text m_ExpGaugeText;
	[SerializeField]
	private TestGauge m_ExpGauge;
	[SerializeField]
	private BattleCardThum CardItemPref;
	[SerializeField]
	private Transform CardParent;

	// 親が外部から入ってくるのでシリアライズしない
	private uint m_GetExp;
	/// <summary>
	/// Exp within the current level, from 0 up to m_MaxExp.
	/// </summary>
	private uint m_NowExp;
	/// <summary>
	/// Exp span from the current level to the next, or the span of the last level once the max is
	/// reached.
	/// </summary>
	private uint m_MaxExp;
	private TestGauge m_ActiveExpGauge;

	protected GameObject m_BusholevelEff = null;	//!< 中身

	private uint m_NowLv;
	/// <summary>
	/// Levels gained so far, shown in the plus-level text.
	/// </summary>
	private uint m_AddLv;
	private uint m_MaxLv;
	private int m_CardRare;
	
	private  BattleCardThum CardItem;

	/// <summary>
	/// Exp added per second, chosen so the whole gain takes BattleConfig.s_READONLY_UP_EXP_TIME
	/// seconds; for example, 600 exp over 2 gives 300 per second.
	/// </summary>
	float m_fTimeAddExp;

	private static readonly string[] TXT_KEYS = new string[]
	{
		"status_lvl2"
		,"status_exp"
	};

	[Header("--外部文件")]
	[SerializeField]
	private Text[] m_Texts;
	[Header("設置特效用的父物件")]
	[SerializeField]
	private Transform	m_ExpGuageTrans;

	public void Initialize(string name,
		uint mstCardId,
		int cardRare,
		int cardType, 
		Data_BTResult_MilitaryInfo info,
		Sprite thumSpr)
	{
		m_GetExp = info.exp;
		m_NowLv = info.beforeLevel;
		m_AddLv = 0;
		m_MaxLv = info.maxLevel;
		m_CardRare = cardRare;

		// At the max level the gauge is shown full. For example, totals of 9000 at the max and
		// 8000 one level below give 1000/1000, with "-" shown for the next value.
		if (m_NowLv == m_MaxLv)
		{
			m_NowExp = m_MaxExp = GetLevelTotalExp(m_NowLv) - GetLevelTotalExp(m_NowLv - 1);
			m_fTimeAddExp = 0.0f;
			m_ExpGaugeText.text = string.Format(GlobalText.GetText(TXT_ID_EXP_FORMAT), m_NowExp, "-"); ;
		}
		else
		{
			uint nowTotalExp = GetLevelTotalExp(m_NowLv);
			uint nextTotalExp = GetLevelTotalExp(m_NowLv + 1);

			m_MaxExp = nextTotalExp - nowTotalExp;

			// Converts cumulative exp to exp within the level: a level total of 5000 and beforeExp
			// of 5300 start the gauge at 300.
			m_NowExp = info.beforeExp - nowTotalExp;

			m_fTimeAddExp = (float)m_GetExp / BattleConfig.s_READONLY_UP_EXP_TIME;
		}
		// 経験値を表示する
		m_GetExpText.text = "+" + string.Format(GlobalText.GetText(TXT_KEY_CAMMAFORMAT), m_GetExp);
		m_BushoNameText.text = name;

		m_BeforeLvText.text = m_NowLv.ToString();

		//経験値ゲージ
		m_ActiveExpGauge = m_ExpGauge;

		m_ArrowImage.gameObject.SetActive(false);
		m_AfterLvText.gameObject.SetActive(false);
		m_PlusLvText.gameObject.SetActive(false);

		// レベルが100以上の場合は位置をずらします
		if(m_NowLv >= 100 )
		{
			m_ArrowImage.transform.localPosition = new Vector3(NOWLV_100OVER_POS_ARROW_X, m_ArrowImage.transform.localPosition.y, m_ArrowImage.transform.localPosition.z);
			m_AfterLvText.transform.localPosition = new Vector3(NOWLV_100OVER_POS_AFTERLV_X, m_AfterLvText.transform.localPosition.y, m_AfterLvText.transform.localPosition.z);
			m_PlusLvText.transform.localPosition = new Vector3(NOWLV_100OVER_POS_PLUSLV_X, m_PlusLvText.transform.localPosition.y, m_PlusLvText.transform.localPosition.z);
		}
		// 強化EFFの生成　武将がLVUPするなら付ける
		if( m_NowLv < info.afterLevel )
		{
			m_BusholevelEff = SingletonMonoBehaviour<BattleDataFactory>.Instance.CreateBushoLevelUpEff(m_ExpGuageTrans, Vector3.zero);
			m_BusholevelEff.SetActive(false);
		}

		CardItem = Instantiate(CardItemPref);
		Util.Attach(CardParent, CardItem.transform);
		CardItem.Init(thumSpr, false,cardType, mstCardId, 0, 0, null, 1);
		
		m_ActiveExpGauge.Init((float)m_NowExp, (float)m_MaxExp);


		// 外部から来るTEXTデータを反映させる
		int cnt = TXT_KEYS.Length;
		// m_Texts needs at least as many entries as TXT_KEYS, in the same order.
		for (int k = 0; k < cnt; k++)
		{
			m_Texts[k].text = GlobalText.GetText(TXT_KEYS[k]);
		}
	}

	/// <summary>
	/// Returns true while more frames are needed; at the max level it returns false at once.
	/// </summary>
	public bool UpdateResult()
	{
		if (m_NowLv == m_MaxLv)
		{
			return false;
		}


		// Per-frame share of the per-second rate. A truncated zero is raised to 1 so the gain
		// always finishes; for example, a rate of 30 at 0.016 s gives 0.48, which becomes 1.
		uint addExp = (uint)(m_fTimeAddExp * Time.deltaTime);
		if (addExp == 0)
		{
			addExp = 1;
		}
		if (m_GetExp >= addExp)
		{
			m_NowExp += addExp;
			m_GetExp -= addExp;
		}
		else
		{
			m_NowExp += m_GetExp;
			m_GetExp = 0;
		}

		UpdateExpGuage();

		// On overflow this returns true even if no exp remains, so the leftover is carried into
		// the new level first.
		if (m_NowExp >= m_MaxExp)
		{
			// 報酬内容(人物Lvアップ時)：人物Lvアップ.mp3
			SoundManager.PlaySE((uint)BattleConfig.eSeNo.CardLvUp);
			m_BusholevelEff.SetActive(true);

			UpdateNextLevel();

			UpdateExpGuage();
		}
		else if (m_GetExp <= 0)
		{
			UpdateExpGuage();
			return false;
		}


		return true;
	}

	//スキップ時用最終データを表示させる
	public void DispLastData()
	{
		m_NowExp += m_GetExp;
		m_GetExp = 0;

		// Repeats level-ups while the gauge is full, stopping at the max level.
		while ( (m_NowExp >= m_MaxExp) && ( m_NowLv != m_MaxLv) )
		{
			m_BusholevelEff.SetActive( true );

			UpdateNextLevel();
		}

		UpdateExpGuage();
	}


	/// <summary>
	/// Carries the overflow into the next level, bumps the shown level and plus count, reveals the
	/// after-level texts and recomputes the gauge range.
	/// </summary>
	void UpdateNextLevel()
	{
		//超過した分の経験値を減らしてレベルを＋し、ゲージのタイプを変更する
		m_NowExp -= m_MaxExp;
		m_NowLv += 1;	//表示レベルを増やす
		m_AfterLvText.text = (m_NowLv).ToString();
		m_PlusLvText.text = string.Format(GlobalText.GetText(TXT_KEY_PLUS_LV), ++m_AddLv);

		// レベルが100以上の場合は位置をずらします
		if( m_NowLv == 100 )
		{
			m_AfterLvText.transform.localPosition = new Vector3(AFTERLV_100OVER_POS_AFTERLV_X, m_AfterLvText.transform.localPosition.y, m_AfterLvText.transform.localPosition.z);
			m_PlusLvText.transform.localPosition = new Vector3(AFTERLV_100OVER_POS_PLUSLV_X, m_PlusLvText.transform.localPosition.y, m_PlusLvText.transform.localPosition.z);
		}

		m_ArrowImage.gameObject.SetActive(true);
		m_AfterLvText.gameObject.SetActive(true);
		m_PlusLvText.gameObject.SetActive(true);

		// Reaching the max pins both values to the last level's span, so any leftover exp is
		// dropped.
		if (m_NowLv == m_MaxLv)
		{
			m_NowExp = m_MaxExp = GetLevelTotalExp(m_MaxLv) - GetLevelTotalExp(m_NowLv - 1);
		}
		else
		{
			uint nowTotalExp = GetLevelTotalExp(m_NowLv);
			uint nextTotalExp = GetLevelTotalExp(m_NowLv + 1);
			m_MaxExp = nextTotalExp - nowTotalExp;
		}
		m_ActiveExpGauge.Init((float)m_NowExp, (float)m_MaxExp);
	}

	//!	経過量をゲージに反映
	void UpdateExpGuage()
	{
		m_ActiveExpGauge.SetValue((float)m_NowExp);

		if (m_NowLv == m_MaxLv)
		{
			m_ExpGaugeText.text = string.Format(GlobalText.GetText(TXT_ID_EXP_FORMAT), m_NowExp, "-"); ;
		}
		else
		{
			m_ExpGaugeText.text = string.Format(GlobalText.GetText(TXT_ID_EXP_FORMAT), m_NowExp, m_MaxExp); ;
		}
	}

	//その人物の全必要レベルを返します。
	private uint GetLevelTotalExp(uint level)
	{
		List<MasterCardLevelData> all = MasterBase<MasterCardLevelData>.ToList();
		MasterCardLevelData masterData = all.Find(x => ((int)x.CardRare == m_CardRare && x.CardLevel == level));
		if( masterData != null )
		{
			return masterData.TotalExp;
		}
		return 0;
	}
}
