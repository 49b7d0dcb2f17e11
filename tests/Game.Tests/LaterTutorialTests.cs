using System.IO;
using UnityEngine;
using Xunit;

// The tutorials after the start, as a new player meets them at the base: their talk, the steps
// they wait for, what they refuse meanwhile, their end saved on the server, and the skip.
public class LaterTutorialTests
{
	const string TOP = "UI/Camera/Anchor/Editor/TopMenuContainer/TopMenu/";
	const string MAP = "UI/Camera/Anchor/SingleMapMenu";
	const string MAID = "UI/Camera/Anchor/TutorialSet/Maid";
	const string ICONS = "UI/Camera/Anchor/UnitMenu/Container/ScrollOffset/ScrollPanel/Grid/";

	/// <summary>A tap on the screen: it shows a talk's whole text, or closes the "next" button.</summary>
	internal static void Tap(GameRun run)
	{
		run.Do("touch 500 300", "frames 2", "release", "frames 60");
	}

	/// <summary>Taps the talk away until the tutorial waits for a step of play (or has ended).</summary>
	internal static void TalkThrough(GameRun run)
	{
		TutorialManager tutorial = TutorialManager.Instance;
		for (int i = 0; i < 40 && tutorial.IsProcess() && (tutorial.GetNowAction() != TutorialAction.WAIT || tutorial.GetNowParam() == TutorialParam.OK_BUTTON); i++) Tap(run);
	}

	/// <summary>The screen point over the middle of the battle map's cell (x, y).</summary>
	static string Cell(int x, int y)
	{
		Vector3 w = MapManager.Instance.GetBlockPoint2WorldPos(x, y);
		w.y += MapManager.Instance.GetBlockHeight() * 0.5f;
		Vector3 p = Camera.main.WorldToScreenPoint(w);
		return p.x + " " + p.y;
	}

	/// <summary>A new player at the base whose save data has the tutorials before the one given
	/// done (the first stage open, as the start tutorial leaves it); the base's first talk is shown.
	/// With a lender, another player on another device has employed a hero first, which she lends.</summary>
	static GameRun NewPlayerAt(Tutorial tutorial, System.Action<GlobalVariable> give = null, string lender = null)
	{
		GameRun run = new GameRun();
		run.StartServer();
		if (lender != null)
		{
			run.Device(lender);
			run.SignUp(lender);
			run.EnterBase(ArmyTests.HeroBase(12));
			ArmyTests.EmployHero(run, "item000");
			run.Do("frames 330");
			run.Device("userdata");
		}
		else run.Start();
		run.SignUp("Aria");
		PlayerSaveData save = GlobalVariable.Instance.GetPlayerInfo();
		save.SetTutorialIndex(Tutorial.Start03, 0);
		save.SetTutorialIndex((int)tutorial);
		if (give != null) give(GlobalVariable.Instance);
		run.Do("send TitleManager OnStartButtonClick", "frames 300",
			"send UI/Camera/Anchor/LoginRewardMenu OnClickCloseButton", "frames 30",
			"send UI/Camera/Anchor/InfoWebViewMenu OnCloseButtonClick", "frames 300");
		return run;
	}

	/// <summary>The game closed and started again on the device and server of the run in the folder;
	/// the base's tutorial goes on where its save left it.</summary>
	internal static GameRun Restart(string folder)
	{
		GameRun run = new GameRun(folder);
		run.StartServer();
		run.Start();
		run.Do("frames 400");
		run.ToBase();
		run.Do("frames 300");
		return run;
	}

