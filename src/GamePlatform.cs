/*
 * Builds one board platform with a base sprite, a box collider, a kinematic rigidbody and a gem slot
 * on each of its four edges. Each slot holds an unlit gem sprite and a lit copy; PowerRunes shows
 * or hides the lit copies. Every platform pulses the alpha of its lit copies from one static phase,
 * which AdvanceRunePulse must move forward once per frame. Because the phase is shared, all platforms
 * pulse in step.
 */
using System;
using UnityEngine;


public class GamePlatform : MonoBehaviour {
	public Prop_InterfaceSprite[] runesOff;
	public Prop_InterfaceSprite[] runesOn;
	/// <summary>
	/// Shared pulse phase in radians, kept between 0 and 2π.
	/// </summary>
	private static float rads = 0f;
	/// <summary>
	/// A tile is 256 units square; SetLocation and the edge offsets use half of that.
	/// </summary>
	private static float tileSize = 256f;
	private static float halfTileSize = 128f;
	
	public static GamePlatform CreatePlatform() {
		GameObject go = new GameObject("Platform");
		
		Prop_InterfaceSprite baseSprite = go.AddComponent<Prop_InterfaceSprite>();
		baseSprite.SetAtlasNameAtIndex("LumaLink/Platform", 0);
		baseSprite.SetAtlasNameAtIndex("LumaLink/Goal", 1);
		
		
		GamePlatform platform = go.AddComponent<GamePlatform>();
		platform.runesOff = new Prop_InterfaceSprite[4];
		platform.runesOn = new Prop_InterfaceSprite[4];
		
		for (int i = 0; i < 4; ++i) {
			platform.runesOff[i] = platform.CreateRune(i);
			platform.runesOn[i] = platform.CreateRune(i);

			
			// Shifts the lit copy along its own z axis so it does not share depth with the unlit
			// copy.
			platform.runesOn[i].transform.Translate(0f, 0f, -10f, Space.Self);
		
		}
		
		BoxCollider coll = platform.gameObject.AddComponent<BoxCollider>();
		coll.size = new Vector3(tileSize, tileSize, 1f);
		
		Rigidbody rigid = platform.gameObject.AddComponent<Rigidbody>();
		rigid.isKinematic = true;

		return platform;
	}
	
	public static void AdvanceRunePulse() {
		// Advances π/2 per second, a full turn every 4 s; since |sin| repeats every π, the glow
		// repeats every 2 s.
		rads += Mathf.PI * Time.deltaTime * .5f;
		if (rads > Mathf.PI * 2f) { rads -= Mathf.PI * 2f; }
	}
	
	void Update() {
		// Alpha runs from 0.5 to 1: a phase of 0 gives 0.5, and a phase of π/2 gives 1.
		float runeOnAlpha = Mathf.Abs(Mathf.Sin(rads)) * 0.5f + 0.5f;
		for (int i = 0; i < 4; ++i) {
			Color alphaColor = new Color(0.5f, 0.5f, 0.5f, runeOnAlpha);
			runesOn[i].renderer.material.color = alphaColor;
		}
	}
	
	public void SetLocation(int column, int row) {
		// Centres the platform in its grid cell; column 2, row 1 gives (640, 384).
		transform.localPosition = new Vector3(column * tileSize + halfTileSize, row * tileSize + halfTileSize, -10f);
	}
	
	/// <summary>
	/// Needs at least four entries, ordered top, right, bottom, left as CreateRune places them; any
	/// value outside 1 to 4 clears both sprites and sets the unlit Index to -1.
	/// </summary>
	public void SetRunes(int[] types) {
		for (int i = 0; i < 4; ++i) {
			runesOn[i].Index = 0;
			runesOff[i].Index = 0;
			
			switch(types[i]) {
				case 1: // Orange Rune
					runesOff[i].SetAtlasNameAtIndex("LumaLink/Gem_Orange_Unlit",0);
					runesOn[i].SetAtlasNameAtIndex("LumaLink/Gem_Orange_Lit",0);
					break;
				case 2: // Green Rune
					runesOff[i].SetAtlasNameAtIndex("LumaLink/Gem_Green_Unlit",0);
					runesOn[i].SetAtlasNameAtIndex("LumaLink/Gem_Green_Lit", 0);
					break;
				case 3: // Purple Rune
					runesOff[i].SetAtlasNameAtIndex("LumaLink/Gem_Purple_Unlit",0);
					runesOn[i].SetAtlasNameAtIndex("LumaLink/Gem_Purple_Lit", 0);
					break;
				case 4: // Blue Rune
					runesOff[i].SetAtlasNameAtIndex("LumaLink/Gem_Blue_Unlit",0);
					runesOn[i].SetAtlasNameAtIndex("LumaLink/Gem_Blue_Lit", 0);
					break;
				default:
					runesOff[i].SetAtlasNameAtIndex(string.Empty,0);
					runesOn[i].SetAtlasNameAtIndex(string.Empty, 0);
					runesOff[i].Index = -1;
					break;
			}
			
			runesOff[i].UpdateMesh();
			runesOn[i].UpdateMesh();
		}
	}
	
	public void PowerRunes(bool[] powers) {
		for(int i = 0; i < 4; ++i) {
			// Needs four entries; only the lit copies are toggled, and the unlit gems stay drawn.
			runesOn[i].renderer.enabled = powers[i];
		}
	}
	
	
	// HELPERS
	private Prop_InterfaceSprite CreateRune(int index) {
		GameObject runeGo = new GameObject("Rune " + index);
		runeGo.transform.parent = transform;
		runeGo.transform.localScale = Vector3.one;
			
		Prop_InterfaceSprite rune = runeGo.AddComponent<Prop_InterfaceSprite>();
		// Anchored at top middle and turned by index, so 0 to 3 sit on the top, right, bottom and
		// left edges.
		rune.AnchorPoint = AnchorPoint.TopMiddle;
		switch(index) {
			case 0:
				rune.transform.localPosition = new Vector3(0f, halfTileSize, -10f);
				break;
			case 1:
				rune.transform.localPosition = new Vector3(halfTileSize, 0f, -10f);
				rune.transform.localEulerAngles = new Vector3(0f, 0f, -90f);
				break;
			case 2:
				rune.transform.localPosition = new Vector3(0f, -halfTileSize, -10f);
				rune.transform.localEulerAngles = new Vector3(0f, 0f, 180f);
				break;
			case 3:
				rune.transform.localPosition = new Vector3(-halfTileSize, 0f, -10f);
				rune.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
				break;
		}
		
		return rune;
	}
}
