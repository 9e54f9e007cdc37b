// Replaces NGUI: UIDragScrollView, passes drags on its node to the scroll view it belongs to.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	protected UIScrollView mScroll;

	/// <summary>The scroll view to move; the nearest one above this node unless set.</summary>
	public UIScrollView scrollView
	{
		get
		{
			if (mScroll == null) mScroll = NGUITools.FindInParents<UIScrollView>(gameObject);
			return mScroll;
		}
		set { mScroll = value; }
	}

	protected virtual void OnDrag(Vector2 delta)
	{
		if (enabled && scrollView != null) scrollView.MoveRelative(new Vector3(delta.x, delta.y, 0f));
	}
}
