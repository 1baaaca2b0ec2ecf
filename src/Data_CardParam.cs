/*
 * Holds one user card's status: IDs, level and experience, the four battle stats and their total,
 * evolution and limit-break counts, skill data, personal values and bonus IDs, lock state, sale
 * items and story counts. The data constructor leaves parsing to Init, which reads the fields and
 * derives TotalScore as Hp + Atk + Def + Spd. Optional keys are read only when present and
 * otherwise keep their defaults. The five-argument constructor builds a provisional card with no
 * source data, filling just the stats, five zero personal values and an empty sale list.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// カードステータス情報保持クラス
/// </summary>
public class Data_CardParam : DataBase
{
    public Data_CardParam(object obj)
		: base( obj )
	{
	}

	public Data_CardParam()
	{
	}

	/// <summary>
	/// 仮のステータスを作る
	/// </summary>
	public Data_CardParam( int _level, int _hp, int _atk, int _def, int _spd )
	{
		// Only the level and the four stats come from the arguments; IDs, Exp, limits and skill
		// fields keep their default values.
		this.Level = _level;
		this.Hp = _hp;
		this.Atk = _atk;
		this.Def = _def;
		this.Spd = _spd;
		// The provisional card always has five personal values, whereas a parsed card has as many
		// as "personal_value_list" supplies.
		PersonalValueList = new List<int>(){0, 0, 0, 0, 0};
		SaleItemList = new List<global::Data_CardSaleItem>();
		// Same formula as in Init, and Level is not part of it: arguments (10, 100, 40, 30, 20)
		// give TotalScore 190.
		TotalScore = Hp + Atk + Def + Spd;
	}

	/// <summary>
	/// ユーザーカードID
	/// </summary>
	public uint UserCardId { get; private set; }

	/// <summary>
	/// ユーザーID
	/// </summary>
	public uint UserId { get; private set; }

	/// <summary>
	/// カードマスターID
	/// </summary>
	public uint MstCardId { get; private set; }

	/// <summary>
	/// 個別アップ合計値
	/// </summary>
	public float PersonalValueTotal { get; private set; }

	/// <summary>
	/// 個別アップボーナスID値
	/// </summary>
	public List<uint> PersonalBonusIdList { get; private set; }

	public string StoryIDs { get; private set; }

	/// <summary>
	/// 現在のレベル
	/// </summary>
	public int Level { get; private set; }

	/// <summary>
	/// カードトータルスコア
	/// </summary>
	public int TotalScore { get; private set; }

	/// <summary>
	/// HPのパラメータ
	/// </summary>
	public int Hp { get; private set; }

	/// <summary>
	/// アタックパラメータ
	/// </summary>
	public int Atk { get; private set; }

	/// <summary>
	/// ディフェンスパラメータ
	/// </summary>
	public int Def { get; private set; }
	/// <summary>
	/// すばやさパラメータ
	/// </summary>
	public int Spd { get; private set; }

	/// <summary>
	/// 現在の経験値
	/// </summary>
	public int Exp { get; private set; }

	/// <summary>
	/// 進化状態
	/// </summary>
	public int EvolutionState { get; private set; }

	/// <summary>
	/// 現在の限界突破回数
	/// </summary>
	public int LimitBreakNum { get; private set; }

	public int MaxLimitBreakNum { get; private set; }

	/// <summary>
	/// レベルリミット
	/// </summary>
	public int MaxLevel { get; private set; }

	/// <summary>
	/// カードが持っているスキルのID
	/// </summary>
	public uint SkillId { get; private set; }

	/// <summary>
	/// スキルの説明
	/// </summary>
	public string SkillInfo { get; private set; }

	/// <summary>
	/// 個性値リスト
	/// </summary>
	public List<int> PersonalValueList { get; private set; }
	
	/// <summary>
	/// 覚醒カードかどうか
	/// </summary>
	public int BreakAwayState { get; private set; }
	
	/// <summary>
	/// 取ったカードにロックがかかっているのかどうか
	/// </summary>
	public bool LockFlg { get; private set; }

	/// <summary>
	/// 入手したカードを分解で使えるようにする。
	/// </summary>
	public List<Data_CardSaleItem> SaleItemList { get; private set; }

	/// <summary>
	/// カードの取得タイプ
	/// </summary>
	public int GetCardType { get; private set; }

    public int open_story_count { get; private set; }

    public int max_story_count { get; private set; }

    /// <summary>
    /// カードの固有値
    /// </summary>
    public uint card_no { get; private set; }

    public string specialSkillInfo { get; private set; }

    /// <summary>
    /// ★３以上は9となる、昔の主人公は9ではなかった。
    /// </summary>
    public int iconType { get; private set; }


    public System.DateTime getTime { get; private set; }

	
	public override void Init( object obj )
	{
		base.Init( obj );

		UserCardId = getValue<uint>( "user_card_id" );
		UserId = getValue<uint>( "user_id" );
		MstCardId = getValue<uint>( "mst_card_id" );

		PersonalValueTotal = getValue<float>( "personal_value_total" );
		// PersonalBonusIdList stays null when the key is absent. Null elements are skipped rather
		// than stored as 0, so the list can be shorter than the source.
		if (Contains("personal_bonus_ids"))
		{
			PersonalBonusIdList = new List<uint> ();
			List<System.Object> dataList = getValue<System.Collections.Generic.List<System.Object>>("personal_bonus_ids");
			if (dataList != null)
			{
				for (int i = 0; i < dataList.Count; i++)
				{
					if (dataList[i] != null)
					{
						PersonalBonusIdList.Add(System.UInt32.Parse(dataList[i].ToString()));
					}
				}
			}
		}

        // StoryIDs is kept as the raw string and stays null when "story_ids" is absent.
        if (Contains("story_ids"))
        {
            StoryIDs = getValue<string>("story_ids");
        }

		Level = getValue<int>( "level" );

		Hp = getValue<int>( "hp" );
		Atk = getValue<int>( "atk" );
		Def = getValue<int>( "def" );
		Spd = getValue<int>( "spd" );
		// Computed only after all four stats are read, so the total always matches the parsed
		// values.
		TotalScore = Hp + Atk + Def + Spd;

		Exp = getValue<int>( "exp" );
		EvolutionState = getValue<int>( "evolution_state" );
		LimitBreakNum = getValue<int>( "limit_break_num" );
		MaxLevel = getValue<int>( "max_level" );
		MaxLimitBreakNum = getValue<int>( "max_limit_break_num" );

		// SkillId stays 0 without a "skill" key, while SkillInfo on the next line is read
		// unconditionally.
		if (Contains("skill"))
		{
			SkillId = getValue<uint>( "skill" );
		}

		SkillInfo = getValue<string>( "skill_info" );

		// For a parsed card without "personal_value_list", PersonalValueList stays null; only the
		// provisional constructor guarantees a list.
		if(Contains("personal_value_list"))
		{
			PersonalValueList = new List<int> ();
			List<System.Object> dataList = getValue<System.Collections.Generic.List<System.Object>>("personal_value_list");
			if (dataList != null)
			{
				for (int i = 0; i < dataList.Count; i++)
				{
					if (dataList[i] != null)
					{
						PersonalValueList.Add(System.Int32.Parse(dataList[i].ToString()));
					}
				}
			}
		}

		BreakAwayState = getValue<int>( "breakaway_state" );
		// Any non-zero lock_flg counts as locked, so both 1 and 2 give true.
		LockFlg = ( getValue<int>( "lock_flg" ) == 0 ? false : true );
		// Without "get_item_list", SaleItemList stays null for parsed cards, unlike the
		// provisional constructor, which sets an empty list.
		if(Contains("get_item_list"))
		{
			SaleItemList = CreateList<Data_CardSaleItem>("get_item_list");
		}

		// GetCardType stays 0 when "get_type" is absent.
		if(Contains("get_type"))
		{
			GetCardType = getValue<int>("get_type");
		}

        open_story_count = getValue<int>("open_story_count");

        max_story_count = getValue<int>("max_story_count");

        this.card_no = this.getValue<uint>("card_no");

        if (Contains("specialSkillInfo"))
        {
            specialSkillInfo = getValue<string>("specialSkillInfo");
        }

        if (Contains("iconType"))
        {
            this.iconType = this.getValue<int>("iconType");
        }

        this.getTime = this.getValue<System.DateTime>("getTime");
	}
}
