// Stands in for UnityEngine.Quaternion: a rotation, computed for real (Unity's Z, X, Y Euler order, degrees).
using System;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 vAxis = axis.normalized;
			float fHalf = angle * Mathf.Deg2Rad * 0.5f;
			float fSin = (float)Math.Sin(fHalf);
			return new Quaternion(vAxis.x * fSin, vAxis.y * fSin, vAxis.z * fSin, (float)Math.Cos(fHalf));
		}

		// Rotates about z, then x, then y, as Unity does.
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		// Angles in degrees, each 0 to 360, that Euler turns back into this rotation.
		public Vector3 eulerAngles
		{
			get
			{
				Quaternion q = Normalized(this);
				double m02 = 2.0 * ((double)q.x * q.z + (double)q.w * q.y);
				double m10 = 2.0 * ((double)q.x * q.y + (double)q.w * q.z);
				double m11 = 1.0 - 2.0 * ((double)q.x * q.x + (double)q.z * q.z);
				double m12 = 2.0 * ((double)q.y * q.z - (double)q.w * q.x);
				double m22 = 1.0 - 2.0 * ((double)q.x * q.x + (double)q.y * q.y);
				double dCosX = Math.Sqrt(m02 * m02 + m22 * m22);
				double dX = Math.Atan2(-m12, dCosX);
				double dY;
				double dZ;
				if (dCosX > 1E-06)
				{
					dY = Math.Atan2(m02, m22);
					dZ = Math.Atan2(m10, m11);
				}
				else
				{
					// Looking straight up or down: y and z turn about the same axis, z is taken as 0.
					double m00 = 1.0 - 2.0 * ((double)q.y * q.y + (double)q.z * q.z);
					double m20 = 2.0 * ((double)q.x * q.z - (double)q.w * q.y);
					dY = Math.Atan2(-m20, m00);
					dZ = 0.0;
				}
				return new Vector3(Wrap360(dX), Wrap360(dY), Wrap360(dZ));
			}
			set
			{
				this = Euler(value);
			}
		}

		public static Quaternion LookRotation(Vector3 forward)
		{
			return LookRotation(forward, Vector3.up);
		}

		// The rotation whose z axis is forward and whose y axis leans toward up; identity for a zero forward.
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 vZ = forward.normalized;
			// A zero forward returns identity silently here; Unity also logs that the look
			// rotation viewing vector is zero.
			if (vZ == Vector3.zero)
			{
				return identity;
			}
			Vector3 vX = Vector3.Cross(upwards, vZ);
			if (vX.sqrMagnitude < 1E-10f)
			{
				vX = Vector3.right - vZ * Vector3.Dot(Vector3.right, vZ);
			}
			vX.Normalize();
			Vector3 vY = Vector3.Cross(vZ, vX);
			return FromAxes(vX, vY, vZ);
		}

		public static Quaternion Inverse(Quaternion q)
		{
			float fNorm = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			if (fNorm < 1E-20f)
			{
				return identity;
			}
			return new Quaternion(-q.x / fNorm, -q.y / fNorm, -q.z / fNorm, q.w / fNorm);
		}

		private static float Dot(Quaternion a, Quaternion b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			float fDot = Dot(a, b);
			if (fDot < 0f)
			{
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
				fDot = -fDot;
			}
			float fA;
			float fB;
			if (fDot > 0.9995f)
			{
				fA = 1f - t;
				fB = t;
			}
			else
			{
				float fTheta = (float)Math.Acos(fDot);
				float fSin = (float)Math.Sin(fTheta);
				fA = (float)Math.Sin((1f - t) * fTheta) / fSin;
				fB = (float)Math.Sin(t * fTheta) / fSin;
			}
			return Normalized(new Quaternion(a.x * fA + b.x * fB, a.y * fA + b.y * fB, a.z * fA + b.z * fB, a.w * fA + b.w * fB));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 vAxis = new Vector3(q.x, q.y, q.z);
			Vector3 vT = Vector3.Cross(vAxis, v) * 2f;
			return v + vT * q.w + Vector3.Cross(vAxis, vT);
		}

		public override bool Equals(object other)
		{
			if (!(other is Quaternion))
			{
				return false;
			}
			Quaternion q = (Quaternion)other;
			return x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
		}

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}

		private static Quaternion Normalized(Quaternion q)
		{
			float fLength = (float)Math.Sqrt(Dot(q, q));
			if (fLength < 1E-10f)
			{
				return identity;
			}
			return new Quaternion(q.x / fLength, q.y / fLength, q.z / fLength, q.w / fLength);
		}

		// Radians to degrees in [0, 360).
		private static float Wrap360(double dRadian)
		{
			float fDegree = (float)(dRadian * 180.0 / Math.PI) % 360f;
			if (fDegree < 0f)
			{
				fDegree += 360f;
			}
			// A value like -0.00001 wraps to exactly 360, and -0 prints as "-0"; Unity reports 0 for both.
			return fDegree >= 360f ? 0f : fDegree + 0f;
		}

		// The rotation that turns the unit axes into the orthonormal axes x, y, z.
		private static Quaternion FromAxes(Vector3 vX, Vector3 vY, Vector3 vZ)
		{
			float m00 = vX.x, m01 = vY.x, m02 = vZ.x;
			float m10 = vX.y, m11 = vY.y, m12 = vZ.y;
			float m20 = vX.z, m21 = vY.z, m22 = vZ.z;
			float fTrace = m00 + m11 + m22;
			float fS;
			if (fTrace > 0f)
			{
				fS = (float)Math.Sqrt(fTrace + 1f) * 2f;
				return new Quaternion((m21 - m12) / fS, (m02 - m20) / fS, (m10 - m01) / fS, 0.25f * fS);
			}
			if (m00 > m11 && m00 > m22)
			{
				fS = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
				return new Quaternion(0.25f * fS, (m01 + m10) / fS, (m02 + m20) / fS, (m21 - m12) / fS);
			}
			if (m11 > m22)
			{
				fS = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
				return new Quaternion((m01 + m10) / fS, 0.25f * fS, (m12 + m21) / fS, (m02 - m20) / fS);
			}
			fS = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
			return new Quaternion((m02 + m20) / fS, (m12 + m21) / fS, 0.25f * fS, (m10 - m01) / fS);
		}
	}
}
