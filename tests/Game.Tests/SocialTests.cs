/*
 * Plays social features across devices of one GameRun against one server, reusing the PvpTests
 * setup in which Brin takes Aria's base. The helpers wrap repeated routes. NewPlayer signs up and
 * syncs a base, and Restart reloads a device's player up to the base. Menu presses a top-menu
 * button and then a tab of the friend and ranking menu, and ItemButton presses a button in the
 * list row named by the pid passed. Assertions match the Show dump, where labels carry quoted
 * values and hidden objects are marked "(inactive)".
 */
using UnityEngine;
using Xunit;

// Profiles, records, the ranking, friends and the viewer, as two players on their own devices
// meet them against one server.
public class SocialTests
{
	const string TOP = "UI/Camera/Anchor/Editor/TopMenuContainer/TopMenu/";
	const string PROFILE = "UI/Camera/Anchor/ProfileMenu";
	const string MENU = "UI/Camera/Anchor/FriendRankingMenu";
	/// <summary>
	/// GRID ends in '/', so a row name and button path can be appended.
	/// </summary>
	const string GRID = MENU + "/List/Grid/";
	const string ITEM = "UI/Camera/Anchor/BattleLogSelectMenu/List/Grid/item000";
	const string DEFENSE = "UI/Camera/Anchor/Defense(Clone)";

	/// <summary>A new player on its own device, at the base past the tutorial with the facilities
	/// given, its base synced.</summary>
	static void NewPlayer(GameRun run, string device, string name, params FacilitySaveItem[] facilities)
	{
		run.Device(device);
		run.SignUp(name);
		run.EnterBase(facilities);
		// The 330 frames give the new base time to sync to the server.
		run.Do("frames 330");
	}

	/// <summary>The player of the device starts the game again and comes to the base.</summary>
	static void Restart(GameRun run, string device)
	{
		run.Device(device);
		run.Do("frames 400");
		run.ToBase();
	}

	/// <summary>Brin has taken Aria's base; she opens his page from her battle log.</summary>
	static void AriaOpensBrinsPage(GameRun run)
	{
		PvpTests.Attacked(run);
		PvpTests.AriaAtBase(run);
		// The defence window is closed first, because the battle log is opened from the base
		// behind it.
		run.Do("send " + DEFENSE + " InuOnButtonClick " + DEFENSE + "/Window/CloseBtn", "frames 30");
		PvpTests.OpenLog(run);
		run.Do("send " + ITEM + " InuOnButtonClick " + ITEM + "/PlayerInfomation", "frames 30");
	}

	static void Menu(GameRun run, string button, string tab)
	{
		// Each press gets 30 frames for its menu or tab to open before the next.
		run.Do("send MapEditorProcObj InuOnButtonClick " + TOP + button, "frames 30",
			"send " + MENU + " InuOnButtonClick " + MENU + "/Window/" + tab, "frames 30");
	}

	static void ItemButton(GameRun run, string pid, string button)
	{
		run.Do("send " + MENU + " InuOnButtonClick " + GRID + pid + "/" + button, "frames 30");
	}

	[Fact]
	public void AUserPageFromTheBattleLogShowsThatPlayersNameLevelAndRecordsAndMyPageTheNamePlatesLevel()
	{
		using (GameRun run = new GameRun())
		{
			AriaOpensBrinsPage(run);
			string page = run.Show(PROFILE);
			Assert.Contains("Name: \"Brin\"", page);
			Assert.Contains("Level: \"2\"", page);
			Assert.Contains("Rank: \"1\"", page);
			Assert.Contains("Win: \"1\"", page);
			Assert.Contains("PerfectWin: \"1\"", page);
			// A newline straight after FortBtn means no "(inactive)" mark, so the button is shown
			// on another player's page.
			Assert.Contains("FortBtn\n", page);

			run.Do("send " + PROFILE + " OnCloseButtonClick", "frames 30",
				"send MapEditorProcObj InuOnButtonClick UI/Camera/Anchor/Editor/InfoContainer/Information/NamePlateUI", "frames 30");
			page = run.Show(PROFILE);
			Assert.Contains("Name: \"Aria\"", page);
			Assert.Contains("Level: \"2\"", page);
		}
	}

