// Stand-in for the Unity engine: the 4x4 transform matrix behind Transform's world positions (column vectors, as Unity).
namespace UnityEngine
{
	/// <summary>
	/// This type is internal here, so game scripts cannot use it, unlike Unity's public Matrix4x4.
	/// </summary>
	internal struct Matrix4x4
	{
		/// <summary>
		/// A value made with new Matrix4x4() or default has no array, so reading it throws here,
		/// whereas Unity's default matrix is all zeros.
		/// </summary>
		float[] m;

		float this[int row, int column]
		{
			get { return m[row + column * 4]; }
			set { m[row + column * 4] = value; }
		}

		static Matrix4x4 Zero() { return new Matrix4x4 { m = new float[16] }; }

		internal static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 x = q * new Vector3(s.x, 0f, 0f);
			Vector3 y = q * new Vector3(0f, s.y, 0f);
			Vector3 z = q * new Vector3(0f, 0f, s.z);
			Matrix4x4 r = Zero();
			r[0, 0] = x.x; r[1, 0] = x.y; r[2, 0] = x.z;
			r[0, 1] = y.x; r[1, 1] = y.y; r[2, 1] = y.z;
			r[0, 2] = z.x; r[1, 2] = z.y; r[2, 2] = z.z;
			r[0, 3] = pos.x; r[1, 3] = pos.y; r[2, 3] = pos.z;
			r[3, 3] = 1f;
			return r;
		}

		internal Vector3 MultiplyPoint3x4(Vector3 v)
		{
			return new Vector3(
				this[0, 0] * v.x + this[0, 1] * v.y + this[0, 2] * v.z + this[0, 3],
				this[1, 0] * v.x + this[1, 1] * v.y + this[1, 2] * v.z + this[1, 3],
				this[2, 0] * v.x + this[2, 1] * v.y + this[2, 2] * v.z + this[2, 3]);
		}

		// The inverse of an affine matrix: the 3x3 part inverted, the translation taken back.
		internal Matrix4x4 inverse
		{
			get
			{
				float a = this[0, 0], b = this[0, 1], c = this[0, 2];
				float d = this[1, 0], e = this[1, 1], f = this[1, 2];
				float g = this[2, 0], h = this[2, 1], i = this[2, 2];
				float det = a * (e * i - f * h) - b * (d * i - f * g) + c * (d * h - e * g);
				Matrix4x4 r = Zero();
				if (det == 0f) return r;
				float k = 1f / det;
				r[0, 0] = (e * i - f * h) * k; r[0, 1] = (c * h - b * i) * k; r[0, 2] = (b * f - c * e) * k;
				r[1, 0] = (f * g - d * i) * k; r[1, 1] = (a * i - c * g) * k; r[1, 2] = (c * d - a * f) * k;
				r[2, 0] = (d * h - e * g) * k; r[2, 1] = (b * g - a * h) * k; r[2, 2] = (a * e - b * d) * k;
				Vector3 t = new Vector3(this[0, 3], this[1, 3], this[2, 3]);
				for (int row = 0; row < 3; row++)
				{
					r[row, 3] = -(r[row, 0] * t.x + r[row, 1] * t.y + r[row, 2] * t.z);
				}
				r[3, 3] = 1f;
				return r;
			}
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 r = Zero();
			for (int row = 0; row < 4; row++)
			{
				for (int col = 0; col < 4; col++)
				{
					r[row, col] = a[row, 0] * b[0, col] + a[row, 1] * b[1, col] + a[row, 2] * b[2, col] + a[row, 3] * b[3, col];
				}
			}
			return r;
		}
	}
}
