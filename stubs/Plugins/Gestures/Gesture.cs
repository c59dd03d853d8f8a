// Stand-in for the touch gesture plugin: gestures, fingers and the recognizer base that reads Input.touches each frame.
using System.Collections.Generic;
using UnityEngine;

public enum GestureRecognitionState { Ready, Started, InProgress, Failed, Ended }

public enum ContinuousGesturePhase { None, Started, Updated, Ended }

public class Finger
{
	public int Index;
	public Vector2 Position;
}

public class Gesture
{
	public List<Finger> Fingers = new List<Finger>();
	public Vector2 StartPosition;
	public Vector2 Position;
	public GestureRecognitionState State { get; internal set; }
	public GestureRecognitionState PreviousState { get; internal set; }
}

public class ContinuousGesture : Gesture
{
	public ContinuousGesturePhase Phase
	{
		get
		{
			switch (State)
			{
				case GestureRecognitionState.Started: return ContinuousGesturePhase.Started;
				case GestureRecognitionState.InProgress: return ContinuousGesturePhase.Updated;
				case GestureRecognitionState.Ended:
				case GestureRecognitionState.Failed: return ContinuousGesturePhase.Ended;
			}
			return ContinuousGesturePhase.None;
		}
	}
}

public abstract class GestureRecognizer : MonoBehaviour
{
	public float MoveTolerance = 10f;	// pixels a finger may move before a tap fails and a drag starts
}

public abstract class GestureRecognizerTS<T> : GestureRecognizer where T : Gesture, new()
{
	public event System.Action<T> OnGesture;
	T gesture;

	protected virtual void Update()
	{
		if (gesture == null)
			gesture = new T();
		Recognize(gesture, Input.touches);
	}

	protected abstract void Recognize(T _gesture, Touch[] _touches);

	protected virtual void Reset(T _gesture)
	{
		_gesture.State = _gesture.PreviousState = GestureRecognitionState.Ready;
		_gesture.Fingers.Clear();
	}

	protected virtual void OnStateChanged(Gesture _sender)
	{
	}

	protected void RaiseEvent(T _gesture)
	{
		if (OnGesture != null)
			OnGesture(_gesture);
	}

	protected void SetState(T _gesture, GestureRecognitionState _state)
	{
		_gesture.PreviousState = _gesture.State;
		_gesture.State = _state;
		OnStateChanged(_gesture);
		if (_state == GestureRecognitionState.Ended || _state == GestureRecognitionState.Failed)
			Reset(_gesture);
	}

	// takes the fingers now down as the gesture's fingers
	protected void Begin(T _gesture, Touch[] _touches)
	{
		for (int i = 0; i < _touches.Length; i++)
			if (IsDown(_touches[i]))
				_gesture.Fingers.Add(new Finger { Index = _touches[i].fingerId, Position = _touches[i].position });
		_gesture.StartPosition = _gesture.Position = Centre(_gesture);
	}

	// follows the gesture's fingers; false once one of them is lifted (its last position is kept)
	protected bool Track(T _gesture, Touch[] _touches)
	{
		bool down = true;
		foreach (Finger finger in _gesture.Fingers)
		{
			int i = System.Array.FindIndex(_touches, _t => _t.fingerId == finger.Index);
			if (i >= 0)
				finger.Position = _touches[i].position;
			down &= i >= 0 && IsDown(_touches[i]);
		}
		return down;
	}

	protected static Vector2 Centre(T _gesture)
	{
		Vector2 sum = Vector2.zero;
		foreach (Finger finger in _gesture.Fingers)
			sum += finger.Position;
		return sum / _gesture.Fingers.Count;
	}

	protected static int CountDown(Touch[] _touches)
	{
		return System.Array.FindAll(_touches, IsDown).Length;
	}

	protected static bool IsDown(Touch _touch)
	{
		return _touch.phase != TouchPhase.Ended && _touch.phase != TouchPhase.Canceled;
	}
}
