/*
 * Battle helpers. ChangeValue interpolates a value either as a coroutine advanced by
 * BattleManager.masterDeltaTime or per call from a caller-supplied time. The easing functions map
 * a time to a value. Other helpers change alpha, reparent objects, and build waits scaled by
 * BattleManager.masterTimeScale. Each Load method starts a ResourceLoad coroutine on the given
 * BattleManager; its callback writes the result into one slot of a caller array, records the
 * resource key and calls endcallback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// バトル用のユーティリティ関数群
/// 基本的に静的クラスとして実装してあるので
/// UtilClass.SampleMethod()
/// のような形でそのままアクセスが可能
/// </summary>
public static class UtilBattle
{
	/// <summary>
	/// 現在の値を、動的に変更するのに使用する
	/// 値がendValueに到達すると終わる
	/// </summary>
	/// <param name="startValue">値のスタート</param>
	/// <param name="endValue">値の終わり</param>
	/// <param name="endTime">終わるまでに必要な時間</param>
	/// <param name="updateCallback">更新時に呼ばれるコールバック</param>
	/// <param name="endCallback">終了時に呼ばれるコールバック</param>
	public static IEnumerator ChangeValue(float startValue, float endValue, float endTime, System.Action<float> updateCallback, System.Action endCallback = null)
	{
		// Example with endTime 1 and a delta of 0.3: updates at 0.3, 0.6 and 0.9, then 1.2 is
		// clamped to 1 and endValue is sent. endCallback follows on the next resume. If endTime is
		// 0 or less, no update runs and only endCallback fires.
		float time = 0;
		while (time < endTime)
		{
			time += BattleManager.masterDeltaTime;
			float lVal = time / endTime;
			lVal = Mathf.Min(lVal, 1);
			lVal = Mathf.Lerp(startValue, endValue, lVal);
			if (updateCallback != null)
			{
				updateCallback(lVal);
			}
			yield return null;
		}

		if (endCallback != null)
		{
			endCallback();
		}
	}

	/// <summary>
	/// 現在の値を、動的に変更するのに使用する
	/// 値がendValueに到達すると終わる
	/// </summary>
	/// <param name="time">現在のタイム</param>
	/// <param name="startValue">値のスタート</param>
	/// <param name="endValue">値の終わり</param>
	/// <param name="endTime">終わるまでに必要な時間</param>
	/// <param name="updateCallback">更新時に呼ばれるコールバック</param>
	/// <param name="endCallback">終了時に呼ばれるコールバック</param>
	public static void ChangeValue(float time, float startValue, float endValue, float endTime, System.Action<float> updateCallback, System.Action endCallback = null)
	{
		// Stateless variant: the caller advances time and calls this each step. Example: start 0,
		// end 10, endTime 2, time 0.5 gives a factor of 0.25 and a value of 2.5. endCallback fires
		// on every call where time is at or past endTime.
		float lVal = time / endTime;
		lVal = Mathf.Min(lVal, 1);
		lVal = Mathf.Lerp(startValue, endValue, lVal);
		if (updateCallback != null)
		{
			updateCallback(lVal);
		}

		if (time >= endTime)
		{
			if (endCallback != null)
			{
				endCallback();
			}
		}
	}

	/// <summary>
	/// 現在の値を、動的に変更するのに使用する
	/// 値がendValueに到達すると終わる
	/// </summary>
	/// <param name="startValue">値のスタート</param>
	/// <param name="endValue">値の終わり</param>
	/// <param name="endTime">終わるまでに必要な時間</param>
	/// <param name="updateCallback">更新時に呼ばれるコールバック</param>
	/// <param name="endCallback">終了時に呼ばれるコールバック</param>
	public static IEnumerator ChangeValue(Vector3 startValue, Vector3 endValue, float endTime, System.Action<Vector3> updateCallback, System.Action endCallback = null)
	{
		// Vector3 form of the coroutine above, with the same timing and the same endCallback rule.
		float time = 0;
		while (time < endTime)
		{
			time += BattleManager.masterDeltaTime;
			float lVal = time / endTime;
			lVal = Mathf.Min(lVal, 1);
			Vector3 lVal_vec3 = Vector3.Lerp(startValue, endValue, lVal);
			if (updateCallback != null)
			{
				updateCallback(lVal_vec3);
			}
			yield return null;
		}

		if (endCallback != null)
		{
			endCallback();
		}
	}

	/// <summary>
	/// 現在の値を、動的に変更するのに使用する
	/// 値がendValueに到達すると終わる
	/// </summary>
	/// <param name="time">現在の時間</param>
	/// <param name="startValue">値のスタート</param>
	/// <param name="endValue">値の終わり</param>
	/// <param name="endTime">終わるまでに必要な時間</param>
	/// <param name="updateCallback">更新時に呼ばれるコールバック</param>
	/// <param name="endCallback">終了時に呼ばれるコールバック</param>
	public static void ChangeValue(float time, Vector3 startValue, Vector3 endValue, float endTime, System.Action<Vector3> updateCallback, System.Action endCallback = null)
	{
		// Vector3 form of the stateless variant; endCallback again fires on every call at or past
		// endTime.
		float lVal = time / endTime;
		lVal = Mathf.Min(lVal, 1);
		Vector3 lVal_vec3 = Vector3.Lerp(startValue, endValue, lVal);
		if (updateCallback != null)
		{
			updateCallback(lVal_vec3);
		}

		if (time >= endTime)
		{
			if (endCallback != null)
			{
				endCallback();
			}
		}
	}

	/// <summary>
	/// alpha値のみを変更
	/// </summary>
	/// <param name="img">画像</param>
	/// <param name="alpha">alpha値</param>
	public static void ChangeAlpha(Image img, float alpha)
	{
		// Color is a struct, so a copy is edited and then assigned back.
		Color lColor = img.color;
		lColor.a = alpha;
		img.color = lColor;
	}

	/// <summary>
	/// alpha値のみを変更
	/// </summary>
	/// <param name="text">テキスト</param>
	/// <param name="alpha">alpha値</param>
	public static void ChangeAlpha(Text text, float alpha)
	{
		Color lColor = text.color;
		lColor.a = alpha;
		text.color = lColor;
	}

	/// <summary>
	/// 親子関係処理
	/// 子供のサイズ、位置を考慮した状態で、親子関係を作ります
	/// </summary>
	/// <param name="target"></param>
	/// <param name="parentTrans"></param>
	public static void AttachObject(this GameObject target, Transform parentTrans)
	{
		Transform targeTrans = target.transform;
		// Local position is then forced to zero and local scale to one; rotation is left as
		// SetParent leaves it.
		targeTrans.SetParent(parentTrans);
		targeTrans.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		targeTrans.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}

	public static void AttachStoryCharaObject(this GameObject target, Transform parentTrans)
	{
		Transform targeTrans = target.transform;
		targeTrans.SetParent(parentTrans);
		targeTrans.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		// サイズはReadonlyの値を強制で指定
		targeTrans.localScale = BattleConfig.s_READONLY_BATTLE_CHARA_SCALE;
	}

	/// <summary>
	///  時間ベースのイージング式(cubic=3次関数を使用)
	///  反映緩急
	/// </summary>
	/// <param name="time">現在のときじゃ</param>
	/// <param name="startVal">開始値</param>
	/// <param name="endVal">終了値</param>
	/// <param name="maxTime">期間</param>
	public static float Ease_Cubic_Out(float time, float startVal, float endVal, float maxTime)
	{
		// t runs from -1 to 0, so val runs from 0 to 1. endVal is added as a change, not used as a
		// target: at maxTime the result is startVal + endVal. Example: time 0.5, maxTime 1, start
		// 10, end 20 gives val 0.875 and a result of 27.5.
		time /= maxTime;
		time--;
		float val = time * time * time + 1;
		return endVal * val + startVal;
	}

	/// <summary>
	///  時間ベースのイージング式(quintic=5次関数を使用)
	///  反映緩急
	/// </summary>
	/// <param name="time">現在のときじゃ</param>
	/// <param name="startVal">開始値</param>
	/// <param name="endVal">終了値</param>
	/// <param name="maxTime">期間</param>
	public static Vector3 Ease_Quintic_Out(float time, Vector3 startVal, Vector3 endVal, float maxTime)
	{
		// Unlike the float forms, Lerp treats endVal as the target. At half the period val is 1 -
		// 0.03125 = 0.96875.
		time /= maxTime;
		time--;
		float val = time * time * time * time * time + 1;
		return Vector3.Lerp(startVal, endVal, val);
	}

	/// <summary>
	///  時間ベースのイージング式(quintic=5次関数を使用)
	///  反映緩急
	/// </summary>
	/// <param name="time">現在のときじゃ</param>
	/// <param name="startVal">開始値</param>
	/// <param name="endVal">終了値</param>
	/// <param name="maxTime">期間</param>
	public static float Ease_Quintic_Out(float time, float startVal, float endVal, float maxTime)
	{
		// As in Ease_Cubic_Out, endVal is an added change, so the result at maxTime is startVal +
		// endVal.
		time /= maxTime;
		time--;
		float val = time * time * time * time * time + 1;
		return endVal * val + startVal;
	}

	public static Vector3 Ease_Quintic_InOut(float time, Vector3 startVal, Vector3 endVal, float maxTime)
	{
		// Maps time onto 0..2 over the period; the first half eases in and the second half eases
		// out. Example: time 0.25 with maxTime 1 becomes 0.5 and gives 0.03125.
		time /= maxTime / 2;
		float valu = 0.0f;
		if (time < 1)
		{
			valu = time * time * time * time * time;
		}
		else
		{
			time -= 2;
			valu = time * time * time * time * time + 2;
		}

		// valu runs 0..2 over the whole period, so it is halved to give Vector3.Lerp a 0..1
		// factor that reaches endVal at maxTime.
		return Vector3.Lerp(startVal, endVal, valu / 2);
	}

	public static Vector3 Ease_Expo_Out(float time, Vector3 startVal, Vector3 endVal, float maxTime)
	{
		// Example: at time equal to maxTime, val is 1 - 2^-10, about 0.999, so the result never
		// quite reaches endVal.
		float val = -Mathf.Pow(2, -10 * (time) / maxTime) + 1;
		return Vector3.Lerp(startVal, endVal, val);
	}

	/// <summary>
	/// バトル内では、この関数を使ってWaitを作ること
	/// 使い方は通常のWaitForSecondsと一緒です
	/// </summary>
	/// <param name="seconds"></param>
	public static WaitForSeconds CreateWaitForSeconds(float seconds)
	{
		// timeScaleによる関連処理対応
		if (BattleManager.masterTimeScale != 0.0f)
		{
			// Dividing by the battle time scale makes faster battles wait less. Example: 1 second
			// at scale 2 waits 0.5 seconds. A scale of 0 skips the division.
			return new WaitForSeconds(seconds / BattleManager.masterTimeScale);
		}
		else
		{
			return new WaitForSeconds(seconds);
		}
	}

	/// <summary>
	/// グラフィックのロード処理
	/// </summary>
	public static void LoadCharaThum(BattleManager corutineObj, uint id, int listIndex, Sprite[] charaThumList, List<ulong> resourceKeyList, System.Action endcallback)
	{
		// The result fills the slot at listIndex and its key is recorded. endcallback is invoked
		// without a null check, so it must be non-null; the same holds for every loader below.
		corutineObj.StartCoroutine(ResourceLoad.LoadCharaBattleThumTexture(id, (key, resObj, obj) =>
		{
			charaThumList[listIndex] = obj;
			resourceKeyList.Add(key);
			endcallback();
		}));
	}

	/// <summary>
	/// グラフィックのロード処理
	/// </summary>
	public static void LoadCharaCard(BattleManager corutineObj, uint id, int listIndex, Sprite[] charaCardList, List<ulong> resourceKeyList, System.Action endcallback)
	{
		corutineObj.StartCoroutine(ResourceLoad.LoadCardStatusTextrure(id, (key, resObj, obj) =>
		{
			charaCardList[listIndex] = obj;
			resourceKeyList.Add(key);
			endcallback();
		}));
	}

	/// <summary>
	/// グラフィックのロード処理
	/// </summary>
	public static void LoadCardStand(BattleManager corutineObj, uint id, int listIndex, Sprite[] charaCardList, List<ulong> resourceKeyList, System.Action endcallback)
	{
		corutineObj.StartCoroutine(ResourceLoad.LoadCardStandTextrure(id, (key, resObj, obj) =>
		{
			charaCardList[listIndex] = obj;
			resourceKeyList.Add(key);
			endcallback();
		}));
	}

	/// <summary>
	/// グラフィックのロード処理
	/// </summary>
	public static void LoadAttackEffect(BattleManager corutineObj, BattleConfig.eUnitType unitType, uint attackType, bool criticalType, int listIndex, GameObject[] atkEffList, List<ulong> resourceKeyList, System.Action endcallback)
	{
		// The effect ID is "1", then attackType as two digits, then the unit type number, then "0"
		// or "1" for critical. Example: attackType 3, type 2, critical gives 10321.
		string lEffectID = string.Empty;
		int type = (int)unitType;
		string lCiriFlag = string.Empty;
		if (criticalType == false)
		{
			lEffectID = string.Format("{0}{1}{2}{3}", 1, attackType.ToString("00"), type, "0");
		}
		else
		{
			lEffectID = string.Format("{0}{1}{2}{3}", 1, attackType.ToString("00"), type, "1");
			lCiriFlag = "_cri";
		}
		uint lID = uint.Parse(lEffectID);
		string path = string.Empty;
		// The path format depends on the unit type and gets "_cri" for critical hits. An unknown
		// type logs an error, and the load still starts with an empty path.
		switch (unitType)
		{
			case BattleConfig.eUnitType.Player:
				path = string.Format(BattleConfig.s_READONLY_ATK_EFFECT_NAME, attackType.ToString("00"), lCiriFlag);
				break;
			case BattleConfig.eUnitType.Enemy:
				path = string.Format(BattleConfig.s_READONLY_ATK_EFFECT_ENEMY_NAME, attackType.ToString("00"), lCiriFlag);
				break;
			case BattleConfig.eUnitType.PvPEnemy:
				path = string.Format(BattleConfig.s_READONLY_ATK_EFFECT_PVPENEMY_NAME, attackType.ToString("00"), lCiriFlag);
				break;
			default:
				Debug.LogError("No Unit Type");
				break;
		}
		corutineObj.StartCoroutine(ResourceLoad.LoadBattleAtkEffect(lID, path, (key, obj) =>
		{
			if (obj != null)
			{
				// Player and PvPEnemy slots get an inactive instantiated copy, while Enemy slots
				// hold the loaded asset itself.
				switch (unitType)
				{
					case BattleConfig.eUnitType.Player:
					case BattleConfig.eUnitType.PvPEnemy:
						GameObject atkEff = (GameObject)Object.Instantiate(obj);
						atkEff.SetActive(false);
						atkEffList[listIndex] = atkEff;
						break;
					case BattleConfig.eUnitType.Enemy:
						atkEffList[listIndex] = (GameObject)obj;
						break;
					default:
						Debug.LogError("No Unit Type");
						break;
				}
			}
			// This clears only the lambda parameter. The key is recorded and endcallback runs even
			// when nothing was loaded.
			obj = null;
			resourceKeyList.Add(key);
			endcallback();
		}));
	}

	/// <summary>
	/// カードスキル用のエフェクトロード
	/// </summary>
	public static void LoadCardSkillEffect(BattleManager corutineObj, uint id, int listIndex, GameObject[] effectList, List<ulong> resourceKeyList, System.Action endcallback)
	{
		corutineObj.StartCoroutine(ResourceLoad.LoadBattleCardSkillEffect(id, (key, obj) =>
		{
			effectList[listIndex] = (GameObject)obj;
			resourceKeyList.Add(key);
			endcallback();
		}));
	}

	/// <summary>
	/// PvPのカードスキル用エフェクトのロード.
	/// </summary>
	public static void LoadPvPEnemyCardSkillEffect(BattleManager corutineObj, uint id, int listIndex, GameObject[] effectList, List<ulong> resourceKeyList, System.Action endcallback)
	{
		corutineObj.StartCoroutine(ResourceLoad.LoadBattlePvPEnemyCardSkillEffect(id, (key, obj) =>
		{
			effectList[listIndex] = (GameObject)obj;
			resourceKeyList.Add(key);
			endcallback();
		}));
	}

	/// <summary>
	/// エネミー用攻撃エフェクトのロード
	/// </summary>
	public static void LoadEnemyAttackEffect(BattleManager corutineObj, uint attackType, int criticalType, int listIndex, GameObject[] atkEffList, List<ulong> resourceKeyList, System.Action endcallback)
	{
	}

	/// <summary>
	/// エネミーキャラグラフィックのロード処理
	/// </summary>
	public static void LoadEnemyChara(BattleManager corutineObj, uint id, int listIndex, Sprite[] charaList, List<ulong> resourceKeyList, System.Action endcallback)
	{
		corutineObj.StartCoroutine(ResourceLoad.LoadEnemyCharaTexture(id, (key, resObj, obj) =>
		{
			charaList[listIndex] = obj;
			resourceKeyList.Add(key);
			endcallback();
		}));
	}

	/// <summary>
	/// エネミーキャラサムネイルのロード処理
	/// </summary>
	public static void LoadEnemyCharaThum(BattleManager corutineObj, uint id, int listIndex, Sprite[] charaThumList, List<ulong> resourceKeyList, System.Action endcallback)
	{
		corutineObj.StartCoroutine(ResourceLoad.LoadEnemyCharaThumTexture(id, (key, resObj, obj) =>
		{
			charaThumList[listIndex] = obj;
			resourceKeyList.Add(key);
			endcallback();
		}));
	}

	/// <summary>
	/// レイドボスキャラグラフィックのロード処理
	/// </summary>
	public static void LoadRaidBossChara(BattleManager corutineObj, uint id, int listIndex, Sprite[] charaList, List<ulong> resourceKeyList, System.Action endcallback)
	{
		// Raid bosses load through the same enemy texture loader as regular enemies.
		corutineObj.StartCoroutine(ResourceLoad.LoadEnemyCharaTexture(id, (key, resObj, obj) =>
		{
			charaList[listIndex] = obj;
			resourceKeyList.Add(key);
			endcallback();
		}));
	}

	/// <summary>
	/// レイドボスサムネイルのロード処理
	/// </summary>
	public static void LoadRaidBossThum(BattleManager corutineObj, uint id, int listIndex, Sprite[] charaThumList, List<ulong> resourceKeyList, System.Action endcallback)
	{
		corutineObj.StartCoroutine(ResourceLoad.LoadEnemyCharaThumTexture(id, (key, resObj, obj) =>
		{
			charaThumList[listIndex] = obj;
			resourceKeyList.Add(key);
			endcallback();
		}));
	}

	/// <summary>
	///  背景のロード処理
	/// </summary>
	public static void LoadBG(BattleManager corutineObj, uint id, int listIndex, Sprite[] bgList, List<ulong> resourceKeyList, System.Action endcallback)
	{
		corutineObj.StartCoroutine(ResourceLoad.LoadBattleBgTexture(id, (key, resObj, obj) =>
		{
			bgList[listIndex] = obj;
			resourceKeyList.Add(key);
			endcallback();
		}));
	}

	/// <summary>
	/// バトル用ボイスの再生
	/// </summary>
	public static void PlayVoice(BattleConfig.eBattleVoiceType voiceType, uint charaID, System.Action endCallback = null)
	{
		// Example: charaID 12 and voice type 3 give "V0012_VA_0003".
		string path = string.Format("V{0}_VA_{1}", charaID.ToString("0000"), ((int)voiceType).ToString("0000"));
		SoundManager.PlayBattleVoice(path, () =>
		{
			// ボイス再生後のコールバック
			if (endCallback != null)
			{
				endCallback();
			}
		});
	}

	/// <summary>
	/// 秒をMMG表記用に切り上げ式で分数に変換
	/// </summary>
	/// <returns>The for union battle.</returns>
	/// <param name="seconds">値.</param>
	public static int ConvertToMinutesForUnionBattle(int seconds)
	{
		// Rounds up to whole minutes. Example: 61 seconds gives 2, 60 gives 1 and 0 gives 0.
		return Mathf.CeilToInt(seconds / 60.0f);
	}
}
