// Stand-in for the Unity engine: ParticleSystemRenderer, holds its mesh.
namespace UnityEngine
{
    public class ParticleSystemRenderer : Renderer
    {
        public Mesh mesh;
    }
}
