// Replaces NGUI: UIWrapContent, an endless row or column: children leaving the clip area move to its other end.
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
	/// <summary>go shows item realIndex (negative before the first, unbounded) from slot wrapIndex.</summary>
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public OnInitializeItem onInitializeItem;

	protected List<Transform> mChildren = new List<Transform>();
	protected bool mHorizontal = true;

	protected virtual void Start()
	{
		SortBasedOnScrollMovement();
	}

	protected virtual void Update()
	{
		WrapContent();
	}

	/// <summary>Takes the children in name order and lays them out one itemSize apart along the scroll view's direction.</summary>
	public void SortBasedOnScrollMovement()
	{
		mChildren.Clear();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (t.gameObject.activeSelf) mChildren.Add(t);
		}
		mChildren.Sort(UIGrid.SortByName);
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		mHorizontal = sv == null || sv.movement == UIScrollView.Movement.Horizontal;
		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(t, i);
		}
	}

	/// <summary>Moves each child that is more than half the row away from the clip centre to the other end.</summary>
	void WrapContent()
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (sv == null || mChildren.Count == 0) return;
		UIPanel panel = sv.panel;
		Vector4 clip = panel.finalClipRegion;
		Vector3 center = transform.InverseTransformPoint(panel.transform.TransformPoint(new Vector3(clip.x, clip.y, 0f)));
		float extents = itemSize * mChildren.Count * 0.5f;
		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			Vector3 pos = t.localPosition;
			float distance = mHorizontal ? pos.x - center.x : pos.y - center.y;
			if (distance >= -extents && distance <= extents) continue;
			float shift = distance < -extents ? extents * 2f : -extents * 2f;
			if (mHorizontal) pos.x += shift; else pos.y += shift;
			t.localPosition = pos;
			UpdateItem(t, i);
		}
	}

	protected void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem == null) return;
		int realIndex = mHorizontal ? Mathf.RoundToInt(item.localPosition.x / itemSize) : Mathf.RoundToInt(-item.localPosition.y / itemSize);
		onInitializeItem(item.gameObject, index, realIndex);
	}
}
