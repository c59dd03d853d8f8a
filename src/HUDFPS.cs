/*
 * Counts frames until `interval` seconds have passed, then shows their rate in the top-left
 * corner. For example, 30 frames in 0.5 s gives "60.0 FPS".
 */
using UnityEngine;

public class HUDFPS : MonoBehaviour
{
	public float interval = 0.5f;

	private int frames;
	private float time;
	private string text = string.Empty;

	void Update()
	{
		frames++;
		time += Time.deltaTime;
		if(time >= interval)
		{
			text = (frames / time).ToString("F1") + " FPS";
			frames = 0;
			time = 0f;
		}
	}

	void OnGUI()
	{
		GUI.Label(new Rect(5, 5, 120, 25), text);
	}
}
