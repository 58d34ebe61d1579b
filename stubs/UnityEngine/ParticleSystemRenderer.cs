// Stand-in for the Unity engine: ParticleSystemRenderer, holds its mode and mesh.
namespace UnityEngine
{
    public enum ParticleSystemRenderMode { Billboard = 0, Stretch = 1, HorizontalBillboard = 2, VerticalBillboard = 3, Mesh = 4 }

    public class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderMode renderMode;
        public Mesh mesh;
        public float maxParticleSize = 0.5f;
        public float lengthScale = 2f;
        public float velocityScale;
    }
}
