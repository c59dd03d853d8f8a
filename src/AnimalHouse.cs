/*
 * Holds one animal type with its boxes and content object; it disables itself at start.
 */
using UnityEngine;

public class AnimalHouse : MonoBehaviour
{
	public AnimalType animalType;
	public AnimalBox[] boxes = null;
	public GameObject contentObject = null;

	void Start ()
	{
		enabled = false;
	}
}
