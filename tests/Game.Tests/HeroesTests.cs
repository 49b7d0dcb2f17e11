/*
 * Each test's starting state is built on the server side before the client logs in.
 * GameRun.WithServerData edits every stored player's save, appending six facilities and any given
 * fields, and can add a second player whose units lend a hero. Tests then reach menus through Open
 * and move time with Later, which sets the server time, so timed work such as upgrades, unit
 * production and research finishes within a few frames instead of real waiting. Assertions read
 * shown labels, save values and the facility objects the map holds.
 */
using System;
using System.IO;
using LitJson;
using UnityEngine;
using Xunit;

// Heroes, units, magic and recovery as a player reaches them from the base: the facility is
// selected and its button on the operation menu opens the menu. Each test starts from a player
// who has built a hero base, an inn, a magic labo and a labo (kept on the server as the client
// syncs them), then the rules these rest on.
public class HeroesTests
{
	const string OPERATION = "UI/Camera/Anchor/Editor/OparationContainer/Oparation/";
	const string HEROES = "UI/Camera/Anchor/HeroMenu/Button/Grid/";

	/// <summary>The saved form of each facility added, as its class writes it.</summary>
	static readonly string[] FACILITIES = {
		"8,0,{\"Ver\":1,\"Hp\":0,\"Lv\":0,\"Type\":8,\"Date\":\"0\",\"Make\":0}",
		"22,0,{\"Ver\":1,\"Hp\":0,\"Lv\":0,\"Type\":8,\"Date\":\"0\",\"Make\":0}",
		"12,0,{\"Ver\":1,\"Hp\":0,\"Lv\":0,\"Type\":14,\"Date\":\"0\",\"Make\":0,\"pUpgradeData\":{\"m_pHeroList\":[]},\"bUpgrade\":false,\"sBoostEndTime\":\"0\",\"bBoost\":false}",
		"18,0,{\"Ver\":1,\"Hp\":0,\"Lv\":0,\"Type\":11,\"Date\":\"0\",\"Make\":0,\"unitData\":{\"m_pUnitList\":[]},\"num\":{\"m_iValue\":0,\"m_iMaxValue\":0},\"m_sBoostEndTime\":\"0\",\"m_bBoost\":false}",
		"8,0,{\"Ver\":1,\"Hp\":0,\"Lv\":0,\"Type\":13,\"Date\":\"0\",\"Make\":0,\"bTrapUse\":false}",
		"22,0,{\"Ver\":1,\"Hp\":0,\"Lv\":0,\"Type\":12,\"Date\":\"0\",\"Make\":0,\"iCharaType\":6,\"iMagicType\":0,\"sCharaCompleteDate\":\"0\"}",
	};

	/// <summary>A player at the base with the facilities above; the save data's fields given are
	/// set before the login (e.g. "iFreeCrystal", 600).</summary>
	internal static GameRun AtBase(params object[] fields) { return AtBase(null, fields); }

	/// <summary>The same, with a second player kept on the server whose synced units hold the hero
	/// given (type, level), when lender is set.</summary>
	static GameRun AtBase(int[] lender, params object[] fields)
	{
		// The callback edits the server's data before the client starts.
		GameRun run = GameRun.WithServerData(server =>
		{
			foreach (string uid in server["players"].Keys)
			{
				JsonData player = server["players"][uid];
				// Each player's save is stored as a JSON string, so it is parsed, edited and
				// written back as a string.
				JsonData save = LitJson.JsonMapper.ToObject((string)player["player"]);
				foreach (string f in FACILITIES)
				{
					// Each entry splits into three parts on its first two commas: x, y, and the
					// facility's own JSON with its commas left intact.
					string[] p = f.Split(',', 3);
					JsonData item = new JsonData();
					item["m_iX"] = int.Parse(p[0]);
					item["m_iY"] = int.Parse(p[1]);
					item["m_sData"] = p[2];
					save["pFactoryData"].Add(item);
				}
				// Fields come in name and value pairs. An int is stored as is; other values, such
				// as a NumberInfo, are converted to a JSON tree by a round trip through
				// JsonMapper.
				for (int i = 0; i < fields.Length; i += 2)
				{
					save[(string)fields[i]] = fields[i + 1] is int n ? new JsonData(n) : LitJson.JsonMapper.ToObject(LitJson.JsonMapper.ToJson(fields[i + 1]));
				}
				player["player"] = save.ToJson();
			}
			if (lender != null)
			{
				// The lender is built after the loop as a copy of the first player, so it already
				// has the facilities and fields. Copying through JSON keeps edits off the
				// original.
				JsonData other = LitJson.JsonMapper.ToObject(server["players"][0].ToJson());
				JsonData save = LitJson.JsonMapper.ToObject((string)other["player"]);
				save["sNameArray"] = "QmVh";
				JsonData hero = new JsonData();
				hero["m_eCharaType"] = lender[0];
				hero["m_iNum"] = 1;
				hero["m_iLevel"] = lender[1];
				hero["m_bRental"] = false;
				// The added unit is a non-rental hero of the given type and level.
				save["pUnit"].Add(hero);
				other["player"] = save.ToJson();
				other["uid"] = "lender";
				other["pid"] = "2";
				// A new uid and pid make it a second player on the server.
				server["players"]["lender"] = other;
			}
		});
		run.Do("send TitleManager OnStartButtonClick", "frames 300");
		Assert.Equal("MapEditor", Engine.LoadedScene);
		return run;
	}

