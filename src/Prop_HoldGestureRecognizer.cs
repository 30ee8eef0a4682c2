/*
 * Recognizes a touch held down, with requireCollision a touch held on this object. Began on the
 * frame the touch comes down, then Changed on every frame it stays down (and on the object), then
 * Ended when it lifts there. Failed when, with requireCollision, the touch leaves the object, or
 * when it is cancelled; nothing more follows until the next touch.
 */
using UnityEngine;

[AddComponentMenu("Propulsion/Gesture Recognizer/Hold Gesture Recognizer")]
public class Prop_HoldGestureRecognizer : Prop_GestureRecognizer
{
    public override void Evaluate()
    {
        if (!Following)
        {
            return;
        }
        Prop_GestureTouch touch = gestureTouches[0];
        bool onObject = !requireCollision || (touch.hitSuccess && touch.hit.transform == transform);
        if (!onObject || touch.phase == TouchPhase.Canceled)
        {
            ChangeState(Prop_GestureRecognizerState.Failed);
        }
        else if (touch.phase == TouchPhase.Ended)
        {
            ChangeState(Prop_GestureRecognizerState.Ended);
        }
        else if (state == Prop_GestureRecognizerState.Possible)
        {
            ChangeState(Prop_GestureRecognizerState.Began);
        }
        else
        {
            ChangeState(Prop_GestureRecognizerState.Changed);
        }
    }
}
