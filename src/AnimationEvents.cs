/*
 * Receives animation events and acts on their parameters: it plays or loops sounds on the attached
 * AudioSource, sets animator parameters, starts particle systems and rotates the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimationEvents : MonoBehaviour
{
	Animator animator;
	
	void Awake()
	{
		if(animator == null)
		{
			animator = (Animator)GetComponent(typeof(Animator));
		}
	}

	public void OnPlaySound(AnimationEvent _event)
	{
		// The type test also protects the cast, and floatParameter is used as the volume scale.
		if(GetComponent<AudioSource>() != null && _event.objectReferenceParameter != null && _event.objectReferenceParameter is AudioClip)
		{
			GetComponent<AudioSource>().PlayOneShot((AudioClip)_event.objectReferenceParameter, _event.floatParameter);
		}

		Debug.Log("OnPlaySound " + Time.time);
	}

	public void OnPlaySoundLooped(AnimationEvent _event)
	{
		if(GetComponent<AudioSource>() != null && _event.objectReferenceParameter != null && _event.objectReferenceParameter is AudioClip)
		{
			GetComponent<AudioSource>().clip = (AudioClip)_event.objectReferenceParameter;
			GetComponent<AudioSource>().loop = true;
			GetComponent<AudioSource>().volume = _event.floatParameter;
			GetComponent<AudioSource>().Play();
		}
	}
	
	public void OnStopSound(AnimationEvent _event)
	{
		if(GetComponent<AudioSource>() != null)
		{
			GetComponent<AudioSource>().Stop();
		}
	}
	
	private void SetBool(AnimationEvent _event)
	{
		// Any nonzero intParameter means true.
		animator.SetBool(_event.stringParameter, _event.intParameter != 0);
	}
	
	private void SetFloat(AnimationEvent _event)
	{
		animator.SetFloat(_event.stringParameter, _event.floatParameter);
	}
	
	private void SetInt(AnimationEvent _event)
	{
		animator.SetInteger(_event.stringParameter, _event.intParameter);
	}
	
	private void SetTrigger(AnimationEvent _event)
	{
		animator.SetTrigger(_event.stringParameter);
	}

	public void OnStartParticleSystem(AnimationEvent _event)
	{
		// Only a ParticleSystem passed as the object reference is started; any other object is
		// ignored.
		if(_event.objectReferenceParameter != null && _event.objectReferenceParameter is ParticleSystem)
		{
			((ParticleSystem)_event.objectReferenceParameter).Play();
		}
	}

	public void OnRotate(AnimationEvent _event)
	{
		// Rotates about the local Y axis by floatParameter degrees.
		transform.Rotate(new Vector3(0, _event.floatParameter, 0f));
		Debug.Log("OnRotate " + Time.time);
	}

	public void OnActionFinished(AnimationEvent _event)
	{

	}
}
