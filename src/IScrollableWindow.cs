/*
 * Base for saved windows scrolled by dragging. Each drag update sets a per-frame scroll step, and
 * Update applies it with damping that fades after release. Update clamps scrolling between the
 * content's overflow and 0, or centres content that is shorter than the screen.
 */
using UnityEngine;

public abstract class IScrollableWindow : ISavedata {
	
	public float dampingFactor = 1f;
	public float sensitivity = 1.8f;
	public float smooth = 0.8f;
	
	protected DragRecognizer	dragRecognizer;
	protected float				scrolling;
	protected bool				scrollingActive;
	protected float				delta;
	protected float				damping;
	protected Rect				rectGroup;
	protected bool				buttonLocked;

	void OnEnable() {
		
		dragRecognizer = GetComponent<DragRecognizer>();
		dragRecognizer.OnGesture += OnDrag;
		
		useGUILayout = false;
	}
	
	void OnDisable() {
		
		scrollingActive = false;
		dragRecognizer.OnGesture -= OnDrag;
		buttonLocked = false;
	}
	
	public void OnDrag(DragGesture _gesture) {
		
		scrollingActive = _gesture.Phase != ContinuousGesturePhase.Ended; 

		if (_gesture.Phase == ContinuousGesturePhase.Updated) {
			
			// The step is scaled and y-inverted, and damping restarts at 1 on every update.
			delta = -_gesture.DeltaMove.y / GuiScaling.factor;
			damping = 1f;
			
			buttonLocked = true;
		}
	}
	
	protected virtual void Update() {
		
		// Content 1200 high on an 800 screen gives a range of -400 to 0, while content 600 high is
		// centred at 100.
		if (rectGroup.height < GuiScaling.scaledHeight)
			scrolling = (GuiScaling.scaledHeight - rectGroup.height) * 0.5f;
		else
		 	scrolling = Mathf.Clamp(scrolling + delta * damping, -(rectGroup.height - GuiScaling.scaledHeight), 0f);
		
		// reduce scrolling
		if (Mathf.Abs(delta / GuiScaling.factor) < 1f)
			delta = 0.0f;
		else if (!scrollingActive)
			damping = Mathf.Clamp01(damping - Time.deltaTime * dampingFactor);
		
		if (!scrollingActive) {
			buttonLocked = false;
		}
	}
} // IScrollableWindow
