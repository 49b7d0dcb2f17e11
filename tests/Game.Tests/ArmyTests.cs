using System.IO;
using UnityEngine;
using Xunit;

// The army as the player makes it at the base: a hero employed from the hero base's menu, a hero
// rented from another player before a battle, and the inn's queue.
public class ArmyTests
{
	const string HEROES = "UI/Camera/Anchor/HeroMenu/Button/Grid/";
	const string HERO_INFO = "UI/Camera/Anchor/HeroInfoMenu";

	/// <summary>The hero base's list opened, the hero at that place of it chosen.</summary>
	internal static void ChooseHero(GameRun run, string item)
	{
		run.Do("send MapEditorProcObj TouchSelectObject MapManager/HeroBase", "frames 5",
			"send MapEditorProcObj InuOnButtonClick UI/Camera/Anchor/Editor/OparationContainer/Oparation/HeroBtn", "frames 10",
			"send UI/Camera/Anchor/HeroMenu InuOnButtonClick " + HEROES + item, "frames 5");
	}

	/// <summary>The hero at that place of the hero base's list, employed from its menu.</summary>
	internal static void EmployHero(GameRun run, string item)
	{
		ChooseHero(run, item);
		run.Do("send " + HERO_INFO + " OnEmployButtonClick", "frames 10");
	}

	/// <summary>A new hero base's save data, as its class writes it, at column x.</summary>
	internal static FacilitySaveItem HeroBase(int x)
	{
		return new FacilitySaveItem(new FacilityBlockPos(x, 0), "{\"Ver\":1,\"Hp\":0,\"Lv\":0,\"Type\":14,\"Date\":\"0\",\"Make\":0,\"pUpgradeData\":{\"m_pHeroList\":[]},\"bUpgrade\":false,\"sBoostEndTime\":\"0\",\"bBoost\":false}");
	}

	/// <summary>What the server keeps for the player of the name.</summary>
	static LitJson.JsonData Player(GameRun run, string name)
	{
		LitJson.JsonData players = LitJson.JsonMapper.ToObject(File.ReadAllText(Path.Combine(run.Folder, "server.json")))["players"];
		foreach (string uid in players.Keys)
		{
			if (((string)players[uid]["player"]).Contains("\"sName\":\"" + name + "\"")) return players[uid];
		}
		return null;
	}

	static int Units(CharacterType type)
	{
		UnitInfo unit = GlobalVariable.Instance.GetEmployUnitData(type);
		return unit == null ? 0 : unit.GetCapacityNum();
	}

	[Fact]
	public void AWaitingHeroIsEmployedFromItsMenuAndTakesTheArmysOneHeroPlace()
	{
		string folder;
		using (GameRun run = new GameRun())
		{
			run.StartServer();
			run.Start();
			run.SignUp("Aria");
			run.EnterBase(HeroBase(12));
			EmployHero(run, "item000");
			Assert.Equal("MapEditor", Engine.LoadedScene);
			Assert.Equal(1, Units(CharacterType.HERO_MASTERKNIGHT));
			Assert.False(GameObject.Find(HERO_INFO).activeSelf);

			// Set now: its menu offers no employ button.
			ChooseHero(run, "item000");
			Assert.Contains("HeroStatus: \"Set\"", run.Show(HEROES + "item000"));
			Assert.Contains("EmployBtn (inactive)", run.Show(HERO_INFO));
			run.Do("send " + HERO_INFO + " OnCloseButtonClick", "frames 10");

			EmployHero(run, "item001");
			Assert.Equal(0, Units(CharacterType.HERO_MASTERKNIGHT));
			Assert.Equal(1, Units(CharacterType.HERO_BARUKYURIA));
			run.Do("frames 330");
			folder = run.Folder;
		}
		// The server keeps the army, and the next login keeps the hero in it.
		using (GameRun run = new GameRun(folder))
		{
			run.StartServer();
			run.Start();
			run.Do("frames 400");
			run.ToBase();
			Assert.Equal(1, Units(CharacterType.HERO_BARUKYURIA));
		}
	}

	const string INN = "UI/Camera/Anchor/UnitProductionMenu";

