using System.Collections;
using System.Collections.Generic;
using Firebase.Analytics;
using UnityEngine;
using Facebook.Unity;
using FB = Facebook.Unity.FB;

/// <summary>
/// Runs a gacha draw from check to result. GachaCheck counts what the player holds against the
/// price, picks a confirm popup type and an action to run on confirm, and shows the popup. Stone
/// prices go through GachaRegistAction, which spends billing stones before calling GachaAction;
/// other prices call GachaAction directly, which sends the gachaExec request. GachaActionSuccess
/// keeps the result in static fields and runs the end callback from GachaCheck. It then either
/// shows a reward popup whose callback loads the result animation, or loads that animation at once.
/// Because this state is static, only one draw flow can be in progress at a time.
/// </summary>
public class GachaManager : MonoBehaviour
{
    //ガシャチュートリアルコールバック
    private static System.Action s_EndCallback = null;
    //ガシャ結果リスト.
    private static Data_GachaResultList s_GachaResultList = null;
    //ガシャ結果表示報酬リスト.
    private static List<Data_RewardData> s_GachaResultRewardList = new List<Data_RewardData>();
    //キャラクタープレゼントテキスト
    private static string s_PresentText = string.Empty;
    //表彰台へのコールバック
    private static System.Action s_PopupCallback = null;

    //----------------------------------------------------------------------
    // ガシャ引く前にチェック.
    //----------------------------------------------------------------------
    public static void GachaCheck(Data_GachaListParam gachaListParam, Data_GachaTypeParam typeParamData, int unionSelectIndex, System.Action endCallback = null, Data_GachaScoutListParam gachaScoutParam = null)
    {
        // Cleared on every check so a callback from an earlier draw cannot fire for this one.
        s_EndCallback = null;
        if (endCallback != null)
        {
            s_EndCallback = endCallback;
        }

        //ガシャを引く場合
        int useItemCount = 0;
        string consumeTitle = gachaListParam.GachaDisplayName;

        useItemCount = GetUseItemCount(typeParamData);

        // Unit word comes from the gacha type; an ITEM price type overrides it for the confirm
        // popup.
        string itemUnit = Global.GetItemUnitWord((Data_GachaList.eGachaType)gachaListParam.GachaType);
        if(gachaListParam.GachaType == (int)Data_GachaList.eGachaType.PAY && typeParamData.ScoutFlg == false)
        {
            itemUnit = Global.GetItemUnitWord(Data_GachaList.eGachaType.PAY);
        }

        if (typeParamData.PriceType == (int)Data_GachaTypeParam.ePriceType.ITEM)
        {
            itemUnit = GlobalText.GetText(GlobalTextID.GACHA_CONSUME_ITEM_MAI);
        }

        PopupGachaConsumeConfirm.eGachaConsumePopupType popupType;
        int remainingCount = 0;

        System.Action endEvent = null;
        // Example: holding 50 against a price of 30 gives Consume with 20 remaining; holding 10
        // against 30 gives a shortfall of 20.
        if(typeParamData.PriceCount <= useItemCount)
        {
            popupType = PopupGachaConsumeConfirm.eGachaConsumePopupType.Consume;
            remainingCount = useItemCount - typeParamData.PriceCount;

            if(typeParamData.PriceType == (int)Data_GachaTypeParam.ePriceType.PAY || typeParamData.PriceType == (int)Data_GachaTypeParam.ePriceType.NOTPAY)
            {
                // Stone prices must go through billing, which runs GachaAction after the stones
                // are used.
                endEvent = () => GachaRegistAction(typeParamData.PriceType, gachaListParam.MstGachaDisplayId, typeParamData.GachaSetId, unionSelectIndex, gachaListParam, typeParamData, gachaScoutParam);
            }
            else
            {
                endEvent = () =>
                {
                    // Only for the price item id 20006, this logs a Firebase event and a Facebook
                    // app event before the draw.
                    if (typeParamData.PriceValue == 20006)
                    {
                        FirebaseAnalytics.LogEvent("beginner_free_multi_gacha");
                        FB.LogAppEvent("fb_mobile_spent_credits", typeParamData.PriceValue);
                    }
                    GachaAction(gachaListParam.MstGachaDisplayId, typeParamData.GachaSetId, unionSelectIndex, gachaListParam, gachaScoutParam);
                };
            }
        }
        else
        {
            if (typeParamData.PriceType == (int)Data_GachaTypeParam.ePriceType.PAY || typeParamData.PriceType == (int)Data_GachaTypeParam.ePriceType.NOTPAY)
            {
                popupType = PopupGachaConsumeConfirm.eGachaConsumePopupType.NotEnoughBillingItem;
                endEvent = () => ShopManager.OpenShop();
            }
            else
            {
                // endEvent stays null here, so the not-enough-item popup has no follow-up action.
                popupType = PopupGachaConsumeConfirm.eGachaConsumePopupType.NotEnoughItem;
            }
            remainingCount = typeParamData.PriceCount - useItemCount;
        }

        PopupManager.ShowPopupGachaConsumeConfirm(GlobalText.GetText(GlobalTextID.GACHA_CONSUME_CONFIRM_POPUP_TITLE), popupType, typeParamData.PriceValue,
                typeParamData.PriceCount, useItemCount, remainingCount, itemUnit, gachaListParam.GachaType, endEvent, consumeTitle, typeParamData.PrizeCount, typeParamData.PriceType,
                gachaScoutParam);
    }

