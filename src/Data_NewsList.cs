/*
 * Holds the notice list. Init fills it from the "infoList" entry, and the parameterless
 * constructor starts with an empty list instead of null.
 */
using System.Collections.Generic;

/// <summary>
/// お知らせ一覧リスト
/// </summary>
public class Data_NewsList : DataBase {

    public Data_NewsList(object obj)
        : base(obj) {
    }

    public Data_NewsList() {
        m_NewsInfoList = new List<Data_NewsInfo>() ;
    }

    // お知らせリスト
    public List<Data_NewsInfo> m_NewsInfoList {
        get;
        set;
    }

    public override void Init(object obj) {
        base.Init(obj);

        m_NewsInfoList = this.CreateList<Data_NewsInfo>("infoList", null);
    }
}
