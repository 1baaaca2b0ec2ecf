using System;
using System.Collections.Generic;

/// <summary>
/// ダウンロードリストデータクラス.
/// </summary>
public class Data_DownloadList : DataBase
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="obj">Object.</param>
    public Data_DownloadList(object obj) : base(obj) { }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public Data_DownloadList() { }

    /// <summary>
    /// パラメータ設定コンストラクタ
    /// </summary>
    /// <param name="_url">URL</param>
    /// <param name="_dlVer">ダウンロードバージョン</param>
    /// <param name="_dlList">ダウンロードリスト</param>
    public Data_DownloadList(string _url, int _dlVer, List<object> _dlList) {
        // This constructor fills the fields directly without going through Init, so no parsed
        // object is held by the base.
        url = _url;
        downloadVersion = _dlVer;
        downloadList = _dlList;
    }

    /// <summary>
    /// ダウンロード先URL
    /// </summary>
    /// <value>The URL.</value>
    public string url              { get; private set; }

    /// <summary>
    /// ダウンロード先Ver
    /// </summary>
    /// <value>ダウンロードバージョン</value>
    public int downloadVersion     { get; private set; }

    /// <summary>
    /// ダウンロードファイルリスト
    /// </summary>
    /// <value>ダウンロードリスト</value>
    public List<object> downloadList { get; private set; }

    /// <summary>
    /// Overwrites url, version and list from the parsed object; the list items stay as raw objects
    /// for the caller to interpret.
    /// </summary>
    public override void Init(object obj)
    {
        base.Init(obj);

        url = getValue<string> ("url");
        downloadVersion = getValue<int>("downloadVersion");
        // The list is taken as raw objects with no per-item parsing.
        downloadList = getValue <List<object>>("downloadList");
    }
}
