/*
 * Filters character ID lists by army, using toggle switches and a static on/off array that
 * outlives each popup instance. Start clones one button per armyIds entry, numbered from 1, and
 * keeps the template as index 0 for all armies. It then either seeds the static array from the
 * switches or restores the switches from it. Pressing button 1 saves the switches back and reports
 * true to the open callback, while any other button reports false. The static Filtering methods
 * read that array and match each character's army through master data.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 武将選択画面用
/// </summary>
public class PopupCharaFilter : FilterPopupBase
{
	[Header("--重視的軍勢按鈕管理")]
	[SerializeField]
	private MenuButtonGroup	m_ArmyButtonGroup;
	[Header("--軍勢按鈕")]
	[SerializeField]
	private FilterButtonItem m_UnionButton;
	[Header("--軍勢按鈕父項")]
	[SerializeField]
	private Transform m_UnionButtonParent;

	/// <summary>
	/// Switches of the army buttons, indexed in step with s_ArmySwitchStatus: index 0 is the
	/// all-armies button and index i is the army armyIds[i - 1].
	/// </summary>
	private SwitchObject[] m_ArmySwitchObjs;
	private System.Action<bool> m_OnClose;

	private static bool[] s_ArmySwitchStatus;

	private void Start()
	{
		if (m_ArmyButtonGroup != null)
		{
			m_ArmyButtonGroup.onClickEvent += this.OnClickArmy;
			for (int i = 0; i < armyIds.Length; i++)
			{
				var item = Instantiate(m_UnionButton, m_UnionButtonParent, worldPositionStays: true);
				item.Init(i + 1, armyName[i]);
			}
			m_UnionButton.Init( 0, GlobalText.GetText(GlobalTextID.COMMON_ALL_ARMY));
			m_ArmyButtonGroup.ResetChildReference();
			GetSwitchObjectComponents(m_ArmyButtonGroup, out m_ArmySwitchObjs);
		}

		// The first popup records the switch states as built; later ones restore the saved states,
		// so toggling that was never confirmed is dropped.
		if (s_ArmySwitchStatus == null && m_ArmySwitchObjs != null)
		{
			s_ArmySwitchStatus = new bool[m_ArmySwitchObjs.Length];
			s_ArmySwitchStatus = m_ArmySwitchObjs.Select(o => o.isOn).ToArray();
		}
		else
		{
			for(int i = 0; i < m_ArmySwitchObjs.Length; i++)
			{
				m_ArmySwitchObjs[i].isOn = s_ArmySwitchStatus[i];
			}
		}
	}

	public static void SetDefaultStatus()
	{
		// One slot per army plus slot 0, with only slot 0 (all armies) set; GetEnableArmyIds reads
		// slots from 1 upward.
		PopupCharaFilter.s_ArmySwitchStatus = new bool[armyIds.Length + 1];
		PopupCharaFilter.s_ArmySwitchStatus[0] = true;
	}

	public static List<uint> Filtering(List<uint> charaIDs)
	{
		if (PopupCharaFilter.s_ArmySwitchStatus == null)
		{
			return charaIDs;
		}
		return charaIDs.Where(IsFitFilter).ToList();
	}

	public static List<T> Filtering<T>(List<T> list, System.Func<T, uint>onGetCharaID)
	{
		if (PopupCharaFilter.s_ArmySwitchStatus == null)
		{
			return list;
		}
		return list.Where(l => IsFitFilter(onGetCharaID(l))).ToList();
	}
	/// <summary>
	/// オープン
	/// </summary>
	public void Open(System.Action<bool> onClose)
	{
		this.Open(GlobalText.GetText(eTextFileId.Menu, "common_filter"), () =>
		{
			// The window's own close action counts as button 0, so it cancels without saving.
			this.OnClickButton(0);
		});

		m_OnClose = onClose;
	}

	/// <summary>
	/// ボタン入力
	/// </summary>
	protected override void OnClickButton(int num)
	{
		base.OnClickButton(num);

		// ボタンの音変更
		if (num == 1)
		{
			SoundManager.PlaySE(2);		// 決定

			// 保存
			if ( m_ArmySwitchObjs != null )
			{
				PopupCharaFilter.s_ArmySwitchStatus = m_ArmySwitchObjs.Select(o => o.isOn).ToArray();
			}
		}
		else
		{
			SoundManager.PlaySE(3);    // 画面戻る
		}

		// フィルター解除コールバックを送る
		if ( m_OnClose != null )
		{
			m_OnClose( num == 1 );
		}

		// 閉じる
		this.Close();
	}

	/// <summary>
	/// 条件に合っているかチェックして返却する
	/// </summary>
	private static bool IsFitFilter(uint charaID)
	{
		var charaData = MasterBase<MasterCharaData>.Get(charaID.ToString());
		// Characters missing from master data are matched as Configuration.ETC_ARMY_ID.
		return PopupCharaFilter.IsContainEnableArmys(charaData != null ? charaData.UnionId : Configuration.ETC_ARMY_ID);
	}

	/// <summary>
	/// 呼び出し時点で指定された軍勢が有効かどうか
	/// </summary>
	private static bool IsContainEnableArmys(uint armyID)
	{
		const bool IS_FIT_FILTER = true;
		var enableArmyIds = PopupCharaFilter.GetEnableArmyIds();
		if (enableArmyIds.Count == 0)
		{
			return false;
		}
		// Matches when an enabled id equals armyID, or when 100 is enabled and armyID is 100 or
		// more; e.g. with {3, 100} enabled, 3 and 105 pass but 7 fails.
		return enableArmyIds.Any(id =>
				(id == armyID) ||                           // 指定の軍勢ID
				(id == 100 && !(armyID < (uint)100)))		// その他がONのときはIDが100以上の軍勢は無条件で表示する
				== IS_FIT_FILTER;
	}

	/// <summary>
	/// 呼び出し時点で有効な軍勢
	/// </summary>
	private static List<uint> GetEnableArmyIds()
	{
		var result = new List<uint>();
		if (PopupCharaFilter.s_ArmySwitchStatus == null)
		{
			return result;
		}

		// インデックスがflagsに対応していることを確認してください

		for (uint i = 1; i < PopupCharaFilter.s_ArmySwitchStatus.Length; ++i)
		{
			if (PopupCharaFilter.s_ArmySwitchStatus[i])
			{
				result.Add(armyIds[i - 1]);
			}
		}
		return result;
	}

	/// <summary>
	/// 軍勢
	/// </summary>
	private void OnClickArmy(int num)
	{
		SoundManager.PlaySE(1);     // カーソル
		this.OnSwitchButtons(m_ArmySwitchObjs, num);
	}
}
