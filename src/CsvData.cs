//======================================================================================================
//======================================================================================================
//======================================================================================================

using System.Collections.Generic;


//======================================================================================================
//======================================================================================================
//======================================================================================================

/// <summary>
/// CSVデータの構造体
/// </summary>
public class CsvData
{
    //==================================================================================================

    /// <summary>
    /// セル情報
    /// </summary>
    private string[][] mCells ;

    //--------------------------------------------------------------------------------------------------

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public CsvData() 
	{
		// A null mCells means nothing has been parsed; rowNum and colNum then report 0, and both
		// indexers return null.
		mCells = null ;
	}

	//--------------------------------------------------------------------------------------------------

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="csvTxt">      無編集読み込み文字列 </param>
	/// <param name="comma">      カンマの文字 </param>
	/// <param name="quat">      クォートの文字 </param>
	public CsvData( string csvTxt , char comma = ',' , char quat = '"' ) : this()
	{
		// The result of Create is dropped here, so a failed parse leaves the object empty rather
		// than throwing.
		Create( csvTxt , comma , quat ) ;
	}

	//--------------------------------------------------------------------------------------------------
	
	/// <summary>
	/// csvを解析して編集
	/// </summary>
	/// <returns>
	/// success:true
	/// </returns>
	/// <param name="csvTxt">      無編集読み込み文字列 </param>
	/// <param name="comma">      カンマの文字 </param>
	/// <param name="quat">      クォートの文字 </param>
	public bool Create( string csvTxt , char comma = ',' , char quat = '"' )
	{
		// Rows are gathered in nested lists first, because the row and column counts are unknown
		// until the whole text has been scanned.
		List< List<string> >	rlist = new List<List<string>>() ;
		List<string>			clist = new List<string>() ;

		string		temp		= "" ;
		bool		openQuat	= false ;

		// csvの中に改行が残っているとき
		csvTxt = csvTxt.Replace( "\r\n", "\n" ) ;

		// 解析
		foreach( char chara in csvTxt )
		{
			// カンマ
			if( comma == chara )
			{
				// Inside quotes the separator is kept as text: for example, the input "a,b",c
				// gives the two cells a,b and c.
				if( openQuat )
				{
					temp = temp + chara;
				}
				else
				{
					clist.Add( temp ) ;
					temp = "" ;
				}
			}
			// クォート
			else if( quat == chara )
			{
				// Quote characters only toggle the state and are never stored, so a doubled quote
				// adds nothing; for example, "x""y" yields xy.
				openQuat = !openQuat ;
			}
			// 改行
			else if( '\n' == chara || '\r' == chara )
			{
				if( openQuat )
				{
					temp = temp + chara;
				}
				else
				{
					// Each line ending closes the current cell and row, so an empty line adds a
					// row holding one empty cell; a lone \r left after the \r\n replacement also
					// ends a row.
					clist.Add( temp ) ;
					rlist.Add( clist ) ;
					clist = new List<string>() ;
					temp = "" ;
				}
			}
			// 文字列蓄積
			else
			{
				temp = temp + chara;
			}
		}

		// 末尾に改行が無い最終行
		if( temp.Length > 0 || clist.Count > 0 )
		{
			// Text without a trailing newline still needs its last row flushed; when the text ends
			// with a newline, both temp and clist are empty and no extra row is added.
			clist.Add( temp ) ;
			rlist.Add( clist ) ;
		}

		// 範囲チェック
		int lengthRow	= rlist.Count ;

		// Empty input produces no rows and returns false, leaving mCells as it was.
		if( lengthRow <= 0 )
		{
			return false ;
		}

		// Only the first row's width is checked; later rows can be shorter or longer.
		int lengthCol	= rlist[0].Count ;

		if( lengthCol <= 0 )
		{
			return false ;
		}

		// 配列化
		mCells = new string[ lengthRow ][] ;

		for( int i = 0 ; i < lengthRow ; ++i ) 
		{
			mCells[ i ] = rlist[ i ].ToArray() ;
		}

		return true ;
	}

	//--------------------------------------------------------------------------------------------------

	/// <summary>
	/// 要素数 行
	/// </summary>
	public int rowNum
	{
		get
		{
			if( null == mCells )
			{
				return 0 ;
			}

			return mCells.Length ;
		}
	}

	/// <summary>
	/// 要素数 列
	/// </summary>
	public int colNum
	{
		get
		{
			if( null == mCells )
			{
				return 0 ;
			}

			// colNum reports only the first row's width, which can differ from the width of other
			// rows.
			if( null == mCells[ 0 ] )
			{
				return 0 ;
			}

			return mCells[ 0 ].Length ;
		}
	}

	//--------------------------------------------------------------------------------------------------

	/// <summary>
	/// インデクサ
	/// </summary>
	/// <value>値</value>
	/// <param name="r">行 </param>
	public string[] this[ int r ]
	{
		get
		{
			// Out-of-range or unparsed access returns null instead of throwing, so callers must
			// check for null.
			if( null == mCells )
			{
				return null ;
			}

			// マイナスなら異常値
			if( r < 0 )
			{
				return null ;
			}

			// 行数を超るなら異常値
			if( r >= mCells.Length )
			{
				return null ;
			}

			return mCells[ r ] ;
		}
	}

	/// <summary>
	/// インデクサ
	/// </summary>
	/// <value>値</value>
	/// <param name="r">行 </param>
	/// <param name="c">列</param>
	public string this[ int r , int c ]
	{
		get
		{
			if( null == mCells )
			{
				return null ;
			}

			// マイナスなら異常値
			if( r < 0 || c < 0 )
			{
				return null ;
			}

			// 行数を超るなら異常値
			if( r >= mCells.Length )
			{
				return null ;
			}

			// null
			if( null == mCells[ r ] )
			{
				return null ;
			}

			// 列数を超えるなら異常値
			if( c >= mCells[ r ].Length )
			{
				return null ;
			}

			// An index past a short row returns null; for example, in a row of 2 cells, c = 2
			// gives null.
			return mCells[ r ][ c ] ;
		}
	}
}
//======================================================================================================
//======================================================================================================
//======================================================================================================
