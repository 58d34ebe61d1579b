// Replacement for the NGUI library, written from the game's calls: RealTime, the clock the UI runs
// on: the engine's unscaled time, so that menus keep moving while the game is paused.
using UnityEngine;

public static class RealTime
{
	public static float time { get { return Time.unscaledTime; } }
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
