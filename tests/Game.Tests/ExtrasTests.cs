/*
 * Each test drives a whole client run through GameRun against a local server. It sends UI messages
 * to objects by their paths, then asserts on the shown object tree, the server.json kept in the
 * run's folder, and counts of logged endpoint calls. Most tests first take the day's login reward,
 * because that menu and the web view it opens sit over the base until both are closed. Two tests
 * reopen the same folder, so save and server state carry across a restart.
 */
using System.IO;
using UnityEngine;
using Xunit;

// Login reward, achievements, presents, shop, options and the outside services, as a player at the
// base reaches them, then the rules these rest on.
public class ExtrasTests
{
	/// <summary>
	/// These paths serve both as targets for send and as roots for Show.
	/// </summary>
	const string REWARD = "UI/Camera/Anchor/LoginRewardMenu";
	const string SUB = "UI/Camera/Anchor/Editor/SubMenu";
	const string PRESENT = "UI/Camera/Anchor/InfomationMenu";

	/// <summary>A new player who has done the start tutorials, at the base.</summary>
	static GameRun AtBase(GameRun run, System.Action before = null)
	{
		run.StartServer();
		run.Start();
		run.SignUp("Aria");
		PlayerSaveData save = GlobalVariable.Instance.GetPlayerInfo();
		// Setting tutorial index 10 and clearing the start tutorial's flag makes the start button
		// lead straight to the base instead of into a tutorial.
		save.SetTutorialIndex(10);
		save.sTutorial[(int)TutorialIndex.Start] = 0;
		// The hook runs after sign-up but before the start button, so login reward values it sets
		// are already in place when the base loads.
		if (before != null) before();
		run.Do("send TitleManager OnStartButtonClick", "frames 300");
		return run;
	}

	static void TakeReward(GameRun run, int day)
	{
		// Day is the zero-based button index, so 0 is "Day 1". The reward menu closes first, and
		// then the info web view it leaves open.
		run.Do("send " + REWARD + " OnClickRewardButton " + REWARD + "/button_reward" + day, "frames 60",
			"send " + REWARD + " OnClickCloseButton", "frames 60",
			"send UI/Camera/Anchor/InfoWebViewMenu OnCloseButtonClick", "frames 30");
	}

	[Fact]
	public void TheDaysLoginRewardIsTakenAsAPresentOnceACycle()
	{
		// The folder is kept so that the second run reopens the same save and server data.
		string folder;
		using (GameRun run = AtBase(new GameRun()))
		{
			Assert.Contains("label_day: \"Day 1\"", run.Show(REWARD + "/button_reward0"));
			// Only the offered day's button shows its collecting child as active; every later day
			// shows it as inactive.
			Assert.DoesNotContain("collecting (inactive)", run.Show(REWARD + "/button_reward0"));
			Assert.Contains("collecting (inactive)", run.Show(REWARD + "/button_reward1"));
			TakeReward(run, 0);
			// The reward is not credited directly. It becomes one present inserted on the server.
			Assert.Equal(1, run.Count("apiendpoint/insert_present_data"));
			Assert.Equal(0, GlobalVariable.Instance.GetLoginRewardInfo().lastDayIndex);
			Assert.Matches("\"headline\"\\s*:\\s*\"Day 1\"", File.ReadAllText(Path.Combine(run.Folder, "server.json")));
			// A newline is appended so that "SubMenu" matches only when the name ends its line,
			// which means no "(inactive)" tag follows it.
			Assert.Contains("SubMenu\n", run.Show(SUB) + "\n");
			folder = run.Folder;
		}
		using (GameRun run = new GameRun(folder))
		{
			run.StartServer();
			run.Start();
			// On restart, 400 frames let the title finish its login before the start button is
			// pressed.
			run.Do("frames 400", "send TitleManager OnStartButtonClick", "frames 300");
			Assert.Equal("MapEditor", Engine.LoadedScene);
			Assert.Contains("LoginRewardMenu (inactive)", run.Show(REWARD));
			// The second login falls within the same cycle, so no menu is shown and no present is
			// inserted.
			Assert.Equal(0, run.Count("apiendpoint/insert_present_data"));
		}
	}

