/*
 * These tests drive a GameRun with touch, send and frames commands, then read the MapManager and
 * GlobalVariable singletons to check where facilities stand and what the player holds.
 * NewPlayerAtTheBase passes any extra save items to EnterBase before the base loads, so they
 * appear among the first facilities. At finds a live facility by type, and Saved finds the save
 * item whose JSON carries that type. Restart reloads the same folder so that a check after it
 * reads what the server kept. Each run is disposed by its using block, which stops its server.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The base as a player uses it: the saved facilities and resources, building from the facility
// menu, moving and storing, then the rules these rest on. The camera looks at world (0, 0), the
// map's middle column 16; a cell is 6 wide, so at the camera's size 15 a cell's screen x is
// 568 + (cell - 16) * 128. A facility, and the place it goes to, are touched 146 px above its row
// (the game puts a dragged facility 40 px under the finger).
public class BaseTests
{
	const string Proc = "MapEditorProcObj";
	const string Oparation = "UI/Camera/Anchor/Editor/OparationContainer/Oparation/";

	static FacilityBaseClass At(FacilityType type)
	{
		MapManager map = MapManager.Instance;
		// Scans facility indices 0 to count - 1 and returns the first match, or null; the cancel
		// tests rely on that null to show the facility is gone.
		return Enumerable.Range(0, map.GetFacilityDataCount()).Select(map.GetFacilityData).FirstOrDefault(f => f.GetFacilityType() == type);
	}

	static FacilitySaveItem Saved(FacilityType type)
	{
		// The trailing comma stops a prefix match: type 1 searches for "\"Type\":1,", which
		// "\"Type\":11," does not contain.
		return GlobalVariable.Instance.GetFactoryList().FirstOrDefault(f => f.GetData().Contains("\"Type\":" + (int)type + ","));
	}

	static GameRun NewPlayerAtTheBase(params FacilitySaveItem[] facilities)
	{
		GameRun run = new GameRun();
		run.StartServer();
		run.Start();
		run.SignUp("Aria");
		run.EnterBase(facilities);
		return run;
	}

	/// <summary>The same player started again: the save data comes from the server.</summary>
	static GameRun Restart(GameRun first)
	{
		// The 330 frames give the first run time to sync its save to server.json before Dispose
		// stops its server; the new run on the same Folder then loads from that file.
		first.Do("frames 330");
		first.Dispose();
		GameRun run = new GameRun(first.Folder);
		run.StartServer();
		run.Start();
		run.Do("frames 400");
		return run;
	}

	static void OpenFactoryMenu(GameRun run)
	{
		run.Do("send " + Proc + " InuOnButtonClick UI/Camera/Anchor/Editor/TopMenuContainer/TopMenu/ShopBtn", "frames 5",
			"send UI/Camera/Anchor/ShopMenu InuOnButtonClick UI/Camera/Anchor/ShopMenu/Button/Factory", "frames 5");
	}

	/// <summary>A facility in edit dragged from where it is touched to a place; a new one is made at
	/// the screen's middle.</summary>
	static void Drag(GameRun run, int from, int to)
	{
		// Both touches stay at y 466. The press is held one frame before the move and released two
		// frames after it, so the facility ends under `to`.
		run.Do("touch " + from + " 466", "frames 1", "touch " + to + " 466", "frames 2", "release", "frames 2");
	}

	/// <summary>A block dragged by its slab onto the ground row's cell x: the finger goes down over
	/// the row, as over a facility.</summary>
	static void DragBlock(GameRun run, FacilityBaseClass block, int x)
	{
		// Unlike Drag, the press starts at the block's collider centre rather than at a fixed row
		// height.
		Vector3 from = Camera.main.WorldToScreenPoint(block.GetComponent<BoxCollider>().bounds.center);
		Vector3 to = Camera.main.WorldToScreenPoint(MapManager.Instance.GetBlockPoint2WorldPos(x, 0));
		// The drop adds the usual 146 px to the target cell's own screen y, and the move is
		// confirmed with OnBtn.
		run.Do("touch " + from.x + " " + from.y, "frames 1", "touch " + to.x + " " + (to.y + 146), "frames 2", "release", "frames 2",
			"send " + Proc + " InuOnButtonClick " + Oparation + "OnBtn", "frames 5");
	}

	[Fact]
	public void ABlockIsPlacedAndMovedOnTheGroundRowWithTheFinger()
	{
		using (GameRun run = NewPlayerAtTheBase())
		{
			// The camera dragged twice to the right, where the ground row is free from cell 22.
			for (int i = 0; i < 2; i++) run.Do("touch 900 500", "frames 1", "touch 300 500", "frames 1", "release", "frames 30");
			run.Do("send " + Proc + " InuOnButtonClick UI/Camera/Anchor/Editor/TopMenuContainer/TopMenu/ShopBtn", "frames 30",
				"send UI/Camera/Anchor/ShopMenu InuOnButtonClick UI/Camera/Anchor/ShopMenu/Button/Decoration", "frames 30",
				"send UI/Camera/Anchor/FacilityMenu InuOnButtonClick UI/Camera/Anchor/FacilityMenu/Button/Grid/item000", "frames 5");
			// GetTouchObject is the block just taken from the decoration menu; the base starts
			// with 6 blocks, so one placed at cell 24 makes 7.
			DragBlock(run, GameObject.Find(Proc).GetComponent<MapEditorProc>().GetTouchObject(), 24);
			FacilityBaseClass block = MapManager.Instance.GetBlockData(24, 0);
			Assert.NotNull(block);
			Assert.Equal(7, MapManager.Instance.GetBlockNum());

			Vector3 p = Camera.main.WorldToScreenPoint(block.GetComponent<BoxCollider>().bounds.center);
			// A tap selects the placed block for editing before the second drag moves it to cell
			// 22.
			run.Do("touch " + p.x + " " + p.y, "frames 1", "release", "frames 2");
			DragBlock(run, block, 22);
			Assert.Null(MapManager.Instance.GetBlockData(24, 0));
			Assert.NotNull(MapManager.Instance.GetBlockData(22, 0));
			Assert.Equal(0, run.Count("Exception"));
		}
	}

	[Fact]
	public void TheBaseShowsTheSavedFacilitiesAtTheirBlocksWithGoldManaAndCrystals()
	{
		using (GameRun run = NewPlayerAtTheBase())
		{
			Assert.Equal(new FacilityBlockPos(14, 0), At(FacilityType.Fortress).GetBlockPos());
			Assert.Equal(new FacilityBlockPos(10, 0), At(FacilityType.ManaTank).GetBlockPos());
			Assert.Equal(new FacilityBlockPos(20, 0), At(FacilityType.GoldTank).GetBlockPos());
			Assert.Equal(6, MapManager.Instance.GetBlockNum());
			string info = run.Show("UI/Camera/Anchor/Editor/InfoContainer/Information");
			// Show lines end in "\r\n", so "\r" is stripped before matching the tree's multi-line
			// text: gold 0, mana 500 and crystals 350.
			Assert.Contains("GoldUI\n    Label\n    Sprite\n    Slider\n      Number: \"0\"", info.Replace("\r", ""));
			Assert.Contains("Number: \"500\"", info);
			Assert.Contains("CrystalNumUI\n    Label: \"350\"", info.Replace("\r", ""));
		}
	}

	[Fact]
	public void AGoldPumpBoughtFromTheFacilityMenuTakesItsManaStandsOnAFreeBlockIsSavedAndACancelFreesItsWorker()
	{
		using (GameRun run = NewPlayerAtTheBase())
		{
			OpenFactoryMenu(run);
			run.Do("send UI/Camera/Anchor/FacilityMenu InuOnButtonClick UI/Camera/Anchor/FacilityMenu/Button/Grid/item002", "frames 5");
			// The drop at 824 is (824 - 568) / 128 = 2 cells right of 16, which is cell 18, as the
			// next asserts expect.
			Drag(run, 600, 824);
			run.Do("send " + Proc + " InuOnButtonClick " + Oparation + "OnBtn", "frames 5");

			// Mana drops from 500 to 425, so the pump costs 75.
			Assert.Equal(425, GlobalVariable.Instance.GetManaValue().GetValue());
			FacilityBaseClass pump = At(FacilityType.GoldPomp);
			Assert.Equal(new FacilityBlockPos(18, 0), pump.GetBlockPos());
			Assert.False(pump.IsCompleteData());
			using (GameRun again = Restart(run))
			{
				Assert.Equal(new FacilityBlockPos(18, 0), Saved(FacilityType.GoldPomp).GetBlockPos());
				Assert.Equal(425, GlobalVariable.Instance.GetManaValue().GetValue());

				// The build cancelled: half its mana back, and its worker free of it.
				again.ToBase();
				HeroesTests.Open(again, "GoldPomp", "NoBtn");
				again.Do("send UI/Camera/Anchor/DialogBox OnOkButtonClick", "frames 10");
				Assert.Null(At(FacilityType.GoldPomp));
				// The cancel refunds half the 75 mana, rounded down to 37: 425 + 37 = 462.
				Assert.Equal(462, GlobalVariable.Instance.GetManaValue().GetValue());
				Assert.Null((object)Object.FindObjectOfType<maid>().GetAttackObj());
			}
		}
	}

	[Fact]
	public void AGoldTankMovedToAnotherBlockStaysThereAfterARestart()
	{
		using (GameRun run = NewPlayerAtTheBase())
		{
			// The tap at 1100 lies in cell 20, where the gold tank stands, and selects it for
			// editing.
			run.Do("touch 1100 466", "frames 1", "release", "frames 2");
			// 56 is (56 - 568) / 128 = -4 cells from 16, which is cell 12.
			Drag(run, 1100, 56);

			Assert.Equal(new FacilityBlockPos(12, 0), At(FacilityType.GoldTank).GetBlockPos());
			using (GameRun again = Restart(run))
			{
				Assert.Equal(new FacilityBlockPos(12, 0), Saved(FacilityType.GoldTank).GetBlockPos());
			}
		}
	}

	[Fact]
	public void AFountainPutIntoStorageComesOutAgainOntoAnotherBlock()
	{
		using (GameRun run = NewPlayerAtTheBase(GameRun.Facility(12, FacilityType.DecoFountain)))
		{
			// 141 lies between cell 12's x of 56 and cell 13's of 184, so it is over the fountain.
			// StorageBtn then moves the selected fountain into storage.
			run.Do("touch 141 466", "frames 1", "release", "frames 2",
				"send " + Proc + " InuOnButtonClick " + Oparation + "StorageBtn", "frames 3");
			Assert.Null(At(FacilityType.DecoFountain));
			Assert.Equal(1, GlobalVariable.Instance.GetStorageItem(0).GetNum());

			run.Do("send " + Proc + " InuOnButtonClick UI/Camera/Anchor/Editor/TopMenuContainer/TopMenu/StorageBtn", "frames 3");
			Assert.Contains("Num: \"1\"", run.Show("UI/Camera/Anchor/StorageMenu/List/Grid/item000"));
			run.Do("send UI/Camera/Anchor/StorageMenu InuOnButtonClick UI/Camera/Anchor/StorageMenu/List/Grid/item000", "frames 3");
			Drag(run, 600, 824);
			run.Do("send " + Proc + " InuOnButtonClick " + Oparation + "OnBtn", "frames 5");

			Assert.Equal(new FacilityBlockPos(18, 0), At(FacilityType.DecoFountain).GetBlockPos());
			Assert.Equal(0, GlobalVariable.Instance.GetStorageItemNum());
			using (GameRun again = Restart(run))
			{
				Assert.Equal(new FacilityBlockPos(18, 0), Saved(FacilityType.DecoFountain).GetBlockPos());
				// Single proves the restart did not bring back a second fountain entry alongside
				// the placed one.
				Assert.Single(GlobalVariable.Instance.GetFactoryList(), f => f.GetData().Contains("\"Type\":" + (int)FacilityType.DecoFountain + ","));
				Assert.Equal(0, GlobalVariable.Instance.GetStorageItemNum());
			}
		}
	}

	[Fact]
	public void TooLittleGoldGivesTheShortageDialogAndBuildsNothingUnlessCrystalsMakeUpTheGold()
	{
		using (GameRun run = NewPlayerAtTheBase())
		{
			OpenFactoryMenu(run);
			// The mana pump costs 75 gold; the new player has none.
			run.Do("send UI/Camera/Anchor/FacilityMenu InuOnButtonClick UI/Camera/Anchor/FacilityMenu/Button/Grid/item000", "frames 5");
			Assert.Contains("Buy 75 gold for 5 crystals?", run.Show("UI/Camera/Anchor/DialogBox(Clone)"));
			run.Do("send UI/Camera/Anchor/DialogBox(Clone) OnCloseButtonClick", "frames 5");
			// Closing the dialog leaves no dialog manager and builds nothing.
			Assert.Null(GlobalVariable.Instance.GetDialogBoxManager());
			Assert.Null(At(FacilityType.ManaPomp));
			Assert.Equal(350, GlobalVariable.Instance.GetCrystalValue());

			run.Do("send UI/Camera/Anchor/FacilityMenu InuOnButtonClick UI/Camera/Anchor/FacilityMenu/Button/Grid/item000", "frames 5",
				"send UI/Camera/Anchor/DialogBox(Clone) OnCrystalButtonClick", "frames 5");
			Drag(run, 600, 824);
			run.Do("send " + Proc + " InuOnButtonClick " + Oparation + "OnBtn", "frames 5");
			Assert.Equal(new FacilityBlockPos(18, 0), At(FacilityType.ManaPomp).GetBlockPos());
			// 350 - 5 = 345 crystals; gold stays 0 because the bought 75 is spent at once.
			Assert.Equal(345, GlobalVariable.Instance.GetCrystalValue());
			Assert.Equal(0, GlobalVariable.Instance.GetGoldValue().GetValue());
		}
	}

	[Fact]
	public void ANewFacilityStandsOnlyOnAFreeBlockAndACancelledOneCostsNothing()
	{
		using (GameRun run = NewPlayerAtTheBase())
		{
			OpenFactoryMenu(run);
			run.Do("send UI/Camera/Anchor/FacilityMenu InuOnButtonClick UI/Camera/Anchor/FacilityMenu/Button/Grid/item002", "frames 5");
			// Onto the fortress (cells 14 to 17), then over the gold tank (cells 20 and 21).
			int from = 600;
			// 440 is cell 15, inside the fortress, and 952 is cell 19, next to the gold tank; both
			// drops are refused.
			foreach (int x in new[] { 440, 952 })
			{
				Drag(run, from, x);
				// Adds half a cell's 128 px, so the next drag starts inside the facility just
				// dropped rather than at its edge.
				from = x + 64;
				// SelectBatu listed without "(inactive)" marks a blocked place. OnBtn there builds
				// nothing and takes no mana.
				Assert.Contains("SelectBatu(Clone)\n", run.Show("GoldPomp").Replace("\r", ""));
				run.Do("send " + Proc + " InuOnButtonClick " + Oparation + "OnBtn", "frames 5");
				Assert.Null(At(FacilityType.GoldPomp));
				Assert.Equal(500, GlobalVariable.Instance.GetManaValue().GetValue());
			}

			Drag(run, from, 824);
			// At cell 18 the mark is inactive, so the place is free, but NoBtn cancels before
			// building.
			Assert.Contains("SelectBatu(Clone) (inactive)", run.Show("GoldPomp"));
			run.Do("send " + Proc + " InuOnButtonClick " + Oparation + "NoBtn", "frames 5");
			Assert.Null(At(FacilityType.GoldPomp));
			Assert.Equal(500, GlobalVariable.Instance.GetManaValue().GetValue());
			// The top menu's own first line no longer shows "(inactive)", so the edit mode has
			// ended.
			Assert.DoesNotContain("(inactive)", run.Show("UI/Camera/Anchor/Editor/TopMenuContainer/TopMenu").Split('\n')[0]);
		}
	}
}
