// Replaces NGUI: UIWidget, the base of every element on screen (size, depth, colour, pivot); draws nothing.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	protected int mWidth = 100;
	protected int mHeight = 100;
	protected int mDepth = 0;
	protected Color mColor = Color.white;
	protected Pivot mPivot = Pivot.Center;

	public virtual int width { get { return mWidth; } set { mWidth = Mathf.Max(0, value); } }
	public virtual int height { get { return mHeight; } set { mHeight = Mathf.Max(0, value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }

	/// <summary>Offset of the pivot inside the rectangle: (0,0) bottom-left to (1,1) top-right.</summary>
	internal Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }

	/// <summary>The four corners in local space: bottom-left, top-left, top-right, bottom-right.</summary>
	internal Vector3[] localCorners
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * mWidth, y0 = -po.y * mHeight;
			float x1 = x0 + mWidth, y1 = y0 + mHeight;
			return new Vector3[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
		}
	}

	/// <summary>Snaps the position to whole units; widgets with content of their own size take that size.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		pos.z = Mathf.Round(pos.z);
		transform.localPosition = pos;
	}
}
