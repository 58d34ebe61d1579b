using UnityEngine;

// Stand-in for the Xffect effect library (nothing is drawn): one emitter layer of an effect. It
// counts the time it has emitted for; StopEmit stops it and Reset starts it over.
namespace Xft
{
    public class EffectLayer : MonoBehaviour
    {
        public bool Emitting = true;
        public float ElapsedTime;

        void Update()
        {
            if (Emitting)
                ElapsedTime += Time.deltaTime;
        }

        public void StopEmit()
        {
            Emitting = false;
        }

        public void Reset()
        {
            ElapsedTime = 0f;
            Emitting = true;
        }
    }
}
