using System.IO;
using UnityEngine;
using Xunit;

// Battles between players, as two players on their own devices play them against one server:
// matching, the defence report, the battle log, replay, rematch and recovery.
public class PvpTests
{
	const string TOP = "UI/Camera/Anchor/Editor/TopMenuContainer/TopMenu/";
	const string RESULT = "UI/Camera/Anchor/Result";
	const string LOG = "UI/Camera/Anchor/BattleLogSelectMenu";
	internal const string ITEM = LOG + "/List/Grid/item000";
	const string RECOVERY = "UI/Camera/Anchor/RecoveryMenu";
	const string DIALOG = "UI/Camera/Anchor/DialogBox(Clone)";
	const string BUTTONS = "UI/Camera/Anchor/InformationContainer/Information/Battle/";

	/// <summary>A new player on its own device, at the base past the tutorial, with 300 gold and
	/// the knights hired; its base has blocks right of it, out of its facilities' reach, where an
	/// attacker lands, and a magic labo, which makes the spells a recovery uses.</summary>
	internal static void NewPlayer(GameRun run, string device, string name, int knights = 3)
	{
		run.Device(device);
		run.SignUp(name);
		GlobalVariable.Instance.GetGoldValue().SetValue(300);
		for (int i = 0; i < knights; i++) GlobalVariable.Instance.AddEmploymentUnit(CharacterType.PC_KNIGHT);
		run.EnterBase(GameRun.Facility(22, FacilityType.Block), GameRun.Facility(24, FacilityType.Block), GameRun.Facility(26, FacilityType.Block), GameRun.Facility(17, FacilityType.MagicLabo));
		// The base reaches the server with the next upload.
		run.Do("frames 330");
	}

	internal static void Matching(GameRun run)
	{
		run.Do("send MapEditorProcObj InuOnButtonClick " + TOP + "BattleBtn", "frames 30",
			"send MapEditorProcObj InuOnButtonClick " + TOP + "MultiPlayBtn", "frames 30",
			"send UI/Camera/Anchor/RentalMenu OnOkButtonClick", "frames 300");
	}

	/// <summary>The knights, touched down on the blocks right of the base.</summary>
	internal static void PlaceKnights(GameRun run)
	{
		for (int x = 23; x <= 25; x++)
		{
			Vector3 p = Camera.main.WorldToScreenPoint(MapManager.Instance.GetBlockPoint2WorldPos(x, 1));
			run.Do("touch " + p.x + " 242", "frames 2", "release", "frames 2");
		}
	}

	internal static void ToResult(GameRun run)
	{
		run.UntilResult(300);
		run.Do("frames 60");
	}

	/// <summary>Aria and Brin signed up; Brin's matching finds Aria's base and three of his knights
	/// take it all; the result is shown.</summary>
	internal static void Attacked(GameRun run, int knights = 3)
	{
		run.StartServer();
		NewPlayer(run, "userdata", "Aria");
		NewPlayer(run, "brin", "Brin", knights);
		Matching(run);
		PlaceKnights(run);
		ToResult(run);
	}

	/// <summary>Brin leaves the result; then Aria starts the game on her device and comes to the
	/// base.</summary>
	internal static void AriaAtBase(GameRun run)
	{
		run.Do("send " + RESULT + " ExitBtn", "frames 300");
		run.Device("userdata");
		run.Do("frames 400");
		run.ToBase();
	}

	internal static void OpenLog(GameRun run)
	{
		run.Do("send MapEditorProcObj InuOnButtonClick " + TOP + "ReplayBtn", "frames 30");
	}


	internal static int Percent() { return GameObject.Find("UI/Camera/Anchor/InformationContainer/Information").GetComponent<BattleInfomationMenuManager>().GetConpletePercent(); }

