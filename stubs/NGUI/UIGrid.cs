// Replaces NGUI: UIGrid, places its active children in rows and columns of fixed cells.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public delegate void OnReposition();

	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	/// <summary>Cells per row (Horizontal) or per column (Vertical); 0 puts all in one line.</summary>
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	/// <summary>Which point of the whole grid sits at the grid node's origin.</summary>
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public OnReposition onReposition;
	/// <summary>Set to lay out the children at the next Update.</summary>
	public bool repositionNow = false;

	public static int SortByName(Transform a, Transform b) { return string.Compare(a.name, b.name); }
	public static int SortHorizontal(Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); }
	public static int SortVertical(Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); }

	protected virtual void Start() { Reposition(); }

	protected virtual void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	/// <summary>The active children in order.</summary>
	public List<Transform> GetChildList()
	{
		Transform myTrans = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (t.gameObject.activeSelf) list.Add(t);
		}
		return list;
	}

	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return index < list.Count ? list[index] : null;
	}

	/// <summary>
	/// Lays the other children out without this one; the child stays under the grid, so that
	/// GetChildList and GetChild keep their order while a caller removes and destroys them in turn.
	/// </summary>
	public bool RemoveChild(Transform t)
	{
		List<Transform> list = GetChildList();
		if (!list.Remove(t)) return false;
		Place(list);
		return true;
	}

	public void Reposition()
	{
		Place(GetChildList());
		if (onReposition != null) onReposition();
	}

	// Item i takes place i % perLine in line i / perLine; lines are rows going down (Horizontal) or
	// columns going right (Vertical). The pivot's point of the cells' centres goes to the origin.
	void Place(List<Transform> list)
	{
		int perLine = maxPerLine > 0 ? maxPerLine : Mathf.Max(1, list.Count);
		int places = Mathf.Min(list.Count, perLine), lines = (list.Count + perLine - 1) / perLine;
		bool rows = arrangement == Arrangement.Horizontal;
		Vector2 po = NGUIMath.GetPivotOffset(pivot);
		float ox = ((rows ? places : lines) - 1) * cellWidth * po.x;
		float oy = ((rows ? lines : places) - 1) * cellHeight * (1f - po.y);
		for (int i = 0; i < list.Count; ++i)
		{
			int line = i / perLine, place = i % perLine;
			float z = list[i].localPosition.z;
			list[i].localPosition = new Vector3((rows ? place : line) * cellWidth - ox, oy - (rows ? line : place) * cellHeight, z);
		}
	}
}
