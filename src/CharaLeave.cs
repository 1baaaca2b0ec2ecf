/*
 * Runs the confirmation and sale request for a set of cards through static state.
 * LeaveMemberCoroutine stores the IDs and finish callback and shows the leave popup. On a positive
 * choice, LeaveCallback adds a rare-card confirmation when any rare names come back, then sends
 * "unit/sale". The callback gets true on success and false on failure; declining either popup
 * never calls it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharaLeave : MonoBehaviour
{
    /// <summary>
    /// Static, so a second call replaces the IDs and callback of the first.
    /// </summary>
    private static System.Action<bool> m_OnFinishCallback = null;

    private static List<uint> m_LeaveIds = new List<uint>();
    private static void LeaveCallback(bool isSelect)
    {
        if (isSelect)
        {
            string names = Global.GetRareCardNames(m_LeaveIds, 3);
            if (!string.IsNullOrEmpty(names))
            {
                PopupManager.ShowPopupCheckRare(GlobalText.GetText(eTextFileId.Menu, "unitedit_sell_popup_title"), names
                    , (yes) =>
                    {
                        if (yes)
                        {
                            ReqLeaveChara(m_LeaveIds, m_OnFinishCallback);
                        }
                    });
            }
            else
            {
                ReqLeaveChara(m_LeaveIds, m_OnFinishCallback);
            }
        }
    }

    private static void ReqLeaveChara(List<uint> leaveIDs, Action<bool> onFinish)
    {
        Hashtable hash = new Hashtable();
        hash["userID"] = Global.UserId;

        string[] mstCardIDsArray = new string[leaveIDs.Count];
        for (int i = 0; i < leaveIDs.Count; i++)
        {
            mstCardIDsArray[i] = leaveIDs[i].ToString();
        }
        // IDs are sent as one comma-joined string: [3, 15, 42] becomes "3,15,42".
        string mstCardIDs = string.Join(",", mstCardIDsArray);

        hash["mstCardIDs"] = mstCardIDs;

        ScreenManager.touchGuardEnable = true;
        Api.Request("unit/sale", hash
            , (r) =>
            {
                ScreenManager.touchGuardEnable = false;
                onFinish(true);
            }
            , () =>
            {
                ScreenManager.touchGuardEnable = false;
                onFinish(false);
                return null;
            }
        );
    }

    public static IEnumerator LeaveMemberCoroutine(string cardNames, int totalCount, List<uint> leaveIDs, System.Action<bool> onFinish)
    {
        m_LeaveIds = new List<uint>();
        m_LeaveIds = leaveIDs;
        // A null onFinish keeps the previously stored callback.
        if (onFinish != null)
        {
            m_OnFinishCallback = onFinish;
        }
        yield return PopupManager.ShowPopupLeaveMember(cardNames, totalCount, LeaveCallback);
    }
}
