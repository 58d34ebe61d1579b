// Stand-in for the Unity engine: ForceMode of Rigidbody.AddForce.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }
}
