using UnityEngine;

/// <summary>
/// Small math helpers for angles, distances and flag values.
/// </summary>
public static class UtilMath
{
	public static float DegToRad( float degree )
	{
		return degree * Mathf.Deg2Rad;
	}

	/// <summary>
	/// true is 1 and false 0 (a slider value).
	/// </summary>
	public static float ToFloat( bool flag )
	{
		return flag ? 1f : 0f;
	}

	/// <summary>
	/// Any value other than 0 is true (saved flags are 0 or 1).
	/// </summary>
	public static bool ToBoolean( uint value )
	{
		return value != 0;
	}

	public static float GetDistance2D( Vector2 from, Vector2 to )
	{
		return Vector2.Distance( from, to );
	}

	/// <summary>
	/// Direction from from to to in degrees, -180 to 180: 0 is right, 90 up, -90 down.
	/// </summary>
	public static float GetAngleToDeg( Vector2 from, Vector2 to )
	{
		Vector2 dir = to - from;
		return (float)System.Math.Atan2( dir.y, dir.x ) * Mathf.Rad2Deg;
	}
}
