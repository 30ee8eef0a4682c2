/*
 * Turns hold gestures on this object into messages sent to another object. While a hold is in
 * progress it sends the "on" method name with its string, and when the hold ends it sends the
 * "off" method name with its string. The recognizer and button components are found or added
 * lazily through their properties. Each forwarded event also goes to the button component.
 */
using UnityEngine;

public class HoldButtonHandling : MonoBehaviour {
    [SerializeField]
    protected GameObject    _scriptToCall;
    [SerializeField]
    protected MonoBehaviour _scriptClass;
    [SerializeField]
    protected string        _methodToRunOn;
    [SerializeField]
    protected string        _methodToRunOff;
    [SerializeField]
    protected string        _variableToPassOn;
    [SerializeField]
    protected string        _variableToPassOff;

    #region Properties

    /// <summary>
    /// A reference to the object which contains the method which will be called on tap
    /// This can be left blank for something which won't be instantiated (i.e. static cubes)
    /// </summary>
    public GameObject ScriptToCall {
        get { return this._scriptToCall; }
        set { this._scriptToCall = value; }
    }

    public MonoBehaviour ScriptClass {
        get { return this._scriptClass; }
        set { this._scriptClass = value; }
    }

    public string MethodToRunOn {
        get { return this._methodToRunOn; }
        set { this._methodToRunOn = value; }
    }

    public string MethodToRunOff {
        get { return this._methodToRunOff; }
        set { this._methodToRunOff = value; }
    }

    public string VariableToPassOn {
        get { return this._variableToPassOn; }
        set { this._variableToPassOn = value; }
    }

    public string VariableToPassOff {
        get { return this._variableToPassOff; }
        set { this._variableToPassOff = value; }
    }

    protected Prop_HoldGestureRecognizer _holdGestureRecognizer;
    public Prop_HoldGestureRecognizer HoldGestureRecognizer {
      get {
        if (this._holdGestureRecognizer != null) {
          return this._holdGestureRecognizer;
        }       
        // This is reached only while the cache is empty, so the handler subscription below
        // normally happens once. A recognizer added here requires a collision.
        this._holdGestureRecognizer = gameObject.GetComponent<Prop_HoldGestureRecognizer>();
        if (this._holdGestureRecognizer == null)
        {
          this._holdGestureRecognizer = gameObject.AddComponent<Prop_HoldGestureRecognizer>();
          this._holdGestureRecognizer.requireCollision = true;
        }
        this._holdGestureRecognizer.gestureRecognizerEventHandler += OnButtonHold;
        return this._holdGestureRecognizer;
      }
    }

    protected Prop_InterfaceButtonHold _interfaceButton;
    public Prop_InterfaceButtonHold InterfaceButton {
      get {
        if (this._interfaceButton != null) {
          return this._interfaceButton;
        }
        // This is the same find-or-add pattern as the recognizer, but nothing is subscribed.
        this._interfaceButton = gameObject.GetComponent<Prop_InterfaceButtonHold>();
        if (this._interfaceButton == null)
        {
          this._interfaceButton = gameObject.AddComponent<Prop_InterfaceButtonHold>();
        }
        return this._interfaceButton;
      }
    }

    #endregion    

    // Use this for initialization
    void Awake () {
        // Reading the property finds or creates the recognizer and hooks up OnButtonHold before
        // any gesture arrives.
        this.HoldGestureRecognizer.enabled = true;
        this.tapped = false;
    }

    /// <summary>
    /// This is false after Awake and set on the first non-ended event; nothing in this class clears
    /// it.
    /// </summary>
    bool tapped;

    void OnButtonHold(Prop_GestureRecognizer gestureRecognizer) {
      // A failed gesture returns a non-static, enabled button to Normal. The event then still
      // falls through to the branches below.
      if (!this.InterfaceButton.IsStatic && gestureRecognizer.state == Prop_GestureRecognizerState.Failed && this.InterfaceButton.State != Prop_GuiControlState.Disabled) {
        this.InterfaceButton.State = Prop_GuiControlState.Normal;
      }   

      // An ended hold sends the "off" message whatever tapped is. SendMessage skips a missing
      // receiver silently.
      if (gestureRecognizer.state == Prop_GestureRecognizerState.Ended) {
        if (ScriptToCall) {
          ScriptToCall.SendMessage(MethodToRunOff, VariableToPassOff, SendMessageOptions.DontRequireReceiver);
        }
        this.InterfaceButton.OnButtonHold(gestureRecognizer);
        return;
      }

      // For example, a first Began event only sets tapped and sends nothing. A following Changed
      // event sends MethodToRunOn with VariableToPassOn and forwards the event to the button.
      if (gestureRecognizer.state != Prop_GestureRecognizerState.Ended && tapped) {
        if (ScriptToCall) {
          ScriptToCall.SendMessage(MethodToRunOn, VariableToPassOn, SendMessageOptions.DontRequireReceiver);
        }
        this.InterfaceButton.OnButtonHold(gestureRecognizer);
      } else if (gestureRecognizer.state != Prop_GestureRecognizerState.Ended && !tapped) {
        tapped = true;
      }
    }
}
