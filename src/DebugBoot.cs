/*
 * Shows which server the build points at in a debug label, using a static table that maps each
 * ServerCd value to its display string. Start writes the label once. Code that changes
 * Global.server_cd calls UpdateServerCdText to refresh it, and the static GetServerCdString reuses
 * the same table for dropdown labels.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DebugBoot : MonoBehaviour
{
	public Text m_UserText;

	/// <summary>
	/// Indexed lookups into this table throw KeyNotFoundException for a ServerCd value that has no
	/// entry here.
	/// </summary>
	private static Dictionary<Elnotec.ServerCd, string> s_ServerCdString = new Dictionary<Elnotec.ServerCd, string>
	{
		{
			Elnotec.ServerCd.Develop,
			"Develop"
		},
		{
			Elnotec.ServerCd.Staging,
			"Staging"
		},
		{
			Elnotec.ServerCd.Release,
			"Release"
		},
		{
			Elnotec.ServerCd.InReview,
			"InReview"
		},
		{
			Elnotec.ServerCd.StressTest,
			"StressTest"
		},
		{
			Elnotec.ServerCd.Dev_Stg2,
			"Dev_Stg2"
		},
		{
			Elnotec.ServerCd.Check_Script,
			"Check_Script"
		},
		{
			Elnotec.ServerCd.Gl001,
			"gl001"
		},
		{
			Elnotec.ServerCd.Check_Kassen,
			"Check_Kassen"
		},
		{
			Elnotec.ServerCd.Gl002,
			"gl002"
		},
		{
			Elnotec.ServerCd.Gl003,
			"gl003"
		},
		{
			Elnotec.ServerCd.Verify001,
			"Verify001"
		},
		{
			Elnotec.ServerCd.Verify002,
			"Verify002"
		}
	};

	public void Start()
	{
		UpdateServerCdText();
	}

	public string GetServerCdText()
	{
		return s_ServerCdString[Global.server_cd];
	}

	public void UpdateServerCdText()
	{
		// For example, Global.server_cd == Develop produces the label "Develop\nStart".
		m_UserText.text = GetServerCdText() + "\nStart";
	}

	public static string GetServerCdString(Elnotec.ServerCd dic)
	{
		return s_ServerCdString[dic];
	}
}
