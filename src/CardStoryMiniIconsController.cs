/*
 * Keeps a hidden template icon and clones it under the template's parent, once per added sprite.
 * Clones are kept in a list so they can be reordered or all destroyed, while the template itself
 * stays.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardStoryMiniIconsController : MonoBehaviour {

	[SerializeField]
	CardStoryMiniIcon m_MiniIcon;
	List<CardStoryMiniIcon> m_IconList = new List<CardStoryMiniIcon>();


	// Use this for initialization
	void Start () {
		m_MiniIcon.gameObject.SetActive(false);
	}

	public void AddIcon(Sprite sprite)
	{
		CardStoryMiniIcon icon = Object.Instantiate(m_MiniIcon);
		icon.transform.SetParent(m_MiniIcon.transform.parent,false);
		icon.SetSprite(sprite);
		// The clone is activated explicitly because Start leaves the template it copies inactive.
		icon.gameObject.SetActive(true);
		m_IconList.Add(icon);
	}

	public void AdjustDisplay()
	{
		for(int i = 0;i < m_IconList.Count;++i)
		{
			// Each icon is moved to the front in list order, so the last one added ends up first.
			// For A, B and C the order becomes C, B, A.
			m_IconList[i].transform.SetAsFirstSibling();
		}
	}

	public void DestroyAllIcons()
	{
		for(int i = 0;i < m_IconList.Count;++i)
		{
			Destroy(m_IconList[i].gameObject);
		}
		m_IconList.Clear();
	}
}
