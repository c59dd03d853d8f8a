/*
 * Base for recognizers of gestures that last over time. On each state change it raises the gesture
 * event when the gesture starts, when it ends, and when it fails after having left Ready.
 */
using UnityEngine;

public abstract class ContinuousGestureRecognizer<T> : GestureRecognizerTS<T> where T : ContinuousGesture, new()
{
    protected override void Reset(T gesture)
    {
        base.Reset(gesture);
    }

    protected override void OnStateChanged(Gesture sender)
    {
        base.OnStateChanged(sender);

        T gesture = (T)sender;

        switch (gesture.State)
        {
            case GestureRecognitionState.Started:
                {
                    RaiseEvent(gesture);
                    break;
                }
            case GestureRecognitionState.Ended:
                {
                    RaiseEvent(gesture);
                    break;
                }
            case GestureRecognitionState.Failed:
                {
                    // Failing straight from Ready means no Started event was raised, so listeners
                    // get no Failed event for a gesture they never saw begin.
                    if (gesture.PreviousState != GestureRecognitionState.Ready)
                    {
                        RaiseEvent(gesture);
                    }
                    break;
                }
        }
    }
}
