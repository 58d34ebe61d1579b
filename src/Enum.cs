using UnityEngine;

public enum GameQualityModes
{
    FastRunMode,
    HighQualityMode
}

/// <summary>
/// Light terminando event.
/// </summary>
public delegate void Light2DEvent(Light2D lightObject,GameObject objectInLight);
	
/// <summary>
/// Light event listener.
/// </summary>
public enum LightEventListenerType
{
	/// <summary>
	/// Light2D listener phases: enter, each frame inside, leave.
	/// </summary>
	OnEnter,
	OnStay,
	OnExit
}
