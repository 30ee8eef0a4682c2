/*
 * Recognizes a touch taking hold of this object (with requireCollision, a touch that began on it).
 * The first touch the recognizer ever follows reports Began on the frame it comes down; Ended is
 * the touch taking hold (the next frame for that first touch, the frame it comes down for every
 * later one), reported once while it stays down on the object. Failed is the touch letting go:
 * lifted, cancelled or, with requireCollision, off the object; nothing more follows until the
 * next touch.
 */
using UnityEngine;

[AddComponentMenu("Propulsion/Gesture Recognizer/Hold Gesture Recognizer")]
public class Prop_HoldGestureRecognizer : Prop_GestureRecognizer
{
    private bool began;

    public override void Evaluate()
    {
        if (!enabled || gestureTouches.Count == 0 || state == Prop_GestureRecognizerState.Failed)
        {
            return;
        }
        Prop_GestureTouch touch = gestureTouches[0];
        bool onObject = !requireCollision || (touch.hitSuccess && touch.hit.transform == transform);
        if (!onObject || touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
        {
            ChangeState(Prop_GestureRecognizerState.Failed);
        }
        else if (!began)
        {
            began = true;
            ChangeState(Prop_GestureRecognizerState.Began);
        }
        else if (state != Prop_GestureRecognizerState.Ended)
        {
            ChangeState(Prop_GestureRecognizerState.Ended);
        }
    }
}
