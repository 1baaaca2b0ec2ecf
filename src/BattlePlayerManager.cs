/*
 * Runs a joint attack by the listed player characters as one DoubleAttack cut-in. Each actor's
 * stand, form, face, critical sound and critical effect are packed into a list, and the targets
 * and per-hit damage go into an sTargetsData. The cut-in reports each hit through HitCallback. The
 * coroutine waits only for the cut-in itself to end before calling endCallback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class BattlePlayerManager : BattleCharaManager
{
	public override BattleChara DirectingDoubleAttack( List<int> actors_ids, List<BattleChara> targets, List<long>[] damageList, uint[] target_states, Action endCallback )
    {
        // The coroutine runs on the BattleManager singleton. The first actor is returned at once,
        // before any of the cut-in plays.
        SingletonMonoBehaviour<BattleManager>.Instance.StartCoroutine(_DirectingDoubleAttack(actors_ids, targets, damageList, target_states, endCallback));
        return m_Chara[actors_ids[ 0 ]];
    }

    IEnumerator _DirectingDoubleAttack( List<int> actors_ids, List<BattleChara> targets, List<long>[] damageList, uint[] target_states, Action endCallback )
    {
        // カットインデータ設定
        List<BattleCutInDoubleAttack.DblAtkCharaData> charaDataList = new List<BattleCutInDoubleAttack.DblAtkCharaData>();
        for (int a = 0; a < actors_ids.Count; a++)
        {
            // Each id must index a BattlePlayer slot, or this cast throws.
            BattlePlayer chara = (BattlePlayer)m_Chara[actors_ids[a]];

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
        hash.Add( "charaDataList", charaDataList );
        hash.Add( "HitCallback", new Action<BattleCutInManager.sTargetsData, int>(this.HitCallback) );
        hash.Add("targetsData", targetsData);
        hash.Add("actorsTeamType", BattleConfig.eActorsTeamType.Player);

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

        // One extra frame passes after the cut-in ends. endCallback is called with no null check,
        // so callers must pass one.
        yield return null;
        endCallback();
    }

    /// <summary>
    /// hitNo indexes each target's damage list, so every list needs an entry for each hit number
    /// the cut-in sends. The damage end callbacks do nothing, so the damage display is not waited
    /// on.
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

    /// <summary>
    /// Picks at random among the slots that hold a character; throws if none do, because Range(0, 0)
    /// returns 0 and the index is out of range.
    /// </summary>
    public override BattlePlayer GetRandomChara()
    {
        List<int> charaIdxList = new List<int>();
        for (int a = 0; a < m_Chara.Count; a++)
            if (m_Chara[a].HasChara) charaIdxList.Add(a);

        return (BattlePlayer)m_Chara[charaIdxList[UnityEngine.Random.Range(0, charaIdxList.Count)]];
    }
}
