/*
 * Turns device shaking into snow particle emission. Each fixed step takes the largest per-axis
 * change in acceleration per second. At or above minShakeDiff the emission rate climbs, below it
 * the rate decays, and a fading start rate keeps snow falling at first. Holding Space counts as
 * maximal shaking. Only the first instance survives, and it attaches itself to the camera once
 * both the camera and Camera_Sleep exist.
 */
using UnityEngine;

public class Snowglobe : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance and never cleared here, so every later instance destroys itself.
	/// </summary>
	private static bool		instanceActive		= false;

	private ParticleSystem	pSystem;

	public float			minEmissionRate;
	public float			maxEmissionRate;

	public float			minShakeDiff		= 0.6f;
	public float			maxShakeDiff		= 0.6f;
	public float			minShakeTime		= 0.5f;
	
	private Vector3			accOld;
	private Vector3			acc;
	private float			shakeTime;
	private float			shakeDiff;

	private Vector3			camOffset;
	
	private float			emissionRate;

	public float			startEmissionRateStart	= 20.0f;
	public float			startEmissionDuration	= 5.0f;
	public float			startEmissionFade		= 10.0f;

	private float			startEmissionCounter;
	private float			startEmissionRate;

	
	private void Awake()
	{
		pSystem = (ParticleSystem)gameObject.GetComponent(typeof(ParticleSystem));
		
		Game.EnableParticleEmission(pSystem, false);
		
		acc				= Input.acceleration;
		emissionRate	= 0.0f;

		// With the defaults this is 15 s in total: a full 20 per second for 5 s, then a linear
		// fade to 0 over 10 s.
		startEmissionCounter	= startEmissionDuration + startEmissionFade;
		
		if( instanceActive )
		{
			Destroy(gameObject);
		}
		instanceActive = true;
	}
	
	private void FixedUpdate()
	{
		if( transform.parent == null && CamControl.instance != null )
		{
			GameObject objCamSleep = GameObject.Find("Camera_Sleep");
			
			if( objCamSleep != null )
			{
				camOffset = transform.position - objCamSleep.transform.position;
				
				transform.parent = CamControl.instance.transform;
				transform.position = Vector3.zero;
				// Keeps the offset it had from Camera_Sleep as its local offset under the camera.
				transform.localPosition = camOffset;
			}
		}

		if( Input.GetKey(KeyCode.Space) )
		{
			shakeDiff = maxShakeDiff;
		}
		else
		{
			acc = Input.acceleration;
			float dif = Mathf.Max( Mathf.Max(Mathf.Abs(acc.x - accOld.x), Mathf.Abs(acc.y - accOld.y)), Mathf.Abs(acc.z - accOld.z));
			
			// Change per second: 0.012 over a 0.02 s step gives 0.6, which meets the default
			// threshold.
			shakeDiff = dif / Time.fixedDeltaTime;
			
			accOld = acc;
		}
		
		float oldEmissionRate = emissionRate;

		if( startEmissionCounter > 0.0f )
		{
			startEmissionCounter -= Time.fixedDeltaTime;

			if( startEmissionCounter > startEmissionFade )
			{
				startEmissionRate = startEmissionRateStart;
			}
			else
			{
				startEmissionRate = startEmissionCounter / startEmissionFade * startEmissionRateStart;
			}
		}
		else
		{
			startEmissionRate = 0.0f;
		}

		if( shakeDiff >= minShakeDiff )
		{
			emissionRate = Mathf.Clamp(emissionRate + (maxEmissionRate - minEmissionRate) * (maxShakeDiff > minShakeDiff ? (shakeDiff - minShakeDiff) / (maxShakeDiff - minShakeDiff) : 1f) * Time.fixedDeltaTime, minEmissionRate, maxEmissionRate);
			Game.SetParticleEmissionRate(pSystem, emissionRate);
		}
		else
		{
			// Decays by a third of maxEmissionRate per second and may go below zero; the start
			// rate then sets the floor.
			emissionRate -= maxEmissionRate * 0.33f * Time.fixedDeltaTime;
		}

		emissionRate = Mathf.Max(startEmissionRate, emissionRate);
		
		if( emissionRate > 0.0f )
		{
			Game.SetParticleEmissionRate(pSystem, emissionRate);

			if( oldEmissionRate <= 0.0f )
			{
				FlurryHandler.LogEvent("SnowGlobe");
			}
		}

		Game.EnableParticleEmission(pSystem, emissionRate > 0.0f);
	}
}
