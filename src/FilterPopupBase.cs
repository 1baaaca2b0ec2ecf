/*
 * Base for filter popups. It caches union IDs and names from MasterUnionData in static parallel
 * arrays, which are built on first access. It also manages a switch group in which entry 0 acts as
 * an "all" toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class FilterPopupBase : PopupBase
{
	static string[] m_armyName;
	static uint[] m_armyIds;
	protected static string[] armyName
	{
		get
		{
			if (m_armyName == null)
				InitUnionData();
			return m_armyName;
		}
	}
	protected static uint[] armyIds
	{
		get
		{
			if (m_armyIds == null)
				InitUnionData();
			return m_armyIds;
		}
	}

	static void InitUnionData()
	{
		var mstUnions = MasterUnionData.GetList();
		m_armyIds = new uint[mstUnions.Count];
		m_armyName = new string[mstUnions.Count];
		for (int i = 0; i < mstUnions.Count; i++)
		{
			m_armyIds[i] = mstUnions[i].UnionId;
			m_armyName[i] = mstUnions[i].UnionName;
		}
	}

	protected void GetSwitchObjectComponents(MenuButtonGroup group, out SwitchObject[] switchObjs)
	{
		switchObjs = group.GetComponentsInChildren<SwitchObject>();
	}

	/// <summary>
	/// Example with four switches: toggling 0 copies its state to 1 through 3; turning 2 off clears
	/// 0; turning the last remaining one on sets 0 once 1 through 3 are all on.
	/// </summary>
	protected void OnSwitchButtons(SwitchObject[] switchObjs, int num)
	{
		if (switchObjs == null)
			return;

		switchObjs[num].Switch();
		if (num == 0)
		{
			for (int i = 1; i < switchObjs.Length; i++)
			{
				switchObjs[i].isOn = switchObjs[0].isOn;
			}
		}
		else if (!switchObjs[num].isOn)
		{
			switchObjs[0].isOn = false;
		}
		else
		{
			var flag = true;
			for (int i = 1; i < switchObjs.Length; i++)
			{
				if (!switchObjs[i].isOn)
				{
					flag = false;
					break;
				}
			}
			switchObjs[0].isOn = flag;
		}
	}
}
