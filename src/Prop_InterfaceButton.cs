/*
 * Four-frame sprite button. Its state picks the frame (Normal 0, Over 1, Active 2, Disabled 3) of
 * the button and of its optional content sprite, unless the button is static. A tap that completes
 * on the button's own collider sends MethodToRun with VariableToPass to ScriptToCall. The tap
 * recognizer is found or added on first use and is off while the button is disabled; subclasses
 * that use another recognizer return null from TapGestureRecognizer.
 */
using UnityEngine;

[AddComponentMenu("Propulsion/GUI/Button")]
public class Prop_InterfaceButton : Prop_InterfaceControl
{
    [SerializeField] protected GameObject _scriptToCall;
    [SerializeField] protected string _methodToRun;
    [SerializeField] protected string _variableToPass;
    [SerializeField] protected bool _isStatic;
    [SerializeField] protected bool _audioFeedback;
    [SerializeField] protected bool _visualFeedback;
    [SerializeField] protected Prop_InterfaceSprite _content;

    protected Prop_TapGestureRecognizer _tapGestureRecognizer;

    public GameObject ScriptToCall
    {
        get { return _scriptToCall; }
        set { _scriptToCall = value; }
    }

    public string MethodToRun
    {
        get { return _methodToRun; }
        set { _methodToRun = value; }
    }

    public string VariableToPass
    {
        get { return _variableToPass; }
    }

    /// <summary>
    /// A static button keeps its frame whatever its state.
    /// </summary>
    public bool IsStatic
    {
        get { return _isStatic; }
    }

    public bool AudioFeedback
    {
        get { return _audioFeedback; }
    }

    public bool VisualFeedback
    {
        get { return _visualFeedback; }
    }

    public Prop_InterfaceSprite Content
    {
        get { return _content; }
    }

    public override Prop_GuiControlState State
    {
        get
        {
            return base.State;
        }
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
            base.State = value;
            if (TapGestureRecognizer != null)
            {
                TapGestureRecognizer.enabled = State != Prop_GuiControlState.Disabled;
            }
        }
    }

    public virtual Prop_TapGestureRecognizer TapGestureRecognizer
    {
        get
        {
            if (_tapGestureRecognizer == null)
            {
                _tapGestureRecognizer = gameObject.GetComponent<Prop_TapGestureRecognizer>();
                if (_tapGestureRecognizer == null)
                {
                    _tapGestureRecognizer = gameObject.AddComponent<Prop_TapGestureRecognizer>();
                    _tapGestureRecognizer.requireCollision = true;
                }
            }
            // Set on every read, so a copied button reports to itself.
            _tapGestureRecognizer.gestureRecognizerEventHandler = OnButtonTap;
            return _tapGestureRecognizer;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        if (TapGestureRecognizer != null)
        {
            TapGestureRecognizer.enabled = State != Prop_GuiControlState.Disabled;
        }
    }

    protected virtual void OnButtonTap(Prop_GestureRecognizer gestureRecognizer)
    {
        if (gestureRecognizer.state == Prop_GestureRecognizerState.Ended && ScriptToCall)
        {
            ScriptToCall.SendMessage(MethodToRun, VariableToPass, SendMessageOptions.DontRequireReceiver);
        }
    }
}
