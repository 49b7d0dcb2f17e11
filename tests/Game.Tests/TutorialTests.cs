using System.IO;
using UnityEngine;
using Xunit;

// The tutorial as a new player meets it: the start tutorial on the single map after sign-up, with
// its saved step, and the skip offered by the base's tutorial; then the rules these rest on.
public class TutorialTests
{
	const string MAP = "UI/Camera/Anchor/SingleMapMenu";
	const string STAGE998 = MAP + "/BG_Offset/Scroll/Grid/BG002/998";

	/// <summary>A new player at the base, with the save data as the start tutorial's end leaves it:
	/// the base's first tutorial (Edit) is next.</summary>
	static GameRun NewPlayerAtTheEditTutorial()
	{
		GameRun run = new GameRun();
		run.StartServer();
		run.Start();
		run.SignUp("Aria");
		PlayerSaveData save = GlobalVariable.Instance.GetPlayerInfo();
		save.SetTutorialIndex(Tutorial.Start03, 0);
		save.SetTutorialIndex((int)Tutorial.Edit);
		run.Do("send TitleManager OnStartButtonClick", "frames 300",
			"send UI/Camera/Anchor/LoginRewardMenu OnClickCloseButton", "frames 30",
			"send UI/Camera/Anchor/InfoWebViewMenu OnCloseButtonClick", "frames 300");
		LaterTutorialTests.Tap(run);
		return run;
	}

	[Fact]
	public void TheStartTutorialTalksPointsAtTheStageWaitsAndResumesThereAfterARestart()
	{
		string folder;
		using (GameRun run = new GameRun())
		{
			run.StartServer();
			run.Start();
			run.SignUp("Aria");
			run.Do("send TitleManager OnStartButtonClick", "frames 300");

			Assert.True(TutorialManager.Instance.IsTutorialProgress(Tutorial.Start01));
			Assert.Contains("Let us start with a practice battle", run.Show("UI/Camera/Anchor/TutorialSet/Maid"));
			Assert.DoesNotContain("Arrow", run.Show(STAGE998));

			LaterTutorialTests.Tap(run);
			Assert.Equal(TutorialParam.NPC998_BTN, TutorialManager.Instance.GetNowParam());
			Assert.Contains("Arrow", run.Show(STAGE998));
			// A stage not pointed at is refused while the tutorial waits.
			run.Do("send " + MAP + " InuOnButtonClick " + MAP + "/BG_Offset/Scroll/Grid/BG002/999", "frames 5");
			Assert.False(GameObject.Find(MAP).GetComponent<SingleMapManager>().IsEnd());
			Assert.Equal(TutorialParam.NPC998_BTN, TutorialManager.Instance.GetNowParam());
			Assert.Equal(7, GlobalVariable.Instance.GetPlayerInfo().GetTutorialStep());
			run.Do("frames 330");
			Assert.Contains("\\\"iTutorialStep\\\":7", File.ReadAllText(Path.Combine(run.Folder, "server.json")));
			folder = run.Folder;
		}
		using (GameRun run = new GameRun(folder))
		{
			run.StartServer();
			run.Start();
			run.Do("frames 400", "send TitleManager OnStartButtonClick", "frames 300");
			Assert.Equal(0, run.Count("MAID_FRAME_IN"));
			Assert.Equal(TutorialParam.NPC998_BTN, TutorialManager.Instance.GetNowParam());
			Assert.Contains("Arrow", run.Show(STAGE998));
		}
	}

	[Fact]
	public void SkippingTheTutorialAsksTheServerAndTheBaseReloadsWithTheTutorialDone()
	{
		using (GameRun run = NewPlayerAtTheEditTutorial())
		{
			LaterTutorialTests.Tap(run);
			Assert.Contains("Skip the tutorial?", run.Show("UI/Camera/Anchor/DialogBox"));

			run.Do("send UI/Camera/Anchor/DialogBox OnOkButtonClick", "frames 200");

			Assert.Equal(1, run.Count("apiendpoint/tutorial_skip"));
			Assert.Equal(2, run.Count("MapEditor Initialize End"));
			PlayerSaveData save = GlobalVariable.Instance.GetPlayerInfo();
			Assert.Equal(10, save.GetTutorialIndex());
			Assert.Equal(0, save.GetTutorialIndex(TutorialIndex.Start));
			Assert.False(TutorialManager.Instance.IsProcess());
			Assert.Contains("\\\"sTutorial\\\":[10,0,0,0,0,0", File.ReadAllText(Path.Combine(run.Folder, "server.json")));
		}
	}

