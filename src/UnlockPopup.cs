/*
 * Runs the flow for unlocking a main story. AskUnlockCoroutine shows a popup with the stone and
 * key costs; the chosen option sets openType, and closing without a choice ends the flow. If the
 * balance covers the cost, the stone path first spends a billing item, then, outside the first
 * tutorial, a story/openMain request is sent. That request refreshes Global.storyList.mainStory
 * and logs an analytics event. The request helpers return a WaitWhile over a local flag that their
 * success callback clears, so the coroutine can yield on them. If the balance is short, a popup
 * for missing stones or missing keys is shown instead.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Unlock popup の表示など共通処理
/// </summary>
public static class UnlockPopup
{
    private enum eUnlockType
    {
        None,
        Key,
        Stone,
    }

    /// <summary>
    ///「购买道具」提示 
    /// </summary>
    /// <param name="lackingCount"></param>
    /// <returns></returns>
    static private CustomYieldInstruction GuideBillingPopup(int lackingCount)
    {
        return PopupManager.ShowPopupLackCube(GlobalText.GetText("mainstory_unlock_title", ""), lackingCount).WaitClose();
    }

    /// <summary>
    ///「钥匙不足」提示
    /// </summary>
    /// <returns></returns>
    static private CustomYieldInstruction ShortKeyPopup()
    {
        return PopupManager.ShowMessage(
            GlobalText.GetText(eTextFileId.Menu, "mainstory_unlock_title", string.Empty),
            GlobalText.GetText(eTextFileId.Menu, "mainstory_unlock_key_lack", string.Empty),
            c => c(), null
        ).WaitClose();
    }

    /// <summary>
    /// 解鎖請求
    /// </summary>
    /// <param name="mstUnionID"></param>
    /// <param name="mstMainStoryID"></param>
    /// <param name="openType">開放類型</param>
    /// <param name="onSuccess">成功请求处理(回调函数)</param>
    /// <returns></returns>
    static private CustomYieldInstruction ReqUnlock(uint mstUnionID, uint mstMainStoryID, eUnlockType openType, System.Action onSuccess)
    {
        // The lambda captures this flag, so the returned WaitWhile keeps yielding until the
        // success callback sets it to false.
        bool wait = true;

        var arg = new System.Collections.Hashtable();
        arg["userID"]           = Global.UserId;
        arg["mstUnionID"]       = mstUnionID;
        arg["mstMainStoryID"]   = mstMainStoryID;
        // The type is sent as an int by enum order: None is 0, Key is 1 and Stone is 2. Analytics
        // receives the enum name instead.
        arg["openType"]         = (int)openType;

        Api.Request("story/openMain", arg, result =>
        {
            var info    = new DataBase(result);
            // The story list is replaced before onSuccess runs, so the callback already sees the
            // new lock states.
            Global.storyList.mainStory = info.CreateList<Data_MainStory>("mainStory", null);
            (onSuccess ?? delegate() { })();
            wait = false;
            Firebase.Analytics.Parameter[] parameters = new Firebase.Analytics.Parameter[]
            {
                new Firebase.Analytics.Parameter("main_story_id", mstMainStoryID.ToString()),
                new Firebase.Analytics.Parameter("type", openType.ToString())
            };
            Firebase.Analytics.FirebaseAnalytics.LogEvent("unlock_main_quest", parameters);
        },
        () =>
        {
            return null;    // error not handled
        });

        return new WaitWhile(() => wait);
    }

    /// <summary>
    /// 課金してもらうリクエスト
    /// </summary>
    /// <param name="useNum"></param>
    /// <param name="onSuccess"></param>
    /// <returns></returns>
    static private CustomYieldInstruction ReqBillingItem(int useNum, System.Action onSuccess)
    {
        bool wait = true;
        // The stone cost is cast to uint, and only the success callback clears the wait flag.
        Billing.UseBillingItem((uint)useNum, Billing.eUseType.StoryOpen,
            () => { 
                wait = false;
                if (onSuccess != null) onSuccess();
            }, null);

        return new WaitWhile(() => wait);
    }

    /// <summary>
    /// Show Unlock popup & do unlock request
    /// </summary>
    /// <param name="mstUnionID"></param>
    /// <param name="mstMainStoryID"></param>
    /// <param name="onUnlock"></param>
    /// <returns></returns>
    static public IEnumerator AskUnlockCoroutine(uint mstUnionID, uint mstMainStoryID, System.Action onUnlock)
    {
        eUnlockType openType = eUnlockType.None;
        // The master row is looked up by the story ID as a string.
        var mstMain = MasterMainStory.Get(mstMainStoryID.ToString());

        yield return PopupManager.ShowUnlockStory
        (
            mstMain.open_stone_count, mstMain.open_key_count,       // 弹窗开启需要的钻石和钥匙
            () => openType = eUnlockType.Stone,                     // 当选择使用钻石的时候，修改开启类型为石头
            () => openType = eUnlockType.Key
        ).WaitClose();                                              // 当选择使用钥匙的时候，开启类型改位钥匙

        // openType stays None when the popup closes without either choice callback.
        if( openType == eUnlockType.None ) yield break;

        ScreenManager.touchGuardEnable = true;
        var isEnough    = true;

        // 对石头和钥匙开启的相应判断
        if(openType == eUnlockType.Stone && Global.TotalStoneCount < mstMain.open_stone_count ||
           openType == eUnlockType.Key   && Global.KeyCount        < mstMain.open_key_count)
        {
            isEnough = false;
        }

        // 判断钥匙和t石头够不够开启关卡
        if(isEnough)
        {
            var success = true;

            // 如果使用石头开启，需要请求使用剩余(购买)石头次数
            if(openType == eUnlockType.Stone){
                success = false;
                yield return ReqBillingItem(mstMain.open_stone_count, () => success = true);
            }

            // 如果不是教程，开启关卡（使用钻石或钥匙）
            if( success && TutorialManager.IsFirstTutorial == false )
            {
                success = false;
                yield return ReqUnlock(mstUnionID, mstMainStoryID, openType, () => success = true);    // 开启当前关卡
            }

            ScreenManager.touchGuardEnable = false;

            // 关卡开启成功
            if(success)
            {
                (onUnlock ?? delegate() {})();
                yield break;
            }
        }

        // 点击确定使用石头开启关卡，但是石头不够的提示
        if(openType == eUnlockType.Stone)
        {
            // Example: a cost of 50 stones with 30 held passes a lacking count of 20 to the popup.
            int lacking = mstMain.open_stone_count - Global.TotalStoneCount;
            yield return GuideBillingPopup(lacking);
        }
        // 点击确定使用钥匙开启关卡，但是钥匙不够的提示
        else if(openType == eUnlockType.Key)
        {
            yield return ShortKeyPopup();
        }
    }
}
