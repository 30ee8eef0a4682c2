/*
 * Base of the gesture recognizers. Prop_GestureManager hands every tracked touch to TouchEvent each
 * frame and calls Evaluate once after all touches are delivered; the subclasses move state there.
 * A touch is taken when it begins, and with requireCollision only when it began on this object's
 * own collider. Taken touches are kept in gestureTouches, the first one being the primary touch,
 * and stay readable after the gesture is over. A touch that an earlier recognizer consumed is
 * skipped; with consumeTouches this recognizer consumes the touches it takes, and the manager's
 * sort puts such recognizers first. Every state change calls gestureRecognizerEventHandler with
 * the recognizer. A touch that begins when none of the taken touches is still down starts a new
 * gesture, which clears gestureTouches and returns state to Possible without a call. Enabling and
 * disabling raise gestureEnabled and gestureDisabled, through which the manager keeps its list;
 * a disabled recognizer takes no touches and drops the gesture it had.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Prop_GestureRecognizer : MonoBehaviour, IComparable<Prop_GestureRecognizer>
{
    /// <summary>
    /// How far, in screen pixels, a touch may move from where it began and still count as held in
    /// place: a tap fails past it and a pan begins past it, so one touch is never both.
    /// </summary>
    protected const float TouchSlop = 20f;

    public Prop_GestureRecognizerState state = Prop_GestureRecognizerState.Possible;
    public List<Prop_GestureTouch> gestureTouches = new List<Prop_GestureTouch>();
    public bool requireCollision = false;
    public bool consumeTouches = false;
    public Action<Prop_GestureRecognizer> gestureRecognizerEventHandler;

    public static event Action<Prop_GestureRecognizer> gestureEnabled;
    public static event Action<Prop_GestureRecognizer> gestureDisabled;

    protected virtual void OnEnable()
    {
        if (gestureEnabled != null)
        {
            gestureEnabled(this);
        }
    }

    protected virtual void OnDisable()
    {
        gestureTouches.Clear();
        state = Prop_GestureRecognizerState.Possible;
        if (gestureDisabled != null)
        {
            gestureDisabled(this);
        }
    }

    public virtual void TouchEvent(Prop_GestureTouch touch)
    {
        if (!enabled)
        {
            return;
        }
        if (touch.phase == TouchPhase.Began)
        {
            // The manager reuses a finger's object, so a touch that begins is always a new one.
            gestureTouches.Remove(touch);
            if (touch.consumed)
            {
                return;
            }
            if (requireCollision && !(touch.startHitSuccess && touch.startHit.transform == transform))
            {
                return;
            }
            if (!HasTouchDown())
            {
                gestureTouches.Clear();
                state = Prop_GestureRecognizerState.Possible;
            }
            gestureTouches.Add(touch);
        }
        else if (touch.consumed || !gestureTouches.Contains(touch))
        {
            return;
        }
        if (consumeTouches)
        {
            touch.consumed = true;
        }
    }

    public virtual void Evaluate()
    {
    }

    /// <summary>
    /// Orders recognizers that consume touches before those that do not.
    /// </summary>
    public int CompareTo(Prop_GestureRecognizer other)
    {
        if (other == null)
        {
            return 1;
        }
        return other.consumeTouches.CompareTo(consumeTouches);
    }

    /// <summary>
    /// Sets the state and calls the handler. Callers read nothing of the recognizer after this,
    /// since the handler may disable it.
    /// </summary>
    protected void ChangeState(Prop_GestureRecognizerState newState)
    {
        state = newState;
        if (gestureRecognizerEventHandler != null)
        {
            gestureRecognizerEventHandler(this);
        }
    }

    /// <summary>
    /// True while the recognizer follows a taken touch and its gesture has not ended or failed.
    /// </summary>
    protected bool Following
    {
        get
        {
            return enabled && gestureTouches.Count > 0
                && state != Prop_GestureRecognizerState.Ended && state != Prop_GestureRecognizerState.Failed;
        }
    }

    protected bool HasTouchDown()
    {
        for (int i = 0; i < gestureTouches.Count; i++)
        {
            if (gestureTouches[i].phase != TouchPhase.Ended && gestureTouches[i].phase != TouchPhase.Canceled)
            {
                return true;
            }
        }
        return false;
    }
}