	/// <summary>The server's data: the save of the player of the name, or the battles.</summary>
	internal static LitJson.JsonData Server(GameRun run, string name = null)
	{
		LitJson.JsonData root = LitJson.JsonMapper.ToObject(File.ReadAllText(Path.Combine(run.Folder, "server.json")));
		if (name == null) return root["battles"];
		foreach (string uid in root["players"].Keys)
		{
			LitJson.JsonData save = LitJson.JsonMapper.ToObject((string)root["players"][uid]["player"]);
			if ((string)save["sName"] == name) return save;
		}
		return null;
	}

	internal static int Value(LitJson.JsonData save, string key) { return (int)save[key]["m_iValue"]; }

	[Fact]
	public void MatchingFindsTheOtherPlayersBaseTheBattleRunsAndTheServerChangesBothPlayersRecords()
	{
		using (GameRun run = new GameRun())
		{
			Attacked(run);
			Assert.Equal(1, run.Count("apiendpoint/battle_start"));
			Assert.Equal(1, run.Count("apiendpoint/battle_result_reflection"));
			// The whole base fell: the share of what the battle information shows it can lose
			// (a quarter of the stock, half of the resource).
			string result = run.Show(RESULT);
			Assert.Contains("EnemyName: \"Aria\"", result);
			Assert.Contains("ResultLabel: \"Prefect\"", result);
			Assert.Contains("Gold\n      Label: \"75\"", result);
			Assert.Contains("Mana\n      Label: \"125\"", result);
			Assert.Contains("Resource\n      Label: \"34\"", result);
			int cost = FacilityItemManager.Instance.GetMatchingCost();
			Assert.Equal(300 - cost + 75, GlobalVariable.Instance.GetGoldValue().GetValue());

			run.Do("send " + RESULT + " ExitBtn", "frames 300");
			Assert.Equal("MapEditor", Engine.LoadedScene);
			LitJson.JsonData aria = Server(run, "Aria");
			Assert.Equal(225, Value(aria, "sGold"));
			Assert.Equal(375, Value(aria, "sMana"));
			Assert.Equal(35, Value(aria, "sResource"));
			Assert.Equal(300 - cost + 75, Value(Server(run, "Brin"), "sGold"));
			Assert.Equal(1, Server(run).Count);
		}
	}

	[Fact]
	public void TheAttackedPlayerGetsTheDefenceReportOnceAndFindsTheBattleInTheLog()
	{
		using (GameRun run = new GameRun())
		{
			Attacked(run);
			AriaAtBase(run);
			string report = run.Show("UI/Camera/Anchor/Defense(Clone)");
			Assert.Contains("Name: \"Brin\"", report);
			Assert.Contains("Label: \"100 > 80\"", report);
			// Her base came from the server with what the battle took; the log's badge counts it.
			Assert.Equal(225, GlobalVariable.Instance.GetGoldValue().GetValue());
			Assert.Equal(1, GlobalVariable.Instance.GetNoticeValue().GetBattleValue());

			run.Do("send UI/Camera/Anchor/Defense(Clone) InuOnButtonClick UI/Camera/Anchor/Defense(Clone)/Window/CloseBtn", "frames 30");
			OpenLog(run);
			Assert.Equal(1, run.Count("apiendpoint/battle_log_list"));
			string item = run.Show(ITEM);
			Assert.Contains("Name: \"Brin\"", item);
			Assert.Contains("ConquestValue: \"100%\"", item);
			Assert.Contains("Gold\n      Label: \"75\"", item);
			Assert.True(GameObject.Find(ITEM + "/Result/Sprite/Lose").GetComponent<UISprite>().enabled);
			Assert.True(GameObject.Find(ITEM + "/Recovery").GetComponent<Collider>().enabled);

			// The report is given once, and the badge counts only battles the log has not listed:
			// the next start shows neither.
			run.Device("userdata");
			run.Do("frames 400");
			run.ToBase();
			Assert.False(GlobalVariable.Instance.IsDefenseInfo());
			Assert.Equal(0, GlobalVariable.Instance.GetNoticeValue().GetBattleValue());

			// The attacker's log lists it as his win, with nothing to recover.
			run.Device("brin");
			run.Do("frames 400");
			run.ToBase();
			OpenLog(run);
			Assert.Contains("Name: \"Aria\"", run.Show(ITEM));
			Assert.True(GameObject.Find(ITEM + "/Result/Sprite/Perfect").GetComponent<UISprite>().enabled);
			Assert.False(GameObject.Find(ITEM + "/Recovery").GetComponent<UISprite>().enabled);
		}
	}

