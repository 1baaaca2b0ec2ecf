using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Reads typed values out of the plain dictionaries the game passes around: parsed JSON
/// (MiniJSON gives long, double, string, bool, null, List&lt;object&gt; and Dictionary&lt;string,object&gt;),
/// scene and menu hashes, and story command parameters (always strings).
/// DataBase reads its own values through the same conversion.
/// </summary>
public static class DataGetter
{
	/// <summary>
	/// DateTime values are sent by the server as text in this form (invariant culture).
	/// </summary>
	public const string DATETIME_FORMAT = "yyyy-MM-dd HH:mm:ss";

	/// <summary>
	/// A missing key, a null value or a value that can't be converted gives defaultValue.
	/// </summary>
	public static T GetDicValue<T>( Dictionary<string, object> dic, string key, T defaultValue = default(T) )
	{
		if( dic == null || key == null )
		{
			return defaultValue;
		}

		object value;
		if( !dic.TryGetValue( key, out value ) )
		{
			return defaultValue;
		}

		return ConvertValue<T>( value, defaultValue );
	}

	public static T GetDictData<T>( this Dictionary<string, object> dic, string key, T defaultValue = default(T) )
	{
		return GetDicValue<T>( dic, key, defaultValue );
	}

	/// <summary>
	/// Converts one value to T: the value itself when it already is a T, numbers between the
	/// numeric types, text to numbers, bool (true/false or 0/1), enums (by number or by name),
	/// DateTime (DATETIME_FORMAT) and Color (HTML colour text), anything to its text for string.
	/// </summary>
	public static T ConvertValue<T>( object value, T defaultValue = default(T) )
	{
		if( value == null )
		{
			return defaultValue;
		}
		if( value is T )
		{
			return (T)value;
		}

		object converted;
		if( TryConvert( value, typeof( T ), out converted ) )
		{
			return (T)converted;
		}
		return defaultValue;
	}

	private static bool TryConvert( object value, Type type, out object result )
	{
		result = null;
		CultureInfo inv = CultureInfo.InvariantCulture;

		try
		{
			if( type == typeof( string ) )
			{
				if( value is IFormattable )
				{
					result = ( (IFormattable)value ).ToString( null, inv );
				}
				else
				{
					result = value.ToString();
				}
				return true;
			}

			if( type == typeof( object ) )
			{
				result = value;
				return true;
			}

			string text = value as string;

			if( type == typeof( bool ) )
			{
				if( text != null )
				{
					text = text.Trim();
					bool b;
					if( bool.TryParse( text, out b ) )
					{
						result = b;
						return true;
					}
					double d;
					if( double.TryParse( text, NumberStyles.Float, inv, out d ) )
					{
						result = d != 0;
						return true;
					}
					return false;
				}
				if( value is IConvertible )
				{
					result = Convert.ToDouble( value, inv ) != 0;
					return true;
				}
				return false;
			}

			if( type.IsEnum )
			{
				if( text != null )
				{
					text = text.Trim();
					long n;
					if( long.TryParse( text, NumberStyles.Integer, inv, out n ) )
					{
						result = Enum.ToObject( type, n );
						return true;
					}
					if( text.Length == 0 )
					{
						return false;
					}
					result = Enum.Parse( type, text, true );
					return true;
				}
				if( value is bool )
				{
					result = Enum.ToObject( type, (bool)value ? 1 : 0 );
					return true;
				}
				if( value is IConvertible )
				{
					result = Enum.ToObject( type, Convert.ToInt64( value, inv ) );
					return true;
				}
				return false;
			}

			if( type == typeof( DateTime ) )
			{
				if( text == null )
				{
					return false;
				}
				DateTime dt;
				if( DateTime.TryParseExact( text.Trim(), DATETIME_FORMAT, inv, DateTimeStyles.None, out dt )
					|| DateTime.TryParse( text, inv, DateTimeStyles.None, out dt ) )
				{
					result = dt;
					return true;
				}
				return false;
			}

			if( type == typeof( Color ) )
			{
				Color color;
				if( text != null && ColorUtility.TryParseHtmlString( text.Trim(), out color ) )
				{
					result = color;
					return true;
				}
				return false;
			}

			if( IsNumeric( type ) )
			{
				if( text != null )
				{
					text = text.Trim();
					if( text.Length == 0 )
					{
						return false;
					}
					// Whole numbers are read as integers so large ids keep every digit.
					long l;
					ulong ul;
					double d;
					if( long.TryParse( text, NumberStyles.Integer, inv, out l ) )
					{
						value = l;
					}
					else if( ulong.TryParse( text, NumberStyles.Integer, inv, out ul ) )
					{
						value = ul;
					}
					else if( double.TryParse( text, NumberStyles.Float, inv, out d ) )
					{
						value = d;
					}
					else
					{
						return false;
					}
				}
				if( value is bool )
				{
					value = (bool)value ? 1 : 0;
				}
				if( value is double || value is float || value is decimal )
				{
					// A fraction sent for an integer field is cut off, as a cast would.
					if( type != typeof( double ) && type != typeof( float ) && type != typeof( decimal ) )
					{
						value = Math.Truncate( Convert.ToDouble( value, inv ) );
					}
				}
				result = Convert.ChangeType( value, type, inv );
				return true;
			}

			if( value is IConvertible && typeof( IConvertible ).IsAssignableFrom( type ) )
			{
				result = Convert.ChangeType( value, type, inv );
				return true;
			}
		}
		catch( Exception )
		{
			result = null;
			return false;
		}

		return false;
	}

	private static bool IsNumeric( Type type )
	{
		return type == typeof( int ) || type == typeof( uint ) || type == typeof( long ) || type == typeof( ulong )
			|| type == typeof( short ) || type == typeof( ushort ) || type == typeof( byte ) || type == typeof( sbyte )
			|| type == typeof( float ) || type == typeof( double ) || type == typeof( decimal );
	}
}
