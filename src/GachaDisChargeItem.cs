using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one card's name and emission rate in the gacha rate list. Clicking the row requests that
/// card's detail from the server and opens a detail popup with the returned skill texts. m_CardId,
/// set by Init, is the value both the request and the popup use.
/// </summary>
public class GachaDisChargeItem : MonoBehaviour
{
    //Inspector
    [SerializeField]
    private BattleCardThum m_CardThumnail;
    [SerializeField]
    private Text m_ItemNameLbl;
    [SerializeField]
    private Text m_ItemRateLbl;

    private Sprite m_CharaThumResource;
    private uint m_CardId;

	//----------------------------------------------------------------------
    // 初期化.
    //----------------------------------------------------------------------
    public void Init(uint cardId, string itemRate)
    {
        // Kept for OnItemClick's request and the detail popup.
        m_CardId = cardId;

        MasterCardData mst = MasterCardData.Get(cardId.ToString());
        // If no master entry exists for the id, the name label keeps its previous text.
        if(mst != null)
        {
            m_ItemNameLbl.text = mst.GetFullName();
        }

        m_ItemRateLbl.text = itemRate;
    }

    public void SetThumnail(Sprite img, uint mstCardId)
    {
        // Only the sprite, the card type and the card id vary here; the other arguments are fixed.
        m_CardThumnail.Init(img, false, Global.GetCardType(mstCardId), mstCardId, 0, 0, null, 1, 0, null);
    }

    //----------------------------------------------------------------------
    // 選択したとき.
    //----------------------------------------------------------------------
    public void OnItemClick()
    {
        SoundManager.PlaySE(2u);

        System.Collections.Hashtable _hash = new System.Collections.Hashtable();
        _hash["userID"] = Global.UserId;
        _hash["mstCardID"] = m_CardId;
        // The last argument true and the failure handler are passed straight to Api.Request.
        Api.Request("gacha/emissionsCardDetail", _hash, result =>
        {
            ApiDisChargeDetailSuccess(result);
        }, ApiDisChargeDetailFaild, true);
    }

    private void ApiDisChargeDetailSuccess(object result)
    {
        if(result != null)
        {
            DataBase resultHash = new DataBase(result);
            // The popup opens only when the response has "specialSkillInfo"; "skillInfo" is read
            // without its own check.
            if(resultHash != null && resultHash.Contains("specialSkillInfo"))
            {
                string specialSkillText = resultHash.getValue<string>("specialSkillInfo");
                string skillInfoText = resultHash.getValue<string>("skillInfo");

                PopupManager.ShowPopupGachaDisChargeDetail(string.Empty, m_CardId, specialSkillText, skillInfoText);
            }
        }
    }

    /// <summary>
    /// Failure handler that only yields one frame, so a failed request shows nothing.
    /// </summary>
    private IEnumerator ApiDisChargeDetailFaild()
    {
        yield return null;
    }
}//class GachaDisChargeItem
