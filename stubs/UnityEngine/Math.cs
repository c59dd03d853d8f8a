// Stand-in for the Unity engine: vectors, quaternions, matrices, Mathf, Random, Rect, RectOffset, Color
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Vector2
	{
		public float x, y;
		public Vector2(float _x, float _y) { x = _x; y = _y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public void Normalize() { float m = magnitude; this = m > 1e-5f ? this / m : zero; }
		public void Set(float _x, float _y) { x = _x; y = _y; }
		public static float Distance(Vector2 _a, Vector2 _b) { return (_a - _b).magnitude; }
		public static Vector2 Lerp(Vector2 _a, Vector2 _b, float _t) { _t = Mathf.Clamp01(_t); return _a + (_b - _a) * _t; }
		public static Vector2 operator +(Vector2 _a, Vector2 _b) { return new Vector2(_a.x + _b.x, _a.y + _b.y); }
		public static Vector2 operator -(Vector2 _a, Vector2 _b) { return new Vector2(_a.x - _b.x, _a.y - _b.y); }
		public static Vector2 operator -(Vector2 _a) { return new Vector2(-_a.x, -_a.y); }
		public static Vector2 operator *(Vector2 _a, float _d) { return new Vector2(_a.x * _d, _a.y * _d); }
		public static Vector2 operator *(float _d, Vector2 _a) { return new Vector2(_a.x * _d, _a.y * _d); }
		public static Vector2 operator /(Vector2 _a, float _d) { return new Vector2(_a.x / _d, _a.y / _d); }
		public static bool operator ==(Vector2 _a, Vector2 _b) { return (_a - _b).magnitude < 1e-5f; }
		public static bool operator !=(Vector2 _a, Vector2 _b) { return !(_a == _b); }
		public static implicit operator Vector3(Vector2 _v) { return new Vector3(_v.x, _v.y, 0); }
		public static implicit operator Vector2(Vector3 _v) { return new Vector2(_v.x, _v.y); }
		public override bool Equals(object _o) { return _o is Vector2 v && x == v.x && y == v.y; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2; }
		public override string ToString() { return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ")"; }
	}

	[Serializable]
	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float _x, float _y, float _z) { x = _x; y = _y; z = _z; }
		public Vector3(float _x, float _y) { x = _x; y = _y; z = 0; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public float this[int _i]
		{
			get { return _i == 0 ? x : _i == 1 ? y : z; }
			set { if (_i == 0) x = value; else if (_i == 1) y = value; else z = value; }
		}
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public static float Distance(Vector3 _a, Vector3 _b) { return (_a - _b).magnitude; }
		public static Vector3 Cross(Vector3 _a, Vector3 _b)
		{
			return new Vector3(_a.y * _b.z - _a.z * _b.y, _a.z * _b.x - _a.x * _b.z, _a.x * _b.y - _a.y * _b.x);
		}
		public static Vector3 Scale(Vector3 _a, Vector3 _b) { return new Vector3(_a.x * _b.x, _a.y * _b.y, _a.z * _b.z); }
		public static Vector3 Lerp(Vector3 _a, Vector3 _b, float _t) { _t = Mathf.Clamp01(_t); return _a + (_b - _a) * _t; }
		public static Vector3 operator +(Vector3 _a, Vector3 _b) { return new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z); }
		public static Vector3 operator -(Vector3 _a, Vector3 _b) { return new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z); }
		public static Vector3 operator -(Vector3 _a) { return new Vector3(-_a.x, -_a.y, -_a.z); }
		public static Vector3 operator *(Vector3 _a, float _d) { return new Vector3(_a.x * _d, _a.y * _d, _a.z * _d); }
		public static Vector3 operator *(float _d, Vector3 _a) { return new Vector3(_a.x * _d, _a.y * _d, _a.z * _d); }
		public static Vector3 operator /(Vector3 _a, float _d) { return new Vector3(_a.x / _d, _a.y / _d, _a.z / _d); }
		public static bool operator ==(Vector3 _a, Vector3 _b) { return (_a - _b).sqrMagnitude < 1e-10f; }
		public static bool operator !=(Vector3 _a, Vector3 _b) { return !(_a == _b); }
		public override bool Equals(object _o) { return _o is Vector3 v && x == v.x && y == v.y && z == v.z; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
		public override string ToString() { return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ", " + z.ToString("F1") + ")"; }
	}

	[Serializable]
	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float _x, float _y, float _z, float _w) { x = _x; y = _y; z = _z; w = _w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		public static Quaternion operator *(Quaternion _a, Quaternion _b)
		{
			return new Quaternion(
				_a.w * _b.x + _a.x * _b.w + _a.y * _b.z - _a.z * _b.y,
				_a.w * _b.y + _a.y * _b.w + _a.z * _b.x - _a.x * _b.z,
				_a.w * _b.z + _a.z * _b.w + _a.x * _b.y - _a.y * _b.x,
				_a.w * _b.w - _a.x * _b.x - _a.y * _b.y - _a.z * _b.z);
		}
		public static Vector3 operator *(Quaternion _q, Vector3 _v)
		{
			Vector3 u = new Vector3(_q.x, _q.y, _q.z);
			Vector3 t = Vector3.Cross(u, _v) * 2f;
			return _v + t * _q.w + Vector3.Cross(u, t);
		}
		static float Dot(Quaternion _a, Quaternion _b) { return _a.x * _b.x + _a.y * _b.y + _a.z * _b.z + _a.w * _b.w; }
		public static Quaternion Inverse(Quaternion _q) { return new Quaternion(-_q.x, -_q.y, -_q.z, _q.w); }

		public static Quaternion AngleAxis(float _angle, Vector3 _axis)
		{
			Vector3 n = _axis.normalized;
			float h = _angle * Mathf.Deg2Rad * 0.5f, s = (float)Math.Sin(h);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(h));
		}
		// Unity's order: Z first, then X, then Y
		public static Quaternion Euler(float _x, float _y, float _z)
		{
			return AngleAxis(_y, Vector3.up) * AngleAxis(_x, Vector3.right) * AngleAxis(_z, Vector3.forward);
		}
		public static Quaternion Euler(Vector3 _euler) { return Euler(_euler.x, _euler.y, _euler.z); }

		public Vector3 eulerAngles
		{
			get
			{
				Vector3 c0 = this * Vector3.right, c1 = this * Vector3.up, c2 = this * Vector3.forward;
				float sx = Mathf.Clamp(-c2.y, -1f, 1f), ex, ey, ez;
				ex = (float)Math.Asin(sx);
				if (Math.Abs(sx) < 0.99999f)
				{
					ey = (float)Math.Atan2(c2.x, c2.z);
					ez = (float)Math.Atan2(c0.y, c1.y);
				}
				else
				{
					ey = (float)Math.Atan2(-c0.z, c0.x);
					ez = 0;
				}
				return new Vector3(Deg(ex), Deg(ey), Deg(ez));
			}
			set { this = Euler(value); }
		}
		static float Deg(float _rad) { float d = _rad * Mathf.Rad2Deg % 360f; return d < 0 ? d + 360f : d + 0f; }

		/// <summary>
		/// In this stub a zero _forward gives a 180-degree turn about z and logs nothing. Unity
		/// logs that the viewing vector is zero and returns identity.
		/// </summary>
		public static Quaternion LookRotation(Vector3 _forward, Vector3 _up)
		{
			Vector3 f = _forward.normalized;
			Vector3 r = Vector3.Cross(_up, f).normalized;
			if (r.sqrMagnitude < 1e-6f)
				r = Vector3.Cross(Vector3.forward, f).normalized;
			Vector3 u = Vector3.Cross(f, r);
			// rotation matrix with columns r, u, f
			float m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z;
			float tr = m00 + m11 + m22;
			Quaternion q;
			if (tr > 0)
			{
				float s = (float)Math.Sqrt(tr + 1) * 2;
				q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			}
			else if (m00 > m11 && m00 > m22)
			{
				float s = (float)Math.Sqrt(1 + m00 - m11 - m22) * 2;
				q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			else if (m11 > m22)
			{
				float s = (float)Math.Sqrt(1 + m11 - m00 - m22) * 2;
				q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			else
			{
				float s = (float)Math.Sqrt(1 + m22 - m00 - m11) * 2;
				q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
			}
			return Normalize(q);
		}

		static Quaternion Normalize(Quaternion _q)
		{
			float m = (float)Math.Sqrt(Dot(_q, _q));
			return new Quaternion(_q.x / m, _q.y / m, _q.z / m, _q.w / m);
		}
		public static Quaternion Lerp(Quaternion _a, Quaternion _b, float _t)
		{
			_t = Mathf.Clamp01(_t);
			if (Dot(_a, _b) < 0)
				_b = new Quaternion(-_b.x, -_b.y, -_b.z, -_b.w);
			return Normalize(new Quaternion(_a.x + (_b.x - _a.x) * _t, _a.y + (_b.y - _a.y) * _t, _a.z + (_b.z - _a.z) * _t, _a.w + (_b.w - _a.w) * _t));
		}
	}

	public struct Matrix4x4
	{
		public float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33;

		public static Matrix4x4 identity { get { return new Matrix4x4 { m00 = 1, m11 = 1, m22 = 1, m33 = 1 }; } }
		public static Matrix4x4 TRS(Vector3 _pos, Quaternion _q, Vector3 _s)
		{
			Vector3 c0 = _q * Vector3.right * _s.x, c1 = _q * Vector3.up * _s.y, c2 = _q * Vector3.forward * _s.z;
			return new Matrix4x4 {
				m00 = c0.x, m10 = c0.y, m20 = c0.z, m01 = c1.x, m11 = c1.y, m21 = c1.z,
				m02 = c2.x, m12 = c2.y, m22 = c2.z, m03 = _pos.x, m13 = _pos.y, m23 = _pos.z, m33 = 1 };
		}
		public Vector3 MultiplyPoint(Vector3 _p)
		{
			return new Vector3(m00 * _p.x + m01 * _p.y + m02 * _p.z + m03, m10 * _p.x + m11 * _p.y + m12 * _p.z + m13,
				m20 * _p.x + m21 * _p.y + m22 * _p.z + m23);
		}
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public const float Infinity = float.PositiveInfinity;
		public static float Abs(float _f) { return Math.Abs(_f); }
		public static float Sin(float _f) { return (float)Math.Sin(_f); }
		public static float Cos(float _f) { return (float)Math.Cos(_f); }
		public static float Tan(float _f) { return (float)Math.Tan(_f); }
		public static float Atan2(float _y, float _x) { return (float)Math.Atan2(_y, _x); }
		public static float Sqrt(float _f) { return (float)Math.Sqrt(_f); }
		public static float Pow(float _f, float _p) { return (float)Math.Pow(_f, _p); }
		public static float Ceil(float _f) { return (float)Math.Ceiling(_f); }
		public static float Round(float _f) { return (float)Math.Round(_f); }
		public static int RoundToInt(float _f) { return (int)Math.Round(_f); }
		public static float Max(float _a, float _b) { return _a > _b ? _a : _b; }
		public static int Max(int _a, int _b) { return _a > _b ? _a : _b; }
		public static float Clamp(float _v, float _min, float _max) { return _v < _min ? _min : _v > _max ? _max : _v; }
		public static float Clamp01(float _v) { return Clamp(_v, 0f, 1f); }
		public static float Lerp(float _a, float _b, float _t) { return _a + (_b - _a) * Clamp01(_t); }
	}

	public static class Random
	{
		internal static System.Random rnd = new System.Random();
		public static int Range(int _min, int _max) { return _max <= _min ? _min : rnd.Next(_min, _max); }
		/// <summary>
		/// Unity's float Range can return _max, but NextDouble stays below 1, so this version never
		/// returns _max.
		/// </summary>
		public static float Range(float _min, float _max) { return _min + (float)rnd.NextDouble() * (_max - _min); }
	}

	[Serializable]
	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float _x, float _y, float _width, float _height) { x = _x; y = _y; width = _width; height = _height; }
		public Rect(Rect _source) { this = _source; }
		public void Set(float _x, float _y, float _width, float _height) { x = _x; y = _y; width = _width; height = _height; }
		public float xMin { get { return x; } }
		public float yMin { get { return y; } }
		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }
		public Vector2 center { get { return new Vector2(x + width / 2, y + height / 2); } }
		public static Rect MinMaxRect(float _xmin, float _ymin, float _xmax, float _ymax) { return new Rect(_xmin, _ymin, _xmax - _xmin, _ymax - _ymin); }
		public bool Contains(Vector2 _p) { return _p.x >= xMin && _p.x < xMax && _p.y >= yMin && _p.y < yMax; }
		public bool Contains(Vector3 _p) { return Contains((Vector2)_p); }
	}

	[Serializable]
	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int _left, int _right, int _top, int _bottom) { left = _left; right = _right; top = _top; bottom = _bottom; }
	}

	[Serializable]
	public struct Color
	{
		public float r, g, b, a;
		public Color(float _r, float _g, float _b, float _a) { r = _r; g = _g; b = _b; a = _a; }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color red { get { return new Color(1, 0, 0, 1); } }
	}
}
