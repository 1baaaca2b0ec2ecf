/*
 * Turns a progress ratio from 0 to 1 into an eased value, and most curves return 0 at 0 and 1 at
 * 1. GetFunc picks a curve method by Type. The RateTime methods wrap that curve in a coroutine
 * that advances a ratio with TimeManager.unscaledDeltaTime, hands the eased value to onUpdate each
 * frame and then calls onFinish. The returned IEnumerator does nothing until a coroutine runner or
 * other caller iterates it.
 */
using System.Collections;
using System;
using UnityEngine;

public static class Easing
{
	public enum Type
	{
		InQuad,
		OutQuad,
		InOutQuad,
		InCubic,
		OutCubic,
		InOutCubic,
		InQuart,
		OutQuart,
		InOutQuart,
		InQuint,
		OutQuint,
		InOutQuint,
		InSine,
		OutSine,
		InOutSine,
		InExpo,
		OutExpo,
		InOutExpo,
		InCirc,
		OutCirc,
		InOutCirc,
		Linear,
		Spring,
		InBounce,
		OutBounce,
		InOutBounce,
		InBack,
		OutBack,
		InOutBack,
		InElastic,
		OutElastic,
		InOutElastic,
		Punch
	}

	/// <summary>
	/// Values without their own case, such as Punch, fall back to Linear.
	/// </summary>
	public static Func<float, float> GetFunc( Type type )
	{
		switch( type )
		{
			case Type.InQuad:			return InQuad;
			case Type.OutQuad:			return OutQuad;
			case Type.InOutQuad:		return InOutQuad;
			case Type.InCubic:			return InCubic;
			case Type.OutCubic:			return OutCubic;
			case Type.InOutCubic:		return InOutCubic;
			case Type.InQuart:			return InQuart;
			case Type.OutQuart:			return OutQuart;
			case Type.InOutQuart:		return InOutQuart;
			case Type.InQuint:			return InQuint;
			case Type.OutQuint:			return OutQuint;
			case Type.InOutQuint:		return InOutQuint;
			case Type.InSine:			return InSine;
			case Type.OutSine:			return OutSine;
			case Type.InOutSine:		return InOutSine;
			case Type.InExpo:			return InExpo;
			case Type.OutExpo:			return OutExpo;
			case Type.InOutExpo:		return InOutExpo;
			case Type.InCirc:			return InCirc;
			case Type.OutCirc:			return OutCirc;
			case Type.InOutCirc:		return InOutCirc;
			case Type.Linear:			return Linear;
			case Type.Spring:			return Spring;
			case Type.InBounce:			return InBounce;
			case Type.OutBounce:		return OutBounce;
			case Type.InOutBounce:		return InOutBounce;
			case Type.InBack:			return InBack;
			case Type.OutBack:			return OutBack;
			case Type.InOutBack:		return InOutBack;
			case Type.InElastic:		return InElastic;
			case Type.OutElastic:		return OutElastic;
			case Type.InOutElastic:		return InOutElastic;
			default: return Linear;
		}
	}

	/// <summary>
	/// Mathf.Lerp clamps its third argument, so this returns the input clamped to 0..1: 1.4 gives
	/// 1.
	/// </summary>
	public static float Linear(float value)
	{
		return Mathf.Lerp(0, 1, value);
	}

	public static float clerp( float value )
	{
		float start = 0;
		float end = 360f;
		float half = Mathf.Abs( ( end - start ) / 2 );
		float retval = 0;
		float diff = 0;
		if( 1 < -half )
		{
			diff = ( end + 1 ) * value;
			retval = diff;
		}
		else if( 1 > half )
		{
			diff = -( end - 1 ) * value;
			retval = diff;
		}
		else
		{
			retval = value;
		}

		return retval;
	}
		
	/// <summary>
	/// The Pow(1 - value) factor fades the sine wobble out and the last factor shrinks to 1, so 1
	/// maps to exactly 1, while mid values overshoot: 0.5 gives about 1.05.
	/// </summary>
	public static float Spring(float value)
	{
		value = Mathf.Clamp01(value);
		value = ( Mathf.Sin( value * Mathf.PI * ( 0.2f + 2.5f * value * value * value ) ) * Mathf.Pow( 1 - value, 2.2f ) + value ) * ( 1 + ( 1.2f * ( 1 - value ) ) );
		return value;
	}

	public static float InQuad(float value) {
		return value * value;
	}

	public static float OutQuad(float value) {
		return -value * (value - 2);
	}

	/// <summary>
	/// Dividing by .5 maps the ratio to 0..2 so each half gets its own halved curve; for 0.75,
	/// value becomes 1.5, then 0.5, and the result is -0.5 * (0.5 * -1.5 - 1) = 0.875.
	/// </summary>
	public static float InOutQuad(float value) {
		value /= .5f;
		if (value < 1) return 0.5f * value * value;
		value--;
		return -0.5f * ((value) * (value - 2) - 1);
	}

	public static float InCubic(float value) {
		return value * value * value;
	}

