/*
 * Each frame, fits the camera viewport to a centred 16:9 area; e.g. a 4:3 screen gives rate 0.75,
 * so the height is 0.75 and y is 0.125.
 */
using UnityEngine;

/// <summary>
/// カメラの出力ターゲットを、16：9 にする.
/// </summary>
public class FitCamera : MonoBehaviour
{
	/// <summary>
	/// 常にフィット.
	/// </summary>
	void Update ()
	{
		double ratio16to9 = 16.0 / 9.0;
		double rate   = (double)Screen.width / Screen.height;
		double rate16to9   = rate / ratio16to9;
		double widthRate;
		
		Camera camera = GetComponent<Camera>();
		Rect rect = camera.rect;
		
		if( rate16to9 < 1.0)
		{
			rect.width = 1f;
			rect.height = (float)rate16to9;
			rect.x = 0f;
			rect.y = (float)((1.0 - rate16to9)/2.0);
		}else
		{
			// e.g. a 2:1 screen gives rate 1.125, a width of about 0.889 and x of about 0.056.
			widthRate = 1.0 / rate16to9;
			rect.width = (float)widthRate; 
			rect.height = 1f;
			rect.x = (float)((1.0 - widthRate)/2.0);
			rect.y = 0f;
		}
		
		camera.rect = rect;
	}
}
