/*
 * Refreshes every enemy slot from lists indexed by slot: a non-null entry initialises that slot's
 * character as a BattleEnemy with its sprites and attack effects and shows it, while a null entry
 * hides the slot. Each list and m_Chara must hold at least BattleConfig.s_READONLY_CHARA_MAX
 * entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleEnemyManager : BattleCharaManager {

    public void UpdateData(
        List<Data_BattleEnemyDataList> enemyList, 
        Sprite[] enemySpriteList,
        Sprite[] enemyThumSpriteList,
        List<GameObject> atkEffList,
        List<GameObject> crtAtkEffList) {
        // 画像更新
        for (int i = 0; i < BattleConfig.s_READONLY_CHARA_MAX; i++) {
            if (enemyList[i] != null) {
                ((BattleEnemy)m_Chara[i]).Init(
                    enemyList[i],
                    enemySpriteList[i],
                    enemyThumSpriteList[i],
                    atkEffList[i],
                    crtAtkEffList[i]);
                m_Chara[i].Show();
            } else {
                m_Chara[i].Hide();
            }
        }
    }

}
