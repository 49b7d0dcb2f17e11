using System.IO;
using System;
using LitJson;
using UnityEngine;
using Xunit;

// The operation menu's buttons as the facility's mode gives them, magics made at the magic labo
// and researched at the labo, as a player reaches them from the base.
public class MagicTests
{
	const string OPERATION = "UI/Camera/Anchor/Editor/OparationContainer/Oparation/";
	const string MAGIC = "UI/Camera/Anchor/MagicProductionMenu";
	const string RESEARCH = "UI/Camera/Anchor/LaboAdvancedMenu";

	/// <summary>A player at the base with a magic labo, a labo and a hero base on blocks, and the
	/// mana and gold given.</summary>
	static GameRun AtBase(int mana, int gold)
	{
		GameRun run = GameRun.WithServerData(server =>
		{
			foreach (string uid in server["players"].Keys)
			{
				JsonData save = LitJson.JsonMapper.ToObject((string)server["players"][uid]["player"]);
				foreach (string f in new[] { "8,Block,", "22,Block,", "8,MagicLabo,", "12,HeroBase,\"pUpgradeData\":{\"m_pHeroList\":[]},\"sBoostEndTime\":\"0\",",
					"22,Training,\"iCharaType\":" + (int)CharacterType.CHR_NONE + ",\"sCharaCompleteDate\":\"0\"," })
				{
					string[] p = f.Split(',', 3);
					JsonData item = new JsonData();
					item["m_iX"] = int.Parse(p[0]);
					item["m_iY"] = 0;
					item["m_sData"] = "{" + p[2] + "\"Ver\":1,\"Hp\":0,\"Lv\":0,\"Type\":" + (int)Enum.Parse(typeof(FacilityType), p[1]) + ",\"Date\":\"0\",\"Make\":0}";
					save["pFactoryData"].Add(item);
				}
				save["sMana"]["m_iValue"] = mana;
				save["sGold"]["m_iValue"] = gold;
				save["sGold"]["m_iMaxValue"] = 20000;
				server["players"][uid]["player"] = save.ToJson();
			}
		});
		run.Do("send TitleManager OnStartButtonClick", "frames 300");
		return run;
	}

	static bool Shown(GameRun run, string button) { return !run.Show(OPERATION + button).StartsWith(button + " (inactive)"); }

	static int Magics(MagicType type) { return GlobalVariable.Instance.GetMagicData(type).GetCapacityNum(); }

	[Fact]
	public void TheOperationMenuShowsTheButtonsOfTheFacilitysMode()
	{
		using (GameRun run = AtBase(500, 12000))
		{
			// The hero base offers its upgrade of heroes and its boost.
			run.Do("send MapEditorProcObj TouchSelectObject MapManager/HeroBase", "frames 5");
			Assert.True(Shown(run, "HeroUpBtn") && Shown(run, "BoostBtn"));
			Assert.False(Shown(run, "LaboBtn"));
			run.Do("send MapEditorProcObj InuOnButtonClick " + OPERATION + "OnBtn", "frames 10");

			// A labo in research offers its cancel and finish-now, and no more research.
			HeroesTests.Open(run, "Training", "LaboBtn");
			run.Do("send UI/Camera/Anchor/LaboMenu InuOnButtonClick UI/Camera/Anchor/LaboMenu/Offense/ScrollOffset/ScrollPanel/Grid/item000", "frames 10",
				"send " + RESEARCH + " InuOnButtonClick " + RESEARCH + "/Research/ResearchBtn", "frames 10");
			run.Do("send MapEditorProcObj TouchSelectObject MapManager/Training", "frames 5");
			Assert.True(Shown(run, "NoBtn") && Shown(run, "CrystalBtn"));
			Assert.False(Shown(run, "LaboBtn") || Shown(run, "UpgradeBtn"));
		}
	}

