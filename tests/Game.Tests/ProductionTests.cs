using System;
using System.IO;
using LitJson;
using UnityEngine;
using Xunit;

// The base's upgrades, production and scene changes as a player makes them, then the rules these
// rest on.
public class ProductionTests
{
	/// <summary>A player who signed up and reached the base, with the save data the server keeps
	/// changed as given (past the tutorials that open menus at the base), back at the base after
	/// logging in again, with the camera over the cells 9 to 17.</summary>
	static GameRun AtBase( Action<JsonData> edit )
	{
		GameRun run = GameRun.WithServerData(root =>
		{
			foreach (string uid in root["players"].Keys)
			{
				JsonData save = LitJson.JsonMapper.ToObject((string)root["players"][uid]["player"]);
				for (int i = 0; i < save["sTutorial"].Count; i++) save["sTutorial"][i] = i == 0 ? (int)Tutorial.Single3 : 0;
				edit(save);
				root["players"][uid]["player"] = save.ToJson();
			}
		});
		run.Do("send TitleManager OnStartButtonClick", "frames 300", "send UI/Camera/Anchor/LoginRewardMenu OnClickCloseButton", "frames 5", "send UI/Camera/Anchor/InfoWebViewMenu OnCloseButtonClick", "frames 20");
		return run;
	}

	static void AddFacility( JsonData save, FacilityType type, int x, int level, string extra )
	{
		JsonData item = new JsonData();
		item["m_iX"] = x;
		item["m_iY"] = 0;
		item["m_sData"] = "{\"Ver\":1,\"Hp\":0,\"Lv\":" + level + ",\"Type\":" + (int)type + ",\"Date\":\"0\",\"Make\":0" + extra + "}";
		save["pFactoryData"].Add(item);
	}

	const string OPERATION = "UI/Camera/Anchor/Editor/OparationContainer/Oparation/";
	const string INFO_MENU = "UI/Camera/Anchor/FactoryInfomationMenu";

	/// <summary>A tap on the facility's model, or a block's top, where the screen shows it.</summary>
	static void Tap( GameRun run, FacilityBaseClass f )
	{
		Vector3 p = Camera.main.WorldToScreenPoint( f.GetComponent<BoxCollider>().bounds.center );
		// The camera dragged until the facility is on the screen.
		for (int i = 0; i < 6 && ( p.x < 50f || p.x > Screen.width - 50f ); i++)
		{
			string from = p.x < 50f ? "300" : "900", to = p.x < 50f ? "900" : "300";
			run.Do( "touch " + from + " 320", "frames 1", "touch " + to + " 320", "frames 1", "release", "frames 2" );
			p = Camera.main.WorldToScreenPoint( f.GetComponent<BoxCollider>().bounds.center );
		}
		Assert.InRange( p.x, 0f, Screen.width );
		run.Do( "touch " + p.x + " " + p.y, "frames 1", "release", "frames 2" );
	}

	static void Operate( GameRun run, string button )
	{
		run.Do( "send MapEditorProcObj InuOnButtonClick " + OPERATION + button, "frames 3" );
	}

	/// <summary>The save data the server keeps for the player, as the next login gets it.</summary>
	static JsonData Kept( GameRun run )
	{
		JsonData root = LitJson.JsonMapper.ToObject( File.ReadAllText( Path.Combine( run.Folder, "server.json" ) ) );
		foreach (string uid in root["players"].Keys) return LitJson.JsonMapper.ToObject( (string)root["players"][uid]["player"] );
		return null;
	}

	static string KeptFacility( GameRun run, int x, FacilityType type )
	{
		foreach (JsonData item in Kept( run )["pFactoryData"])
		{
			if ((int)item["m_iX"] == x && ((string)item["m_sData"]).Contains( "\"Type\":" + (int)type + "," )) return (string)item["m_sData"];
		}
		return null;
	}

	/// <summary>The game's clock as the server's login time sets it, minutes on.</summary>
	static void MinutesPass( GameRun run, double minutes )
	{
		GlobalVariable.Instance.SetServerTime( GlobalVariable.Instance.GetNowTime().AddMinutes( minutes ).ToBinary().ToString() );
		run.Do( "frames 3" );
	}

