using UnityEngine;

// Stand-in for the Xffect effect library (nothing is drawn): a screen event of an effect (radial
// blur, glow, colour inversion, glitch) holding the shaders and masks it would draw with. Nothing is
// drawn, so arming it again changes nothing.
namespace Xft
{
    public class XftEventComponent : MonoBehaviour
    {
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

        public void ResetCustom() { }
    }
}
