/*
 * Lists the stages of a quest list as an accordion, where a stage row opens to hold one shared
 * QuestSelectGroup. Start hooks up the button group clicks, and Init rebuilds the rows. Selecting
 * a stage starts a coroutine that hides the group in the old row, shrinks that row, grows the new
 * row and moves the group into it. Selecting the open stage again closes it. m_AnimCoroutine
 * blocks new selections while it runs. openingIndex is -1 when no stage is open, and it is passed
 * with the quest index to the select and detail callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BattleSelectGroup : MonoBehaviour
{
	[Header("----舞台相關")]
	[Header("--舞台按鈕管理用")]
	[SerializeField]
	MenuButtonGroup m_StageButtonGroup;
	[Header("--捲動功能")]
	[SerializeField]
	UnityEngine.UI.ScrollRect m_ScrollRect;
	[Header("--舞台項目")]
	[SerializeField]
	StageSelectItem m_StageSelectPref;

	[Header("----任務相關")]
	[Header("--任務管理用")]
	[SerializeField]
	MenuButtonGroup m_QuestButtonGroup;
	[Header("任務選擇群組")]
	[SerializeField]
	QuestSelectGroup m_QuestGroup;
	[Header("圖表")]
	[SerializeField]
	UnityUIAtlas m_Atlas;

	Action<int, int> m_OnSelectQuest;

	MenuStageBattleSelect m_StageBattleSelect;

	List<StageSelectItem> m_Items;
	/// <summary>
	/// This is the row that currently holds the quest group; it is kept after closing so the next
	/// open can shrink it.
	/// </summary>
	StageSelectItem m_OpeningItem;
	UnityEngine.Coroutine m_AnimCoroutine;
	Action<int, int> m_OnSelectAreaDetail;

    public int openingIndex { get; private set; }
	const int NULL_STAGE_INDEX = -1;

	void Start() {
		CommonUI.Show (CommonUI.eMenuType.Battle);
		CommonUI.HideFooter();

		CommonUI.ShowHome();
		CommonUI.ShowBP();
		CommonUI.ShowStone();

		m_StageButtonGroup.onClickEvent += OnClickStage;
		m_QuestButtonGroup.onClickEvent += OnClickQuest;
    }

    public void Init(Action<int, int> onSelectquest, List<Data_BattleQuest> questList, Action<int, int> onSelectAreaDetail) {
		m_OnSelectQuest = onSelectquest;
		m_OnSelectAreaDetail = onSelectAreaDetail;
		// The menu is kept and opened again for another quest type, so the stages of the list shown before
		// go first (as the timed refresh does); else they stay in the scroll view above the new ones.
		if (m_Items != null) {
			DestroyItems();
		}
		m_Items = new List<StageSelectItem>();

        for (int i = 0; i < questList.Count; i++) {
            // クエスト項目作成
            StageSelectItem item = Instantiate(m_StageSelectPref);
			item.transform.SetParent(m_ScrollRect.content.transform);
			item.transform.localPosition = new Vector3(0, 0, 0);
			item.transform.localScale = new Vector3(1, 1, 1);

			item.Init(i, questList[i]);
			m_Items.Add(item);
        }

        m_StageButtonGroup.ResetChildReference();
		openingIndex = NULL_STAGE_INDEX;
	}

    public System.Collections.IEnumerator InitOpenStage(int _openNum)
    {
        SelectStage(_openNum, false);
        yield return new WaitForSeconds(0.2f);

        // Opens a stage without sound, waits 0.2 s, then scrolls. With 6 rows max becomes 4, so
        // stage 1 gives (4-1)/4 = 0.75, near the top. Stage 5 gives -0.25, which is clamped to 0,
        // the bottom.
        float max = m_Items.Count - 1;
        if(max > 0)
        {
            max--;
        }
        // OpenNumの位置に移動する
        float tra = Mathf.Max((max - _openNum) / max, 0f);
        m_ScrollRect.verticalNormalizedPosition = tra;
    }

    void OnClickStage(int index) {
		SelectStage(index, true);
	}

    private void SelectStage(int index, bool playSe)
    {
        if ( m_AnimCoroutine != null ) return;		// クエストの表示切り替え演出中なら弾く

		// Selecting the open stage again closes it and plays sound 3.
		if (openingIndex == index) {
			CloseQuest();

			SoundManager.PlaySE (3u, false);
		} else {
			if( playSe )
			{
				SoundManager.PlaySE (1u, false);
			}
			openingIndex = index;
			m_AnimCoroutine = StartCoroutine(ShowQuestCoroutine(m_Items[index]));
		}
	}

	System.Collections.IEnumerator ShowQuestCoroutine(StageSelectItem item) {
		RectTransform questRect = m_QuestGroup.rectTransform;
		if (m_OpeningItem != null) {
			yield return m_QuestGroup.Hide();
			// The old row's shrink is not awaited, so it runs while the new row grows.
			m_OpeningItem.ResizeAnime(item.baseHeight, Easing.Type.OutQuad, false);
		}
		m_OpeningItem = item;
		yield return item.ResizeAnime(item.baseHeight + questRect.sizeDelta.y, Easing.Type.OutQuad, true);
		// The group is moved into the row without keeping its world position, set 16 units up, and
		// its x size delta is cleared while its height is kept.
		questRect.SetParent(item.rectTransform, false);
		questRect.anchoredPosition = new Vector2(0, 16);
		questRect.sizeDelta = new Vector2(0, questRect.sizeDelta.y);
		m_QuestGroup.Show(item.m_dataQest, OnClickDetile);
		m_AnimCoroutine = null;
	}

	public YieldInstruction CloseQuest() {
        if (openingIndex == NULL_STAGE_INDEX) {
			return null;
		}
		// Stops any running animation and returns the close coroutine so callers can yield on it.
		// Returns null when nothing is open.
		if(m_AnimCoroutine != null) StopCoroutine(m_AnimCoroutine);
		m_AnimCoroutine = StartCoroutine(CloseQuestCoroutine(m_Items[openingIndex]));
        openingIndex = NULL_STAGE_INDEX;
		return m_AnimCoroutine;
	}

	System.Collections.IEnumerator CloseQuestCoroutine(StageSelectItem item) {
		yield return m_QuestGroup.Hide();
		yield return m_OpeningItem.ResizeAnime(item.baseHeight, Easing.Type.OutQuad, false);
		m_AnimCoroutine = null;
	}

	void OnClickQuest(int index) {
		SoundManager.PlaySE (2u, false);

		if (m_OnSelectQuest != null) {
			// Passes the open stage index, or -1 if none is open, with the quest index.
			m_OnSelectQuest(openingIndex, index);
		}
	}

	void OnClickDetile(int index) {
		SoundManager.PlaySE (2u, false);

		if( m_OnSelectAreaDetail != null ){
			m_OnSelectAreaDetail(openingIndex, index);
		}
	}

	public void DestroyItems() {
		m_QuestGroup.HideImmediate();

		// The quest group is moved back under this object first so it is not destroyed with its
		// row.
		m_QuestGroup.transform.SetParent( this.transform , false );

		if( m_AnimCoroutine != null ) {
			StopCoroutine(m_AnimCoroutine);
			m_AnimCoroutine = null;
		}

		// DestroyImmediate removes the rows at once, before Init adds new ones.
		m_Items.ForEach(item => DestroyImmediate(item.gameObject));
		m_Items.Clear();
	}
}
