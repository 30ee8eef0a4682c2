/*
 * Supplies the pack list for the daily section: row 0 is the current daily pack, and later rows
 * are the packs from DataManager.dailyIndex onward, each drawn on a reused DailyLevelPack tile.
 * The tile count, the row count and the _packNames array all use the same length formula, so they
 * stay in step.
 */
using UnityEngine;
using System;

public class DailyPackSelectController : PackSelectController
{
	protected override void Awake()
	{
		base.Awake();
		
		// One slot for the daily entry plus one for each pack from dailyIndex to the end. For
		// example, 10 names with dailyIndex 8 give 3 slots: Daily, then names 8 and 9.
		_packNames = new string[DataManager.packNames.Length - DataManager.dailyIndex + 1];
		_packNames[0] = "Daily";
		for(int i = DataManager.dailyIndex; i < DataManager.packNames.Length; ++i)
		{
			_packNames[i - DataManager.dailyIndex + 1] = DataManager.packNames[i];
		}

		// Record new puzzle dates here.
		_newPackNames = new string[] {"2013_01"};
	}
	
	protected override void ShowNewPacksAvailable()
	{
		// Do nothing because we don't want to display this alert here.
	}

	#region Data Source
	
	protected override int OnRequestTileCount(Prop_InterfaceTileArea tileArea)
	{
		return DataManager.packNames.Length - DataManager.dailyIndex + 1;
	}
	
	protected override int OnRequestRowCount(Prop_InterfaceTileArea tileArea)
	{
		return DataManager.packNames.Length - DataManager.dailyIndex + 1;
	}

	protected override Prop_InterfaceTile OnRequestTile(Prop_InterfaceTileArea tileArea, int index, int column, int row)
	{
		// A recycled tile already has its Level Pack child, so only a fresh tile builds a
		// collider, a body and a pack.
		Prop_InterfaceTile tile = tileArea.DequeueTile();
		if(tile == null)
		{
			GameObject tileObj = new GameObject("Tile");
			
			BoxCollider collider = tileObj.AddComponent<BoxCollider>();
			// Roughly covers the pack background, which starts at (250, -50) and spans 1030 by
			// 246, putting its middle near (765, -173).
			collider.size = new Vector3(1030f, 246f, 10f);
			collider.center = new Vector3(768f, -172f, 0f);
			
			Rigidbody body = tileObj.AddComponent<Rigidbody>();
			body.isKinematic = true;
			
			tile = tileObj.AddComponent<Prop_InterfaceTile>();
			
			DailyLevelPack pack = DailyLevelPack.Create();
			pack.transform.parent = tileObj.transform;
			pack.transform.localPosition = new Vector3(250f, -50f, 0f);
		}
		
		// Relies on the object name given in DailyLevelPack.Create.
		DailyLevelPack packSel = tile.transform.Find("Level Pack").GetComponent<DailyLevelPack>();
		PackInfo info;
		if(index == 0)
		{
			info = DataManager.DailyPack;
			// The daily pack's name is a tick count, so the string overload shows its day and
			// year.
			packSel.SetPack(info.packName);
			packSel.newPackTag.GetComponent<MeshRenderer>().enabled = IsNewPack(info.packName, true);
		}
		else
		{
			// Row 1 maps to puzzlePacks[dailyIndex], row 2 to the next pack, and so on.
			info = DataManager.puzzlePacks[index - 1 + DataManager.dailyIndex];
			// Row 1 is labelled December 2012, and every later row January 2013.
			if(index == 1)
				packSel.SetPack(12, 2012);
			else
				packSel.SetPack(1, 2013);
			packSel.newPackTag.GetComponent<MeshRenderer>().enabled = IsNewPack(info.packName, false);
		}
		
		packSel.completionInfo.Text = String.Format("{0} / {1}", info.completedPuzzles, info.puzzleCount);
		// The status value picks one of the six frames set up in LevelPack.CreateInterface.
		packSel.packStatus.Index = (int)info.status;
		
		return tile;
	}
	
	#endregion
}