	[Fact]
	public void AReplayFromTheLogPlaysTheRecordedBattleBackToTheSameEnd()
	{
		using (GameRun run = new GameRun())
		{
			Attacked(run);
			int end = GameRun.Battle().GetBattleFrame();
			AriaAtBase(run);
			run.Do("send UI/Camera/Anchor/Defense(Clone) InuOnButtonClick UI/Camera/Anchor/Defense(Clone)/Window/CloseBtn", "frames 30");
			OpenLog(run);
			run.Do("send " + ITEM + " InuOnButtonClick " + ITEM + "/Replay", "frames 300");
			Assert.Equal("Battle", Engine.LoadedScene);
			Assert.Equal(1, run.Count("apiendpoint/battle_play"));
			Assert.Equal("Brin", GlobalVariable.Instance.GetPlayerInfo().GetPlayerName());

			ToResult(run);
			// The knights land at their recorded frames and take the base at the same frame.
			Assert.Equal(3, CharacterManager.Instance.GetCharaCount(CharacterType.All));
			Assert.Equal(end, GameRun.Battle().GetBattleFrame());
			Assert.Equal(100, Percent());
			// Seen from the defender, and nothing is reflected.
			Assert.Contains("ResultLabel: \"Lose\"", run.Show(RESULT));
			Assert.Equal(1, run.Count("apiendpoint/battle_result_reflection"));

			run.Do("send " + RESULT + " ExitBtn", "frames 300");
			Assert.Equal("MapEditor", Engine.LoadedScene);
			Assert.Equal("Aria", GlobalVariable.Instance.GetPlayerInfo().GetPlayerName());
			Assert.Equal("Aria", (string)Server(run, "Aria")["sName"]);
		}
	}

	[Fact]
	public void ARematchFromTheResultFightsTheSameBaseAgainAndIsReflectedAsARematch()
	{
		using (GameRun run = new GameRun())
		{
			Attacked(run, 6);
			run.Do("send " + RESULT + " RematchBtn", "frames 400");
			Assert.Equal("Battle", Engine.LoadedScene);
			Assert.Equal(1, run.Count("apiendpoint/rematch_start"));
			Assert.Equal(1, run.Count("apiendpoint/matching_search"));
			// Aria's base as the server keeps it now, with what the first battle took.
			Assert.Equal("Aria", GlobalVariable.Instance.GetEnemyInfo().GetPlayerName());
			Assert.Equal(225, GlobalVariable.Instance.GetEnemyInfo().sGold.GetValue());
			// A rematch offers no next matching.
			Assert.False(GameObject.Find(BUTTONS + "NextMatchingBtn").activeSelf);

			PlaceKnights(run);
			ToResult(run);
			Assert.Contains("ResultLabel: \"Prefect\"", run.Show(RESULT));
			Assert.False(GameObject.Find(RESULT + "/Window/RematchBtn").activeSelf);
			Assert.Equal(1, run.Count("apiendpoint/rematch_result_reflection"));
			Assert.Equal(1, run.Count("apiendpoint/battle_result_reflection"));
			LitJson.JsonData battles = Server(run);
			Assert.Equal(2, battles.Count);
			Assert.Equal("1", (string)battles[1]["rematchflg"]);
			Assert.Equal(225 - 225 / 4, Value(Server(run, "Aria"), "sGold"));
		}
	}

