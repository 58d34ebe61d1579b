// Stand-in for the Unity engine: UnityEngine.Rendering.RenderQueue, the named render-queue values.
namespace UnityEngine.Rendering
{
    public enum RenderQueue
    {
        Transparent = 3000
    }
}