	[Theory]
	[InlineData(0, 0, 25, "Day 2", 1)]	// the next day of the week
	[InlineData(3, 6, 25, "Day 1", 0)]	// after the last week's Saturday, the first week again
	[InlineData(0, 0, 23, null, 0)]		// within the day's cycle: nothing
	public void TheNextRewardIsOfferedOnlyAfterACycle(int week, int day, int hoursAgo, string offered, int index)
	{
		// The setup records day "day" of week "week" as taken hoursAgo hours ago. A 25-hour gap
		// opens the next button: day 0 leads to index 1, "Day 2". Day 6 of week 3 wraps to index
		// 0, "Day 1". A 23-hour gap is still inside the cycle.
		using (GameRun run = AtBase(new GameRun(), () => GlobalVariable.Instance.SetLoginRewardInfo(week, day, System.DateTime.Now.AddHours(-hoursAgo))))
		{
			if (offered == null)
			{
				Assert.Contains("LoginRewardMenu (inactive)", run.Show(REWARD));
				return;
			}
			string button = run.Show(REWARD + "/button_reward" + index);
			Assert.Contains("label_day: \"" + offered + "\"", button);
			// The two-space indent and the line end match the active collecting child, not an
			// inactive one.
			Assert.Contains("  collecting\n", button);
			// The collected sprite is checked to appear on button 0 only when a later day is the
			// one on offer.
			Assert.Equal(index > 0, run.Show(REWARD + "/button_reward0").Contains("  sprite_collect\n"));
			TakeReward(run, index);
			Assert.Equal(index, GlobalVariable.Instance.GetLoginRewardInfo().lastDayIndex);
		}
	}

	[Fact]
	public void APresentFromTheServersListIsReceivedIntoTheSaveDataAndLeavesTheListEmpty()
	{
		using (GameRun run = AtBase(new GameRun()))
		{
			TakeReward(run, 0);
			// The present list opens from the sub menu's first icon.
			run.Do("send " + SUB + " OnMenuButtonClick", "send " + SUB + " InuOnButtonClick " + SUB + "/IconMenu/1_Present", "frames 60");
			Assert.Contains("Headline: \"Day 1\"", run.Show(PRESENT));
			// The empty-list label is hidden while an item is listed.
			Assert.Contains("NoPresentLabel (inactive)", run.Show(PRESENT));

			run.Do("send " + PRESENT + "/Present/ScrollPanel/Grid/item OnGetButtonClick", "frames 60");
			// The dialog reports 1000, the Day 1 amount, and that gold is already in the save
			// before OK is pressed.
			Assert.Contains("Num: \"1000\"", run.Show("UI/Camera/Anchor/DialogBox(Clone)"));
			Assert.Equal(1000, GlobalVariable.Instance.GetGoldValue().GetValue());

			run.Do("send UI/Camera/Anchor/DialogBox(Clone) OnOkButtonClick", "frames 60");
			// By now the present list has been requested twice, and the refreshed list is empty.
			Assert.Equal(2, run.Count("apiendpoint/present_data"));
			Assert.Contains("NoPresentLabel: ", run.Show(PRESENT));
			Assert.Contains("item (inactive)", run.Show(PRESENT));
		}
	}

	const string FM = "UI/Camera/Anchor/FacilityMenu";

	/// <summary>A list of the shop (Treasure, Decoration, …), from the top menu's shop button.</summary>
	static void OpenShop(GameRun run, string list)
	{
		run.Do("send MapEditorProcObj InuOnButtonClick UI/Camera/Anchor/Editor/TopMenuContainer/TopMenu/ShopBtn", "frames 30",
			"send UI/Camera/Anchor/ShopMenu InuOnButtonClick UI/Camera/Anchor/ShopMenu/Button/" + list, "frames 30");
	}

