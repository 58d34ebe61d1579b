// Stand-in for the Unity engine: TrailRenderer, holds its width and time settings.
namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
        public float time = 5f;
        public float startWidth = 1f;
        public float endWidth = 1f;
    }
}
