/*
 * Shows one row per commander entry in the battle result's military info and animates each row's
 * experience gain in two phases. Initialize builds the rows in entry order and starts an icon load
 * for each one. Each load callback fills its row from card master data and records the resource
 * key. UpdateResult is called repeatedly and advances every row until none reports that it is
 * still animating; it then stops the gauge sound and moves to End. A tap during the gain phase
 * jumps every row to its final values. A tap in End unloads the recorded keys and calls the
 * next-tap callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BattleResultMilitarycommander : BattleResultBase
{
    enum eResultType
    {
        GetEXP,
        End,
    }

    /// <summary>
    /// Filled in index order, so position i matches m_MilitaryInfo[i].
    /// </summary>
    List<BattleResultBushoItem> m_BushoItemList;
    [SerializeField]
    Transform m_BushoListParent;
    eResultType m_ResultType;
    private List<Data_BTResult_MilitaryInfo> m_MilitaryInfo;
    /// <summary>
    /// Keys of loaded icons, added as each load completes and released on the End tap.
    /// </summary>
    List<ulong> resourceKeyList;
    /// <summary>
    /// Lets the gauge sound start only on the first UpdateResult call.
    /// </summary>
    private bool first = true;

    public override void Initialize(Api_battle_Result battleResult, Action nextTapCallback, BattleResultManager btlResultMgr)
    {
        base.Initialize(battleResult, nextTapCallback, btlResultMgr);
        m_ResultType = eResultType.GetEXP;
        m_MilitaryInfo = battleResult.btr_militaryInfo;
        resourceKeyList = new List<ulong>();

        // 武将指揮の生成処理.
        m_BushoItemList = new List<BattleResultBushoItem>();
        for (int i = 0; i < m_MilitaryInfo.Count; ++i) {
            CreateBushoItem(i);
        }
    }

    void CreateBushoItem(int index)
    {
        var bushoItem = BattleDataFactory.Instance.CreateResultBushoItem(m_BushoListParent, Vector3.zero);
        m_BushoItemList.Add(bushoItem);

        // The row stays uninitialized until the load callback runs; it then gets the card's name,
        // id, rarity and type together with this entry and the loaded sprite.
        var militaryInfo = m_MilitaryInfo[index];

        // ロードが終わったら表示を行いたいので、ロードの間だけ表示しないようにしておく.
        BattleManager.Instance.StartCoroutine(
            ResourceLoad.LoadCharaIcon(m_MilitaryInfo[index].masterCardID, (key, resObj, sprite) =>
            {
                var card = MasterCardData.Get(militaryInfo.masterCardID.ToString());
                    bushoItem.Initialize(card.CardName, card.CardId, card.CardRare, card.CardType, militaryInfo, sprite);
                resourceKeyList.Add(key);
            })
        );
    }

    public override void UpdateResult()
    {
        base.UpdateResult();

        if (first)
        {
            SoundManager.PlaySE((uint)BattleConfig.eSeNo.ExpGaugeUp, true);
            first = false;
        }
   
        if (m_ResultType == eResultType.GetEXP)
        {
            //数字を補完して見せる
            bool allFinished = true;
            for (int i = 0; i < m_BushoItemList.Count; i++)
            {
                // A row returns true while it is still animating, and a single true keeps the
                // phase in GetEXP; with zero rows allFinished stays true and the phase ends on the
                // first call.
                bool result = m_BushoItemList[i].UpdateResult();
                if (result)
                {
                    allFinished = false;
                }
            }
            if (allFinished)
            {
                SoundManager.StopSEGroup((uint)BattleConfig.eSeNo.ExpGaugeUp);
                m_ResultType = eResultType.End;
            }
        }
    }

    protected override void OnTapAction()
    {
        if (m_ResultType == eResultType.GetEXP)
        {
            for (int i = 0; i < m_BushoItemList.Count; i++)
            {
                //補完なしでデータを格納する
                m_BushoItemList[i].DispLastData();
            }
            // After a skip the next tap takes the End branch, which unloads the icons and moves
            // on.
            m_ResultType = eResultType.End;
            SoundManager.StopSEGroup((uint)BattleConfig.eSeNo.ExpGaugeUp);
        }
        else if (m_ResultType == eResultType.End)
        {
            for (int i = 0; i < resourceKeyList.Count; i++)
            {
                ResourceLoad.Unload(resourceKeyList[i]);
            }
            m_NextTapCallback();
        }
    }
}
