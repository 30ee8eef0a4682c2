/*
 * Pack selection for the regular packs, one tile per row for each pack before
 * DataManager.dailyIndex. Each tile is built or reused with a PlayLevelPack and labelled with a
 * difficulty and number from its index, plus completion count, status frame and new-pack tag. Only
 * "Pack7" counts as new here.
 */
using System;
using System.IO;
using UnityEngine;

public class PlayPackSelectController : PackSelectController
{	
	protected override void Awake()
	{
		base.Awake();
	
		// Copies the first dailyIndex pack names so tile indices match global pack indices.
		_packNames = new string[DataManager.dailyIndex];
		for (int i=0; i<DataManager.dailyIndex; i++)
		{
			_packNames[i] = DataManager.packNames[i];
		}
		_newPackNames = new string[]{ "Pack7" };
	}
	
	protected override int OnRequestTileCount(Prop_InterfaceTileArea tileArea)
	{
		return DataManager.dailyIndex;
	}
	
	protected override int OnRequestRowCount(Prop_InterfaceTileArea tileArea)
	{
		return DataManager.dailyIndex;
	}
	
	protected override Prop_InterfaceTile OnRequestTile(Prop_InterfaceTileArea tileArea, int index, int column, int row)
	{
		Prop_InterfaceTile tile = tileArea.DequeueTile();
		// New tiles get a kinematic rigidbody and a box collider so taps can hit them; reused
		// tiles already contain their "Level Pack" child.
		if (tile == null)
		{
			GameObject go = new GameObject("Tile");
			
			BoxCollider col = go.AddComponent<BoxCollider>();
			col.size = new Vector3(1030, 246, 10);
			col.center = new Vector3(768, -172, 0);
			
			Rigidbody rigidbody = go.AddComponent<Rigidbody>();
			rigidbody.isKinematic = true;
			
			tile = go.AddComponent<Prop_InterfaceTile>();
			
			PlayLevelPack pack;
			pack = PlayLevelPack.Create();
			pack.transform.parent = go.transform;
			pack.transform.localPosition = new Vector3(250, -50, 0);
		}
		
		PlayLevelPack levelPack = tile.transform.Find("Level Pack").GetComponent<PlayLevelPack>();
		PackInfo packInfo = DataManager.puzzlePacks[index];
		
		// Index 0 is Tutorial 1, 1 to 2 are Easy 1 to 2, 3 to 4 Medium 1 to 2, 5 to 6 Hard 1 to 2,
		// and 7 onward Master 1, 2 and up (index 8 gives Master 2).
		if (index == 0)
		{
			levelPack.SetPack( PlayLevelPack.Difficulty.Tutorial, index+1);
		}
		else if (index <= 2)
		{
			levelPack.SetPack( PlayLevelPack.Difficulty.Easy, index);
		}
		else if (index <= 4)
		{
			levelPack.SetPack( PlayLevelPack.Difficulty.Medium, index-2);
		}
		else if (index <= 6)
		{
			levelPack.SetPack( PlayLevelPack.Difficulty.Hard, index-4);
		}
		else
		{
			levelPack.SetPack( PlayLevelPack.Difficulty.Master, index-6);
		}
		
		levelPack.completionInfo.Text = string.Format("{0} / {1}", packInfo.completedPuzzles, packInfo.puzzleCount);
		levelPack.packStatus.Index = (int)packInfo.status;
		levelPack.newPackTag.GetComponent<MeshRenderer>().enabled = IsNewPack(packInfo.packName, false);
		
		return tile;
	}
}
