/*
 * State of a gesture recognizer. Possible: nothing recognized yet (the state a new gesture starts
 * in). Began and Changed: a continuous gesture is under way. Ended: the gesture completed. Failed:
 * the touches cannot make this gesture any more, or were cancelled.
 */
public enum Prop_GestureRecognizerState
{
    Possible,
    Began,
    Changed,
    Ended,
    Failed
}
