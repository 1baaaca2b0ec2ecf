/*
 * At startup, puts the build time string into the label, but only if one is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugBuildTime : MonoBehaviour
{
	[SerializeField]
	private Text m_TimeLabel;

	private void Start()
	{
		if (m_TimeLabel != null)
		{
			m_TimeLabel.text = BuildtimeInfo.DateTimeString();
		}
	}
}
