/*
 * A sequencer event that plays a legacy animation clip by name on the affected object's Animation
 * component, using the chosen wrap mode and speed. When the event stops, it stops that component.
 */
using UnityEngine;
using WellFired;
using PackTool;

[USequencerFriendlyName("Play AnimationEx (Legacy)")]
[USequencerEvent("Animation (Legacy)/Play AnimationEx")]
public class USPlayAnimEventEx : USEventBase
{
    [Pack]
    public AnimationClip animationClip;
    public WrapMode wrapMode;
    public float playbackSpeed = 1.0f;

    public override void ProcessEvent( float deltaTime )
    {
    }

    public override void FireEvent()
    {
        if( !animationClip )
            return;

        var animation = AffectedObject.GetComponent<Animation>();
        if( !animation )
            return;

        animation.wrapMode = wrapMode;
        animation.Play( animationClip.name );
        // The speed is set after Play, on the state found under the same name. If no state is
        // found, the speed stays at its default.
        var animationState = animation[animationClip.name];
        if( !animationState )
            return;
        animationState.speed = playbackSpeed;
    }

    public override void StopEvent()
    {
        if( !AffectedObject )
            return ;
        var animation = AffectedObject.GetComponent<Animation>();
        if( animation )
            animation.Stop();
    }
}
