/*
 * Shrinks a litter pile away once FadeOut is called. The collider turns off at once, and Update
 * scales the object down from 1 over half a second, then hides the renderer and resets scale and
 * counter. Restore(false) clears the fade state and re-enables the collider, while Restore(true)
 * only turns the renderer back on.
 */
using UnityEngine;

public class LitterPile : MonoBehaviour {
	
	float fadeCounter;
	
	public  bool fadeOut {
		get;
		protected set;
	}
	
	// Use this for initialization
	void Start () {
		this.fadeCounter = 1f;
	}
	
	// Update is called once per frame
	void Update () {
	
		if (!this.fadeOut || !this.gameObject.GetComponent<Renderer>().enabled)
			return;
		
		if (this.fadeOut && this.fadeCounter < 0)
			return;
		
		// At 2 per second, the counter goes from 1 to 0 in 0.5 s, which is also the scale.
		this.fadeCounter -= 2 *Time.deltaTime;
		if (this.fadeCounter < 0) {
			this.fadeCounter = 1f;
			this.GetComponent<BoxCollider>().enabled = false;
			this.transform.localScale = Vector3.one;
			this.gameObject.GetComponent<Renderer>().enabled = false;
		}
		else
			this.transform.localScale = new Vector3(this.fadeCounter, this.fadeCounter, this.fadeCounter);
	}
	
	public void FadeOut() {
        if (this.gameObject.GetComponent<Renderer>().enabled) {
            Debug.Log("FadeOut");
    		this.fadeOut = true;
    		BoxCollider bc = GetComponent<BoxCollider>();
    		if (bc != null)
    			bc.enabled = false;
        }
	}
	
	public void Restore(bool _renderer) {
		if (_renderer) {
			this.gameObject.GetComponent<Renderer>().enabled = true;
		}
		else {	
			this.fadeOut = false;
			this.fadeCounter = 1f;
			this.transform.localScale = Vector3.one;
			this.GetComponent<BoxCollider>().enabled = true;
			this.transform.localScale = new Vector3(this.fadeCounter, this.fadeCounter, this.fadeCounter);
		}
	}
}
