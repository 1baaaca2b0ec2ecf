/*
 * One row of the options item list. Start creates the reward icon, copies anchors and position
 * from m_rctItemIcon and hides it; Set fills the name, info and date texts and starts SpriteSet,
 * which shows the icon once its sprite is ready.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;


public class OptionItemListItem : MonoBehaviour
{

    [Header("--道具icon")]
    [SerializeField]
    private RewardItem


  m_RewardItem;                 //アイコン用Prefab

    [Header("--道具icon RectTransform")]
    [SerializeField]
    private RectTransform m_rctItemIcon;            // アンカー位置

    [Header("--道具名稱")]
    [SerializeField]
    private Text m_txtItemName;          // 道具名稱

    [Header("--道具資訊")]
    [SerializeField]
    private Text m_txtItemInfo;          // 道具資訊

    [Header("--道具期限")]
    [SerializeField]
    private Text m_txtDate;         // 道具期限

    private uint m_ItemId;
    private RewardItem m_ItemIcon;
    private System.Action<uint> m_BtnAction;    // ボタン押し飛んだ時


    public void Start()
    {

        if (m_ItemIcon == null)
        {
            // The icon becomes a child of this row, positioned by the m_rctItemIcon placeholder.
            m_ItemIcon = Instantiate(m_RewardItem);
            Util.Attach(gameObject, m_ItemIcon.gameObject); // 親設定
            m_ItemIcon.transform.localPosition = m_rctItemIcon.localPosition;  // アンカー設定
            RectTransform itemTrans = m_ItemIcon.GetComponent<RectTransform>();
            itemTrans.anchorMin = m_rctItemIcon.anchorMin;
            itemTrans.anchorMax = m_rctItemIcon.anchorMax;
            itemTrans.anchoredPosition = m_rctItemIcon.localPosition;
            // 画像がそろうまで非表示
            m_ItemIcon.gameObject.SetActive(false);
        };
    }

    /// <summary>設置執行</summary>
    public void Set(OptionItemListItemData data)
    {
        m_txtItemName.text = data.itemName;
        m_txtItemInfo.text = data.itemInf;
        m_txtDate.text = data.date;

        StartCoroutine(SpriteSet(data));
    }

    private IEnumerator SpriteSet(OptionItemListItemData data)
    {
        // Polls each frame until the data's sprite has loaded and Start has created the icon, so
        // Set may be called before either happens.
        while (data.sprite == null || m_ItemIcon == null)
        {
            yield return null;
        }
        // mstId holds the item ID as text; it is parsed back to uint here.
        m_ItemIcon.Init(data.sprite, 0, Configuration.eRewardType.Item, uint.Parse(data.mstId));
        m_ItemIcon.gameObject.SetActive(true);
    }
}
