/*
 * Recognizes a drag of the primary touch. It stays Possible until the touch has moved more than the
 * touch slop from where it began; then Began, then Changed on every frame the touch stays down,
 * then Ended when it lifts (Failed if it is cancelled). A touch that lifts before moving that far
 * makes no pan and no call. translation is the movement since the touch began, in screen pixels;
 * deltaTranslation is the movement since the last call (at Began, the whole translation).
 */
using UnityEngine;

[AddComponentMenu("Propulsion/Gesture Recognizer/Pan Gesture Recognizer")]
public class Prop_PanGestureRecognizer : Prop_GestureRecognizer
{
    public Vector2 translation = Vector2.zero;
    public Vector2 deltaTranslation = Vector2.zero;

    public override void Evaluate()
    {
        if (!Following)
        {
            return;
        }
        Prop_GestureTouch touch = gestureTouches[0];
        Vector2 newTranslation = touch.position - touch.startPosition;
        if (state == Prop_GestureRecognizerState.Possible)
        {
            if (newTranslation.magnitude <= TouchSlop)
            {
                return;
            }
            TouchPhase phase = touch.phase;
            translation = newTranslation;
            deltaTranslation = newTranslation;
            ChangeState(Prop_GestureRecognizerState.Began);
            // A touch that passes the slop on the frame it lifts begins and ends at once.
            if (state == Prop_GestureRecognizerState.Began && (phase == TouchPhase.Ended || phase == TouchPhase.Canceled))
            {
                deltaTranslation = Vector2.zero;
                ChangeState(phase == TouchPhase.Ended ? Prop_GestureRecognizerState.Ended : Prop_GestureRecognizerState.Failed);
            }
            return;
        }
        deltaTranslation = newTranslation - translation;
        translation = newTranslation;
        if (touch.phase == TouchPhase.Ended)
        {
            ChangeState(Prop_GestureRecognizerState.Ended);
        }
        else if (touch.phase == TouchPhase.Canceled)
        {
            ChangeState(Prop_GestureRecognizerState.Failed);
        }
        else
        {
            ChangeState(Prop_GestureRecognizerState.Changed);
        }
    }
}
