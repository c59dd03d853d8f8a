// Stand-in for the Unity engine: Transform hierarchy and RectTransform
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component
	{
		[System.NonSerialized] internal Transform parentT;
		[System.NonSerialized] internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentT; } set { SetParent(value, true); } }
		public Transform root { get { return parentT == null ? this : parentT.root; } }

		public void SetParent(Transform _parent) { SetParent(_parent, true); }
		public void SetParent(Transform _parent, bool _worldPositionStays)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			if (parentT != null)
				parentT.children.Remove(this);
			parentT = _parent;
			if (_parent != null)
				_parent.children.Add(this);
			if (_worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = _parent == null ? Vector3.one : _parent.lossyScale;
				localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
			}
			if (!gameObject.pending && !gameObject.template)
				Engine.RefreshHierarchy(gameObject);
		}

		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 lossyScale
		{
			get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 TransformPoint(Vector3 _point)
		{
			Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, _point);
			return parentT == null ? p : parentT.TransformPoint(p);
		}
		public Vector3 InverseTransformPoint(Vector3 _point)
		{
			Vector3 p = parentT == null ? _point : parentT.InverseTransformPoint(_point);
			p = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
		}

		public void Rotate(Vector3 _eulers, Space _relativeTo = Space.Self)
		{
			if (_relativeTo == Space.Self)
				localRotation = localRotation * Quaternion.Euler(_eulers);
			else
				rotation = Quaternion.Euler(_eulers) * rotation;
		}
		public void LookAt(Transform _target) { LookAt(_target.position, Vector3.up); }
		public void LookAt(Vector3 _target, Vector3 _up) { rotation = Quaternion.LookRotation(_target - position, _up); }
	}

	/// <summary>
	/// This adds nothing to Transform, while Unity's RectTransform has anchors, pivot and size.
	/// </summary>
	public class RectTransform : Transform { }
}