	[Fact]
	public void TheShopListsTheCrystalPacksAndAPurchaseAnsweredUnpaidOrRefusedByTheServerAddsNoCrystal()
	{
		using (GameRun run = AtBase(new GameRun()))
		{
			TakeReward(run, 0);
			OpenShop(run, "Treasure");
			// Tapping the first Treasure item replaces the grid with the crystal packs.
			run.Do("send " + FM + " InuOnButtonClick " + FM + "/Button/Grid/item000", "frames 30");
			string list = run.Show(FM + "/Button/Grid");
			// Exactly five packs are listed, item000 to item004.
			for (int i = 0; i < 5; i++) Assert.Contains("item00" + i + "\n", list);
			Assert.DoesNotContain("item005", list);

			run.Do("send " + FM + " InuOnButtonClick " + FM + "/Button/Grid/item000", "frames 30");
			// With no purchase from the store, tapping a pack shows the nothing-paid dialog.
			// Crystals stay at a new player's 350, and nothing is sent for verification.
			Assert.Contains("nothing was paid", run.Show("UI/Camera/Anchor/DialogBox(Clone)"));
			Assert.Equal(350, GlobalVariable.Instance.GetCrystalValue());
			Assert.Equal(0, run.Count("payment_verify"));

			// Back at the shop, a pack that the store lets through is sent for verification; the server
			// refuses it, its code is shown after the first send and three resends, and no crystal is added.
			run.Do("send " + DLG + " OnOkButtonClick", "frames 30",
				"send UI/Camera/Anchor/ShopMenu InuOnButtonClick UI/Camera/Anchor/ShopMenu/Button/Treasure", "frames 30",
				"send " + FM + " InuOnButtonClick " + FM + "/Button/Grid/item000", "frames 30");
			// The store is made to report this product, receipt JSON and signature for the next
			// purchase.
			QrpgStoreKitManager.SetPurchaseForTest("crystal001", "{\"productId\":\"crystal001\"}", "c2lnbmF0dXJl");
			run.Do("send " + FM + " InuOnButtonClick " + FM + "/Button/Grid/item000", "frames 120");
			// Four calls are made: the first send and three resends.
			Assert.Equal(4, run.Count("apiendpoint/payment_verify_play_signature"));
			Assert.Contains("0160", run.Show(DLG));
			Assert.Equal(350, GlobalVariable.Instance.GetCrystalValue());
		}
	}

	[Fact]
	public void AJapanesePlayerIsAskedTheAgeAndTheMonthsPaymentsAreCheckedBeforeTheCrystalList()
	{
		using (GameRun run = AtBase(new GameRun()))
		{
			TakeReward(run, 0);
			// The language is set to Japanese before the shop opens, so that buying a pack starts
			// with the age question.
			GlobalVariable.Instance.GetSystemData().SetLanguage(LanguageType.Japanese);
			OpenShop(run, "Treasure");

			// Cancelling the age question checks nothing.
			run.Do("send " + FM + " InuOnButtonClick " + FM + "/Button/Grid/item000", "frames 30",
				"send " + FM + "/MinorDialogBox(Clone) OnCanselButtonClick", "frames 30");
			Assert.Equal(0, run.Count("apiendpoint/payment_monthly_check"));
			// Without an answer the crystal list never opens, so item004 is absent.
			Assert.DoesNotContain("item004\n", run.Show(FM + "/Button/Grid"));

			run.Do("send " + FM + " InuOnButtonClick " + FM + "/Button/Grid/item000", "frames 30",
				"send " + FM + "/MinorDialogBox(Clone) OnYears19ButtonClick", "frames 30");
			Assert.Equal(1, run.Count("apiendpoint/payment_monthly_check"));
			Assert.Contains("item004\n", run.Show(FM + "/Button/Grid"));
		}
	}

	const string OPT = "UI/Camera/Anchor/OptionMenu";
	const string DLG = "UI/Camera/Anchor/DialogBox(Clone)";

	static void OpenOptions(GameRun run)
	{
		// The sub menu opens first, then its options icon.
		run.Do("send " + SUB + " OnMenuButtonClick", "send " + SUB + " InuOnButtonClick " + SUB + "/IconMenu/3_Option", "frames 30");
	}

