/*
 * Tile content for one level pack that lays out, right to left, a pack number, a "Pack" sprite and
 * a difficulty label. CreateInterface builds these on top of the base level pack, and SetPack
 * fills them in and repositions the sprites to sit against the number's measured width.
 */
using System;
using UnityEngine;

public class PlayLevelPack : LevelPack
{
	/// <summary>
	/// The order matches the label sprite indices set in CreateInterface, so casting a value gives
	/// the frame to show.
	/// </summary>
	public enum Difficulty
	{
		Tutorial,
		Easy,
		Medium,
		Hard,
		Master
	}
	
	public Prop_InterfaceSprite difficultyLabel;
	public Prop_InterfaceSprite packSprite;
	public Prop_InterfaceText packTitle;
	
	/// <summary>
	/// Creates the GameObject, component and interface in one call; callers parent and position it
	/// afterwards.
	/// </summary>
	public static PlayLevelPack Create()
	{
		GameObject go = new GameObject("Level Pack");
		PlayLevelPack pack = go.AddComponent<PlayLevelPack>();
		pack.CreateInterface();
		return pack;
	}
	
	public override void CreateInterface()
	{
		base.CreateInterface();
		
		// Difficulty label
		GameObject go = new GameObject("Difficulty Label");
		go.transform.parent = this.transform;
		go.transform.localPosition = new Vector3(724, -78, -10);
		go.transform.localScale = new Vector3(0.8f, 0.8f, 1);
		difficultyLabel = go.AddComponent<Prop_InterfaceSprite>();
		difficultyLabel.AnchorPoint = AnchorPoint.MiddleRight;
		difficultyLabel.SetAtlasNameAtIndex("LumaLink/TutorialLabel", 0);
		difficultyLabel.SetAtlasNameAtIndex("LumaLink/EasyLabel", 1);
		difficultyLabel.SetAtlasNameAtIndex("LumaLink/MediumLabel", 2);
		difficultyLabel.SetAtlasNameAtIndex("LumaLink/HardLabel", 3);
		difficultyLabel.SetAtlasNameAtIndex("LumaLink/MasterLabel", 4);
		difficultyLabel.renderer.material = common;
		
		// Pack label
		go = new GameObject("Pack Label");
		go.transform.parent = this.transform;
		go.transform.localPosition = new Vector3(930, -78, -10);
		go.transform.localScale = new Vector3(0.8f, 0.8f, 1);
		packSprite = go.AddComponent<Prop_InterfaceSprite>();
		packSprite.AnchorPoint = AnchorPoint.MiddleRight;
		packSprite.SetAtlasNameAtIndex("LumaLink/Pack", 0);
		packSprite.renderer.material = common;
		packSprite.UpdateMesh();
		
		// Pack title
		go = new GameObject("Pack Title");
		go.transform.parent = this.transform;
		go.transform.localPosition = new Vector3(1024, -84, -10);
		go.transform.localScale = new Vector3(0.8f, 0.8f, 1);
		packTitle = go.AddComponent<Prop_InterfaceText>();
		packTitle.Size = new Vector2(800, 0);
		packTitle.AnchorPoint = AnchorPoint.MiddleRight;
		packTitle.HorizontalJustification = Prop_HorizontalJustification.Right;
		packTitle.VerticalJustification = Prop_VerticalJustification.Center;
		packTitle.FontAsset = Resources.Load("grav_creatorcredit_blue", typeof(TextAsset)) as TextAsset;
		packTitle.renderer.material = Prop_MaterialManager.Instance.MaterialForKey("Text Blue");
	}
	
	public void SetPack(Difficulty diff, int number)
	{
		packTitle.Text = number.ToString();
		difficultyLabel.Index = (int)diff;
		
		float offset = 20;
		// Pieces are right-anchored: the sprite's right edge goes 20 units left of the number's
		// scaled mesh width. A title at 1024 with a 100-wide mesh at 0.8 scale gives 1024 - 80 -
		// 20 = 924. The difficulty label follows the same rule from the sprite's left edge.
		float xPos = packTitle.transform.localPosition.x - packTitle.gameObject.GetComponent<MeshFilter>().mesh.bounds.size.x * packTitle.transform.localScale.x - offset;
		packSprite.transform.localPosition = new Vector3(xPos, packSprite.transform.localPosition.y, packSprite.transform.localPosition.z);
		
		xPos = packSprite.transform.localPosition.x - packSprite.Width - offset;
		difficultyLabel.transform.localPosition = new Vector3(xPos, difficultyLabel.transform.localPosition.y, difficultyLabel.transform.localPosition.z);
	}
}
