using UnityEngine;
using System.Collections.Generic;

public class DropZoneInfo {
	public string id;
	public Vector3 position;
	public Vector3 size;
	public float rotation;
	public float weight;
	
	public DropZoneInfo(string _id, Transform _transform) {
		id = _id;
		position = _transform.position;
		size = 10f * _transform.localScale;
		rotation = _transform.eulerAngles.y;
		weight = size.x * size.z;
	}
}

public class DropZoneManager : MonoBehaviour {
	public static bool hideZones{get; protected set;}
	
	public bool showZonesInEditor;
	
	private List<DropZoneInfo> dropzones = new List<DropZoneInfo>();
	private float randMax;
	
	private static DropZoneManager instance;
	
	// Use this for initialization
	void Awake () {
		#if UNITY_EDITOR
		hideZones = !showZonesInEditor;
		#else
		hideZones = true;
		#endif
		if(instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else {
			Destroy(gameObject);
			return;
		}
	}
	
	public static Vector3 GetDropPosition() {
		if(instance == null) {
			Debug.LogError("GetDropPosition: DropZoneManager not initialized!");
			return Vector3.zero;
		}
		float rest = Random.Range(0f, instance.randMax);
		foreach(DropZoneInfo dz in instance.dropzones) {
			rest -= dz.weight;
			if(rest < 0.00001f)
				return GetDropPosition(dz);
		}
		Debug.LogError("GetDropPosition: no DropZone found!");
		return Vector3.zero;
	}
	
	public static Vector3 GetDropPosition(string _id) {
		if(instance == null) {
			Debug.LogError("GetDropPosition: DropZoneManager not initialized!");
			return Vector3.zero;
		}
		foreach(DropZoneInfo dz in instance.dropzones) {
			if(_id.CompareTo(dz.id) == 0)
				return GetDropPosition(dz);
		}
		Debug.LogError("GetDropPosition: DropZone \"" + _id + "\" not found!");
		return Vector3.zero;
	}
	
	private static Vector3 GetDropPosition(DropZoneInfo _info) {
		Vector3 pos = new Vector3(0.5f * Random.Range(-_info.size.x, _info.size.x), _info.position.y, 0.5f * Random.Range(-_info.size.z, _info.size.z));
		float sin = Mathf.Sin(Mathf.Deg2Rad * _info.rotation);
		float cos = Mathf.Cos(Mathf.Deg2Rad * _info.rotation);
		float localX = pos.x;
		pos.x = pos.x * cos + pos.z * sin + _info.position.x;
		pos.z = pos.z * cos - localX * sin + _info.position.z;
		return pos;
	}

	public static void AddDropZone(string _id, Transform _transform) {
		DropZoneInfo dzi = new DropZoneInfo(_id, _transform);
		instance.randMax += dzi.weight;
		instance.dropzones.Add(dzi);
	}
}