	[Fact]
	public void AFacilityUpgradeShowsLevelCostAndTimeThenCompletesWhenItsTimeHasPassed()
	{
		using (GameRun run = AtBase( s => { } ))
		{
			Tap( run, MapManager.Instance.GetBlockData( 12, 0 ) );
			Operate( run, "UpgradeBtn" );
			string menu = run.Show( INFO_MENU );
			Assert.Contains( "title: \"Block (Level1\"", menu );
			Assert.Contains( "Text: \"2)\"", menu );
			Assert.Contains( "Num: \"5m 0s\"", menu );
			Assert.Contains( "Num: \"200\"", run.Show( INFO_MENU + "/Upgrade/UpgradeBtn00" ) );

			run.Do( "send " + INFO_MENU + " InuOnButtonClick " + INFO_MENU + "/Upgrade/UpgradeBtn00", "frames 3" );
			Assert.Equal( 300, GlobalVariable.Instance.GetManaValue().GetValue() );
			MinutesPass( run, 4 );
			Assert.Equal( 0, MapManager.Instance.GetBlockData( 12, 0 ).GetLevel() );
			MinutesPass( run, 1.1 );
			Assert.Equal( 1, MapManager.Instance.GetBlockData( 12, 0 ).GetLevel() );

			// The auto upload sends the finished level within its ten seconds.
			run.Do( "frames 310" );
			Assert.Contains( "\"Lv\":1,", KeptFacility( run, 12, FacilityType.Block ) );
		}
	}

	/// <summary>Blocks on cells 8 to 22 with, from the left, the mana tank, the facilities given
	/// (two cells each, from cell 10 on), the fortress and the gold tank.</summary>
	static void Layout( JsonData save, params string[] facilities )
	{
		save["pFactoryData"].Clear();
		for (int x = 8; x <= 22; x += 2) AddFacility( save, FacilityType.Block, x, 0, "" );
		AddFacility( save, FacilityType.ManaTank, 8, 0, "" );
		for (int i = 0; i < facilities.Length; i++) AddFacility( save, (FacilityType)Enum.Parse( typeof(FacilityType), facilities[i].Split( ',' )[0] ), 10 + 2 * i, 0, facilities[i].Substring( facilities[i].IndexOf( ',' ) ) );
		AddFacility( save, FacilityType.Fortress, 10 + 2 * facilities.Length, 0, "" );
		AddFacility( save, FacilityType.GoldTank, 14 + 2 * facilities.Length, 0, "" );
	}

	/// <summary>A pomp's save fields: what it holds and when it last counted, minutes ago.</summary>
	static string Pomp( FacilityType type, int value, double minutesAgo )
	{
		return type + ",\"iValue\":" + value + ",\"sLastUpdateDate\":\"" + DateTime.UtcNow.AddMinutes( -minutesAgo ).ToBinary() + "\",\"sBoostEndTime\":\"0\",\"bBoost\":false";
	}

	[Fact]
	public void PompsFillWithTimeAndAreCollectedIntoTheTanks()
	{
		using (GameRun run = AtBase( s => Layout( s, Pomp( FacilityType.GoldPomp, 0, 10 ), Pomp( FacilityType.ManaPomp, 0, 10 ) ) ))
		{
			// Ten a minute at level 1, for the ten minutes since they last counted.
			GoldPompClass gold = (GoldPompClass)MapManager.Instance.GetFacilityData( FacilityType.GoldPomp );
			Assert.Equal( 100, gold.GetGoldValue().GetValue() );
			Assert.Equal( 0, GlobalVariable.Instance.GetGoldValue().GetValue() );
			Tap( run, gold );
			Operate( run, "GoldCollectionBtn" );
			Assert.Equal( 0, gold.GetGoldValue().GetValue() );
			Assert.Equal( 100, GlobalVariable.Instance.GetGoldValue().GetValue() );
			Operate( run, "OnBtn" );

			MinutesPass( run, 3 );
			ManaPompClass mana = (ManaPompClass)MapManager.Instance.GetFacilityData( FacilityType.ManaPomp );
			Assert.Equal( 130, mana.GetManaValue().GetValue() );
			Tap( run, mana );
			Operate( run, "ManaCollectionBtn" );
			Assert.Equal( 630, GlobalVariable.Instance.GetManaValue().GetValue() );

			// The collection reaches the server with the pomp's emptied store.
			run.Do( "frames 310" );
			Assert.Equal( 100, (int)Kept( run )["sGold"]["m_iValue"] );
			Assert.Contains( "\"iValue\":0,", KeptFacility( run, 12, FacilityType.ManaPomp ) );
		}
	}

