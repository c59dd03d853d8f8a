using UnityEngine;

public class DecoObject : MonoBehaviour {
	public string decoID;
	public Season season;
	
	// Use this for initialization
	void Start () {
		gameObject.SetActive(DecoShop.AddObject(this));
	}
}
