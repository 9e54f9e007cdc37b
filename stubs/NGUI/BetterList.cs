// Replaces NGUI: BetterList, a growable list with a public size.
using System.Collections.Generic;

public class BetterList<T>
{
	List<T> mList = new List<T>();

	public int size { get { return mList.Count; } }

	public T this[int i] { get { return mList[i]; } set { mList[i] = value; } }

	public void Add(T item) { mList.Add(item); }

	public void Clear() { mList.Clear(); }
}