	[Fact]
	public void OptionsOpenTheInfoPageAndTheLinksAndALanguageChangeRedrawsTheTexts()
	{
		using (GameRun run = AtBase(new GameRun()))
		{
			TakeReward(run, 0);
			// The info web view already holds its page address by the time the reward has been
			// taken.
			Assert.Equal("http://news.example/new_CBT.html", GameObject.Find("UI/Camera/Anchor/InfoWebViewMenu").GetComponent<UniWebView>().url);
			OpenOptions(run);
			run.Do("send " + OPT + " InuOnButtonClick " + OPT + "/Tab/2", "frames 5");
			// Tabs 2 and 3 open outside pages, and the test reads back which address was last
			// opened.
			Assert.Equal("http://www.official-site.example/", Application.lastOpenedURL);
			run.Do("send " + OPT + " InuOnButtonClick " + OPT + "/Tab/3", "frames 5");
			Assert.Equal("https://web.lobi.co/category/199876", Application.lastOpenedURL);

			run.Do("send " + OPT + " InuOnButtonClick " + OPT + "/Tab/1", "frames 5");
			Assert.Contains("Label: \"English\"", run.Show(OPT + "/Menu/Language/Setting"));
			// Picking Thai asks for confirmation in a dialog already titled in the new language.
			run.Do("send " + OPT + "/Menu/Language InuOnButtonClick " + OPT + "/Menu/Language/Thai", "frames 5");
			Assert.Contains("Title: \"ภาษา\"", run.Show(DLG));
			// Confirming reloads the Title scene, and the saved language is now Thai.
			run.Do("send " + DLG + " OnOkButtonClick", "frames 100");
			Assert.Equal("Title", Engine.LoadedScene);
			Assert.Equal(LanguageType.Thai, GlobalVariable.Instance.GetSystemData().GetLanguage());
			run.Do("frames 300");
			// After the title settles, the user ID label is drawn in the chosen language.
			Assert.Contains("UserID: \"ไอดีผู้ใช้: 1\"", run.Show("UI/Camera/Anchor/TextContainer"));
		}
	}

	static void EnterNewName(GameRun run, string name)
	{
		// The name field opens, the text is typed, and OK is pressed, with a few frames between
		// each step.
		run.Do("send " + OPT + "/Menu/Name OnClickNameObj", "type " + name, "frames 5", "send " + OPT + "/Menu/Name OnClickOkBtnObj", "frames 5");
	}

	[Fact]
	public void ANewNameHasTheSignUpChecksThenIsSentAndKeptAfterTheRestart()
	{
		using (GameRun run = AtBase(new GameRun()))
		{
			TakeReward(run, 0);
			OpenOptions(run);
			// A refused word is taken from the first line of the game's word list, trimmed of its
			// line end.
			string refused = File.ReadAllText(Path.Combine(Application.dataPath, "Resources/data/NgWordList.txt")).Split('\n')[0].Trim();
			// Three names are tried: 11 letters, which is one over the 10 that are accepted below;
			// blanks only; and a name containing the listed word.
			foreach (string name in new[] { "Abcdefghijk", "   ", "a" + refused })
			{
				EnterNewName(run, name);
				// Each is refused before the confirmation question appears, and the OK only closes
				// the error dialog.
				Assert.DoesNotContain("Is the name", run.Show(DLG));
				run.Do("send " + DLG + " OnOkButtonClick", "frames 5");
			}
			Assert.Equal(0, run.Count("apiendpoint/name_change"));
			Assert.Equal("Aria", GlobalVariable.Instance.GetPlayerInfo().GetPlayerName());

			EnterNewName(run, "Abcdefghij");
			Assert.Contains("Is the name \"Abcdefghij\" all right?", run.Show(DLG));
			// The first OK sends the change. The second OK returns to Title, where a second resume
			// call loads the name from the server.
			run.Do("send " + DLG + " OnOkButtonClick", "frames 30");
			Assert.Equal(1, run.Count("apiendpoint/name_change"));
			run.Do("send " + DLG + " OnOkButtonClick", "frames 400");
			Assert.Equal("Title", Engine.LoadedScene);
			Assert.Equal(2, run.Count("apiendpoint/status_resume"));
			Assert.Equal("Abcdefghij", GlobalVariable.Instance.GetPlayerInfo().GetPlayerName());
		}
	}

	[Fact]
	public void FacebookIsNeverSignedInAndTheGameGoesOnWithoutIt()
	{
		string folder;
		using (GameRun first = new GameRun())
		{
			first.StartServer();
			first.Start();
			first.SignUp("Aria");
			// The log line is counted to show that sign-up reports Facebook as not logged in,
			// exactly once.
			Assert.Equal(1, first.Count("FacebookManager IsLoggedIn  : False"));
			folder = first.Folder;
		}
		using (GameRun run = new GameRun(folder))
		{
			// With the server down, the error dialog's Facebook button opens the game's page.
			run.Start();
			// With no server, the error dialog is up after 1000 frames.
			run.Do("frames 1000", "send UI/Camera/Anchor/DialogBox(Clone) OnFacebookButtonClick", "frames 2");
			Assert.Equal("https://www.facebook.com/examplegamepage", Application.lastOpenedURL);
			run.StartServer();
			// Once the server is running, OK retries the login and the start button reaches the
			// base.
			run.Do("send UI/Camera/Anchor/DialogBox(Clone) OnOkButtonClick", "frames 400",
				"send TitleManager OnStartButtonClick", "frames 300");
			Assert.Equal("MapEditor", Engine.LoadedScene);

			// A login is refused (the sign-in reports a cancel): no account, play goes on.
			FacebookManager.Instance.Login();
			run.Do("frames 30");
			Assert.Equal(1, run.Count("FacebookManager CB_Login Cancel"));
			Assert.True(FacebookManager.Instance.IsFinishLogin());
			Assert.False(FacebookManager.Instance.IsLogin());
			// No account ID is stored, and the scene stays where it was.
			Assert.Equal("", GlobalVariable.Instance.GetSystemData().accountID);
			Assert.Equal("MapEditor", Engine.LoadedScene);
		}
	}

