/*
 * Shows a scrolling list of helper users for a quest and reports the chosen one through a
 * callback. Init fetches the title text and calls Open, which requests the list from the server,
 * using a tutorial endpoint during the first tutorial, and then opens the popup and starts
 * HelpInit. HelpInit builds one item per entry, loading each character icon in turn and keeping
 * its resource key so that OnDestroy can unload it. A click passes the entry at the clicked index
 * to the callback and hides the popup, and isTouch blocks further clicks until the object is
 * enabled again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupHelpSelect : PopupBase
{
	private const string TEXT_ID_TITLE = "battlemenu_helpselect_title";

	[SerializeField]
	private GameObject m_HelperPref;

	[SerializeField]
	private Transform m_HelpParent;

	[SerializeField]
	private ScrollRect m_Scroll;

	[SerializeField]
	private UtilScrollRectSe m_ScrollSe;

	private List<HelpSelectItem> m_HelpItems;

	private System.Action<Data_BattleHelpUser> m_ListClickCallback;

	private bool isTouch;

	/// <summary>
	/// Keys of the loaded icons; OnDestroy unloads each one.
	/// </summary>
	private	List<ulong>	m_uKeyList	= new List<ulong>();

	private List<Data_BattleHelpUser> m_helpUserDataList;
	
	void OnEnable()
	{
		// Re-enables clicking each time the popup is shown again after OnClickButton hid it.
		isTouch = false;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		for (int i = 0; i < m_uKeyList.Count; i++)
		{
			ResourceLoad.Unload(m_uKeyList[i]);
		}
	}

	public void Open(string title, int questType, System.Action<Data_BattleHelpUser> listClickCallback, System.Action backKeyCallBack)
	{
		System.Collections.Hashtable hash = new System.Collections.Hashtable();
		hash["deckFlg"] = 0;
		hash["questListType"] = questType;

		Api.Request(
			TutorialManager.IsFirstTutorial ? "tutorial/helpList" : "battle/getHelpUserDataList",
			hash,
			(object result) =>
			{
				DataBase dataBase = new DataBase(result);
				m_helpUserDataList = new List<Data_BattleHelpUser>();
				m_helpUserDataList = dataBase.CreateList<Data_BattleHelpUser>("helpUserDataList");
				m_ListClickCallback = listClickCallback;

				m_HelpItems = new List<HelpSelectItem>();

				gameObject.SetActive(true);
				
				// ボタンの参照をとり直す
				buttonGroup.ResetChildReference();
				// During the first tutorial no back-key callback is passed.
				Open(title, TutorialManager.IsFirstTutorial ? null : backKeyCallBack);
				StartCoroutine(HelpInit());

			});
	}

	private IEnumerator HelpInit()
	{
		int cnt = 0;
		while (cnt < m_helpUserDataList.Count)
		{
			GameObject helperObj = Instantiate(m_HelperPref);
			helperObj.transform.SetParent(m_HelpParent);
			helperObj.transform.SetPos(new Vector3(0, 0, 0));
			helperObj.transform.SetScale(new Vector3(1, 1, 1));

			m_HelpItems.Add(helperObj.GetComponent<HelpSelectItem>());
			// Each icon load is awaited before the next item is created, so the items fill in one
			// at a time in list order.
			yield return StartCoroutine(ResourceLoad.LoadCharaIcon(m_helpUserDataList[cnt].mstCardID, (ukey, obj, sp) =>
			{
				HelpSelectItem helper = helperObj.GetComponent<HelpSelectItem>();
				// cnt is read by reference here, so the index given to the item matches this entry
				// only if the callback runs before the awaited load ends and cnt is incremented.
				helper.Init(cnt, m_helpUserDataList[cnt], sp, () =>
				{
					gameObject.SetActive(false);
				},
				OnClickButton);

				m_uKeyList.Add(ukey);
			}));

			cnt++;
		}

		// ボタンの参照をとり直す
		buttonGroup.ResetChildReference();

		yield return null;

		// The scroll sound stays off from Init until the list is built and one more frame has
		// passed.
		m_ScrollSe.ActiveSe = true;
	}
	
	public void Init(int questType, System.Action<Data_BattleHelpUser> listClickCallback, System.Action backKeyCallback)
	{
		m_ScrollSe.ActiveSe = false;
		base.Init();
		Open(GlobalText.GetText(TEXT_ID_TITLE), questType, listClickCallback, backKeyCallback);
	}
	
	public override void Init()
	{
		m_ScrollSe.ActiveSe = false;
		base.Init();
	}
	
	public override void OpenEnd()
	{
		if (TutorialManager.IsFirstTutorial)
		{
			// スクロール不可
			m_Scroll.enabled = false;
			// Needs at least one item; the tutorial is pointed at the first item's first child.
			TutorialManager.TutorialProcessRun(m_HelpItems[0].transform.GetChild(0).gameObject);
		}
		else
		{
			// チュートリアル以外ではバックキーを有効化する
			InputManager.BackKeyEventLock(false);
		}
	}
	
	protected override void OnClickButton(int num)
	{
		if (isTouch)
		{
			return;
		}
		isTouch = true;

		base.OnClickButton(num);
		SoundManager.PlaySE(2u);

		if (m_ListClickCallback != null)
		{
			// num indexes m_helpUserDataList, so the button indices must follow list order.
			m_ListClickCallback(m_helpUserDataList[num]);
		}
		gameObject.SetActive(false);
	}
	
	public void OnClickCloseButton()
	{
		Debug.Log("OnClickCloseButton");
		Close();
		SoundManager.PlaySE(3u);
	}
	
	public void OnBack()
	{
		m_ScrollSe.ActiveSe = false;
		Close();
	}
}
