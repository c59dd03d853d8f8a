/*
 * Marks one-shot gestures, as required by DiscreteGestureRecognizer's constraint.
 */
using UnityEngine;

public class DiscreteGesture : Gesture
{
}
