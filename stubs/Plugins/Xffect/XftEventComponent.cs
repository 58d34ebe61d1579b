using UnityEngine;

// Stand-in for the Xffect effect library (nothing is drawn): a screen event of an effect (radial
// blur, glow, colour inversion, glitch) holding the shaders and masks it would draw with. It fires
// once StartTime has passed; ResetCustom arms it again.
namespace Xft
{
    public class XftEventComponent : MonoBehaviour
    {
        public float StartTime;
        public bool Fired { get; private set; }

        public Shader RadialBlurShader;
        public Shader RadialBlurTexAddShader;
        public Texture2D RadialBlurMask;
        public Shader GlowCompositeShader;
        public Shader GlowBlurShader;
        public Shader GlowDownSampleShader;
        public Shader GlowPerObjReplacementShader;
        public Shader GlowPerObjBlendShader;
        public Shader ColorInverseShader;
        public Shader GlitchShader;
        public Texture2D GlitchMask;

        private float elapsed;

        void Update()
        {
            elapsed += Time.deltaTime;
            if (!Fired && elapsed >= StartTime)
                Fired = true;
        }

        public void ResetCustom()
        {
            elapsed = 0f;
            Fired = false;
        }
    }
}
