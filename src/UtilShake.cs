/*
 * Produces a decaying sine offset for screen shake. start extends the remaining shake time.
 * getPos, called once per frame, returns an offset scaled by that remaining time and counts it
 * down by Time.deltaTime, returning zero once it runs out.
 */
using UnityEngine;

/// <summary>
/// スクリーンシェイク用カメラクラス
/// </summary>
[System.Serializable]
public class UtilShake
{
	float mShakeTime;

	private float mCycleX;
	private float mCycleY;
	private float mMagnitudeX;
	private float mMagnitudeY;

	public UtilShake()
	{
	}

	public UtilShake(float cycleX,float cycleY,float magnitudeX,float magnitudeY)
	{
		Initialize(cycleX, cycleY, magnitudeX, magnitudeY);
	}

	public void Initialize(float cycleX, float cycleY, float magnitudeX, float magnitudeY)
	{
		mCycleX = cycleX;
		mCycleY = cycleY;
		mMagnitudeX = magnitudeX;
		mMagnitudeY = magnitudeY;

		mShakeTime = 0;
	}

	public void start(float second)
	{
		// Max keeps a shorter request from cutting an ongoing longer shake short.
		mShakeTime = Mathf.Max(second, mShakeTime);
	}

	public Vector3 getPos()
	{
		if (mShakeTime <= 0)
			return Vector3.zero;

		Vector3 pos = new Vector3();
		// Amplitude shrinks as the remaining time drops. Example: 0.5 seconds left and a magnitude
		// of 10 give at most 5.
		pos.x = Mathf.Sin(mShakeTime * mCycleX) * mMagnitudeX * mShakeTime;
		pos.y = Mathf.Sin(mShakeTime * mCycleY) * mMagnitudeY * mShakeTime;

		mShakeTime -= Time.deltaTime;

		return pos;
	}
}