	internal static NumberInfo Amount(int value, int max) { return new NumberInfo { m_iValue = value, m_iMaxValue = max }; }

	/// <summary>Selects the facility on the map and taps the operation menu's button.</summary>
	internal static void Open(GameRun run, string facility, string button)
	{
		// The facility is selected by a touch first, then the operation button for it is tapped.
		run.Do("send MapEditorProcObj TouchSelectObject MapManager/" + facility, "frames 5",
			"send MapEditorProcObj InuOnButtonClick " + OPERATION + button, "frames 10");
	}

	/// <summary>Moves the game's clock on, as the server's time does.</summary>
	internal static void Later(GameRun run, TimeSpan span)
	{
		// The server time is set to the moved time in its ToBinary form, and ten frames let the
		// timers act on it.
		GlobalVariable.Instance.SetServerTime(GlobalVariable.Instance.GetNowTime().Add(span).ToBinary().ToString());
		run.Do("frames 10");
	}

	[Fact]
	public void TheHeroListShowsLevelsAndLocksAHeroIsUnlockedForCrystalsAndTheBaseUpgradeEndsWithTime()
	{
		using (GameRun run = AtBase("iFreeCrystal", 600, "sMana", Amount(5000, 10000)))
		{
			Open(run, "HeroBase", "HeroBtn");
			string list = run.Show("UI/Camera/Anchor/HeroMenu");
			Assert.Contains("Title: \"Summon\"", list);
			Assert.Contains("HeroStatus: \"Waiting\"", run.Show(HEROES + "item000"));
			Assert.Contains("Num: \"1\"", run.Show(HEROES + "item000/RankUI"));
			Assert.Contains("label_requiredRank: \"Rank : 2\"", run.Show(HEROES + "item002"));
			// Item011 costs 500 crystals, so 600 starting crystals leave 100 after unlocking it.
			Assert.Contains("label_requiredResourceAmount: \"500\"", run.Show(HEROES + "item011"));

			run.Do("send UI/Camera/Anchor/HeroMenu InuOnButtonClick " + HEROES + "item011", "frames 5");
			Assert.Contains("500 crystals", run.Show("UI/Camera/Anchor/DialogBox"));
			run.Do("send UI/Camera/Anchor/DialogBox OnOkButtonClick", "frames 5");
			Assert.Equal(100, GlobalVariable.Instance.GetCrystalValue());
			Assert.NotNull(GlobalVariable.Instance.GetPossessHeroData(CharacterType.HERO_WEDDINGKNIGHT));
			Assert.Contains("HeroStatus: \"Waiting\"", run.Show(HEROES + "item011"));

			run.Do("send UI/Camera/Anchor/HeroMenu OnCloseButtonClick", "frames 10");
			Open(run, "HeroBase", "UpgradeBtn");
			// The base upgrade takes 5 minutes and costs 4000 mana, taking 5000 down to 1000.
			Assert.Contains("Num: \"5m 0s\"", run.Show("UI/Camera/Anchor/HeroBaseInfoMenu/Upgrade/Time"));
			run.Do("send UI/Camera/Anchor/HeroBaseInfoMenu InuOnButtonClick UI/Camera/Anchor/HeroBaseInfoMenu/Upgrade/UpgradeBtn00", "frames 10");
			HeroBaseClass heroBase = (HeroBaseClass)MapManager.Instance.GetFacilityData(FacilityType.HeroBase);
			Assert.Equal(1000, GlobalVariable.Instance.GetManaValue().GetValue());
			Assert.False(heroBase.IsCompleteData());

			// At 4 minutes the upgrade is not done; at 6 minutes in total it is, and the base
			// reaches level 1.
			Later(run, TimeSpan.FromMinutes(4));
			Assert.False(heroBase.IsCompleteData());
			Later(run, TimeSpan.FromMinutes(2));
			// The facility is fetched again so that the assertion reads the object the map now
			// holds.
			heroBase = (HeroBaseClass)MapManager.Instance.GetFacilityData(FacilityType.HeroBase);
			Assert.True(heroBase.IsCompleteData());
			Assert.Equal(1, heroBase.GetLevel());
		}
	}