	/// <summary>A tutorial stage chosen on the map, its talk tapped away, the army the battle hands
	/// out sent in by touches until the enemy base falls (the timer is pinned), and the result left.</summary>
	static string WinTutorialBattle(GameRun run, string stage, string talk)
	{
		run.Do("send " + MAP + " InuOnButtonClick " + MAP + "/BG_Offset/Scroll/Grid/BG002/" + stage, "frames 400");
		Assert.Equal("Battle", Engine.LoadedScene);
		Assert.Contains(talk, run.Show("UI/Camera/Anchor/TutorialSet/Maid"));
		LaterTutorialTests.Tap(run);
		run.Do("touch " + GameRun.At(909, 242), "frames 2", "release", "frames 2",
			"touch " + GameRun.At(800, 242), "frames 2", "release", "frames 2",
			"touch " + GameRun.At(700, 242), "frames 2", "release", "frames 2");
		run.UntilResult(30);
		run.Do("frames 60");
		string result = run.Show("UI/Camera/Anchor/Result");
		run.Do("send UI/Camera/Anchor/Result ExitBtn", "frames 400");
		return result;
	}

	/// <summary>The talk that sends the player to the shop, then a pump bought from the shop's
	/// factories, placed where it stands and finished with a crystal; gives the talk.</summary>
	static string BuildPump(GameRun run, string item, string model, bool paidWithCrystals)
	{
		const string TOP = "UI/Camera/Anchor/Editor/TopMenuContainer/TopMenu/";
		const string OP = "UI/Camera/Anchor/Editor/OparationContainer/Oparation/";
		LaterTutorialTests.Tap(run);
		string talk = run.Show("UI/Camera/Anchor/TutorialSet/Maid");
		LaterTutorialTests.TalkThrough(run);
		Assert.Equal(TutorialParam.SHOP_BTN, TutorialManager.Instance.GetNowParam());
		run.Do("send MapEditorProcObj InuOnButtonClick " + TOP + "ShopBtn", "frames 30",
			"send UI/Camera/Anchor/ShopMenu InuOnButtonClick UI/Camera/Anchor/ShopMenu/Button/Factory", "frames 30",
			"send UI/Camera/Anchor/FacilityMenu InuOnButtonClick UI/Camera/Anchor/FacilityMenu/Button/Grid/" + item, "frames 5");
		if (paidWithCrystals) run.Do("send UI/Camera/Anchor/DialogBox(Clone) OnCrystalButtonClick", "frames 5");
		run.Do("send MapEditorProcObj InuOnButtonClick " + OP + "OnBtn", "frames 10",
			"send MapEditorProcObj TouchSelectObject MapManager/" + model, "frames 5",
			"send MapEditorProcObj InuOnButtonClick " + OP + "CrystalBtn", "frames 5",
			"send UI/Camera/Anchor/DialogBox OnOkButtonClick", "frames 10");
		return talk;
	}

	/// <summary>A facility of the shop's menu given (its first item) bought, with crystals for
	/// what the mana lacks.</summary>
	static void Buy(GameRun run, string menu)
	{
		run.Do("send MapEditorProcObj InuOnButtonClick UI/Camera/Anchor/Editor/TopMenuContainer/TopMenu/ShopBtn", "frames 30",
			"send UI/Camera/Anchor/ShopMenu InuOnButtonClick UI/Camera/Anchor/ShopMenu/Button/" + menu, "frames 30",
			"send UI/Camera/Anchor/FacilityMenu InuOnButtonClick UI/Camera/Anchor/FacilityMenu/Button/Grid/item000", "frames 5");
		if (GlobalVariable.Instance.IsShowDialog()) run.Do("send UI/Camera/Anchor/DialogBox(Clone) OnCrystalButtonClick", "frames 5");
	}

	/// <summary>The facility being placed dragged by its middle onto the map's cell (x, y), and set.</summary>
	static void Drop(GameRun run, int x, int y)
	{
		BoxCollider box = GameObject.Find("MapEditorProcObj").GetComponent<MapEditorProc>().GetTouchObject().GetComponent<BoxCollider>();
		run.Do("touch " + Screen(box.transform.position + box.center), "frames 1",
			"touch " + Screen(MapManager.Instance.GetBlockPoint2WorldPos(x, y) + box.center), "frames 2", "release", "frames 2",
			"send MapEditorProcObj InuOnButtonClick UI/Camera/Anchor/Editor/OparationContainer/Oparation/OnBtn", "frames 10");
	}

