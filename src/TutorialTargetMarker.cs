/*
 * Guides the player to a tutorial target in one of two ways. For a box, a particle stream flies
 * from the head tracker's look position to the target. For a button or clipboard, a shrinking GUI
 * marker is drawn over it. SetTarget picks the mode and enables or disables the object; Update
 * moves the particles along the path and advances the marker cycle, and OnGUI draws the marker. A
 * negative counter means waiting or hidden in both modes.
 */
using UnityEngine;

public class TutorialTargetMarker : MonoBehaviour
{
	public	Texture2D			texMarker;
	public	float				markerSize			= 128.0f;
	public	float				markerSpeed;

	public	float				particlesSpeed;

	private ParticleSystem		particles;
	private Vector3				particlesStart;
	private Vector3				particlesTarget;
	private BoxCollider			particlesTargetCollider;

	private Vector2				posMarker;
	private bool				markerActive;
	private float				markerCounter;

	private bool				particlesActive;
	private float				particlesFactor;
	private float				particlesCounter;


	private void Awake()
	{
		particles = GetComponent<ParticleSystem>();

		useGUILayout = false;
	}
	
	
	private void Update()
	{
		if( particlesActive )
		{
			// calc next steps
		
			if( particlesCounter < 0.0f )
			{
				// tracker places player in the box, give him a sec
				particlesCounter += Time.deltaTime;
			}
			else
			{
				// particlesFactor is particlesSpeed / distance, so with a speed of 5 and a
				// distance of 10 a run takes 2 s.
				particlesCounter += particlesFactor * Time.deltaTime;
			}

			Vector2 posTarget;

			// Each finished run restarts from the current look position with a new speed factor.
			if( particlesCounter > 1.0f )
			{
				// recalc
				particlesCounter = 0.0f;

				particlesStart = HeadTracker.GetLookatPosition();

				SetupParticles();
				
				// skip first way if target is visible

				posTarget = Game.WorldToScreenPoint(new Vector3(particlesTarget.x, 1.0f, particlesTarget.z));

				if( GuiScaling.realScreenRect.Contains(posTarget) )
				{
					// A target already on screen needs no stream; the factor of 1 rechecks after
					// one second.
					particles.Stop();

					// force reset
					particlesFactor = 1.0f;
				}
				else if( !particles.isPlaying )
				{
					particles.Play();
				}
			}
				
			if( particles.isPlaying && particlesCounter >= 0.0f )
			{				
				Vector3 partPos = Vector3.Lerp(HeadTracker.GetLookatPosition(), particlesTarget, particlesCounter);

				// check for ui or speech occlusion

				posTarget = Game.WorldToScreenPoint(partPos);

				// A stream point leaving the screen ends the run early.
				if( !GuiScaling.realScreenRect.Contains(posTarget) )
				{
					particlesCounter = 1.0f;
				}
				else
				{
					posTarget.y = GuiScaling.realHeight - posTarget.y;

					Ray ray = Camera.main.ScreenPointToRay(posTarget);
					RaycastHit hit = new RaycastHit();

					// The run also ends when the stream point, seen from the camera, covers the
					// target's collider within 100 units.
					if( particlesTargetCollider.Raycast(ray, out hit, 100.0f) )
					{
						particlesCounter = 1.0f;
					}
				}

				// move particles
				
				transform.position = partPos;
			}
		}

		if( markerActive && !HUD.IsPopupActive() )
		{
			markerCounter += markerSpeed * Time.deltaTime;

			// Wraps into the range 0 to 1; for example, 1.3 becomes 0.3.
			while( markerCounter > 1.0f )
			{
				markerCounter--;
			}
		}
	}
	
	
	private void OnGUI()
	{
		if( !markerActive || HUD.IsPopupActive() || markerCounter < 0.0f || Game.state != Game.GameState.ingame )
		{
			return;
		}
	
		GuiScaling.SetScaling(true);

		// Fades in over the first quarter of the cycle; for example, 0.1 gives alpha 0.4.
		if( markerCounter < 0.25f )
		{
			GUI.color = new Color(1, 1, 1, markerCounter * 4.0f);
		}

		// Shrinks from markerSize to nothing: at 0.5 with the default 128, it is 64 wide.
		float scale = markerSize * (1.0f - markerCounter);

		GUI.DrawTexture(new Rect(posMarker.x - 0.5f * scale, posMarker.y -  0.5f * scale, scale, scale), texMarker);

		GUI.color = Color.white;

		GuiScaling.SetScaling(false);
	}
	

	public void SetTarget(TutorialTarget _target)
	{
		// Disabling the object for none also stops Update and OnGUI.
		gameObject.SetActive(_target != TutorialTarget.none);

		switch( _target )
		{
			case TutorialTarget.none:

				particles.Stop();
				particlesActive = false;
				markerActive = false;

				break;

			case TutorialTarget.box:

				particlesStart = HeadTracker.GetLookatPosition();
				particlesTargetCollider = ParkManager.GetTutorialTarget(_target);

				// Without a collider, the previous mode keeps running.
				if( particlesTargetCollider != null )
				{
					particlesTarget = particlesTargetCollider.transform.position;
					particlesTarget.y += 2.0f;

					SetupParticles();

					particles.Play();
					particlesActive = true;
					markerActive = false;

					// Starts a one-second wait before the stream moves.
					particlesCounter = -1.0f;
				}

				break;			

			case TutorialTarget.tabFood:
				posMarker = Inventory.GetButtonCenter(_target);

				particles.Stop();
				particlesActive = false;
				markerActive = true;
				// The marker stays hidden until markerCounter climbs past 0 at markerSpeed per
				// second.
				markerCounter = -1.0f;

				break;

			case TutorialTarget.clipboard:
			{
				if( ParkManager.actAnimalBox != null )
				{
					posMarker = Game.WorldToScaledScreenPoint(ParkManager.actAnimalBox.clipboard.transform.position);

					particles.Stop();
					particlesActive = false;
					markerActive = true;
					markerCounter = -1.0f;
				}

				break;
			}

			default:
				posMarker = HUD.GetButtonCenter(_target);

				particles.Stop();
				particlesActive = false;
				markerActive = true;
				markerCounter = -1.0f;

				break;
		}
	}

	private void SetupParticles()
	{
		float dist = Vector3.Distance(HeadTracker.GetLookatPosition(), particlesTarget);

		// Zero distance falls back to 0.1, a ten-second run, instead of dividing by zero.
		if( dist <= 0.0f )
		{
			particlesFactor = 0.1f;
		}
		else
		{
			particlesFactor = particlesSpeed / dist;
		}
	}
}
