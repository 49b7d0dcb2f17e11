/*
 * Plays several players on separate devices of one GameRun against the server that StartServer
 * begins. The UI is driven by sending messages to objects by their scene paths, with a number of
 * frames waited after each step. Results are read from the game's globals, from the text dump Show
 * gives for a path, and from Count, which counts requests to an endpoint. After Device switches to
 * another player, the steps "frames 400" and ToBase bring that player's game back up to the base,
 * so what the server kept is loaded again.
 */
using UnityEngine;
using Xunit;

// The server stand-in's answers, computed from what it keeps, as players on their own devices meet
// them: matching's cost and shields, the defence under way, hero points, the notice counts, presents,
// recovery, rentals, prices and the event's description.
public class ServerTests
{
	/// <summary>
	/// TOP ends in '/', so a button name is appended directly. DIALOG is a runtime clone, hence its
	/// name.
	/// </summary>
	const string TOP = "UI/Camera/Anchor/Editor/TopMenuContainer/TopMenu/";
	const string FM = "UI/Camera/Anchor/FacilityMenu";
	const string DIALOG = "UI/Camera/Anchor/DialogBox(Clone)";

	[Fact]
	public void MatchingTakesItsCostOnTheServerAndPassesOverAShieldedPlayer()
	{
		using (GameRun run = new GameRun())
		{
			run.StartServer();
			PvpTests.NewPlayer(run, "userdata", "Aria");
			PvpTests.NewPlayer(run, "brin", "Brin");
			// The cost is read before matching, so the gold check can subtract it.
			int cost = FacilityItemManager.Instance.GetMatchingCost();
			PvpTests.Matching(run);
			// Aria is the only other player, so she is the enemy found.
			Assert.Equal("Aria", GlobalVariable.Instance.GetEnemyInfo().GetPlayerName());
			// The game is closed in the battle: the base comes back without the cost.
			run.Device("brin");
			run.Do("frames 400");
			run.ToBase();
			// The cost stays taken even though the battle was abandoned: with a cost of 50, the
			// base must show 250.
			Assert.Equal(300 - cost, GlobalVariable.Instance.GetGoldValue().GetValue());

			// Aria buys a day's shield with crystals; Brin's search then finds nobody.
			run.Device("userdata");
			run.Do("frames 400");
			run.ToBase();
			// Shop, then the shield tab, then item001, then the confirm dialog's OK, each given
			// frames to open.
			run.Do("send MapEditorProcObj InuOnButtonClick " + TOP + "ShopBtn", "frames 30",
				"send UI/Camera/Anchor/ShopMenu InuOnButtonClick UI/Camera/Anchor/ShopMenu/Button/Shield", "frames 30",
				"send " + FM + " InuOnButtonClick " + FM + "/Button/Grid/item001", "frames 30",
				"send " + DIALOG + " OnOkButtonClick", "frames 60");
			Assert.True(GlobalVariable.Instance.IsShieldTime());
			run.Device("brin");
			run.Do("frames 400");
			run.ToBase();
			// Aria is now shielded and is the only other player, so Brin's search must come back
			// empty.
			PvpTests.Matching(run);
			Assert.Contains("MATCH NOT FOUND", run.Show(DIALOG));
		}
	}

	[Fact]
	public void ThePlayerUnderAttackWaitsAtTheTitleWhileTheBattleRuns()
	{
		using (GameRun run = new GameRun())
		{
			run.StartServer();
			PvpTests.NewPlayer(run, "userdata", "Aria");
			PvpTests.NewPlayer(run, "brin", "Brin");
			PvpTests.Matching(run);
			PvpTests.PlaceKnights(run);
			// Placing knights must have sent exactly one battle_start.
			Assert.Equal(1, run.Count("apiendpoint/battle_start"));
			run.Device("userdata");
			run.Do("frames 400");
			// The title waits out the longest battle from its start, counting down.
			Assert.Contains("Label: \"3m ", run.Show("UI/Camera/Anchor/Defense(Clone)/Window"));
			// The defence window stays open while the battle runs.
			Assert.False(GlobalVariable.Instance.GetDefenseMenuManager().IsClose());
		}
	}

