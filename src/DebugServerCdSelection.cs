/*
 * On server codes other than Staging, Release and InReview, fills a dropdown with the
 * inspector-listed server codes, applies Gl001 as the default and selects it. Each later change
 * writes the chosen code to Global.server_cd, reloads the player config user data and refreshes
 * the DebugBoot label. On Staging, Release or InReview the dropdown is left untouched.
 */
using System.Linq;
using Elnotec;
using UnityEngine;
using UnityEngine.UI;

public class DebugServerCdSelection : MonoBehaviour
{
	[SerializeField]
	private DebugBoot m_debugBoot;

	[Header("下拉式選單")]
	[SerializeField]
	private Dropdown m_dropDown;

	[Header("連線一覽")]
	[SerializeField]
	private ServerCd[] m_serverCds;

	private void Start()
	{
		switch (Global.server_cd)
		{
		case ServerCd.Staging:
		case ServerCd.Release:
		case ServerCd.InReview:
			break;
		default:
			m_dropDown.ClearOptions();
			// Labels come from DebugBoot's table, so a listed code missing from that table throws
			// here.
			m_dropDown.AddOptions(Enumerable.Select(m_serverCds, DebugBoot.GetServerCdString).ToList());
			ServerCd defaultServerCd = getDefaultServerCd();
			setServerCd(defaultServerCd);
			// If the default code is not in m_serverCds, Global still holds it but the dropdown's
			// shown value is left as it is.
			for (int i = 0; i < m_serverCds.Length; i++)
			{
				if (defaultServerCd == m_serverCds[i])
				{
					m_dropDown.value = i;
					m_dropDown.RefreshShownValue();
					break;
				}
			}
			m_dropDown.onValueChanged.AddListener(delegate(int index)
			{
				// The index maps straight into m_serverCds because the options were built in the
				// same order.
				setServerCd(m_serverCds[index]);
				Global.PlayerConfigUsrDataLoad();
			});
			break;
		}
	}

	private void setServerCd(ServerCd serverCd)
	{
		// Release and InReview are refused with a warning, and Global.server_cd keeps its previous
		// value. The label is refreshed either way.
		if (serverCd == ServerCd.InReview || serverCd == ServerCd.Release)
		{
			Debug.LogWarning("本機能では対応していない接続先です");
		}
		else
		{
			Global.server_cd = serverCd;
		}
		m_debugBoot.UpdateServerCdText();
	}

	private ServerCd getDefaultServerCd()
	{
		return ServerCd.Gl001;
	}
}
