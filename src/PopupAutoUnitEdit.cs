/*
 * Auto team-building popup. The player toggles preferred armies and elements, and confirming picks
 * the five highest-ranked cards from the user's card list, ranked by score plus bonuses for
 * matching those choices, then hands the list to the caller. Every button close copies the toggle
 * states into static arrays, and Start restores them, so the choices carry over to the next
 * instance. Start clones one army button per armyIds entry and reuses the template as the
 * all-armies button at index 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PopupAutoUnitEdit : FilterPopupBase
{
	private const string TITLE = "popup_autoedit_title";

	[HeaderAttribute("--重視的軍勢按鈕管理")]
	[SerializeField]
	private MenuButtonGroup m_ArmyButtonGroup;

	[HeaderAttribute("--重視的屬性按鈕管理")]
	[SerializeField]
	private MenuButtonGroup m_ElementButtonGroup;

	[HeaderAttribute("--軍勢按鈕")]
	[SerializeField]
	private FilterButtonItem m_UnionButton;

	[HeaderAttribute("--軍勢按鈕父項")]
	[SerializeField]
	private Transform m_UnionButtonParent;

	private SwitchObject[] m_ArmySwitchObjs;
	private SwitchObject[] m_ElementSwitchObjs;

	private Action<List<Data_CardParam>> m_OnEditChange;

	/// <summary>
	/// Shared by all instances. Start allocates all-false arrays sized to the switch count the
	/// first time and restores from them afterwards.
	/// </summary>
	private static bool[] s_ArmySwitchStatus;
	private static bool[] s_ElementSwitchStatus;

	private void Start()
	{
		m_ArmyButtonGroup.onClickEvent += OnClickArmy;
		m_ElementButtonGroup.onClickEvent += OnClickElement;

		for (int i = 0; i < armyIds.Length; i++)
		{
			// Clones are numbered 1 to n, one past their armyIds index; the template keeps 0.
			var mb = Instantiate(m_UnionButton, m_UnionButtonParent, true);
			mb.Init(i + 1, armyName[i]);
		}

		m_UnionButton.Init(0, GlobalText.GetText(GlobalTextID.COMMON_ALL_ARMY));

		m_ArmyButtonGroup.ResetChildReference();

		GetSwitchObjectComponents(m_ArmyButtonGroup, out m_ArmySwitchObjs);
		GetSwitchObjectComponents(m_ElementButtonGroup, out m_ElementSwitchObjs);

		if (s_ArmySwitchStatus == null)
		{
			s_ArmySwitchStatus = new bool[m_ArmySwitchObjs.Length];
		}
		else
		{
			// Restoring expects the saved array to be at least as long as the current switch list.
			for (int i = 0; i < m_ArmySwitchObjs.Length; i++)
			{
				m_ArmySwitchObjs[i].isOn = s_ArmySwitchStatus[i];
			}
		}

		if (s_ElementSwitchStatus == null)
		{
			s_ElementSwitchStatus = new bool[m_ElementSwitchObjs.Length];
		}
		else
		{
			for (int i = 0; i < m_ElementSwitchObjs.Length; i++)
			{
				m_ElementSwitchObjs[i].isOn = s_ElementSwitchStatus[i];
			}
		}
	}

	public void Open(Action<List<Data_CardParam>> onEditChange)
	{
		Open(GlobalText.GetText(TITLE), () => { OnClickButton(0); });

		m_OnEditChange = onEditChange;
	}

	protected override void OnClickButton(int num)
	{
		base.OnClickButton(num);

		// Button 1 confirms and builds the team, and any other number only closes; both paths save
		// the toggle states.
		if (num == 1)
		{
			SoundManager.PlaySE(2);

			Edit();
		}
		else
		{
			SoundManager.PlaySE(3);
		}

		s_ArmySwitchStatus = m_ArmySwitchObjs.Select(o => o.isOn).ToArray();
		s_ElementSwitchStatus = m_ElementSwitchObjs.Select(o => o.isOn).ToArray();

		Close();
	}

	private void Edit()
	{
		Data_CardParam[] sortList = Global.userCardList.ToArray();
		// Comparing b minus a sorts by descending priority.
		Array.Sort
		(
			sortList,
			(a, b) => { return GetSortPriorityValue(b) - GetSortPriorityValue(a); }
		);

		var newList = new List<Data_CardParam>();

		const int MEMBER_LIMIT = 5;
		int setCount = Mathf.Min(MEMBER_LIMIT, sortList.Length);
		for (int i = 0; i < setCount; i++)
		{
			newList.Add(sortList[i]);
		}

		// Pads with default cards up to five, so three owned cards produce two empty entries.
		int shortfall = MEMBER_LIMIT - newList.Count;
		for (int i = 0; i < shortfall; i++)
		{
			newList.Add(new Data_CardParam());
		}

		if (m_OnEditChange != null)
		{
			m_OnEditChange(newList);
		}
	}

	private int GetSortPriorityValue(Data_CardParam param)
	{
		// An army match adds 20,000,000 and an element match adds 10,000,000 on top of TotalScore.
		// A score of 5000 with both matches gives 30,005,000, so the bonuses outrank score alone
		// while scores stay under 10,000,000.
		const int COMMON_POINT = 10000000;
		int value = param.TotalScore;

		MasterCardData mstCard = MasterBase<MasterCardData>.Get(param.MstCardId.ToString());
		MasterCharaData mstChara = MasterBase<MasterCharaData>.Get(mstCard.CharaId.ToString());

		if (IsContainEnableArmys(mstChara.UnionId))
		{
			value += COMMON_POINT * 2;
		}

		if (GetEnableElements().Any(e => e == mstCard.CardType))
		{
			value += COMMON_POINT;
		}

		return value;
	}

	private bool IsContainEnableArmys(uint armyID)
	{
		const bool RESULT = true;
		// Id 100 works as a group: when it is switched on, any army id of 100 or more matches.
		return GetEnableArmyIds().Any(id => (id == armyID || (id == 100u && armyID >= 100u))) == RESULT;
	}

	private List<uint> GetEnableArmyIds()
	{
		var result = new List<uint>();
		// Switch 0 is the all-armies button and is skipped; switch i maps to armyIds[i - 1].
		for (uint i = 1; i < m_ArmySwitchObjs.Length; i++)
		{
			if (m_ArmySwitchObjs[i].isOn)
			{
				result.Add(armyIds[i - 1]);
			}
		}

		return result;
	}

	private List<int> GetEnableElements()
	{
		var result = new List<int>();
		// The switch index itself is the element value compared with CardType, and switch 0 is
		// skipped.
		for (uint i = 1; i < m_ElementSwitchObjs.Length; i++)
		{
			if (m_ElementSwitchObjs[i].isOn)
			{
				result.Add((int)i);
			}
		}

		return result;
	}

	private void OnClickArmy(int num)
	{
		SoundManager.PlaySE(1);

        OnSwitchButtons(m_ArmySwitchObjs, num);
	}

	private void OnClickElement(int num)
	{
		SoundManager.PlaySE(1);

        OnSwitchButtons(m_ElementSwitchObjs, num);
	}
}
