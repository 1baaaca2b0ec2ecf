/*
 * Maps each kind of game asset (JSON, CSV and master text, scenario text, sprites and bundle
 * objects) to a folder path, a zero-padded file name and a 64-bit key from
 * ResourceObj.MakeResourceFlg, then hands both to one of the internal loaders near the end.
 * LoadSprite, LoadBundle and LoadJSON check ResourceManager.IsFileExists, load through
 * ResourceManager.LoadFormWWW and report through a callback; when the file is absent they call it
 * with nulls instead. The loaders are coroutines that start nested loads on the ResourceManager
 * singleton and wait for them with yield return, so callers must run them as coroutines. Many
 * image loaders retry once with a fixed fallback file when no sprite comes back. Several choose
 * between checking the file before loading and retrying after a null result by reading
 * ResourceManager.loadType.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


/// <summary>
/// リソース関連の読み込み処理
/// </summary>
public static class ResourceLoad
{
	//---------------------------------------------------------------------
	// Constant.
	//---------------------------------------------------------------------
	/** 報酬アイコン ID */
	private const int REWARD_HONOR_ICON_ID	= 300000;	// 名声

	//---------------------------------------------------------------------
	// Accessor.
	//---------------------------------------------------------------------
	/** リソース管理クラスを参照（デモ時はDestroyしているのでアクセス毎に） */
	private static ResourceManager resMgr { get { return SingletonMonoBehaviour<ResourceManager>.Instance; } }



	//---------------------------------------------------------------------
	// Loader.
	//---------------------------------------------------------------------


	/** json からデシリアライズされたインスタンスを取得 */
	public static IEnumerator LoadJson(string name, Action<UInt64, ResourceObj, object> action)
	{
		// The key is built from fixed arguments with id 1, not from the name, so the key does not
		// tell JSON files apart; it is handed back as the first callback argument.
		UInt64 ukey = 0;

        ukey = ResourceObj.MakeResourceFlg(DataType.JSON, ResourceType.json, 1, 5, 1);

		// Names are relative to the json folder; LoadJSON turns the prefixed name into file and
		// directory paths through Global.
		name = "json/" + name;

		// The lambda parses the text with MiniJSON and passes the result as a plain object that
		// the caller must cast. LoadJSON releases the key only after this lambda has returned, so
		// parsing finishes before the release.
		yield return resMgr.StartCoroutine(LoadJSON(name, ukey, (ResourceObj ResObj, string asset) =>
		{
			object jsonObj = MiniJSON.Json.Deserialize(asset);
			action(ukey, ResObj, jsonObj);
		}));
	}

	/** csv からストリングを取得 */
	public static IEnumerator LoadCsv(UInt32 id, string name, Action<UInt64, ResourceObj, string> action)
	{
		// Unlike LoadJson, the key carries the caller's id, so CSV files loaded with different ids
		// get keys built from different ids.
		UInt64 ukey = 0;
		ukey = ResourceObj.MakeResourceFlg(DataType.CSV, ResourceType.text, id, 5, 9);

		// If ResourceManager.IsRequest reports this key, the coroutine ends at once and action is
		// never called, so a caller must not depend on the callback to move on.
		if(ResourceManager.IsRequest(ukey)) yield break;

		name = "text/" + name;

		string filePath = Global.GetFilePath(name);
		string dirPath = Global.GetDirPath(name);

		// Existence is checked here as well as inside LoadJSON. When the file is missing, action
		// is not called at all, whereas LoadJSON alone would call back with nulls.
		if (ResourceManager.IsFileExists(ukey, dirPath, filePath, name))
		{
			yield return resMgr.StartCoroutine(LoadJSON(name, ukey, (ResourceObj ResObj, string asset) =>
			{
				// The text is passed through unparsed; splitting it into rows is left to the
				// caller.
				action(ukey, ResObj, asset);
			}));
		}
	}

	/** マスターデータ */
	public static IEnumerator LoadMaster(UInt32 id, string name, Action<UInt64, ResourceObj, string> action)
	{
		UInt64 ukey = 0;
		// Same IsRequest guard as LoadCsv, but without an outer existence check: a missing file
		// reaches LoadJSON's else branch, and the caller gets its own key with a null ResourceObj
		// and null text.
		ukey = ResourceObj.MakeResourceFlg(DataType.MST, ResourceType.master, id, 5, 1);

		if (ResourceManager.IsRequest(ukey)) yield break;

		name = "master/" + name;

        yield return resMgr.StartCoroutine(LoadJSON(name, ukey, (ResourceObj ResObj, string asset) =>
        {
            action(ukey, ResObj, asset);
        }));
    }

	/** ADV台本データ */
	public static IEnumerator LoadStoryScenario(string name, Action<string> action)
	{
		// Only the text reaches the caller; the key and ResourceObj are dropped, and LoadJSON
		// releases the key after this callback returns.
		name = "scenario/" + name;

		UInt64 ukey = 0;
        // The id is fixed at 1, so every scenario is loaded under a key built from the same
        // arguments whatever the name.
        ukey = ResourceObj.MakeResourceFlg(DataType.Scenario, ResourceType.scenario, 1, 5, 5);

        yield return resMgr.StartCoroutine(LoadJSON(name, ukey, (ResourceObj ResObj, string text) =>
        {
			action(text);
		}));
	}

	/** 武将情報用レター参照 */
	public static IEnumerator LoadLetterSprite(uint id, Action<UInt64, ResourceObj, Sprite> action)
	{
		// The fallback to id 1 takes two routes, chosen by ResourceManager.loadType. In Downloaded
		// mode the file is checked first and the name is swapped before any load. In other modes
		// the requested sprite is loaded and id 1 is tried only if no sprite came back. Example:
		// id 37 gives chara_letter/chara_letter_0037, and the fallback is
		// chara_letter/chara_letter_0001.
		UInt64 ukey = 0;
        ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.chara_letter, id, 6, 3);

		string name = "chara_letter/chara_letter_" + id.ToString("0000");

		//ここで個別ダウン未入手だったら、fileが見つからないため、デフォルトのInternalを読み込むこと
		if (ResourceManager.loadType == ResourceManager.LoadType.Downloaded)
		{
			//ここでは、常にbytesに変わる
			string filePath = Global.GetFilePath(name);

			//末尾は拡張子を付けない。
			string dirPath = Global.GetDirPath(name);

			//dlがなかったらデフォルトのファイル名にする
			if (!ResourceManager.IsFileExists(ukey, dirPath, filePath, name))
			{
				// The key is rebuilt with the name so that both describe the fallback file; a
				// stale key would pair id 37 with the file for id 1.
				id = 1;
                ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.chara_letter, id, 6, 3);
                name = "chara_letter/chara_letter_" + id.ToString("0000");
			}
		}

		Sprite sprRes = null;
		// The wrapper forwards only a non-null sprite and records the outcome in sprRes. yield
		// return on StartCoroutine waits until LoadSprite has finished, so sprRes is settled when
		// it is tested below. A missing file leaves it null because LoadSprite then calls back
		// with nulls.
		yield return resMgr.StartCoroutine(LoadSprite(name, ukey, (UInt64 uniquekey, ResourceObj obj, Sprite spr) =>
		{
			if (spr != null) action(uniquekey, obj, spr);
			sprRes = spr;
		}));

		//downloadではnullのままかえってくる
		if (ResourceManager.loadType != ResourceManager.LoadType.Downloaded)
		{
			// Only the non-Downloaded modes reach this retry; in Downloaded mode the swap above
			// has already happened, and a null result is left as it is.
			if (sprRes == null)
			{
				id = 1;
                ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.chara_letter, id, 6, 3);
                name = "chara_letter/chara_letter_" + id.ToString("0000");
				// action is passed directly here, so the caller is called even when id 1 also
				// fails, then with a null sprite, and with key 0 if the file is missing.
				yield return resMgr.StartCoroutine(LoadSprite(name, ukey, action));
			}
		}
	}

	//武将アイコン
	public static IEnumerator LoadCharaIcon(uint id, Action<UInt64, ResourceObj, Sprite> action)
	{
		// Same two-route fallback to id 1 as LoadLetterSprite, using nine-digit padding: id 12345
		// gives card_thum/ca_thum_000012345, and the fallback is card_thum/ca_thum_000000001.
		UInt64 ukey = 0;
        ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.card_thum, id, 6, 3);

		string name = "card_thum/ca_thum_" + id.ToString("000000000");

		//ここで個別ダウン未入手だったら、fileが見つからないため、デフォルトのInternalを読み込むこと
		if (ResourceManager.loadType == ResourceManager.LoadType.Downloaded)
		{
			//ここでは、常にbytesに変わる
			string filePath = Global.GetFilePath(name);

			//末尾は拡張子を付けない。
			string dirPath = Global.GetDirPath(name);

			//dlがなかったらデフォルトのファイル名にする
			if (!ResourceManager.IsFileExists(ukey, dirPath, filePath, name))
			{
				id = 1;
				ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.card_thum, id, 6, 3);
                name = "card_thum/ca_thum_" + id.ToString("000000000");
			}
		}

		Sprite sprRes = null;
		yield return resMgr.StartCoroutine(LoadSprite(name, ukey, (UInt64 uniquekey, ResourceObj obj, Sprite spr) =>
		{
			if (spr != null) action(uniquekey, obj, spr);
			sprRes = spr;
		}));

		//downloadではnullのままかえってくる
		if (ResourceManager.loadType != ResourceManager.LoadType.Downloaded)
		{
			if (sprRes == null)
			{
				id = 1;
				ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.card_thum, id, 6, 3);
				name = "card_thum/ca_thum_" + id.ToString("000000000");
				// The unwrapped action also receives a null result from this second attempt.
				yield return resMgr.StartCoroutine(LoadSprite(name, ukey, action));
			}
		}
	}

	//武将立ち絵
	public static IEnumerator LoadCharaStand(uint id, Action<UInt64, UnityEngine.Object> action)
	{
		// Bundle load without loadType branching: the requested id is loaded first, and id 101 is
		// loaded if LoadBundle delivered no object. Example: id 12 gives stand/st_00012, and the
		// fallback is stand/st_00101.
		UInt64 ukey = 0;
        ukey = ResourceObj.MakeResourceFlg(DataType.Animation, ResourceType.stand, id, 3, 2);

		string name = "stand/st_" + id.ToString("00000");

		UnityEngine.Object sprRes = null;
		// LoadBundle calls back with key 0 and null when the file is missing; the wrapper hides
		// that from the caller and keeps it in sprRes for the retry test.
		yield return resMgr.StartCoroutine(LoadBundle(name, ukey, (UInt64 _uniquekey, UnityEngine.Object _obj) =>
		{
			if (_obj != null) action(_uniquekey, _obj);
			sprRes = _obj;
		}));

		if (sprRes == null)
		{
			id = 101;
            ukey = ResourceObj.MakeResourceFlg(DataType.Animation, ResourceType.stand, id, 3, 2);
            name = "stand/st_" + id.ToString("00000");
            // The fallback passes action straight through, so a missing st_00101 reaches the
            // caller as key 0 and null.
            yield return resMgr.StartCoroutine(LoadBundle(name, ukey, action));
		}
	}

	//武将立ち絵画像
	public static IEnumerator LoadCharaTexture(uint id, Action<UInt64, ResourceObj, Sprite> action)
	{
		UInt64 ukey = 0;
		// The stand key type is also used by LoadCharaStand, but here it is paired with
		// DataType.Texture and different numeric arguments.
		ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.stand, id, 6, 3);

		string name = "chara_stand/chara_stand_" + id.ToString("0000");


		// Single attempt without fallback: a missing file reaches action as key 0 with a null
		// ResourceObj and a null sprite, straight from LoadSprite.
		yield return resMgr.StartCoroutine(LoadSprite(name, ukey, action));
	}

	//武将立ち絵サムネ画像
	public static IEnumerator LoadCharaThumTexture(uint id, Action<UInt64, ResourceObj, Sprite> action)
	{
		UInt64 ukey = 0;
        // Same two-route fallback to id 1 as LoadLetterSprite, with four-digit padding: id 8 gives
        // chara_thum/chara_thum_0008.
        ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.chara_thum, id, 6, 3);

        string name = "chara_thum/chara_thum_" + id.ToString("0000");

		//ここで個別ダウン未入手だったら、fileが見つからないため、デフォルトのInternalを読み込むこと
		if (ResourceManager.loadType == ResourceManager.LoadType.Downloaded)
		{
			//ここでは、常にbytesに変わる
			string filePath = Global.GetFilePath(name);

			//末尾は拡張子を付けない。
			string dirPath = Global.GetDirPath(name);

			//dlがなかったらデフォルトのファイル名にする
			if (!ResourceManager.IsFileExists(ukey, dirPath, filePath, name))
			{
				id = 1;
                ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.chara_thum, id, 6, 3);
                name = "chara_thum/chara_thum_" + id.ToString("0000");
			}
		}

		Sprite sprRes = null;
		yield return resMgr.StartCoroutine(LoadSprite(name, ukey, (UInt64 uniquekey, ResourceObj obj, Sprite spr) =>
		{
			if (spr != null) action(uniquekey, obj, spr);
			sprRes = spr;
		}));
		
		//downloadではnullのままかえってくる
		if (ResourceManager.loadType != ResourceManager.LoadType.Downloaded)
		{
			if (sprRes == null)
			{
				id = 1;
                ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.chara_thum, id, 6, 3);
                name = "chara_thum/chara_thum_" + id.ToString("0000");

				// Unlike the first attempt, this wrapper passes null in place of the ResourceObj,
				// so the caller gets the key and sprite from the fallback but never its
				// ResourceObj. The sprite is forwarded even when it is null.
				yield return resMgr.StartCoroutine(LoadSprite(name, ukey, (UInt64 uniquekey, ResourceObj obj, Sprite spr) =>
				{
					action(uniquekey, null, spr);
				}));
			}
		}
	}

    //武将ミニアイコン画像
    public static IEnumerator LoadCharadMiniIconTextrure(uint id, Action<UInt64, ResourceObj, Sprite> action)
    {
        UInt64 ukey = 0;
        // Same two-route pattern, but the fallback id is 101 rather than 1: id 5 gives
        // chara_mini/chara_mini_0005, and the fallback is chara_mini/chara_mini_0101.
        ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.chara_mini, id, 6, 3);

        string name = "chara_mini/chara_mini_" + id.ToString("0000");

        //ここで個別ダウン未入手だったら、fileが見つからないため、デフォルトのInternalを読み込むこと
        if (ResourceManager.loadType == ResourceManager.LoadType.Downloaded)
        {
            //ここでは、常にbytesに変わる
            string filePath = Global.GetFilePath(name);

            //末尾は拡張子を付けない。
            string dirPath = Global.GetDirPath(name);

            //dlがなかったらデフォルトのファイル名にする
            if (!ResourceManager.IsFileExists(ukey, dirPath, filePath, name))
            {
                // The fallback id here is 101, unlike the neighbouring loaders that fall back to
                // 1.
                id = 101;
                ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.chara_mini, id, 6, 3);
                name = "chara_mini/chara_mini_" + id.ToString("0000");
            }
        }

		Sprite sprRes = null;
        yield return resMgr.StartCoroutine(LoadSprite(name, ukey, (UInt64 uniquekey, ResourceObj obj, Sprite spr) =>
        {
			if (spr != null) action(uniquekey, obj, spr);
			sprRes = spr;
        }));

        //downloadではnullのままかえってくる
        if (ResourceManager.loadType != ResourceManager.LoadType.Downloaded)
        {
			if (sprRes == null)
            {
                id = 101;
                ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.chara_mini, id, 6, 3);
                name = "chara_mini/chara_mini_" + id.ToString("0000");

                // As in LoadCharaThumTexture, the fallback result reaches the caller with a null
                // ResourceObj.
                yield return resMgr.StartCoroutine(LoadSprite(name, ukey, (UInt64 uniquekey, ResourceObj obj, Sprite spr) =>
                {
                    action(uniquekey, null, spr);
                }));
            }
        }
    }
	
	//武将立ち絵Sprite版
	public static IEnumerator LoadCharaStandSprite(uint id, Action<UInt64, ResourceObj, Sprite> action)
	{
		UInt64 ukey = 0;
        // Same chara_stand folder as LoadCharaTexture, but with the chara_al_ prefix and the
        // chara_stand key type; a single attempt without fallback.
        ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.chara_stand, id, 6, 3);

		string name = "chara_stand/chara_al_" + id.ToString("0000");

		yield return resMgr.StartCoroutine(LoadSprite(name, ukey, action));
	}

	//戦闘用小画像(バトルログ)
	public static IEnumerator LoadCharaBattleThumTexture(uint id, Action<UInt64, ResourceObj, Sprite> action)
	{
		UInt64 ukey = 0;
        // Same two-route fallback to id 1 as LoadLetterSprite, with nine-digit padding: id 205
        // gives card_btl_thum/ca_btl_thum_000000205.
        ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.card_btl_thum, id, 6, 3);

        string name = "card_btl_thum/ca_btl_thum_" + id.ToString("000000000");

		//ここで個別ダウン未入手だったら、fileが見つからないため、デフォルトのInternalを読み込むこと
		if (ResourceManager.loadType == ResourceManager.LoadType.Downloaded)
		{
			//ここでは、常にbytesに変わる
			string filePath = Global.GetFilePath(name);

			//末尾は拡張子を付けない。
			string dirPath = Global.GetDirPath(name);

			//dlがなかったらデフォルトのファイル名にする
			if (!ResourceManager.IsFileExists(ukey, dirPath, filePath, name))
			{
				id = 1;
                ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.card_btl_thum, id, 6, 3);
                name = "card_btl_thum/ca_btl_thum_" + id.ToString("000000000");
			}
		}

		Sprite sprRes = null;
		yield return resMgr.StartCoroutine(LoadSprite(name, ukey, (UInt64 uniquekey, ResourceObj obj, Sprite spr) =>
		{
			if (spr != null) action(uniquekey, obj, spr);
			sprRes = spr;
		}));
		
		//downloadではnullのままかえってくる
		if (ResourceManager.loadType != ResourceManager.LoadType.Downloaded)
		{
			if (sprRes == null)
			{
				id = 1;
                ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.card_btl_thum, id, 6, 3);
                name = "card_btl_thum/ca_btl_thum_" + id.ToString("000000000");
				yield return resMgr.StartCoroutine(LoadSprite(name, ukey, action));
			}
		}
	}

	//敵キャラ立ち絵サムネ画像
	public static IEnumerator LoadEnemyCharaThumTexture(uint id, Action<UInt64, ResourceObj, Sprite> action)
	{
		UInt64 ukey = 0;
        ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.en_thum, id, 6, 3);

        // No padding is applied: ToString() gives the bare digits, so id 7 gives
        // en_thum/en_btl_thum_7. Single attempt without fallback.
        string name = "en_thum/en_btl_thum_" + id.ToString();

		yield return resMgr.StartCoroutine(LoadSprite(name, ukey, action));
	}

	//敵キャラ立ち絵画像
	public static IEnumerator LoadEnemyCharaTexture(uint id, Action<UInt64, ResourceObj, Sprite> action)
	{
		UInt64 ukey = 0;
        ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.en_stand, id, 6, 3);

		// Also unpadded, for example en_stand/enemy_7; a missing file reaches action as key 0 and
		// nulls.
		string name = "en_stand/enemy_" + id.ToString();

		yield return resMgr.StartCoroutine(LoadSprite(name, ukey, action));
	}

	//RAIDボス立ち絵画像
	public static IEnumerator LoadRaidBossTexture(uint id, Action<UInt64, ResourceObj, Sprite> action)
	{
		UInt64 ukey = 0;
        ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.raid_boss, id, 6, 3);

		// The file name raid_xxxxx is also used by LoadRaidBossThumTexture, but in the raid_thum
		// folder and with the raid_boss_thum key type, so the two images get keys of different
		// types.
		string name = "raid/raid_" + id.ToString("00000");

		yield return resMgr.StartCoroutine(LoadSprite(name, ukey, action));
	}

	//RAIDボスサムネ画像
	public static IEnumerator LoadRaidBossThumTexture(uint id, Action<UInt64, ResourceObj, Sprite> action)
	{
		UInt64 ukey = 0;
        ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.raid_boss_thum, id, 6, 3);

		// Five-digit padding as in LoadRaidBossTexture: id 3 gives raid_thum/raid_00003.
		string name = "raid_thum/raid_" + id.ToString("00000");

		yield return resMgr.StartCoroutine(LoadSprite(name, ukey, action));
	}

    //戦闘時エフェクト
    public static IEnumerator LoadBattleAtkEffect( uint id, string name, Action<UInt64, UnityEngine.Object> action )
    {
  		UInt64 ukey = 0;
        // The key is built from the caller's id alone and the file from the caller's name; nothing
        // here ties the two together.
        ukey = ResourceObj.MakeResourceFlg(DataType.Char, ResourceType.battle_effect, id , 3, 2 );

        name = "battle_effect/" + name;

        // Goes through LoadBundle, so a missing effect file reaches action as key 0 and null, and
        // no fallback is attempted.
        yield return resMgr.StartCoroutine( LoadBundle( name, ukey, action ) );
    }

    //戦闘時発動スキルエフェクト
    public static IEnumerator LoadBattleCardSkillEffect(uint id, Action<UInt64, UnityEngine.Object> action)
    {
        UInt64 ukey = 0;
        ukey = ResourceObj.MakeResourceFlg(DataType.Char, ResourceType.battle_cardskill, id, 3, 2);

        // Three-digit padding: id 5 gives battle_effect/ef_battle_cardskill_005.
        string name = "battle_effect/ef_battle_cardskill_" + id.ToString("000");

        yield return resMgr.StartCoroutine(LoadBundle(name, ukey, action));
    }

    //戦闘時発動スキルエフェクト
    public static IEnumerator LoadBattlePvPEnemyCardSkillEffect(uint id, Action<UInt64, UnityEngine.Object> action)
    {
        UInt64 ukey = 0;
        ukey = ResourceObj.MakeResourceFlg(DataType.Char, ResourceType.battle_op_cardskill, id, 3, 2);

        // The _op_ variant of the same folder, with its own key type battle_op_cardskill; id 5
        // gives ef_battle_cardskill_op_005.
        string name = "battle_effect/ef_battle_cardskill_op_" + id.ToString("000");

        yield return resMgr.StartCoroutine(LoadBundle(name, ukey, action));
    }

    //戦闘時エフェクト
    public static IEnumerator LoadEnemyBattleEffect(string name, Action<UInt64, ResourceObj, Sprite> action)
    {
		uint id = 0;
        UInt64 ukey = ResourceObj.MakeResourceFlg(DataType.Char, ResourceType.battle_e_effect, id, 3, 2);
        yield return null;
    }

    //ADVエフェクト
    public static IEnumerator LoadADVEffect( uint id, string name, Action<UInt64, UnityEngine.Object> action )
    {
  		UInt64 ukey = 0;
        // Works like LoadBattleAtkEffect, but with the adv_effect folder and key type.
        ukey = ResourceObj.MakeResourceFlg(DataType.Char, ResourceType.adv_effect, id , 3, 2 );

        name = "adv_effect/" + name;

        yield return resMgr.StartCoroutine( LoadBundle( name, ukey, action ) );
    }

	//（差分DLからの）カード立ち絵画像取得
	public static IEnumerator LoadCardStandTextrure(uint id, Action<UInt64, ResourceObj, Sprite> action)
	{
		UInt64 ukey = 0;
        // Same two-route fallback to id 1 as LoadLetterSprite, with nine-digit padding: id 1002
        // gives card_stand/ca_stand_000001002.
        ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.card_stand, id, 6, 3);

		string name = "card_stand/ca_stand_" + id.ToString("000000000");

        //ここで個別ダウン未入手だったら、fileが見つからないため、デフォルトのInternalを読み込むこと
        if (ResourceManager.loadType == ResourceManager.LoadType.Downloaded)
        {
            //ここでは、常にbytesに変わる
            string filePath = Global.GetFilePath(name);

            //末尾は拡張子を付けない。
            string dirPath = Global.GetDirPath(name);

            //dlがなかったらデフォルトのファイル名にする
            if (!ResourceManager.IsFileExists(ukey, dirPath, filePath, name))
            {
                id = 1;
				ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.card_stand, id, 6, 3);
                name = "card_stand/ca_stand_" + id.ToString("000000000");
            }
        }


		Sprite sprRes = null;
		yield return resMgr.StartCoroutine(LoadSprite(name, ukey, (UInt64 uniquekey, ResourceObj obj, Sprite spr) =>
		{
			if (spr != null) action(uniquekey, obj, spr);
			sprRes = spr;
		}));
		
		//downloadではnullのままかえってくる
		if (ResourceManager.loadType != ResourceManager.LoadType.Downloaded)
		{
			if (sprRes == null)
			{
				id = 1;
                ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.card_stand, id, 6, 3);
                name = "card_stand/ca_stand_" + id.ToString("000000000");

				yield return resMgr.StartCoroutine(LoadSprite(name, ukey, action));
			}
		}
	}

	//（差分DLからの）カードのSキャラ立ち絵ミニ画像取得
	public static IEnumerator LoadSCardStandTextrure(uint id, Action<UInt64, ResourceObj, Sprite> action)
	{
		// There is no loadType branching here, so the retry with id 1 runs in every mode whenever
		// the first load brings back no sprite.
		UInt64 ukey = 0;
        ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.card_stand_mini, id, 6, 3);

		// The mini variant uses 7-digit padding, unlike the 9-digit full stand, and a key type of
		// its own.
		string name = "card_stand/ca_stand_mini_" + id.ToString("0000000");

		//ダウンロードはできないので存在チェックはしない

		Sprite sprRes = null;
		yield return resMgr.StartCoroutine(LoadSprite(name, ukey, (UInt64 uniquekey, ResourceObj obj, Sprite spr) =>
		{
			if (spr != null) action(uniquekey, obj, spr);
			sprRes = spr;
		}));
		
		if (sprRes == null)
		{
			id = 1;
			ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.card_stand_mini, id, 6, 3);
			name = "card_stand/ca_stand_mini_" + id.ToString("0000000");
			// The fallback passes action directly, so a missing ca_stand_mini_0000001 still
			// reaches the caller with a null sprite.
			yield return resMgr.StartCoroutine(LoadSprite(name, ukey, action));
		}
	}

	//（差分DLからの）カードリストサムネ読み込み
	public static IEnumerator LoadCardListThumTextrure(uint id, Action<UInt64, ResourceObj, Sprite> action)
	{
		UInt64 ukey = 0;
        // Same two-route fallback to id 1 as LoadLetterSprite, with nine-digit padding: id 77
        // gives card_list_thum/ca_list_thum_000000077.
        ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.card_list_thum, id, 6, 3);

		string name = "card_list_thum/ca_list_thum_" + id.ToString("000000000");

        //ここで個別ダウン未入手だったら、fileが見つからないため、デフォルトのInternalを読み込むこと
        if (ResourceManager.loadType == ResourceManager.LoadType.Downloaded)
        {
            //ここでは、常にbytesに変わる
            string filePath = Global.GetFilePath(name);

            //末尾は拡張子を付けない。
            string dirPath = Global.GetDirPath(name);

            //dlがなかったらデフォルトのファイル名にする
            if (!ResourceManager.IsFileExists(ukey, dirPath, filePath, name))
            {
                id = 1;
				ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.card_list_thum, id, 6, 3);
                name = "card_list_thum/ca_list_thum_" + id.ToString("000000000");
            }
        }

		Sprite sprRes = null;
		yield return resMgr.StartCoroutine(LoadSprite(name, ukey, (UInt64 uniquekey, ResourceObj obj, Sprite spr) =>
		{
			if (spr != null) action(uniquekey, obj, spr);
			sprRes = spr;
		}));
		
		//downloadではnullのままかえってくる
		if (ResourceManager.loadType != ResourceManager.LoadType.Downloaded)
		{
			if (sprRes == null)
			{
				id = 1;
                ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.card_list_thum, id, 6, 3);
                name = "card_list_thum/ca_list_thum_" + id.ToString("000000000");

                yield return resMgr.StartCoroutine(LoadSprite(name, ukey, action));
			}
        }
	}

	//（差分DLからの）カード氏名(カード一覧画面で使用)
	public static IEnumerator LoadCardFrameNameTexture(string resourceName, Action<UInt64, ResourceObj, Sprite> action)
	{
		UInt64 ukey = 0;

		// The id is the digits after the last underscore: ca_name_0100101 gives 100101. A name
		// with no underscore is parsed whole, and any non-numeric tail makes uint.Parse throw
		// before anything loads.
		uint id = uint.Parse(resourceName.Substring(resourceName.LastIndexOf("_") + 1));

        ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.card_name, id, 6, 3);

		// resourceName is used as the file name as given; only the folder is prepended.
		string name = "card_frame_name/" + resourceName;

		Sprite sprRes = null;
		yield return resMgr.StartCoroutine(LoadSprite(name, ukey, (UInt64 uniquekey, ResourceObj obj, Sprite spr) =>
		{
			if (spr != null) action(uniquekey, obj, spr);
			sprRes = spr;
		}));
		
		if (sprRes == null)
		{
			// The fallback file is fixed, but the key is rebuilt with the id parsed from the
			// requested name, so the fallback sprite comes back under a key built from the failed
			// request's id.
			name = "card_frame_name/ca_name_0100101";
            ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.card_name, id, 6, 3);
			yield return resMgr.StartCoroutine(LoadSprite(name, ukey, action));
		}
	}

	//（差分DLからの）カードSキャラ氏名（カードAL画面で使用）参照
	public static IEnumerator LoadSCardFrameNameTexture(uint id, Action<UInt64, ResourceObj, Sprite> action)
	{
		UInt64 ukey = 0;

        ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.sCard_name, id, 6, 3);

		// Nine-digit padding under the s_card subfolder: id 1012001 gives
		// card_frame_name/s_card/ca_name_s_001012001.
		string name = "card_frame_name/s_card/ca_name_s_" + id.ToString("000000000");

		Sprite sprRes = null;
		yield return resMgr.StartCoroutine(LoadSprite(name, ukey, (UInt64 uniquekey, ResourceObj obj, Sprite spr) =>
		{
			if (spr != null) action(uniquekey, obj, spr);
			sprRes = spr;
		}));
		
		if (sprRes == null)
		{
			// As in LoadCardFrameNameTexture, the key keeps the requested id while the file
			// switches to the fixed fallback.
			name = "card_frame_name/s_card/ca_name_s_001012001";
            ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.sCard_name, id, 6, 3);
			yield return resMgr.StartCoroutine(LoadSprite(name, ukey, action));
		}
	}

	//（差分DLからの）カードステータス画像読み込み（武将CARD画面で使用）
	public static IEnumerator LoadCardStatusTextrure(uint id, Action<UInt64, ResourceObj, Sprite> action)
	{
		UInt64 ukey = 0;
        // Same two-route fallback to id 1 as LoadLetterSprite, with nine-digit padding: id 300
        // gives card/ca_000000300.
        ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.card, id, 6, 3);

		string name = "card/ca_" + id.ToString("000000000");

        //ここで個別ダウン未入手だったら、fileが見つからないため、デフォルトのInternalを読み込むこと
        if (ResourceManager.loadType == ResourceManager.LoadType.Downloaded)
        {
            //ここでは、常にbytesに変わる
            string filePath = Global.GetFilePath(name);

            //末尾は拡張子を付けない。
            string dirPath = Global.GetDirPath(name);

            //dlがなかったらデフォルトのファイル名にする
            if (!ResourceManager.IsFileExists(ukey, dirPath, filePath, name))
            {
                id = 1;
				ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.card, id, 6, 3);
                name = "card/ca_" + id.ToString("000000000");
            }
        }

		Sprite sprRes = null;
		yield return resMgr.StartCoroutine(LoadSprite(name, ukey, (UInt64 uniquekey, ResourceObj obj, Sprite spr) =>
		{
			if (spr != null) action(uniquekey, obj, spr);
			sprRes = spr;
		}));
		
		//downloadではnullのままかえってくる
		if (ResourceManager.loadType != ResourceManager.LoadType.Downloaded)
		{
			if (sprRes == null)
			{
				id = 1;
                ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.card, id, 6, 3);
                name = "card/ca_" + id.ToString("000000000");

                yield return resMgr.StartCoroutine(LoadSprite(name, ukey, action));
			}
		}
	}

	//（差分DLからの）カードフレーム画像読み込み（武将CARD画面で使用）
	public static IEnumerator LoadCardStatusFlameTextrure(uint id, Action<UInt64, ResourceObj, Sprite> action)
	{
		UInt64 ukey = 0;
		ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.card_flame, id, 6, 3);

		// Seven-digit padding, for example busho_status_card_flame/img_cardflame_0000012. Single
		// attempt without fallback.
		string name = "busho_status_card_flame/img_cardflame_" + id.ToString("0000000");

		yield return resMgr.StartCoroutine(LoadSprite(name, ukey, action));
	}

	//（差分DLからの）アイテム画像読み込み（アイテム一覧画面）
	public static IEnumerator LoadItemTexture(uint id, Action<UInt64, ResourceObj, Sprite> action)
	{
		// The retry with id 999999 runs in every loadType whenever the first load brings back no
		// sprite; the file name uses six digits, so id 42 gives item/item_thum_000042.
		UInt64 ukey = 0;

		ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.item, id, 6, 3);

        string name = "item/item_thum_" + id.ToString("000000");

		Sprite sprRes = null;
		yield return resMgr.StartCoroutine(LoadSprite(name, ukey, (UInt64 uniquekey, ResourceObj obj, Sprite spr) =>
		{
			if (spr != null) action(uniquekey, obj, spr);
			sprRes = spr;
		}));

		if (sprRes == null)
		{
			//アイテムが見つからなかったらクエスチョンを返す
			id = 999999;
            // The key is rebuilt with 999999 so that the key and the fallback file match.
            ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.item, id, 6, 3);
            name = "item/item_thum_" + id.ToString("000000");
			yield return resMgr.StartCoroutine(LoadSprite(name, ukey, action));
		}
	}


	//（差分DLからの）ミニアイテム画像読み込み（武将CARD画面で使用）
	public static IEnumerator LoadMiniItemTexture(uint id, Action<UInt64, ResourceObj, Sprite> action)
	{
		UInt64 ukey = 0;
		// Mini variant of LoadItemTexture: same id, item_mini key type, item/mini folder, and the
		// same 999999 fallback in every mode.
		ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.item_mini, id, 6, 3);

        string name = "item/mini/item_thum_mini_" + id.ToString("000000");

		Sprite sprRes = null;
		yield return resMgr.StartCoroutine(LoadSprite(name, ukey, (UInt64 uniquekey, ResourceObj obj, Sprite spr) =>
		{
			if (spr != null) action(uniquekey, obj, spr);
			sprRes = spr;
		}));

		if (sprRes == null)
		{
			//アイテムが見つからなかったらクエスチョンを返す
			id = 999999;
            ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.item_mini, id, 6, 3);
            name = "item/mini/item_thum_mini_" + id.ToString("000000");
			yield return resMgr.StartCoroutine(LoadSprite(name, ukey, action));
		}
	}

	//（差分DLからの）アイテムパック詳細画像読み込み（アイテムパック一覧画面）
	public static IEnumerator LoadItemPackTexture(int id, Action<UInt64, ResourceObj, Sprite> action)
	{
		UInt64 ukey = 0;

		// The signed id is cast to uint only for the key; the file name is formatted from the int
		// with three digits, so 4 gives item_pack/item_pack_004.
		ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.item_pack, (uint)id, 6, 3);

		string name = "item_pack/item_pack_" + id.ToString("000");
		yield return resMgr.StartCoroutine(LoadSprite(name, ukey, action));
	}

	//申請中のプレゼント用画像 種別でIconをきりかえる
	public static IEnumerator LoadPresentItemTexture(int type, Action<UInt64, ResourceObj, Sprite> action)
	{
		UInt64 ukey = 0;

		// The type value serves both as key id and as file number: type 3 gives
		// present/present_thum_003. Single attempt without fallback.
		ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.presentitem, (uint)type, 6, 3);

		string name = "present/present_thum_" + type.ToString("000");
		yield return resMgr.StartCoroutine(LoadSprite(name, ukey, action));
	}

	// 【差分DL】名声画像読み込み
	public static IEnumerator LoadHonorTexture(uint type, Action<UInt64, ResourceObj, Sprite> action)
	{
		UInt64 ukey = 0;
		// Five-digit padding: type 12 gives honor/honor_00012.
		ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.honor, type, 6, 3);

		string name = "honor/honor_" + type.ToString("00000");
		yield return resMgr.StartCoroutine(LoadSprite(name, ukey, action));
	}

	//バトル背景画像読み込み
	public static IEnumerator LoadBattleBgTexture(uint id, Action<UInt64, ResourceObj, Sprite> action)
	{
		UInt64 ukey = 0;
		// Seven-digit padding: id 15 gives bg/bg_0000015. Single attempt without fallback.
		ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.bg, id, 6, 3);

        string name = "bg/bg_" + id.ToString("0000000");
        yield return resMgr.StartCoroutine(LoadSprite(name, ukey, action));
	}

	//ストーリー背景読み込み
	public static IEnumerator LoadStoryBgTexture(string name, Action<UInt64, ResourceObj, Sprite> action)
	{
		UInt64 ukey = 0;

		//ストーリー系背景はフォルダ名をキーにして取得するので、ファイル名から数字に変換してr処理に流す

		string[] list = name.Split('_');
		// The numeric key id is derived from the file name, because the story background key needs
		// a number while callers pass only a name.
		uint id = 0;
		// Builds an id from the digits of the underscore-separated parts of the name, weighting
		// part i by 100 to the power i. Parts without digits add 0. For "adv_bg26_02" the parts
		// are "adv", "bg26" and "02": 26 * 100 + 2 * 10000 = 22600.
		for (int i = list.Length - 1; i >= 0; i--)
		{
			uint parseNum = 0;
			// Digits are gathered from anywhere in a part, so "a1b2" gives 12. An empty digit
			// string makes TryParse return false, which leaves parseNum at 0.
			uint.TryParse(new string(Array.FindAll(list[i].ToCharArray(), char.IsDigit)), out parseNum);
			// The weight depends only on the part's position, so running the loop backwards gives
			// the same sum as running it forwards.
			id += parseNum * ((uint)Mathf.Pow(100, i));
		}


		ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.story_bg, id, 6, 3);

        // The folder is prepended only after the id has been derived, so the slash never takes
        // part in the split.
        name = "bg/" + name;

		Sprite sprRes = null;
		yield return resMgr.StartCoroutine(LoadSprite(name, ukey, (UInt64 uniquekey, ResourceObj obj, Sprite spr) =>
		{
			if (spr != null) action(uniquekey, obj, spr);
			sprRes = spr;
		}));

		if (sprRes == null)
		{
			//背景が見つからなかったらデフォルト背景
            name = "bg/adv_bg26_02";
            // The tail "02" parses to 2, and the fallback key is built with the story_still type
            // and that id, not with the story_bg type used for the first attempt.
            id = uint.Parse(name.Substring(name.LastIndexOf("_") + 1));
        
			ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.story_still, id, 6, 3);
			yield return resMgr.StartCoroutine(LoadSprite(name, ukey, action));
		}
	}

	//ストーリースチル読み込み
	public static IEnumerator LoadStoryStillTexture(string name, Action<UInt64, ResourceObj, Sprite> action)
	{
		UInt64 ukey = 0;

        // Only the part after the last underscore counts: a name ending "_010101" gives 10101. A
        // name that does not end in digits makes uint.Parse throw.
        uint id = uint.Parse(name.Substring(name.LastIndexOf("_") + 1));

		ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.story_still, id, 6, 3);

        name = "still/" + name;
		
		Sprite sprRes = null;
        
		yield return resMgr.StartCoroutine(LoadSprite(name, ukey, (UInt64 uniquekey, ResourceObj obj, Sprite spr) =>
		{
			if (spr != null) action(uniquekey, obj, spr);
			sprRes = spr;
		}));

		if (sprRes == null)
		{
			//スチルが見つからなかったらデフォルトスチル
			name = "still/st_k_010101";
			// Parses the fallback's own tail, "010101" giving 10101, so unlike most fallbacks the
			// key id follows the fallback file rather than the request.
			id = uint.Parse(name.Substring(name.LastIndexOf("_") + 1));
		
			ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.story_still, id, 6, 3);
			yield return resMgr.StartCoroutine(LoadSprite(name, ukey, action));
 		}

	}

	//ガチャ広告画像読み込み
	public static IEnumerator LoadGachaKeyVisualTexture(string name, Action<UInt64, ResourceObj, Sprite> action)
	{
		UInt64 ukey = 0;
        uint id = 0;

        //ガチャ広告のsとyキー取得
        id = uint.Parse(name.Substring(name.LastIndexOf("_") + 1));

		// The id comes from the digits after the last underscore of name, parsed just above.
		ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.gacha, id, 6, 3);

		string imgName = "gacha/" + name;
     
        Sprite sprRes = null;
        yield return resMgr.StartCoroutine(LoadSprite(imgName, ukey, (UInt64 uniquekey, ResourceObj obj, Sprite spr) =>
		{
			if (spr != null) action(uniquekey, obj, spr);
			sprRes = spr;
		}));

        if (sprRes == null)
        {
            // The fallback file is fixed, but the key is rebuilt with the requested id.
            imgName = "gacha/gch_bg_1";
            ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.gacha, id, 6, 3);
            yield return resMgr.StartCoroutine(LoadSprite(imgName, ukey, action));
        }
	}

	//Raid広告読み込み
	public static IEnumerator LoadRaidKeyVisualTexture(string name, Action<UInt64, ResourceObj, Sprite> action)
	{
		UInt64 ukey = 0;

        // Same tail-digit parse: a name such as raid_kv_3 gives id 3, and a non-numeric tail
        // throws before loading.
        uint id = uint.Parse(name.Substring(name.LastIndexOf("_") + 1));

		ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.raid, id, 6, 3);

		string imgName = "event/raid/" + name;

        Sprite sprRes = null;
        yield return resMgr.StartCoroutine(LoadSprite(imgName, ukey, (UInt64 uniquekey, ResourceObj obj, Sprite spr) =>
		{
			if (spr != null) action(uniquekey, obj, spr);
			sprRes = spr;
		}));

        if (sprRes == null)
        {
            // The fallback background is fixed; the key keeps the requested id.
            imgName = "event/raid/background_01";
            ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.raid, id, 6, 3);
            yield return resMgr.StartCoroutine(LoadSprite(imgName, ukey, action));
        }

	}

	//部隊編成画面の背景読み込み
	public static IEnumerator LoadArmySelectBGSprite(string name, Action<UInt64, ResourceObj, Sprite> action)
	{
		UInt64 ukey = 0;

		uint id = uint.Parse(name.Substring(name.LastIndexOf("_") + 1));

		// DataType.UnionBattle is used here rather than DataType.Texture, with the battle_army key
		// type.
		ukey = ResourceObj.MakeResourceFlg(DataType.UnionBattle, ResourceType.battle_army, id, 6, 3);

		string imgName = "event/unionbattle/" + name;

		Sprite sprRes = null;
		yield return resMgr.StartCoroutine(LoadSprite(imgName, ukey, (UInt64 uniquekey, ResourceObj obj, Sprite spr) =>
		{
			if (spr != null) action(uniquekey, obj, spr);
			sprRes = spr;
		}));

		if (sprRes == null)
		{
			// Shares the background_01 fallback file with LoadUnionBattleKeyVisualTexture, but the
			// two keys differ in data type and key type.
			imgName = "event/unionbattle/background_01";
			ukey = ResourceObj.MakeResourceFlg(DataType.UnionBattle, ResourceType.battle_army, id, 6, 3);
			yield return resMgr.StartCoroutine(LoadSprite(imgName, ukey, action));
		}

	}

	//同盟戦広告読み込み
	public static IEnumerator LoadUnionBattleKeyVisualTexture(string name, Action<UInt64, ResourceObj, Sprite> action)
	{
		UInt64 ukey = 0;

		uint id = uint.Parse(name.Substring(name.LastIndexOf("_") + 1));

		// Same tail-digit parse, with a DataType.Texture key of type union_battle.
		ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.union_battle, id, 6, 3);

		string imgName = "event/unionbattle/" + name;

		Sprite sprRes = null;
		yield return resMgr.StartCoroutine(LoadSprite(imgName, ukey, (UInt64 uniquekey, ResourceObj obj, Sprite spr) =>
		{
			if (spr != null) action(uniquekey, obj, spr);
			sprRes = spr;
		}));

		if (sprRes == null)
		{
			imgName = "event/unionbattle/background_01";
			ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.union_battle, id, 6, 3);
			yield return resMgr.StartCoroutine(LoadSprite(imgName, ukey, action));
		}
	}

	// チュートリアル KeyVisual読み込み
	public static IEnumerator LoadTutorialKeyVisualTexture(uint id, Action<UInt64, ResourceObj, Sprite> action)
	{
		UInt64 ukey = 0;

		ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.tutorial_key, id, 6, 3);

		// Two-digit padding: id 3 gives tutorial/tul_bg_03; ids of 100 and more simply print all
		// of their digits.
		string imgName = "tutorial/tul_bg_" + id.ToString("00");

		yield return resMgr.StartCoroutine(LoadSprite(imgName, ukey, action));
	}


	// チュートリアル  説明文読み込み
	public static IEnumerator LoadTutorialKeyTextTexture(uint id, Action<UInt64, ResourceObj, Sprite> action)
	{
		UInt64 ukey = 0;

		ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.tutorial_text, id, 6, 3);

		// Same numbering as LoadTutorialKeyVisualTexture, but in the tul_text_ series with its own
		// key type.
		string imgName = "tutorial/tul_text_" + id.ToString("00");

		yield return resMgr.StartCoroutine(LoadSprite(imgName, ukey, action));
	}

	//バナー画像用読み込み
	public static IEnumerator LoadBannerTexture(string name, Action<UInt64, ResourceObj, Sprite> action)
	{
		UInt64 ukey = 0;
        //URLで来たときはフォルダとパスを消す
        if (name.IndexOf("/") != -1)
        {
            // Keeps only the text after the last slash, so "a/b/banner_12.png" becomes
            // "banner_12.png".
            name = name.Substring(name.LastIndexOf("/") + 1, name.Length - name.LastIndexOf("/") - 1);
        }

        //拡張子を消す
        if (name.IndexOf(".") != -1)
        {
            // The extension is cut after the folders are gone, so dots in folder names cannot
            // affect it: "banner_12.png" becomes "banner_12", which parses to id 12.
            name = name.Substring(0, name.LastIndexOf("."));
        }

		uint id = uint.Parse(name.Substring(name.LastIndexOf("_") + 1));

		ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.banner, id, 6, 3);

		string imgName = "banner/" + name;

		Sprite sprRes = null;
		yield return resMgr.StartCoroutine(LoadSprite(imgName, ukey, (UInt64 uniquekey, ResourceObj obj, Sprite spr) =>
		{
			if (spr != null) action(uniquekey, obj, spr);
			sprRes = spr;
		}));

		if (sprRes == null)
		{
			imgName = "banner/banner_01";
			// Parses the stripped request name again rather than the fallback file, so the key id
			// equals the one from the first attempt.
			id = uint.Parse(name.Substring(name.LastIndexOf("_") + 1));
			ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.banner, id, 6, 3);
			yield return resMgr.StartCoroutine(LoadSprite(imgName, ukey, action));
		}
	}

	//ADV中の感嘆符読み込み
	public static IEnumerator LoadStoryEmotion(uint id, Action<UInt64, ResourceObj, Sprite> action)
	{
		UInt64 ukey = 0;

		//感嘆符は10個の、ファイル名がemt_01なので、このまま取得できる
		ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.story_emotion, id, 6, 3);

		// Two-digit padding: id 3 gives emotion/emt_03.
		string imgName = "emotion/emt_" + id.ToString("00");

		yield return resMgr.StartCoroutine(LoadSprite(imgName, ukey, action));
	}

	//チャプターBGロード
	public static IEnumerator LoadChapterBGSprite(string name, Action<UInt64, ResourceObj, Sprite> action)
	{

		UInt64 ukey = 0;

		// Tail-digit parse as in the other name-based loaders; a single attempt follows, so a
		// missing file reaches action as key 0 and nulls.
		uint id = uint.Parse(name.Substring(name.LastIndexOf("_") + 1));

		ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.chapter_bg, id, 6, 3);

		string imgName = "chapter_bg/" + name;

		yield return resMgr.StartCoroutine(LoadSprite(imgName, ukey, action));
	}

	//リストバナーBG
	public static IEnumerator LoadListBannerSprite(string name, Action<UInt64, ResourceObj, Sprite> action)
	{

		UInt64 ukey = 0;

		// The id is taken from the requested name and is kept for the fallback key as well.
		uint id = uint.Parse(name.Substring(name.LastIndexOf("_") + 1));

		ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.list_banner, id, 6, 3);

		string imgName = "list_banner/" + name;

		Sprite sprRes = null;
		yield return resMgr.StartCoroutine(LoadSprite(imgName, ukey, (UInt64 uniquekey, ResourceObj obj, Sprite spr) =>
		{
			if (spr != null) action(uniquekey, obj, spr);
			sprRes = spr;
		}));

		if (sprRes == null)
		{
			// The fallback name goes into a separate variable, leaving imgName unchanged.
			string subName = "list_banner/list_0080201";
			ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.list_banner, id, 6, 3);
			yield return resMgr.StartCoroutine(LoadSprite(subName, ukey, action));
		}
	}

	/** 【差分DL】招集報酬用の画像読み込み */
	public static IEnumerator LoadRewardTexture(uint id, Configuration.eRewardType type, System.Action<UInt64, ResourceObj, Sprite> callback)
	{
		// Chooses a loader by reward type. Every branch wraps the callback, so the caller gets
		// whatever the chosen loader reports, including the fallback images from the loaders that
		// have them.
		switch (type)
		{
			// アイテム
			case Configuration.eRewardType.Billing:
			// These five types share the item path, so they get LoadItemTexture's 999999 fallback
			// when the item image is missing.
			case Configuration.eRewardType.Item:
			case Configuration.eRewardType.ItemRaid:
			case Configuration.eRewardType.BillingFT:
			case Configuration.eRewardType.ItemUnionBattle:
				yield return resMgr.StartCoroutine(LoadItemTexture(id, (UInt64 uKey, ResourceObj obj, Sprite Sprite) =>
				{	// 読み込み完了時
					callback(uKey, obj, Sprite);
				}));
				break;

			// 武将カード
			case Configuration.eRewardType.Card:
				// Card rewards use the character icon loader, whose id-1 fallback depends on
				// loadType.
				yield return resMgr.StartCoroutine(LoadCharaIcon(id, (UInt64 uKey, ResourceObj obj, Sprite Sprite) =>
				{	// 読み込み完了時
					callback(uKey, obj, Sprite);
				}));
				break;

			case Configuration.eRewardType.Honor:
				// The id argument is ignored for this type: the honor reward always shows the item
				// image REWARD_HONOR_ICON_ID, with the item loader's 999999 fallback.
				yield return resMgr.StartCoroutine(LoadItemTexture(REWARD_HONOR_ICON_ID, (UInt64 uKey, ResourceObj obj, Sprite Sprite) =>
				{	// 読み込み完了時
					callback(uKey, obj, Sprite);
				}));
				break;

			// 専用報酬
			default:
				// For any other type, the enum's numeric value picks the present image and id is
				// ignored; LoadPresentItemTexture has no fallback.
				yield return resMgr.StartCoroutine(LoadPresentItemTexture((int)type, (UInt64 uKey, ResourceObj obj, Sprite Sprite) =>
				{	// 読み込み完了時
					callback(uKey, obj, Sprite);
				}));
				break;
		}
	}

	/** 【差分DL】武将名画像読み込み */
	public static IEnumerator LoadBushoNameTexture(uint id, Action<UInt64, ResourceObj, Sprite> action)
	{
		UInt64 ukey = 0;

		// Four-digit padding: id 42 gives chara_name/chara_name_0042.
		ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.chara_name, id, 6, 3);

		string name = "chara_name/chara_name_" + id.ToString("0000");


		Sprite sprRes = null;
		yield return resMgr.StartCoroutine(LoadSprite(name, ukey, (UInt64 uniquekey, ResourceObj obj, Sprite spr) =>
		{
			if (spr != null) action(uniquekey, obj, spr);
			sprRes = spr;
		}));

		if (sprRes == null)
		{
			name = "chara_name/chara_name_0101";
			// The fallback file is chara_name_0101, but the key keeps the requested id.
			ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.chara_name, id, 6, 3);
			yield return resMgr.StartCoroutine(LoadSprite(name, ukey, action));
		}
	}

	//お知らせ画像読み込み
	public static IEnumerator LoadEventAnnounceTexture(string name, Action<UInt64, ResourceObj, Sprite> action)
	{
		UInt64 ukey = 0;

		// The id comes from the tail digits of the name; the default file used below has no
		// numeric tail, so the id is never parsed from it.
		uint id = uint.Parse(name.Substring(name.LastIndexOf("_") + 1));

		ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.announce_txt, id, 6, 3);

		name = "event/announce/" + name;

		Sprite sprRes = null;
		yield return resMgr.StartCoroutine(LoadSprite(name, ukey, (UInt64 uniquekey, ResourceObj obj, Sprite spr) =>
		{
			if (spr != null) action(uniquekey, obj, spr);
			sprRes = spr;
		}));

		if (sprRes == null)
		{
			//お知らせ画像が見つからなかったらデフォルト
			name = "event/announce/EventAnnounce_text";
			// The key keeps the id from the requested name.
			ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.announce_txt, id, 6, 3);
			yield return resMgr.StartCoroutine(LoadSprite(name, ukey, action));
		}
	}

	//お知らせキービジュアル画像読み込み
	public static IEnumerator LoadEventAnnounceKeyVisual(string name, Action<UInt64, ResourceObj, Sprite> action)
	{
		UInt64 ukey = 0;

		// Same tail-digit parse as LoadEventAnnounceTexture, with the announce_key key type.
		uint id = uint.Parse(name.Substring(name.LastIndexOf("_") + 1));

		ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.announce_key, id, 6, 3);

		name = "event/announce/" + name;

		Sprite sprRes = null;
		yield return resMgr.StartCoroutine(LoadSprite(name, ukey, (UInt64 uniquekey, ResourceObj obj, Sprite spr) =>
		{
			if (spr != null) action(uniquekey, obj, spr);	
			sprRes = spr;
		}));

		if (sprRes == null)
		{
			//お知らせ画像が見つからなかったらデフォルト背景
			name = "event/announce/background_01";
			// The fallback background is fixed; the key keeps the requested id.
			ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.announce_key, id, 6, 3);
			yield return resMgr.StartCoroutine(LoadSprite(name, ukey, action));
		}
	}

	//イベントルール画像読み込み
	public static IEnumerator LoadEventRuleTexture(string name, Action<UInt64, ResourceObj, Sprite> action)
	{
		UInt64 ukey = 0;

		//CDNとダウンロードサーバーでのバージョン管理の整合性をとるためにファイル名をIDにして処理する
		ukey = System.UInt64.Parse(name.Substring(name.LastIndexOf("_") + 1));

		// The number parsed just above is narrowed to uint to serve as the key id, and the
		// finished key then replaces it in ukey.
		ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.rule, (uint)ukey, 6, 3);

		name = "event/rule/" + name;

		// No null filter and no fallback here: the caller receives every outcome, including key 0
		// with nulls when the file is missing.
		yield return resMgr.StartCoroutine(LoadSprite(name, ukey, (UInt64 uniquekey, ResourceObj obj, Sprite spr) =>
		{
			action(uniquekey, obj, spr);
		}));
	}

	//メインメニュー背景画像取得
	public static IEnumerator LoadMainMenuBackgroundTexture(string name, Action<UInt64, ResourceObj, Sprite> action)
	{
		UInt64 ukey = 0;


		//nameがnullで呼ばれた場合はブロック復帰後の状態
		if (string.IsNullOrEmpty(name)) name = "mainbg_01";

        // A null or empty name has already been replaced by "mainbg_01", which gives id 1.
        uint id = uint.Parse(name.Substring(name.LastIndexOf("_") + 1));
		ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.main_picture, id, 6, 3);

		string imgName = "main_bg/" + name;

		Sprite sprRes = null;
		yield return resMgr.StartCoroutine(LoadSprite(imgName, ukey, (UInt64 uniquekey, ResourceObj obj, Sprite spr) =>
		{
			if (spr != null) action(uniquekey, obj, spr);
			sprRes = spr;
		}));

        if (sprRes == null)
		{
			imgName = "main_bg/mainbg_01";
			// The fallback is the same mainbg_01 file used for an empty name, with the key keeping
			// the parsed id.
			ukey = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.main_picture, id, 6, 3);
			yield return resMgr.StartCoroutine(LoadSprite(imgName, ukey, action));
		}
	}

	//チュートリアルやキャンペーンで使用する説明画像読み込み
	public static IEnumerator LoadTutorialDescImage(string fileName, Action<UInt64, ResourceObj, Sprite> action)
	{
		// The id is parsed before the folder is prepended, so the slash never takes part in the
		// underscore search.
		uint id = uint.Parse(fileName.Substring(fileName.LastIndexOf("_") + 1));
		fileName = "tutorial/" + fileName;

		//最後に出すのはハードコードするしかなそう
		UInt64 key = 1;

		// This replaces the initial value of key before any load runs.
		key = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.tutorial, id, 6, 3);

		Sprite sprRes = null;

        yield return resMgr.StartCoroutine(LoadSprite(fileName, key, (UInt64 uniquekey, ResourceObj obj, Sprite spr) =>
		{
			if (spr != null) action(uniquekey, obj, spr);
			sprRes = spr;

		}));

		//見つからなかったら取得することができないので、エラー対策をいれておく
		if (sprRes == null)
		{
            // The fallback file is fixed; the key keeps the id parsed from the requested name.
            fileName = "tutorial/tutorial_pop_1";
            key = ResourceObj.MakeResourceFlg(DataType.Texture, ResourceType.tutorial, id, 6, 3);

			yield return resMgr.StartCoroutine(LoadSprite(fileName, key, action));

		}

	}


	//---------------------------------------------------------------------
	// Internal Loader.
	//---------------------------------------------------------------------

	/** バンドルデータ取得 */
	public static IEnumerator LoadBundle(string name, UInt64 uKey, Action<UInt64, UnityEngine.Object> action)
	{

		string filePath = Global.GetFilePath(name);
		string dirPath = Global.GetDirPath(name);

		// A missing file reaches action as key 0 and null, which the callers with a retry treat as
		// the signal to try their fallback.
		if (ResourceManager.IsFileExists(uKey, dirPath, filePath, name))
		{
			// When action is null the load still runs; only the delivery of the result is skipped.
			yield return resMgr.StartCoroutine(ResourceManager.LoadFormWWW(filePath, uKey, dirPath, ResObj =>
			{
                if(action != null )
                {
				    // How the loaded ResourceObj is unpacked depends on ResourceManager.loadType:
				    // in Resources and AllInternalData modes entry 0 is the object itself;
				    // otherwise entry 0 is an AssetBundle from which the asset is fetched by name.
				    switch( ResourceManager.loadType )
				    {
					case ResourceManager.LoadType.Resources:			// ・Resourceフォルダから読み込めたばあい
						action(uKey, ResObj.GetRes(0) as UnityEngine.Object);
						break;
					case ResourceManager.LoadType.AllInternalData:    // ・all_internalから読み込み
						action(uKey, ResObj.GetRes(0) as UnityEngine.Object);
						break;
					case ResourceManager.LoadType.ScenarioInternalData: // ・シナリオのみ個別dlの
						// シナリオ以外はall_internalから読み込む
						if (Global.IsScenarioData(name, uKey))
						{
							// Scenario data in this mode is passed as loaded, like in the
							// Resources mode.
							action(uKey, ResObj.GetRes(0) as UnityEngine.Object);
						}
						else
						{
							//requestにbytesにしているので、末尾のファイル名のみで取得できる。
							string resName = Path.GetFileName(name);
							// Path.GetFileName drops the folders, so "stand/st_00012" becomes
							// "st_00012", the asset name looked up inside the bundle.
							action(uKey, (ResObj.GetRes(0) as AssetBundle).LoadAsset(resName));
						}
						break;
					// All remaining load types take the bundle route, looking the asset up by bare
					// file name.
					default:    // ・all_downloadedから読み込み
						{
							string resName = Path.GetFileName(name);
							action(uKey, (ResObj.GetRes(0) as AssetBundle).LoadAsset(resName));
						}
						break;
				    }
                }
			}));
		}
		else if (action != null)
		{
			action(0, null);
		}
	}

	/** ファイル取得 */
	private static IEnumerator LoadJSON(string name, UInt64 uKey, Action<ResourceObj, string> action)
	{

		string filePath = Global.GetFilePath(name);
		string dirPath = Global.GetDirPath(name);

		// obj is set inside the callback, so it stays null when the file is missing.
		ResourceObj obj = null;
		if (ResourceManager.IsFileExists(uKey, dirPath, filePath, name))
		{
			// The resource's entry 0 is cast to string; the callback receives the ResourceObj
			// together with that text.
			yield return resMgr.StartCoroutine(ResourceManager.LoadFormWWW(filePath, uKey, dirPath, (ResourceObj ResObj) =>
			{
				obj = ResObj;
                if( action != null )
				    action( obj, (string)obj.GetRes( 0 ) );
			}));
		}
		else if (action != null)
		{
			// Missing file: the callback gets nulls for both the ResourceObj and the text.
			action(null, null);
		}
		// Runs on both branches and only after the callback has returned, so anything the callback
		// needs from the ResourceObj must be taken inside it.
		Unload(uKey);
	}

	/** スプライトデータ取得 */
	public static IEnumerator LoadSprite(string name, UInt64 uKey, Action<UInt64, ResourceObj, Sprite> action)
	{

		// Resolves paths exactly as LoadBundle and LoadJSON do, so the three internal loaders
		// agree on where a name lives.
		string filePath = Global.GetFilePath(name);
		string dirPath = Global.GetDirPath(name);

		ResourceObj obj = null;
		if (ResourceManager.IsFileExists(uKey, dirPath, filePath, name))
		{
			yield return resMgr.StartCoroutine(ResourceManager.LoadFormWWW(filePath, uKey, dirPath, (ResourceObj ResObj) =>
			{
				obj = ResObj;
				// as Sprite yields null when entry 0 is not a Sprite; the callback then gets the
				// real key and ResourceObj with a null sprite.
				Sprite spr = obj.GetRes(0) as Sprite;
				if (action != null)
				{
					action(uKey, obj, spr);
				}
			}));
		}
		else if (action != null)
		{
			// Missing file: key 0 and nulls, which the wrapper lambdas above record in sprRes as a
			// failed attempt.
			action(0, null, null);
		}
	}

	/** データ削除 */
	public static void Unload(UInt64 uKey)
	{

		// An unknown key yields null here, and nothing is released.
		var obj = ResourceManager.GetRes(uKey);

		if (obj != null)
		{
			obj.Release();
			obj.Release();// キャッシュに残っている分も削除
		}
	}


	//---------------------------------------------------------------------
	// Internal Loader.
	//---------------------------------------------------------------------

	/** ADV用（ファイル本体を取得） */
	private static IEnumerator LoadADVBundle(string name, UInt64 uKey, Action<UInt64, UnityEngine.Object> action)
	{
		// Loads from the "download/" path through LoadFormResources, with no IsFileExists check
		// beforehand, unlike the three loaders above.
		string filePath = "download/" + name;

		// The callback receives entry 0 of the ResourceObj cast to UnityEngine.Object, and is
		// skipped when action is null.
		yield return resMgr.StartCoroutine(ResourceManager.LoadFormResources(filePath, uKey, (ResourceObj ResObj) =>
		{
			if (action != null)
			{
				action(uKey, ResObj.GetRes(0) as UnityEngine.Object);
			}
		}));

	}

}