	[Fact]
	public void AWonBattleRaisesTheAttackersHeroPointsByTheOfferAndLowersTheDefenders()
	{
		using (GameRun run = new GameRun())
		{
			PvpTests.Attacked(run);
			// The result shows the offer of 20, and Brin's hero value is already 120.
			Assert.Contains("WinPoint: \"↑20\"", run.Show("UI/Camera/Anchor/InformationContainer/Information/HeroPoint"));
			Assert.Equal(120, GlobalVariable.Instance.GetHeroValue().GetValue());
			run.Do("send UI/Camera/Anchor/Result ExitBtn", "frames 400");
			// Read from the server's record after the exit, once the result has been sent. Brin at
			// 120 and Aria at 80 are each 20 away from 100, the offer moved from one to the other.
			Assert.Equal(120, PvpTests.Value(PvpTests.Server(run, "Brin"), "sHero"));
			Assert.Equal(80, PvpTests.Value(PvpTests.Server(run, "Aria"), "sHero"));
		}
	}

	[Fact]
	public void ALostBattleThatTookSomethingOffersItsRecovery()
	{
		using (GameRun run = new GameRun())
		{
			PvpTests.Attacked(run, 1);
			// The argument 1 makes this attack end as a loss on the result screen.
			Assert.Contains("ResultLabel: \"Lose\"", run.Show("UI/Camera/Anchor/Result"));
			PvpTests.AriaAtBase(run);
			// The defence window is closed first, because the log is opened from the base behind
			// it.
			run.Do("send UI/Camera/Anchor/Defense(Clone) InuOnButtonClick UI/Camera/Anchor/Defense(Clone)/Window/CloseBtn", "frames 30");
			PvpTests.OpenLog(run);
			// An enabled collider on Recovery means that row's recovery button can be pressed.
			Assert.True(GameObject.Find("UI/Camera/Anchor/BattleLogSelectMenu/List/Grid/item000/Recovery").GetComponent<Collider>().enabled);
		}
	}

	const string SUB = "UI/Camera/Anchor/Editor/SubMenu";

	[Fact]
	public void AKeptPresentIsCountedOnTheBadgeAtTheNextStartAndOneReceivedIsKeptInTheBase()
	{
		using (GameRun run = new GameRun())
		{
			run.StartServer();
			run.Start();
			run.SignUp("Aria");
			// The tutorial is set past its start before the title's start button is pressed.
			GlobalVariable.Instance.GetPlayerInfo().SetTutorialIndex(10);
			GlobalVariable.Instance.GetPlayerInfo().SetTutorialIndex(Tutorial.Start03, 0);
			// The day's login reward goes to the server's presents.
			run.Do("send TitleManager OnStartButtonClick", "frames 300",
				"send UI/Camera/Anchor/LoginRewardMenu OnClickRewardButton UI/Camera/Anchor/LoginRewardMenu/button_reward0", "frames 60");
			run.ToBase();
			run.Device("userdata");
			run.Do("frames 400");
			run.ToBase();
			// After a restart the present badge counts the one present the server holds.
			Assert.Contains("Label: \"1\"", run.Show(SUB + "/IconMenu/1_Present/BadgeButton"));

			int gold = GlobalVariable.Instance.GetGoldValue().GetValue();
			// Submenu, then the present icon, then the item's get button.
			run.Do("send " + SUB + " OnMenuButtonClick", "send " + SUB + " InuOnButtonClick " + SUB + "/IconMenu/1_Present", "frames 60",
				"send UI/Camera/Anchor/InfomationMenu/Present/ScrollPanel/Grid/item OnGetButtonClick", "frames 60");
			// Receiving the present adds 1000 gold.
			Assert.Equal(gold + 1000, GlobalVariable.Instance.GetGoldValue().GetValue());
			run.Device("userdata");
			run.Do("frames 400");
			run.ToBase();
			// After another restart the gold is unchanged and the badge no longer shows 1, so a
			// received present is neither given again nor still counted.
			Assert.Equal(gold + 1000, GlobalVariable.Instance.GetGoldValue().GetValue());
			Assert.DoesNotContain("Label: \"1\"", run.Show(SUB + "/IconMenu/1_Present/BadgeButton"));
		}
	}