	/// <summary>Edit quit with its gold pump placed goes on at the pump: finished for a crystal, then
	/// quit again, it goes on at the mana pump; the shop, where the gold pump is at its limit, is not
	/// asked for again.</summary>
	[Fact]
	public void TheEditTutorialQuitWithItsGoldPumpPlacedThenFinishedGoesOnFromThereAfterEachRestart()
	{
		string folder;
		using (GameRun run = NewPlayerAt(Tutorial.Edit))
		{
			Tap(run);
			run.Do("send UI/Camera/Anchor/DialogBox OnCloseButtonClick", "frames 30");
			TalkThrough(run);
			run.Do("send MapEditorProcObj InuOnButtonClick " + TOP + "ShopBtn", "frames 30",
				"send UI/Camera/Anchor/ShopMenu InuOnButtonClick UI/Camera/Anchor/ShopMenu/Button/Factory", "frames 30",
				"send UI/Camera/Anchor/FacilityMenu InuOnButtonClick UI/Camera/Anchor/FacilityMenu/Button/Grid/item002", "frames 5",
				"send " + OPERATION + "OnBtn", "frames 330");
			folder = run.Folder;
		}
		using (GameRun run = Restart(folder))
		{
			Assert.Equal(TutorialParam.GOLDPOMP_MODEL, TutorialManager.Instance.GetNowParam());
			run.Do("send MapEditorProcObj TouchSelectObject MapManager/GoldPomp", "frames 5", "send " + OPERATION + "CrystalBtn", "frames 5",
				"send UI/Camera/Anchor/DialogBox OnOkButtonClick", "frames 10");
			Assert.Equal(148, TutorialManager.Instance.GetStep());
			run.Do("frames 330");
		}
		using (GameRun run = Restart(folder))
		{
			Assert.Contains("Now a mana pump", run.Show(MAID));
			Assert.True(MapManager.Instance.GetFacilityData(FacilityType.GoldPomp).IsCompleteData());
			TalkThrough(run);
			Assert.Equal(TutorialParam.SHOP_BTN, TutorialManager.Instance.GetNowParam());
		}
	}

	/// <summary>ReEmploy quit with its hero base placed goes on at the hero base: finished for a crystal,
	/// it has a hero employed there and ends with Single2 saved.</summary>
	[Fact]
	public void TheReEmployTutorialQuitWithItsHeroBasePlacedGoesOnFromThereToItsEnd()
	{
		string folder;
		// The archers hired already move the tutorial past the inn at once.
		using (GameRun run = NewPlayerAt(Tutorial.ReEmploy, delegate(GlobalVariable g)
		{
			for (int i = 0; i < 3; i++) g.AddEmploymentUnit(CharacterType.PC_ARCHER);
		}))
		{
			// The first talk, then the hero base's, which the archers' jump starts.
			TalkThrough(run);
			TalkThrough(run);
			Assert.Equal(TutorialParam.SHOP_BTN, TutorialManager.Instance.GetNowParam());
			run.Do("send MapEditorProcObj InuOnButtonClick " + TOP + "ShopBtn", "frames 30",
				"send UI/Camera/Anchor/ShopMenu InuOnButtonClick UI/Camera/Anchor/ShopMenu/Button/Offense", "frames 30",
				"send UI/Camera/Anchor/FacilityMenu InuOnButtonClick UI/Camera/Anchor/FacilityMenu/Button/Grid/item003", "frames 5",
				"send UI/Camera/Anchor/DialogBox(Clone) OnCrystalButtonClick", "frames 5",
				"touch 568 466", "frames 1", "touch 824 466", "frames 2", "release", "frames 2",
				"send " + OPERATION + "OnBtn", "frames 330");
			Assert.Equal(TutorialParam.HEROBASE_MODEL, TutorialManager.Instance.GetNowParam());
			folder = run.Folder;
		}
		using (GameRun run = Restart(folder))
		{
			Assert.Equal(TutorialParam.HEROBASE_MODEL, TutorialManager.Instance.GetNowParam());
			run.Do("send MapEditorProcObj TouchSelectObject MapManager/HeroBase", "frames 5", "send " + OPERATION + "CrystalBtn", "frames 5",
				"send UI/Camera/Anchor/DialogBox OnOkButtonClick", "frames 10");
			TalkThrough(run);
			ArmyTests.EmployHero(run, "item000");
			TalkThrough(run);
			Assert.False(TutorialManager.Instance.IsProcess());
			Assert.Equal((int)Tutorial.Single2, GlobalVariable.Instance.GetPlayerInfo().GetTutorialIndex());
		}
	}

