// Stands in for Unity's math types (Vector2, Vector3, Quaternion, Color, Mathf, Random):
// only the members that the game's scripts call, written from those calls.
using System;

namespace UnityEngine {
	public record struct Vector2(float x, float y) {
		public float magnitude => MathF.Sqrt(x * x + y * y);
		public void Normalize() { float m = magnitude; if (m > 0) { x /= m; y /= m; } }
		public static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;
		public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
	}

	/// <summary>
	/// == compares exactly here, as a record struct does, whereas Unity's Vector3 == counts vectors
	/// within a tiny distance of each other as equal.
	/// </summary>
	public record struct Vector3(float x, float y, float z) {
		public static Vector3 zero => new(0, 0, 0);
		public static Vector3 forward => new(0, 0, 1);
		public static Vector3 back => new(0, 0, -1);
		public static Vector3 left => new(-1, 0, 0);
		public static Vector3 right => new(1, 0, 0);
		public static Vector3 up => new(0, 1, 0);
		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float f) => new(a.x * f, a.y * f, a.z * f);
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
		public static Vector3 MoveTowards(Vector3 from, Vector3 to, float maxStep) {
			float d = Distance(from, to);
			return d <= maxStep ? to : from + (to - from) * (maxStep / d);
		}
		static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		internal static Vector3 Rotate(Quaternion q, Vector3 v) {
			var u = new Vector3(q.x, q.y, q.z);
			var t = Cross(u, v) * 2;
			return v + t * q.w + Cross(u, t);
		}
		public override string ToString() => FormattableString.Invariant($"({x:0.0}, {y:0.0}, {z:0.0})");
	}

	public record struct Quaternion(float x, float y, float z, float w) {
		public static Quaternion identity => new(0, 0, 0, 1);
		public static Quaternion operator *(Quaternion a, Quaternion b) => new(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		public static Vector3 operator *(Quaternion q, Vector3 v) => Vector3.Rotate(q, v);
		public static Quaternion Inverse(Quaternion q) => new(-q.x, -q.y, -q.z, q.w);
		public static Quaternion AngleAxis(float degrees, Vector3 axis) {
			float h = degrees * Mathf.Deg2Rad / 2, s = MathF.Sin(h) / axis.magnitude;
			return new(axis.x * s, axis.y * s, axis.z * s, MathF.Cos(h));
		}
		// Turns about z first, then x, then y.
		public static Quaternion Euler(float x, float y, float z) =>
			AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		public Vector3 eulerAngles => new(
			Degrees(MathF.Asin(Math.Clamp(-2 * (y * z - w * x), -1, 1))),
			Degrees(MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
			Degrees(MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));
		static float Degrees(float radians) => (radians * Mathf.Rad2Deg % 360 + 360) % 360;
	}

	public record struct Color(float r, float g, float b, float a) {
		public static Color red => new(1, 0, 0, 1);
		public static Color white => new(1, 1, 1, 1);
	}

	public record struct Color32(byte r, byte g, byte b, byte a) {
		public static implicit operator Color(Color32 c) => new(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
	}

	public struct Matrix4x4 { }

	public static class Mathf {
		public const float Rad2Deg = 180f / MathF.PI, Deg2Rad = MathF.PI / 180f;
		public static float Abs(float f) => MathF.Abs(f);
		public static float Acos(float f) => MathF.Acos(f);
		public static float Max(float a, float b) => MathF.Max(a, b);
		public static float Clamp01(float f) => Math.Clamp(f, 0, 1);
	}

	public static class Random {
		static readonly System.Random rnd = new();
		public static Vector3 insideUnitSphere {
			get {
				Vector3 v;
				do v = new((float)rnd.NextDouble() * 2 - 1, (float)rnd.NextDouble() * 2 - 1, (float)rnd.NextDouble() * 2 - 1);
				while (v.magnitude > 1);
				return v;
			}
		}
	}
}