	[Fact]
	public void AFullPompMakesNoMoreAndACollectionStopsAtTheTanksRoom()
	{
		using (GameRun run = AtBase( s => { Layout( s, Pomp( FacilityType.GoldPomp, 490, 10 ) ); s["sGold"]["m_iValue"] = 1200; } ))
		{
			GoldPompClass gold = (GoldPompClass)MapManager.Instance.GetFacilityData( FacilityType.GoldPomp );
			Assert.Equal( 500, gold.GetGoldValue().GetValue() );
			Assert.Equal( 1500, GlobalVariable.Instance.GetGoldValue().GetMaxValue() );
			Tap( run, gold );
			Operate( run, "GoldCollectionBtn" );
			Assert.Equal( 1500, GlobalVariable.Instance.GetGoldValue().GetValue() );
			Assert.Equal( 200, gold.GetGoldValue().GetValue() );
		}
	}

	[Fact]
	public void AnUpgradeFinishesAtOnceForACrystalEachFiveMinutesLeftAndTooLittleGoldStartsNone()
	{
		using (GameRun run = AtBase( s => { } ))
		{
			Tap( run, MapManager.Instance.GetBlockData( 12, 0 ) );
			Operate( run, "UpgradeBtn" );
			run.Do( "send " + INFO_MENU + " InuOnButtonClick " + INFO_MENU + "/Upgrade/UpgradeBtn00", "frames 3" );
			MinutesPass( run, 0.5 );
			Tap( run, MapManager.Instance.GetBlockData( 12, 0 ) );
			Operate( run, "CrystalBtn" );
			Assert.Contains( "Finish now for 1 crystals?", run.Show( "UI/Camera/Anchor/DialogBox" ) );
			run.Do( "send UI/Camera/Anchor/DialogBox OnOkButtonClick", "frames 3" );
			Assert.Equal( 1, MapManager.Instance.GetBlockData( 12, 0 ).GetLevel() );
			Assert.Equal( 349, GlobalVariable.Instance.GetFreeCrystalValue() );

			// The mana tank's next level costs 600 gold; the player has none.
			FacilityBaseClass tank = MapManager.Instance.GetFacilityData( FacilityType.ManaTank );
			Tap( run, tank );
			Operate( run, "UpgradeBtn" );
			run.Do( "send " + INFO_MENU + " InuOnButtonClick " + INFO_MENU + "/Upgrade/UpgradeBtn00", "frames 3" );
			Assert.Contains( "Buy 600 gold for 12 crystals?", run.Show( "UI/Camera/Anchor/DialogBox" ) );
			Assert.Equal( 0, tank.GetLevel() );
			Assert.Equal( 0, tank.GetMakingFlag() );
			Assert.Equal( 0, GlobalVariable.Instance.GetGoldValue().GetValue() );
		}
	}

	[Fact]
	public void TheViewerAndFullEditModeOpenOnTheBaseAsTheServerKeepsIt()
	{
		using (GameRun run = AtBase( s =>
		{
			JsonData item = new JsonData();
			item["m_eFacilityType"] = (int)FacilityType.Block;
			item["m_iLevel"] = 0;
			item["m_sEndEffectTime"] = "0";
			item["m_bUse"] = false;
			item["m_eMonumentType"] = 0;
			item["m_sTime"] = "0";
			item["m_iNum"] = 1;
			s["pStorageData"].Add( item );
		} ))
		{
			// A block finished with crystals is sent at once.
			Tap( run, MapManager.Instance.GetBlockData( 12, 0 ) );
			Operate( run, "UpgradeBtn" );
			run.Do( "send " + INFO_MENU + " InuOnButtonClick " + INFO_MENU + "/Upgrade/UpgradeBtn00", "frames 3" );
			Tap( run, MapManager.Instance.GetBlockData( 12, 0 ) );
			Operate( run, "CrystalBtn" );
			run.Do( "send UI/Camera/Anchor/DialogBox OnOkButtonClick", "frames 10" );

			// The profile's fort button shows the base in the viewer, from the server's data, and
			// its return button goes back to the base.
			run.Do( "send MapEditorProcObj InuOnButtonClick UI/Camera/Anchor/Editor/InfoContainer/Information/NamePlateUI", "frames 3" );
			run.Do( "send UI/Camera/Anchor/ProfileMenu OnFortButtonClick", "frames 120" );
			Assert.Equal( "MapViewer", Engine.LoadedScene );
			run.Do( "frames 300" );
			Assert.Equal( SceneMode.MapViewer, MapManager.Instance.GetSceneMode() );
			Assert.Equal( 1, MapManager.Instance.GetBlockData( 12, 0 ).GetLevel() );
			run.Do( "send MapEditorProcObj InuOnButtonClick UI/Camera/Anchor/MapViewer/ReturnBtn", "frames 400" );
			Assert.Equal( "MapEditor", Engine.LoadedScene );
			int resumes = run.Count( "apiendpoint/status_resume" );

			// The storage menu's full edit button does the same in the full edit scene.
			run.Do( "send MapEditorProcObj InuOnButtonClick UI/Camera/Anchor/Editor/TopMenuContainer/TopMenu/StorageBtn", "frames 3" );
			run.Do( "send UI/Camera/Anchor/StorageMenu InuOnButtonClick UI/Camera/Anchor/StorageMenu/Window/FullEditBtn", "frames 120" );
			Assert.Equal( "MapFullEditMode", Engine.LoadedScene );
			run.Do( "frames 300" );
			Assert.Equal( resumes + 1, run.Count( "apiendpoint/status_resume" ) );
			Assert.Equal( 1, MapManager.Instance.GetBlockData( 12, 0 ).GetLevel() );
			Assert.Equal( 3, MapManager.Instance.GetFacilityDataCount() );
		}
	}