	/// <summary>
	/// Shifting by one mirrors InCubic about the end: 0 gives -1 + 1 = 0 and 1 gives 1; the Out
	/// variants of Quart and Quint shift the same way.
	/// </summary>
	public static float OutCubic(float value) {
		value--;
		return (value * value * value + 1);
	}

	public static float InOutCubic(float value) {
		value /= .5f;
		if (value < 1) return 0.5f * value * value * value;
		value -= 2;
		return 0.5f * (value * value * value + 2);
	}

	public static float InQuart(float value) {
		return value * value * value * value;
	}

	public static float OutQuart(float value) {
		value--;
		return -(value * value * value * value - 1);
	}

	public static float InOutQuart(float value) {
		value /= .5f;
		if (value < 1) return 0.5f * value * value * value * value;
		value -= 2;
		return -0.5f * (value * value * value * value - 2);
	}

	public static float InQuint(float value) {
		return value * value * value * value * value;
	}

	public static float OutQuint(float value) {
		value--;
		return (value * value * value * value * value + 1);
	}

	public static float InOutQuint(float value) {
		value /= .5f;
		if (value < 1) return 0.5f * value * value * value * value * value;
		value -= 2;
		return 0.5f * (value * value * value * value * value + 2);
	}

	public static float InSine(float value) {
		return -1 * Mathf.Cos(value * (Mathf.PI / 2)) + 1;
	}

	public static float OutSine(float value) {
		return Mathf.Sin(value * (Mathf.PI / 2));
	}

	public static float InOutSine( float value )
	{
		return -0.5f * ( Mathf.Cos( Mathf.PI * value ) - 1 );
	}

	/// <summary>
	/// At value 0 this gives 2^-10, about 0.00098, not 0; OutExpo likewise ends at 1 - 2^-10.
	/// </summary>
	public static float InExpo( float value )
	{
		return Mathf.Pow( 2, 10 * ( value - 1 ) );
	}

	public static float OutExpo( float value )
	{
		return -Mathf.Pow( 2, -10 * value ) + 1;
	}

	public static float InOutExpo(float value) {
		value /= .5f;
		if (value < 1) return 0.5f * Mathf.Pow(2, 10 * (value - 1));
		value--;
		return 0.5f * (-Mathf.Pow(2, -10 * value) + 2);
	}

	/// <summary>
	/// Needs value within -1..1; beyond that 1 - value * value is negative and Mathf.Sqrt returns
	/// NaN.
	/// </summary>
	public static float InCirc(float value) {
		return -1 * (Mathf.Sqrt(1 - value * value) - 1);
	}

	public static float OutCirc(float value) {
		value--;
		return Mathf.Sqrt(1 - value * value);
	}

	public static float InOutCirc( float value )
	{
		value /= .5f;
		if( value < 1 ) return -0.5f * ( Mathf.Sqrt( 1 - value * value ) - 1 );
		value -= 2;
		return 0.5f * ( Mathf.Sqrt( 1 - value * value ) + 1 );
	}

	public static float InBounce( float value )
	{
		return 1 - OutBounce( 1 - value );
	}

	/// <summary>
	/// 7.5625 is 2.75 squared, so the first parabola reaches 1 at 1/2.75; each later one touches 1
	/// at both ends of its span and dips to 0.75, 0.9375, then 0.984375 at its center, giving
	/// shrinking bounces.
	/// </summary>
	public static float OutBounce( float value )
	{
		if( value < ( 1 / 2.75f ) )
		{
			return 7.5625f * value * value;
		}
		else if( value < ( 2 / 2.75f ) )
		{
			value -= ( 1.5f / 2.75f );
			return 7.5625f * value * value + 0.75f;
		}
		else if( value < ( 2.5 / 2.75 ) )
		{
			value -= ( 2.25f / 2.75f );
			return 7.5625f * value * value + .9375f;
		}
		else
		{
			value -= ( 2.625f / 2.75f );
			return 7.5625f * value * value + 0.984375f;
		}
	}

	/// <summary>
	/// Each half takes half the time and half the range, and the second is raised by 0.5.
	/// </summary>
	public static float InOutBounce( float value )
	{
		if( value < 0.5f ) return InBounce( value * 2 ) * 0.5f;
		return OutBounce( value * 2 - 1 ) * 0.5f + 0.5f;
	}

	/// <summary>
	/// Dips below 0 before rising: 0.5 gives 0.25 * (2.70158 * 0.5 - 1.70158), about -0.088, while
	/// 1 gives exactly 1.
	/// </summary>
	public static float InBack( float value )
	{
		float s = 1.70158f;
		return value * value * ( ( s + 1 ) * value - s );
	}

	public static float OutBack( float value )
	{
		float s = 1.70158f;
		value--;
		return value * value * ( ( s + 1 ) * value + s ) + 1;
	}

	/// <summary>
	/// s grows by 1.525 in both halves, so the dip and the overshoot come from a larger s than
	/// InBack and OutBack use.
	/// </summary>
	public static float InOutBack( float value )
	{
		float s = 1.70158f;
		value /= .5f;
		if( ( value ) < 1 )
		{
			s *= 1.525f;
			return 0.5f * ( value * value * ( ( s + 1 ) * value - s ) );
		}
		value -= 2;
		s *= 1.525f;
		return 0.5f * ( value * value * ( ( s + 1 ) * value + s ) + 2 );
	}

