/*
 * Letterboxes or pillarboxes the attached camera so its viewport keeps the 1334x750 aspect ratio,
 * setting the normalized rect once when Start runs.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class AppCameraSetting : MonoBehaviour
{
	private Camera m_Camera;

	/// <summary>
	/// ゲーム内での画面サイズ幅.
	/// </summary>
	private const float width = 1334f;

	/// <summary>
	/// ゲーム内での画面サイズ高さ.
	/// </summary>
	private const float height = 750f;

	public Camera cam
	{
		get
		{
			if( m_Camera == null )
			{
				m_Camera = GetComponent<Camera>();
			}
			return m_Camera;
		}
	}

	void Start()
	{
		Fix();
	}

	private void Fix()
	{
		if( m_Camera == null )
		{
			m_Camera = GetComponent<Camera>();
		}

        float aspectRatio = width / height;
        float currentAspectRatio = (float)Screen.width / (float)Screen.height;

        // Example: a 4:3 screen gives 1.333 / 1.779 ≈ 0.75, so the view spans full width and 0.75
        // height, offset 0.125 from the bottom; a 2:1 screen gives 1.124, inverted to 0.889 wide
        // with 0.056 side bars.
        float scaleHeight = currentAspectRatio / aspectRatio;
        if (scaleHeight < 1.0f)
        {
            cam.rect = new Rect(0, (1.0f - scaleHeight) / 2.0f, 1.0f, scaleHeight);
        }
        else
        {
            scaleHeight = 1f / scaleHeight;
            cam.rect = new Rect((1.0f - scaleHeight) / 2.0f, 0, scaleHeight, 1.0f);
        }
    }
}
