/*
 * Filter popup for the present box, with one toggle button per present type. The on/off states are
 * kept in static fields, so they carry over between openings. Open copies the template button for
 * indices 1 to 5, uses the template itself as index 0, and restores the saved states. OK saves the
 * states and, as closing starts, passes the list of selected types to the caller. RunFilter
 * returns that shared list, which holds every type by default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

//プレゼントボックス用フィルタ
public class PopupPresentFilter : FilterPopupBase
{
	[Header("--按鈕管理")]
	[SerializeField] private MenuButtonGroup m_TypeButtonGroup;
	[Header("--按鈕")]
	[SerializeField] private FilterButtonItem m_TypeButton;
	[Header("--按鈕父項")]
	[SerializeField] private Transform m_TypeButtonParent;

	/// <summary>
	/// An entry's index is also its E_PRESENTTYPE value and its button number; there are six
	/// entries, and index 0 is the "all" filter.
	/// </summary>
	static readonly string[] TXT_ID_FILTERS =
	{
		"menu_prebox_btn_filter_all",
		"menu_prebox_btn_filter_card",
		"menu_prebox_btn_filter_item",
		"menu_prebox_btn_filter_stone",
		"menu_prebox_btn_filter_incense",
		"menu_prebox_btn_filter_other",
	};

	SwitchObject[] m_SwtObjs;
	/// <summary>
	/// RunFilter hands out this one list, and SaveFilterData clears and refills it in place.
	/// </summary>
	static List<PresentBoxList.E_PRESENTTYPE> s_FilterList = null;
	/// <summary>
	/// Null until the first Open, which then records the buttons' initial states.
	/// </summary>
	static bool[] s_TypeSwitchStatus = null;
	Action<List<PresentBoxList.E_PRESENTTYPE>> m_OnClickOk = null;


	public void Open(Action<List<PresentBoxList.E_PRESENTTYPE>> _endCall)
	{
		m_OnClickOk = _endCall;

		//イベントを適用
		m_TypeButtonGroup.onClickEvent += OnClickType;

		//存在するカテゴリ分だけボタン複製
		for (int i = 1; i < TXT_ID_FILTERS.Length; i++)
		{
			// The copies keep their world position and get indices 1 and up.
			FilterButtonItem item = Instantiate(m_TypeButton, m_TypeButtonParent, true);
			item.Init(i, GlobalText.GetText(TXT_ID_FILTERS[i]));
		}

		//フィルタを元から所持してるので、初期化処理で回す
		m_TypeButton.Init(0, GlobalText.GetText(TXT_ID_FILTERS[0]));

		//レイアウト調整
		m_TypeButtonGroup.ResetChildReference();

		//初回作成時
		GetSwitchObjectComponents(m_TypeButtonGroup, out m_SwtObjs);
		if (s_TypeSwitchStatus == null)
		{
			s_TypeSwitchStatus = m_SwtObjs.Select(o => o.isOn).ToArray();
		}
		//保存された状態を復元する
		else
		{
			for (int i = 0; i < m_SwtObjs.Length; i++)
			{
				m_SwtObjs[i].isOn = s_TypeSwitchStatus[i];
			}
		}

		Open(GlobalText.GetText(GlobalTextID.COMMON_FILTER), () => { OnClickButton(0); });
	}

	override protected void OnClickButton(int num)
	{
		base.OnClickButton(num);

		// Button 0 closes with no change; button 1 applies the filter.
		if (num == 0)
		{
			SoundManager.PlaySE( 3u );
		}
		else if (num == 1)
		{
			SoundManager.PlaySE( 2u );
			// Runs when closing starts. SaveFilterData must run before RunFilter so the list
			// passed on holds the new selection.
			onStartCloseEvent += (obj) =>
			{
				SaveFilterData();
				m_OnClickOk(RunFilter());
			};
		}

		Close();
	}

	void OnClickType(int num)
	{
		SoundManager.PlaySE( 1u );
		OnSwitchButtons(m_SwtObjs, num);
	}

	/// <summary>
	/// フィルターをかける処理
	/// </summary>
	public static List<PresentBoxList.E_PRESENTTYPE> RunFilter()
	{
		if (s_FilterList == null)
		{
			s_FilterList = new List<PresentBoxList.E_PRESENTTYPE>();
			// By default the list holds every type from 0 to 5.
			for (int i = 0; i < TXT_ID_FILTERS.Length; i++)
			{
				//初期値：「全て」
				s_FilterList.Add((PresentBoxList.E_PRESENTTYPE)i);
			}
		}
		return s_FilterList;
	}

	/// <summary>
	/// 表示対象のボタンの状態をもとに表示フィルタを作成する
	/// </summary>
	void SaveFilterData()
	{
		s_FilterList.Clear();
		for (uint i = 0; i < m_SwtObjs.Length; i++)
		{
			if (m_SwtObjs[i].isOn)
			{
				s_FilterList.Add((PresentBoxList.E_PRESENTTYPE)i);
			}

			// Indexed the same as m_SwtObjs, so the saved states line up with the buttons on the
			// next Open.
			s_TypeSwitchStatus[i] = m_SwtObjs[i].isOn;
		}
	}
}