	[Fact]
	public void AHeroShortOfCrystalsStaysLockedAndTheBaseUpgradeShortOfManaIsDisabled()
	{
		using (GameRun run = AtBase())
		{
			Open(run, "HeroBase", "HeroBtn");
			run.Do("send UI/Camera/Anchor/HeroMenu InuOnButtonClick " + HEROES + "item011", "frames 5");
			// A new player's 350 crystals are 150 short of the 500 cost, and nothing is spent.
			Assert.Contains("You need 150 more crystals.", run.Show("UI/Camera/Anchor/DialogBox"));
			run.Do("send UI/Camera/Anchor/DialogBox OnOkButtonClick", "frames 5");
			Assert.Equal(350, GlobalVariable.Instance.GetCrystalValue());
			Assert.Null(GlobalVariable.Instance.GetPossessHeroData(CharacterType.HERO_WEDDINGKNIGHT));
			// A hero under the base's rank can't be chosen at all.
			run.Do("send UI/Camera/Anchor/HeroMenu InuOnButtonClick " + HEROES + "item002", "frames 5");
			Assert.Equal(350, GlobalVariable.Instance.GetCrystalValue());

			run.Do("send UI/Camera/Anchor/HeroMenu OnCloseButtonClick", "frames 10");
			Open(run, "HeroBase", "UpgradeBtn");
			string upgrade = run.Show("UI/Camera/Anchor/HeroBaseInfoMenu/Upgrade");
			// With only 500 mana, the upgrade button is replaced by its disabled twin.
			Assert.Contains("UpgradeBtn00 (inactive)", upgrade);
			Assert.DoesNotContain("UpgradeDisable00 (inactive)", upgrade);
			run.Do("send UI/Camera/Anchor/HeroBaseInfoMenu InuOnButtonClick UI/Camera/Anchor/HeroBaseInfoMenu/Upgrade/UpgradeDisable00", "frames 10");
			Assert.Equal(500, GlobalVariable.Instance.GetManaValue().GetValue());
			// Tapping the disabled button leaves mana untouched and offers to buy the missing mana
			// with crystals.
			Assert.Contains("mana for 29 crystals?", run.Show("UI/Camera/Anchor/DialogBox"));
		}
	}

	const string INN = "UI/Camera/Anchor/UnitProductionMenu";

	[Fact]
	public void AUnitIsQueuedAtTheInnForItsManaAndJoinsTheArmyWhenItsTimeHasPassed()
	{
		using (GameRun run = AtBase())
		{
			Open(run, "Inn", "EmployBtn");
			Assert.Contains("Name: \"Knight\"", run.Show(INN + "/Units/Grid/unit000"));
			Assert.Contains("Cost: \"50\"", run.Show(INN + "/Units/Grid/unit000"));

			// Two taps queue two knights at 50 mana each, taking 500 down to 400.
			run.Do("send " + INN + " InuOnButtonClick " + INN + "/Units/Grid/unit000", "frames 1",
				"send " + INN + " InuOnButtonClick " + INN + "/Units/Grid/unit000", "frames 5");
			Assert.Equal(400, GlobalVariable.Instance.GetManaValue().GetValue());
			string queue = run.Show(INN + "/List/Grid/item000");
			Assert.Contains("Name: \"Knight\"", queue);
			Assert.Contains("Num: \"2\"", queue);
			Assert.Equal(0, GlobalVariable.Instance.GetEmployUnitData(CharacterType.PC_KNIGHT).GetCapacityNum());

			// A knight takes 20 s.
			Later(run, TimeSpan.FromSeconds(25));
			Assert.Equal(1, GlobalVariable.Instance.GetEmployUnitData(CharacterType.PC_KNIGHT).GetCapacityNum());
			Later(run, TimeSpan.FromSeconds(20));
			Assert.Equal(2, GlobalVariable.Instance.GetEmployUnitData(CharacterType.PC_KNIGHT).GetCapacityNum());
			run.Do("send " + INN + " OnCloseButtonClick", "frames 10");
			// Once both are done, the inn's production queue is empty.
			Assert.Equal(0, ((InnClass)MapManager.Instance.GetFacilityData(FacilityType.Inn)).GetUnitData().GetProductionUnitNum());
		}
	}

