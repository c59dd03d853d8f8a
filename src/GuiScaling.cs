/*
 * Computes a screen-to-GUI scale once and publishes it through static properties that the static
 * helpers read. Only the first component's Awake fills these values, so the helpers give useful
 * results only after it has run. The larger screen side is always treated as the width, and one
 * uniform factor makes a 1024x768 layout fit the screen. IMGUI code lays out in scaled units and
 * then turns the matrix on through SetScaling.
 */
using UnityEngine;

public class GuiScaling : MonoBehaviour 
{
	static private GuiScaling instance = null;
	
	static public float realWidth 			{get ; protected set;}
	static public float realHeight 			{get ; protected set;}
	static public Rect realScreenRect 		{get; protected set;}
	static public float realDiagonal 		{get ; protected set;}
	
	static public float scaledWidth 		{get ; protected set;}
	static public float scaledHeight 		{get ; protected set;}
	static public float scaledDiagonal 		{get ; protected set;}
	static public Rect scaledScreenRect 	{get ; protected set;}
	static public Rect scaledScreenSquare 	{get; protected set;}
	
	static public float factor 				{get ; protected set;}
	static public Matrix4x4 matrix 			{get ; protected set;}
	
	public void Awake()
	{
		// Later instances remove only this component, not their GameObject, and leave the statics
		// unchanged.
		if (instance != null)
		{
			Destroy(this);
		}
		else
		{
			instance = this;
			
			if (Screen.width > Screen.height)
			{
				realWidth = Screen.width;
				realHeight = Screen.height;
			}
			else
			{
				realWidth = Screen.height;
				realHeight = Screen.width;
			}

			// The smaller ratio is used, so the scaled size is at least 1024x768. For 1920x1080
			// the factor is 1.40625, which gives 1365.3x768.
			factor = (realHeight / 768) <= (realWidth / 1024) ? (realHeight / 768) : (realWidth / 1024);
			scaledWidth = realWidth / factor;
			scaledHeight = realHeight / factor;
			matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(factor, factor, 1));
			
			scaledScreenRect = new Rect(0, 0, scaledWidth, scaledHeight);
            scaledScreenSquare = new Rect((scaledWidth - scaledHeight) * 0.5f, 0 , scaledHeight, scaledHeight);
			scaledDiagonal = Mathf.Sqrt(scaledWidth * scaledWidth + scaledHeight * scaledHeight);
			realDiagonal = Mathf.Sqrt(realWidth * realWidth + realHeight * realHeight);
			
			realScreenRect = new Rect(0,0,realWidth, realHeight);
		}
	}

	static public bool IsFingerInScaledRect(Vector2 _pos, Rect _rect)
	{
		// Converts screen pixels to scaled units relative to the rect, and flips y because screen
		// positions start at the bottom while GUI rects start at the top.
		Vector2 posScaled = new Vector2(_pos.x / factor - _rect.x, (realHeight - _pos.y) / factor - _rect.y);

		//fail fast
		if (posScaled.x < 0 || posScaled.x > _rect.width) return false;
		if (posScaled.y < 0 || posScaled.y > _rect.height) return false;

		return true;
	}
			
	static public void SetScaling(bool _set)
	{
		GUI.matrix = _set ? GuiScaling.matrix : Matrix4x4.identity;
	}
	
	static public Rect CreateRectScaled(float _x, float _y, float _width, float _height)
	{
		Rect rect = new Rect();

		// A zero or negative size means the full scaled screen, and a zero or negative position
		// centres the rect. For example, width 200 with x 0 on a 1024-wide screen gives x 412.
		rect.width = _width > 0 ? _width : scaledWidth;
		rect.height = _height > 0 ? _height : scaledHeight;
		rect.x =  _x > 0  ? _x : scaledWidth / 2 - rect.width/ 2; 
		rect.y = _y > 0 ? _y : scaledHeight / 2 -  rect.height / 2; 
		
		return rect;
	}
}
