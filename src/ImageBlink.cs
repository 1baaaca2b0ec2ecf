using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画面タップ促し
/// </summary>
public class ImageBlink : MonoBehaviour {
	[SerializeField]
	private Image m_TargetImg;

	private float m_AlphaValue;
	private float m_Time;
	// Use this for initialization
	void Start () {
		m_AlphaValue = 0.0f;
		// Starting at 1 makes the first fade go from fully shown down to hidden.
		m_Time = 1f;
	}
	
	// Update is called once per frame
	void Update () {
		// Unscaled time keeps it blinking while the game is paused.
		m_Time += TimeManager.unscaledDeltaTime;
		float start = Mathf.PingPong(m_Time, 1f);
		m_AlphaValue = UtilBattle.Ease_Cubic_Out(start, 0f, 1f, 1f);
		UtilBattle.ChangeAlpha(m_TargetImg, m_AlphaValue);

		// Keeps the time value small so float precision holds; 10000 is a whole number of PingPong
		// periods, so there is no jump.
		if(m_Time >= 10000f) { m_Time -= 10000f; }
	}
}
