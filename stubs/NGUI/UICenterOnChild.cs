// Replaces NGUI: UICenterOnChild, springs the scroll view so that one of this node's children sits at the centre of its clip area.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public SpringPanel.OnFinished onFinished;
	public OnCenterCallback onCenter;

	protected GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	protected virtual void Start() { Recenter(); }

	/// <summary>Centres on the active child nearest to the centre of the clip area.</summary>
	public void Recenter()
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		Vector3 center = sv != null ? PanelCenter(sv.panel) : transform.position;
		Transform closest = null;
		float min = float.MaxValue;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			float d = (t.position - center).sqrMagnitude;
			if (d < min) { min = d; closest = t; }
		}
		if (closest != null) CenterOn(closest);
	}

	public void CenterOn(Transform target)
	{
		if (target == null) return;
		mCenteredObject = target.gameObject;
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (sv != null)
		{
			Transform pt = sv.panel.transform;
			Vector3 offset = pt.InverseTransformPoint(target.position) - pt.InverseTransformPoint(PanelCenter(sv.panel));
			// Only in the directions the scroll view moves.
			if (sv.movement == UIScrollView.Movement.Horizontal) offset.y = 0f;
			else if (sv.movement == UIScrollView.Movement.Vertical) offset.x = 0f;
			offset.z = 0f;
			// The spring calls the onFinished that the centring has when it ends, so a handler added
			// while it runs (the guide's, after the click that started it) hears its end.
			SpringPanel.Begin(pt.gameObject, pt.localPosition - offset, 8f).onFinished = () => { if (onFinished != null) onFinished(); };
		}
		if (onCenter != null) onCenter(mCenteredObject);
		// Without a scroll view to move, the centring is done at once.
		if (sv == null && onFinished != null) onFinished();
	}

	static Vector3 PanelCenter(UIPanel panel)
	{
		Vector4 clip = panel.finalClipRegion;
		return panel.transform.TransformPoint(new Vector3(clip.x, clip.y, 0f));
	}
}
