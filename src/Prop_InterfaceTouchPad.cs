/*
 * Touch pad control that either behaves as a normal pressable control or, when static, ignores
 * press events and lets a hold gesture recognizer on the same object drive it. The recognizer is
 * created on demand and routes its callbacks to OnButtonHold. That method sends the On message
 * with its argument to the target object when a hold ends, and the Off message otherwise. Setting
 * State also sets the frame index of this control and its content sprite, and turns the recognizer
 * off while the control is disabled.
 */
using System;
using UnityEngine;

[AddComponentMenu("Propulsion/GUI/Touch Pad")]
public class Prop_InterfaceTouchPad : Prop_InterfaceControl
{
//  -----------------------------------
//	PUBLIC MEMBERS
//	-----------------------------------

	//if this is true the touchpad will not change states on press. Instead the hold gesture recognizer calls a function on another script based on the variables we pass.
	[SerializeField] protected bool _isStatic = false;
	public bool isStatic{
		get{return _isStatic;}
		set{_isStatic=value;}
	}
	[SerializeField] protected GameObject _scriptToCall;
	public GameObject ScriptToCall{
		get{ return _scriptToCall; }
		set{ _scriptToCall = value; }
	}
	[SerializeField] protected string _methodToRunOn;
	public string MethodToRunOn{
		get{ return _methodToRunOn; }
		set{ _methodToRunOn = value; }
	}
	[SerializeField] protected string _methodToRunOff;
	public string MethodToRunOff{
		get{ return _methodToRunOff; }
		set{ _methodToRunOff = value; }
	}
	[SerializeField]protected string _variableToPassOn;
	public string VariableToPassOn{
		get{ return _variableToPassOn; }
		set{ _variableToPassOn = value; }
	}
	[SerializeField]protected string _variableToPassOff;
	public string VariableToPassOff{
		get{ return _variableToPassOff; }
		set{ _variableToPassOff = value; }
	}
	
//  -----------------------------------
//	PUBLIC ACCESSORS
//	-----------------------------------
	
	public Prop_InterfaceSprite Content
	{
		// Reads the public field; the setter writes both fields.
		get { return content; }
		set { _content = value; content = value; }
	}
	
	[SerializeField] protected Prop_InterfaceSprite _content = null;
	public Prop_InterfaceSprite content;
	
	public override Prop_GuiControlState State
	{
		get
		{
			return base.State;
		}
		set
		{
			// The state's numeric value is used as the sprite frame index for both this control
			// and Content.
			Index = (int)value;
			
			if(Content != null)
				Content.Index = Index;
			
			base.State = value;

			// Reading HoldGestureRecognizer here creates the recognizer if the object has none.
			HoldGestureRecognizer.enabled = (State == Prop_GuiControlState.Disabled) ? false : true ;	
		}
	}
	
	public Prop_HoldGestureRecognizer HoldGestureRecognizer
	{
		get
		{
			// Finds or adds the recognizer on first use; a newly added one requires a collision
			// with this object. The handler is set to OnButtonHold when the recognizer is first
			// looked up.
			if(_holdGestureRecognizer != null)
				return _holdGestureRecognizer;
			
			_holdGestureRecognizer = gameObject.GetComponent<Prop_HoldGestureRecognizer>();
			
			if(_holdGestureRecognizer == null)
			{
				_holdGestureRecognizer = gameObject.AddComponent<Prop_HoldGestureRecognizer>();
				_holdGestureRecognizer.requireCollision = true;
				
			}
			
			_holdGestureRecognizer.gestureRecognizerEventHandler = OnButtonHold;
			
			return _holdGestureRecognizer;
		}
	}
	
	protected Prop_HoldGestureRecognizer _holdGestureRecognizer;
	
	private Vector3 popSize;

//	-----------------------------------
//	PROTECTED METHODS
//	-----------------------------------
				
	protected virtual void OnButtonHold(Prop_GestureRecognizer gestureRecognizer)
	{
		if(isStatic){
			// A failed hold returns a static pad to Normal unless the pad is disabled.
			if(gestureRecognizer.state == Prop_GestureRecognizerState.Failed && State != Prop_GuiControlState.Disabled )
			{
				State = Prop_GuiControlState.Normal;
			}
		}

		// Every callback whose state is not Ended, including Failed, sends the Off message; only
		// Ended sends On. DontRequireReceiver means a target with no such method raises no error.
		if(gestureRecognizer.state != Prop_GestureRecognizerState.Ended)
		{
			if(ScriptToCall)
				ScriptToCall.SendMessage( MethodToRunOff, VariableToPassOff ,SendMessageOptions.DontRequireReceiver);
			return;
		}
		
		if(ScriptToCall)
			ScriptToCall.SendMessage( MethodToRunOn, VariableToPassOn ,SendMessageOptions.DontRequireReceiver);
	}
	
	protected override void OnPress()
	{
		// Static pads skip the base press handling, so only the hold callbacks drive their state;
		// the two overrides below do the same.
		if(isStatic) { return;}
		if(!isStatic)
			base.OnPress();
	}
	protected override void OnReleaseOutside()
	{
		if(isStatic) { return;}
		if(!isStatic)
			base.OnReleaseOutside();
	}
	protected override void OnDragExit()
	{
		if(isStatic) { return;}
		if(!isStatic)
			base.OnDragExit();
	}
}
