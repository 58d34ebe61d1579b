// Stand-in for the Unity engine: Projector, holds its material; projects nothing.
namespace UnityEngine
{
    public class Projector : Behaviour
    {
        public Material material;
    }
}