    /// <summary>
    /// PAY prices count only paid stones, NOTPAY prices count all stones, and anything else counts
    /// the held item with id PriceValue.
    /// </summary>
    private static int GetUseItemCount(Data_GachaTypeParam _typeParamData)
    {
        int itemCount = 0;

        switch(_typeParamData.PriceType)
        {
        case (int)Data_GachaTypeParam.ePriceType.PAY:
            itemCount = Global.PayStoneCount;
            break;
        case (int)Data_GachaTypeParam.ePriceType.NOTPAY:
            itemCount = Global.TotalStoneCount;
            break;
        default:
            itemCount = Global.GetUserItemCount(_typeParamData.PriceValue);
            break;
        }

        return itemCount;
    }

    /// <summary>
    /// Maps the price to a billing use type: a PriceCount of 1 picks the Once type and any other
    /// count picks the Ten type, in paid or unpaid form depending on priceType.
    /// </summary>
    private static void GachaRegistAction(int priceType, uint displayId, uint gachaSetId, int unionSelectIndex, Data_GachaListParam gachaListParam, Data_GachaTypeParam typeParamData, Data_GachaScoutListParam gachaScoutParam)
    {


        Billing.eUseType useType = Billing.eUseType.OnceGacha;

        if (priceType == (int)Data_GachaTypeParam.ePriceType.PAY)
        {
            if (typeParamData.PriceCount == 1)
            {
                useType = Billing.eUseType.PayOnceGacha;
            }
            else
            {
                useType = Billing.eUseType.PayTenGacha;
            }
        }
        else
        {
            if (typeParamData.PriceCount == 1)
            {
                useType = Billing.eUseType.OnceGacha;
            }
            else
            {

                useType = Billing.eUseType.TenGacha;
            }
        }

        // GachaAction runs only through the billing success callback; no failure callback is
        // passed.
        Billing.UseBillingItem((uint)typeParamData.PriceCount, useType, () => { GachaAction(displayId, gachaSetId, unionSelectIndex, gachaListParam, gachaScoutParam); }, null);

        Parameter[] parameters = {
            new Parameter("stone_count", typeParamData.PriceCount.ToString()),
            new Parameter("display_id", displayId.ToString()),
            new Parameter("gacha_set_id", gachaSetId.ToString()),
            new Parameter("billing_use_type", useType.ToString())
        };
        // The analytics event is logged after UseBillingItem returns, not inside its success
        // callback.
        FirebaseAnalytics.LogEvent("gacha", parameters);

    }

    private static void GachaAction(uint displayId, uint gachaSetId, int unionSelectIndex, Data_GachaListParam gachaListParam, Data_GachaScoutListParam gachaScoutParam)
    {
        System.Collections.Hashtable _hash = new System.Collections.Hashtable();
        _hash["userID"] = Global.UserId;
        _hash["mstGachaDisplayID"] = displayId;
        _hash["gachaSetID"] = gachaSetId;
        // For UNION gachas the scout flag is read from the entry at unionSelectIndex, so that
        // index must be valid for UnionGachaList.
        if (gachaListParam.GachaType == (int)Data_GachaList.eGachaType.UNION)
        {
            if(gachaListParam.UnionGachaList[unionSelectIndex].SingleGachaData.ScoutFlg == true && gachaScoutParam != null)
            {
                // The lineup id is sent only when the selected gacha is a scout gacha and a scout
                // param was given.
                _hash["mstGachaLineupID"] = gachaScoutParam.MstGachaLineupId;
            }
        }
        else
        {
            if(gachaListParam.SingleGachaData.ScoutFlg == true && gachaScoutParam != null)
            {
                _hash["mstGachaLineupID"] = gachaScoutParam.MstGachaLineupId;
            }
        }

        Api.Request("gacha/gachaExec", _hash, result =>
        {
            GachaActionSuccess(result, gachaListParam, unionSelectIndex);
        }, GachaActionFaild, true);
    }