	static int Employed( CharacterType type )
	{
		int n = 0;
		foreach (EmploymentUnitInfo u in GlobalVariable.Instance.GetPlayerInfo().pEmployUnit) if (u.GetCharacterType() == type) n++;
		return n;
	}

	[Fact]
	public void TheInnTrainsItsQueuedUnitsOneEachCreateTime()
	{
		// Three knights (20 seconds each at level 1) queued 50 seconds ago.
		string inn = "Inn,\"unitData\":{\"m_pUnitList\":[{\"m_eCharaType\":" + (int)CharacterType.PC_KNIGHT + ",\"m_iNum\":3,\"m_sLastUpdateTime\":\"" + DateTime.UtcNow.AddSeconds( -50 ).ToBinary()
			+ "\",\"m_sCompleteTime\":\"" + DateTime.UtcNow.AddSeconds( -30 ).ToBinary() + "\"}]},\"num\":{\"m_iValue\":0,\"m_iMaxValue\":10},\"m_sBoostEndTime\":\"0\",\"m_bBoost\":false";
		using (GameRun run = AtBase( s => Layout( s, inn ) ))
		{
			InnClass pInn = (InnClass)MapManager.Instance.GetFacilityData( FacilityType.Inn );
			Assert.Equal( 2, Employed( CharacterType.PC_KNIGHT ) );
			Tap( run, pInn );
			Operate( run, "EmployBtn" );
			Assert.Contains( "Num: \"1\"", run.Show( "UI/Camera/Anchor/UnitProductionMenu/List/Grid/item000" ) );
			run.Do( "send UI/Camera/Anchor/UnitProductionMenu OnCloseButtonClick", "frames 3" );

			// Ten seconds were carried over: six more are not enough, twelve finish the last one.
			MinutesPass( run, 0.1 );
			Assert.Equal( 2, Employed( CharacterType.PC_KNIGHT ) );
			MinutesPass( run, 0.1 );
			Assert.Equal( 3, Employed( CharacterType.PC_KNIGHT ) );
			Assert.Equal( 0, ((InnClass)MapManager.Instance.GetFacilityData( FacilityType.Inn )).GetUnitData().GetProductionUnitNum() );
		}
	}

	[Fact]
	public void AlchemyTakesItsGoldAndManaAndMakesItsBraveCoinsWhenItsTimeHasPassed()
	{
		using (GameRun run = AtBase( s => { Layout( s, "AlchemyLab,\"iValue\":0,\"iAlchemyValue\":0,\"iReturnCost\":0,\"sEndTime\":\"0\"" ); s["sGold"]["m_iValue"] = 500; } ))
		{
			Tap( run, MapManager.Instance.GetFacilityData( FacilityType.AlchemyLab ) );
			Operate( run, "AlchemyBtn" );
			Assert.Contains( "Timer: \"1h\"", run.Show( "UI/Camera/Anchor/FacilityMenu/Button/Grid/item000" ) );
			run.Do( "send UI/Camera/Anchor/FacilityMenu InuOnButtonClick UI/Camera/Anchor/FacilityMenu/Button/Grid/item000", "frames 3" );
			Assert.Contains( "Convert 256 and 256 into 40?", run.Show( "UI/Camera/Anchor/DialogBox(Clone)" ) );
			run.Do( "send UI/Camera/Anchor/DialogBox(Clone) OnOkButtonClick", "frames 5" );
			Assert.Equal( 244, GlobalVariable.Instance.GetGoldValue().GetValue() );
			Assert.Equal( 244, GlobalVariable.Instance.GetManaValue().GetValue() );

			MinutesPass( run, 59 );
			AlchemyClass lab = (AlchemyClass)MapManager.Instance.GetFacilityData( FacilityType.AlchemyLab );
			Assert.Equal( 0, lab.GetRecourceValue() );
			MinutesPass( run, 1.1 );
			Assert.Equal( 40, lab.GetRecourceValue() );
			Assert.Equal( 0, lab.GetAlchemyValue() );

			// The lab's collect button, touched, moves the coins to the player, as the info bar shows,
			// and selects no facility: the next tap opens the fortress's upgrade window.
			int after = GlobalVariable.Instance.GetResourceInfoValue().GetValue() + 40;
			Vector3 p = Camera.main.WorldToScreenPoint( lab.transform.FindChild( "ResCollectButton" ).position );
			run.Do( "touch " + p.x + " " + p.y, "frames 1", "release", "frames 2" );
			Assert.Contains( "Number: \"" + after + "\"", run.Show( "UI/Camera/Anchor/Editor/InfoContainer/Information/ResourceNumUI" ) );
			Tap( run, MapManager.Instance.GetFacilityData( FacilityType.Fortress ) );
			Operate( run, "UpgradeBtn" );
			Assert.Contains( "title: \"Fortress (Level1\"", run.Show( INFO_MENU ) );
		}
	}
	const string INFO_BAR = "UI/Camera/Anchor/Editor/InfoContainer/Information/GoldUI";