	[Fact]
	public void TheFirstStageTutorialHandsOutKnightsFightsItsBattleAndSavesTheNextTutorial()
	{
		using (GameRun run = NewPlayerAt(Tutorial.Single1))
		{
			Assert.Contains("Now for a real stage", run.Show(MAID));
			TalkThrough(run);
			// While the arrow points at Battle, the shop's button is refused.
			run.Do("send MapEditorProcObj InuOnButtonClick " + TOP + "ShopBtn", "frames 30");
			Assert.Contains("(inactive)", run.Show("UI/Camera/Anchor/ShopMenu").Split('\n')[0]);
			Assert.Equal(TutorialParam.BATTLE_BTN, TutorialManager.Instance.GetNowParam());
			run.Do("send MapEditorProcObj InuOnButtonClick " + TOP + "BattleBtn", "frames 30");
			Assert.Equal(3, GlobalVariable.Instance.GetEmploymentUnitCount(CharacterType.PC_KNIGHT, false));
			run.Do("send MapEditorProcObj InuOnButtonClick " + TOP + "SinglePlayBtn", "frames 60");
			Assert.Equal(TutorialParam.NPC001_BTN, TutorialManager.Instance.GetNowParam());
			run.Do("send " + MAP + " InuOnButtonClick " + MAP + "/BG_Offset/Scroll/Grid/BG002/000", "frames 30");
			Assert.Equal(TutorialParam.INFO_OK_BTN, TutorialManager.Instance.GetNowParam());
			run.Do("send " + MAP + "/Infomation OnOkButtonClick", "frames 400");
			Assert.Equal("Battle", Engine.LoadedScene);
			TalkThrough(run);
			Assert.Equal(TutorialParam.TAP_START, TutorialManager.Instance.GetNowParam());
			// A knight dropped away from the cells pointed at is refused.
			run.Do("touch " + Cell(20, 1), "frames 2", "release", "frames 5");
			Assert.Equal(TutorialParam.TAP_START, TutorialManager.Instance.GetNowParam());
			run.Do("touch " + Cell(11, 1), "frames 2", "release", "frames 5");
			Assert.Equal(TutorialAction.MAID_FRAME_IN, TutorialManager.Instance.GetNowAction());
			TalkThrough(run);
			Assert.Equal(TutorialParam.BATTLE_END, TutorialManager.Instance.GetNowParam());
			run.UntilResult(30);
			run.Do("frames 600");
			// The early exit: the server holds the next tutorial before the result's talk ends,
			// through the syncs that follow.
			Assert.Contains("\\\"sTutorial\\\":[3,", File.ReadAllText(Path.Combine(run.Folder, "server.json")));
			Assert.Equal((int)Tutorial.Single1, GlobalVariable.Instance.GetPlayerInfo().GetTutorialIndex());
			Assert.Contains("The stage is over", run.Show(MAID));
			TalkThrough(run);
			Assert.False(TutorialManager.Instance.IsProcess());
			Assert.Equal((int)Tutorial.ReEmploy, GlobalVariable.Instance.GetPlayerInfo().GetTutorialIndex());
		}
	}

	[Fact]
	public void TheSecondStageTutorialHandsOutArchersAndHasTheHeroThenTheArchersDroppedWhereItPoints()
	{
		// The second stage open after the first; the hero employed in ReEmploy.
		using (GameRun run = NewPlayerAt(Tutorial.Single2, delegate(GlobalVariable g)
		{
			g.SetNpcTable(0, NpcReleaseStatus.ReleaseStage);
			g.SetNpcTable(1, NpcReleaseStatus.NewStage);
			g.AddPossessHeroData(g.GetHeroData(CharacterType.HERO_BARUKYURIA));
			g.AddEmployUnit(CharacterType.HERO_BARUKYURIA, 1);
			g.GetFactoryList().Add(ArmyTests.HeroBase(18));
		}))
		{
			TalkThrough(run);
			run.Do("send MapEditorProcObj InuOnButtonClick " + TOP + "BattleBtn", "frames 30",
				"send MapEditorProcObj InuOnButtonClick " + TOP + "SinglePlayBtn", "frames 60");
			Assert.Equal(TutorialParam.NPC002_BTN, TutorialManager.Instance.GetNowParam());
			run.Do("send " + MAP + " InuOnButtonClick " + MAP + "/BG_Offset/Scroll/Grid/BG002/001", "frames 30",
				"send " + MAP + "/Infomation OnOkButtonClick", "frames 400");
			Assert.Equal("Battle", Engine.LoadedScene);
			TalkThrough(run);
			// The archers handed out (the first icon) are refused while the hero is pointed at.
			Assert.Equal(TutorialParam.HERO_ICON, TutorialManager.Instance.GetNowParam());
			run.Do("send UI/Camera/Anchor/UnitMenu InuOnButtonClick " + ICONS + "000", "frames 5");
			Assert.Equal(TutorialParam.HERO_ICON, TutorialManager.Instance.GetNowParam());
			run.Do("send UI/Camera/Anchor/UnitMenu InuOnButtonClick " + ICONS + "001", "frames 5");
			run.Do("touch " + Cell(11, 1), "frames 2", "release", "frames 30");
			TalkThrough(run);
			Assert.Equal(TutorialParam.ARCHER_ICON, TutorialManager.Instance.GetNowParam());
			run.Do("send UI/Camera/Anchor/UnitMenu InuOnButtonClick " + ICONS + "000", "frames 5");
			run.Do("touch " + Cell(9, 1), "frames 2", "release", "frames 5");
			TalkThrough(run);
			Assert.Equal(TutorialParam.BATTLE_END, TutorialManager.Instance.GetNowParam());
			run.UntilResult(30);
			run.Do("frames 200");
			// The hero sent rests now.
			Assert.True(CharacterManager.Instance.IsHeroWaitTime(CharacterType.HERO_BARUKYURIA));
			// The early exit: PreMulti is kept on the server before the result's talk ends.
			Assert.Contains("\\\"sTutorial\\\":[5,", File.ReadAllText(Path.Combine(run.Folder, "server.json")));
			TalkThrough(run);
			Assert.False(TutorialManager.Instance.IsProcess());
			Assert.Equal((int)Tutorial.PreMulti, GlobalVariable.Instance.GetPlayerInfo().GetTutorialIndex());
		}
	}

