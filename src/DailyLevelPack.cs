/*
 * Adds a month sprite, a year sprite and a date text to the base pack tile, and fills them in one
 * of two ways. One way reads a tick count from a pack name and shows the day and year as text,
 * with the month sprite pushed to its left. The other takes a month and a year and shows them as
 * two sprites at fixed positions. Each SetPack call sets the text, both sprite indices and the
 * month position, so it overwrites whatever an earlier call left on a reused tile.
 */
using UnityEngine;

public class DailyLevelPack : LevelPack
{
	public Prop_InterfaceText currentDate;
	public Prop_InterfaceSprite monthSprite;
	public Prop_InterfaceSprite yearSprite;

	/// <summary>
	/// Builds a bare object and its interface in one step. DailyPackSelectController finds this
	/// object by its name with Find, so renaming it breaks that lookup.
	/// </summary>
	public static DailyLevelPack Create()
	{	
		GameObject obj = new GameObject("Level Pack");
		DailyLevelPack pack = obj.AddComponent<DailyLevelPack>();
		pack.CreateInterface();
		
		return pack;
	}
	
	/// <summary>
	/// The base call must come first because it assigns common, which the month and year sprites
	/// below use as their material.
	/// </summary>
	public override void CreateInterface()
	{
		base.CreateInterface();
		
		GameObject obj = new GameObject("Month Title");
		obj.transform.parent = transform;
		obj.transform.localPosition = new Vector3(810f, -78f, -10f);
		obj.transform.localScale = new Vector3(.8f, .8f, 1f);
		monthSprite = obj.AddComponent<Prop_InterfaceSprite>();
		monthSprite.AnchorPoint = AnchorPoint.MiddleRight;
		// The frame index is the month minus one, so January is 0 and December is 11, which
		// matches both SetPack overloads.
		monthSprite.SetAtlasNameAtIndex("LumaLink/MonthLabel_Jan", 0);
		monthSprite.SetAtlasNameAtIndex("LumaLink/MonthLabel_Feb", 1);
		monthSprite.SetAtlasNameAtIndex("LumaLink/MonthLabel_Mar", 2);
		monthSprite.SetAtlasNameAtIndex("LumaLink/MonthLabel_Apr", 3);
		monthSprite.SetAtlasNameAtIndex("LumaLink/MonthLabel_May", 4);
		monthSprite.SetAtlasNameAtIndex("LumaLink/MonthLabel_Jun", 5);
		monthSprite.SetAtlasNameAtIndex("LumaLink/MonthLabel_Jul", 6);
		monthSprite.SetAtlasNameAtIndex("LumaLink/MonthLabel_Aug", 7);
		monthSprite.SetAtlasNameAtIndex("LumaLink/MonthLabel_Sep", 8);
		monthSprite.SetAtlasNameAtIndex("LumaLink/MonthLabel_Oct", 9);
		monthSprite.SetAtlasNameAtIndex("LumaLink/MonthLabel_Nov", 10);
		monthSprite.SetAtlasNameAtIndex("LumaLink/MonthLabel_Dec", 11);
		monthSprite.renderer.material = common;
		
		obj = new GameObject("Year Title");
		obj.transform.parent = transform;
		obj.transform.localPosition = new Vector3(1010f, -78f, -10f);
		obj.transform.localScale = new Vector3(.8f, .8f, 1f);
		yearSprite = obj.AddComponent<Prop_InterfaceSprite>();
		yearSprite.AnchorPoint = AnchorPoint.MiddleRight;
		// There are only two year frames, and SetPack(int, int) maps 2012 to 0 and every other
		// year to 1.
		yearSprite.SetAtlasNameAtIndex("LumaLink/YearLabel_2012", 0);
		yearSprite.SetAtlasNameAtIndex("LumaLink/YearLabel_2013", 1);
		yearSprite.renderer.material = common;
		
		obj = new GameObject("Current Date");
		obj.transform.parent = transform;
		obj.transform.localPosition = new Vector3(1024f, -84f, -10f);
		obj.transform.localScale = new Vector3(.8f, .8f, 1f);
		currentDate = obj.AddComponent<Prop_InterfaceText>();
		currentDate.Size = new Vector2(800f, 0f);
		currentDate.AnchorPoint = AnchorPoint.MiddleRight;
		currentDate.HorizontalJustification = Prop_HorizontalJustification.Right;
		currentDate.VerticalJustification = Prop_VerticalJustification.Center;
		currentDate.FontAsset = Resources.Load("grav_creatorcredit_blue", typeof(TextAsset)) as TextAsset;
		currentDate.renderer.material = Prop_MaterialManager.Instance.MaterialForKey("Text Blue");
	}
	
	public void SetPack(string name)
	{
		// The name is read as a tick count for DateTime, and a name that isn't a whole number
		// makes Convert.ToInt64 throw.
		System.DateTime date = new System.DateTime(System.Convert.ToInt64(name));
		currentDate.Text = string.Format("{0} {1}", date.Day, date.Year);
		monthSprite.Index = date.Month - 1;
		// -1 lies outside the two registered year frames, since the year already appears in the
		// date text.
		yearSprite.Index = -1;
		
		// layout month, year pair
		float leftEdge = currentDate.transform.localPosition.x - currentDate.gameObject.GetComponent<MeshFilter>().mesh.bounds.size.x 
			* currentDate.transform.localScale.x - 20f;
		// The text sits at x 1024 and is anchored on its right. With a mesh 200 units wide and a
		// scale of 0.8, the month's right edge goes to 1024 - 160 - 20 = 844, which leaves a 20
		// unit gap before the text.
		monthSprite.transform.localPosition = new Vector3(leftEdge, -78f, -10f);
	}
	
	public void SetPack(int month, int year)
	{
		currentDate.Text = string.Empty;
		monthSprite.Index = month - 1;
		// Moves the month back to the x used in CreateInterface, undoing any shift that
		// SetPack(string) made on a reused tile.
		monthSprite.transform.localPosition = new Vector3(810f, -78f, -10f);
		yearSprite.Index = year == 2012 ? 0 : 1;
	}
}
