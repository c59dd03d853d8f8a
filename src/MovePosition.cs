/*
 * Holds a camera pose (position, rotation and field of view) and copies it from a CameraTarget,
 * from raw values or from another pose; the values are stored, not linked.
 */
using UnityEngine;

public class MovePosition
{
	public Vector3 pos;
	public Quaternion rot;
	public float fov;

	public void Set(CameraTarget _target)
	{
		pos		= _target.transform.position;
		rot		= _target.transform.rotation;
		fov		= _target.fov;
	}
	public void Set(Vector3 _pos, Quaternion _rot, float _fov)
	{
		pos		= _pos;
		rot		= _rot;
		fov		= _fov;
	}
	public void Set(MovePosition _pos)
	{
		pos		= _pos.pos;
		rot		= _pos.rot;
		fov		= _pos.fov;
	}
}
