/*
 * Shows a row of star images for a rarity. SetRarity gives every star the sprite for one colour
 * and turns on only the first rarity images. The static helpers turn a card's rare colour into
 * that colour, and for the older scheme they also use its rarity.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 「★」を表示するだけのクラス。
/// 適宜設定したSpriteのこの順。
/// Transformは[★1][★1][★1][★1][★1][★2][★2][★2][★2][★2]・・・[★3][★3][★3][★3][★3]といった感じにする。
/// </summary>
public class RarityDisplayer : MonoBehaviour {
    /// <summary>
    /// ★の色
    /// </summary>
    public enum eRarityColor {
        Silver,
        Gold,
        Blue,
        Pink
    }

    /// <summary>
    /// Lowest rarity (star count) of each star colour: below GOLD the stars are silver, as in
    /// ConvertToRarityColorWithSilverFromCardRareColor.
    /// </summary>
    public enum Rarity {
        SILVER = 1,
        GOLD = 4
    }


    /// <summary>
    /// Rarityと色をもとに表示する。
    /// </summary>
    /// <param name="rarity"></param>
    /// <param name="rarityColor"></param>
    public void SetRarity( int rarity, eRarityColor rarityColor )
    {

        // Example: rarity 3 with ten images shows images 0 to 2; a rarity of 0 or less shows none.
        for (int i = 0; i < m_StarImages.Length; ++i)
        {
            m_StarImages[i].SetSprite(getSprite(rarityColor));
            m_StarImages[i].gameObject.SetActive(i < rarity);
        }
    }

    public static eRarityColor ConvertToRarityColorFromCardRareColor( MasterCardData.eCardRareColor cardRareColor )
    {
        // Blue and collaboration cards get their own colours; every other colour shows gold.
        switch( cardRareColor )
        {
            case MasterCardData.eCardRareColor.Blue: return eRarityColor.Blue;
            case MasterCardData.eCardRareColor.Collabo: return eRarityColor.Pink;
            default :
                return eRarityColor.Gold;
        }
    }

    /// <summary>
    /// しばらくはレアランク4からシルバーを使っていたので、それに対応した関数が必要になる
    /// </summary>
    /// <param name="rarity"></param>
    /// <param name="cardRareColor"></param>
    /// <returns></returns>
    public static eRarityColor ConvertToRarityColorWithSilverFromCardRareColor(int rarity, MasterCardData.eCardRareColor cardRareColor)
    {
        switch (cardRareColor)
        {
            case MasterCardData.eCardRareColor.Blue: return eRarityColor.Blue;
            case MasterCardData.eCardRareColor.Collabo: return eRarityColor.Pink;
            default:
                // Example: for colours other than blue and collaboration, rarity 3 gives silver
                // and rarity 4 gives gold.
                return (rarity >= (int)Rarity.GOLD) ? eRarityColor.Gold : eRarityColor.Silver;
        }
    }

    

    /// <summary>
    /// 本体
    /// </summary>
    /// <returns></returns>
    Sprite getSprite(eRarityColor rareColor)
    {
        switch (rareColor)
        {
            case eRarityColor.Blue:    return m_BlueStarSprite;
            case eRarityColor.Silver:  return m_SilverStarSprite;
            case eRarityColor.Pink: return m_PinkStarSprite;
        }
        
        // Gold is also the fallback for any value not matched above.
        return m_GoldStarSprite;
    }

    /// <summary>
    /// Replaces the inspector-assigned stars, and SetRarity then works on these images.
    /// </summary>
    public void SetImages(Image[] images)
    {
        m_StarImages = images;
    }

    [SerializeField]
    Sprite m_SilverStarSprite;
    [SerializeField]
    Sprite m_GoldStarSprite;
    [SerializeField]
    Sprite m_BlueStarSprite;
    [SerializeField]
    Sprite m_PinkStarSprite;

    [SerializeField]
    Image[] m_StarImages;
}