	[Fact]
	public void TheThirdStagesFirstBattleTalksBeforeAndAfterItAndKeepsItsFlagOnTheServer()
	{
		using (GameRun run = new GameRun())
		{
			run.StartServer();
			run.Start();
			run.SignUp("Aria");
			GlobalVariable.Instance.SetNpcTable(0, NpcReleaseStatus.ReleaseStage);
			GlobalVariable.Instance.SetNpcTable(1, NpcReleaseStatus.ReleaseStage);
			GlobalVariable.Instance.SetNpcTable(2, NpcReleaseStatus.NewStage);
			for (int i = 0; i < 3; i++) GlobalVariable.Instance.AddEmploymentUnit(CharacterType.PC_KNIGHT);
			run.EnterBase();
			run.Do("send MapEditorProcObj InuOnButtonClick " + TOP + "BattleBtn", "frames 30",
				"send MapEditorProcObj InuOnButtonClick " + TOP + "SinglePlayBtn", "frames 60",
				"send " + MAP + " InuOnButtonClick " + MAP + "/BG_Offset/Scroll/Grid/BG002/002", "frames 30",
				"send " + MAP + "/Infomation OnOkButtonClick", "frames 30");
			Assert.True(TutorialManager.Instance.IsTutorialProgress(Tutorial.Single3));
			TalkThrough(run);
			run.Do("frames 400");
			Assert.Equal("Battle", Engine.LoadedScene);
			Assert.Equal(TutorialParam.BATTLE_END, TutorialManager.Instance.GetNowParam());
			run.Do("touch " + Cell(11, 1), "frames 2", "release", "frames 30");
			run.UntilResult(30);
			run.Do("frames 200");
			Assert.Contains("fight any stage you have opened again", run.Show(MAID));
			TalkThrough(run);

			Assert.False(TutorialManager.Instance.IsProcess());
			Assert.Equal(1, GlobalVariable.Instance.GetPlayerInfo().GetTutorialIndex(TutorialIndex.Single3));
			run.Do("frames 330");
			Assert.Contains("\\\"sTutorial\\\":[10,1,", File.ReadAllText(Path.Combine(run.Folder, "server.json")));
		}
	}

	[Fact]
	public void TheSkipButtonDuringALaterTutorialAsksAndTheBaseReloadsWithTheTutorialDone()
	{
		using (GameRun run = NewPlayerAt(Tutorial.Single1))
		{
			TalkThrough(run);
			Assert.Equal(TutorialParam.BATTLE_BTN, TutorialManager.Instance.GetNowParam());
			run.Do("send MapEditorProcObj InuOnButtonClick UI/Camera/Anchor/Editor/InfoContainer/Information/SkipBtn", "frames 30");
			Assert.Contains("Skip the tutorial?", run.Show("UI/Camera/Anchor/DialogBox(Clone)"));

			run.Do("send UI/Camera/Anchor/DialogBox(Clone) OnOkButtonClick", "frames 300");

			Assert.Equal(1, run.Count("apiendpoint/tutorial_skip"));
			Assert.Equal(2, run.Count("MapEditor Initialize End"));
			Assert.Equal(10, GlobalVariable.Instance.GetPlayerInfo().GetTutorialIndex());
			Assert.False(TutorialManager.Instance.IsProcess());
		}
	}

