/*
 * After each base update, shows the value as "now/max" text with default float formatting: Init
 * uses the given max, SetValue the base MaxNum. For example, 12.5 of 40 shows "12.5/40".
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleHealGauge : TestGauge
{
	/// <summary>
	/// 回復ポイント表示Text
	/// </summary>
	[SerializeField]
	Text m_HealPointText;

	public override void Init( float now , float max )
	{
		// 基底クラスの処理
		base.Init(now , max );

		m_HealPointText.text = now.ToString() + "/" + max.ToString();
	}

	/// <summary>
	/// 数値を加算
	/// </summary>
	public override void SetValue( float now )
	{
		// 基底クラスの処理
		base.SetValue( now );

		m_HealPointText.text = now.ToString() + "/" + MaxNum.ToString();
	}
}
