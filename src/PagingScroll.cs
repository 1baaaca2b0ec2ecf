/*
 * Turns a horizontal ScrollRect into paged scrolling over the children of a GridLayoutGroup on its
 * content. Awake derives the page width from the grid's cell size and spacing, then jumps to page
 * 0. Ending a drag starts a snap coroutine: it waits for the content to nearly stop, picks the
 * nearest page and eases to it. Starting a drag cancels that snap. SetPage jumps and MovePage
 * animates; both clamp the index, set pageIndex and raise onUpdatePageEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(ScrollRect))]
public class PagingScroll : MonoBehaviour , IBeginDragHandler ,IEndDragHandler
{
    Coroutine m_CenteringCoroutine = null;
    Coroutine m_SnapCoroutine = null;

    [Header("--開始置中後的捲動速度")]
    [SerializeField]
    float startCenteringSpeed = 8f;

    [Header("--置中所需時間")]
    [SerializeField]
    float centeringTime = 0.2f;

    void Reset()
    {
        startCenteringSpeed = 0.8f;
        centeringTime = 0.2f;
    }

    void Start()
    {

    }

    void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
        grid = content.GetComponent<GridLayoutGroup>();

        //ページ幅を計算
        if (grid != null)
        {
            // Example: cellSize.x 300 and spacing.x 20 give a page width of 320.
            pageWidth = grid.cellSize.x + grid.spacing.x;
        }else{
            Debug.LogError("not found GridLayoutGroup");
        }

        //ページの初期化
        SetPage(0);
    }

    //ページ移動
    Vector2 GetPagePos(int _pageIndex)
    {
        // Page i sits at x = -i * pageWidth, so with width 320 page 2 is at -640, while y is kept
        // as it is.
        float pagePosX = -_pageIndex * pageWidth;
        return new Vector2( pagePosX , content.anchoredPosition.y );
    }
    YieldInstruction MovePageMotion(int _pageIndex)
    {
        if( m_CenteringCoroutine != null )
        {
            StopCoroutine( m_CenteringCoroutine );
        }
        
        Vector2 fromPos = content.anchoredPosition;
        Vector2 toPos = GetPagePos( _pageIndex );

        // Eases from the current position to the target over centeringTime on an OutQuad curve and
        // returns the coroutine, so callers can yield on it.
        m_CenteringCoroutine = StartCoroutine( Easing.RateTimeEasing( centeringTime , Easing.Type.OutQuad , (r)=>
        {
            content.anchoredPosition = Vector2.Lerp( fromPos , toPos , r );
        } ));

        return m_CenteringCoroutine;
    }


    //スナップ処理
    IEnumerator SnapCoroutine()
    {
        Vector2 prevPos = Vector2.zero;

        //静止待ち
        do{
            // Loops until the content moves less than startCenteringSpeed units in one frame; the
            // scroll's remaining inertia is then stopped.
            prevPos = content.anchoredPosition;
            yield return null;
        }while( Vector2.Distance( prevPos , content.anchoredPosition ) >= startCenteringSpeed );
        scrollRect.StopMovement();

        //ページを選択
        int _pageIndex = (int)((content.anchoredPosition.x - pageWidth/2) / pageWidth );

        // The index comes from x. With width 320, x = -500 gives (-500 - 160) / 320 = -2.06,
        // truncated to -2, so page 2, the nearer one.
        yield return MovePage(-_pageIndex);
        yield return null;

        scrollRect.StopMovement();
    }

    //ドラッグ開始
    public void OnBeginDrag ( PointerEventData eventData )
    {
        // A new drag cancels a pending snap so the snap does not fight the drag.
        if( m_SnapCoroutine != null )
        {
            StopCoroutine(m_SnapCoroutine);
        }
    }
    //ドラッグ終了
    public void OnEndDrag(PointerEventData eventData)
    {
        m_SnapCoroutine = StartCoroutine( SnapCoroutine() );
    }



    //ページにジャンプ
    public void SetPage( int _pageIndex )
    {
        // Jumps without animation; an index past the end is clamped to the last page.
        _pageIndex = Mathf.Clamp( _pageIndex , 0 , pageLength-1 );

        content.anchoredPosition = GetPagePos( _pageIndex );
        pageIndex = _pageIndex;

        if(onUpdatePageEvent != null)
            onUpdatePageEvent();
    }
    //ページ移動コルーチン
     public YieldInstruction MovePage( int _pageIndex )
    {
        _pageIndex = Mathf.Clamp( _pageIndex , 0 , pageLength-1 );

        YieldInstruction returnParam = MovePageMotion( _pageIndex );
        // pageIndex and the event change at once, before the easing has finished.
        pageIndex = _pageIndex;

        if(onUpdatePageEvent != null)
            onUpdatePageEvent();

        return returnParam;
    }


    //コンテンツ情報

    //コンテンツへの参照
    RectTransform content
    {
        get{ return scrollRect.content; }
    }

    //scrollRect
    public ScrollRect scrollRect
    {
        get; private set;
    }
    //grid
    public GridLayoutGroup grid
    {
        get; private set;
    }
    //ページ幅
    public float pageWidth
    {
        get; private set;
    }
    //ページ索引（0〜ページ数）
    public int pageIndex
    {
        get; private set;
    }
    //ページ数
    public int pageLength
    {
        // The page count is the number of children of the grid's object.
        get{ return grid.transform.childCount; }
    }

    //ページ更新イベント
    public event Action onUpdatePageEvent;
}