	[Fact]
	public void AHeldSpecialDecorationIsOfferedForItsTime()
	{
		using (GameRun run = AtBase(new GameRun()))
		{
			TakeReward(run, 0);
			// A special decoration held in the save data is offered while its time runs, not after.
			FacilityType deco = SpecialDecoManager.Instance.GetFacilityType(SpecialDecoType.HeroTimeUp);
			GlobalVariable.Instance.GetSpDecoSaveInfo(deco).SetNum(1);
			OpenShop(run, "Decoration");
			Assert.Contains("Label: \"Your heroes stay longer in battle.\"", run.Show(FM + "/Button/Grid"));
			run.Do("send " + FM + " OnCloseButtonClick", "frames 30");
			System.DateTime now = GlobalVariable.Instance.GetNowTime();
			// The offer window is moved wholly into the past, from two days ago to one day ago.
			SpecialDecoManager.Instance.SetSpDecoLimitTime(deco, now.AddDays(-2), now.AddDays(-1));
			OpenShop(run, "Decoration");
			Assert.DoesNotContain("Your heroes stay longer in battle.", run.Show(FM + "/Button/Grid"));
		}
	}

	[Fact]
	public void AMonumentWorksForItsKindsTimeAndSpecialDecorationsAddTheirEffectPerPiece()
	{
		using (GameRun run = AtBase(new GameRun()))
		{
			// The battle time monument lasts one day.
			Assert.Equal(System.TimeSpan.FromDays(1), MonumentManager.Instance.GetMonumentInfo(MonumentType.BattleTime).GetTime());
			MonumentClass monument = new GameObject("Monument").AddComponent<MonumentClass>();
			monument.SetMonumentType(MonumentType.HeroDown);
			// Without an argument, the end time is set for the kind's own duration from now, and
			// here it falls on tomorrow's date.
			monument.SetEndTime();
			Assert.False(monument.IsEndTime());
			Assert.Equal(GlobalVariable.Instance.GetNowTime().AddDays(1).Date, monument.GetEndEffectTime().Date);
			// An explicit end one second in the past makes the monument count as ended.
			monument.SetEndTime(GlobalVariable.Instance.GetNowTime().AddSeconds(-1));
			Assert.True(monument.IsEndTime());

			FacilityType deco = SpecialDecoManager.Instance.GetFacilityType(SpecialDecoType.HeroTimeUp);
			SpecialDecoManager.Instance.UpdateSpdDecoList();
			// Before the placed count is set, the effect is 0.
			Assert.Equal(0, SpecialDecoManager.Instance.GetSpDecoEffectValue(SpecialDecoType.HeroTimeUp));
			// Two placed, as the map's count gives them.
			GlobalVariable.Instance.SetSpDecoNumList(deco, 2);
			// Two pieces of value 5, counted in half-minutes: 2 * 5 * 30.
			Assert.Equal(300, SpecialDecoManager.Instance.GetSpDecoEffectValue(SpecialDecoType.HeroTimeUp));
		}
	}

