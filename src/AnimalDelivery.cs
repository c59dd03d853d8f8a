/*
 * Moves a transporter through animator triggers: Start begins the arrival, optionally jumping
 * straight there, Open opens it and Leave sends it off. Animation events call back into OnArrival
 * and OnOpened to notify ParkManager and toggle the particles, and OnLeft destroys the object.
 */
using UnityEngine;

[System.Serializable]
public class AnimalDelivery : MonoBehaviour
{
	public CameraTarget camTarget;
	public ParticleSystem particles = null;

	private Animator animator;

	void Awake()
	{
		animator = GetComponent<Animator>();	
	}

	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}

	public void Start(bool _instant)
	{
		animator.SetTrigger(_instant ? "start_instant" : "start");
		if(_instant && particles != null)
		{
			particles.Play();
		}
	}

	public void Open()
	{
		animator.SetTrigger("open");
	}

	public void OnArrival(AnimationEvent _event)
	{
		ParkManager.OnTransporterArrived();

		if(particles != null)
		{
			particles.Play();
		}
	}

	public void OnOpened(AnimationEvent _event)
	{
		ParkManager.OnTransporterOpened();

		if(particles != null)
		{
			particles.Stop();
		}
	}

	public void Leave()
	{
		animator.SetTrigger("leave");
	}

	public void OnLeft(AnimationEvent _event)
	{
		Destroy(gameObject);
	}
}
