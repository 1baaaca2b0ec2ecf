/*
 * Holds a name label and a portrait image for one character entry and lets callers set the text
 * and sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlbumCharaItem : MonoBehaviour
{
    [Header("--武將名稱")]
    [SerializeField] private Text m_CharaName;

    [Header("--立繪")]
    [SerializeField] private Image m_CharaImage;

    // 設定武將名稱
    public void SetCharaName(string text)
    {
        m_CharaName.text = text;
    }

    // 設定立繪
    public void SetCharaImage(Sprite sprite)
    {
        m_CharaImage.sprite = sprite;
    }
}
