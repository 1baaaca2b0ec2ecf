/*
 * Static pass-through to UnityEngine.Time: each property reads, and where settable writes, the
 * member of the same name, with no caching or conversion, so writes take effect globally.
 */
using UnityEngine;

public static class TimeManager
{
	public static int	captureFramerate	{ get { return Time.captureFramerate; } set { Time.captureFramerate = value;	} }
	public static float	deltaTime			{ get { return Time.deltaTime; }	}
	public static float	unscaledDeltaTime	{ get { return Time.unscaledDeltaTime; }	}
	public static float	fixedDeltaTime		{ get { return Time.fixedDeltaTime; } set { Time.fixedDeltaTime = value; } }
	public static float	fixedTime			{ get { return Time.fixedTime; }	}
	public static int	frameCount			{ get { return Time.frameCount; }	}
	public static float	maximumDeltaTime		{ get { return Time.maximumDeltaTime; } set { Time.maximumDeltaTime = value; } }
	public static float	realtimeSinceStartup	{ get { return Time.realtimeSinceStartup; } }
	public static float	smoothDeltaTime		{ get { return Time.smoothDeltaTime; }	}
	public static float	time				{ get { return Time.time; }	}
	public static float	unscaledTime			{ get { return Time.unscaledTime; } }
	/// <summary>
	/// Scales deltaTime and time; the unscaled and realtime members are not affected.
	/// </summary>
	public static float	timeScale			{ get { return Time.timeScale; } set { Time.timeScale = value; }	}
	public static float	timeSinceLevelLoad	{ get { return Time.timeSinceLevelLoad; }	}
}
