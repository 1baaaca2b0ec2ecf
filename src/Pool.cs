/*
 * Keeps a growable list of reusable items. The constructor creates stock items through the add
 * callback. Get returns the first item the usability callback accepts; when none does, it creates,
 * appends and returns a new item without testing it.
 */
using System;

public class Pool<T> : System.Collections.ObjectModel.Collection<T>
{
    /// <summary>追加時コールバック</summary>
    System.Func<T> m_OnAdd;
    /// <summary>利用可能判定コールバック</summary>
    System.Func<T, bool> m_OnJudgeUsable;


    /// <summary>プール追加</summary>
    public Pool(Func<T> onAdd, Func<T, bool> onJudgeUsable, int stock)
    {
        m_OnAdd = onAdd;
        m_OnJudgeUsable = onJudgeUsable;

        AddStock(stock);
    }


    /// <summary>コールバックにより要素の作成/追加</summary>
    private T Add()
    {
        var element = m_OnAdd();
        base.Add(element);
        return element;
    }


    /// <summary>ストック分追加</summary>
    public void AddStock(int num)
    {
        for (int i = 0; i < num; i++)
        {
            Add();
        }
    }


    /// <summary>利用可能な要素の取得、無ければ追加</summary>
    public T Get()
    {
        // The scan is linear in the pool size.
        for (int i = 0; i < Count; i++)
        {
            if (m_OnJudgeUsable(this[i]))
                return this[i];
        }
        return Add();
    }
}
