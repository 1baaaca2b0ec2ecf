using UnityEngine;

/// <summary>
/// Colour helpers.
/// </summary>
public static class UtilColor
{
	/// <summary>
	/// 0xRRGGBB to an opaque colour, e.g. 0xFF3C3C gives (1, 0.235, 0.235, 1).
	/// </summary>
	public static Color HexadecimalToColor( uint rgb )
	{
		float r = ( ( rgb >> 16 ) & 0xFF ) / 255f;
		float g = ( ( rgb >> 8 ) & 0xFF ) / 255f;
		float b = ( rgb & 0xFF ) / 255f;
		return new Color( r, g, b, 1f );
	}
}
