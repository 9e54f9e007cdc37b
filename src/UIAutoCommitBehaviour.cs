/*
 * Defers CommitData until Start: InvalidNow before Start only marks the data dirty, and Start then
 * commits it and fires onValidate; after Start, InvalidNow commits at once without firing
 * onValidate.
 */
using UnityEngine;

public class UIAutoCommitBehaviour : MonoBehaviour
{
	public VoidEventHandler onValidate;

	protected bool mIsStart = false;
	protected bool mInvalidate = false; 

	protected virtual void Start()
	{
		mIsStart = true;
		enabled = false;
		Validate();
	}

	protected virtual void CommitData()
	{
	}

	public virtual void Validate()
	{
		if (mInvalidate)
		{
			mInvalidate = false;
			CommitData();
			if (onValidate != null)
			{
				onValidate();
			}
		}
	}

	public virtual void InvalidNow()
	{
		if (mIsStart)
		{
			CommitData();
		}
		else
		{
			mInvalidate = true;
		}
	}
}
