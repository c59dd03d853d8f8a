/*
 * Moves a GUI rectangle between an off and an on position: fadeState runs from 0 (rectOff) to 1
 * (rectOn), and rectCurrent is interpolated between them. Callers set the target with SetOnOff and
 * call Update every frame. Hit tests use rectCurrent, so they follow the moving element. fadeState
 * may run on to 1 + delayOut or down to -delayIn, which holds the element at its end position
 * before a later switch starts moving it. GetProgress clamps fadeState to [0;1].
 */
using UnityEngine;

public class UIpos
{
	public delegate void UIposDelegate(bool _on);

	private float delayOut;
	private float delayIn;
	private float fadeSpeed;
	private bool targetOn;
	public float fadeState;
	public UIposDelegate callback;
	
	public Rect rectOn {get; protected set;} // Rect when on
	public Rect rectOff {get; protected set;} // Rect when off
	public Rect rectCurrent {get; protected set;}

	public UIpos(Rect _rectOn, Rect _rectOff, float _fadeSpeed, bool _on)
	{
		delayOut = 0f;
		delayIn = 0f;
		rectOn = _rectOn;
		rectOff = _rectOff;
		targetOn = _on;
		fadeSpeed = _fadeSpeed;
		// The short constructor starts at the target end, so nothing moves until SetOnOff changes
		// the target.
		fadeState = targetOn ? 1f : 0f;
		ComputeCurrentRect();
	}

	public UIpos(Rect _rectOn, Rect _rectOff, float _fadeSpeed, float _delayIn, float _DelayOut, float _startProgress, bool _on)
	{
		delayOut = _DelayOut;
		delayIn = _delayIn;
		rectOn = _rectOn;
		rectOff = _rectOff;
		targetOn = _on;
		fadeSpeed = _fadeSpeed;
		fadeState = _startProgress;
		ComputeCurrentRect();
	}

	// is the ui element visible?
	public bool IsVisible()
	{
		return fadeState > 0 || targetOn;
	}

	// is the ui element ready (movement finished)
	public bool IsReady()
	{
		return fadeState >= 1;
	}

	// update the element, returns true while it is still changing
	public bool Update()
	{
		bool changed = false;

		// Example: with fadeSpeed 2 and delayOut 0.5, moving in counts up for 0.75 s; the last
		// 0.25 s above 1 is the pause before a later switch-off visibly starts.
		if(  targetOn && fadeState < 1 + delayOut )
		{
			fadeState += Time.deltaTime * fadeSpeed;
			changed = true;
		}
		else if( !targetOn && fadeState > -delayIn)
		{
			fadeState -= Time.deltaTime * fadeSpeed;
			changed = true;
		}

		if( changed )
		{
			// While fadeState is inside the delay range, every frame counts as changed, so the
			// callback can fire on several frames, not just once.
			if( callback != null )
			{
				if( targetOn && fadeState >= 1)
					callback(true);
				else if( !targetOn && fadeState <= 0)
					callback(false);
			}
			// Values outside [0;1] snap to the end rectangles, so the delay range never moves the
			// rectangle past rectOn or rectOff.
			if(  fadeState <= 0 )
				rectCurrent = rectOff;
			else if( fadeState >= 1 )
				rectCurrent = rectOn;
			else
				ComputeCurrentRect();
		}

		return changed;
	}

	// turn the element on or off
	public void SetOnOff(bool _on)
	{
		targetOn = _on;
	}

	// is the element on?
	public bool IsOn()
	{
		return targetOn;
	}

	// is the given point within?
	public bool IsIn(float _x, float _y)
	{
		if( _x < rectCurrent.x || _y < rectCurrent.y )
			return false;
		if( _x > rectCurrent.x + rectCurrent.width || _y > rectCurrent.y + rectCurrent.height)
			return false;
		return true;
	}
	public bool IsIn(Vector2 _pos)
	{
		return IsIn(_pos.x, _pos.y);
	}
	public bool IsInScaled(float _x, float _y)
	{
		// Converts a raw screen point with y growing upward into the scaled GUI space: y is
		// flipped against the real height, then both axes are divided by the scaling factor.
		return IsIn(_x / GuiScaling.factor, (GuiScaling.realHeight - _y) / GuiScaling.factor);
	}

	public float GetProgress()
	{
		return Mathf.Clamp01(fadeState);
	}

	// recalculate the current rectangle between start(off) and end(on)
	private void ComputeCurrentRect()
	{
		// Linear blend: at fadeState 0.25, x is 0.25 * rectOn.x + 0.75 * rectOff.x.
		rectCurrent = new Rect(fadeState * rectOn.x + (1f-fadeState) * rectOff.x,
							   fadeState * rectOn.y + (1f-fadeState) * rectOff.y,
							   fadeState * rectOn.width + (1f-fadeState) * rectOff.width,
							   fadeState * rectOn.height + (1f-fadeState) * rectOff.height);

	}
}
