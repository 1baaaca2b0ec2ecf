using UnityEngine;
using UnityEngine.UI;
using UnityUI;

/// <summary>
/// Shows one sprite of an AlphaSplitAtlas in the Image on the same object. Enabling or disabling
/// this component shows or hides that Image.
/// </summary>
[RequireComponent( typeof( Image ) )]
public class AlphaSplitImage : MonoBehaviour
{
	[SerializeField]
	private AlphaSplitAtlas m_Atlas;

	private Image m_Image;

	public AlphaSplitAtlas Atlas
	{
		get { return m_Atlas; }
		set { m_Atlas = value; }
	}

	/// <summary>
	/// The Image that draws the sprite.
	/// </summary>
	public Image ShowingImage
	{
		get
		{
			if( m_Image == null )
			{
				m_Image = GetComponent<Image>();
			}
			return m_Image;
		}
	}

	/// <summary>
	/// Shows the atlas sprite of that name; with no atlas or no such sprite the Image is left
	/// empty.
	/// </summary>
	public void SetSprite( string spriteName )
	{
		ShowingImage.sprite = ( m_Atlas != null ) ? m_Atlas.GetSprite( spriteName ) : null;
	}

	private void OnEnable()
	{
		ShowingImage.enabled = true;
	}

	private void OnDisable()
	{
		ShowingImage.enabled = false;
	}
}
