using System;
using System.Collections.Generic;

/// <summary>
/// Base of the response data classes: wraps one parsed JSON object (Dictionary&lt;string,object&gt;
/// from MiniJSON) and reads typed values from it. Subclasses override Init, call base.Init first
/// and then read their fields.
/// </summary>
public class DataBase
{
	private Dictionary<string, object> m_Dic = new Dictionary<string, object>();

	public DataBase()
	{
	}

	/// <summary>
	/// Calls the virtual Init, so a subclass only needs to override Init. null is allowed and gives
	/// empty data.
	/// </summary>
	public DataBase( object obj )
	{
		Init( obj );
	}

	/// <summary>
	/// The raw value this object was made from, as it came from the JSON.
	/// </summary>
	public object data { get; private set; }

	/// <summary>
	/// Anything other than a JSON object (null, a list, a number...) is kept in data but reads as
	/// empty.
	/// </summary>
	public virtual void Init( object obj )
	{
		data = obj;
		m_Dic = obj as Dictionary<string, object>;
		if( m_Dic == null )
		{
			m_Dic = new Dictionary<string, object>();
		}
	}

	public bool Contains( string key )
	{
		return key != null && m_Dic.ContainsKey( key );
	}

	/// <summary>
	/// A missing key, a JSON null or a value that can't be converted gives default(T).
	/// Conversions are DataGetter's: numbers between numeric types and from text, text of any
	/// value, bool from true/false or 0/1, enums, DateTime as "yyyy-MM-dd HH:mm:ss".
	/// </summary>
	public T getValue<T>( string key )
	{
		return DataGetter.GetDicValue<T>( m_Dic, key );
	}

	/// <summary>
	/// Accepts true/false, 0/1 and "0"/"1"; a missing key is false.
	/// </summary>
	public bool getBool( string key )
	{
		return DataGetter.GetDicValue<bool>( m_Dic, key, false );
	}

	/// <summary>
	/// Builds one T per element of the JSON array under key; a missing or empty key gives an empty
	/// list, never null. A JSON null element stays null (the battle's slot lists mark empty slots so,
	/// and BattleManager and BattleEnemyManager check for them). The second argument is not used
	/// (callers pass null).
	/// </summary>
	public List<T> CreateList<T>( string key, object arg = null ) where T : DataBase, new()
	{
		List<T> list = new List<T>();
		List<object> values = getValue<List<object>>( key );
		if( values == null )
		{
			return list;
		}

		foreach( object value in values )
		{
			if( value == null )
			{
				list.Add( null );
				continue;
			}
			T item = new T();
			item.Init( value );
			list.Add( item );
		}
		return list;
	}

	/// <summary>
	/// A code list is a comma-separated text ("1,2,3") or a JSON array. Empty parts and parts that
	/// are not numbers are left out.
	/// </summary>
	public List<uint> GetCodes( string key )
	{
		List<uint> list = new List<uint>();
		GetSplitCodes( key, ( string code ) =>
		{
			uint value;
			if( uint.TryParse( code.Trim(), out value ) )
			{
				list.Add( value );
			}
		} );
		return list;
	}

	public List<int> GetCodesInt( string key )
	{
		List<int> list = new List<int>();
		GetSplitCodes( key, ( string code ) =>
		{
			int value;
			if( int.TryParse( code.Trim(), out value ) )
			{
				list.Add( value );
			}
		} );
		return list;
	}

	/// <summary>
	/// Each part is read as a bool (0/1 or true/false); an unreadable part is false.
	/// </summary>
	public List<bool> GetCodesBool( string key )
	{
		List<bool> list = new List<bool>();
		GetSplitCodes( key, ( string code ) =>
		{
			list.Add( DataGetter.ConvertValue<bool>( code, false ) );
		} );
		return list;
	}

	/// <summary>
	/// Calls each once for every non-empty part of the value under key, in order: the parts of a
	/// comma-separated text, or the elements of a JSON array as text. A missing key calls nothing.
	/// </summary>
	public void GetSplitCodes( string key, Action<string> each )
	{
		if( !Contains( key ) || each == null )
		{
			return;
		}

		object value = m_Dic[key];
		List<string> parts = new List<string>();
		List<object> values = value as List<object>;
		if( values != null )
		{
			foreach( object v in values )
			{
				string part = DataGetter.ConvertValue<string>( v, null );
				if( !string.IsNullOrEmpty( part ) )
				{
					parts.Add( part );
				}
			}
		}
		else
		{
			string text = DataGetter.ConvertValue<string>( value, null );
			if( text != null )
			{
				parts.AddRange( text.Split( new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries ) );
			}
		}

		foreach( string part in parts )
		{
			each( part );
		}
	}
}
