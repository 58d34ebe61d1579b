// Stand-in for the Unity engine: Collider2D, the base of the 2D physics shapes (no 2D physics here).
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
    }
}
