/*
 * Puts a sprite on the icon image and sizes its rect to the full pixel size of the sprite's
 * texture, not the sprite's own rect.
 */
using UnityEngine;

public class CardStoryMiniIcon : MonoBehaviour {

	[SerializeField]
	UnityEngine.UI.Image m_IconImage;

	public void SetSprite(Sprite iconSprite)
	{
		m_IconImage.sprite = iconSprite;
		RectTransform r = m_IconImage.GetComponent<RectTransform>();
		r.sizeDelta = new Vector2(iconSprite.texture.width,iconSprite.texture.height);
	}
}
