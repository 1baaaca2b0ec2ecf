/*
 * Process-wide key-value store from which each value is read once and then removed.
 */
using System.Collections.Generic;

public static class CommonHashTable
{
	private static Dictionary<string,object> s_Table = new Dictionary<string,object>();
	
	/// <summary>
	/// An existing key is overwritten instead of throwing, as Dictionary.Add would.
	/// </summary>
	public static void Add( string key, object value )
	{
		if( s_Table.ContainsKey(key))
		{
			s_Table[key] = value;
		}
		else
		{
			s_Table.Add( key, value );
		}
	}
	
	/// <summary>
	/// Reads the value before removing the entry, so a second Take for the same key no longer finds
	/// it.
	/// </summary>
	public static T Take<T>( string key, T defaultValue=default(T) )
	{
		var retval = DataGetter.GetDicValue<T>(s_Table, key, defaultValue );
		
		if( s_Table.ContainsKey(key) )
		{
			s_Table.Remove(key);
		}
		return retval;
	}
}
