/*
 * Holds one character correlation row, linking mst_chara_id to correlation_chara_id with a display
 * order. It builds the table from a JSON array keyed by mst_correlation_id text. GetCorreList then
 * picks one character's links in sort order.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/// <summary>
/// キャラの相関情報.
/// </summary>
public class MasterCorrelation : MasterBase<MasterCorrelation> {

	/// <summary>
	/// All fields stay zero.
	/// </summary>
	public MasterCorrelation ( )
    {
    }
	
	public MasterCorrelation ( object obj )
	{
		Init (obj);
        mst_correlation_id = GetValue<uint>("mst_correlation_id");
        mst_chara_id = GetValue<uint>("mst_chara_id");
        sort = GetValue<int>("sort");
        correlation_chara_id = GetValue<uint>("correlation_chara_id");

    }

    /// <summary>
    /// 相関ID.
    /// </summary>
    public uint mst_correlation_id { get; private set; }

    /// <summary>
    /// キャラID.
    /// </summary>
    public uint mst_chara_id { get; private set; }

    /// <summary>
    /// 表示順.
    /// </summary>
    public int sort { get; private set; }

    /// <summary>
    /// 相関先キャラID.
    /// </summary>
    public uint correlation_chara_id { get; private set; }


    /// <summary>
    /// Ignores fileName and always returns story/mst_correlation.
    /// </summary>
    protected override string makeFullPath(string fileName) {
		return ("story/mst_correlation");
	}
	protected override bool onParse( string json ) {

		List<object> dataList = Json.Deserialize(json) as List<object>;
		for ( int i=0; i < dataList.Count; ++i ) {
			object	valDic = dataList[i];
			
			MasterCorrelation	dat = new MasterCorrelation( valDic );
			m_Dic.Add( dat.mst_correlation_id.ToString(), dat );
		}

		return (true);
	}

    /// <summary>
    /// キャラの相関関係を取得する
    /// </summary>
    /// <param name="_charaId"></param>
    /// <returns></returns>
    public static List<MasterCorrelation> GetCorreList(uint _charaId)
    {
        List<MasterCorrelation> _list = new List<MasterCorrelation>();
        // Copies the dictionary's values so the filter runs over a snapshot. s_Instance must
        // already exist, or this throws.
        var values = new List<MasterCorrelation>(s_Instance.m_Dic.Values);
        // まずは要素を絞る
        for (int i = 0; i < values.Count; ++i)
        {
            if (values[i].mst_chara_id == _charaId)
            {
                _list.Add(values[i]);
            }
        }

        // 表示順にソート
        _list.Sort((a, b) => a.sort - b.sort);
        // Ordered by the comparer above: sort 1 against 4 gives -3, so 1 comes first. A character
        // with no rows gets an empty list.
        return _list;
    }

}
