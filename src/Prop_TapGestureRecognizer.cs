/*
 * Recognizes a tap: the primary touch lifts without having moved more than the touch slop from
 * where it began. State: Possible while the touch is down, then Ended when it lifts in place, or
 * Failed as soon as it moves too far (a drag or scroll) or is cancelled. The handler is called
 * once, with Ended or Failed. Without requireCollision it listens to the whole screen, and the
 * caller looks at gestureTouches[0].hit to see what was tapped.
 */
using UnityEngine;

[AddComponentMenu("Propulsion/Gesture Recognizer/Tap Gesture Recognizer")]
public class Prop_TapGestureRecognizer : Prop_GestureRecognizer
{
    public override void Evaluate()
    {
        if (!Following || state != Prop_GestureRecognizerState.Possible)
        {
            return;
        }
        Prop_GestureTouch touch = gestureTouches[0];
        if ((touch.position - touch.startPosition).magnitude > TouchSlop || touch.phase == TouchPhase.Canceled)
        {
            ChangeState(Prop_GestureRecognizerState.Failed);
        }
        else if (touch.phase == TouchPhase.Ended)
        {
            ChangeState(Prop_GestureRecognizerState.Ended);
        }
    }
}
