/*
 * Options item-list screen. Init subscribes to two update events, requests the user's items and
 * fades in once the first reply is handled. APISucsess turns each entry into an
 * OptionItemListItemData that loads its own icon, then hands the count and row template to
 * ItemListCreator, which calls back per row. Any update event clears the rows and fetches again
 * under a loading counter; OnDestroy unsubscribes and unloads the icons.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
/// <summary>
/// オプション内アイテム一覧画面
/// </summary>
public class OptionItemList : BaseMenu
{
    private const string TEXT_ID_EMPTY = "option_itemlist_empy";
    private const string TEXT_ID_TITLE = "option_itemlist_title";

    [Header("--道具清單")]
    [SerializeField]
    private ItemListCreator m_ItemListCreator;			// 道具清單

    [Header("--道具清單道具prefab")]
    [SerializeField]
    private OptionItemListItem m_ItemListItemOrigin;			//道具清單道具prefab

    [Header("--無道具文字")]
    [SerializeField]
    private Text m_TextItemListEmpty;			//無道具文字

    private RectTransform m_RectListItem;

    // API結果
    private Data_OptionItemList m_ItemListData;
    private OptionItemListItemData[] m_ItemListItemDatas;

    /// <summary>初期化</summary>
    /// <param name="hash"></param>
    public override void Init(Dictionary<string, object> hash)
    {
        base.Init(hash);

        // 石數更新イベント登録
        Global.onStoneCountUpdate += UpdateItem;

        // 道具相關更新イベント登録
        Global.onItemDataUpdate += UpdateItem;

        // リスト
        m_RectListItem = m_ItemListItemOrigin.GetComponent<RectTransform>();

        // 道具清單api
        GetItemListAPI(() =>
        {
            ScreenManager.FadeIn(() =>
            {
                ScreenManager.touchGuardEnable = false;
            });
        });


        CommonUI.Show(CommonUI.eMenuType.Story);
        CommonUI.SetButtonLayout(CommonUI.eButtonLayout.LayoutB);
        CommonUI.ShowTitle(CommonUI.eMenuArea.Other, GlobalText.GetText(TEXT_ID_TITLE));
        CommonUI.ShowHome();
        CommonUI.HideFooter();
    }

    /// <summary>
    /// 道具清單api
    /// </summary>
    private void GetItemListAPI(System.Action _endCallback)
    {
        Hashtable requesthash = new Hashtable();
        requesthash["userID"] = Global.UserId;

        Api.Request("item/itemList", requesthash,
            (result) =>
            {
                // Only a success handler is given; the end callback runs inside APISucsess once
                // the rows are set up.
                StartCoroutine(APISucsess(result, () =>
                {
                    if (_endCallback != null)
                    {
                        _endCallback();
                    };
                }));
            }
        );
    }

    /// <summary>
    /// 更新清單
    /// </summary>
    private void UpdateItem()
    {
        // Raises the loading count, which LoadingSubCount lowers as the end callback once the new
        // list is handled.
        ScreenManager.LoadingAddCount();
        // Existing rows are destroyed before the list is fetched and rebuilt.
        for (int m = 0; m < m_ItemListCreator.GetContents().Count; m++)
        {
            Destroy(m_ItemListCreator.GetContents()[m]);
        }
        GetItemListAPI(ScreenManager.LoadingSubCount);
    }


    /// <summary>
    /// 「もどる」が押された場合
    /// </summary>
    protected override void OnBack()
    {
        base.OnBack();

        ScreenManager.touchGuardEnable = true;
        ScreenManager.FadeOut(() =>
        {
            UnitySceneManager.LoadMenu(eMenu.MainMenu,null, true);
        });
    }


    /// <summary>APIで取得した一覧を成形する</summary>
    private IEnumerator APISucsess(object result, System.Action end)
    {
        m_ItemListData = new Data_OptionItemList(result);
        int itemCount = m_ItemListData.OptionItemListItem.Count;

        // With no items the empty text is shown and end still runs, so the fade-in or the loading
        // count is still released.
        if (itemCount == 0)
        {
            m_TextItemListEmpty.text = GlobalText.GetText(TEXT_ID_EMPTY);
            m_TextItemListEmpty.gameObject.SetActive(true);
            end();
            yield break;
        };

        m_ItemListItemDatas = new OptionItemListItemData[itemCount];
        for (int i = 0; i < itemCount; i++)
        {
            m_ItemListItemDatas[i] = new OptionItemListItemData();
            // Each icon loads in its own coroutine; the list is built without waiting, and each
            // row waits for its sprite in OptionItemListItem.
            StartCoroutine(m_ItemListItemDatas[i].Init(m_ItemListData.OptionItemListItem[i]));
        }

        m_ItemListCreator.Init(itemCount, m_RectListItem, onItemUpdateCallback);
        end();
        yield return null;
    }



    /// <summary>アイテム初期化用.</summary>
    private void onItemUpdateCallback(int num, GameObject item)
    {
        // num is the row index into m_ItemListItemDatas, which APISucsess fills before starting
        // the creator.
        OptionItemListItem Listitem = item.GetComponent<OptionItemListItem>();

        // リストアイテムの初期化
        Listitem.Set(m_ItemListItemDatas[num]);
    }

    /// <summary>破棄時</summary>
    private void OnDestroy()
    {
        // イベント登録解除
        Global.onStoneCountUpdate -= UpdateItem;
        Global.onItemDataUpdate -= UpdateItem;

        // Null when no list with items was ever received, so there is nothing to unload.
        if (m_ItemListItemDatas == null)
        {
            return;
        }

        // 画像アンロード
        for (int i = m_ItemListItemDatas.Length, j = 0; j < i; ++j)
        {
            m_ItemListItemDatas[j].UnloadSprite();
        }
    }
}
