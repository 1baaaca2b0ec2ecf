/*
 * Builds and runs a filter popup for still-story entries. Open clones one army button per armyIds
 * entry, gathers the switch objects of the army and type button groups, and restores their on/off
 * states from two static arrays, so choices carry over from one popup instance to the next.
 * Toggling a button only changes the on-screen switches. On OK the states are copied into the
 * static arrays, and once closing starts, the list given to Open goes through RunFilter to the
 * caller's callback. Cancel closes without saving, so the next Open shows the last confirmed
 * states; RunFilter is static and returns its input unchanged if the popup has never been opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class: PopupStillFilter
/// 立ち絵ストーリー画面用のフィルター
/// </summary>
public class PopupStillFilter : FilterPopupBase
{
	// 定数
	private static readonly string TXT_KEY_TITLE = "common_filter";								// 項目タイトルのキー
	private static readonly string TXT_KEY_ARMY = "common_army";								// 軍勢タイトルのキー
	private static readonly string TXT_KEY_KIND = "stillstory_class";							// 種類タイトルのキー
	/// <summary>
	/// Three kind keys; Open writes each one into two adjacent entries of m_TextsKind, so that
	/// array needs at least six elements.
	/// </summary>
	private static readonly string[] TXT_KEYS_KIND = new string[] { "eventstory_popup_button_all", "skinship_cardstory_btn", "skinship_evolution_btn" };		// 種類ボタンのキーリスト
	/// <summary>
	/// Decision and cancel labels, written to m_TextsPopupButton in this order.
	/// </summary>
	private static readonly string[] TXT_KEYS_BUTTON = new string[] { "common_decision", "common_yameru" };			// Popupボタンのキーリスト

	// ヘッダー
	// --軍勢按鈕管理.
	[Header("--軍勢按鈕管理")]
	[SerializeField]
	private MenuButtonGroup m_ArmyButtonGroup;
	// --種族按鈕管理.
	[Header("--種族按鈕管理")]
	[SerializeField]
	private MenuButtonGroup m_TypeButtonGroup;

	[SerializeField]
	private Text m_TxtSubTitleArmy;     // 軍勢サブタイトル
	[SerializeField]
	private Text m_TxtSubTitleAKind;    // 種類サブタイトル

	// ヘッダー
	// --軍勢按鈕.
	[Header("--軍勢按鈕")]
	[SerializeField]
	private FilterButtonItem m_UnionButton;         // 軍勢ボタン

	// ヘッダー
	// --軍勢按鈕父項.
	[Header("--軍勢按鈕父項")]
	[SerializeField]
	private Transform m_UnionButtonParent;		    // 軍勢ボタン親

	[SerializeField]
	private Text[] m_TextsKind;         // 種類ボタンのテキスト参照リスト
	[SerializeField]
	private Text[] m_TextsPopupButton;  // PopupのOKキャンセルボタンのテキスト参照リスト

	private SwitchObject[] m_ArmySwitchObjects; // 軍勢ボタンのスイッチオブジェクトリスト
	private SwitchObject[] m_TypeSwitchObjects; // 種族ボタンのスイッチオブジェクトリスト
	/// <summary>
	/// Static, so the states outlive any single popup and are shared by every instance; it stays
	/// null until the first Open, and RunFilter treats null as no filter. Index k is the state of
	/// the k-th switch in m_ArmySwitchObjects, and index 0 is the all-armies button.
	/// </summary>
	private static bool[] s_ArmySwitchStatus;  // 軍勢ボタンのスイッチのオンオフ状態
	/// <summary>
	/// Same layout for the type buttons; GetEnableTypes skips index 0 and reads each other index i
	/// as eStoryType i.
	/// </summary>
	private static bool[] s_TypeSwitchStatus;  // 種族ボタンのスイッチのオンオフ状態
	/// <summary>
	/// Kept so the OK handler can filter this list when the popup closes.
	/// </summary>
	private List<Data_StillStory> m_DataStillList = new List<Data_StillStory>();	// 立ち絵ストーリーリスト
	private Action<List<Data_StillStory>> m_OnClickOk;   // OKボタンをクリックした時のコールバック

	/// <summary>
	/// 開く
	/// </summary>
	/// <param name="_list">立ち絵ストーリーのリスト</param>
	/// <param name="_endCall">フィルターしたリストを返すコールバック</param>
	public void Open(List<Data_StillStory> _list, Action<List<Data_StillStory>> _endCall)
	{
		m_OnClickOk = _endCall;
		m_DataStillList = _list;

		// Each group reports the number of the pressed button to these handlers, which pass it on
		// to OnSwitchButtons.
		this.m_ArmyButtonGroup.onClickEvent += this.OnClickArmy;		// 軍勢ボタンを押した時のコールバック設定
		this.m_TypeButtonGroup.onClickEvent += this.OnClickType;		// 種族ボタンを押した時のコールバック設定

		for (int i = 0; i < armyIds.Length; i++)
		{
			// One clone per army, placed under m_UnionButtonParent; clone i gets number i+1 and
			// armyName[i], while the template keeps number 0 as the all-armies button.
			// GetEnableArmyIds relies on this shift and maps switch i back to armyIds[i-1].
			var obj = Instantiate(this.m_UnionButton, this.m_UnionButtonParent, true);
			obj.Init(i + 1, armyName[i]);
		}
		this.m_UnionButton.Init(0, GlobalText.GetText(GlobalTextID.COMMON_ALL_ARMY));

		// Runs after cloning so the group's child references can take in the new buttons before
		// their switch objects are gathered.
		this.m_ArmyButtonGroup.ResetChildReference();
		this.GetSwitchObjectComponents(this.m_ArmyButtonGroup, out this.m_ArmySwitchObjects);		// スイッチオブジェクトリストにアレイバンドボタンのスイッチオブジェクトのリストを取得
		this.GetSwitchObjectComponents(this.m_TypeButtonGroup, out this.m_TypeSwitchObjects);		// スイッチオブジェクトリストにタイプバンドボタンのスイッチオブジェクトのリストを取得

		// On the first open the current switch states become the saved filter; on later opens the
		// saved states are pushed onto the new switches, index by index, which expects the same
		// number of buttons as when the array was made.
		if (s_ArmySwitchStatus == null)
		{
			s_ArmySwitchStatus = this.m_ArmySwitchObjects.Select(o => o.isOn).ToArray();
		}
		else
		{
			for (int index = 0; index < this.m_ArmySwitchObjects.Length; index++)
			{
				this.m_ArmySwitchObjects[index].isOn = s_ArmySwitchStatus[index];
			}
		}

		if (s_TypeSwitchStatus == null)
		{
			s_TypeSwitchStatus = this.m_TypeSwitchObjects.Select(a => a.isOn).ToArray();
		}
		else
		{
			for (int index = 0; index < this.m_TypeSwitchObjects.Length; index++)
			{
				this.m_TypeSwitchObjects[index].isOn = s_TypeSwitchStatus[index];
			}
		}

		// テキスト設定
		m_TxtSubTitleArmy.text = GlobalText.GetText(TXT_KEY_ARMY);
		m_TxtSubTitleAKind.text = GlobalText.GetText(TXT_KEY_KIND);
		int length = TXT_KEYS_KIND.Length;
		for (int i = 0; i < length; i++)
		{
			// Two labels per kind: for i = 1, entries 2 and 3 both get TXT_KEYS_KIND[1].
			int textIndex = i * 2;
			m_TextsKind[textIndex].text		= GlobalText.GetText(TXT_KEYS_KIND[i]);
			m_TextsKind[textIndex + 1].text = GlobalText.GetText(TXT_KEYS_KIND[i]);
		}

		length = TXT_KEYS_BUTTON.Length;
		for (int i = 0; i < length; i++)
		{
			m_TextsPopupButton[i].text = GlobalText.GetText(TXT_KEYS_BUTTON[i]);
		}

		// The base close action is routed to OnClickButton(0), so closing that way counts as
		// cancel and saves nothing.
		this.Open(GlobalText.GetText(TXT_KEY_TITLE), () => { OnClickButton(0); });   // タイトルを設定して開く
	}

	/// <summary>
	/// 軍勢ボタンをクリックした時のコールバック設定
	/// </summary>
	/// <param name="num">押されたボタンの番号</param>
	private void OnClickArmy(int num)
	{
		SoundManager.PlaySE(1);
		this.OnSwitchButtons(this.m_ArmySwitchObjects, num);
	}

	/// <summary>
	/// 種族ボタンをクリックした時のコールバック設定
	/// </summary>
	/// <param name="num">押されたボタンの番号</param>
	private void OnClickType(int num)
	{
		SoundManager.PlaySE(1);
		this.OnSwitchButtons(this.m_TypeSwitchObjects, num);
	}

	/// <summary>
	/// OKボタンとキャンセルボタンのコールバック設定
	/// </summary>
	/// <param name="num">0:キャンセルボタン、1:OKボタン</param>
	protected override void OnClickButton(int num)
	{
		base.OnClickButton(num);
		if (num == 0)
		{
			// キャンセルボタン
			SoundManager.PlaySE(3);
		}
		else if (num == 1)
		{
			// 選択したフィルター情報を保存する
			// 立ち絵ストーリー一覧のリストを渡す
			// フィルターしたリストを受け取るコールバックを設定
			SoundManager.PlaySE(2);
			// The save and the callback run when closing starts, not at once. The list is filtered
			// with the states just saved, because RunFilter reads the static arrays.
			this.onStartCloseEvent += (x) => 
			{
				SaveFilterData();
				m_OnClickOk(RunFilter(m_DataStillList));
			};
		}
		// Both branches close; any other num only closes, with no sound and no save.
		this.Close();
	}



	/// <summary>
	/// フィルター処理
	/// </summary>
	/// <param name="stillList">フィルターするリスト</param>
	/// <returns></returns>
	public static List<Data_StillStory> RunFilter(List<Data_StillStory> stillList)
	{
		// Null means Open has never run, so there are no saved states and the same list object
		// comes back. Otherwise a new list holds, in the same order, each entry whose army and
		// type are both enabled.
		if (s_TypeSwitchStatus == null)
		{
			return stillList;
		}

		List<Data_StillStory> retList = new List<Data_StillStory>();
		for (int i = 0; i < stillList.Count; i++)
		{
			// Both helpers rebuild their enabled-id lists for every entry checked.
			if (IsContainEnableArmys(stillList[i].mst_union_id) && IsContainEnableType(stillList[i].still_type))
			{
				retList.Add(stillList[i]);
			}
		}
		return retList;
	}

	/// <summary>
	/// 軍勢リストの中に引数と一致する軍勢IDが含まれるかを返す
	/// </summary>
	/// <param name="_armyId">軍勢ID</param>
	/// <returns></returns>
	private static bool IsContainEnableArmys(uint _armyId)
	{
		List<uint> list = GetEnableArmyIds();
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i] == _armyId)
			{
				return true;
			}
		}
		// With no army switched on this is false for every entry, so the filter result is empty.
		return false;
	}

	/// <summary>
	/// 種族リストの中に引数と一致する種族IDが含まれるかを返す
	/// </summary>
	/// <param name="type">種族ID</param>
	/// <returns></returns>
	private static bool IsContainEnableType(Data_StillStory.eStoryType type)
	{
		List<Data_StillStory.eStoryType> list = GetEnableTypes();
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i] == type)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 軍勢IDリストを返す
	/// </summary>
	/// <returns></returns>
	private static List<uint> GetEnableArmyIds()
	{
		List<uint> list = new List<uint>();
		// Starts at 1 to skip the all-armies switch; for example, states [x, true, false, true]
		// give armyIds[0] and armyIds[2].
		for (uint i = 1; i < s_ArmySwitchStatus.Length; i++)
		{
			if (s_ArmySwitchStatus[i])
			{
				list.Add(armyIds[i - 1]);
			}
		}
		return list;
	}

	/// <summary>
	/// 種族IDリストを返す
	/// </summary>
	/// <returns></returns>
	private static List<Data_StillStory.eStoryType> GetEnableTypes()
	{
		List<Data_StillStory.eStoryType> list = new List<Data_StillStory.eStoryType>();
		// Index 0 is skipped, and each other switch that is on adds its index as the enum value;
		// for example, [x, false, true] gives eStoryType 2.
		for (uint i = 1; i < s_TypeSwitchStatus.Length; i++)
		{
			if (s_TypeSwitchStatus[i])
			{
				list.Add((Data_StillStory.eStoryType)i);
			}
		}
		return list;
	}

	/// <summary>
	/// フィルター情報を保存する
	/// </summary>
	private void SaveFilterData()
	{
		// Copies every on-screen state into the static arrays that RunFilter reads; those arrays
		// were sized from the switch lists on the first Open.
		for (uint i = 0; i < m_TypeSwitchObjects.Length; i++)
		{
			s_TypeSwitchStatus[i] = m_TypeSwitchObjects[i].isOn;
		}

		for (uint i = 0; i < m_ArmySwitchObjects.Length; i++)
		{
			s_ArmySwitchStatus[i] = m_ArmySwitchObjects[i].isOn;
		}
	}
}
