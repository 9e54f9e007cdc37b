using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The list that models hand to screens as a DataProvider. Each change is reported through
/// onChange, so the list that shows it stays in step: "add", "insert" and "remove" with the index,
/// "clear", "sort" and "reverse" with null, "update" with the changed item.
/// </summary>
public class ListCollection : ArrayList
{
    public event TypeEventHandler onChange;

    public ListCollection()
    {
    }

    public ListCollection(ICollection collection) : base(collection)
    {
    }

    public override int Add(object value)
    {
        int index = base.Add(value);
        Change("add", index);
        return index;
    }

    public override void Insert(int index, object value)
    {
        base.Insert(index, value);
        Change("insert", index);
    }

    public override void Remove(object value)
    {
        int index = IndexOf(value);
        if (index >= 0)
        {
            RemoveAt(index);
        }
    }

    public override void RemoveAt(int index)
    {
        base.RemoveAt(index);
        Change("remove", index);
    }

    public override void Clear()
    {
        base.Clear();
        Change("clear", null);
    }

    public override void Sort(IComparer comparer)
    {
        base.Sort(comparer);
        Change("sort", null);
    }

    public void Sort(Comparison<object> comparison)
    {
        Sort(Comparer<object>.Create(comparison));
    }

    public override void Reverse()
    {
        base.Reverse();
        Change("reverse", null);
    }

    /// <summary>
    /// Tells the list that the item's fields changed, so its renderer shows them again.
    /// </summary>
    public void UpdateItem(object item)
    {
        Change("update", item);
    }

    private void Change(string type, object data)
    {
        if (onChange != null)
        {
            onChange(type, data);
        }
    }
}
