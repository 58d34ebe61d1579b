// Stand-in for the Unity engine: RuntimeAnimatorController, the state machine asset of an Animator;
// here it holds its clips, whose lengths give the states' lengths.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }
}