	[Fact]
	public void AnInnOffersOnlyTheUnitsItsLevelUnlocksAndQueuesNoneShortOfMana()
	{
		using (GameRun run = AtBase("sMana", Amount(60, 1500)))
		{
			Open(run, "Inn", "EmployBtn");
			string units = run.Show(INN + "/Units");
			Assert.Contains("Archer", units);
			Assert.DoesNotContain("Succubus", units);

			// With 60 mana, this unit can't be paid for, so a message appears and nothing is
			// queued.
			run.Do("send " + INN + " InuOnButtonClick " + INN + "/Units/Grid/unit001", "frames 5");
			Assert.Contains("Message: \"Not enough resources.\"", run.Show(INN + "/Window"));
			Assert.Equal(60, GlobalVariable.Instance.GetManaValue().GetValue());
			Assert.DoesNotContain("item000", run.Show(INN + "/List"));
		}
	}

	const string LABO = "UI/Camera/Anchor/LaboMenu/Offense/ScrollOffset/ScrollPanel/Grid/";
	const string RESEARCH = "UI/Camera/Anchor/LaboAdvancedMenu";

	/// <summary>Opens the labo and the research of the unit at that place of its list.</summary>
	static void OpenResearch(GameRun run, string item)
	{
		Open(run, "Training", "LaboBtn");
		run.Do("send UI/Camera/Anchor/LaboMenu InuOnButtonClick " + LABO + item, "frames 10");
	}

	static TrainingClass Labo() { return (TrainingClass)MapManager.Instance.GetFacilityData(FacilityType.Training); }

	[Fact]
	public void LaboResearchRaisesTheKnightsLevelForItsGoldWhenItsTimeHasPassed()
	{
		using (GameRun run = AtBase("sGold", Amount(12000, 20000)))
		{
			OpenResearch(run, "item000");
			string research = run.Show(RESEARCH);
			Assert.Contains("Title: \"Knight\"", research);
			Assert.Contains("Cost: \"10000\"", research);
			Assert.Contains("Time: \"4h\"", research);

			// The research costs 10000 of the 12000 gold, leaving 2000, and the labo holds the
			// knight while it runs.
			run.Do("send " + RESEARCH + " InuOnButtonClick " + RESEARCH + "/Research/ResearchBtn", "frames 10");
			Assert.Equal(2000, GlobalVariable.Instance.GetGoldValue().GetValue());
			Assert.Equal(CharacterType.PC_KNIGHT, Labo().GetCharacterType());

			// After 3 hours the level is unchanged. After 4.1 hours it rises to 1, and the labo is
			// empty again.
			Later(run, TimeSpan.FromHours(3));
			Assert.Equal(0, CharacterManager.Instance.GetUnitLevel(CharacterType.PC_KNIGHT));
			Later(run, TimeSpan.FromHours(1.1));
			Assert.Equal(1, CharacterManager.Instance.GetUnitLevel(CharacterType.PC_KNIGHT));
			Assert.Equal(CharacterType.CHR_NONE, Labo().GetCharacterType());
		}
	}

	[Fact]
	public void AStoppedResearchRaisesNothing()
	{
		using (GameRun run = AtBase("sGold", Amount(12000, 20000)))
		{
			OpenResearch(run, "item000");
			run.Do("send " + RESEARCH + " InuOnButtonClick " + RESEARCH + "/Research/ResearchBtn", "frames 10");
			Open(run, "Training", "NoBtn");
			// Confirming the stop clears the labo's research.
			run.Do("send UI/Camera/Anchor/DialogBox OnOkButtonClick", "frames 10");
			Assert.Equal(CharacterType.CHR_NONE, Labo().GetCharacterType());

			Later(run, TimeSpan.FromHours(5));
			Assert.Equal(0, CharacterManager.Instance.GetUnitLevel(CharacterType.PC_KNIGHT));
			// Five hours later no level has been gained, and the 2000 gold left after paying is
			// not restored.
			Assert.Equal(2000, GlobalVariable.Instance.GetGoldValue().GetValue());
		}
	}

