/*
 * Shows one card that can be scouted and handles its two actions. Init keeps the card ID and gacha
 * parameters for later and sets the name label from master data. The thumbnail arrives separately
 * through SetThumnail. Tapping the item requests the card's emission detail and opens a popup from
 * the response. Tapping the scout button first loads the album and asks for confirmation when the
 * card is already known, then hands the stored parameters to GachaManager.GachaCheck.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// スカウト対象カードアイテム
/// </summary>
public class GachaScoutListItem : MonoBehaviour {

    [SerializeField] private BattleCardThum m_CardThumnail;
    [SerializeField] private Text m_ItemNameLbl;
    [SerializeField] private GameObject m_ScoutButton;
    
    Sprite m_CharaThumResource;
    uint m_CardId;
    Data_GachaScoutListParam m_GachaScoutParam;
    Data_GachaListParam m_GachaListParam;
    Data_GachaTypeParam m_GachaTypeParam;
    System.Action m_GachaEndCallback;

    /// <summary>
    /// アイテム項目の初期化
    /// </summary>
    /// <param name="cardId">カードID</param>
    /// <param name="gachaScoutParam">ガチャスカウトリストパラメータ</param>
    /// <param name="gachaListParam">ガチャリストパラメータ</param>
    /// <param name="gachaTypeParam">ガチャタイプパラメータ</param>
    /// <param name="gachaEndCallback">ガチャ終了時のコールバック</param>
    public void Init(uint cardId, Data_GachaScoutListParam gachaScoutParam, Data_GachaListParam gachaListParam, Data_GachaTypeParam gachaTypeParam, System.Action gachaEndCallback) {
        // These values are kept only so the click handlers can use them later; Init starts no
        // request.
        m_CardId = cardId;
        m_GachaScoutParam = gachaScoutParam;
        m_GachaListParam = gachaListParam;
        m_GachaTypeParam = gachaTypeParam;
        m_GachaEndCallback = gachaEndCallback;

        MasterCardData cardData = MasterBase<MasterCardData>.Get(cardId.ToString());
        // When the card has no master data, the name label keeps its previous text.
        if (cardData != null)
        {
            m_ItemNameLbl.text = cardData.GetFullName();
        }
    }

    /// <summary>
    /// サムネイルのセットを実行する
    /// </summary>
    /// <param name="img">セットするサムネイル</param>
    /// <param name="mstCardId">マスターカードID</param>
    public void SetThumnail(Sprite img, uint mstCardId)
    {
        // Passes false and the card type looked up from the master card ID along with the sprite.
        m_CardThumnail.Init(img, false, Global.GetCardType(mstCardId), mstCardId);
    }

    public void OnItemClick() {
        SoundManager.PlaySE(2u);
        System.Collections.Hashtable parameter = new System.Collections.Hashtable();
        parameter["userID"] = Global.UserId;
        parameter["mstCardID"] = m_CardId;
        // Sends the user and card IDs; the success handler opens the detail popup and the failure
        // handler does nothing.
        Api.Request("gacha/emissionsCardDetail", parameter, ApiDisChargeDetailSuccess, ApiDisChargeDetailFaild);
    }

    public void OnButtonClick() {
        SoundManager.PlaySE(2u);
        AlbumRequester.RunAPI(
            album => {
                MasterCardData mstCard = MasterBase<MasterCardData>.Get(m_CardId.ToString());
                Data_AlbumCharaParam charaParam = null;
                // If the album has no entry for the card's character, the callback ends here and
                // no gacha is started.
                charaParam = album.albumList.Find(p => p.mstCharaID == mstCard.CharaId);
                if(charaParam != null) {
                    Data_AlbumCardParam cardParam = null;
                    cardParam = charaParam.userCardList.Find(p => p.mstCardID == m_CardId);
                    // && binds tighter than ||, so this reads as (album entry exists and isAlbum)
                    // or the card is in Global.userCardList; either one means the card is already
                    // owned.
                    if (cardParam != null && cardParam.isAlbum ||
                        Global.userCardList.Find(param => {return m_CardId == param.MstCardId;}) != null)
                    {
                        // Confirmation popup; the GachaGcheck call runs only when the player picks
                        // yes.
                        PopupManager.ShowTwoSelect(GlobalText.GetText(GlobalTextID.COMMON_CONF),  // "確認",
                                                    GlobalText.GetText(GlobalTextID.GACHA_SCOUT_POPUP_CONFIRM,"已持有這張卡片，確定嗎？"),
                        (yes, close)=>{
                            if (yes) {
                                GachaManager.GachaCheck(m_GachaListParam, m_GachaTypeParam, 0, m_GachaEndCallback, m_GachaScoutParam);
                            }
                            // The sound and close run for both choices.
                            SoundManager.PlaySE( 2u );
                            close();
                        });
                    } else {
                        // A card that is not owned skips the confirmation and goes straight to the
                        // gacha check.
                        GachaManager.GachaCheck(m_GachaListParam, m_GachaTypeParam, 0, m_GachaEndCallback, m_GachaScoutParam);
                    }
                }
            }, null);
    }

    void ApiDisChargeDetailSuccess(object result) {
        if(result != null) {
             DataBase resultData = new DataBase(result);

             if(resultData != null){
                 // The popup opens only when the response has a specialSkillInfo key; otherwise
                 // the tap shows nothing.
                 if(resultData.Contains("specialSkillInfo")){
                     string specialSkillInfo = resultData.getValue<string>("specialSkillInfo");
                     string skillInfo = resultData.getValue<string>("skillInfo");
                     PopupManager.ShowPopupGachaDisChargeDetail(string.Empty,m_CardId,specialSkillInfo,skillInfo);
                 }
             }
        }
    }


    /// <summary>
    /// Failure handler that just waits one frame and shows nothing.
    /// </summary>
    IEnumerator ApiDisChargeDetailFaild() {

        yield return null;
    }
}
