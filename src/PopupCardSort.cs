/*
 * Picks a sort key for a card list and returns a sorted copy. The chosen key is static, so it
 * persists across openings and Sort can run without the popup. Pressing a key button stores that
 * key, marks its toggle, sorts the cards and hands the result to the callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupCardSort : PopupBase
{
	private enum eTag
	{
		Rarity = 0,
		Lv,
		Friendship,
		HP,
		ATK,
		DEF,
		SPD,
		GetOrder,
		Busho
	}

	private SwitchObject[] m_SwitchObjs;

	private List<Data_CardParam> m_EditCards;
	private System.Action<List<Data_CardParam>> m_OnSorted;

	private static eTag s_NowTag = eTag.Rarity;

	// 起始
	private void Start()
	{
		GetSwitchObjectComponents(buttonGroup, out m_SwitchObjs);
		for (int i = 0; i < m_SwitchObjs.Length; ++i)
		{
			m_SwitchObjs[i].isOn = i == (int)s_NowTag;
			// Disables the button on each toggle's first on-state object, so the selected key's
			// on-state button takes no clicks.
			m_SwitchObjs[i].GetOnObjects()[0].GetComponent<Button>().enabled = false;
		}
	}

	public static void SetDefaultStatus()
	{
		s_NowTag = eTag.Rarity;
	}

	public static List<Data_CardParam> Sort(List<Data_CardParam> cards)
	{
		var sorted = new List<Data_CardParam>(cards);
		sorted.Sort(CompareCardOrder);

		return sorted;
	}

	public void Open(List<Data_CardParam> editCards, System.Action<List<Data_CardParam>> onSorted)
	{
		Open(
			GlobalText.GetText(eTextFileId.Menu, "common_sort", string.Empty),
			ClosePopup);

		m_EditCards = editCards;
		m_OnSorted = onSorted;
	}

	protected override void OnClickButton(int num)
	{
		base.OnClickButton(num);

		SoundManager.PlaySE(2);

		s_NowTag = (eTag)num;
		for (int i = 0; i < m_SwitchObjs.Length; ++i)
		{
			m_SwitchObjs[i].isOn = (i == num);
		}

		var cards = Sort(m_EditCards);
		if (m_OnSorted != null)
		{
			m_OnSorted(cards);
		}

		Close();
	}

	// 關閉彈出視窗
	public void ClosePopup()
	{
		SoundManager.PlaySE(6);
		Close();
	}

	private static int CompareCardOrder(Data_CardParam a, Data_CardParam b)
	{
		int result = 0;

		if (s_NowTag == eTag.GetOrder)
		{
			// Later getTime sorts first: b minus a is positive when b is newer, which puts b
			// ahead.
			result = (int)(b.getTime - a.getTime).TotalSeconds;
		}
		else
		{
			// Larger values come first. For example, levels 10 and 5 give 10 - 5 = 5, which places
			// the level 10 card ahead.
			result = GetCardOrderValue(b) - GetCardOrderValue(a);
		}

		if (result == 0)
		{
			// Ties fall back to ascending master card id.
			result = (int)(a.MstCardId - b.MstCardId);
		}

		return result;
	}

	private static int GetCardOrderValue(Data_CardParam card)
	{
		switch (s_NowTag)
		{
			case eTag.Rarity:
				return MasterBase<MasterCardData>.Get(card.MstCardId.ToString()).CardRare;
			case eTag.Lv:
				return card.Level;
			case eTag.Friendship:
				return Mathf.FloorToInt(card.PersonalValueTotal);
			case eTag.HP:
				return card.Hp;
			case eTag.ATK:
				return card.Atk;
			case eTag.DEF:
				return card.Def;
			case eTag.SPD:
				return card.Spd;
			case eTag.Busho:
				// Negated so the larger-first rule gives ascending card ids.
				return -(int)card.MstCardId;

			default:
				Debug.LogError("nothing tag");
				return 0;
		}
	}

	// 取得切換物件元件們
	private void GetSwitchObjectComponents(MenuButtonGroup group, out SwitchObject[] switchObjs)
	{
		switchObjs = group.GetComponentsInChildren<SwitchObject>();
	}
}
