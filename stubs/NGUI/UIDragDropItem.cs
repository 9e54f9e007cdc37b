// Replaces NGUI: UIDragDropItem, an item that follows a drag and is released on whatever is under the touch.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	protected Collider mCollider;
	/// <summary>The parent the item had when the drag began.</summary>
	protected Transform mParent;

	protected virtual void OnDragStart()
	{
		if (enabled) OnDragDropStart();
	}

	protected virtual void OnDrag(Vector2 delta)
	{
		if (enabled) transform.localPosition += new Vector3(delta.x, delta.y, 0f);
	}

	protected virtual void OnDragEnd()
	{
		if (enabled) OnDragDropRelease(UICamera.hoveredObject);
	}

	/// <summary>The item leaves the touch path while dragged, so the touch reaches what lies below.</summary>
	protected virtual void OnDragDropStart()
	{
		mParent = transform.parent;
		mCollider = NGUITools.FindOwn<Collider>(gameObject);
		if (mCollider != null) mCollider.enabled = false;
	}

	protected virtual void OnDragDropRelease(GameObject surface)
	{
		if (mCollider != null) mCollider.enabled = true;
	}
}
