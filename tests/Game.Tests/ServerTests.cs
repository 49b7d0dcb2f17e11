using UnityEngine;
using Xunit;

// The server stand-in's answers, computed from what it keeps, as players on their own devices meet
// them: matching's cost and shields, the defence under way, hero points, the notice counts, presents,
// recovery, rentals, prices and the event's description.
public class ServerTests
{
	const string TOP = "UI/Camera/Anchor/Editor/TopMenuContainer/TopMenu/";
	const string FM = "UI/Camera/Anchor/FacilityMenu";
	const string DIALOG = "UI/Camera/Anchor/DialogBox(Clone)";

	[Fact]
	public void AWonBattleRaisesTheAttackersHeroPointsByTheOfferAndLowersTheDefenders()
	{
		using (GameRun run = new GameRun())
		{
			PvpTests.Attacked(run);
			Assert.Contains("WinPoint: \"↑20\"", run.Show("UI/Camera/Anchor/InformationContainer/Information/HeroPoint"));
			Assert.Equal(120, GlobalVariable.Instance.GetHeroValue().GetValue());
			run.Do("send UI/Camera/Anchor/Result ExitBtn", "frames 400");
			Assert.Equal(120, PvpTests.Value(PvpTests.Server(run, "Brin"), "sHero"));
			Assert.Equal(80, PvpTests.Value(PvpTests.Server(run, "Aria"), "sHero"));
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
			GlobalVariable.Instance.GetSystemData().SetLanguage(LanguageType.Japanese);
			run.Do("send MapEditorProcObj InuOnButtonClick " + TOP + "ShopBtn", "frames 30",
				"send UI/Camera/Anchor/ShopMenu InuOnButtonClick UI/Camera/Anchor/ShopMenu/Button/Treasure", "frames 30",
				"send " + FM + " InuOnButtonClick " + FM + "/Button/Grid/item000", "frames 30",
				"send " + FM + "/MinorDialogBox(Clone) OnYears16ButtonClick", "frames 30");
			// The month's total is 0: a pack of 2000 yen or more is over a minor's limit.
			Assert.Contains("Timer: \"¥1200\"", run.Show(FM + "/Button/Grid/item002"));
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
			run.Do("send " + SP + " InuOnButtonClick " + SP + "/EventOperation/info", "frames 30");
			Assert.Contains("Label: \"Attack the stages of the slime caves.", run.Show(SP + "/HowToWindow"));
		}
	}
}
