/*
 * Keeps the main-menu header in sync with Global: level and experience progress, the BP and
 * additional-BP gauges with their text, the BP timer, gacha points and stones. Start subscribes to
 * the user-data and stone update events, and OnDestroy removes them. Update refreshes the timer
 * every frame and eases a gauge over 0.5 s whenever its BP value differs from the cached one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuHeader : MonoBehaviour
{
	[SerializeField]
	private Text m_Levellbl;

	[SerializeField]
	private Image m_ExpFill;

	[SerializeField]
	private Text m_ExpLbl;

	[SerializeField]
	private UIGauge m_BpGauge;

	[SerializeField]
	private UIGauge m_ExBpGauge;

	[SerializeField]
	private Text m_Bplbl1;

	[SerializeField]
	private Text m_Bplbl2;

	[SerializeField]
	private Text m_BpTimelbl;

	[SerializeField]
	private Text m_GachaPointlbl;

	[SerializeField]
	private Text m_StoneItemLbl;

	/// <summary>
	/// Last BP values shown; Update compares against them to start an easing. OnUpdateUserData
	/// resets them after setting the gauges directly, so no easing follows.
	/// </summary>
	private int m_BP;

	private int m_ExBP;

	private const string PERSENT_FORMAT = "%";

	private void Start()
	{
		Global.onUserDataUpdate += OnUpdateUserData;
		Global.onStoneCountUpdate += OnUpdateStoneCount;
	}

	private void OnDestroy()
	{
		Global.onUserDataUpdate -= OnUpdateUserData;
		Global.onStoneCountUpdate -= OnUpdateStoneCount;
	}

	private void Update()
	{
		if (!Global.isEmptyUserData)
		{
			m_BpTimelbl.text = CommonUI.GetBPTimeText();
			if (m_BP != Global.UserBp)
			{
				// The text shows BP plus additional BP over max BP, while the gauge uses base BP
				// alone.
				CommonUI.SetBpText(Global.UserBp + Global.UserAdditionalBp, Global.UserMaxBp, m_Bplbl1, m_Bplbl2);
				float to = (float)Global.UserBp / (float)Global.UserMaxBp;
				float from = m_BpGauge.amount;
				StartCoroutine(Easing.RateTimeEasing(0.5f, Easing.Type.OutQuad, delegate(float r)
				{
					m_BpGauge.amount = Mathf.Lerp(from, to, r);
				}));
				m_BP = Global.UserBp;
			}
			if (m_ExBP != Global.UserAdditionalBp)
			{
				CommonUI.SetBpText(Global.UserBp + Global.UserAdditionalBp, Global.UserMaxBp, m_Bplbl1, m_Bplbl2);
				float to2 = (float)Global.UserAdditionalBp / (float)Global.UserMaxAdditionalBp;
				float from2 = m_ExBpGauge.amount;
				StartCoroutine(Easing.RateTimeEasing(0.5f, Easing.Type.OutQuad, delegate(float r)
				{
					m_ExBpGauge.amount = Mathf.Lerp(from2, to2, r);
				}));
				m_ExBP = Global.UserAdditionalBp;
			}
		}
	}

	public void OnUpdateUserData()
	{
		m_Levellbl.text = Global.UserLevel.ToString();
		// At max level, progress runs from the previous level's total to the current one.
		// Otherwise, with totals of 1000 for level 5 and 1500 for level 6, 1249 exp gives 49.8,
		// shown as "49%" after flooring.
		if (Global.UserLevel == Global.UserMaxLevel)
		{
			double percent = ((double)Global.UserExp - (double)GetTotalExp(Global.UserLevel - 1)) / ((double)GetTotalExp(Global.UserLevel) - (double)GetTotalExp(Global.UserLevel - 1)) * 100.0;
			double flooredPercent = System.Math.Floor(percent);
			m_ExpFill.fillAmount = ((float)Global.UserExp - (float)GetTotalExp(Global.UserLevel - 1)) / ((float)GetTotalExp(Global.UserLevel) - (float)GetTotalExp(Global.UserLevel - 1));
			m_ExpLbl.text = flooredPercent.ToString() + PERSENT_FORMAT;
		}
		else
		{
			double percent = ((double)Global.UserExp - (double)GetTotalExp(Global.UserLevel)) / ((double)GetTotalExp(Global.UserLevel + 1) - (double)GetTotalExp(Global.UserLevel)) * 100.0;
			double flooredPercent = System.Math.Floor(percent);
			m_ExpFill.fillAmount = ((float)Global.UserExp - (float)GetTotalExp(Global.UserLevel)) / ((float)GetTotalExp(Global.UserLevel + 1) - (float)GetTotalExp(Global.UserLevel));
			m_ExpLbl.text = flooredPercent.ToString() + PERSENT_FORMAT;
		}
		m_BP = Global.UserBp;
		m_BpGauge.amount = (float)Global.UserBp / (float)Global.UserMaxBp;
		m_ExBP = Global.UserAdditionalBp;
		m_ExBpGauge.amount = (float)Global.UserAdditionalBp / (float)Global.UserMaxAdditionalBp;
		CommonUI.SetBpText(Global.UserBp + Global.UserAdditionalBp, Global.UserMaxBp, m_Bplbl1, m_Bplbl2);
	}

	public void OnUpdateStoneCount()
	{
		// The #,0 format adds the current culture's group separators and shows no decimals.
		m_StoneItemLbl.text = Global.TotalStoneCount.ToString("#,0");
	}

	public void HeaderItemUpdate()
	{
		m_GachaPointlbl.text = Global.GachaPointCount.ToString("#,0");
	}

	/// <summary>
	/// Looks up the cumulative experience for a level in the master data. Returns 0 when the list
	/// or the level entry is missing.
	/// </summary>
	private uint GetTotalExp(uint level)
	{
		List<MasterUserLevelData> list = MasterBase<MasterUserLevelData>.ToList();
		if (list != null)
		{
			MasterUserLevelData masterUserLevelData = list.Find((MasterUserLevelData x) => x.UserLevel == level);
			if (masterUserLevelData != null)
			{
				return masterUserLevelData.TotalExp;
			}
		}
		return 0u;
	}
}
