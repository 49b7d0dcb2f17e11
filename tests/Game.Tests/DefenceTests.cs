using UnityEngine;
using Xunit;

// What hurts the units in a battle and what the magics do to them: a defence facility's shots,
// the typhoon's lift and the rolling's blows.
public class DefenceTests
{
	const string GRID = "UI/Camera/Anchor/UnitMenu/Container/ScrollOffset/ScrollPanel/Grid/";
	const string TOP = "UI/Camera/Anchor/Editor/TopMenuContainer/TopMenu/";


	/// <summary>A touch over the column of the map, at the height the units are dropped from.</summary>
	static string Column(int x)
	{
		return Camera.main.WorldToScreenPoint(MapManager.Instance.GetBlockPoint2WorldPos(x, 1)).x + " 242";
	}

	static int Hp(FacilityBaseClass facility)
	{
		return (int)LitJson.JsonMapper.ToObject(facility.ToJsonString())["Hp"];
	}

	[Fact]
	public void AnArrowTowerShootsTheKnightInItsZoneTillItFallsAndTheBattleIsLost()
	{
		using (GameRun run = new GameRun())
		{
			// Aria's base has blocks right of it and an arrow tower on the first of them.
			run.StartServer();
			run.Device("userdata");
			run.SignUp("Aria");
			run.EnterBase(GameRun.Facility(22, FacilityType.Block), GameRun.Facility(24, FacilityType.Block), GameRun.Facility(26, FacilityType.Block), GameRun.Facility(22, FacilityType.ArrowTower));
			run.Do("frames 330");
			// Brin, with one knight, finds her base.
			run.Device("brin");
			run.SignUp("Brin");
			GlobalVariable.Instance.GetGoldValue().SetValue(300);
			GlobalVariable.Instance.AddEmploymentUnit(CharacterType.PC_KNIGHT);
			run.EnterBase();
			run.Do("send MapEditorProcObj InuOnButtonClick " + TOP + "BattleBtn", "frames 30",
				"send MapEditorProcObj InuOnButtonClick " + TOP + "MultiPlayBtn", "frames 30",
				"send UI/Camera/Anchor/RentalMenu OnOkButtonClick", "frames 300");
			Assert.Equal("Battle", Engine.LoadedScene);

			// The knight walks into the tower's zone (its two blocks and one each side) and hits the
			// gold tank there.
			run.Do("touch " + Column(25), "frames 2", "release", "frames 2");
			CharaBaseClass knight = CharacterManager.Instance.GetChara(CharacterType.All, 0);
			FacilityBaseClass tank = MapManager.Instance.GetFacilityData(FacilityType.GoldTank);
			for (int f = 0; !knight.IsDead() && f < 3000; f++) run.Do("frames 1");
			Assert.True(knight.IsDead());
			// An arrow of 12 a second: its 100 HP last nine arrows, as long as nine of its blows.
			int blow = CharacterManager.Instance.GetCharaLevelInfo(CharacterType.PC_KNIGHT).GetItem(0).GetAttackPoint();
			Assert.Equal(tank.GetMaxHitPoint() - 9 * blow, Hp(tank));
			Assert.False(MapManager.Instance.GetFacilityData(FacilityType.ArrowTower).IsDead());

			// No unit is left: the battle ends before its time, lost.
			run.Do("frames 120");
			Assert.True(GameRun.Battle().IsResult());
			Assert.Contains("ResultLabel: \"Lose\"", run.Show("UI/Camera/Anchor/Result"));
		}
	}

	[Fact]
	public void TheUnitsTheTyphoonLiftsFallLandAndGoOn()
	{
		using (GameRun run = new GameRun())
		{
			BattleTests.ToBattle(run, g => g.GetMagicData(MagicType.Typhoon).AddCapacityNum(1));
			run.Do("touch " + GameRun.At(909, 242), "frames 2", "release", "frames 2");
			// The knight reaches the mana tank and hits it; the typhoon is cast over it there.
			CharaBaseClass knight = CharacterManager.Instance.GetChara(CharacterType.All, 0);
			FacilityBaseClass tank = MapManager.Instance.GetFacilityData(FacilityType.ManaTank);
			for (int f = 0; Hp(tank) == tank.GetMaxHitPoint() && f < 1000; f++) run.Do("frames 1");
			run.Do("send UI/Camera/Anchor/UnitMenu InuOnButtonClick " + GRID + "001", "frames 2",
				"touch " + Column(knight.GetBlockPos().x), "frames 2", "release", "frames 2");
			Assert.True(knight.IsFlying());

			// The typhoon ends; the knight has landed and goes on hitting the mana tank.
			run.Do("frames 300");
			Assert.False(knight.IsFlying());
			int hp = Hp(tank);
			run.Do("frames 60");
			Assert.True(Hp(tank) < hp);
		}
	}

	[Fact]
	public void TheRollingHitsEachFacilityOfTheOtherSideItRollsOverOnceAndEndsAtItsTime()
	{
		using (GameRun run = new GameRun())
		{
			BattleTests.ToBattle(run, g => g.GetMagicData(MagicType.Rolling).AddCapacityNum(1));
			run.Do("touch " + GameRun.At(909, 242), "frames 2", "release", "frames 2");
			int cast = MagicManager.Instance.GetMagicExecDataNum();
			// Cast at the right end, it rolls towards the middle of the map over the gold tank and
			// the fortress (the knight hits the mana tank).
			run.Do("send UI/Camera/Anchor/UnitMenu InuOnButtonClick " + GRID + "001", "frames 2",
				"touch " + Column(29), "frames 2", "release", "frames 1");
			Assert.Equal(cast + 1, MagicManager.Instance.GetMagicExecDataNum());

			// Four seconds at level 0, and the power of its level dealt once to each.
			run.Do("frames 119");
			Assert.Equal(cast + 1, MagicManager.Instance.GetMagicExecDataNum());
			run.Do("frames 1");
			Assert.Equal(cast, MagicManager.Instance.GetMagicExecDataNum());
			int power = MagicManager.Instance.GetMagicTypeInfo(MagicType.Rolling).GetMagicTypeLevelInfo(0).GetPower();
			FacilityBaseClass tank = MapManager.Instance.GetFacilityData(FacilityType.GoldTank);
			FacilityBaseClass fortress = MapManager.Instance.GetFacilityData(FacilityType.Fortress);
			Assert.Equal(tank.GetMaxHitPoint() - power, Hp(tank));
			Assert.Equal(fortress.GetMaxHitPoint() - power, Hp(fortress));
		}
	}
}
