/*
 * Draws a gained-XP number as a centred GUI label that moves vertically by way over duration
 * seconds and fades out, then destroys its own GameObject. Setup must run first, since OnGUI reads
 * the text and style it stores. The counter, advanced in Update, drives the position, the fade and
 * the removal.
 */
using UnityEngine;

public class FlyingXP : MonoBehaviour
{
	private string		text;

	private float		counter;
	
	private Vector2		startPos;
	private float		way;
	private float		duration;

	private GUIStyle	style;

	public void Setup(int _value, Vector2 _startPos, float _way, float _duration, GUIStyle _style)
	{
		text		= _value.ToString();
		way			= _way;
		duration	= _duration;
		style		= _style;

		startPos.Set((GuiScaling.scaledWidth - style.fixedWidth) * 0.5f, GuiScaling.scaledHeight * 0.3f);
		
		useGUILayout = false;
	}
	
	private void Update()
	{
		counter += Time.deltaTime;
		
		if( counter >= duration )
		{
			Destroy(gameObject);
		}
	}
	
	private void OnGUI()
	{
		GUI.depth = 10;
		
		Color col = GUI.color;
		
		if( counter > 0.5f * duration )
		{
			// Fading happens only in the second half of the duration: a duration of 2 and a
			// counter of 1.5 give alpha 0.5.
			GUI.color = new Color(col.r, col.g, col.b, 1.0f - ((counter - 0.5f*duration) / (0.5f * duration)));
		}

		GuiScaling.SetScaling(true);
		
		GUI.Label(new Rect(startPos.x, startPos.y + way * (counter / duration), style.fixedWidth, style.fixedHeight), text, style);
		
		GuiScaling.SetScaling(false);

		GUI.color = col;
	}
}
