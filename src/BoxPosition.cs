/*
 * Registers this position with the AnimalBox above it when it wakes, and removes it when
 * destroyed.
 */
using UnityEngine;

public class BoxPosition : MonoBehaviour
{
	public AnimalActionType action;
	public Transform target;
	public MoveStyle moveStyle;

	private AnimalBox box;

	void Awake()
	{
		box = GetComponentInParent<AnimalBox>();
		if(box != null)
		{
			box.AddPosition(this);
		}
	}

	void OnDestroy()
	{
		if(box != null)
		{
			box.RemovePosition(this);
		}
	}
}
