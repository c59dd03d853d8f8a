// Stand-in for the touch gesture plugin: tap, drag and pinch gestures and their recognizers.
using UnityEngine;

public class TapGesture : DiscreteGesture
{
}

public class DragGesture : ContinuousGesture
{
	public Vector2 DeltaMove;
}

public class PinchGesture : ContinuousGesture
{
	public float Delta;
	public float Gap;	// distance of the two fingers
}

// one finger down and up again without moving past MoveTolerance
public class TapRecognizer : DiscreteGestureRecognizer<TapGesture>
{
	protected override void Recognize(TapGesture _gesture, Touch[] _touches)
	{
		if (_gesture.Fingers.Count == 0)
		{
			if (CountDown(_touches) == 1 && _touches[0].phase == TouchPhase.Began)
				Begin(_gesture, _touches);
			return;
		}
		bool down = Track(_gesture, _touches);
		_gesture.Position = _gesture.Fingers[0].Position;
		if (CountDown(_touches) > 1 || (_gesture.Position - _gesture.StartPosition).magnitude > MoveTolerance)
			SetState(_gesture, GestureRecognitionState.Failed);
		else if (!down)
			SetState(_gesture, GestureRecognitionState.Ended);
	}
}

// one finger that moves past MoveTolerance: Started, Updated each frame it moves, Ended when it lifts
public class DragRecognizer : ContinuousGestureRecognizer<DragGesture>
{
	protected override void Recognize(DragGesture _gesture, Touch[] _touches)
	{
		if (_gesture.Fingers.Count == 0)
		{
			if (CountDown(_touches) == 1 && _touches[0].phase == TouchPhase.Began)
				Begin(_gesture, _touches);
			return;
		}
		bool down = Track(_gesture, _touches) && CountDown(_touches) == 1;
		Vector2 pos = _gesture.Fingers[0].Position;
		_gesture.DeltaMove = pos - _gesture.Position;
		_gesture.Position = pos;
		if (_gesture.State == GestureRecognitionState.Ready)
		{
			// ends no sooner than the frame after Started, so that a listener can take the focus first
			if ((pos - _gesture.StartPosition).magnitude > MoveTolerance)
			{
				_gesture.DeltaMove = pos - _gesture.StartPosition;
				SetState(_gesture, GestureRecognitionState.Started);
			}
			else if (!down)
				SetState(_gesture, GestureRecognitionState.Failed);
			return;
		}
		if (_gesture.DeltaMove != Vector2.zero)
		{
			SetState(_gesture, GestureRecognitionState.InProgress);
			RaiseEvent(_gesture);
		}
		if (!down)
		{
			_gesture.DeltaMove = Vector2.zero;
			SetState(_gesture, GestureRecognitionState.Ended);
		}
	}
}

// two fingers; Delta is the change of their distance since the last event
public class PinchRecognizer : ContinuousGestureRecognizer<PinchGesture>
{
	protected override void Recognize(PinchGesture _gesture, Touch[] _touches)
	{
		if (_gesture.Fingers.Count == 0)
		{
			if (CountDown(_touches) == 2)
			{
				Begin(_gesture, _touches);
				_gesture.Gap = Vector2.Distance(_gesture.Fingers[0].Position, _gesture.Fingers[1].Position);
			}
			return;
		}
		bool down = Track(_gesture, _touches) && CountDown(_touches) == 2;
		if (!down)
		{
			_gesture.Delta = 0f;
			SetState(_gesture, _gesture.State == GestureRecognitionState.Ready ? GestureRecognitionState.Failed : GestureRecognitionState.Ended);
			return;
		}
		float gap = Vector2.Distance(_gesture.Fingers[0].Position, _gesture.Fingers[1].Position);
		Vector2 pos = Centre(_gesture);
		_gesture.Delta = gap - _gesture.Gap;
		if (_gesture.State == GestureRecognitionState.Ready)
		{
			if (Mathf.Abs(_gesture.Delta) > MoveTolerance)
			{
				_gesture.Gap = gap;
				_gesture.Position = pos;
				SetState(_gesture, GestureRecognitionState.Started);
			}
			return;
		}
		if (_gesture.Delta != 0f || pos != _gesture.Position)
		{
			_gesture.Gap = gap;
			_gesture.Position = pos;
			SetState(_gesture, GestureRecognitionState.InProgress);
			RaiseEvent(_gesture);
		}
	}
}
