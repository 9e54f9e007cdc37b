// Replaces NGUI: UIToggle, an on/off switch; toggles of one group keep a single one on.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	static List<UIToggle> mList = new List<UIToggle>();

	/// <summary>The toggle whose onChange list is running.</summary>
	public static UIToggle current;

	/// <summary>Toggles with the same non-zero group switch each other off.</summary>
	public int group = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	protected bool mIsActive = false;
	protected bool mStarted = false;

	/// <summary>
	/// Set before Start, the value is kept and announced at Start. In a group a toggle
	/// goes off only when another one of the group goes on.
	/// </summary>
	public bool value
	{
		get { return mIsActive; }
		set
		{
			if (!value && group != 0 && mStarted) return;
			Set(value);
		}
	}

	protected virtual void OnEnable() { if (!mList.Contains(this)) mList.Add(this); }

	protected virtual void OnDisable() { mList.Remove(this); }

	protected virtual void Start()
	{
		if (mStarted) return;
		mStarted = true;
		Notify();
	}

	protected virtual void OnClick()
	{
		if (enabled) value = !value;
	}

	protected void Set(bool state)
	{
		if (state == mIsActive) return;
		// A toggle of a prefab (not enabled in the scene) switches no live toggle off.
		if (state && group != 0 && mList.Contains(this))
		{
			for (int i = 0; i < mList.Count; ++i)
			{
				UIToggle t = mList[i];
				if (t != this && t.group == group && t.mIsActive) t.Set(false);
			}
		}
		mIsActive = state;
		if (mStarted) Notify();
	}

	protected void Notify()
	{
		UIToggle prev = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = prev;
	}
}
