/*
 * Slides a hose over one second between its scene position and the position of objPosInActive,
 * switching the object off once fully retracted. Show sets the direction and, independently, the
 * particle emission.
 */
using UnityEngine;

public class WaterHose : MonoBehaviour
{
	public GameObject		objPosInActive;
	public ParticleSystem	particles;

	private Vector3			posActive;
	private Vector3			posInactive;

	private bool			show;
	private float			moveCounter;


	private void Start()
	{
		// The position placed in the scene is the shown position.
		posActive	= transform.position;
		posInactive	= objPosInActive.transform.position;

		transform.position = posInactive;

		show			= false;
		moveCounter		= 0.0f;

		gameObject.SetActive(false);
		Game.EnableParticleEmission(particles, false);
	}

	private void Update()
	{
		if( show && moveCounter < 1.0f )
		{
			moveCounter = Mathf.Clamp01(moveCounter + Time.deltaTime);

			transform.position = Vector3.Lerp(posInactive, posActive, moveCounter);
		}
		else if( !show && moveCounter > 0.0f )
		{
			moveCounter -= Time.deltaTime;

			// Once the object is deactivated, Update stops until Show(true) turns it back on.
			if( moveCounter < 0.0f )
			{
				moveCounter = 0.0f;
				gameObject.SetActive(false);
			}
			else
			{
				transform.position = Vector3.Lerp(posInactive, posActive, moveCounter);
			}
		}
	}


	public void Show(bool _show, bool _active)
	{
		show = _show;

		if( _show )
		{
			gameObject.SetActive(true);
		}

		Game.EnableParticleEmission(particles, _active);
	}

	public bool IsVisible()
	{
		return show;
	}
}
