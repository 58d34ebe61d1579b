using UnityEngine;

// Stand-in for WellFired uSequencer: an event that plays animationClip on the affected object's
// Animation when it fires and stops it when the sequence stops.
namespace WellFired
{
    public class USPlayAnimEvent : USEventBase
    {
        public AnimationClip animationClip;
        public WrapMode wrapMode;
        public float playbackSpeed = 1.0f;

        public override void FireEvent()
        {
            if (!animationClip || !AffectedObject)
                return;
            Animation animation = AffectedObject.GetComponent<Animation>();
            if (!animation)
                return;
            animation.wrapMode = wrapMode;
            animation.Play(animationClip.name);
            AnimationState state = animation[animationClip.name];
            if (state != null)
                state.speed = playbackSpeed;
        }

        public override void ProcessEvent(float runningTime)
        {
        }

        public override void StopEvent()
        {
            if (!AffectedObject)
                return;
            Animation animation = AffectedObject.GetComponent<Animation>();
            if (animation)
                animation.Stop();
        }
    }
}