	static string Screen(Vector3 world)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		return p.x + " " + p.y;
	}

	/// <summary>Ten minutes pass: what is being built or trained is done.</summary>
	static void PassTime(GameRun run)
	{
		GlobalVariable.Instance.SetServerTime(GlobalVariable.Instance.GetNowTime().AddMinutes(10).ToBinary().ToString());
		run.Do("frames 60");
	}

	[Fact]
	public void TheTutorialBattlesAreWonByTouchesAndTheStartTutorialsEndAtTheBaseWithTheNextTutorialSaved()
	{
		using (GameRun run = new GameRun())
		{
			run.StartServer();
			run.Start();
			run.SignUp("Aria");
			run.Do("send TitleManager OnStartButtonClick", "frames 300");
			LaterTutorialTests.Tap(run);

			Assert.Contains("ResultLabel: \"Prefect\"", WinTutorialBattle(run, "998", "Tap the field to send out your troops"));
			Assert.Equal((int)Tutorial.Start02, GlobalVariable.Instance.GetPlayerInfo().GetTutorialIndex(TutorialIndex.Start));
			Assert.Contains("Now tap Training 3", run.Show("UI/Camera/Anchor/TutorialSet/Maid"));
			LaterTutorialTests.Tap(run);
			Assert.Contains("ResultLabel: \"Prefect\"", WinTutorialBattle(run, "999", "Golems are sturdy"));
			Assert.Equal((int)Tutorial.Start03, GlobalVariable.Instance.GetPlayerInfo().GetTutorialIndex(TutorialIndex.Start));
			Assert.Contains("Let us go to your base", run.Show("UI/Camera/Anchor/TutorialSet/Maid"));

			LaterTutorialTests.Tap(run);
			run.Do("frames 400", "send UI/Camera/Anchor/LoginRewardMenu OnClickCloseButton", "frames 30",
				"send UI/Camera/Anchor/InfoWebViewMenu OnCloseButtonClick", "frames 300");
			Assert.Equal("MapEditor", Engine.LoadedScene);
			Assert.True(TutorialManager.Instance.IsTutorialProgress(Tutorial.Edit));
			LaterTutorialTests.Tap(run);
			run.Do("send UI/Camera/Anchor/DialogBox OnCloseButtonClick", "frames 30");

			// The skip declined asks nothing and goes on into the base's building: a gold pump
			// then a mana pump, each bought in the shop's factories, placed and finished with a
			// crystal (the mana pump's gold is paid with crystals too).
			Assert.Equal(0, run.Count("apiendpoint/tutorial_skip"));
			Assert.Contains("build a gold pump", BuildPump(run, "item002", "GoldPomp", false));
			Assert.Equal(148, TutorialManager.Instance.GetStep());
			Assert.Contains("Now a mana pump", BuildPump(run, "item000", "ManaPomp", true));
			Assert.Equal(183, TutorialManager.Instance.GetStep());
			LaterTutorialTests.TalkThrough(run);
			Assert.Equal(TutorialParam.SAKABA_ETC_PLACE, TutorialManager.Instance.GetNowParam());

			// 25 blocks: five to the right and five to the left on the ground row, then the row
			// above (its first block is its stairs, built in a minute); then an inn and a guard camp.
			for (int i = 0; i < 19; i++)
			{
				Buy(run, "Decoration");
				Drop(run, i < 5 ? 21 + 2 * i : i < 10 ? 7 - 2 * (i - 5) : 11 + 2 * (i - 10), i < 10 ? 0 : 2);
				if (i == 10) PassTime(run);
			}
			Assert.Equal(25, MapManager.Instance.GetBlockNum());
			Buy(run, "Offense");
			Drop(run, 2, 0);
			PassTime(run);
			Buy(run, "Defense");
			Drop(run, 26, 0);
			PassTime(run);

			// The inn's knights: those the start tutorial left are three already, so the jump to 244
			// (the last talk) follows at once.
			LaterTutorialTests.TalkThrough(run);
			Assert.Equal(1, run.Count("WAIT SAKABA_MODEL"));
			Assert.Equal(0, run.Count("WAIT KOYOU_BTN"));

			// Edit is over with its inn kept for ReEmploy; the next tutorial is saved.
			Assert.False(TutorialManager.Instance.IsProcess());
			Assert.Equal((int)Tutorial.Single1, GlobalVariable.Instance.GetPlayerInfo().GetTutorialIndex());
			Assert.Equal(1, MapManager.Instance.GetFacilityDataNum(FacilityType.Inn, true));
			run.Do("frames 330");
			Assert.Contains("\\\"sTutorial\\\":[2,0,0,0,0,0,", File.ReadAllText(Path.Combine(run.Folder, "server.json")));
		}
	}
}
