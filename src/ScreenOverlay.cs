/*
 * Draws a texture over the whole screen with an alpha that Update moves toward 1 or toward 0 at
 * 1/fadeTime per second, starting from startAlpha. FadeOut(true) makes it fade toward transparent
 * and FadeOut(false) toward opaque; other scripts poll GetAlpha to learn when a fade is done.
 */
using UnityEngine;

public class ScreenOverlay : MonoBehaviour
{
	public float fadeTime; // fade time in seconds (overall)
	public float startAlpha = 1f; // alpha in intro (time <= 0)
	public Texture2D texture;
	public bool destroyOnFadeout = true;
	public int guiDepth;

	private float alpha; // current alpha [0;1]
	private float speed; // fade speed
	private bool fadeOut; // fade-in = false, fade-out = true;
	private float size;

	// called when the object is created
	public void Awake()
	{
		alpha = startAlpha;
	}

	// called after awake()
	void Start()
	{
		// A non-positive fadeTime falls back to speed 1; e.g. fadeTime 0.5 gives speed 2, so a
		// full fade takes half a second.
		speed = fadeTime > 0 ? 1f / fadeTime : 1f;
		float s = GuiScaling.realWidth;
		// The texture is drawn as a square with the larger real screen side, so it covers the
		// screen in either orientation.
		size = (s > GuiScaling.realHeight) ? s : GuiScaling.realHeight;
		useGUILayout = false;
	}

	// update fade seaquence
	void Update()
	{
		if(  fadeOut && alpha > 0
		||  !fadeOut && alpha < 1 )
		{
			// Fading out is not clamped at 0; OnGUI simply stops drawing once alpha is no longer
			// above 0.
			if(  fadeOut )
			     alpha -= Time.deltaTime * speed;
			else {
				alpha += Time.deltaTime * speed;
				if(  alpha > 1 )
					alpha = 1;
			}
		}
	}

	// draw the texture
	void OnGUI()
	{
		GuiScaling.SetScaling(false);
		if(  alpha > 0 )
		{
			GUI.depth = guiDepth;
			GUI.color = new Color(1, 1, 1, alpha);
			GUI.DrawTexture(new Rect(0,0, size, size), texture);
			GUI.color = Color.white;
		}
		GuiScaling.SetScaling(true);
	}
	
	public void FadeOut(bool _fadeOut)
	{
		fadeOut = _fadeOut;
	}

	public float GetAlpha()
	{
		return alpha;
	}
}
