/*
 * Checks three manager rules, each starting from a freshly reset engine. A touch moves through
 * Begin, Moved, Ended and None, one state per frame. A fade lasts its given time, and a
 * zero-length fade is already over. The crystal price of the time left grows with each begun step.
 */
using System;
using UnityEngine;
using Xunit;

// The rules that the game's core managers carry and that the screens rest on: the touch states,
// the fade's timing and the crystal price of time.
public class CoreClassRulesTests
{
	[Fact]
	public void InputManagerFollowsATouchFromBeginToEnd()
	{
		Engine.Reset();
		InputManager input = new GameObject("InputManager").AddComponent<InputManager>();

		Input.Touch(100f, 200f);
		Engine.Frame();
		Assert.Equal(InputManager.State.Begin, input.GetState());
		Assert.Equal(new Vector3(100f, 200f, 0f), input.GetTouchPos());
		Engine.Frame();
		Assert.Equal(InputManager.State.Moved, input.GetState());
		Input.Release();
		Engine.Frame();
		Assert.Equal(InputManager.State.Ended, input.GetState());
		// On the release frame the state is Ended, and IsTouch still reports true; both clear only
		// on the following frame.
		Assert.True(input.IsTouch());
		Engine.Frame();
		Assert.Equal(InputManager.State.None, input.GetState());
		Assert.False(input.IsTouch());
	}

	[Fact]
	public void FadeManagerFadesForItsTimeAndAZeroFadeEndsAtOnce()
	{
		Engine.Reset();
		FadeManager fade = FadeManager.Instance;
		fade.Initialize();

		fade.StartBlackFadeOut(0f);
		Assert.False(fade.IsFade());

		fade.StartBlackFadeIn(0.5f);
		Assert.True(fade.IsFade());
		// Ten frames are not enough to cover the half second, but twenty are.
		for (int i = 0; i < 10; i++) Engine.Frame();
		Assert.True(fade.IsFade());
		for (int i = 0; i < 10; i++) Engine.Frame();
		Assert.False(fade.IsFade());
	}

	[Fact]
	public void CrystalManagerPricesEachBegunStepOfTheTimeLeft()
	{
		Engine.Reset();
		CrystalManager crystal = new CrystalManager();
		crystal.Initalize();
		crystal.SetParam(5, 2);
		DateTime now = GlobalVariable.Instance.GetNowTime();

		// With SetParam(5, 2) the expected values fit 2 crystals per begun 5-minute step. A time
		// already past costs 0, 4 minutes begins one step and costs 2, and 6 minutes begins two
		// steps and costs 4.
		Assert.Equal(0, crystal.GetCrystalToCompTime(now.AddMinutes(-1)));
		Assert.Equal(2, crystal.GetCrystalToCompTime(now.AddMinutes(4)));
		Assert.Equal(4, crystal.GetCrystalToCompTime(now.AddMinutes(6)));
		// An amount already in crystals converts to itself.
		Assert.Equal(5, crystal.GetCrystal(5, AssetCostKind.Crystal));
	}
}
