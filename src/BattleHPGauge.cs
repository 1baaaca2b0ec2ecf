/*
 * After each base gauge update, recolours the HP bar from the ratio of current to maximum HP:
 * green above 0.5, yellow above 0.25 up to 0.5, red otherwise. Init uses the given max and
 * SetValue uses the base MaxNum; for example, 30 of 100 gives 0.3, which is yellow.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleHPGauge : TestGauge
{
	[SerializeField]
	Image m_HpBar;

	// HPゲージの色が変わる値
	// GreenToYellowValueパーセント以下になるとHPゲージの色が緑から黄色に切り替わる
	// YellowToRedValueパーセント以下になるとHPゲージの色が黄色から赤に切り替わる
	float GreenToYellowValue = 0.5f;
	float YellowToRedValue = 0.25f;

	public override void Init( float now , float max )
	{
		// 基底クラスの処理
		base.Init(now , max );

		// ゲージの色を設定
		SetBarColor(now, max);
	}

	/// <summary>
	/// 数値を加算
	/// </summary>
	public override void SetValue( float now )
	{
		// 基底クラスの処理
		base.SetValue( now );

		// ゲージの色を設定
		SetBarColor(now, MaxNum);
	}

	void SetBarColor(float now, float max)
	{
		// A max of 0 yields infinity or NaN; NaN fails every comparison below, so the bar turns
		// red.
		float percentage = now/max;

		if (percentage > GreenToYellowValue)
		{
			// HP50パーセントより大きいゲージは緑
			m_HpBar.color = new Color32(40, 180, 0, 255);
		}
		else if( (YellowToRedValue < percentage) && (percentage <= GreenToYellowValue) )
		{
			// HP25パーセントより大きく50パーセント以下のゲージは黄色
			m_HpBar.color = new Color32(255, 240, 0, 255);
		}
		else
		{
			// それ以外のゲージは赤
			m_HpBar.color = new Color32(250, 50, 90, 255);
		}
	}
}
