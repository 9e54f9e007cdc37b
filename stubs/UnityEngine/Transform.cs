// Stand-in for the Unity engine: Transform, a node's position, rotation, scale, parent and children.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform mParent;
		internal List<Transform> mChildren = new List<Transform>();
		Vector3 mLocalPosition = Vector3.zero;
		Quaternion mLocalRotation = Quaternion.identity;
		Vector3 mLocalScale = Vector3.one;
		// The euler angles last set, returned while the rotation is unchanged (as the editor does).
		Vector3 mEulerHint;
		bool mHasEulerHint;

		internal Transform() { }

		public Vector3 localPosition
		{
			get { return mLocalPosition; }
			set { mLocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return mLocalRotation; }
			set { mLocalRotation = value; mHasEulerHint = false; }
		}

		public Vector3 localScale
		{
			get { return mLocalScale; }
			set { mLocalScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return mHasEulerHint ? mEulerHint : mLocalRotation.eulerAngles; }
			set
			{
				localRotation = Quaternion.Euler(value);
				mEulerHint = value;
				mHasEulerHint = true;
			}
		}

		public Vector3 position
		{
			get { return mParent == null ? mLocalPosition : mParent.localToWorldMatrix.MultiplyPoint3x4(mLocalPosition); }
			set { localPosition = mParent == null ? value : mParent.localToWorldMatrix.inverse.MultiplyPoint3x4(value); }
		}

		internal Quaternion rotation
		{
			get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
			set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}

		Vector3 lossyScale
		{
			get
			{
				if (mParent == null) return mLocalScale;
				Vector3 p = mParent.lossyScale;
				return new Vector3(p.x * mLocalScale.x, p.y * mLocalScale.y, p.z * mLocalScale.z);
			}
		}

		Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(mLocalPosition, mLocalRotation, mLocalScale);
				return mParent == null ? local : mParent.localToWorldMatrix * local;
			}
		}

		public Vector3 TransformPoint(Vector3 position) { return localToWorldMatrix.MultiplyPoint3x4(position); }
		public Vector3 InverseTransformPoint(Vector3 position) { return localToWorldMatrix.inverse.MultiplyPoint3x4(position); }

		// Setting the parent keeps the world position, rotation and scale, as Unity does.
		public Transform parent
		{
			get { return mParent; }
			set { SetParent(value, true); }
		}

		internal void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == mParent) return;
			for (Transform p = parent; p != null; p = p.mParent)
			{
				if (p == this) return;
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			bool was = mGameObject.isLive;
			if (mParent != null) mParent.mChildren.Remove(this);
			mParent = parent;
			if (parent != null) parent.mChildren.Add(this);
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
				localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
			}
			if (was != mGameObject.isLive) PlayerLoop.Propagate(mGameObject, !was);
		}

		static float Divide(float a, float b) { return b == 0f ? a : a / b; }

		internal Transform root
		{
			get
			{
				Transform t = this;
				while (t.mParent != null) t = t.mParent;
				return t;
			}
		}

		public int childCount { get { return mChildren.Count; } }

		public Transform GetChild(int index) { return mChildren[index]; }

		// Finds a descendant by a slash path; on a placeholder node the missing nodes are made.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform child in t.mChildren)
				{
					if (child.mGameObject.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
				{
					if (!t.mGameObject.mPlaceholder || (t.mGameObject.mAbsent != null && t.mGameObject.mAbsent.Contains(part))) return null;
					next = Placeholders.MakeNode(t, part).mTransform;
				}
				t = next;
			}
			return t;
		}
	}
}