	[Fact]
	public void AUnitTheInnCannotMakeIsNotResearchedAndResearchShortOfGoldTakesNothing()
	{
		using (GameRun run = AtBase())
		{
			OpenResearch(run, "item002");
			// For a unit the inn can't make, the research menu stays closed.
			Assert.StartsWith("LaboAdvancedMenu (inactive)", run.Show(RESEARCH));

			run.Do("send UI/Camera/Anchor/LaboMenu InuOnButtonClick " + LABO + "item000", "frames 10");
			run.Do("send " + RESEARCH + " InuOnButtonClick " + RESEARCH + "/Research/ResearchBtn", "frames 10");
			Assert.Contains("Message: \"Not enough resources.\"", run.Show(RESEARCH + "/Research"));
			// A new player's gold is 0, so the research is refused and nothing is taken.
			Assert.Equal(0, GlobalVariable.Instance.GetGoldValue().GetValue());
			run.Do("send " + RESEARCH + " OnCloseButtonClick", "frames 10");
			Assert.Equal(CharacterType.CHR_NONE, Labo().GetCharacterType());
		}
	}

	const string RECOVERY = "UI/Camera/Anchor/RecoveryMenu";

	/// <summary>The recovery menu as MapEditorProc opens it from a battle log item's Recovery button,
	/// opened the same way directly (PvpTests reaches it through a battle's log).</summary>
	static RecoveryMenuManager OpenRecovery(GameRun run)
	{
		GameObject menu = GameObject.Find(RECOVERY);
		// The menu is activated before Initialize, and 30 frames let its rental request complete.
		menu.SetActive(true);
		RecoveryMenuManager manager = menu.GetComponent<RecoveryMenuManager>();
		manager.Initialize();
		run.Do("frames 30");
		return manager;
	}

	[Fact]
	public void RentalHeroesComeFromTheServerAndTheOneChosenWithASpellGoesToTheNextBattle()
	{
		// The lender holds this hero at level 2.
		using (GameRun run = AtBase(new[] { (int)CharacterType.HERO_BARUKYURIA, 2 }))
		{
			RecoveryMenuManager menu = OpenRecovery(run);
			Assert.Equal(1, run.Count("apiendpoint/hero_rental_data"));
			string hero = run.Show(RECOVERY + "/Hero/List/Grid/item000");
			Assert.Contains("Name: \"Bea\"", hero);
			Assert.Contains("Rank: \"2\"", hero);
			Assert.Contains("Cost: \"6\"", hero);

			run.Do("send " + RECOVERY + " InuOnButtonClick " + RECOVERY + "/Window/Hero", "frames 5",
				"send " + RECOVERY + " InuOnButtonClick " + RECOVERY + "/Hero/List/Grid/item000", "frames 5",
				"send " + RECOVERY + " InuOnButtonClick " + RECOVERY + "/Window/Magic", "frames 5",
				"send " + RECOVERY + " InuOnButtonClick " + RECOVERY + "/Magic/List/Grid/item000", "frames 5");
			// The set cost is 6 for the hero plus 1 for Explosion, giving 7.
			Assert.Contains("Num: \"7\"", run.Show(RECOVERY + "/SetList/Cost"));

			run.Do("send " + RECOVERY + " OnOkButtonClick", "frames 5");
			Assert.True(menu.IsSelected());
			RecoveryItemManager items = GlobalVariable.Instance.GetRecoveryItemManager();
			// OK stores two recovery items for the next battle: the hero and one Explosion.
			Assert.Equal(2, items.GetRecoveryItemNum());
			Assert.Equal(CharacterType.HERO_BARUKYURIA, items.GetRecoveryItem(0).GetHeroType());
			Assert.Equal(1, items.GetRecoveryItem(MagicType.Explosion).GetCapacityNum());
		}
	}

	[Fact]
	public void WithNoHeroLentNoneIsOfferedALockedSpellIsNotTakenAndTheSetListKeepsToItsCost()
	{
		using (GameRun run = AtBase())
		{
			OpenRecovery(run);
			Assert.Contains("Label: \"Not available\"", run.Show(RECOVERY + "/Hero"));
			Assert.DoesNotContain("item000", run.Show(RECOVERY + "/Hero/List"));

			// Rolling is locked at a first-level magic labo; Explosion costs 1 of the 10 the set list holds.
			run.Do("send " + RECOVERY + " InuOnButtonClick " + RECOVERY + "/Magic/List/Grid/item001", "frames 5");
			// Tapping the locked spell adds nothing, so the cost stays at 0.
			Assert.Contains("Num: \"0\"", run.Show(RECOVERY + "/SetList/Cost"));
			// Eleven taps at a cost of 1 each stop at the set list's cap of 10.
			for (int i = 0; i < 11; i++)
			{
				run.Do("send " + RECOVERY + " InuOnButtonClick " + RECOVERY + "/Magic/List/Grid/item000", "frames 3");
			}
			Assert.Contains("Num: \"10\"", run.Show(RECOVERY + "/SetList/Cost"));
			Assert.Contains("Num: \"10\"", run.Show(RECOVERY + "/SetList/List/Grid/item000"));
		}
	}
}
