/*
 * Registers its transform as a drop zone, then self-destroys when zones are hidden.
 */
using UnityEngine;

public class DropZone : MonoBehaviour {
	public string id;
	
	// Use this for initialization
	void Start () {
		DropZoneManager.AddDropZone(id, transform);
		if(DropZoneManager.hideZones)
			Destroy(gameObject);
	}
}