	[Fact]
	public void TheLastTutorialPointsAtTheBattleLogAndEndsTheTutorialOnTheServer()
	{
		using (GameRun run = NewPlayerAt(Tutorial.Ending))
		{
			Assert.Contains("My lessons are nearly over", run.Show(MAID));
			TalkThrough(run);
			Assert.Equal(TutorialParam.REPLAY_BTN, TutorialManager.Instance.GetNowParam());
			run.Do("send MapEditorProcObj InuOnButtonClick " + TOP + "ReplayBtn", "frames 60");
			Assert.DoesNotContain("(inactive)", run.Show("UI/Camera/Anchor/BattleLogSelectMenu").Split('\n')[0]);
			Assert.Contains("Battles against your base", run.Show(MAID));
			TalkThrough(run);

			Assert.False(TutorialManager.Instance.IsProcess());
			Assert.Equal(10, GlobalVariable.Instance.GetPlayerInfo().GetTutorialIndex());
			run.Do("frames 330");
			Assert.Contains("\\\"sTutorial\\\":[10,", File.ReadAllText(Path.Combine(run.Folder, "server.json")));
		}
	}

	[Fact]
	public void ABuiltMagicLaboStartsItsTutorialAndItsFlagIsSaved()
	{
		using (GameRun run = new GameRun())
		{
			run.StartServer();
			run.Start();
			run.SignUp("Aria");
			PlayerSaveData save = GlobalVariable.Instance.GetPlayerInfo();
			save.SetTutorialIndex(10);
			save.SetTutorialIndex(Tutorial.Start03, 0);
			GlobalVariable.Instance.GetFactoryList().Add(GameRun.Facility(17, FacilityType.MagicLabo));
			run.ToBase();
			run.Do("frames 300");

			Assert.True(TutorialManager.Instance.IsTutorialProgress(Tutorial.Recovery));
			Assert.Contains("Your magic labo is built", run.Show(MAID));
			TalkThrough(run);
			Assert.False(TutorialManager.Instance.IsProcess());
			Assert.True(GlobalVariable.Instance.GetPlayerInfo().IsTutorialProgress(Tutorial.Recovery));
			run.Do("frames 330");
			Assert.Contains("\\\"sTutorial\\\":[10,0,0,1,", File.ReadAllText(Path.Combine(run.Folder, "server.json")));
		}
	}

	const string OPERATION = "MapEditorProcObj InuOnButtonClick UI/Camera/Anchor/Editor/OparationContainer/Oparation/";

