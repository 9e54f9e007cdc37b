// Replaces NGUI: UIScrollView, moves its content under the clipping of its panel.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }

	/// <summary>The directions the content moves in.</summary>
	public Movement movement = Movement.Horizontal;
	/// <summary>The point of the content that ResetPosition lines up with the same point of the clip area.</summary>
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;

	protected Transform mTrans;
	protected UIPanel mPanel;
	protected Bounds mBounds;
	protected bool mCalculatedBounds = false;

	/// <summary>The panel on the same node, which a scroll view always has.</summary>
	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			if (mPanel == null) mPanel = gameObject.AddComponent<UIPanel>();
			return mPanel;
		}
	}

	/// <summary>The content's box in the scroll view's own space, kept until InvalidateBounds.</summary>
	public virtual Bounds bounds
	{
		get
		{
			if (!mCalculatedBounds)
			{
				mCalculatedBounds = true;
				mTrans = transform;
				mBounds = NGUIMath.CalculateRelativeWidgetBounds(mTrans, mTrans);
			}
			return mBounds;
		}
	}

	public void InvalidateBounds() { mCalculatedBounds = false; }

	/// <summary>Moves the content by the offset; the clip area stays where it is on screen.</summary>
	public virtual void MoveRelative(Vector3 relative)
	{
		mTrans = transform;
		mTrans.localPosition += relative;
		Vector2 co = panel.clipOffset;
		co.x -= relative.x;
		co.y -= relative.y;
		panel.clipOffset = co;
	}

	/// <summary>
	/// Scrolls so that the point x (0 left .. 1 right), y (0 top .. 1 bottom) of the content
	/// lines up with the same point of the clip area, along the directions of movement.
	/// An axis the panel does not clip stays.
	/// </summary>
	public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		Bounds b = bounds;
		Vector4 clip = panel.finalClipRegion;
		float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
		float ox = clip.z > 0f && movement != Movement.Vertical ? Mathf.Lerp(b.min.x + hx, b.max.x - hx, x) : clip.x;
		float oy = clip.w > 0f && movement != Movement.Horizontal ? Mathf.Lerp(b.max.y - hy, b.min.y + hy, y) : clip.y;
		MoveRelative(new Vector3(clip.x - ox, clip.y - oy, 0f));
	}

	/// <summary>Recomputes the content's bounds and lines its contentPivot up with the clip area.</summary>
	public void ResetPosition()
	{
		InvalidateBounds();
		Vector2 po = NGUIMath.GetPivotOffset(contentPivot);
		SetDragAmount(po.x, 1f - po.y, false);
	}
}
