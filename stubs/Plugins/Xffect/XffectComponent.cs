using UnityEngine;

// Stand-in for the Xffect effect library (nothing is drawn): an effect made of the EffectLayers under
// it. Nothing is emitted, so stopping and starting over change nothing.
namespace Xft
{
    public class XffectComponent : MonoBehaviour
    {
        public void StopEmit() { }

        public void Reset() { }
    }
}
