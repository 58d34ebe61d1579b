// Stand-in for the Unity engine: Projector, holds its material and frustum settings; projects nothing.
namespace UnityEngine
{
    public class Projector : Behaviour
    {
        public Material material;
        public float nearClipPlane = 0.1f;
        public float farClipPlane = 100f;
        public float fieldOfView = 30f;
        public float aspectRatio = 1f;
        public bool orthographic;
        public float orthographicSize = 2f;
        public int ignoreLayers;
    }
}
