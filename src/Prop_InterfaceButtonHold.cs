/*
 * Turns a hold gesture into a press-and-release button. A lazily created hold recognizer calls
 * OnButtonHold, which starts the OnDown or OnUp coroutine by name, depending on the
 * goingDown/goingUp flags. OnDown marks the control Active and shrinks it to 90% of the scale
 * captured in Awake. OnUp restores Normal, animates back to that scale, plays the AudioSource and
 * sends MethodToRun to ScriptToCall. The two coroutines stop each other by name, so they must be
 * started through the string overload of StartCoroutine.
 */
using System.Collections;
using Prop_Animation;
using UnityEngine;

[AddComponentMenu("Propulsion/GUI/Hold Button")]
public class Prop_InterfaceButtonHold : Prop_InterfaceButton
{
    /// <summary>
    /// This is the scale captured in Awake; every press and release scales relative to it, not to
    /// the current scale.
    /// </summary>
    private Vector3 startScale;
    protected Prop_Animator _animator;
    /// <summary>
    /// goingDown starts false and goingUp true, and the two coroutines always flip them together,
    /// so exactly one is set at a time. Each coroutine acts only on its first run after the other
    /// one.
    /// </summary>
    private bool goingDown;
    private bool goingUp = true;
    protected Prop_HoldGestureRecognizer _holdGestureRecognizer;

    public override Prop_GuiControlState State
    {
        get
        {
            return base.State;
        }
        // Writes _state directly. Unless IsStatic is set, it keeps Index and Content.Index equal
        // to the numeric state, and it then enables the hold recognizer for every state except
        // Disabled.
        set
        {
            if (!IsStatic)
            {
                Index = (int)value;
                if (Content != null)
                {
                    Content.Index = Index;
                }
            }
            _state = value;
            HoldGestureRecognizer.enabled = State != Prop_GuiControlState.Disabled;
        }
    }

    /// <summary>
    /// Reports no tap recognizer; this button takes its input from HoldGestureRecognizer instead.
    /// </summary>
    public override Prop_TapGestureRecognizer TapGestureRecognizer
    {
        get
        {
            return null;
        }
    }

    /// <summary>
    /// Finds or adds the recognizer once and caches it. requireCollision is set only on a
    /// recognizer this getter adds. OnButtonHold is attached only if ScriptToCall is set at that
    /// first call, so assigning ScriptToCall later leaves the handler unwired.
    /// </summary>
    public Prop_HoldGestureRecognizer HoldGestureRecognizer
    {
        get
        {
            if (_holdGestureRecognizer != null)
            {
                return _holdGestureRecognizer;
            }
            _holdGestureRecognizer = gameObject.GetComponent<Prop_HoldGestureRecognizer>();
            if (_holdGestureRecognizer == null)
            {
                _holdGestureRecognizer = gameObject.AddComponent<Prop_HoldGestureRecognizer>();
                _holdGestureRecognizer.requireCollision = true;
            }
            if (ScriptToCall != null)
            {
                _holdGestureRecognizer.gestureRecognizerEventHandler = OnButtonHold;
            }
            return _holdGestureRecognizer;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // The added source has playOnAwake off, so it sounds only when OnUp plays it.
        if (AudioFeedback)
        {
            if (GetComponent<AudioSource>() == null)
            {
                var audioSource = gameObject.AddComponent<AudioSource>();
                audioSource.playOnAwake = false;
            }
        }
        startScale = transform.localScale;
        HoldGestureRecognizer.enabled = State != Prop_GuiControlState.Disabled;
    }

    public void OnButtonHold(Prop_GestureRecognizer gestureRecognizer)
    {
        // While up, any event starts OnDown. While down, any event other than Ended starts OnUp,
        // and Ended does nothing.
        if (gestureRecognizer.state != Prop_GestureRecognizerState.Ended && goingDown)
        {
            StartCoroutine("OnUp");
        }
        else if (goingUp)
        {
            StartCoroutine("OnDown");
        }
    }

    protected virtual IEnumerator OnDown()
    {
        // Waiting one frame first lets a StopCoroutine from the opposite coroutine cancel this one
        // before it changes anything.
        yield return null;
        // State is set to Active even on a repeat call, before the goingDown check.
        State = Prop_GuiControlState.Active;
        if (!goingDown)
        {
            StopCoroutine("OnUp");
            goingUp = false;
            goingDown = true;
            if (VisualFeedback)
            {
                if (_animator != null)
                {
                    _animator.AnimationControl.Stop();
                }
                // Snaps straight to 90% and then runs ScaleToLocal to the same 90% over 0.1 s,
                // replacing the animation stopped just above.
                transform.localScale = startScale * 0.9f;
                _animator = transform.ScaleToLocal(startScale * 0.9f, 0.1f);
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    protected virtual IEnumerator OnUp()
    {
        yield return null;
        if (!goingUp)
        {
            StopCoroutine("OnDown");
            goingDown = false;
            State = Prop_GuiControlState.Normal;
            goingUp = true;
            if (VisualFeedback)
            {
                if (_animator != null)
                {
                    _animator.AnimationControl.Stop();
                }
                // Release starts from the pressed size and grows back to startScale over 0.3 s,
                // for example 1 → 0.9 → 1.
                transform.localScale = startScale * 0.9f;
                _animator = transform.ScaleToLocal(startScale, 0.3f);
            }
            if (AudioFeedback)
            {
                // Plays the AudioSource that Awake adds when AudioFeedback is set.
                audio.Play();
            }
            if (ScriptToCall)
            {
                // DontRequireReceiver makes a target without MethodToRun a silent no-op rather
                // than an error.
                ScriptToCall.SendMessage(MethodToRun, VariableToPass, SendMessageOptions.DontRequireReceiver);
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Shrinks the current scale by 10%, then after 0.1 s snaps to startScale rather than back to
    /// the scale it started from.
    /// </summary>
    protected virtual IEnumerator Popper()
    {
        transform.localScale *= 0.9f;
        yield return new WaitForSeconds(0.1f);
        transform.localScale = startScale;
    }
}