	[Fact]
	public void TheFortButtonOfAUserPageShowsThatPlayersBaseInTheViewerWithoutEditingAndReturnsToTheBase()
	{
		using (GameRun run = new GameRun())
		{
			run.StartServer();
			NewPlayer(run, "userdata", "Aria");
			// Only Brin's base has a MagicLabo, which marks his base in the viewer later.
			NewPlayer(run, "brin", "Brin", GameRun.Facility(17, FacilityType.MagicLabo));
			Restart(run, "userdata");
			Menu(run, "RankingBtn", "RankingTab/MENU_ALL");
			// Row 2 of the full ranking is Brin, whose page is opened.
			ItemButton(run, "2", "BTN_INFO");
			run.Do("send " + PROFILE + " OnFortButtonClick", "frames 300");

			Assert.Equal("MapViewer", Engine.LoadedScene);
			Assert.Equal(SceneMode.MapViewer, MapManager.Instance.GetSceneMode());
			Assert.NotNull(MapManager.Instance.GetFacilityData(FacilityType.MagicLabo));
			Assert.Contains("Name: \"Brin\"", run.Show("UI/Camera/Anchor/MapViewer"));
			// The count is taken before trying to edit. After 400 frames it must not have grown,
			// so the viewer uploads nothing.
			int syncs = run.Count("apiendpoint/status_sync");
			// Nothing of it can be touched or is uploaded as hers.
			run.Do("send MapEditorProcObj InuOnButtonClick " + TOP + "ShopBtn", "frames 400");
			Assert.False(GameObject.Find("UI/Camera/Anchor/ShopMenu").activeSelf);
			Assert.Equal(syncs, run.Count("apiendpoint/status_sync"));

			run.Do("send MapEditorProcObj InuOnButtonClick UI/Camera/Anchor/MapViewer/ReturnBtn", "frames 400");
			Assert.Equal("MapEditor", Engine.LoadedScene);
			Assert.Equal(SceneMode.MapEditor, MapManager.Instance.GetSceneMode());
			// Back in her own base, the MagicLabo from Brin's base is gone.
			Assert.Null(MapManager.Instance.GetFacilityData(FacilityType.MagicLabo));
		}
	}

	[Fact]
	public void TheRecordMenuShowsTheBattleCountsAndTakingsTheAchievementProgressHolds()
	{
		using (GameRun run = new GameRun())
		{
			PvpTests.Attacked(run);
			const string SUB = "UI/Camera/Anchor/Editor/SubMenu";
			run.Do("send UI/Camera/Anchor/Result ExitBtn", "frames 300",
				"send " + SUB + " OnMenuButtonClick", "send " + SUB + " InuOnButtonClick " + SUB + "/IconMenu/2_Record", "frames 30");
			string record = run.Show("UI/Camera/Anchor/RecordMenu");
			Assert.Contains("Name: \"Brin\"", record);
			Assert.Contains("Win: \"1\"", record);
			Assert.Contains("PerfectWin: \"1\"", record);
			Assert.Contains("BreakMainBase: \"1\"", record);
			// The record holds the gold Brin took, 75, alongside the win counts.
			Assert.Contains("Gold: \"75\"", record);
		}
	}

