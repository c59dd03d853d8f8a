/*
 * Serializable popup descriptions edited in the Inspector: size, offset, anchor, fade and
 * background alpha, plus per-element styles. Hidden fields hold the position, strings and show
 * function assigned at runtime.
 */
using UnityEngine;

//======================================================================
[System.Serializable]
public class PopupStyleInfo
{
	public string hint;
	public GUIStyle style;
	public TextAnchor anchor;
	
	[HideInInspector]
	public Rect rect;
}

//======================================================================
[System.Serializable]
public class PopupInfo
{
	public string id;
	public PopupType type;
	public Vector2 size;
	public RectOffset offset;
    public TextAnchor anchor;
    public float fadeSpeed = 2.0f;
    public float alphaBg = 0.7f;
	
	public Direction fadeDirection;
	
	public PopupStyleInfo [] styles;
	
	//these fields are not shown in inspector to allow runtime updates
	[HideInInspector]
	public UIpos pos;
	
	[HideInInspector]
	public string [] strings;
	
	[HideInInspector]
	public HUD.Show showFunction;
}
