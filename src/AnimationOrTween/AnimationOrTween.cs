using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// What should happen to the generic object if he is disabled after an animation.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// DisableAfterForward and DisableAfterReverse share the values of Direction.Forward (1)
		/// and Direction.Reverse (-1).
		/// </summary>
		DoNotDisable = 0,
		DisableAfterForward = 1,
		DisableAfterReverse = -1,
	}

	/// <summary>
	/// When should the object enable and start playing the animations.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
	}

	/// <summary>
	/// What should this script listen to in order to get triggered.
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
	/// Direction on which the animation is playing.
	/// </summary>

	public enum Direction
	{
		Reverse = -1,
		/// <summary>
		/// Toggle is 0, between Reverse (-1) and Forward (1).
		/// </summary>
		Toggle = 0,
		Forward = 1,
	}

}// namespace AnimationOrTween
