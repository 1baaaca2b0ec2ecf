using System;

/// <summary>
/// お知らせ情報のデータ
/// </summary>
public class Data_NewsInfo : DataBase {

    public Data_NewsInfo(object obj)
        : base(obj) {
    }

    public Data_NewsInfo() {
    }

    /// <summary>
    /// お知らせテーブルマスタID
    /// </summary>
    public uint mst_info_id {
        get;
        set;
    }

    /// <summary>
    /// 情報タイプ (1:お知らせ、2:メンテナンス、3:特設ページ、4:プレゼント)
    /// </summary>
    public uint info_type {
        get;
        set;
    }

    /// <summary>
    /// アイコン番号 (1:新着、2:メンテ、3:その他etc..)
    /// </summary>
    public uint info_icon {
        get;
        set;
    }

    /// <summary>
    /// 画像PATH
    /// </summary>
    public string info_image_path {
        get;
        set;
    }

    /// <summary>
    /// タイトル
    /// </summary>
    public string info_title {
        get;
        set;
    }

    /// <summary>
    /// リンクURL
    /// </summary>
    public string link_url {
        get;
        set;
    }

    /// <summary>
    /// 掲載開始日
    /// </summary>
    public DateTime start_time {
        get;
        set;
    }

    /// <summary>
    /// NEW表記フラグ
    /// </summary>
    public byte new_flg {
        get;
        set;
    }

    /// <summary>
    /// 最大戦闘回数 * お知らせ用パラメータ
    /// </summary>
    public int max_battle_num {
        get;
        protected set;
    }

    public override void Init(object obj) {
        base.Init(obj);

        mst_info_id = getValue<uint>("mst_info_id");
        info_type = getValue<uint>("info_type");
        info_icon = getValue<uint>("info_icon");
        info_image_path = getValue<string>("info_image_path");
        info_title = getValue<string>("info_title");
        link_url = getValue<string>("link_url");
        // start_time is read directly as a DateTime, so the value must be convertible by
        // getValue<DateTime>.
        start_time = getValue<DateTime>("start_time");
        new_flg = getValue<byte>("new_flg");
    }
}
