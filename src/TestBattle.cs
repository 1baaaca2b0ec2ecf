/*
 * Test harness that enters a battle without the normal flow. It creates and loads the player
 * config, sets all three volumes to 5, and installs sound if needed. After a fade out it
 * additively loads the Battle scene, loads all master data, and starts a stage battle from the
 * local JSON resource "quest_start". Three other methods build stage, PvP and raid battles from
 * server endpoints with fixed parameters instead. They hand the result to BattleManager with a
 * battle type and stage id, and share Failed as their failure handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TestBattle : SingletonMonoBehaviour<TestBattle>
{
	[Header("TEST技能特效")]
	public CutInChild m_SkillEffPref;

	private void Start()
	{
		Global.PlayerConfigDataCreate();
		Global.PlayerConfigDataLoad(null);
		Global.GetPlayerConfigData().bgmVolume = 5u;
		Global.GetPlayerConfigData().seVolume = 5u;
		Global.GetPlayerConfigData().voiceVolume = 5u;
		// Installs only when no SoundManager singleton exists yet, so a second instance is not
		// created.
		if (!SingletonMonoBehaviour<SoundManager>.isInstance)
		{
			SoundManager.InstallMusic();
		}
		ScreenManager.FadeOut(delegate
		{
			// LoadLevelAdditive completes in a later frame, so objects from the Battle scene do
			// not exist yet inside this callback.
			Application.LoadLevelAdditive("Battle");
			MasterLoadManager.DataAllLoad();
			StartCoroutine(TestAPIBattleStart());
		});
	}

	private void APIBattleStart()
	{
		// Overwrites Global.UserId with 1 before it is posted.
		Global.UserId = 1u;
		Hashtable postData = new Hashtable
		{
			{
				"userID",
				Global.UserId
			},
			{
				"areaID",
				101
			},
			{
				"deckID",
				1
			},
			{
				"helpUserID",
				2
			},
			{
				"helpCardID",
				101
			}
		};
		Api.Request("battle/generator", postData, delegate(object result)
		{
			Debug.Log("Success");
			Data_Battle battle = new Data_Battle(result);
			SingletonMonoBehaviour<BattleManager>.Instance.InitBattleData(battle, 101u, BattleManager.eBattleType.StageBattle);
		}, Failed);
	}

	private IEnumerator TestAPIBattleStart()
	{
		// Waits 0.1 s before loading the JSON and calling BattleManager.
		yield return new WaitForSeconds(0.1f);
		StartCoroutine(ResourceLoad.LoadJson("quest_start", delegate(ulong key, ResourceObj resObj, object obj)
		{
			DataBase dataBase = new DataBase(obj);
			// Unwraps the "result" member so Data_Battle gets the payload directly, as in the
			// server callbacks.
			Data_Battle battle = new Data_Battle(dataBase.getValue<object>("result"));
			SingletonMonoBehaviour<BattleManager>.Instance.InitBattleData(battle, 101u, BattleManager.eBattleType.StageBattle);
		}));
	}

	/// <summary>
	/// Shared failure handler for the server requests. It logs and yields once.
	/// </summary>
	private IEnumerator Failed()
	{
		Debug.Log("Failed");
		yield return null;
	}

	private void APIPvPBattleStart()
	{
		Hashtable postData = new Hashtable
		{
			{
				"userID",
				9
			},
			{
				"deckID",
				1
			},
			{
				"enemyUserID",
				1
			}
		};
		Api.Request("pvp/generator", postData, delegate(object result)
		{
			Debug.Log("Success");
			// PvP parses into the Data_Battle_PvP subtype and passes stage id 0 with PvPBattle.
			Data_Battle battle = new Data_Battle_PvP(result);
			SingletonMonoBehaviour<BattleManager>.Instance.InitBattleData(battle, 0u, BattleManager.eBattleType.PvPBattle);
		}, Failed);
	}

	private void APIRaidBattleStart()
	{
		Hashtable postData = new Hashtable
		{
			{
				"userID",
				Global.UserId
			},
			{
				"deckID",
				1
			},
			{
				"helpUserID",
				53
			},
			{
				"mstCardID1",
				10001
			},
			{
				"mstCardID2",
				10001
			},
			{
				"mstCardID3",
				10001
			},
			{
				"mstCardID4",
				10001
			},
			{
				"mstCardID5",
				10001
			}
		};
		Api.Request("eventRaid/bossGenerator", postData, delegate(object result)
		{
			Debug.Log("Success 2");
			Data_Battle battle = new Data_Battle(result);
			// The raid result goes in as an ordinary Data_Battle, tagged CoopBattle.
			SingletonMonoBehaviour<BattleManager>.Instance.InitBattleData(battle, 101u, BattleManager.eBattleType.CoopBattle);
		}, Failed);
	}
}
