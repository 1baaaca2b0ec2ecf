/*
 * Holds one correlation text row, a numbered title and body tied to a correlation and a union, and
 * builds the table from a JSON array keyed by mst_correlation_txt_id text. Its mst_correlation_id
 * is read from the same-named field that MasterCorrelation uses as its key.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/// <summary>
/// 相関のテキスト情報.
/// </summary>
public class MasterCorrelationText : MasterBase<MasterCorrelationText> {

	/// <summary>
	/// All numeric fields stay zero and the strings stay null.
	/// </summary>
	public MasterCorrelationText ( )
    {
    }
	
	public MasterCorrelationText ( object obj )
	{
		Init (obj);
        mst_correlation_txt_id = GetValue<uint>("mst_correlation_txt_id");
        mst_correlation_id = GetValue<uint>("mst_correlation_id");
        correlation_txt_no = GetValue<int>("correlation_txt_no");
        correlation_title = GetValue<string>("correlation_title");
        correlation_txt = GetValue<string>("correlation_txt");
        mst_union_id = GetValue<uint>("mst_union_id");


    }

    /// <summary>
    /// 相関テキストID.
    /// </summary>
    public uint mst_correlation_txt_id { get; private set; }

    /// <summary>
    /// ID.
    /// </summary>
    public uint mst_correlation_id { get; private set; }

    /// <summary>
    /// テキスト番号.
    /// </summary>
    public int correlation_txt_no { get; private set; }

    /// <summary>
    /// タイトル.
    /// </summary>
    public string correlation_title { get; private set; }

    /// <summary>
    /// 説明文.
    /// </summary>
    public string correlation_txt { get; private set; }

    /// <summary>
    /// mst_union_id.
    /// </summary>
    public uint mst_union_id { get; private set; }


    /// <summary>
    /// Ignores fileName and always returns story/mst_correlation_txt.
    /// </summary>
    protected override string makeFullPath(string fileName) {
		return ("story/mst_correlation_txt");
	}
	protected override bool onParse( string json ) {

		List<object> dataList = Json.Deserialize(json) as List<object>;
		for ( int i=0; i < dataList.Count; ++i ) {
			object	valDic = dataList[i];
			
			MasterCorrelationText	dat = new MasterCorrelationText( valDic );
			m_Dic.Add( dat.mst_correlation_txt_id.ToString(), dat );
		}

		return (true);
	}
}
