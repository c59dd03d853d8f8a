// Stand-in for the Unity engine: Camera, rays, box colliders and ray casts, layers
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public RenderTexture targetTexture;
		float aspectSet;

		/// <summary>
		/// The camera is found by the object's name here, while Unity takes the first enabled
		/// camera tagged MainCamera.
		/// </summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
					if (go.name == "MainCamera" && go.activeInHierarchy)
					{
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled)
							return c;
					}
				return null;
			}
		}
		public float aspect
		{
			get { return aspectSet > 0 ? aspectSet : (float)Screen.width / Screen.height; }
			set { aspectSet = value; }
		}
		/// <summary>
		/// This draws nothing, while Unity renders the camera's view.
		/// </summary>
		public void Render() { }

		public Ray ScreenPointToRay(Vector3 _position)
		{
			float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 d = new Vector3((_position.x / Screen.width * 2f - 1f) * t * aspect, (_position.y / Screen.height * 2f - 1f) * t, 1f);
			Quaternion rot = transform.rotation;
			return new Ray(transform.position + rot * (d * 0.3f), rot * d);
		}
		public Vector3 WorldToScreenPoint(Vector3 _position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (_position - transform.position);
			float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3((p.x / (p.z * t * aspect) + 1f) * 0.5f * Screen.width, (p.y / (p.z * t) + 1f) * 0.5f * Screen.height, p.z);
		}
	}

	public struct Ray
	{
		Vector3 orig, dir;
		public Ray(Vector3 _origin, Vector3 _direction) { orig = _origin; dir = _direction.normalized; }
		public Vector3 origin { get { return orig; } }
		public Vector3 direction { get { return dir; } }
		public Vector3 GetPoint(float _distance) { return orig + dir * _distance; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool Raycast(Ray _ray, out RaycastHit _hit, float _maxDistance)
		{
			_hit = default(RaycastHit);
			if (!enabled || !gameObject.activeInHierarchy)
				return false;
			float d = Intersect(_ray);
			if (d < 0 || d > _maxDistance)
				return false;
			_hit.collider = this;
			_hit.distance = d;
			_hit.point = _ray.GetPoint(d);
			return true;
		}
		internal virtual float Intersect(Ray _ray) { return -1; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		// slab test in the object's local space; the ray parameter is the same in world space
		internal override float Intersect(Ray _ray)
		{
			Vector3 o = transform.InverseTransformPoint(_ray.origin);
			Vector3 d = transform.InverseTransformPoint(_ray.origin + _ray.direction) - o;
			float tMin = 0, tMax = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				float lo = center[i] - size[i] * 0.5f, hi = center[i] + size[i] * 0.5f;
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < lo || o[i] > hi)
						return -1;
					continue;
				}
				float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				tMin = Math.Max(tMin, t1);
				tMax = Math.Min(tMax, t2);
				if (tMin > tMax)
					return -1;
			}
			return tMin;
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray _ray, out RaycastHit _hit, float _maxDistance, int _layerMask)
		{
			_hit = default(RaycastHit);
			bool found = false;
			foreach (GameObject go in Engine.objects)
			{
				if ((_layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy)
					continue;
				foreach (Component c in go.components)
				{
					RaycastHit h;
					if (c is Collider col && !c.destroyed && col.Raycast(_ray, out h, _maxDistance) && (!found || h.distance < _hit.distance))
					{
						_hit = h;
						found = true;
					}
				}
			}
			return found;
		}
	}

	public struct LayerMask
	{
		public static int NameToLayer(string _name)
		{
			int l;
			return Engine.layers != null && Engine.layers.TryGetValue(_name, out l) ? l : -1;
		}
	}
}
