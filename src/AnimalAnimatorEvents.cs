/*
 * Attached to animator states. On entry it plays the state's sound, looped on the AudioSource or
 * as a one-shot. On exit it turns the object by rotateOnExit when that is non-zero. Both callbacks
 * report the state's AnimalState to the Animal on the same object.
 */
using UnityEngine;

public class AnimalAnimatorEvents : StateMachineBehaviour
{
	/// <summary>
	/// Looked up on the first callback and reused afterwards.
	/// </summary>
	private Animal animal;
	public AudioClip sound;
	public bool soundLooped;
	public AnimalState state = AnimalState.undef;
	public float soundVolume = 1;
	public float rotateOnExit;
	
	public override void OnStateEnter(Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex)
	{
		if (animal == null)
		{
			animal = GetAnimal(_animator.gameObject);
		}
		AudioSource audioSource = _animator.GetComponent<AudioSource>();
		if (sound != null && audioSource != null)
		{
			if (soundLooped)
			{
				audioSource.clip = sound;
				audioSource.loop = true;
				audioSource.volume = soundVolume;
				audioSource.Play();
			}
			else
			{
				audioSource.PlayOneShot(sound, soundVolume);
			}
		}
		animal.OnActionStarted(state);
	}
	
	override public void OnStateExit(Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex)
	{
		if (animal == null)
		{
			animal = GetAnimal(_animator.gameObject);
		}
		if (rotateOnExit != 0)
		{
			_animator.transform.Rotate(new Vector3(0, rotateOnExit));
		}
		// Only looped sounds are stopped; one-shots play to their end.
		if (soundLooped && _animator.GetComponent<AudioSource>() != null)
		{
			_animator.GetComponent<AudioSource>().Stop();
		}
		animal.OnActionFinished(state);
	}
	
	Animal GetAnimal(GameObject _obj)
	{
		return _obj.GetComponent<Animal>();
	}
}
