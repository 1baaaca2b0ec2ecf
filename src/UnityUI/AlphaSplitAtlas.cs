namespace UnityUI
{
	using UnityEngine;

	/// <summary>
	/// Sprite atlas of a character's face parts, whose colour and alpha were split into two
	/// textures; the sprites here are the colour halves, looked up by name.
	/// </summary>
	public class AlphaSplitAtlas : MonoBehaviour, IAtlas
	{
		[SerializeField]
		private Sprite[] m_Sprites;

		/// <summary>
		/// null when no sprite has that name.
		/// </summary>
		public Sprite GetSprite( string spriteName )
		{
			if( m_Sprites == null )
			{
				return null;
			}

			return System.Array.Find( m_Sprites, ( s ) =>
			{
				return s != null && s.name == spriteName;
			} );
		}

		public bool Contains( string spriteName )
		{
			return GetSprite( spriteName ) != null;
		}
	}
}
