/*
 * Holds a serialized array of sprites looked up by name, and adds Image extension methods that
 * read a sprite's name or assign a sprite, optionally resizing the Image to the sprite's native
 * size.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ImageExtension
{
	public static string GetSpriteName( this Image image )
	{
		if( image.sprite == null )
		{
			return string.Empty;
		}
		else
		{
			return image.sprite.name;
		}
	}

	public static void SetSprite( this Image image, Sprite sprite, bool applyNativeSize = true )
	{
		image.sprite = sprite;
		if( applyNativeSize )
		{
			image.SetNativeSize();
		}
	}

	public static void SetSprite( this Image image, UnityUIAtlas atlas, string spriteName, bool applyNativeSize = true )
	{
		// Routes through the Sprite overload, so a name with no match assigns null and, with
		// applyNativeSize, still calls SetNativeSize.
		image.SetSprite( atlas.GetSprite( spriteName ), applyNativeSize );
	}
}

public class UnityUIAtlas : MonoBehaviour
{
	[SerializeField]
	private Sprite[] m_Sprites;

	public void SetSprites( Sprite[] sprites )
	{
		m_Sprites = sprites;
	}

	public Sprite GetSprite( string spriteName )
	{
		// Returns the first non-null sprite whose name matches exactly, or null when none does;
		// duplicate names resolve to the earliest entry.
		return System.Array.Find( m_Sprites, ( s ) =>
		{
			return s != null && s.name == spriteName;
		} );
	}

	public Sprite[] GetAll()
	{
		return m_Sprites;
	}
	
	public bool Contains( string spriteName )
	{
		if( m_Sprites == null || m_Sprites.Length == 0 )
		{
			return false;
		}

		return System.Array.Exists( m_Sprites, ( s ) =>
		{
			return s != null && s.name == spriteName;
		} );
	}
}