	[Fact]
	public void TheMagicLaboMakesQueuedMagicsEachInItsTimeForItsManaAndRefusesShortOfMana()
	{
		using (GameRun run = AtBase(250, 0))
		{
			HeroesTests.Open(run, "MagicLabo", "MagicBtn");
			Assert.Contains("Cost: \"100\"", run.Show(MAGIC + "/List/Grid/item000"));
			run.Do("send " + MAGIC + " InuOnButtonClick " + MAGIC + "/List/Grid/item000", "frames 1",
				"send " + MAGIC + " InuOnButtonClick " + MAGIC + "/List/Grid/item000", "frames 5");
			Assert.Equal(50, GlobalVariable.Instance.GetManaValue().GetValue());
			Assert.Contains("Queue: \"2\"", run.Show(MAGIC + "/List/Grid/item000"));
			run.Do("send " + MAGIC + " InuOnButtonClick " + MAGIC + "/List/Grid/item000", "frames 5");
			Assert.Contains("Message: \"Not enough resources.\"", run.Show(MAGIC + "/Window"));
			Assert.Equal(50, GlobalVariable.Instance.GetManaValue().GetValue());

			// An explosion takes five minutes, the second from when the first is done.
			HeroesTests.Later(run, TimeSpan.FromMinutes(6));
			Assert.Equal(1, Magics(MagicType.Explosion));
			HeroesTests.Later(run, TimeSpan.FromMinutes(3));
			Assert.Equal(1, Magics(MagicType.Explosion));
			HeroesTests.Later(run, TimeSpan.FromMinutes(2));
			Assert.Equal(2, Magics(MagicType.Explosion));
			run.Do("send " + MAGIC + " OnCloseButtonClick", "frames 10");
			Assert.Equal(0, ((MagicLaboClass)MapManager.Instance.GetFacilityData(FacilityType.MagicLabo)).GetMagicProduceData().GetProductionUnitNum());
		}
	}

	[Fact]
	public void AMagicMadeAtLoginIsCountedOnceAfterTheNextRestart()
	{
		GameRun run = AtBase(100, 12000);
		HeroesTests.Open(run, "MagicLabo", "MagicBtn");
		run.Do("send " + MAGIC + " InuOnButtonClick " + MAGIC + "/List/Grid/item000", "frames 5", "send " + MAGIC + " OnCloseButtonClick", "frames 330");
		run.Dispose();
		run = LaterTutorialTests.Restart(run.Folder);
		// The magic is made and synced while the labo is picked up (off the map) with its menu open:
		// the server keeps the labo.
		HeroesTests.Open(run, "Training", "LaboBtn");
		HeroesTests.Later(run, TimeSpan.FromMinutes(6));
		Assert.Equal(1, Magics(MagicType.Explosion));
		run.Do("frames 330");
		Assert.Contains("\\\\\\\"Type\\\\\\\":" + (int)FacilityType.Training + ",", File.ReadAllText(Path.Combine(run.Folder, "server.json")));
		// Then the save data with a research started.
		run.Do("send UI/Camera/Anchor/LaboMenu InuOnButtonClick UI/Camera/Anchor/LaboMenu/Defense/ScrollOffset/ScrollPanel/Grid/item000", "frames 10",
			"send " + RESEARCH + " InuOnButtonClick " + RESEARCH + "/Research/ResearchBtn", "frames 330");
		run.Dispose();
		using (run = LaterTutorialTests.Restart(run.Folder))
		{
			HeroesTests.Later(run, TimeSpan.FromMinutes(6));
			Assert.Equal(1, Magics(MagicType.Explosion));
		}
	}

	[Fact]
	public void TheLaboResearchesAMagicForItsNextLevelsGoldAndTime()
	{
		using (GameRun run = AtBase(0, 12000))
		{
			HeroesTests.Open(run, "Training", "LaboBtn");
			run.Do("send UI/Camera/Anchor/LaboMenu InuOnButtonClick UI/Camera/Anchor/LaboMenu/Defense/ScrollOffset/ScrollPanel/Grid/item000", "frames 10");
			string research = run.Show(RESEARCH);
			Assert.Contains("Cost: \"10000\"", research);
			Assert.Contains("Time: \"4h\"", research);

			run.Do("send " + RESEARCH + " InuOnButtonClick " + RESEARCH + "/Research/ResearchBtn", "frames 10");
			Assert.Equal(2000, GlobalVariable.Instance.GetGoldValue().GetValue());
			HeroesTests.Later(run, TimeSpan.FromHours(4.1));
			Assert.Equal(1, MagicManager.Instance.GetMagicLevel(MagicType.Explosion));
		}
	}
}