	static float punch( float amplitude, float value )
	{
		float s = 9f;
		if( value == 0 )
		{
			return 0;
		}
		if( value == 1 )
		{
			return 0;
		}
		float period = 0.3f;
		s = period / ( 2 * Mathf.PI ) * Mathf.Asin( 0 );
		return ( amplitude * Mathf.Pow( 2, -10 * value ) * Mathf.Sin( ( value * 1 - s ) * ( 2 * Mathf.PI ) / period ) );
	}

	/// <summary>
	/// The ends return 0 and 1 directly so the curve lands on them; between them, amplitude becomes
	/// 1 and phase becomes period / 4 = 0.075 for a growing sine with a 0.3 period.
	/// </summary>
	public static float InElastic( float value )
	{
		float s = 1;
		float period = ( s * ( 0.3f ) );
		float phase = 0;
		float amplitude = 0;
		if( value == 0 )
		{
			return 0;
		}
		if( ( value = value / ( s ) ) == 1 )
		{
			return 1;
		}
		if( amplitude < 1 )
		{
			amplitude = 1;
			phase = period / 4;
		}
		else
		{
			phase = period / ( 2 * Mathf.PI ) * Mathf.Asin( 1 / amplitude );
		}
		return -( amplitude * Mathf.Pow( 2, 10 * ( value -= 1 ) ) * Mathf.Sin( ( value * s - phase ) * ( 2 * Mathf.PI ) / period ) );
	}

	public static float OutElastic( float value )
	{
		float s = 1;
		float period = ( s * ( 0.3f ) );
		float phase = 0;
		float amplitude = 0;
		if( value == 0 )
		{
			return 0;
		}
		if( ( value = value / ( s ) ) == 1 )
		{
			return 1;
		}
		if( amplitude < 1 )
		{
			amplitude = 1;
			phase = period / 4;
		}
		else
		{
			phase = period / ( 2 * Mathf.PI ) * Mathf.Asin( 1 / amplitude );
		}
		return amplitude * Mathf.Pow( 2, -10 * value ) * Mathf.Sin( ( value * s - phase ) * ( 2 * Mathf.PI ) / period ) + 1;
	}

	/// <summary>
	/// Dividing by s / 2 maps value to 0..2, hence the end test against 2; the first half is the
	/// growing wave times -0.5, and the second is the decaying one times 0.5 plus 1.
	/// </summary>
	public static float InOutElastic( float value )
	{
		float s = 1;
		float period = ( s * ( 0.3f ) );
		float phase = 0;
		float amplitude = 0;
		if( value == 0 )
		{
			return 0;
		}
		if( ( value = value / ( s / 2 ) ) == 2 )
		{
			return 1;
		}
		if( amplitude < 1 )
		{
			amplitude = 1;
			phase = period / 4;
		}
		else
		{
			phase = period / ( 2 * Mathf.PI ) * Mathf.Asin( 1 / amplitude );
		}
		if( value < 1 )
		{
			return -0.5f * ( amplitude * Mathf.Pow( 2, 10 * ( value -= 1 ) ) * Mathf.Sin( ( value * s - phase ) * ( 2 * Mathf.PI ) / period ) );
		}
		return amplitude * Mathf.Pow( 2, -10 * ( value -= 1 ) ) * Mathf.Sin( ( value * s - phase ) * ( 2 * Mathf.PI ) / period ) * 0.5f + 1;
	}

	/// <summary>
	/// Counts before reporting, so the first ratio already includes one frame's time and the last
	/// is clamped to 1: time 0.5 with 0.2 frames gives 0.4, 0.8, 1. onFinish runs one frame after
	/// that; with time 0 or less, onUpdate is never called.
	/// </summary>
	static IEnumerator RateTimeCoroutine( float time, Action<float> onUpdate, Action onFinish )
	{
		float count = 0f;

		while( count < time )
		{
			count += TimeManager.unscaledDeltaTime;
			onUpdate( Mathf.Min( count / time, 1f ) );
			yield return null;
		}

		if( onFinish != null )
		{
			onFinish();
		}
	}

	/// <summary>
	/// GetFunc runs inside the callback each frame, and each call resolves the captured type.
	/// </summary>
	public static IEnumerator RateTimeEasing( float time, Type type, Action<float> onUpdate, Action onFinish = null )
	{
		return RateTimeCoroutine( time, ( r ) => {
			var func = GetFunc( type );
			onUpdate( func( r ) );
		}, onFinish );
	}

	/// <summary>
	/// Shortcut for Linear; RateTimeOutQuart does the same for OutQuart.
	/// </summary>
	public static IEnumerator RateTimeEasing( float time, Action<float> onUpdate, Action onFinish = null )
	{
		return RateTimeEasing( time, Type.Linear, onUpdate, onFinish );
	}

	public static IEnumerator RateTimeOutQuart( float time, Action<float> onUpdata, Action onFinish = null )
	{
		return RateTimeEasing( time, Type.OutQuart, onUpdata, onFinish );
	}
}
