/*
 * Fills the card name header from the card's master record: rarity display and color, full name,
 * type icon, a base frame chosen by rarity, and an extra type image for evolved cards. When the
 * master record is missing, nothing is changed.
 */
using UnityEngine;
using UnityEngine.UI;

using eRarity = RarityDisplayer.Rarity;

/// <summary>
/// ステータス情報
/// </summary>
public class SkinShipCardStatusName : MonoBehaviour
{
    //////////////////////////////////////////////////////////////////
    #region parameters
    //////////////////////////////////////////////////////////////////

    // serialized params.

    [SerializeField]
    private Image m_ColorTypeBaseImg;

    [SerializeField]
    private Image m_ColorTypeImg;

    /// <summary>
    /// Shown only for EVOLVED cards.
    /// </summary>
    [SerializeField]
    private Image m_EvolutionColorImg;

    [SerializeField]
    private RarityDisplayer m_RarityDisplayer;

    [SerializeField]
    private Text m_CardNameLbl;

    /// <summary>静的アトラス</summary>
    [SerializeField]
    private UnityUIAtlas m_CommonUIAtlas;
    /// <summary>
    /// Holds the type icons and both base frame sprites.
    /// </summary>
    [SerializeField]
    private UnityUIAtlas m_CardUIAtlas;

    // non-serialized private params.

    /// <summary>カード属性色名({0}の部分に色の種類が入る)</summary>
    private const string TYPE_COLOR_NAME = "cad_icon_type_{0}";
    /// <summary>カードランク名表示</summary>
    private const string NICKNAME_FORMAT = "[{0}]{1}";

    /// <summary>コストベース色表示(★3以上)</summary>
    private const string TYPE_COLOR_BASE_IMG_NAME = "cad_base_type";
    /// <summary>コストベース色表示(★2以下)</summary>
    private const string TYPE_COLOR_BASE_2_IMG_NAME = "cad_base_type_2";

    #endregion
    //////////////////////////////////////////////////////////////////
    #region methods
    //////////////////////////////////////////////////////////////////
    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="cardParam">カードパラメータ</param>
    public void Init(Data_CardParam cardParam)
    {
        MasterCardData mstCard = MasterCardData.Get(cardParam.MstCardId.ToString());

        if(mstCard != null)
        {
            // The rarity color is converted from the master CardRareColor value.
            m_RarityDisplayer.SetRarity(mstCard.CardRare, RarityDisplayer.ConvertToRarityColorFromCardRareColor(mstCard.CardRareColor));
            m_CardNameLbl.text = mstCard.GetFullName();
            // The sprite name is TYPE_COLOR_NAME filled with the type name from SenkokuUtil.
            m_ColorTypeImg.SetSprite(m_CardUIAtlas, string.Format(TYPE_COLOR_NAME, SenkokuUtil.GetCardTypeName(mstCard.CardType)), false);

            // 属性と★で色変えの処理
            m_ColorTypeBaseImg.SetSprite(m_CardUIAtlas.GetSprite(mstCard.CardRare >= (int)eRarity.GOLD ? TYPE_COLOR_BASE_IMG_NAME : TYPE_COLOR_BASE_2_IMG_NAME), true);
            
            // Cards with rarity GOLD or above use cad_base_type for the base frame, and lower
            // cards use cad_base_type_2. The evolution image reuses the same type sprite and is
            // hidden for every other state.
            if (cardParam.EvolutionState == (int)Configuration.eCardEvolutionState.EVOLVED)
            {
                m_EvolutionColorImg.gameObject.SetActive(true);
                m_EvolutionColorImg.SetSprite(m_CardUIAtlas, string.Format(TYPE_COLOR_NAME, SenkokuUtil.GetCardTypeName(mstCard.CardType)), false);
            }
            else
            {
                m_EvolutionColorImg.gameObject.SetActive(false);
            }
        }
    }
    #endregion
}
