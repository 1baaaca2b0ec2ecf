/*
 * Lays out this object's children on a grid of fixed-size cells, in edit mode as well as play
 * mode. Reposition steps through visible children in sibling order, or by name when m_Sorted is
 * set, and starts a new line after m_MaxPerLine items. PivotSetup then shifts them so their bounds
 * are centred on this transform when m_Pivot is Center. Setting m_RepositionNow asks for a layout
 * on the next Update, and a Reposition call made before Start is deferred the same way.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class GridGroup : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical
	}

	public enum Pivot
	{
		Start,
		Center
	}

	public GridGroup.Arrangement m_Arrangement;
	public GridGroup.Pivot m_Pivot;
	public float m_CellWidth = 200f;
	public float m_CellHeight = 200f;
	public int m_MaxPerLine;
	public bool m_RepositionNow;
	public bool m_Sorted;
	public Vector2 m_LineSlide;
	public bool m_HideInactive = true;
	private bool m_Started;

	private void Start()
	{
		m_Started = true;
		Reposition();
	}

	private void Update()
	{
		if (m_RepositionNow)
		{
			m_RepositionNow = false;
			Reposition();
		}
	}

	public static int SortByName(Transform a, Transform b)
	{
		return string.Compare(a.name, b.name);
	}

	public static int SortHorizontal(Transform a, Transform b)
	{
		return a.localPosition.x.CompareTo(b.localPosition.x);
	}

	public static int SortVertical(Transform a, Transform b)
	{
		// The arguments are reversed so that a larger y sorts first, giving top-to-bottom order.
		return b.localPosition.y.CompareTo(a.localPosition.y);
	}

	/// <summary>
	/// Orders visible children by their current position along the arrangement axis; Reposition
	/// does not call this and orders by name or by sibling index instead.
	/// </summary>
	public List<Transform> GetChildList()
	{
		Transform transform = base.transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!m_HideInactive || (child && child.gameObject.activeInHierarchy))
			{
				list.Add(child);
			}
		}
		if (m_Arrangement == GridGroup.Arrangement.Horizontal)
		{
			list.Sort(SortHorizontal);
		}
		else if (m_Arrangement == GridGroup.Arrangement.Vertical)
		{
			list.Sort(SortVertical);
		}
		return list;
	}

	/// <summary>
	/// Children are placed at cell * index. indexInLine is the position within a line and lineIndex is the line.
	/// For example, Horizontal with MaxPerLine 3 and 200 by 200 cells puts the fifth visible child
	/// (indexInLine 1, lineIndex 1) at (200, -200).
	/// </summary>
	public void Reposition()
	{
		if (!m_Started)
		{
			m_RepositionNow = true;
			return;
		}
		Transform transform = base.transform;
		int indexInLine = 0;
		int lineIndex = 0;
		if (m_Sorted)
		{
			List<Transform> list = new List<Transform>();
			for (int i = 0; i < transform.childCount; i++)
			{
				Transform child = transform.GetChild(i);
				if (child && (!m_HideInactive || child.gameObject.activeInHierarchy))
				{
					list.Add(child);
				}
			}
			list.Sort(SortByName);
			int j = 0;
			int count = list.Count;
			while (j < count)
			{
				Transform child = list[j];
				if (!child.gameObject.activeInHierarchy && m_HideInactive)
				{
					j++;
					continue;
				}
				float z = child.localPosition.z;
				// Arrangement value 0 is Horizontal; in the other case the roles swap, so
				// indexInLine steps down a column and lineIndex steps to the right.
				child.localPosition = ((m_Arrangement != 0) ? new Vector3(m_CellWidth * (float)lineIndex, (0f - m_CellHeight) * (float)indexInLine, z) : new Vector3(m_CellWidth * (float)indexInLine, (0f - m_CellHeight) * (float)lineIndex, z));
				// Adds a per-line stagger: with Horizontal and a slide of (20, 0), row 1 moves
				// right by 20 and row 2 by 40.
				child.localPosition += ((m_Arrangement != 0) ? new Vector3(m_LineSlide.x * (float)indexInLine, m_LineSlide.y * (float)lineIndex, 0f) : new Vector3(m_LineSlide.x * (float)lineIndex, m_LineSlide.y * (float)indexInLine, 0f));
				if (++indexInLine >= m_MaxPerLine && m_MaxPerLine > 0)
				{
					indexInLine = 0;
					lineIndex++;
				}
				j++;
			}
		}
		else
		{
			for (int k = 0; k < transform.childCount; k++)
			{
				Transform child = transform.GetChild(k);
				if (!child.gameObject.activeInHierarchy && m_HideInactive)
				{
					continue;
				}
				float z2 = child.localPosition.z;
				child.localPosition = ((m_Arrangement != 0) ? new Vector3(m_CellWidth * (float)lineIndex, (0f - m_CellHeight) * (float)indexInLine, z2) : new Vector3(m_CellWidth * (float)indexInLine, (0f - m_CellHeight) * (float)lineIndex, z2));
				child.localPosition += ((m_Arrangement != 0) ? new Vector3(m_LineSlide.x * (float)indexInLine, m_LineSlide.y * (float)lineIndex, 0f) : new Vector3(m_LineSlide.x * (float)lineIndex, m_LineSlide.y * (float)indexInLine, 0f));
				if (++indexInLine >= m_MaxPerLine && m_MaxPerLine > 0)
				{
					indexInLine = 0;
					lineIndex++;
				}
			}
		}
		// PivotSetup works on world positions over the children laid out above. It must
		// run after the local positions above have been set.
		PivotSetup();
	}

	private void PivotSetup()
	{
		Transform transform = base.transform;
		List<Transform> list = new List<Transform>();
		for (int k = 0; k < transform.childCount; k++)
		{
			Transform child2 = transform.GetChild(k);
			if (child2 && (!m_HideInactive || child2.gameObject.activeInHierarchy))
			{
				list.Add(child2);
			}
		}
		// With one child or none, nothing is centred, so a lone child stays at the local origin
		// even when m_Pivot is Center.
		if (list.Count <= 1)
		{
			return;
		}
		Vector3 max = list[0].position;
		Vector3 min = list[0].position;
		for (int i = 0; i < list.Count; i++)
		{
			if (max.x < list[i].position.x)
			{
				max.x = list[i].position.x;
			}
			if (max.y < list[i].position.y)
			{
				max.y = list[i].position.y;
			}
			if (min.x > list[i].position.x)
			{
				min.x = list[i].position.x;
			}
			if (min.y > list[i].position.y)
			{
				min.y = list[i].position.y;
			}
		}
		Vector3 offset = Vector3.zero;
		if (m_Pivot == GridGroup.Pivot.Center)
		{
			// Example: three unscaled Horizontal cells 200 wide under a parent at the origin span
			// x 0 to 400, so the centre is 200 and every child moves left by 200.
			Vector3 center = (max + min) / 2f;
			offset -= center - base.transform.position;
		}
		for (int j = 0; j < list.Count; j++)
		{
			Transform child = list[j];
			// Only x and y are shifted; z keeps the value set by the layout.
			child.position += new Vector3(offset.x, offset.y, 0f);
		}
	}
}
