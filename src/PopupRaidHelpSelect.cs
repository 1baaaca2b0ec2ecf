/*
 * Lists the help users for a raid and reports the chosen index to the caller. Open builds one item
 * per entry through ItemListCreator, and each item gets an icon looked up by its deck's first
 * master card ID. Once the list is built, the completion callback wires the button group,
 * activates the object and opens the popup. One tap can arrive both from the item's own callback
 * and from the button group, so m_ItemSelected lets only the first call report and close. Scroll
 * SE stays off while opening and is turned back on in OpenEnd.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupRaidHelpSelect : PopupBase
{
    [SerializeField] private ItemListCreator m_List = null;
    [SerializeField] private RectTransform m_ListItem = null;

	[SerializeField] private UtilScrollRectSe m_ScrollRectSe = null;

	#region 定数
	static readonly string TXT_KEY_TITLE = "common_help_select";
	#endregion

	#region Private変数
	private Action<int> m_ItemCallback;
	private bool m_ItemSelected;
	#endregion

	#region Public関数
	/// <summary>
	/// ポップアップを開く外部用As
	/// </summary>
	/// <param name="_helpList">ヘルプ一覧</param>
	/// <param name="_cardDic">連動IconImage辞書</param>
	/// <param name="_callback">ボタン選択時コールバック</param>
	public void Open(List<Data_BattleHelpUser> _helpList, Dictionary<uint, Sprite> _cardDic, Action<int> _callback)
    {

		// Kept off until OpenEnd so opening plays no scroll sound.
		m_ScrollRectSe.ActiveSe = false;

		m_ItemCallback = _callback;
		// Reset on each Open so a reopened popup accepts a selection again.
		m_ItemSelected = false;
        // ItemListを作成
        m_List.Init
        (
            _helpList.Count,
            m_ListItem,
            ( num, item ) =>
            {
                Sprite tmpIcon = null;
                // The icon stays null when the dictionary has no sprite for that card ID.
                if (_cardDic.ContainsKey(_helpList[num].deckData.masterCardIDs[0]))
                {
                    tmpIcon = _cardDic[_helpList[num].deckData.masterCardIDs[0]];
                }

                item.GetComponent<MenuCoopRaidHelpItem>().Init
                ( 
                    _helpList[ num ], // ヘルプキャラ情報
                    tmpIcon,  // 使用キャラのIcon
                    num,    // item番号
                    ( index ) =>
                    {
                        if ( m_ItemSelected ) return;
                        m_ItemSelected = true;
                        OnItemClick( index );
                        Close();
                    },
                    () => { Close(); }
                );
            },
            ( ) =>
            {
                // 各ボタンに対応付け
                buttonGroup.onClickEvent += ( i ) =>
                {
                    // Grid button clicks select the same way as the item's own callback; only the
                    // first of the two for one tap is acted on.
                    if ( m_ItemSelected ) return;
                    m_ItemSelected = true;
                    OnItemClick( i );
                    Close();
                };
                // This runs in the completion callback, after every item exists, so the group
                // picks up all of them.
                buttonGroup.ResetChildReference();
                gameObject.SetActive( true );
                Open
                (
                    GlobalText.GetText( TXT_KEY_TITLE ),
                    OnEnter
                );
            },
            true
        );
    }
	#endregion

	#region Private関数
	/// <summary>
	/// アイテムクリック時
	/// </summary>
	/// <param name="index"></param>
	private void OnItemClick(int index)
	{
		
		m_ScrollRectSe.ActiveSe = false;
		SoundManager.PlaySE(2u);
		// With no callback, a selection only closes the popup.
		if (m_ItemCallback != null)
		{
			m_ItemCallback(index);
		}
		
	}

    // -------------------
    // 決定ボタン
    // -------------------
    public void OnEnter()
    {
		// OnEnter closes without reporting any index.
		m_ScrollRectSe.ActiveSe = false;
        SoundManager.PlaySE( 2u );

        Close();
    }

	#endregion

	public override void OpenEnd()
	{
		//base
		base.OpenEnd();

		//もう一回ONにしてみよう
		m_ScrollRectSe.ActiveSe = true;
	}
}
