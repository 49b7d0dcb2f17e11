/*
 * Plays whole battles through text commands. Each test builds a player past the tutorial with
 * ToSingleMap or ToBattle and goes from the base to the single map and into a stage. It then
 * touches, waits frames and reads the game's singletons, the UI dump and the server.json in the
 * run's folder. The optional give callback changes GlobalVariable after sign-up and before the
 * start button is pressed, so stock such as magic or a hero base is in place when the base loads.
 * The atBase callback acts once the base's opening menus are closed. Result checks count the
 * requests the run saw, such as apiendpoint/map_result_reflection.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The single map, its NPC stages and the battle, as the player reaches them from the base.
public class BattleTests
{
	const string TOP = "UI/Camera/Anchor/Editor/TopMenuContainer/TopMenu/";
	const string MAP = "UI/Camera/Anchor/SingleMapMenu";
	const string RESULT = "UI/Camera/Anchor/Result";

	/// <summary>A new player past the starter tutorial (the first stage open and three knights
	/// hired, as the tutorial leaves them, and what else the test gives), at the base (doing there
	/// what the test does), opening the single map.</summary>
	static void ToSingleMap(GameRun run, System.Action<GlobalVariable> give = null, System.Action<GameRun> atBase = null)
	{
		run.StartServer();
		run.Start();
		run.SignUp("Aria");
		// These are written to the save before the start button is pressed, so the game reads them
		// when it enters the base.
		PlayerSaveData save = GlobalVariable.Instance.GetPlayerInfo();
		save.SetTutorialIndex(Tutorial.Start01, 0);
		save.SetTutorialIndex(10);
		for (int i = 0; i < 3; i++) GlobalVariable.Instance.AddEmploymentUnit(CharacterType.PC_KNIGHT);
		if (give != null) give(GlobalVariable.Instance);
		// 300 frames for the base to load; then LoginRewardMenu and InfoWebViewMenu are closed, 30
		// frames each, before the top menu buttons are pressed.
		run.Do("send TitleManager OnStartButtonClick", "frames 300",
			"send UI/Camera/Anchor/LoginRewardMenu OnClickCloseButton", "frames 30",
			"send UI/Camera/Anchor/InfoWebViewMenu OnCloseButtonClick", "frames 30");
		if (atBase != null) atBase(run);
		run.Do("send MapEditorProcObj InuOnButtonClick " + TOP + "BattleBtn", "frames 30",
			"send MapEditorProcObj InuOnButtonClick " + TOP + "SinglePlayBtn", "frames 60");
	}

	/// <summary>The first NPC stage, chosen on the single map and accepted.</summary>
	internal static void ToBattle(GameRun run, System.Action<GlobalVariable> give = null, System.Action<GameRun> atBase = null)
	{
		ToSingleMap(run, give, atBase);
		// BG002/000 is the first stage's button. OnOkButtonClick accepts it, and the 300 frames
		// let the Battle scene load, which tests check through Engine.LoadedScene.
		run.Do("send " + MAP + " InuOnButtonClick " + MAP + "/BG_Offset/Scroll/Grid/BG002/000", "frames 30",
			"send " + MAP + "/Infomation OnOkButtonClick", "frames 300");
	}

	/// <summary>
	/// The special map's panel inside the single map menu; event entries and their stages sit under
	/// it.
	/// </summary>
	const string SP = MAP + "/SpMapInfo";

	/// <summary>The event's stage list, opened from its entry on the special map.</summary>
	internal static void ToEventStages(GameRun run)
	{
		ToSingleMap(run);
		// eventItem000 is the special map's first event entry; its stages then show under SP/List.
		run.Do("send " + SP + " InuOnButtonClick " + SP + "/EventList/Grid/eventItem000", "frames 30");
	}


	[Fact]
	public void TheSingleMapListsTheStagesOfTheDataAndAStageShowsWhatTheServerAnswers()
	{
		using (GameRun run = new GameRun())
		{
			ToSingleMap(run);
			string map = run.Show(MAP + "/BG_Offset/Scroll/Grid");
			// Stage 1 to Stage 10 are shown and there is no Stage 11, so the list stops where the
			// stage data ends.
			Assert.Contains("\"Stage 1\"", map);
			Assert.Contains("\"Stage 10\"", map);
			Assert.DoesNotContain("\"Stage 11\"", map);

			run.Do("send " + MAP + " InuOnButtonClick " + MAP + "/BG_Offset/Scroll/Grid/BG002/000", "frames 30");
			// Choosing an open stage sends exactly one map_data request, and its answer gives the
			// 300 gold and 150 mana shown.
			Assert.Equal(1, run.Count("apiendpoint/map_data"));
			string info = run.Show(MAP + "/Infomation");
			Assert.Contains("Gold: \"300\"", info);
			Assert.Contains("Mana: \"150\"", info);

			// A stage still closed is not asked for.
			run.Do("send " + MAP + "/Infomation OnCloseButtonClick", "frames 30",
				"send " + MAP + " InuOnButtonClick " + MAP + "/BG_Offset/Scroll/Grid/BG002/001", "frames 30");
			// The count is still 1: the closed stage 001 made no request.
			Assert.Equal(1, run.Count("apiendpoint/map_data"));
		}
	}

	[Fact]
	public void ABattleEndsByTimeItsResultIsReflectedToTheServerAndTheBaseIsLoadedAgain()
	{
		using (GameRun run = new GameRun())
		{
			ToBattle(run);
			Assert.Equal("Battle", Engine.LoadedScene);
			run.UntilResult(300);
			Assert.True(GameRun.Battle().IsResult());
			// The 60 frames after the result let it be reflected: one map_result_reflection
			// request is sent, and server.json then holds the stage NPC_000.
			run.Do("frames 60");
			Assert.Equal(1, run.Count("apiendpoint/map_result_reflection"));
			Assert.Contains("\"NPC_000\"", File.ReadAllText(Path.Combine(run.Folder, "server.json")));
			Assert.Contains("\"Lose\"", run.Show(RESULT));

			// ExitBtn leaves the result; 300 frames later the MapEditor scene is loaded again.
			run.Do("send " + RESULT + " ExitBtn", "frames 300");
			Assert.Equal("MapEditor", Engine.LoadedScene);
		}
	}

	[Fact]
	public void TouchesPlaceTheHiredUnitsWhichWalkToTheFacilitiesTheirAiPicksAndDestroyThemToAPerfectResult()
	{
		using (GameRun run = new GameRun())
		{
			ToBattle(run);
			// Left of the map there is no floor to drop on.
			run.Do("touch " + GameRun.At(100, 242), "frames 2", "release", "frames 2");
			Assert.Equal(0, CharacterManager.Instance.GetCharaCount(CharacterType.All));

			run.Do("touch " + GameRun.At(909, 242), "frames 2", "release", "frames 2",
				"touch " + GameRun.At(800, 242), "frames 2", "release", "frames 2",
				"touch " + GameRun.At(700, 242), "frames 2", "release", "frames 2",
				"touch " + GameRun.At(600, 242), "frames 2", "release", "frames 2");
			// Three knights were hired: three are placed, the fourth touch finds none left.
			Assert.Equal(3, CharacterManager.Instance.GetCharaCount(CharacterType.All));
			// The unit menu's counter reads 0: all three hired knights are out.
			Assert.Contains("Label: \"0\"", run.Show("UI/Camera/Anchor/UnitMenu"));

			// Gold before the battle, so the reward can be checked as a difference.
			int gold = GlobalVariable.Instance.GetGoldValue().GetValue();
			// The nearest facility first: the mana tank falls, then the fortress is hit.
			run.Do("frames 600");
			// After 600 frames the mana tank still stands. After 1200 it has fallen, and the
			// fortress still stands.
			Assert.False(MapManager.Instance.GetFacilityData(FacilityType.ManaTank).IsDead());
			run.Do("frames 600");
			Assert.True(MapManager.Instance.GetFacilityData(FacilityType.ManaTank).IsDead());
			Assert.False(MapManager.Instance.GetFacilityData(FacilityType.Fortress).IsDead());
			// The first knight has moved on past the mana tank: its x is more than 120 world units
			// right of the point half the map's width (GetWorldBlockWidthNum() / 2 blocks) left of
			// world 0.
			Assert.True(CharacterManager.Instance.GetChara(CharacterType.All, 0).transform.position.x > 120 - MapManager.Instance.GetWorldBlockWidthNum() / 2 * MapManager.Instance.GetBlockWidth());

			// frames starts at 1200, the frames already run, and grows by 30 a step; the 20000 cap
			// ends the loop if no result comes.
			int frames = 1200;
			while (!GameRun.Battle().IsResult() && frames < 20000) { run.Do("frames 30"); frames += 30; }
			// Ended by the destruction, before the time.
			Assert.True(frames < GlobalVariable.Instance.GetBattleTime());
			run.Do("frames 60");
			// Everything fell: the perfect result with the stage's whole stock, reflected, and the
			// next stage opened at the base.
			string result = run.Show(RESULT);
			Assert.Contains("ResultLabel: \"Prefect\"", result);
			Assert.Contains("Gold\n      Label: \"300\"", result);
			// The stage's whole 300 gold is paid: the new total is the earlier gold plus 300.
			Assert.Equal(gold + 300, GlobalVariable.Instance.GetGoldValue().GetValue());
			string server = File.ReadAllText(Path.Combine(run.Folder, "server.json"));
			// The reflected result in server.json: 100 percent, the base broken and 300 gold.
			Assert.Contains("\"percent\" : 100", server);
			Assert.Contains("\"basebreak\" : 1", server);
			Assert.Contains("\"gold\"      : 300", server);
			// NPC table entry 1, the next stage, is now NewStage.
			Assert.Equal((int)NpcReleaseStatus.NewStage, GlobalVariable.Instance.GetNpcTable(1));
			run.Do("send " + RESULT + " ExitBtn", "frames 300");
			Assert.Equal("MapEditor", Engine.LoadedScene);
		}
	}

	[Fact]
	public void EscapeEndsTheBattleAsLostAndReflectsItsResult()
	{
		using (GameRun run = new GameRun())
		{
			ToBattle(run);
			// A knight is placed, then ExitGameBtn opens the confirm dialog.
			run.Do("touch " + GameRun.At(909, 242), "frames 2", "release", "frames 30",
				"send BattleProcObj InuOnButtonClick UI/Camera/Anchor/InformationContainer/Information/Battle/ExitGameBtn", "frames 2");
			// Cancelled, the battle goes on.
			run.Do("send UI/Camera/Anchor/DialogBox(Clone) OnCloseButtonClick", "frames 30");
			Assert.True(GameRun.Battle().IsBattle());

			// OK ends the battle: 120 frames later the result shows Lose and exactly one
			// reflection was sent.
			run.Do("send BattleProcObj InuOnButtonClick UI/Camera/Anchor/InformationContainer/Information/Battle/ExitGameBtn", "frames 2",
				"send UI/Camera/Anchor/DialogBox(Clone) OnOkButtonClick", "frames 120");
			Assert.True(GameRun.Battle().IsResult());
			Assert.Contains("\"Lose\"", run.Show(RESULT));
			Assert.Equal(1, run.Count("apiendpoint/map_result_reflection"));
			run.Do("send " + RESULT + " ExitBtn", "frames 300");
			Assert.Equal("MapEditor", Engine.LoadedScene);
		}
	}

	[Fact]
	public void AnEventStageFromTheSpecialMapStartsABattle()
	{
		using (GameRun run = new GameRun())
		{
			ToEventStages(run);
			// The event from the data, Slime Caves, with its two stages Cave 1 and Cave 2.
			Assert.Contains("Name: \"Slime Caves\"", run.Show(SP + "/EventList"));
			string stages = run.Show(SP + "/List");
			Assert.Contains("Name: \"Cave 1\"", stages);
			Assert.Contains("Name: \"Cave 2\"", stages);

			// item001 shows Stamina 1. Accepting it loads the Battle scene with map NPC_200 and
			// the special-stage flag set.
			run.Do("send " + SP + " InuOnButtonClick " + SP + "/List/Grid/item001", "frames 30");
			Assert.Contains("Stamina: \"1\"", run.Show(MAP + "/Infomation"));
			run.Do("send " + MAP + "/Infomation OnOkButtonClick", "frames 300");
			Assert.Equal("Battle", Engine.LoadedScene);
			Assert.Equal("NPC_200", GlobalVariable.Instance.GetBattleNpcMapData().GetMapID());
			Assert.True(GlobalVariable.Instance.IsSpStageSelect());
			// The client takes no stamina for the stage: it only checks it is there.
			Assert.Equal(3, GlobalVariable.Instance.GetPlayerInfo().GetStaminaNum());
		}
	}

	[Fact]
	public void TooLittleStaminaAsksForCrystalsWhichBuyTheMissingStaminaAndStartTheStage()
	{
		using (GameRun run = new GameRun())
		{
			ToEventStages(run);
			// A player with one stamina left picks the stage that needs two.
			GlobalVariable.Instance.GetPlayerInfo().AddStaminaNum(-2);
			int crystals = GlobalVariable.Instance.GetPlayerInfo().iFreeCrystal;
			run.Do("send " + SP + " InuOnButtonClick " + SP + "/List/Grid/item000", "frames 30",
				"send " + MAP + "/Infomation OnOkButtonClick", "frames 5");
			string dialog = run.Show("UI/Camera/Anchor/DialogBox(Clone)");
			// The crystal price is read from the data instead of being fixed in the test, and the
			// dialog must show it.
			int cost = FacilityItemManager.Instance.GetStaminaData(0);
			Assert.Contains(cost.ToString(), dialog);

			// Closed, the stage is not started and nothing is spent.
			run.Do("send UI/Camera/Anchor/DialogBox(Clone) OnCloseButtonClick", "frames 30");
			Assert.Equal("MapEditor", Engine.LoadedScene);
			// No crystals were spent.
			Assert.Equal(crystals, GlobalVariable.Instance.GetPlayerInfo().iFreeCrystal);

			// The crystals buy the missing stamina and the stage starts: stamina is then 2, and
			// the crystals are down by exactly cost.
			run.Do("send " + MAP + "/Infomation OnOkButtonClick", "frames 5",
				"send UI/Camera/Anchor/DialogBox(Clone) OnCrystalButtonClick", "frames 300");
			Assert.Equal("Battle", Engine.LoadedScene);
			Assert.Equal(2, GlobalVariable.Instance.GetPlayerInfo().GetStaminaNum());
			Assert.Equal(crystals - cost, GlobalVariable.Instance.GetPlayerInfo().iFreeCrystal);
		}
	}

	[Fact]
	public void MagicChosenInTheBattleMenuIsCastWhereTouchedAndSpentFromTheStock()
	{
		using (GameRun run = new GameRun())
		{
			// The give callback adds one cast each of Rolling and Typhoon to the stock before the
			// base loads.
			ToBattle(run, g => { g.GetMagicData(MagicType.Rolling).AddCapacityNum(1); g.GetMagicData(MagicType.Typhoon).AddCapacityNum(1); });
			// The battle's unit menu: 000 holds the knights, and 001 and 002 are the items picked
			// next.
			const string GRID = "UI/Camera/Anchor/UnitMenu/Container/ScrollOffset/ScrollPanel/Grid/";
			int cast = MagicManager.Instance.GetMagicExecDataNum();
			// A knight goes down first at 909. Then item001, Rolling, is picked, and the touch at
			// 1000 casts it instead of placing a unit.
			run.Do("touch " + GameRun.At(909, 242), "frames 2", "release", "frames 2",
				"send UI/Camera/Anchor/UnitMenu InuOnButtonClick " + GRID + "001", "frames 2",
				"touch " + GameRun.At(1000, 242), "frames 2", "release", "frames 2");
			// One more running magic, with Rolling's stock and its label both at 0.
			Assert.Equal(cast + 1, MagicManager.Instance.GetMagicExecDataNum());
			Assert.Equal(0, GlobalVariable.Instance.GetMagicData(MagicType.Rolling).GetCapacityNum());
			Assert.Contains("Label: \"0\"", run.Show(GRID + "001"));

			run.Do("send UI/Camera/Anchor/UnitMenu InuOnButtonClick " + GRID + "002", "frames 2",
				"touch " + GameRun.At(1000, 242), "frames 2", "release", "frames 2");
			Assert.Equal(cast + 2, MagicManager.Instance.GetMagicExecDataNum());
			Assert.Equal(0, GlobalVariable.Instance.GetMagicData(MagicType.Typhoon).GetCapacityNum());
			// None left: a touch casts nothing more.
			run.Do("touch " + GameRun.At(1000, 242), "frames 2", "release", "frames 2");
			Assert.Equal(cast + 2, MagicManager.Instance.GetMagicExecDataNum());
			// The rolling and the typhoon go on for their time and are gone.
			run.Do("frames 300");
			Assert.Equal(cast, MagicManager.Instance.GetMagicExecDataNum());
		}
	}

	[Fact]
	public void AHeroChosenInTheBattleMenuIsPlacedByATouchAndHitsForItsOwnAttackPoint()
	{
		using (GameRun run = new GameRun())
		{
			// The hero, employed from the hero base's menu.
			ToBattle(run, g => g.GetFactoryList().Add(ArmyTests.HeroBase(12)), r => ArmyTests.EmployHero(r, "item000"));
			const string GRID = "UI/Camera/Anchor/UnitMenu/Container/ScrollOffset/ScrollPanel/Grid/";
			// In this menu item001 is the hero, and one touch at 909 places it.
			run.Do("send UI/Camera/Anchor/UnitMenu InuOnButtonClick " + GRID + "001", "frames 2",
				"touch " + GameRun.At(909, 242), "frames 2", "release", "frames 2");
			Assert.Equal(1, CharacterManager.Instance.GetCharaCount(CharacterType.All));
			Assert.Equal(CharacterType.HERO_MASTERKNIGHT, CharacterManager.Instance.GetChara(CharacterType.All, 0).GetCharaType());
			// The hero's label reads 0 and the knights' still 3: only the hero was placed.
			Assert.Contains("Label: \"0\"", run.Show(GRID + "001"));
			Assert.Contains("Label: \"3\"", run.Show(GRID + "000"));

			int max = MapManager.Instance.GetFacilityData(FacilityType.ManaTank).GetMaxHitPoint();
			// Runs frame by frame until the first hit, for at most 3000 frames, so the HP drop is
			// exactly one hit's attack point.
			for (int f = 0; Hp(FacilityType.ManaTank) == max && f < 3000; f++) run.Do("frames 1");
			Assert.Equal(max - CharacterManager.Instance.GetCharaLevelInfo(CharacterType.HERO_MASTERKNIGHT).GetItem(0).GetAttackPoint(), Hp(FacilityType.ManaTank));
		}
	}

	static int Hp(FacilityType type)
	{
		// Reads the current HP from the facility's JSON string through LitJson, under the key Hp.
		return (int)LitJson.JsonMapper.ToObject(MapManager.Instance.GetFacilityData(type).ToJsonString())["Hp"];
	}

	[Fact]
	public void AKnightHitsForItsLevelsAttackPointEachIntervalAndAThirdDestroyedIsNoVictoryButPaysItsShare()
	{
		using (GameRun run = new GameRun())
		{
			ToBattle(run);
			CharaLevelItem knight = CharacterManager.Instance.GetCharaLevelInfo(CharacterType.PC_KNIGHT).GetItem(0);
			// Converts seconds to frames at 30 frames a second: an interval of 1.5 gives 45
			// frames, and the cast to int drops any part of a frame.
			int interval = (int)(knight.GetAttackInterval() * 30f);
			int max = MapManager.Instance.GetFacilityData(FacilityType.ManaTank).GetMaxHitPoint();
			run.Do("touch " + GameRun.At(909, 242), "frames 2", "release");
			for (int f = 0; Hp(FacilityType.ManaTank) == max && f < 3000; f++) run.Do("frames 1");
			Assert.Equal(max - knight.GetAttackPoint(), Hp(FacilityType.ManaTank));
			// interval - 1 frames after the first hit the HP is unchanged; one frame more and the
			// second hit lands, taking 2 × attack point in all.
			run.Do("frames " + (interval - 1));
			Assert.Equal(max - knight.GetAttackPoint(), Hp(FacilityType.ManaTank));
			run.Do("frames 1");
			Assert.Equal(max - 2 * knight.GetAttackPoint(), Hp(FacilityType.ManaTank));

			// The mana tank falls, the fortress stands when time runs out: one facility in three.
			for (int f = 0; !GameRun.Battle().IsResult() && f < 100; f++) run.Do("frames 300");
			Assert.True(MapManager.Instance.GetFacilityData(FacilityType.ManaTank).IsDead());
			Assert.False(MapManager.Instance.GetFacilityData(FacilityType.Fortress).IsDead());
			Assert.Contains("ResultLabel: \"Lose\"", run.Show(RESULT));
			// The battle is lost, so the next stage's table entry stays None.
			Assert.Equal((int)NpcReleaseStatus.None, GlobalVariable.Instance.GetNpcTable(1));
			// Lost, the share conquered of the stage's stock is still taken.
			int percent = GameObject.Find("UI/Camera/Anchor/InformationContainer/Information").GetComponent<BattleInfomationMenuManager>().GetConpletePercent();
			// The share lies between 1 and 49 percent, for example a third.
			Assert.InRange(percent, 1, 49);
			// The gold label is (int)(300 * (percent / 100f)); at 33 percent that is 99.
			Assert.Contains("Gold\n      Label: \"" + (int)(300 * (percent / 100f)) + "\"", run.Show(RESULT));
		}
	}
}
