/*
 * Base for card-list screens that keeps the shown cards in userCardList and the sort direction in
 * the Y scale of an icon. Sorting goes through the card sort popup; SortOrderListUpdate reverses
 * the result when the direction is descending, and the subclass's CreateCardList override redraws.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CharaSelectBase : BaseMenu
{
    [Header("--順序排列按鈕icon")]
    [SerializeField]
    private RectTransform m_SortOrderIcon = null;

    protected bool isChangeSortOrder = true;

    protected List<Data_CardParam> userCardList
    {
        get; set;
    }

    /// <summary>
    /// Positive Y scale means ascending; -1 mirrors the icon for descending.
    /// </summary>
    protected bool isAscendingOrder
    {
        get { return (m_SortOrderIcon.GetScaleY() > 0); }
        set { m_SortOrderIcon.SetScaleY(value ? 1 :-1); }
    }

    public override void Init(Dictionary<string, object> hash)
    {
        base.Init(hash);
        isAscendingOrder = true;
    }

    protected virtual void CreateCardList(System.Action createEndCallback = null)
    {

    }

    protected virtual void OnClickSort()
    {
        SoundManager.PlaySE(2u);

        PopupManager.ShowPopupCardSort(userCardList, (list) =>
        {
            SortOrderListUpdate(list);
            CreateCardList();
        });
    }

    /// <summary>
    /// 並び順によるリストのセット 
    /// </summary>
    /// <param name="_list"></param>
    protected void SortOrderListUpdate(List<Data_CardParam> _list)
    {
        //逆リストの場合
        if (!isAscendingOrder)
        {
            var reverseUserCardList = new List<Data_CardParam>();
            //逆収集
            for (int i=_list.Count-1; 0 <= i ; i--)
            {
                reverseUserCardList.Add(_list[i]);
            }
            userCardList = reverseUserCardList;
        }
        else
        {
            userCardList = _list;
        }
    }

    /// <summary>
    /// カードの昇順・降順 変更
    /// </summary>
    protected virtual void OnClickSortOrder()
    {
        // Ignored while a subclass has cleared the flag during a rebuild.
        if (!isChangeSortOrder)
        {
            return;
        }

        //SE再生
        SoundManager.PlaySE(8u);

        //並び順逆転(true ⇒ false か false ⇒ true)
        isAscendingOrder = !isAscendingOrder;

        //反転リスト作成
        var reverseUserCardList = new List<Data_CardParam>();
        // Reverses the current list instead of re-sorting: [A, B, C] becomes [C, B, A].
        for (int i = userCardList.Count - 1; 0 <= i; i--)
        {
            reverseUserCardList.Add(userCardList[i]);
        }

        userCardList = reverseUserCardList;
        CreateCardList();
    }
}
