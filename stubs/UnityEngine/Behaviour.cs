// Stand-in for the Unity engine: Behaviour, a component that can be enabled and disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool mEnabled = true;
		// OnEnable was called and OnDisable not yet.
		internal bool mEnabledCalled;

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value) return;
				mEnabled = value;
				if (mGameObject != null && mGameObject.isLive && mAwoken)
				{
					if (value) PlayerLoop.Enable(this);
					else PlayerLoop.Disable(this);
				}
			}
		}
	}
}
