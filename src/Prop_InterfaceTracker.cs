/*
 * Interface item whose position is the main camera's screen point for its world transform, with
 * depth dropped. AutoPosition does nothing, so the world transform alone places it.
 */
using UnityEngine;

[AddComponentMenu("Propulsion/GUI/Tracker")]
public class Prop_InterfaceTracker : Prop_InterfaceItem
{
//  -----------------------------------
//	PUBLIC MEMBERS
//	-----------------------------------


//  -----------------------------------
//	PUBLIC ACCESSORS
//	-----------------------------------
	
	public override Vector2 Position 
	{
		get
		{
			return (Vector2)Camera.main.WorldToScreenPoint(transform.position);
		}
	}
	
	public override void AutoPosition() {}//does nothing

}
