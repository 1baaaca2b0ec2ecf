/*
 * Places a marker for each bonus threshold on each category's axis of the map. Old markers are
 * cleared first, and the thresholds are converted to coordinates and passed through
 * ConvertPointCategory. Reached thresholds, and the first unreached one after them, get the
 * near/get icon; any later unreached thresholds get the not-get icon.
 */
using System.Collections.Generic;
using UnityEngine;

public class PersonalParameterCategory : MonoBehaviour
{
	[SerializeField]
	private GameObject m_ParamNearAndGetIcon;

	[SerializeField]
	private GameObject m_ParamNotGetIcon;

	[SerializeField]
	private GameObject[] m_CategoryRoots;

	private List<List<Vector2>> m_VectorList;

	private List<List<Vector2>> m_ConvertVectorList;

	public void Init(List<int> categoryWindowPointList, List<List<int>> personalMapParam)
	{
		for (int i = 0; i < m_CategoryRoots.Length; i++)
		{
			if (m_CategoryRoots[i].transform.childCount != 0)
			{
				// Object.Destroy is deferred to the end of the frame, so childCount stays fixed
				// during this loop.
				for (int j = 0; j < m_CategoryRoots[i].transform.childCount; j++)
				{
					Object.Destroy(m_CategoryRoots[i].transform.GetChild(j).gameObject);
				}
			}
		}
		m_VectorList = new List<List<Vector2>>();
		m_ConvertVectorList = new List<List<Vector2>>();
		for (int k = 0; k < personalMapParam.Count; k++)
		{
			List<Vector2> list = new List<Vector2>();
			for (int l = 0; l < personalMapParam[k].Count; l++)
			{
				list.Add(PersonalMapConverter.ConvertCoordinate(personalMapParam[k][l], k + 1, PersonalMapConverter.SKINSHIP_PERSONAL_MAP_RADIUS, PersonalMapConverter.SKINSHIP_PERSONAL_MAP_POINT_ADJUST));
			}
			m_VectorList.Add(list);
		}
		m_ConvertVectorList = PersonalMapConverter.ConvertPointCategory(m_VectorList);
		for (int m = 0; m < m_ConvertVectorList.Count; m++)
		{
			// Example: value 50 with thresholds 20, 40, 60, 80 gives get, get, near, not-get.
			// Because flag starts true, an unreached first threshold also gets the near icon.
			bool flag = true;
			for (int n = 0; n < m_ConvertVectorList[m].Count; n++)
			{
				GameObject gameObject = null;
				// Indices come from the converted list's shape, so categoryWindowPointList and
				// personalMapParam must be at least that large.
				if (categoryWindowPointList[m] >= personalMapParam[m][n])
				{
					gameObject = Object.Instantiate(m_ParamNearAndGetIcon, m_ParamNearAndGetIcon.transform.position, Quaternion.identity);
					flag = true;
				}
				else if (flag)
				{
					flag = false;
					gameObject = Object.Instantiate(m_ParamNearAndGetIcon, m_ParamNearAndGetIcon.transform.position, Quaternion.identity);
				}
				else
				{
					gameObject = Object.Instantiate(m_ParamNotGetIcon, m_ParamNotGetIcon.transform.position, Quaternion.identity);
				}
				gameObject.transform.SetParent(m_CategoryRoots[m].transform);
				gameObject.transform.localPosition = m_ConvertVectorList[m][n];
				// Scale and rotation are reset after reparenting so each marker matches its root.
				gameObject.transform.localScale = Vector3.one;
				gameObject.transform.localRotation = Quaternion.identity;
			}
		}
	}
}
