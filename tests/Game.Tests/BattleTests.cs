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
	/// hired, as the tutorial leaves them), at the base, opening the single map.</summary>
	static void ToSingleMap(GameRun run)
	{
		run.StartServer();
		run.Start();
		run.SignUp("Aria");
		PlayerSaveData save = GlobalVariable.Instance.GetPlayerInfo();
		save.SetTutorialIndex(Tutorial.Start01, 0);
		save.SetTutorialIndex((int)Tutorial.Ending);
		GlobalVariable.Instance.SetNpcTable(0, NpcReleaseStatus.NewStage);
		for (int i = 0; i < 3; i++) GlobalVariable.Instance.AddEmploymentUnit(CharacterType.PC_KNIGHT);
		run.Do("send TitleManager OnStartButtonClick", "frames 300",
			"send UI/Camera/Anchor/LoginRewardMenu OnClickCloseButton", "frames 30",
			"send UI/Camera/Anchor/InfoWebViewMenu OnCloseButtonClick", "frames 30",
			"send MapEditorProcObj InuOnButtonClick " + TOP + "BattleBtn", "frames 30",
			"send MapEditorProcObj InuOnButtonClick " + TOP + "SinglePlayBtn", "frames 60");
	}

	/// <summary>The first NPC stage, chosen on the single map and accepted.</summary>
	static void ToBattle(GameRun run)
	{
		ToSingleMap(run);
		run.Do("send " + MAP + " InuOnButtonClick " + MAP + "/BG_Offset/Scroll/Grid/BG002/000", "frames 30",
			"send " + MAP + "/Infomation OnOkButtonClick", "frames 300");
	}

	static BattleManager Battle() { return GameObject.Find("BattleProcObj").GetComponent<BattleManager>(); }

	[Fact]
	public void TheSingleMapListsTheStagesOfTheDataAndAStageShowsWhatTheServerAnswers()
	{
		using (GameRun run = new GameRun())
		{
			ToSingleMap(run);
			string map = run.Show(MAP + "/BG_Offset/Scroll/Grid");
			Assert.Contains("\"NPC_000\"", map);
			Assert.Contains("\"NPC_029\"", map);

			run.Do("send " + MAP + " InuOnButtonClick " + MAP + "/BG_Offset/Scroll/Grid/BG002/000", "frames 30");
			Assert.Equal(1, run.Count("apiendpoint/map_data"));
			string info = run.Show(MAP + "/Infomation");
			Assert.Contains("Gold: \"300\"", info);
			Assert.Contains("Mana: \"150\"", info);

			// A stage still closed is not asked for.
			run.Do("send " + MAP + "/Infomation OnCloseButtonClick", "frames 30",
				"send " + MAP + " InuOnButtonClick " + MAP + "/BG_Offset/Scroll/Grid/BG002/001", "frames 30");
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
			int frames = 0;
			while (!Battle().IsResult() && frames < 20000) { run.Do("frames 300"); frames += 300; }
			Assert.True(Battle().IsResult());
			run.Do("frames 60");
			Assert.Equal(1, run.Count("apiendpoint/map_result_reflection"));
			Assert.Contains("\"NPC_000\"", File.ReadAllText(Path.Combine(run.Folder, "server.json")));
			Assert.Contains("\"Lose\"", run.Show(RESULT));

			run.Do("send " + RESULT + " ExitBtn", "frames 300");
			Assert.Equal("MapEditor", Engine.LoadedScene);
		}
	}
}
