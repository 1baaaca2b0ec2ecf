/*
 * Display data for one item-list row: Init builds the name, description and expiry texts from the
 * master item data, then loads the icon sprite and keeps its key for UnloadSprite.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class OptionItemListItemData
{

    private const string TEXT_KEY_DATE_FORMAT = "option_itemlist_date_limit";
    private const string TEXT_KEY_CROSS = "option_itemlist_cross";

    public string mstId { get; private set; }                   //  id
    public string itemName { get; private set; }                //道具名稱
    public string itemInf { get; private set; }                 //道具資訊
    public string date { get; private set; }                    // 期限
    public Sprite sprite { get; private set; }                  // アイコン画像
    public ulong spriteKey { get; private set; }                // キー

    /// <summary>
    /// Run with StartCoroutine: the texts are set before the first yield, but the sprite only when
    /// the load callback runs, so sprite stays null until then.
    /// </summary>
    public IEnumerator Init(Data_OptionItemListItem data)
    {
        mstId = data.mst_item_id.ToString();
        MasterItemData itemData = MasterItemData.Get(data.mst_item_id.ToString());
        // Item name, then the cross text, then the count; with a count of 3 the string ends in 3.
        itemName = itemData.ItemName + GlobalText.GetText(TEXT_KEY_CROSS) + data.count;
        itemInf = itemData.ItemDesc;
        // The color goes in as {0} and the limit time as {1} of the localized format.
        date = string.Format(GlobalText.GetText(TEXT_KEY_DATE_FORMAT), data.limit_time_color, data.limit_time);

        yield return ResourceLoad.LoadItemTexture(data.mst_item_id,
            (_key, _obj, _sprite) =>
            {
                spriteKey = _key;
                sprite = _sprite;
            });
    }

    /// <summary> 画像アンロード </summary>
    public void UnloadSprite()
    {
        ResourceLoad.Unload(spriteKey);
    }
}
