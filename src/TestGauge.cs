using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// テスト用ゲージ
/// </summary>
public class TestGauge : MonoBehaviour {

	[SerializeField]
	private Slider m_Gauge;


	private float m_MaxNum = 0;
	private float m_NowNum = 0;



	public float MaxNum {
		get { return m_MaxNum; }
	}
	public float NowNum {
		get { return m_NowNum; }
	}



	
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="now">現在の値</param>
	/// <param name="max">最大値</param>
	public virtual void Init( float now , float max) {
		m_NowNum = now;
		m_MaxNum = max;

		m_Gauge.minValue = 0;
		m_Gauge.maxValue = m_MaxNum;
		m_Gauge.value = m_NowNum;
	}

	/// <summary>
	/// 現在値の設定
	/// </summary>
	/// <param name="now"></param>
	public virtual void SetValue(float now){
		// The Slider clamps the shown value to its range, but NowNum keeps the raw value.
		m_NowNum = now;
		m_Gauge.value = now;
	}
};
