// Stand-in for Unity's Vector3 and Quaternion: the members the game's scripts call, with their real math.
using System;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;
		public Vector3 ( float x, float y, float z )
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
		public static Vector3 zero => new Vector3 ( );
		public static Vector3 forward => new Vector3 (0, 0, 1);
		public float magnitude => MathF.Sqrt (x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
		public static Vector3 operator + ( Vector3 a, Vector3 b ) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - ( Vector3 a, Vector3 b ) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * ( Vector3 a, float d ) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public static Vector3 operator / ( Vector3 a, float d ) => a * ( 1 / d );
		public static float Distance ( Vector3 a, Vector3 b ) => ( a - b ).magnitude;
		public static Vector3 MoveTowards ( Vector3 current, Vector3 target, float maxDistanceDelta )
		{
			Vector3 d = target - current;
			return d.magnitude <= maxDistanceDelta ? target : current + d.normalized * maxDistanceDelta;
		}
		public override string ToString ( ) => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion ( float x, float y, float z, float w )
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}
		public static Quaternion identity => new Quaternion (0, 0, 0, 1);
		public static Quaternion operator * ( Quaternion a, Quaternion b ) => new Quaternion (
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		public static Vector3 operator * ( Quaternion q, Vector3 v )
		{
			Quaternion r = q * new Quaternion (v.x, v.y, v.z, 0) * Inverse (q);
			return new Vector3 (r.x, r.y, r.z);
		}
		public static Quaternion Inverse ( Quaternion q ) => new Quaternion (-q.x, -q.y, -q.z, q.w);
		static Quaternion AngleAxis ( float degrees, float x, float y, float z )
		{
			float half = degrees * MathF.PI / 360;
			return new Quaternion (x * MathF.Sin (half), y * MathF.Sin (half), z * MathF.Sin (half), MathF.Cos (half));
		}
		// Unity's order: around z, then x, then y.
		public static Quaternion Euler ( float x, float y, float z ) => AngleAxis (y, 0, 1, 0) * AngleAxis (x, 1, 0, 0) * AngleAxis (z, 0, 0, 1);
		public Vector3 eulerAngles
		{
			get
			{
				static float Degrees ( float radians ) => ( radians * 180 / MathF.PI + 360 ) % 360;
				return new Vector3 (Degrees (MathF.Asin (Math.Clamp (2 * ( w * x - y * z ), -1, 1))),
					Degrees (MathF.Atan2 (2 * ( x * z + w * y ), 1 - 2 * ( x * x + y * y ))),
					Degrees (MathF.Atan2 (2 * ( x * y + w * z ), 1 - 2 * ( x * x + z * z ))));
			}
		}
		public static Quaternion RotateTowards ( Quaternion from, Quaternion to, float maxDegreesDelta )
		{
			float dot = from.x * to.x + from.y * to.y + from.z * to.z + from.w * to.w;
			float angle = MathF.Acos (MathF.Min (MathF.Abs (dot), 1)) * 360 / MathF.PI;
			if ( angle <= maxDegreesDelta )
				return to;
			// Along the shorter arc, the fraction maxDegreesDelta / angle of the way.
			float sign = dot < 0 ? -1 : 1, arc = MathF.Acos (MathF.Abs (dot)), t = maxDegreesDelta / angle;
			float a = MathF.Sin (( 1 - t ) * arc) / MathF.Sin (arc), b = sign * MathF.Sin (t * arc) / MathF.Sin (arc);
			return new Quaternion (a * from.x + b * to.x, a * from.y + b * to.y, a * from.z + b * to.z, a * from.w + b * to.w);
		}
	}
}
