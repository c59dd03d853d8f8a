/*
 * Pairs a time value with a world position.
 */
using UnityEngine;

public class MoveInfo
{
	public float time;
	public Vector3 pos;
}
