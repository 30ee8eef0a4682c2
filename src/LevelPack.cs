/*
 * Base tile for a pack entry. CreateInterface builds a 1030 by 246 background, a complete label, a
 * completion text, a status sprite and a new-pack tag as children, and keeps the pieces that other
 * code fills in later. The public fields stay null until CreateInterface runs, so callers must
 * build the interface before they set text or indices.
 */
using UnityEngine;

public class LevelPack : MonoBehaviour
{
	/// <summary>
	/// Assigned at the start of CreateInterface and shared with subclasses, which use it for their
	/// own sprites after calling the base method.
	/// </summary>
	public Material common;
	public Prop_InterfaceSprite packStatus;
	public Prop_InterfaceText completionInfo;
	public Prop_InterfaceSprite newPackTag;
	
	public virtual void CreateInterface()
	{
		// Loaded first because every sprite below reads it, and so does every override that calls
		// this method first.
		common = Prop_MaterialManager.Instance.MaterialForKey("LumaLink");
		
		GameObject bkg = new GameObject("Background");
		bkg.transform.parent = transform;
		Prop_InterfaceNineSliceSprite nineSlice = bkg.AddComponent<Prop_InterfaceNineSliceSprite>();
		// Anchored top-left, so the panel runs from the pack origin to (1030, -246) in local
		// units.
		nineSlice.Size = new Vector2(1030f, 246f);
		nineSlice.AnchorPoint = AnchorPoint.TopLeft;
		nineSlice.SetAtlasNameAtIndex("LumaLink/GravButtonSlide", 0);
		// The caps are the border regions left unstretched when the panel is sized, and their
		// heights of 100 and 146 add up to the full 246.
		nineSlice.TopLeftCap = new Vector2(20f, 100f);
		nineSlice.BottomRightCap = new Vector2(20f, 146f);
		nineSlice.renderer.material = common;
		
		GameObject obj = new GameObject("Complete Label");
		obj.transform.parent = transform;
		obj.transform.localPosition = new Vector3(1010f, -190f, -10f);
		obj.transform.localScale = new Vector3(.8f, .8f, 1f);
		Prop_InterfaceSprite completeLabel = obj.AddComponent<Prop_InterfaceSprite>();
		completeLabel.AnchorPoint = AnchorPoint.MiddleRight;
		completeLabel.SetAtlasNameAtIndex("LumaLink/Complete", 0);
		completeLabel.renderer.material = common;
		
		obj = new GameObject("Completion Info");
		obj.transform.parent = transform;
		obj.transform.localPosition = new Vector3(730f, -198f, -10f);
		obj.transform.localScale = new Vector3(.8f, .8f, 1f);
		completionInfo = obj.AddComponent<Prop_InterfaceText>();
		completionInfo.Size = new Vector2(800f, 0f);
		completionInfo.AnchorPoint = AnchorPoint.MiddleRight;
		completionInfo.HorizontalJustification = Prop_HorizontalJustification.Right;
		completionInfo.VerticalJustification = Prop_VerticalJustification.Center;
		completionInfo.FontAsset = Resources.Load("grav_creatorcredit_white", typeof(TextAsset)) as TextAsset;
		completionInfo.renderer.material = Prop_MaterialManager.Instance.MaterialForKey("Text White");
		
		obj = new GameObject("Pack Status");
		obj.transform.parent = transform;
		obj.transform.localPosition = new Vector3(130f, -124f, -10f);
		packStatus = obj.AddComponent<Prop_InterfaceSprite>();
		// The frame order must match the numeric status values that callers cast into Index, 0
		// through 5.
		packStatus.SetAtlasNameAtIndex("LumaLink/PackUnplayed", 0);
		packStatus.SetAtlasNameAtIndex("LumaLink/PackIncomplete", 1);
		packStatus.SetAtlasNameAtIndex("LumaLink/PackComplete", 2);
		packStatus.SetAtlasNameAtIndex("LumaLink/PackPerfect", 3);
		packStatus.SetAtlasNameAtIndex("LumaLink/PackLockOff", 4);
		packStatus.SetAtlasNameAtIndex("LumaLink/PackLockOn", 5);
		packStatus.renderer.material = common;
		
		obj = new GameObject("New Pack Tag");
		obj.transform.parent = transform;
		obj.transform.localPosition = new Vector3(342f, -124f, -20f);
		newPackTag = obj.AddComponent<Prop_InterfaceSprite>();
		newPackTag.SetAtlasNameAtIndex("LumaLink/NewPackTag", 0);
		newPackTag.renderer.material = common;
	}
}
