/*
 * Base for recognizers of one-shot gestures: listeners hear only the Ended state, never Started or
 * Failed.
 */
using UnityEngine;

public abstract class DiscreteGestureRecognizer<T> : GestureRecognizerTS<T> where T : DiscreteGesture, new()
{
    protected override void OnStateChanged(Gesture sender)
    {
        base.OnStateChanged(sender);

        T gesture = (T)sender;

        if (gesture.State == GestureRecognitionState.Ended)
        {
            RaiseEvent(gesture);
        }
    }
}