	[Fact]
	public void ThePacksShowTheirPricesAndThoseOverTheMonthsLimitAreGreyedOut()
	{
		using (GameRun run = new GameRun())
		{
			run.StartServer();
			run.Start();
			run.SignUp("Aria");
			run.EnterBase();
			// The language is set to Japanese so the prices show in yen. OnYears16ButtonClick
			// answers the age dialog.
			GlobalVariable.Instance.GetSystemData().SetLanguage(LanguageType.Japanese);
			run.Do("send MapEditorProcObj InuOnButtonClick " + TOP + "ShopBtn", "frames 30",
				"send UI/Camera/Anchor/ShopMenu InuOnButtonClick UI/Camera/Anchor/ShopMenu/Button/Treasure", "frames 30",
				"send " + FM + " InuOnButtonClick " + FM + "/Button/Grid/item000", "frames 30",
				"send " + FM + "/MinorDialogBox(Clone) OnYears16ButtonClick", "frames 30");
			// The month's total is 0: a pack of 2000 yen or more is over a minor's limit.
			Assert.Contains("Timer: \"¥1200\"", run.Show(FM + "/Button/Grid/item002"));
			// Worked through: a month total of 0 plus 1200 stays under the limit, so the grey
			// overlay stays inactive. 0 plus 2500 goes over it, so item003 is greyed.
			Assert.Contains("GrayOut (inactive)", run.Show(FM + "/Button/Grid/item002"));
			Assert.Contains("Timer: \"¥2500\"", run.Show(FM + "/Button/Grid/item003"));
			Assert.DoesNotContain("GrayOut (inactive)", run.Show(FM + "/Button/Grid/item003"));
		}
	}

	[Fact]
	public void TheEventOffersItsHowToPlayWithItsDescription()
	{
		using (GameRun run = new GameRun())
		{
			const string SP = "UI/Camera/Anchor/SingleMapMenu/SpMapInfo";
			BattleTests.ToEventStages(run);
			// Asked with a stage's info open; once it is closed the panel slides again.
			run.Do("send " + SP + " InuOnButtonClick " + SP + "/List/Grid/item001", "frames 30",
				"send " + SP + " InuOnButtonClick " + SP + "/EventOperation/info", "frames 30");
			Assert.Contains("Label: \"Attack the stages of the slime caves.", run.Show(SP + "/HowToWindow"));
			SpecialMapManager map = GameObject.Find(SP).GetComponent<SpecialMapManager>();
			// The panel's state is taken while the how-to window is open. Closing the window and
			// sliding must flip it.
			bool open = map.IsOpen();
			run.Do("send " + SP + "/HowToWindow OnCloseButtonClick", "frames 30", "send " + SP + " OnSlideBtnObjClick", "frames 30");
			Assert.NotEqual(open, map.IsOpen());
		}
	}

	[Fact]
	public void AHeroRentedForARecoveryCountsForItsLender()
	{
		using (GameRun run = new GameRun())
		{
			const string RECOVERY = "UI/Camera/Anchor/RecoveryMenu";
			const string ITEM = "UI/Camera/Anchor/BattleLogSelectMenu/List/Grid/item000";
			PvpTests.Attacked(run);
			run.Do("send UI/Camera/Anchor/Result ExitBtn", "frames 300");
			// Cara lends the hero her base holds.
			run.Device("cara");
			run.SignUp("Cara");
			// The hero is put straight into Cara's army so she has one to lend.
			GlobalVariable.Instance.AddEmployUnit(CharacterType.HERO_MASTERKNIGHT, 1);
			run.EnterBase();
			run.Do("frames 330");

			run.Device("userdata");
			run.Do("frames 400");
			run.ToBase();
			run.Do("send UI/Camera/Anchor/Defense(Clone) InuOnButtonClick UI/Camera/Anchor/Defense(Clone)/Window/CloseBtn", "frames 30");
			PvpTests.OpenLog(run);
			run.Do("send " + ITEM + " InuOnButtonClick " + ITEM + "/Recovery", "frames 30",
				"send " + RECOVERY + " InuOnButtonClick " + RECOVERY + "/Window/Hero", "frames 5");
			// The hero shows no borrows before this rental.
			Assert.Contains("BorrowNum: \"0\"", run.Show(RECOVERY + "/Hero/List/Grid/item000"));
			run.Do("send " + RECOVERY + " InuOnButtonClick " + RECOVERY + "/Hero/List/Grid/item000", "frames 5",
				"send " + RECOVERY + " OnOkButtonClick", "frames 600");
			Assert.Equal("Battle", Engine.LoadedScene);
			PvpTests.ToResult(run);
			// Exactly one recovery_result_reflection request reports the recovery's result.
			Assert.Equal(1, run.Count("apiendpoint/recovery_result_reflection"));
			run.Do("send UI/Camera/Anchor/Result ExitBtn", "frames 300");

			run.Device("cara");
			run.Do("frames 400");
			run.ToBase();
			// Cara's restart loads one rental of her hero from the server.
			Assert.Equal(1, GlobalVariable.Instance.GetHeroRentalCount(CharacterType.HERO_MASTERKNIGHT));
		}
	}
}
