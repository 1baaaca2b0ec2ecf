using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// テキストリスト
/// </summary>
public class TextList
{
	//辞書テーブル
	private Dictionary<String, String> mTable;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public TextList()
	{
		mTable = new Dictionary<String, String>();
	}


    /// <summary>
    /// テキスト追加
    /// </summary>
    /// <param name="key"></param>
    /// <param name="val"></param>
    public void AddText(String key, String val)
    {
        // A null key is silently ignored; a duplicate key throws from Dictionary.Add.
        if (key != null)
        {
            mTable.Add(key,val);
        }
    }

    /// <summary>
    /// Column 0 is the key; text comes from column defColNum when the table has that column,
    /// otherwise column 1.
    /// </summary>
    public void AddCsv( String csv , int defColNum=1 )
    {
        CsvData csvData = new CsvData( csv , ',' , '"' );

        //rtfom line 0
        for( int i=0; i< csvData.rowNum; i++ )
        {
            //columm=0 key ,column=1 text
            mTable.Add( csvData[i,0] , (defColNum < csvData.colNum) ? csvData[i,defColNum] : csvData[i,1] );
        }
    }

	/// <summary>
	/// テキスト取得
	/// </summary>
	/// <param name="key"></param>
	public String this[String key]
	{
		get
		{
			// A missing or null key returns an empty string rather than throwing.
			if (!Contains(key))
				return String.Empty;

			if (!mTable.ContainsKey(key))
				return String.Empty;

			return mTable[key];
		}
	}

    public void Clear()
    {
        mTable.Clear();
    }

	/// <summary>
	/// テキストリストを取得する
	/// </summary>
	public List<String> GetTextList() 
	{
		List<String> textList = new List<String>();

		foreach (var text in mTable.Values)
		{
			textList.Add(text);
		}
		return textList;
	}

	/// <summary>
	/// キーを含んでいるかチェック
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns>
	public Boolean Contains(String key)
	{
		// A null key returns false instead of letting the dictionary throw.
		if (mTable == null || key == null)
			return false;

		return mTable.ContainsKey(key);
	}

	public String[] GetKeys()
	{
		String[] keys = new String[ mTable.Keys.Count ];

		mTable.Keys.CopyTo( keys , 0 );

		// An empty table returns null, not an empty array, so callers must check for null.
		if( keys.Length == 0 )
			return null;
		
		return keys;
	}

    public int Count
    {
        get
        {
            return mTable.Count;
        }
    }
}
