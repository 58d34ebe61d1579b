using UnityEngine;

/// <summary>
/// Base of the effect parts a role's animation switches on and off by frame (TrailDefine): SetPlay(true)
/// starts the part, SetPlay(false) stops it.
/// </summary>
public abstract class EffectBaseRole : MonoBehaviour
{
    public abstract void SetPlay(bool play);
}
