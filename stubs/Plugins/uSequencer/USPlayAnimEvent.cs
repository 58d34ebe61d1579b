using UnityEngine;

// Stand-in for WellFired uSequencer: an event that plays animationClip on the affected object's
// Animation when it fires and stops it when the sequence stops.
namespace WellFired
{
    public class USPlayAnimEvent : USEventBase
    {
        public AnimationClip animationClip;

        public override void FireEvent()
        {
            if (!animationClip || !AffectedObject)
                return;
            Animation animation = AffectedObject.GetComponent<Animation>();
            if (!animation)
                return;
            animation.Play(animationClip.name);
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
