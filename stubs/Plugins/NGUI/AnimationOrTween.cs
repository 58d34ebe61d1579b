// Replacement for the NGUI library, written from the game's calls: the AnimationOrTween enums shared by
// the tweens and UIPlayTween (play direction, what triggers a play, what happens around it).
namespace AnimationOrTween
{
	public enum Trigger { OnClick, OnHover, OnPress, OnHoverTrue, OnHoverFalse, OnPressTrue, OnPressFalse, OnActivate, OnActivateTrue, OnActivateFalse, OnDoubleClick, OnSelect, OnSelectTrue, OnSelectFalse }

	public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }

	public enum EnableCondition { DoNothing = 0, EnableThenPlay, IgnoreDisabledState }

	public enum DisableCondition { DisableAfterReverse = -1, DoNotDisable = 0, DisableAfterForward = 1 }
}
