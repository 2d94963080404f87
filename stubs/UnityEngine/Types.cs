// Stand-in for the Unity engine's value types (Vector2, Vector3, Quaternion, Color, Rect,
// Mathf, KeyCode), with the members the game's scripts call. Unity can't be had here.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
		public override string ToString() { return "(" + x + ", " + y + ")"; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public static Quaternion identity { get { return new Quaternion { w = 1f }; } }

		public static Quaternion Euler(Vector3 e)
		{
			double cx = Math.Cos(e.x * Math.PI / 360), sx = Math.Sin(e.x * Math.PI / 360);
			double cy = Math.Cos(e.y * Math.PI / 360), sy = Math.Sin(e.y * Math.PI / 360);
			double cz = Math.Cos(e.z * Math.PI / 360), sz = Math.Sin(e.z * Math.PI / 360);
			return new Quaternion {
				x = (float)(sx * cy * cz + cx * sy * sz),
				y = (float)(cx * sy * cz - sx * cy * sz),
				z = (float)(cx * cy * sz - sx * sy * cz),
				w = (float)(cx * cy * cz + sx * sy * sz),
			};
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1f, 1f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f); } }
		public static Color yellow { get { return new Color(1f, 0.92f, 0.016f); } }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf
	{
		public const float Infinity = float.PositiveInfinity;
		public const float Epsilon = float.Epsilon;
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Clamp01(float v) { return v < 0f ? 0f : v > 1f ? 1f : v; }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

		public static bool Approximately(float a, float b)
		{
			return Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), Epsilon * 8f);
		}
	}

	public static class Random
	{
		static readonly System.Random _rng = new System.Random();
		/// <summary>
		/// Never returns max, since NextDouble stays below 1, while Unity's float Range can return
		/// both min and max.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)_rng.NextDouble() * (max - min); }
	}

	public enum KeyCode
	{
		None, Escape, A, D, M, Q, R, T, LeftArrow, RightArrow, LeftAlt, LeftControl, Joystick1Button0, Joystick2Button0,
	}
}
