/*
 * Sort popup for a ranking: it shows one item per sort option with the current one marked, and a
 * tap reports that option's index and closes. Open sizes the panel, creates the items under the
 * grid, hooks the button group and then opens; OnEnter closes without reporting.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupRankingSort : PopupBase
{
	#region 定数
	static readonly string TXT_KEY_TITLE = "common_sort";
	#endregion

	#region Serialize変数
	[SerializeField] private GameObject m_ItemObj = null;
    [SerializeField] private GridLayoutGroup m_Grid = null;
    [SerializeField] private RectTransform m_RectTra = null;
	[SerializeField] private UtilScrollRectSe m_ScrollSE = null;
	#endregion

	#region Private変数
	private Action<int> m_Callback;
	#endregion

	#region Public関数
	/// <summary>
	/// ポップアップを開く
	/// </summary>
	public void Open( Data_Ranking _ranking, int nowSelectIndex, Action<int> callback)
    {
		//Callback登録
		m_Callback = callback;

		//PopUpの高さを再設定
		float itemHeight = _ranking.sortList.Count % 2 * (m_Grid.cellSize.y + m_Grid.spacing.y);
		// The height is sortList.Count % 2 times one row (cell height plus spacing), because %
		// binds before *; for example, 3 options give one row and 4 give zero.
		m_RectTra.sizeDelta = new Vector2(m_RectTra.sizeDelta.x, itemHeight);
		
        // リストを作成
        for (int i = 0; i < _ranking.sortList.Count; ++i)
        {
            var tmpobj = Instantiate(m_ItemObj);
            Util.Attach(m_Grid.gameObject, tmpobj);
            // ほかに例外を作らなくてFIX できるので一言で済ませる
            tmpobj.GetComponent<MenuRankingSortItem>().Init(
                    i,
                    _ranking.sortList[i],
                    nowSelectIndex == i);
            // When userRecordID is 0, the first option is hidden.
            if ( i == 0 &&
               _ranking.userRecordID == 0 )
            {
                tmpobj.gameObject.SetActive( false );
            }
        }

        // 各ボタンに対応付け
        buttonGroup.onClickEvent += ( index ) =>
        {
            SoundManager.PlaySE( 2u );
            // The callback gets the tapped index before the popup closes.
            m_Callback(index);
            OnClose();
        };
        buttonGroup.ResetChildReference( );

        Open(GlobalText.GetText(TXT_KEY_TITLE), OnEnter);
	}

	/// <summary>
    /// 決定ボタン
    /// </summary>
    public void OnEnter()
    {
        SoundManager.PlaySE( 3u );
        OnClose();
    }

	/// <summary>
	/// 終了
	/// </summary>
	public void OnClose()
	{
		// Scroll SE is turned off before closing so closing plays no scroll sound.
		m_ScrollSE.ActiveSe = false;
		Close();
	}
	#endregion
}
