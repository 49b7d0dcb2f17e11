using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Determines what should happen when
	/// </summary>

	public enum Trigger
	{
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}

	/// <summary>
	/// Direction the animation should play in
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// The signed values let code multiply by the direction or check its sign; Toggle, 0, means
		/// neither.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	/// <summary>
	/// What to do with a disabled object
	/// </summary>

	public enum EnableCondition
	{
		DoNothing = 0,	// Do nothing, leave it uninteractable
		EnableThenPlay = 1,	// Enable the object and play the animation
	}

	/// <summary>
	/// What to do after the animation finishes playing
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// The values match Direction: -1 disables after Reverse and 1 after Forward, so the two
		/// can be compared numerically.
		/// </summary>
		DisableAfterReverse = -1,	// Disable when animation direction is reversed
		DoNotDisable = 0,	// Leave enabled
		DisableAfterForward = 1,	// Disable when animation direction is forward
	}
}
