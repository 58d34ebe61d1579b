// Stand-in for the Unity engine: Collider2D, the base of the 2D physics shapes; holds its settings.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
    }
}
