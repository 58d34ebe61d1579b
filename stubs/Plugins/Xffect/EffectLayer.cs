using UnityEngine;

// Stand-in for the Xffect effect library (nothing is drawn): one emitter layer of an effect. Nothing is
// emitted, so starting over changes nothing.
namespace Xft
{
    public class EffectLayer : MonoBehaviour
    {
        public void Reset() { }
    }
}
