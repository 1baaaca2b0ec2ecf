/*
 * Filters card ids by the army and element toggles the player picks. The toggle states live in
 * static arrays shared by every instance, so a choice outlasts the popup and Filtering can run
 * without opening it. Start builds one army button per army id plus an all button at index 0, then
 * either records the toggles' first states or restores the saved ones. Confirming with button 1
 * saves the toggles and passes the filtered list to the callback.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PopupCardFilter : FilterPopupBase
{
	[Header("--重視的軍勢按鈕管理")]
	[SerializeField]
	private MenuButtonGroup m_ArmyButtonGroup;

	[Header("--重視的屬性按鈕管理")]
	[SerializeField]
	private MenuButtonGroup m_ElementButtonGroup;

	[Header("--軍勢按鈕")]
	[SerializeField]
	private FilterButtonItem m_UnionButton;

	[Header("--軍勢按鈕父項")]
	[SerializeField]
	private Transform m_UnionButtonParent;

	private SwitchObject[] m_ArmySwitchObjs;
	private SwitchObject[] m_ElementSwitchObjs;

	private List<uint> m_EditCards;
	private System.Action<List<uint>> m_OnFiltered;

	/// <summary>
	/// Index 0 of each array is the all toggle. From index 1 on, army entries map to armyIds offset
	/// by one and element entries map to card types.
	/// </summary>
	private static bool[] s_ArmySwitchStatus;
	private static bool[] s_ElementSwitchStatus;

	private void Start()
	{
		if (m_ArmyButtonGroup != null)
		{
			m_ArmyButtonGroup.onClickEvent += OnClickArmy;
			for (int i = 0; i < armyIds.Length; ++i)
			{
				FilterButtonItem buttonItem = Instantiate(m_UnionButton, m_UnionButtonParent, true);
				buttonItem.Init(i + 1, armyName[i]);
			}
			// The template button itself becomes index 0, the all-army entry; the clones take
			// indices 1 to armyIds.Length.
			m_UnionButton.Init(0, GlobalText.GetText(GlobalTextID.COMMON_ALL_ARMY, string.Empty));
			m_ArmyButtonGroup.ResetChildReference();
			GetSwitchObjectComponents(m_ArmyButtonGroup, out m_ArmySwitchObjs);
		}

		if (m_ElementButtonGroup != null)
		{
			m_ElementButtonGroup.onClickEvent += OnClickElement;
			GetSwitchObjectComponents(m_ElementButtonGroup, out m_ElementSwitchObjs);
		}

		// On the first Start, the static arrays copy the toggles' current states. Later Starts
		// push the saved states onto the new toggles, so the toggle order must stay the same
		// between runs.
		if (s_ArmySwitchStatus == null && m_ArmySwitchObjs != null)
		{
			s_ArmySwitchStatus = new bool[m_ArmySwitchObjs.Length];
			s_ArmySwitchStatus = m_ArmySwitchObjs.Select((o) => o.isOn).ToArray();
		}
		else
		{
			for (int i = 0; i < m_ArmySwitchObjs.Length; ++i)
			{
				m_ArmySwitchObjs[i].isOn = s_ArmySwitchStatus[i];
			}
		}

		if (s_ElementSwitchStatus == null && m_ElementSwitchObjs != null)
		{
			s_ElementSwitchStatus = new bool[m_ElementSwitchObjs.Length];
			s_ElementSwitchStatus = m_ElementSwitchObjs.Select((o) => o.isOn).ToArray();
		}
		else
		{
			for (int i = 0; i < m_ElementSwitchObjs.Length; ++i)
			{
				m_ElementSwitchObjs[i].isOn = s_ElementSwitchStatus[i];
			}
		}
	}

	/// <summary>
	/// Resets to only the all toggle on. Element has four slots (all plus types 1 to 3), and army
	/// has armyIds.Length + 1 slots.
	/// </summary>
	public static void SetDefaultStatus()
	{
		s_ArmySwitchStatus = new bool[armyIds.Length + 1];
		s_ElementSwitchStatus = new bool[4];
		s_ArmySwitchStatus[0] = true;
		s_ElementSwitchStatus[0] = true;
	}

	/// <summary>
	/// Before any status exists, the input is returned unchanged. Otherwise a card is kept only if
	/// both its army and its element are enabled.
	/// </summary>
	public static List<uint> Filtering(List<uint> cardIDs)
	{
		if (s_ArmySwitchStatus == null || s_ElementSwitchStatus == null)
		{
			return cardIDs;
		}

		return cardIDs.Where(IsFitFilter).ToList();
	}

	public void Open(List<uint> cardIDs, System.Action<List<uint>> onFiltered)
	{
		Open(
			GlobalText.GetText(eTextFileId.Menu, "common_filter", string.Empty),
			() => { OnClickButton(0); });

		m_EditCards = cardIDs;
		m_OnFiltered = onFiltered;
	}

	protected override void OnClickButton(int num)
	{
		base.OnClickButton(num);

		if (num == 1)
		{
			SoundManager.PlaySE(2);
			SaveFilterData();
			var cards = Filtering(m_EditCards);
			if (m_OnFiltered != null)
			{
				m_OnFiltered(cards);
			}
		}
		else
		{
			SoundManager.PlaySE(3);
		}

		Close();
	}

	private static bool IsFitFilter(uint cardID)
	{
		var cardData = MasterBase<MasterCardData>.Get(cardID.ToString());
		uint armyID = MasterBase<MasterCharaData>.Get(cardData.CharaId.ToString()).UnionId;
		return IsContainEnableArmys(armyID) && IsContainEnableElements(cardData.CardType);
	}

	private static bool IsContainEnableArmys(uint armyID)
	{
		const bool kEnable = true;
		var temp = GetEnableArmyIds();
		if (temp.Count == 0) { return false; }
		// An enabled id of 100 also matches any army id of 100 or more. When no specific army is
		// enabled, no card passes.
		return temp.Any((id) => { return id == armyID || (id == 100 && armyID >= 100); }) == kEnable;
	}

	private static bool IsContainEnableElements(int type)
	{
		const bool kEnable = true;
		var temp = GetEnableElements();
		if (temp.Count == 0) { return false; }
		return temp.Any((e) => { return e == type; }) == kEnable;
	}

	private static List<uint> GetEnableArmyIds()
	{
		var enableArmyIds = new List<uint>();
		if (s_ArmySwitchStatus == null)
		{
			return enableArmyIds;
		}

		// Starts at 1, skipping the all toggle. Toggle i maps to armyIds[i - 1]; for example,
		// toggle 2 maps to the second army id.
		for (uint i = 1; i < s_ArmySwitchStatus.Length; ++i)
		{
			if (s_ArmySwitchStatus[i])
			{
				enableArmyIds.Add(armyIds[(i - 1)]);
			}
		}

		return enableArmyIds;
	}

	private static List<int> GetEnableElements()
	{
		var enableElements = new List<int>();

		if (s_ElementSwitchStatus == null)
		{
			return enableElements;
		}

		for (uint i = 1; i < s_ElementSwitchStatus.Length; ++i)
		{
			if (s_ElementSwitchStatus[i])
			{
				// Element toggle i stands for card type i, so toggle 3 keeps cards whose CardType
				// is 3.
				enableElements.Add((int)i);
			}
		}

		return enableElements;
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

	/// <summary>
	/// Copies the toggle states into the static arrays before filtering, so Filtering sees the
	/// choice just made.
	/// </summary>
	private void SaveFilterData()
	{
		for (uint i = 0; i < m_ArmySwitchObjs.Length; ++i)
		{
			s_ArmySwitchStatus[i] = m_ArmySwitchObjs[i].isOn;
		}

		for (uint i = 0; i < m_ElementSwitchObjs.Length; ++i)
		{
			s_ElementSwitchStatus[i] = m_ElementSwitchObjs[i].isOn;
		}
	}
}
