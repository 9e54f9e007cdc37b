/// <summary>
/// Batches invalidations. Invalidate records a named flag and enables the component. The first
/// Update after Start then calls CommitData once, clears the flags and disables the component.
/// Because the flags are cleared after CommitData, a subclass can call IsInvalid during the commit
/// to see what changed.
/// </summary>
public class UIVlidateBehaviour : UnityEngine.MonoBehaviour {

	protected bool mIsStart;

	protected bool mInvalidate;

	protected System.Collections.Generic.Dictionary<string, bool> mValidateMap = new System.Collections.Generic.Dictionary<string, bool>();

	protected virtual void Start()
	{
		mIsStart = true;
		if (mInvalidate) {
			Validate();
		}
	}

	protected virtual void Update()
	{
		Validate();
	}

	protected virtual void CommitData()
	{
	}

	public bool IsInvalid(string name)
	{
		return mValidateMap.ContainsKey(name);
	}

	public void Invalidate(string name)
	{
		mValidateMap[name] = true;
		mInvalidate = true;
		enabled = true;
	}

	public void Validate()
	{
		if (mIsStart && mInvalidate) {
			mInvalidate = false;
			enabled = false;
			CommitData();
			mValidateMap.Clear();
		}
	}
}
