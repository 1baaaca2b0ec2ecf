/*
 * Tiles a RawImage's texture by setting its UV size to the rect size divided by m_TextureSize.
 * This runs when the component is edited in the Inspector and whenever PatternUpdate is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class UtilRawImagePattern : MonoBehaviour
{
	public Vector2 m_TextureSize;

	
	private void OnValidate()
    {
	   SetPatternSize();
	}
		
	private void SetPatternSize()
    {	
		RectTransform myBounds = this.GetComponent<RectTransform>();
		Rect myRect = myBounds.rect;

		RawImage myImage = GetComponent<RawImage>();
		// Only width and height change, and the UV offset is kept. A 300x150 rect with a 100x50
		// texture gives a UV size of 3 by 3.
		var tmpImgRect = myImage.uvRect;

		(tmpImgRect.width ) = myRect.width / m_TextureSize.x;
		(tmpImgRect.height) = myRect.height / m_TextureSize.y;
		
		myImage.uvRect = tmpImgRect;
	}

	public void PatternUpdate()
	{
		SetPatternSize();
	}
}
