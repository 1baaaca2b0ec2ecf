/*
 * Holds one unit skill in a battle: its master ID and the integer list read from "position". Init
 * converts each boxed element to text and parses it with Int32.Parse. Any numeric element type is
 * therefore accepted, but an element whose text is not an integer throws FormatException.
 */
using System;
using System.Collections.Generic;

public class Data_BattleUnitSkillDataList : DataBase
{
    public Data_BattleUnitSkillDataList(object obj)
        : base(obj)
	{
	}

	public Data_BattleUnitSkillDataList()
	{
	}

    /// <summary>
    /// mastarID
    /// </summary>
    public System.UInt32 mst_unit_skill_id { get; set; }

    /// <summary>
    /// position
    /// </summary>
    public System.Collections.Generic.List<System.Int32> position { get; set; }

    public override void Init(object obj)
    {
        base.Init(obj);

        mst_unit_skill_id = this.getValue<System.UInt32>("mst_unit_skill_id");
        position = new System.Collections.Generic.List<System.Int32>();
        var position_val = this.getValue<System.Collections.Generic.List<object>>("position");
        foreach (var pos in position_val)
        {
            // For example, a boxed long 3 becomes "3" and then the int 3.
            position.Add(System.Int32.Parse(pos.ToString()));
        }
    }
}
