/*
 * An animated damage number. Init writes the value, moves the popup to a random point up to 12
 * units from the base on each axis, and resets its state. Each Update then adds
 * BattleManager.masterDeltaTime to time until time reaches 0.8 seconds, handing it to
 * UtilBattle.ChangeValue, which drives TweenPos. TweenPos applies gravity to the vertical speed,
 * bounces off the starting height and fades the alpha late in the run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ダメージポップアップ
/// </summary>
public class DamagePopup : MonoBehaviour
{
	#region 定数
	const float DEFAULT_SCALE = 1.0f;
	const float VARIABILITY = 12;
	const int SIZE_THRESHOLD = 100;
	const int COUNTUP_THRESHOLD = 140;
	const float SIZE_CHANGE_TIME = 0.15f;
	const float SHAKE_TIME = 0.15f;
	const float END_STRETCH_TIME = 0.9f;
	#endregion
	
	//SerializeField
	[SerializeField] CanvasGroup cnvsGrp;
	[SerializeField] Text damageText;

	//Private
	 	//Const
	const float	GRAVITY = -2500;
	const float	END_ALPHA_TIME = 0.5f;
	 	//private
	
	Camera mainCam;
	Camera uiCam;
	

	long damage;
	long startCountUpDamage;

	float baseLocalPositionY;
	float shake_magnitude;
	float time;
	float	MOVE_TIME_SECOND = 0.8f;
	float vy = 500;

	//Update
    void Update()
    {
		DamageUpdate();
	}
	
	#region Init
	/// <Summary>
	/// ダメージポップアップを初期化する
	/// </Summary>
	public void Init(long damage, Vector3 baseLocalPosition)
	{
		this.damageText.text = damage.ToString();

		var posX = UnityEngine.Random.Range(-VARIABILITY , VARIABILITY);
		var posY = UnityEngine.Random.Range(-VARIABILITY , VARIABILITY);


		transform.localPosition = new Vector3(baseLocalPosition.x + posX, baseLocalPosition.y + posY, baseLocalPosition.z);
		transform.localScale = Vector3.one;

		// The height after the random offset becomes the floor that the number bounces on.
		this.baseLocalPositionY = transform.localPosition.y;

		this.time = 0;

		PopupInit();
	}
	void PopupInit()
	{
		transform.localScale = Vector3.one;
		time = 0;

		// Each popup starts moving upward at 500 units per second before gravity pulls it back
		// down.
		vy = 500;

		cnvsGrp.alpha = 1.0f;
	}
	#endregion



	#region ダメージ系
	void DamageUpdate()
	{
		if (time < MOVE_TIME_SECOND)
		{
			time += BattleManager.masterDeltaTime;
			UtilBattle.ChangeValue(time, 0, 1, MOVE_TIME_SECOND, TweenPos, TweenPosEnd);
		}
	}
	void TweenPos(float value)
	{
		var transPos = transform.localPosition;
		// Speed and position step by Time.deltaTime, while the run's length is measured with
		// BattleManager.masterDeltaTime.
		vy += GRAVITY * Time.deltaTime;

		// A bounce happens only when the number is below the floor and still falling; it reverses
		// the speed and keeps 65 percent, so -400 becomes 260.
		if (transPos.y < baseLocalPositionY && vy < 0) { vy *= -0.65f; }

		transform.localPosition = new Vector3(transPos.x, transPos.y + vy * Time.deltaTime, transPos.z);

		if (value > END_ALPHA_TIME)
		{
			// Alpha is (1 - value) * 10 here, so it stays at 1 or above until value reaches 0.9;
			// at 0.95 it is 0.5.
			cnvsGrp.alpha = DEFAULT_SCALE * ((1 - value) / (1 - END_STRETCH_TIME));
		}
	}
	void TweenPosEnd()
	{
	}
	#endregion
	IEnumerator wait()
	{
		yield return new WaitForSeconds(3);
		PopupInit();
	}



    
}
