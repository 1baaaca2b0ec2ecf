/*
 * Holds a deck: its name, total power, the master card IDs it uses, and its user cards. Unlike
 * most classes here, the object constructor calls Init right after the base constructor, so
 * constructing with data is enough to parse it. Null elements in "mstCardIDs" become 0 in
 * masterCardIDs, which keeps positions aligned with the source list. A null list leaves
 * masterCardIDs empty.
 */
using System;
using System.Collections.Generic;

public class Data_CardDeck : DataBase
{
    public Data_CardDeck(object obj)
        : base(obj)
    {
        Init(obj);
    }

    public Data_CardDeck() { }

    /// <summary>
    /// デッキ名
    /// </summary>
    public string deckName { get; private set; }

    /// <summary>
    /// トータル戦闘力
    /// </summary>
    public System.UInt32 totalPower { get; private set; }

    /// <summary>
    /// デッキに使われているカード群マスターID
    /// </summary>
    public System.Collections.Generic.List<uint> masterCardIDs { get; private set; }

    /// <summary>
    /// デッキに使われているユーザーカードID群
    /// </summary>
    public System.Collections.Generic.List<Data_CardParam> userCardList { get; private set; }

    public override void Init(object obj)
    {
        base.Init(obj);

        deckName = this.getValue<string>("deckName");
        totalPower = this.getValue<System.UInt32>("totalPower");
        System.Collections.Generic.List<object> mstCardIDs = this.getValue<System.Collections.Generic.List<object>>("mstCardIDs");
        // Created before the null check, so masterCardIDs is never null after Init.
        masterCardIDs = new System.Collections.Generic.List<uint>();
        if (mstCardIDs != null)
        {
            for (int i = 0; i < mstCardIDs.Count; i++)
            {
                if (mstCardIDs[i] != null)
                {
                    masterCardIDs.Add(System.UInt32.Parse(mstCardIDs[i].ToString()));
                }
                else
                {
                    // 0 stands in for an empty slot. For example, [101, null, 205] becomes [101,
                    // 0, 205], keeping the third card at index 2.
                    masterCardIDs.Add(0);
                }
            }
        }
        // Each user card is parsed as a Data_CardParam, carrying full stats rather than only an
        // ID.
        userCardList = this.CreateList<Data_CardParam>("userCardList");
    }

}
