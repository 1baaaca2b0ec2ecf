/*
 * Turns the scene's start dictionary into BattleManager setup. "resultData" wins and returns
 * early, initializing result data alone. Otherwise each of "battleData", "pvpBattleData" and
 * "coopBattleData" that is present triggers its own InitBattleData call, in that order; only the
 * stage battle passes its own area ID, and the others pass 0. A null dictionary gets only the base
 * initialization.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleScene : BaseScene
{
	public override void Init(Dictionary<string, object> hash)
	{
		base.Init(hash);

		//データの初期化
		if(hash != null)
		{
			if(hash.ContainsKey("resultData"))
			{
				Api_battle_Result battleResultData = new Api_battle_Result(hash["resultData"]);
				SingletonMonoBehaviour<BattleManager>.Instance.InitBattleResultData(battleResultData, BattleManager.eBattleType.StageBattle);
				// Returning here means any battle keys in the same dictionary are ignored.
				return;
			}
			else if(hash.ContainsKey("battleData"))
			{
				Data_Battle battleData = new Data_Battle(hash["battleData"]);
				SingletonMonoBehaviour<BattleManager>.Instance.InitBattleData(battleData, battleData.areaID, BattleManager.eBattleType.StageBattle);
			}

			//プレイヤーとプレイヤーのバトルを追加
			if(hash.ContainsKey("pvpBattleData"))
			{
				Data_Battle_PvP pvpBattleData = new Data_Battle_PvP(hash["pvpBattleData"]);
				SingletonMonoBehaviour<BattleManager>.Instance.InitBattleData(pvpBattleData, 0, BattleManager.eBattleType.PvPBattle);
			}

			//プレイヤーと救援バトルを追加
			if(hash.ContainsKey("coopBattleData"))
			{
				Data_Battle battleData = new Data_Battle(hash["coopBattleData"]);
				SingletonMonoBehaviour<BattleManager>.Instance.InitBattleData(battleData, 0, BattleManager.eBattleType.CoopBattle);
			}
		}
	}
}
