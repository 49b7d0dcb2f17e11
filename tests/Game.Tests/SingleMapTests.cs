using UnityEngine;
using Xunit;

// The single map as a new player finds it past the tutorial: opened again and again, its stages'
// states, and the stages that a win opens.
public class SingleMapTests
{
	const string TOP = "UI/Camera/Anchor/Editor/TopMenuContainer/TopMenu/";
	const string MAP = "UI/Camera/Anchor/SingleMapMenu";
	const string STAGE = MAP + "/BG_Offset/Scroll/Grid/BG002/";

	/// <summary>A new player at the base past the tutorial, with three knights hired.</summary>
	static GameRun AtBase()
	{
		GameRun run = new GameRun();
		run.StartServer();
		run.Start();
		run.SignUp("Aria");
		for (int i = 0; i < 3; i++) GlobalVariable.Instance.AddEmploymentUnit(CharacterType.PC_KNIGHT);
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
}