	/// <summary>The multiplayer button starts the tutorial before multiplay, which wakes the hero that
	/// Single2 left resting and upgrades the gold pump; then the multiplayer tutorial against its bundled
	/// opponent, with a hero rented from Bea and the player's own beside her knights.</summary>
	[Fact]
	public void ThePreMultiplayerTutorialWakesTheHeroUpgradesAPumpAndTheMultiplayerTutorialFightsWithItToItsEnd()
	{
		// As Single2 leaves her: the hero sent rests, out of the army; the gold pump a base has.
		using (GameRun run = NewPlayerAt(Tutorial.PreMulti, delegate(GlobalVariable g)
		{
			g.GetGoldValue().SetValue(300);
			g.GetManaValue().SetValue(100);
			for (int i = 0; i < 3; i++) g.AddEmploymentUnit(CharacterType.PC_KNIGHT);
			g.AddPossessHeroData(g.GetHeroData(CharacterType.HERO_BARUKYURIA));
			g.GetPossessHeroData(CharacterType.HERO_BARUKYURIA).SetWaitTime(g.GetNowTime().AddMinutes(5));
			g.AddEmployUnit(CharacterType.HERO_BARUKYURIA, 0);
			g.GetFactoryList().Add(ArmyTests.HeroBase(18));
			g.GetFactoryList().Add(new FacilitySaveItem(new FacilityBlockPos(16, 0), "{\"Ver\":1,\"Hp\":0,\"Lv\":0,\"Type\":" + (int)FacilityType.GoldPomp + ",\"Date\":\"0\",\"Make\":0,\"iValue\":0,\"sLastUpdateDate\":\"0\",\"sBoostEndTime\":\"0\",\"bBoost\":false}"));
		}, "Bea"))
		{
			Assert.False(TutorialManager.Instance.IsProcess());
			run.Do("send MapEditorProcObj InuOnButtonClick " + TOP + "BattleBtn", "frames 30",
				"send MapEditorProcObj InuOnButtonClick " + TOP + "MultiPlayBtn", "frames 60");
			Assert.Contains("Other lords' bases", run.Show(MAID));
			TalkThrough(run);
			// The resting hero alone is taken from the hero base's list, and woken for a crystal.
			run.Do("send MapEditorProcObj TouchSelectObject MapManager/HeroBase", "frames 5", "send " + OPERATION + "HeroBtn", "frames 10",
				"send UI/Camera/Anchor/HeroMenu InuOnButtonClick UI/Camera/Anchor/HeroMenu/Button/Grid/item000", "frames 5");
			Assert.Equal(TutorialParam.DORMANT_HERO, TutorialManager.Instance.GetNowParam());
			run.Do("send UI/Camera/Anchor/HeroMenu InuOnButtonClick UI/Camera/Anchor/HeroMenu/Button/Grid/item001", "frames 5",
				"send UI/Camera/Anchor/HeroInfoMenu OnCrystalButtonClick", "frames 5");
			Assert.Contains("Finish now for 1 crystals?", run.Show("UI/Camera/Anchor/DialogBox(Clone)"));
			run.Do("send UI/Camera/Anchor/DialogBox(Clone) OnOkButtonClick", "frames 10");
			Assert.False(CharacterManager.Instance.IsHeroWaitTime(CharacterType.HERO_BARUKYURIA));
			Assert.Equal(1, GlobalVariable.Instance.GetEmployUnitData(CharacterType.HERO_BARUKYURIA).GetCapacityNum());
			Assert.Equal(33, TutorialManager.Instance.GetStep());
			TalkThrough(run);
			// The gold pump's upgrade, its 300 mana topped up, finished for a crystal.
			run.Do("send MapEditorProcObj TouchSelectObject MapManager/GoldPomp", "frames 5", "send " + OPERATION + "UpgradeBtn", "frames 10",
				"send UI/Camera/Anchor/FactoryInfomationMenu InuOnButtonClick UI/Camera/Anchor/FactoryInfomationMenu/Upgrade/UpgradeBtn00", "frames 10");
			TalkThrough(run);
			run.Do("send MapEditorProcObj TouchSelectObject MapManager/GoldPomp", "frames 5", "send " + OPERATION + "CrystalBtn", "frames 5",
				"send UI/Camera/Anchor/DialogBox OnOkButtonClick", "frames 10");
			Assert.Equal(1, MapManager.Instance.GetFacilityData(FacilityType.GoldPomp).GetLevel());
			run.Do("frames 30");
			Assert.Contains("Your gold", run.Show(MAID));
			TalkThrough(run);
			// Multiplay follows at once, with a shield, and the server keeps both.
			Assert.True(TutorialManager.Instance.IsTutorialProgress(Tutorial.Multi));
			Assert.True(GlobalVariable.Instance.IsShieldTime());
			run.Do("frames 330");
			string server = File.ReadAllText(Path.Combine(run.Folder, "server.json"));
			Assert.Contains("\\\"sTutorial\\\":[6,", server);
			Assert.Contains("\"shield\"", server);

			Assert.Equal(TutorialParam.BATTLE_BTN, TutorialManager.Instance.GetNowParam());
			run.Do("send MapEditorProcObj InuOnButtonClick " + TOP + "BattleBtn", "frames 30",
				"send MapEditorProcObj InuOnButtonClick " + TOP + "MultiPlayBtn", "frames 30");
			// Matching asks first to end the shield.
			Assert.Contains("(inactive)", run.Show("UI/Camera/Anchor/RentalMenu").Split('\n')[0]);
			run.Do("send UI/Camera/Anchor/DialogBox OnOkButtonClick", "frames 30");
			TalkThrough(run);
			Assert.Equal(TutorialParam.HERO_RENTAL_MENU, TutorialManager.Instance.GetNowParam());
			run.Do("send UI/Camera/Anchor/RentalMenu InuOnButtonClick UI/Camera/Anchor/RentalMenu/List/Grid/item000", "frames 2",
				"send UI/Camera/Anchor/RentalMenu OnOkButtonClick", "frames 400");
			Assert.Equal("Battle", Engine.LoadedScene);
			Assert.Contains("This is the other lord's base", run.Show(MAID));
			TalkThrough(run);
			Assert.Equal(TutorialParam.ARCHERTOWER_MODEL, TutorialManager.Instance.GetNowParam());
			// A touch on the field sends nobody while the tower is pointed at.
			run.Do("touch " + Cell(12, 1), "frames 2", "release", "frames 5");
			Assert.Equal(0, CharacterManager.Instance.GetCharaCount(CharacterType.All));
			Assert.Equal(TutorialParam.ARCHERTOWER_MODEL, TutorialManager.Instance.GetNowParam());

			Vector3 tower = Camera.main.WorldToScreenPoint(MapManager.Instance.GetFacilityData(FacilityType.ArrowTower).GetComponent<BoxCollider>().bounds.center);
			run.Do("touch " + tower.x + " " + tower.y, "frames 2", "release", "frames 30");
			Tap(run);
			Assert.Contains("Its circle is how far it shoots", run.Show(MAID));
			TalkThrough(run);
			// The rented hero (the third icon) first, then her own (the second).
			Assert.Equal(TutorialParam.RENTAL_HERO_ICON, TutorialManager.Instance.GetNowParam());
			// The camera moves once the hero is chosen, so the cell is found after.
			run.Do("send UI/Camera/Anchor/UnitMenu InuOnButtonClick " + ICONS + "002", "frames 5");
			run.Do("touch " + Cell(13, 1), "frames 2", "release", "frames 30");
			TalkThrough(run);
			Assert.Equal(TutorialParam.HERO_ICON, TutorialManager.Instance.GetNowParam());
			run.Do("send UI/Camera/Anchor/UnitMenu InuOnButtonClick " + ICONS + "001", "frames 2");
			run.Do("touch " + Cell(12, 1), "frames 2", "release", "frames 5");
			Assert.Equal(2, CharacterManager.Instance.GetCharaCount(CharacterType.All));
			TalkThrough(run);
			Assert.Equal(TutorialParam.TAP_START_2, TutorialManager.Instance.GetNowParam());
			run.Do("touch " + Cell(29, 1), "frames 2", "release", "frames 40");
			TalkThrough(run);
			Assert.Equal(TutorialParam.BATTLE_END, TutorialManager.Instance.GetNowParam());
			run.UntilResult(30);
			run.Do("frames 200");
			TalkThrough(run);

			Assert.False(TutorialManager.Instance.IsProcess());
			Assert.Equal((int)Tutorial.Ending, GlobalVariable.Instance.GetPlayerInfo().GetTutorialIndex());
			run.Do("frames 330");
			Assert.Contains("\\\"sTutorial\\\":[7,", File.ReadAllText(Path.Combine(run.Folder, "server.json")));
		}
	}

