// Replaces NGUI: UIPanel, the group of widgets that shares depth, alpha and a clipping rectangle.
using UnityEngine;

public class UIPanel : UIRect
{
	protected int mDepth = 0;
	protected float mAlpha = 1f;
	protected Vector4 mClipRange = Vector4.zero;
	protected Vector2 mClipOffset = Vector2.zero;

	public int depth { get { return mDepth; } set { mDepth = value; } }
	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	/// <summary>Clip rectangle: centre x, y and size z, w, before clipOffset.</summary>
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }

	/// <summary>The clip rectangle as it stands, offset included.</summary>
	internal Vector4 finalClipRegion
	{
		get { return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w); }
	}

	/// <summary>The clip area's corners in world space: bottom-left, top-left, top-right, bottom-right.</summary>
	public Vector3[] worldCorners
	{
		get
		{
			Vector4 clip = finalClipRegion;
			float hx = width * 0.5f, hy = height * 0.5f;
			Transform t = transform;
			return new Vector3[] {
				t.TransformPoint(new Vector3(clip.x - hx, clip.y - hy)),
				t.TransformPoint(new Vector3(clip.x - hx, clip.y + hy)),
				t.TransformPoint(new Vector3(clip.x + hx, clip.y + hy)),
				t.TransformPoint(new Vector3(clip.x + hx, clip.y - hy)) };
		}
	}

	public float width { get { return mClipRange.z > 0f ? mClipRange.z : Screen.width; } }
	public float height { get { return mClipRange.w > 0f ? mClipRange.w : Screen.height; } }

	public GameObject cachedGameObject { get { return gameObject; } }
}