	[Fact]
	public void AFriendRequestIsAcceptedThroughTheServerAndTheFriendRankingAndTheRentalListShowTheFriend()
	{
		using (GameRun run = new GameRun())
		{
			run.StartServer();
			NewPlayer(run, "userdata", "Aria");
			// Brin's army holds a hero, which he lends.
			run.Device("brin");
			run.SignUp("Brin");
			// Brin is given a hero so the rental list later has a friend's hero to offer.
			GlobalVariable.Instance.AddEmployUnit(CharacterType.HERO_MASTERKNIGHT, 1);
			run.EnterBase();
			run.Do("frames 330");
			Menu(run, "FriendBtn", "FriendTab/Regist");
			// Brin registers row 1, Aria, as a friend. The pending tab then lists her, and the
			// count already reads 1 of 20.
			ItemButton(run, "1", "BTN_REGIST");
			run.Do("send " + MENU + " InuOnButtonClick " + MENU + "/Window/FriendTab/Pending", "frames 30");
			Assert.Contains("Name: \"Aria\"", run.Show(GRID + "1"));
			Assert.Contains("Count: \"1/20\"", run.Show(MENU));

			Restart(run, "userdata");
			// The request received is counted for the base's friend badge.
			Assert.Equal(1, GlobalVariable.Instance.GetNoticeValue().GetFriendValue());
			Menu(run, "FriendBtn", "FriendTab/FriendApp");
			ItemButton(run, "2", "BTN_APP");
			run.Do("send " + MENU + " InuOnButtonClick " + MENU + "/Window/FriendTab/List", "frames 30");
			string list = run.Show(GRID + "2");
			Assert.Contains("Name: \"Brin\"", list);
			// Once accepted, Brin's row shows an active erase button, and the count stays 1 of 20.
			Assert.Contains("BTN_ERASE\n", list);
			Assert.Contains("Count: \"1/20\"", run.Show(MENU));

			run.Do("send " + MENU + " OnCloseButtonClick", "frames 30");
			Menu(run, "RankingBtn", "RankingTab/MENU_FRIEND");
			// The friend ranking holds only the two of them, ranked 1 and 2.
			Assert.Contains("Rank: \"1\"", run.Show(GRID + "1"));
			Assert.Contains("Rank: \"2\"", run.Show(GRID + "2"));

			run.Do("send " + MENU + " OnCloseButtonClick", "frames 30");
			// Gold and a knight are set before the battle and multiplay buttons are pressed.
			GlobalVariable.Instance.GetGoldValue().SetValue(300);
			GlobalVariable.Instance.AddEmploymentUnit(CharacterType.PC_KNIGHT);
			run.Do("send MapEditorProcObj InuOnButtonClick " + TOP + "BattleBtn", "frames 30",
				"send MapEditorProcObj InuOnButtonClick " + TOP + "MultiPlayBtn", "frames 30");
			// The first rental row is marked as a friend's.
			Assert.Contains("  Friend\n", run.Show("UI/Camera/Anchor/RentalMenu/List/Grid/item000"));
		}
	}

	[Fact]
	public void LoginSendsThePlayersRanksAndTheBaseAnnouncesAChange()
	{
		using (GameRun run = new GameRun())
		{
			// Aria signs up first, Brin's base is ranked first; then hers ranks before his.
			run.StartServer();
			run.Start();
			run.SignUp("Aria");
			NewPlayer(run, "brin", "Brin");
			run.Device("brin");
			run.Do("frames 400");
			run.Device("userdata");
			run.Do("frames 400");
			run.EnterBase();
			run.Do("frames 330");
			Restart(run, "brin");
			string rank = run.Show("UI/Camera/Anchor/RankingAnnounce(Clone)");
			// The announcement carries today's date in UTC as yyyyMMdd.
			Assert.Contains("Date: \"" + System.DateTime.UtcNow.ToString("yyyyMMdd") + "\"", rank);
			// Brin's rank went from 1 to 2, both in total and for the period, once Aria's base
			// ranked ahead of his.
			Assert.Contains("Total\n      Now: \"2\"\n      Old: \"1\"", rank);
			Assert.Contains("Period\n      Now: \"2\"\n      Old: \"1\"", rank);
		}
	}
}
