using UnityEngine;

/// <summary>
/// Draggable slot that trades places with the slot it is dropped on; any other drop sends it back
/// to where the drag started.
/// </summary>
public class ExchangeDragDropItem : UIDragDropItem
{
	private Vector3 mStartPosition;

	protected override void OnDragDropStart()
	{
		mStartPosition = transform.localPosition;
		base.OnDragDropStart();
	}

	protected override void OnDragDropRelease(GameObject surface)
	{
		if (mCollider != null)
		{
			mCollider.enabled = true;
		}
		ExchangeDragDropItem other = surface != null ? surface.GetComponent<ExchangeDragDropItem>() : null;
		if (other != null && other != this)
		{
			// The other slot moves to this one's start and this one takes the other's place.
			TweenPosition.Begin(gameObject, 0.2f, other.transform.localPosition);
			TweenPosition.Begin(other.gameObject, 0.2f, mStartPosition);
			return;
		}
		TweenPosition.Begin(gameObject, 0.2f, mStartPosition);
	}
}
