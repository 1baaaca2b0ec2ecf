/*
 * Runs a joint attack by the listed opposing characters as one DoubleAttack cut-in tagged with the
 * Enemy team type. Each actor's critical sound and critical effect are packed into the cut-in
 * data. HitCallback applies damage for each hit number, and the coroutine waits only for the
 * cut-in to end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class BattlePvPEnemyManager : BattleCharaManager
{
	public override BattleChara DirectingDoubleAttack( List<int> actors_ids, List<BattleChara> targets, List<long>[] damageList, uint[] target_states, Action endCallback )
    {
        // Returns the first actor immediately, while the cut-in coroutine runs on the
        // BattleManager singleton.
        SingletonMonoBehaviour<BattleManager>.Instance.StartCoroutine(_DirectingDoubleAttack(actors_ids, targets, damageList, target_states, endCallback));
        return m_Chara[actors_ids[ 0 ]];
    }

    IEnumerator _DirectingDoubleAttack( List<int> actors_ids, List<BattleChara> targets, List<long>[] damageList, uint[] target_states, Action endCallback )
    {
        List<BattleCutInDoubleAttack.DblAtkCharaData> charaDataList = new List<BattleCutInDoubleAttack.DblAtkCharaData>();
        for (int a = 0; a < actors_ids.Count; a++)
        {
            // Every id must index a BattlePvPEnemy slot, or this cast throws.
            BattlePvPEnemy chara = (BattlePvPEnemy)m_Chara[actors_ids[a]];

            BattleCutInDoubleAttack.DblAtkCharaData data = new BattleCutInDoubleAttack.DblAtkCharaData(
                chara.GetStoryChara(),
                chara.GetForm(),
                chara.GetFace(),
                0,
                chara.GetAtkSeNo(1u),
                chara.GetCrtAttackEffect(),
                chara.GetCharaEyePos(),
                chara.CharaId
            );
            charaDataList.Add( data );
        }

        int coluCnt = 0;
        BattleCutInManager.sTargetsData targetsData = new BattleCutInManager.sTargetsData( targets, damageList, target_states );
		Hashtable hash = new Hashtable();
        hash.Add("charaDataList", charaDataList);
        hash.Add( "HitCallback", new Action<BattleCutInManager.sTargetsData, int>(this.HitCallback) );
        hash.Add("targetsData", targetsData);
        hash.Add("actorsTeamType", BattleConfig.eActorsTeamType.Enemy);

        coluCnt++;
        SingletonMonoBehaviour<BattleCutInManager>.Instance.StartCutIn( BattleCutInManager.eCutInType.DoubleAttack, hash, 
        delegate ()
        {
            coluCnt--;
            return;
        });

        // カットラインが終わるまで待機
        do
        {
            yield return null;
        } while (0 < coluCnt);

        // One frame passes after the cut-in ends. endCallback must not be null, because it is
        // called without a check.
        yield return null;
        endCallback();
    }

    /// <summary>
    /// Applies damageList[t][hitNo] to each non-null target, so each list needs an entry for every
    /// hit the cut-in reports. The damage end callbacks do nothing and are not waited on.
    /// </summary>
    private void HitCallback(BattleCutInManager.sTargetsData targetsData, int hitNo)
    {
        for (int t = 0; t < targetsData.targets.Count; t++)
        {
            if (targetsData.targets[t] == null) continue;
            targetsData.targets[t].DirectingDamage(targetsData.damageList[t][hitNo], targetsData.target_states[t], true, delegate ()
            {
                return;
            });
        }
    }
}
