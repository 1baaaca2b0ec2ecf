/*
 * Builds a toggle list with an "all" switch at index 0 and one switch per event filter at index
 * i+1. The selection is kept in the static s_SwitchStatus, which outlives the popup. The decision
 * button copies the toggles into that array and runs the callback; any other button closes without
 * saving. The static Filtering methods read the same array to pick the checked periods and then
 * the event stories that start inside any of them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

public class PopupSelectPeriod : FilterPopupBase
{
	private static readonly string TXT_KEY_BTN_ALL = "eventstory_popup_button_all";
	/// <summary>
	/// m_BtnTexts[i] is filled with TXT_KEYS[i], so the two are matched by position.
	/// </summary>
	private static readonly string[] TXT_KEYS = new string[] { "common_decision", "common_yameru" };

	//===================================================================================
	// public types
	//===================================================================================

	//===================================================================================
	// Public Mono-Inspector
	//===================================================================================
	[Header("--開關按鈕管理")]
	[SerializeField] private GameObject m_Item;

	[Header("--所有按鈕")]
	[SerializeField] private SwitchObject m_AllButton;

	[Header("--道具的按鈕群組")]
	[SerializeField] private MenuButtonGroup m_ItemButtonGroup;

	[SerializeField] private Text[] m_BtnAllTexts;
	[SerializeField] private Text[] m_BtnTexts;

	//===================================================================================
	// Private Attribute
	//===================================================================================
	private SwitchObject[] m_SwitchObjs;
	private List<Data_EventFilter> m_EventList;
	private System.Action m_Callback;
	/// <summary>
	/// Shared by every instance and by the static Filtering methods. null means no selection was
	/// ever made, and then Filtering returns everything.
	/// </summary>
	private static bool[] s_SwitchStatus = null;


	//===================================================================================
	// Public Accessor
	//===================================================================================
	public static bool[] SwitchStatus
	{
		get { return s_SwitchStatus; }
		set { s_SwitchStatus = value; }
	}

	/// <summary>
	///  開く
	/// </summary>
	public void Open(string _title, List<Data_EventFilter> _eventList, System.Action _callback, bool[] _switchStatus)
	{
		m_Callback = _callback;
		m_EventList = _eventList;

		//　アイテム生成
		m_SwitchObjs = new SwitchObject[m_EventList.Count + 1];
		// Slot 0 is the "all" switch; event i goes to slot i+1.
		m_SwitchObjs[0] = m_AllButton;

		for (int count = 0; count < m_EventList.Count; count++)
		{
			GameObject obj = m_Item;
			// The first event reuses the template object and later events get clones under the
			// same parent.
			if (count != 0)
			{
				obj = GameObject.Instantiate(m_Item);
				Util.Attach(m_Item.transform.parent, obj.transform);
			}
			Text[] texts = obj.GetComponentsInChildren<Text>(true);
			for (int cnt = 0; cnt < texts.Length; cnt++)
			{
				texts[cnt].text = m_EventList[count].title;
			}

			m_SwitchObjs[count + 1] = obj.GetComponent<SwitchObject>();

			// ボタンナンバー設定
			MenuButtonContents[] buttons = obj.GetComponentsInChildren<MenuButtonContents>(true);
			for (int cnt = 0; cnt < buttons.Length; cnt++)
			{
				// Button number count+1 equals the switch's index in m_SwitchObjs, so
				// OnClickItem's number addresses the right switch.
				buttons[cnt].buttonNum = count + 1;
			}
		}
		// ボタングループの受信追加
		m_ItemButtonGroup.onClickEvent += this.OnClickItem;
		m_ItemButtonGroup.ResetChildReference();
		buttonGroup.ResetChildReference();

		// A non-null array passed in replaces the static one and is written back by
		// SaveFilterData.
		s_SwitchStatus = _switchStatus;
		// 初回
		if (s_SwitchStatus == null && m_SwitchObjs != null)
		{
			s_SwitchStatus = new bool[m_SwitchObjs.Length];
			// On first use, the stored state is whatever the switches currently show.
			s_SwitchStatus = m_SwitchObjs.Select(o => o.isOn).ToArray();
		}
		else
		{
			// 復元
			for (int count = 0; count < m_SwitchObjs.Length; count++)
			{
				// The restored array must have at least events + 1 entries, one per switch.
				m_SwitchObjs[count].isOn = s_SwitchStatus[count];
			}
		}

		//テキスト設定
		for (int count = 0, length = m_BtnAllTexts.Length; count < length; count++)
		{
			m_BtnAllTexts[count].text = GlobalText.GetText(TXT_KEY_BTN_ALL);
		}

		for (int count = 0, length = m_BtnTexts.Length; count < length; count++)
		{
			m_BtnTexts[count].text = GlobalText.GetText(TXT_KEYS[count]);
		}
		// オープン
		Open(_title, () =>
		{
			// Closing through the popup's own close action counts as button 0, which closes
			// without saving.
			OnClickButton(0);
		});
	}

	/// <summary>
	/// アイテムが選択された
	/// </summary>
	/// <param name="_num"></param>
	public void OnClickItem(int _num)
	{
		SoundManager.PlaySE(3);
		OnSwitchButtons(m_SwitchObjs, _num);
	}

	/// <summary>
	/// ボタンが選択された
	/// </summary>
	/// <param name="num"></param>
	protected override void OnClickButton(int num)
	{
		base.OnClickButton(num);
		// Only button 1 saves the switch states and invokes the callback.
		if (num == 1)
		{
			SoundManager.PlaySE(2);
			SaveFilterData();
			if (m_Callback != null) m_Callback();
		}
		else
		{
			SoundManager.PlaySE(3);
		}
		Close();
	}

	/// <summary>
	/// 枚数のフィルタリングを行う
	/// </summary>
	/// <param name="_eventList"></param>
	/// <returns></returns>
	public static List<Data_EventFilter> Filtering(List<Data_EventFilter> _eventList)
	{
		// Without a saved selection the input list is returned unchanged.
		if (s_SwitchStatus == null) return _eventList;

		List<Data_EventFilter> filterdList = new List<Data_EventFilter>();
		// Index 0 (the "all" switch) is skipped. Example: status [x, true, false, true] with 3
		// filters returns filters 0 and 2.
		for (int count = 1; count < s_SwitchStatus.Length && count <= _eventList.Count; count++)
		{
			if (s_SwitchStatus[count])
			{
				filterdList.Add(_eventList[count - 1]);
			}
		}
		return filterdList;
	}

	/// <summary>
	/// イベントストーリーのフィルタリングを行う
	/// </summary>
	public static List<Data_EventData> Filtering(Data_Event eventData)
	{
		var filters = Filtering(eventData.filterList);
		// No checked periods yield an empty story list.
		if (filters.IsNullOrEmpty()) return new List<Data_EventData>();

		// A story is kept when its start_time is in [start_time, end_time) of any checked period.
		// With a period of 10–20, a start of 10 is kept and a start of 20 is not.
		var stories = from e in eventData.event_list
					  where filters.Any(period => (e.start_time >= period.start_time) &&
												   (e.start_time < period.end_time))
					  select e;
		return stories.ToList();
	}

	/// <summary>
	/// フィルターデータを保存
	/// </summary>
	private void SaveFilterData()
	{
		for (uint count = 0; count < m_SwitchObjs.Length; count++)
		{
			// Writes into the existing static array, which Open always leaves non-null.
			s_SwitchStatus[count] = m_SwitchObjs[count].isOn;
		}
	}
}