	const string INN = "UI/Camera/Anchor/UnitProductionMenu";

	[Fact]
	public void TheReEmployTutorialHiresArchersThenBuildsAHeroBaseWithCrystalsAndEmploysAHero()
	{
		// The inn on a block of its own at 22 leaves 18 free for the hero base.
		using (GameRun run = NewPlayerAt(Tutorial.ReEmploy, delegate(GlobalVariable g)
		{
			g.GetFactoryList().Add(GameRun.Facility(22, FacilityType.Block));
			g.GetFactoryList().Add(new FacilitySaveItem(new FacilityBlockPos(22, 0), "{\"Ver\":1,\"Hp\":0,\"Lv\":0,\"Type\":11,\"Date\":\"0\",\"Make\":0,\"unitData\":{\"m_pUnitList\":[]},\"num\":{\"m_iValue\":0,\"m_iMaxValue\":0},\"m_sBoostEndTime\":\"0\",\"m_bBoost\":false}"));
		}))
		{
			TalkThrough(run);
			Assert.Equal(TutorialParam.SAKABA_MODEL, TutorialManager.Instance.GetNowParam());
			run.Do("send MapEditorProcObj TouchSelectObject MapManager/Inn", "frames 5",
				"send MapEditorProcObj InuOnButtonClick UI/Camera/Anchor/Editor/OparationContainer/Oparation/EmployBtn", "frames 10");
			Assert.Equal(TutorialParam.KOYOU_ARCHER_DIALOG_YES_BTN, TutorialManager.Instance.GetNowParam());
			for (int i = 0; i < 3; i++) run.Do("send " + INN + " InuOnButtonClick " + INN + "/Units/Grid/unit001", "frames 1");
			run.Do("send " + INN + " OnCloseButtonClick", "frames 10");
			TalkThrough(run);
			Assert.Equal(TutorialParam.SAKABA_MODEL, TutorialManager.Instance.GetNowParam());
			GlobalVariable.Instance.SetServerTime(GlobalVariable.Instance.GetNowTime().AddMinutes(10).ToBinary().ToString());
			run.Do("frames 10");
			Assert.Equal(3, GlobalVariable.Instance.GetEmploymentUnitCount(CharacterType.PC_ARCHER, false));
			Assert.Equal(20, TutorialManager.Instance.GetStep());
			Tap(run);
			Assert.Contains("Now a hero base", run.Show(MAID));
			TalkThrough(run);
			Assert.Equal(TutorialParam.SHOP_BTN, TutorialManager.Instance.GetNowParam());
			run.Do("send MapEditorProcObj InuOnButtonClick " + TOP + "ShopBtn", "frames 30",
				"send UI/Camera/Anchor/ShopMenu InuOnButtonClick UI/Camera/Anchor/ShopMenu/Button/Offense", "frames 30");
			// The shop's list points at the hero base alone.
			Assert.Equal(TutorialParam.SHOP_ITEM_HEROBASE_BTN, TutorialManager.Instance.GetNowParam());
			Assert.Contains("Arrow", run.Show("UI/Camera/Anchor/FacilityMenu/Button/Grid/item003"));
			Assert.Contains("GrayOut\n", run.Show("UI/Camera/Anchor/FacilityMenu/Button/Grid/item000"));

			// 260 mana of its 1000: the rest is paid with crystals, and the base is placed at 18.
			run.Do("send UI/Camera/Anchor/FacilityMenu InuOnButtonClick UI/Camera/Anchor/FacilityMenu/Button/Grid/item003", "frames 5",
				"send UI/Camera/Anchor/DialogBox(Clone) OnCrystalButtonClick", "frames 5");
			Assert.Equal(TutorialParam.HEROBASE_CREATE_BTN, TutorialManager.Instance.GetNowParam());
			run.Do("touch 568 466", "frames 1", "touch 824 466", "frames 2", "release", "frames 2",
				"send MapEditorProcObj InuOnButtonClick UI/Camera/Anchor/Editor/OparationContainer/Oparation/OnBtn", "frames 10");
			Assert.Equal(TutorialParam.HEROBASE_MODEL, TutorialManager.Instance.GetNowParam());
			// Its building is finished at once for a crystal.
			run.Do("send MapEditorProcObj TouchSelectObject MapManager/HeroBase", "frames 5",
				"send MapEditorProcObj InuOnButtonClick UI/Camera/Anchor/Editor/OparationContainer/Oparation/CrystalBtn", "frames 5",
				"send UI/Camera/Anchor/DialogBox OnOkButtonClick", "frames 10");
			Assert.True(MapManager.Instance.GetFacilityData(FacilityType.HeroBase).IsCompleteData());
			TalkThrough(run);
			Assert.Equal(TutorialParam.HEROBASE_MODEL, TutorialManager.Instance.GetNowParam());
			ArmyTests.EmployHero(run, "item000");
			Assert.Equal(CharacterType.HERO_MASTERKNIGHT, ((HeroBaseClass)MapManager.Instance.GetFacilityData(FacilityType.HeroBase)).GetHeroType());
			TalkThrough(run);

			Assert.False(TutorialManager.Instance.IsProcess());
			Assert.Equal((int)Tutorial.Single2, GlobalVariable.Instance.GetPlayerInfo().GetTutorialIndex());
			run.Do("frames 330");
			Assert.Contains("\\\"sTutorial\\\":[4,", File.ReadAllText(Path.Combine(run.Folder, "server.json")));
		}
	}
}
