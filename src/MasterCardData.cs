/*
 * Holds one card row from the card master and builds the whole card table from a JSON array.
 * onParse deserializes the array, builds each entry through the object constructor and files it in
 * m_Dic under its CardId as text. The object constructor copies each field through GetValue and
 * then forces AtkType into a short list of allowed values. The static GetCharaCardList reads the
 * filled table through s_Instance, so it gives useful results only after onParse has filled m_Dic.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/// <summary>
/// カード情報.
/// </summary>
public class MasterCardData : MasterBase<MasterCardData>
{
    /// <summary>
    /// Values run Normal 0, Blue 1 and Collabo 2. The constructor casts card_star_color straight to
    /// this type, so a number outside 0 to 2 is kept as an unnamed value rather than rejected.
    /// </summary>
    public enum eCardRareColor
    {    // 3種類しか文字が無いとの事なので……
        Normal,
        Blue,
        Collabo,
    }

    /// <summary>
    /// EvolutionCardId, SelfSaleCount, the four stats, AtkType and EvolutionType are not set here
    /// and stay zero, and SaleItemCountList stays null.
    /// </summary>
    public MasterCardData()
    {
        CardId = 0;
        CardNo = 0;
        CharaId = 0;
        CardRare = 0;
        CardType = 0;
        CardNickName = string.Empty;
        CardName = string.Empty;
        CardDesc = string.Empty;
        CardSkillId = 0;
        CardEyePos = 0;
        CardSkillName = string.Empty;
        SkillEffectId = 0;
        Illustrator = string.Empty;
        CardRareColor = eCardRareColor.Normal;
    }

    public MasterCardData(object obj)
    {
        Init(obj);
        CardId = GetValue<uint>("mst_card_id");
        CardNo = GetValue<uint>("card_no");
        CharaId = GetValue<uint>("mst_chara_id");
        CardRare = GetValue<int>("card_rare");
        EvolutionCardId = GetValue<uint>("evolution_card_id");
        CardType = GetValue<int>("element_id");
        CardNickName = GetValue<string>("card_nickname");
        CardName = GetValue<string>("card_name");
        CardDesc = GetValue<string>("card_description");
        CardSkillId = GetValue<uint>("mst_card_skill_id");
        SelfSaleCount = GetValue<int>("self_sale_count");
        // sale_item_count arrives as a string, and GetCodes turns it into the List<int> kept here.
        SaleItemCountList = GetCodes(GetValue<string>("sale_item_count"));	// 注：CODE
        CardEyePos = GetValue<float>("card_eye_pos");
        CardSkillName = GetValue<string>("card_skill_name");
        SkillEffectId = GetValue<uint>("mst_skill_effect_id");
        Hp = GetValue<int>("hp");
        Spd = GetValue<int>("spd");
        Atk = GetValue<int>("atk");
        Def = GetValue<int>("def");
        AtkType = GetValue<uint>("atk_type");
        EvolutionType = GetValue<int>("evolution_type");
        Illustrator = GetValue<string>("card_illustrator");
        CardRareColor = (eCardRareColor)GetValue<int>("card_star_color");
        // Only atk_type 1, 2, 3, 11 and 21 (Slash01 to Slash03, Claw01, Strike01) are kept. Any
        // other value is replaced with Slash01, for example 10 (Slash10) or 12. Code reading
        // AtkType therefore only sees these five.
        var allowVals = new uint[] {
			// 斬撃
			(uint)eAtkType.Slash01	,
			(uint)eAtkType.Slash02	,
			(uint)eAtkType.Slash03	,

			// 打撃
			(uint)eAtkType.Claw01	,

			// 魔法
			(uint)eAtkType.Strike01
                };
        List<uint> _list = new List<uint>(allowVals);
        if (!_list.Contains(AtkType))
        {
            AtkType = (uint)eAtkType.Slash01;
        }
    }

    /// <summary>
    /// カードID.
    /// </summary>
    public uint CardId { get; private set; }

    /// <summary>
    /// カード番号.
    /// </summary>
    public uint CardNo { get; private set; }

    /// <summary>
    /// キャラID.
    /// </summary>
    public uint CharaId { get; private set; }

    /// <summary>
    /// カードレア.
    /// </summary>
    public int CardRare { get; private set; }

    /// <summary>
    /// 進化先のカードID
    /// </summary>
    public uint EvolutionCardId { get; private set; }

    /// <summary>
    /// カードタイプ.
    /// </summary>
    public int CardType { get; private set; }				// element_idから設定される

    /// <summary>
    /// カード簡易番号.
    /// </summary>
    public string CardNickName { get; private set; }

    /// <summary>
    /// カード名.
    /// </summary>
    public string CardName { get; private set; }

    /// <summary>
    /// 説明文.
    /// </summary>
    public string CardDesc { get; private set; }

    /// <summary>
    /// カードのスキルＩＤ.
    /// </summary>
    public uint CardSkillId { get; private set; }

    /// <summary>
    /// 自動売却の開始数.
    /// </summary>
    public int SelfSaleCount { get; private set; }

    /// <summary>
    /// 売却時のアイテム数リスト.
    /// </summary>
    public List<int> SaleItemCountList { get; private set; }

    /// <summary>
    /// カードイメージEYE位置.
    /// </summary>
    public float CardEyePos { get; private set; }

    /// <summary>
    /// カードのスキル名.
    /// </summary>
    public string CardSkillName { get; private set; }

    /// <summary>
    /// スキルエフェクトＩＤ.
    /// </summary>
    public uint SkillEffectId { get; private set; }

    /// <summary>
    /// HP.
    /// </summary>
    public int Hp { get; private set; }

    /// <summary>
    /// スピード.
    /// </summary>
    public int Spd { get; private set; }

    /// <summary>
    /// 攻撃力.
    /// </summary>
    public int Atk { get; private set; }

    /// <summary>
    /// 防御力.
    /// </summary>
    public int Def { get; private set; }

    /// <summary>
    /// 攻撃タイプ.
    /// </summary>
    public uint AtkType { get; private set; }

    /// <summary>
    /// Slash02 and Slash03 take 2 and 3 by following Slash01. The blocks span 1 to 10, 11 to 20 and
    /// 21 to 30, but the constructor accepts only the members listed in its allowed array.
    /// </summary>
    public enum eAtkType
    {
        // 斬撃
        Slash01		= 1,
        Slash02		,
        Slash03		,
        Slash10		= 10,

        // 打撃
        Claw01		= 11	,
        Claw10		= 20	,

        // 魔法
        Strike01	= 21	,
        Strike10	= 30
    }

    /// <summary>
    /// 進化タイプ.
    /// </summary>
    public int EvolutionType { get; private set; }

    /// <summary>
    /// イラストレータ.
    /// </summary>
    public string Illustrator { get; private set; }

    /// <summary>
    /// カードの星の色.
    /// </summary>
    public eCardRareColor CardRareColor { get; private set; }

    /// <summary>
    /// Resolves a file name under the card folder, so mst_card becomes card/mst_card.
    /// </summary>
    protected override string makeFullPath(string fileName)
    {
        return ("card/" + fileName);
    }
    protected override bool onParse(string json)
    {
        // MiniJSON returns a List<object> for a top-level JSON array. For any other top-level
        // value the as-cast gives null, and the Count read below throws.
        List<object> dataList = Json.Deserialize(json) as List<object>;
        for (int i = 0; i < dataList.Count; ++i)
        {
            object valDic = dataList[i];

            MasterCardData dat = new MasterCardData(valDic);
            // Entries are keyed by the decimal CardId text, so card 1001 is stored under "1001",
            // and a lookup must use that same text form.
            m_Dic.Add(dat.CardId.ToString(), dat);
        }

        return (true);
    }

    /// <summary>
    /// 指定キャラが持つカード配列を返します.
    /// </summary>
    public static List<MasterCardData> GetCharaCardList(uint _charaId)
    {
        // Builds a new list of this character's cards in ascending CardId order, and returns an
        // empty list when none match.
        List<MasterCardData> _list = new List<MasterCardData>();
        // Copies the dictionary's values into a new list so the filter runs over a snapshot.
        // s_Instance must already exist, or this line throws.
        var values = new List<MasterCardData>(s_Instance.m_Dic.Values);
        // まずは要素を絞る
        for (int i = 0; i < values.Count; ++i)
        {
            if (values[i].CharaId == _charaId)
            {
                _list.Add(values[i]);
            }
        }
        // カードID順にソート
        _list.Sort((a, b) => (int)(a.CardId - b.CardId));
        // The uint difference in the sort above wraps before the int cast. CardId 3 against 5
        // gives 4294967294, which casts to -2, so 3 sorts first.
        return _list;
    }

    /// <summary>
    /// カードの簡素名＋カードの名前を返します
    /// </summary>
    /// <returns></returns>
    public string GetFullName()
    {
        // A null or empty nickname yields CardName alone. Otherwise the nickname goes in brackets
        // in front, so nickname A1 and name Foo give [A1]Foo.
        if (string.IsNullOrEmpty(CardNickName))
        {
            return CardName;
        }
        return string.Format("[{0}]{1}", CardNickName, CardName);
    }

}