	static void Queue(GameRun run, string unit)
	{
		run.Do("send " + INN + " InuOnButtonClick " + INN + "/Units/Grid/" + unit, "frames 1");
	}

	[Fact]
	public void TheInnsQueueMakesOneEntryAfterAnotherShowsItsCountAndAFullInnRefuses()
	{
		using (GameRun run = HeroesTests.AtBase("sMana", HeroesTests.Amount(1500, 1500)))
		{
			HeroesTests.Open(run, "Inn", "EmployBtn");
			Queue(run, "unit000");
			Queue(run, "unit000");
			Queue(run, "unit001");
			Assert.Contains("EmployNum: \"3/20\"", run.Show(INN + "/Window"));

			// Two knights of 20 s, then the archer's 25 s from when they are done.
			HeroesTests.Later(run, System.TimeSpan.FromSeconds(45));
			Assert.Equal(2, Units(CharacterType.PC_KNIGHT));
			Assert.Equal(0, Units(CharacterType.PC_ARCHER));
			HeroesTests.Later(run, System.TimeSpan.FromSeconds(25));
			Assert.Equal(1, Units(CharacterType.PC_ARCHER));

			for (int i = 0; i < 20; i++) Queue(run, "unit000");
			Assert.Contains("EmployNum: \"20/20\"", run.Show(INN + "/Window"));
			Queue(run, "unit000");
			Assert.Contains("Message: \"Limit reached\"", run.Show(INN + "/Window"));
			Assert.Equal(1500 - 180 - 1000, GlobalVariable.Instance.GetManaValue().GetValue());
			Assert.Contains("Num: \"20\"", run.Show(INN + "/List/Grid/item000"));
		}
	}

	const string RENTAL = "UI/Camera/Anchor/RentalMenu";

	[Fact]
	public void BeforeABattleWithAnotherPlayerTheHeroesLentAreListedAndTheOneChosenFightsInIt()
	{
		using (GameRun run = new GameRun())
		{
			// Bea employs a hero, which her army, kept on the server, lends.
			run.StartServer();
			run.Device("bea");
			run.SignUp("Bea");
			run.EnterBase(HeroBase(12));
			EmployHero(run, "item000");
			run.Do("frames 330");

			run.Device("userdata");
			run.SignUp("Aria");
			GlobalVariable.Instance.GetGoldValue().SetValue(300);
			GlobalVariable.Instance.AddEmploymentUnit(CharacterType.PC_KNIGHT);
			run.EnterBase();
			run.Do("send MapEditorProcObj InuOnButtonClick UI/Camera/Anchor/Editor/TopMenuContainer/TopMenu/BattleBtn", "frames 30",
				"send MapEditorProcObj InuOnButtonClick UI/Camera/Anchor/Editor/TopMenuContainer/TopMenu/MultiPlayBtn", "frames 30");
			Assert.Equal(1, run.Count("apiendpoint/hero_rental_data"));
			string hero = run.Show(RENTAL + "/List/Grid/item000");
			Assert.Contains("Name: \"Bea\"", hero);
			Assert.Contains("Cost: \"" + CharacterManager.Instance.GetHeroLevelInfo(CharacterType.HERO_MASTERKNIGHT).GetHeroLevelItem(0).GetRentalMoney() + "\"", hero);

			run.Do("send " + RENTAL + " InuOnButtonClick " + RENTAL + "/List/Grid/item000", "frames 2",
				"send " + RENTAL + " OnOkButtonClick", "frames 300");
			Assert.Equal("Battle", Engine.LoadedScene);
			// Matching is asked with the lender's id, and the hero is Aria's to place.
			Assert.Equal((string)Player(run, "Bea")["pid"], GlobalVariable.Instance.GetRentalHeroInfo(0).GetUserID());
			CharaBtnIconBase icon = GameObject.Find("UI/Camera/Anchor/UnitMenu/Container/ScrollOffset/ScrollPanel/Grid/001").GetComponent<CharaBtnIconBase>();
			Assert.Equal(CharacterType.HERO_MASTERKNIGHT, icon.GetCharacterType());
			Assert.True(icon.IsRental());
		}
	}
}
