/*
 * Plays the intro. After a delay the overlay fades away. The scene objects then play their
 * animations one after another while the music plays. Finally the overlay fades back in, the music
 * fades with it, and scene 2 is loaded. From the second app start on, a tap skips straight to the
 * fade-back, and a skip label is drawn in the lower right corner. With no scenes set up, it loads
 * scene 2 at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Intro : MonoBehaviour
{
	private enum State{wait, start, play, fadeOut, readyToEnd, end};

	public float delay = 1f;
	public GUIStyle styleSkip;
	public GameObject[] introScenes;

	private ScreenOverlay screenOverlay;
	private State state;
	private int actClip = -1;
	private bool skipable;

	private Rect rectSkip; // a hit zone of the size of the skip label

	private bool showSkip;
	private float scaledScreenWidth;
	private float scaledScreenHeight;
	private float fontScaleFactor; // how much the font have to be scaled for the display
	private Matrix4x4 fontScaleMatrix;


	// Use this for initialization
	void Start ()
	{
		Debug.Log("Intro: Awake()");
		Handheld.StopActivityIndicator();

		screenOverlay = (ScreenOverlay)GetComponent(typeof(ScreenOverlay));

		int numStarts = PlayerPrefs.GetInt("numStarts");
		// numStarts counts app starts in PlayerPrefs; skipping needs an earlier counted start,
		// e.g. a stored 0 on first run means no skip, and 1 is then stored.
		skipable = numStarts > 0;
		++numStarts;
		PlayerPrefs.SetInt("numStarts",numStarts);



		if(  introScenes == null || introScenes.Length <= 0 || introScenes[0] == null )
		{
			// no scenes defined
			state = State.end;
			// State end makes Update do nothing more while Load switches scenes.
			StartCoroutine(Load());
		}
		else
		{
			// enable first scene
			if(  introScenes != null )
			{
				for(int i = 0; i < introScenes.Length; i++)
				{
					if(  introScenes[i] != null)
						introScenes[i].SetActive(i==0);
				}
			}
		}

		// compute skip label position
		if( skipable )
		{
			float big, small;
			big = (Screen.width > Screen.height) ? Screen.width : Screen.height;
			small = (Screen.width > Screen.height) ? Screen.height : Screen.width;

			// Fits a 1024x768 reference into the screen: 1920x1080 gives min(1080/768, 1920/1024)
			// = 1.40625, so the scaled screen is about 1365x768.
			fontScaleFactor = ((small / 768) <= (big / 1024)) ? (small / 768) : (big / 1024);
			scaledScreenWidth = big / fontScaleFactor;
			scaledScreenHeight = small / fontScaleFactor;
			fontScaleMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(fontScaleFactor, fontScaleFactor, 1));

			// rectSkip lies in the scaled space, placed bottom-right by the style's fixed size and
			// margins; OnGUI's GUI.matrix scales it back to pixels.
			rectSkip = new Rect(scaledScreenWidth - styleSkip.fixedWidth - styleSkip.margin.right,
			                    scaledScreenHeight - styleSkip.fixedHeight - styleSkip.margin.bottom,
			                    styleSkip.fixedWidth,
			                    styleSkip.fixedHeight	);
		}

	}

	void OnEnable()
	{
		TapRecognizer tap = GetComponent<TapRecognizer>();
		// Needs a TapRecognizer on the same object; OnDisable removes the same handler again.
		tap.OnGesture += OnTap;
	}

	void OnDisable()
	{
		TapRecognizer tap = GetComponent<TapRecognizer>();
		tap.OnGesture -= OnTap;
	}

	void OnGUI()
	{
		if(  ! showSkip )
			return;

		GUI.matrix = fontScaleMatrix;

		GUI.Label(rectSkip, string.Empty, styleSkip);
	}

	public void OnTap(TapGesture _gesture)
	{
		if( skipable )
		{
			// A tap jumps from whatever phase is running straight to the fade-back.
			state = State.fadeOut;
			showSkip = false;
			if(  screenOverlay != null )
				screenOverlay.FadeOut(false);
		}
	}

	// Update is called once per frame
	void Update ()
	{
		switch( state )
		{
			case State.wait:
				delay -= Time.deltaTime;
				if( delay <= 0 ) {
					state = State.start;
					if(  screenOverlay != null )
						screenOverlay.FadeOut(true);
				}
				break;

			case State.start:
				delay -= Time.deltaTime;
				// The scenes start only once the overlay is nearly transparent.
				if( screenOverlay.GetAlpha() < 0.01f )
				{
					state = State.play;
					showSkip = skipable;
					actClip = 0;
					introScenes[actClip].GetComponent<Animation>().Play();
					GetComponent<AudioSource>().Play();
				}
				break;

			case State.play:
				// wait for scene end
				if( !introScenes[actClip].GetComponent<Animation>().isPlaying )
				{
					// last scene ?
					if( introScenes.Length > (actClip + 1) && introScenes[actClip + 1] != null)
					{
						introScenes[actClip].SetActive(false);
						actClip ++;
						introScenes[actClip].SetActive(true);
						introScenes[actClip].GetComponent<Animation>().Play();
					}
					else
					{
						state = State.fadeOut;
						showSkip = false;
						if(  screenOverlay != null )
							screenOverlay.FadeOut(false);
					}
				}
				break;

			case State.fadeOut:
				// Music volume follows the overlay inversely: alpha 0.4 gives volume 0.6, so the
				// music is silent once the screen is covered.
				GetComponent<AudioSource>().volume = 1f -screenOverlay.GetAlpha();
				if(  screenOverlay.GetAlpha() > 0.99f )
					state = State.readyToEnd;
				break;

			case State.readyToEnd:
				// Switching to end before starting Load makes sure the coroutine starts only once.
				state = State.end;
				StartCoroutine(Load());
				break;
		}
	}

	IEnumerator Load()
	{
		Debug.Log("Intro: Load()");
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
		Handheld.StartActivityIndicator();
		// Lets a frame pass after starting the activity indicator and before the scene load
		// begins.
		yield return new WaitForSeconds(0.0f);

		Debug.Log("Intro: LoadLevel(2)");
		UnityEngine.SceneManagement.SceneManager.LoadScene(2);
	}
}
