using UnityEngine;

// Stand-in for the Xffect effect library (nothing is drawn): an effect made of the EffectLayers
// under it; StopEmit and Reset act on every layer.
namespace Xft
{
    public class XffectComponent : MonoBehaviour
    {
        public void StopEmit()
        {
            foreach (EffectLayer layer in GetComponentsInChildren<EffectLayer>(true))
                layer.StopEmit();
        }

        public void Reset()
        {
            foreach (EffectLayer layer in GetComponentsInChildren<EffectLayer>(true))
                layer.Reset();
        }
    }
}