	[Fact]
	public void ARecoveryFromTheLogWithASpellReplaysTheAttackAndGivesBackItsShareOnce()
	{
		using (GameRun run = new GameRun())
		{
			Attacked(run);
			AriaAtBase(run);
			run.Do("send UI/Camera/Anchor/Defense(Clone) InuOnButtonClick UI/Camera/Anchor/Defense(Clone)/Window/CloseBtn", "frames 30");
			OpenLog(run);
			run.Do("send " + ITEM + " InuOnButtonClick " + ITEM + "/Recovery", "frames 30");
			Assert.True(GameObject.Find(RECOVERY).activeSelf);
			// With nothing set, OK starts nothing.
			run.Do("send " + RECOVERY + " OnOkButtonClick", "frames 30");
			Assert.Equal("MapEditor", Engine.LoadedScene);

			run.Do("send " + RECOVERY + " InuOnButtonClick " + RECOVERY + "/Window/Magic", "frames 5",
				"send " + RECOVERY + " InuOnButtonClick " + RECOVERY + "/Magic/List/Grid/item000", "frames 5",
				"send " + RECOVERY + " OnOkButtonClick", "frames 600");
			Assert.Equal("Battle", Engine.LoadedScene);
			Assert.Equal(1, run.Count("apiendpoint/recovery_start"));
			Assert.Equal(1, GlobalVariable.Instance.GetRecoveryItemManager().GetRecoveryItemNum());

			ToResult(run);
			Assert.Equal(1, run.Count("apiendpoint/recovery_result_reflection"));
			run.Do("send " + RESULT + " ExitBtn", "frames 300");
			// All of the base fell again: the whole share comes back, and the battle can't be
			// recovered twice.
			Assert.Equal(300, GlobalVariable.Instance.GetGoldValue().GetValue());
			Assert.Equal(300, Value(Server(run, "Aria"), "sGold"));
			Assert.Equal("0", (string)Server(run)[0]["recoveryflg"]);
			OpenLog(run);
			Assert.False(GameObject.Find(ITEM + "/Recovery").GetComponent<Collider>().enabled);
		}
	}

	[Fact]
	public void MatchingNeedsItsGoldFindsNobodyAloneAndACancelGoesBackToTheBase()
	{
		using (GameRun run = new GameRun())
		{
			run.StartServer();
			NewPlayer(run, "userdata", "Aria");
			GlobalVariable.Instance.GetGoldValue().SetValue(0);
			run.Do("send MapEditorProcObj InuOnButtonClick " + TOP + "BattleBtn", "frames 30",
				"send MapEditorProcObj InuOnButtonClick " + TOP + "MultiPlayBtn", "frames 30");
			Assert.Contains(MessageManager.Instance.GetText(Msg.DLG_MATCHING_ERROR_MSG), run.Show("UI/Camera/Anchor/DialogBox"));
			Assert.Equal(0, run.Count("apiendpoint/matching_search"));

			// Alone on the server: the search and its retry find nobody, and the player is back at the base.
			run.Do("send UI/Camera/Anchor/DialogBox OnOkButtonClick", "frames 30");
			GlobalVariable.Instance.GetGoldValue().SetValue(300);
			Matching(run);
			Assert.Equal(2, run.Count("apiendpoint/matching_search"));
			run.Do("send " + DIALOG + " OnOkButtonClick", "frames 300");
			Assert.Equal("MapEditor", Engine.LoadedScene);

			// Brin finds Aria and cancels before fighting.
			NewPlayer(run, "brin", "Brin");
			Matching(run);
			Assert.Equal("Aria", GlobalVariable.Instance.GetEnemyInfo().GetPlayerName());
			run.Do("send BattleProcObj InuOnButtonClick " + BUTTONS + "CanselMatchingBtn", "frames 300");
			Assert.Equal(1, run.Count("apiendpoint/matching_cancel"));
			Assert.Equal("MapEditor", Engine.LoadedScene);
			Assert.Equal(0, run.Count("apiendpoint/battle_start"));
		}
	}
}
