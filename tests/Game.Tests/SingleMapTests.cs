using UnityEngine;
using Xunit;

// The single map as a new player finds it past the tutorial: opened again and again, its stages'
// states, and the stages that a win opens.
public class SingleMapTests
{
	const string TOP = "UI/Camera/Anchor/Editor/TopMenuContainer/TopMenu/";
	const string MAP = "UI/Camera/Anchor/SingleMapMenu";
	const string STAGE = MAP + "/BG_Offset/Scroll/Grid/BG002/";

	/// <summary>A new player at the base past the tutorial, with four knights hired (the single map
	/// opens only with units to send).</summary>
	static GameRun AtBase()
	{
		GameRun run = new GameRun();
		run.StartServer();
		run.Start();
		run.SignUp("Aria");
		for (int i = 0; i < 4; i++) GlobalVariable.Instance.AddEmploymentUnit(CharacterType.PC_KNIGHT);
		run.EnterBase();
		return run;
	}

	static void OpenMap(GameRun run)
	{
		run.Do("send MapEditorProcObj InuOnButtonClick " + TOP + "BattleBtn", "frames 30",
			"send MapEditorProcObj InuOnButtonClick " + TOP + "SinglePlayBtn", "frames 60");
	}

	static void Tap(GameRun run, string stage)
	{
		run.Do("send " + MAP + " InuOnButtonClick " + STAGE + stage, "frames 30");
	}

	[Fact]
	public void TheSingleMapOpensAgainWithItsEventBannerAndItsFirstStageIsOpen()
	{
		using (GameRun run = AtBase())
		{
			OpenMap(run);
			run.Do("send " + MAP + " InuOnButtonClick " + MAP + "/Window/CloseBtn", "frames 60");
			OpenMap(run);
			Assert.Equal(2, run.Count("AssetBundle LoadItem: banner_001"));
			Tap(run, "000");
			Assert.Equal(1, run.Count("apiendpoint/map_data"));
			Assert.Contains("Gold: \"300\"", run.Show(MAP + "/Infomation"));
		}
	}

	[Fact]
	public void AWinOpensTheNextStageWhoseBaseTheServerHoldsAndTheMapShowsEachStagesState()
	{
		using (GameRun run = AtBase())
		{
			// The first stage, won by three knights; one is left to open the map again.
			OpenMap(run);
			Tap(run, "000");
			run.Do("send " + MAP + "/Infomation OnOkButtonClick", "frames 300");
			run.Do("touch " + GameRun.At(909, 242), "frames 2", "release", "frames 2",
				"touch " + GameRun.At(800, 242), "frames 2", "release", "frames 2",
				"touch " + GameRun.At(700, 242), "frames 2", "release", "frames 2");
			run.UntilResult(300);
			run.Do("frames 60", "send UI/Camera/Anchor/Result ExitBtn", "frames 300");
			OpenMap(run);

			// Conquered, new (the next), and still closed.
			Assert.Contains("ResultObj [icon_0020]\n  New (inactive)", run.Show(STAGE + "000"));
			Assert.Contains("ResultObj [icon_0017]\n  New\n", run.Show(STAGE + "001"));
			Assert.Contains("ResultObj (inactive)", run.Show(STAGE + "002"));
			Tap(run, "001");
			Assert.Contains("Gold: \"350\"", run.Show(MAP + "/Infomation"));
		}
	}

	[Fact]
	public void StopInAStagesBattleGoesBackToTheBase()
	{
		using (GameRun run = AtBase())
		{
			OpenMap(run);
			Tap(run, "000");
			run.Do("send " + MAP + "/Infomation OnOkButtonClick", "frames 300",
				"send BattleProcObj InuOnButtonClick UI/Camera/Anchor/InformationContainer/Information/Battle/CanselMatchingBtn", "frames 300");
			Assert.Equal("MapEditor", Engine.LoadedScene);
		}
	}

	[Fact]
	public void AReplayAtFourTimesTheSpeedEndsAsTheBattleItReplays()
	{
		using (GameRun run = new GameRun())
		{
			PvpTests.Attacked(run);
			int end = GameRun.Battle().GetBattleFrame();
			PvpTests.AriaAtBase(run);
			run.Do("send UI/Camera/Anchor/Defense(Clone) InuOnButtonClick UI/Camera/Anchor/Defense(Clone)/Window/CloseBtn", "frames 30");
			PvpTests.OpenLog(run);
			run.Do("send " + PvpTests.ITEM + " InuOnButtonClick " + PvpTests.ITEM + "/Replay", "frames 300");
			// x1, x2, x4: the knights walk no faster than the updates that the speed adds.
			string speed = "send BattleProcObj InuOnButtonClick UI/Camera/Anchor/InformationContainer/Information/Replay/SpeedBtn";
			run.Do(speed, speed);
			PvpTests.ToResult(run);
			Assert.Equal(end, GameRun.Battle().GetBattleFrame());
			Assert.Equal(100, PvpTests.Percent());
		}
	}
}