	[Fact]
	public void TheInfoBarShowsTheGoldAfterADecorationIsBoughtAndAPompCollected()
	{
		using (GameRun run = AtBase( s => { Layout( s, Pomp( FacilityType.GoldPomp, 0, 10 ) ); s["sGold"]["m_iValue"] = 500; } ))
		{
			// A fountain for 500 gold, built at once, dragged from the middle onto cell 18.
			run.Do( "send MapEditorProcObj InuOnButtonClick UI/Camera/Anchor/Editor/TopMenuContainer/TopMenu/ShopBtn", "frames 5",
				"send UI/Camera/Anchor/ShopMenu InuOnButtonClick UI/Camera/Anchor/ShopMenu/Button/Decoration", "frames 5",
				"send UI/Camera/Anchor/FacilityMenu InuOnButtonClick UI/Camera/Anchor/FacilityMenu/Button/Grid/item001", "frames 5",
				"touch 632 416", "frames 1", "touch 888 416", "frames 2", "release", "frames 2" );
			Operate( run, "OnBtn" );
			Assert.NotNull( MapManager.Instance.GetFacilityData( FacilityType.DecoFountain ) );
			Assert.Contains( "Number: \"0\"", run.Show( INFO_BAR ) );

			Tap( run, MapManager.Instance.GetFacilityData( FacilityType.GoldPomp ) );
			Operate( run, "GoldCollectionBtn" );
			Assert.Contains( "Number: \"100\"", run.Show( INFO_BAR ) );
		}
	}

	[Fact]
	public void AnActiveWindmillAddsItsTenPercentToTheManaPompsProduction()
	{
		string windmill = "DecoWindmill,\"sEndEffectTime\":\"" + DateTime.UtcNow.AddHours( 1 ).ToBinary() + "\"";
		using (GameRun run = AtBase( s => Layout( s, Pomp( FacilityType.ManaPomp, 0, 10 ), windmill ) ))
		{
			// Ten a minute and 10% for the ten minutes since the pomp last counted.
			Assert.Equal( 110, ((ManaPompClass)MapManager.Instance.GetFacilityData( FacilityType.ManaPomp )).GetManaValue().GetValue() );
		}
	}

	[Fact]
	public void AFountainStoredJustBeforeFullEditOpensIsInStorageThere()
	{
		using (GameRun run = AtBase( s => Layout( s, "DecoFountain,\"sEndEffectTime\":\"0\"" ) ))
		{
			Tap( run, MapManager.Instance.GetFacilityData( FacilityType.DecoFountain ) );
			Operate( run, "StorageBtn" );
			run.Do( "send MapEditorProcObj InuOnButtonClick UI/Camera/Anchor/Editor/TopMenuContainer/TopMenu/StorageBtn", "frames 3",
				"send UI/Camera/Anchor/StorageMenu InuOnButtonClick UI/Camera/Anchor/StorageMenu/Window/FullEditBtn", "frames 420" );
			Assert.Equal( "MapFullEditMode", Engine.LoadedScene );
			Assert.Null( MapManager.Instance.GetFacilityData( FacilityType.DecoFountain ) );
			Assert.Equal( 1, GlobalVariable.Instance.GetStorageItemNum() );
		}
	}
}