	[Fact]
	public void TheBaseSetsTheAchievementProgressFromTheMapAndSyncsIt()
	{
		using (GameRun run = AtBase(new GameRun()))
		{
			TakeReward(run, 0);
			PlayerSaveData save = GlobalVariable.Instance.GetPlayerInfo();
			// One gold tank, one mana tank, no sniper turret, hero points 100 of a new player.
			Assert.Equal(1, save.GetAchievementProgress((int)Achieve.ACH_GOLDTANK_NUM_2));
			Assert.Equal(1, save.GetAchievementProgress((int)Achieve.ACH_MANATANK_NUM_2));
			Assert.Equal(0, save.GetAchievementProgress((int)Achieve.ACH_SNIPERTRANT_NUM_1));
			// A new player's hero points give 100 here.
			Assert.Equal(100, save.GetAchievementProgress((int)Achieve.ACH_HEROPOINT_1));
			AchievementManager.Instance.ProgressCheck();
			// None of these values reaches an achievement's threshold, so nothing is released.
			Assert.Equal(0, AchievementManager.Instance.GetReleaseCount());
			// Inside server.json the save is kept as a JSON string, so its quotes appear escaped.
			// The pattern expects twelve zeros in sAchieve followed by six ones.
			Assert.Matches("\"sAchieve\\\\\":\\[(0,){12}1,1,1,1,1,1,", File.ReadAllText(Path.Combine(run.Folder, "server.json")));
		}
	}

	[Fact]
	public void AnAchievementIsReachedAtItsThresholdAndCountsUnreleasedUntilOpened()
	{
		using (GameRun run = AtBase(new GameRun()))
		{
			PlayerSaveData save = GlobalVariable.Instance.GetPlayerInfo();
			AchievementManager am = AchievementManager.Instance;
			int goldTank = (int)Achieve.ACH_GOLDTANK_NUM_2;
			// A progress of 1 is below this achievement's threshold of 2.
			save.SetAchievementProgress(goldTank, 1);
			am.ProgressCheck();
			Assert.Equal(0, am.GetReleaseCount());
			save.SetAchievementProgress(goldTank, 2);
			am.ProgressCheck();
			Assert.Equal(1, am.GetReleaseCount());
			// A reached achievement counts as unreleased until its open state is set; after that
			// it is still reached but no longer unreleased.
			Assert.Equal(1, am.IsNotReleaseCount());
			save.SetAchievementOpenState(goldTank);
			am.ProgressCheck();
			Assert.Equal(1, am.GetReleaseCount());
			Assert.Equal(0, am.IsNotReleaseCount());

			// Its reward as the data gives it.
			AchievementItem item = am.GetAchievementItem(Achieve.ACH_GOLDTANK_NUM_2);
			Assert.Equal("Crystal", item.GetRemunerationType(0));
			Assert.Equal(5, item.GetRemunerationNum(0));
			// The data defines 69 achievements in all.
			Assert.Equal(69, am.GetAchievementNum());
		}
	}

	[Fact]
	public void APresentForAFullStoreAsksFirstAndDecliningKeepsIt()
	{
		// Day 5 is 3000 gold; a new player's gold store holds 1500.
		using (GameRun run = AtBase(new GameRun(), () => GlobalVariable.Instance.SetLoginRewardInfo(0, 3, System.DateTime.Now.AddHours(-25))))
		{
			// The setup marks day index 3 as taken 25 hours ago, so button 4, "Day 5", is on
			// offer.
			TakeReward(run, 4);
			run.Do("send " + SUB + " OnMenuButtonClick", "send " + SUB + " InuOnButtonClick " + SUB + "/IconMenu/1_Present", "frames 60");
			run.Do("send " + PRESENT + "/Present/ScrollPanel/Grid/item OnGetButtonClick", "frames 10");
			// The purchase button in the dialog shows that the player is asked before a present
			// that exceeds the store is taken.
			Assert.Contains("  PurchaseBtn\n", run.Show(DLG));
			run.Do("send " + DLG + " OnCloseButtonClick", "frames 10");
			// Closing the dialog declines: nothing is fetched, gold stays at 0, and the present
			// stays listed.
			Assert.Equal(0, run.Count("apiendpoint/present_get"));
			Assert.Equal(0, GlobalVariable.Instance.GetGoldValue().GetValue());
			Assert.Contains("Headline: \"Day 5\"", run.Show(PRESENT));

			run.Do("send " + PRESENT + "/Present/ScrollPanel/Grid/item OnGetButtonClick", "frames 10",
				"send " + DLG + " OnOkButtonClick", "frames 30");
			Assert.Equal(1, run.Count("apiendpoint/present_get"));
			// Taken, the gold fills the store to its cap.
			Assert.Equal(1500, GlobalVariable.Instance.GetGoldValue().GetValue());
		}
	}
}
