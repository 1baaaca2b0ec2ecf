/*
 * Shows one reward slot, either as a card thumbnail or as a plain image, with a count string
 * beneath it. The count string is a localized cross symbol followed by the thousands-separated
 * number. The card child is instantiated from the prefab the first time it is needed and kept.
 * Later Init calls reuse it and only switch which of the card and the image parent is visible. The
 * setter methods adjust the frame and the count text after Init.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class RewardItem : MonoBehaviour
{
    const string TEXT_ID_CROSS = "common_symbol_cross";
    [SerializeField]
    BattleCardThum m_CardPrefab;
    [SerializeField]
    Text m_Num;
    [SerializeField]
    Image m_Image;
    [SerializeField]
    Text m_ItemName;
    [SerializeField]
    Image m_Frame;

    BattleCardThum m_Card;

    /// <summary>
    /// This overload is keyed by present id. Card rewards go through the card thumbnail. Every
    /// other reward type shows the sprite in the image and hides any existing card; the Item and
    /// default branches do the same.
    /// </summary>
    public void Init(Sprite image, int num, Configuration.eRewardType type, uint presentId)
    {
        gameObject.SetActive(true);
        if (m_ItemName != null)
        {
            m_ItemName.text = string.Empty;
        }
        if (m_Num != null)
        {
            // The count's parent object is shown only for a positive count, so 0 or below hides
            // it, although the text is still written below.
            m_Num.transform.parent.gameObject.SetActive(0 < num);
        }
        switch (type)
        {
            case Configuration.eRewardType.Card:
                if (m_Card == null)
                {
                    // The card is created under this transform once and reused on later calls of
                    // either Init overload.
                    m_Card = Instantiate(m_CardPrefab, transform);
                    Util.SetStatingPoint(m_Card.transform);
                }

                m_Card.Init(image, false, Global.GetCardType(presentId), presentId, 0, 0);
                SetNumText(GlobalText.GetText(TEXT_ID_CROSS) + Util.ThousandsSep(num));
                m_Card.gameObject.SetActive(true);
                m_Image.transform.parent.gameObject.SetActive(false);
                break;

            case Configuration.eRewardType.Item:
                m_Image.sprite = image;
                SetNumText(GlobalText.GetText(TEXT_ID_CROSS) + Util.ThousandsSep(num));
                m_Image.transform.parent.gameObject.SetActive(true);
                // m_Card is still null if no card reward was ever shown, so the Unity object check
                // guards the hide.
                if (m_Card)
                    m_Card.gameObject.SetActive(false);
                break;

            default:
                m_Image.sprite = image;
                SetNumText(GlobalText.GetText(TEXT_ID_CROSS) + Util.ThousandsSep(num));
                m_Image.transform.parent.gameObject.SetActive(true);
                if (m_Card)
                    m_Card.gameObject.SetActive(false);
                break;

        }
    }

    /// <summary>
    /// 報酬の表示
    /// </summary>
    public void Init(Sprite _img, int _num, Configuration.eRewardType _type, uint mstCardId, uint userId, System.Action<uint, uint> onLongClickCallback = null, int longTapType = 1)
    {
        // This overload always uses the card path. It also forwards the user id, an optional
        // long-press callback and the long tap type to the card thumbnail.
        gameObject.SetActive(true);
        if (m_ItemName != null)
        {
            m_ItemName.text = string.Empty;
        }
        if (m_Num != null)
        {
            m_Num.transform.parent.gameObject.SetActive(0 < _num);
        }
        if(m_Card == null)
        {
            m_Card = Instantiate(m_CardPrefab, transform);
            Util.SetStatingPoint(m_Card.transform);
        }

        m_Card.Init(_img, false, Global.GetCardType(mstCardId), mstCardId, userId, 0, onLongClickCallback, longTapType);
        SetNumText(GlobalText.GetText(TEXT_ID_CROSS) + Util.ThousandsSep( _num) );
        m_Card.gameObject.SetActive(true);
        m_Image.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// フレームのセット
    /// </summary>
    public void SetFrame(Sprite frame, Vector2 size)
    {
        m_Frame.sprite = frame;
        m_Frame.rectTransform.sizeDelta = size;
    }

    /// <summary>
    /// 個数のテキスト設定
    /// </summary>
    public void SetNumText(string _text)
    {
        if (m_Num != null)
        {
            m_Num.text = _text;
        }
    }

    /// <summary>
    /// テキストのサイズ
    /// </summary>
    public void SetTextSize( int size)
    {
        // Unlike SetNumText, these setters do not check m_Num for null.
        m_Num.fontSize = size;
    }

    /// <summary>
    /// テキストのアンカー
    /// </summary>
    public void SetTextAnchor(TextAnchor achcor)
    {
        m_Num.alignment = achcor;
    }

    /// <summary>
    /// 行間設定
    /// </summary>
    public void SetTextSpach( float spach)
    {
        m_Num.lineSpacing = spach;
    }
}