    private static void GachaActionSuccess(object result, Data_GachaListParam gachaListParam, int unionSelectIndex)
    {
        if (result != null)
        {
            // Stored statically so that GachaBonusCreateEnd can read the reward list and the
            // present text later.
            s_GachaResultList = new Data_GachaResultList(result);
            if (s_GachaResultList != null)
            {
                if (s_EndCallback != null)
                {
                    // The caller's end callback runs before the fade-out and the scene load.
                    s_EndCallback();
                }

				SoundManager.FadeOutVolumeBGM(1.0f);

                Dictionary<string, object> hash = new Dictionary<string, object>();
                hash.Add("gachaResultList", s_GachaResultList);
                hash.Add("gachaListParam", gachaListParam);

                s_PresentText = s_GachaResultList.PresentText;

                // -1 means no union selection, and then the key is left out of the hash passed to
                // the result scene.
                if (unionSelectIndex != -1)
                {
                    hash.Add("unionSelectIndex", unionSelectIndex);
                }

                // With rewards, the scene load is deferred into s_PopupCallback, so it runs after
                // the reward popup instead of right away.
                if (s_GachaResultList.GachaResultRewardList.Count > 0)
                {
                    //ガシャ結果報酬変数
                    s_PopupCallback = () => ScreenManager.FadeOut(() => UnitySceneManager.LoadMenu(eMenu.GachaResultAnimation, hash, true));
                    GachaBonusCreateEnd();
                }
                else
                {
                    ScreenManager.FadeOut(() => UnitySceneManager.LoadMenu(eMenu.GachaResultAnimation, hash, true));
                }
            }
        }
    }

    /// <summary>
    /// Failure handler that only yields one frame and leaves every static field unchanged.
    /// </summary>
    private static IEnumerator GachaActionFaild()
    {
        yield return null;
    }

    /// <summary>
    /// Confirm popups for a once-limited gacha, with gachaName placed into the localized content
    /// text; 733 is the one shown before drawing and 740 the one shown with results.
    /// </summary>
    public static void ShowGachaOnceLimitPopup(string gachaName)
    {
        PopupManager.ShowPopupCommonConfirmMessage(
            GlobalText.GetText(GlobalTextID.GACHA_ONCE_LIMIT_POPUP_TITLE),
            string.Format(GlobalText.GetText(GlobalTextID.GACHA_ONCE_LIMIT_POPUP_CONTENT), gachaName),
            null, true);
    }
    public static void ShowGachaOnceLimitResultPopup(string gachaName)
    {
        PopupManager.ShowPopupCommonConfirmMessage(
            GlobalText.GetText(GlobalTextID.GACHA_ONCE_LIMIT_RESULT_POPUP_TITLE),
            string.Format(GlobalText.GetText(GlobalTextID.GACHA_ONCE_LIMIT_RESULT_POPUP_CONTENT), gachaName),
            null, true);
    }

    //======================================================================
    // ガシャ結果報酬
    //======================================================================
    //ガシャ結果報酬の生成が終わったとき.
    private static void GachaBonusCreateEnd()
    {
        // Copies the reference to the result's reward list into the static field that
        // GachaBonusFadeInEnd reads.
        s_GachaResultRewardList = s_GachaResultList.GachaResultRewardList;

        GachaResult.CommonUIInitialize();

        GachaBonusFadeInEnd();
    }

    //ガシャ結果報酬のフェードイン終了.
    private static void GachaBonusFadeInEnd()
    {
        //報酬リストをもっていたら
        if (s_GachaResultRewardList.Count > 0)
        {
            SoundManager.PlaySE(10u);

            // Closing this popup invokes s_PopupCallback, which fades out and loads the gacha
            // result animation menu.
            PopupManager.ShowPopupADVReward(GlobalText.GetText(GlobalTextID.GACHA_RESULT_POPUP_TITLE), s_PresentText, s_GachaResultRewardList, s_PopupCallback);
        }
    }
}
