/*
 * Gathers the MenuButtonContents under this object, sorted by button number, and forwards any of
 * their clicks as onClickEvent with that number. The list is built lazily or in Start, and the two
 * context-menu methods renumber buttons in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuButtonGroup : MonoBehaviour
{
	[Header("--是否包含非執行中的物件")]
	[SerializeField] private bool m_IncludeInactive = true;

	private MenuButtonContents[] m_Contents;
	private MenuButtonContents[] contents
	{
		get
		{
			if (m_Contents == null)
				ResetChildReference();
			return m_Contents;
		}
		set { m_Contents = value; }
	}

	public event System.Action<int> onClickEvent;

	public int contentsCount
	{
		get { return contents.Length; }
	}

	void Start()
	{
		if (m_Contents == null)
			ResetChildReference();
	}

	private void OnClick(int num)
	{
		(onClickEvent ?? (_ => { }))(num);
	}

	/// <summary>取得指定索引值的按鈕物件</summary>
	public MenuButtonContents GetContent(int index)
	{
		return contents[index];
	}

	/// <summary>重新取得資料</summary>
	public void ResetChildReference()
	{
		contents = GetComponentsInChildren<MenuButtonContents>(m_IncludeInactive);
		// Because of this sort, GetContent(i) returns the button with the i-th smallest number,
		// not the i-th one in the hierarchy.
		System.Array.Sort(contents, (a, b) => { return a.buttonNum - b.buttonNum; });

		for (int i = 0; i < contents.Length; i++)
		{
			contents[i].Init(OnClick);
		}
	}

	[ContextMenu("AutoSetContentsNum")]
	public void AutoSetContentsNum()
	{
		contents = GetComponentsInChildren<MenuButtonContents>(m_IncludeInactive);
		for (int i = 0; i < contents.Length; i++)
		{
			contents[i].buttonNum = i;
		}
	}

	[ContextMenu("AutoSetChiltComponent")]
	public void AutoSetContentsComponent()
	{
		// Slots for skipped inactive children stay null, and numbers follow the child index. If
		// only children 0 and 2 are active, the buttons are numbered 0 and 2.
		contents = new MenuButtonContents[transform.childCount];
		for (int i = 0; i < transform.childCount; i++)
		{
			if (!m_IncludeInactive && !transform.GetChild(i).gameObject.activeInHierarchy)
				continue;

			var content = transform.GetChild(i).GetComponent<MenuButtonContents>();
			if (!content)
			{
				content = transform.GetChild(i).gameObject.AddComponent<MenuButtonContents>();
			}
			content.buttonNum = i;
			contents[i] = content;
		}
		return;
	}
}
