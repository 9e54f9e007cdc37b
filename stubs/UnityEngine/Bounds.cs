// Stand-in for the Unity engine: Bounds, an axis-aligned box value.
namespace UnityEngine
{
	public struct Bounds
	{
		Vector3 mMin;
		Vector3 mMax;

		public Bounds(Vector3 center, Vector3 size)
		{
			mMin = center - size * 0.5f;
			mMax = center + size * 0.5f;
		}

		public Vector3 size { get { return mMax - mMin; } }
		public Vector3 min { get { return mMin; } set { mMin = value; } }
		public Vector3 max { get { return mMax; } set { mMax = value; } }

		public void Encapsulate(Vector3 point)
		{
			mMin = Vector3.Min(mMin, point);
			mMax = Vector3.Max(mMax, point);
		}

		public override string ToString() { return string.Format("Center: {0}, Extents: {1}", (mMin + mMax) * 0.5f, (mMax - mMin) * 0.5f); }
	}
}
