/*
 * Each frame, sets the canvas reference resolution to 1541x750 when the screen aspect is at least
 * 1.125 times 16:9 (that is, 2:1), otherwise to 1334x750.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleCanvasScaler : MonoBehaviour
{
	// 解像度横 幅
	public UnityEngine.UI.CanvasScaler _canvas;

	/// <summary>
	/// 常にフィット.
	/// </summary>
	void Update ()
	{
		double ratio16to9 = 16.0 / 9.0;
		double rate   = (double)Screen.width / Screen.height;
		double rate16to9   = rate / ratio16to9;
		
		
		if(rate16to9 >= 1.125)
		{
			_canvas.referenceResolution = new Vector2(1541f , 750);
		}else
		{
			_canvas.referenceResolution = new Vector2(1334 , 750);
		}
	}
}
