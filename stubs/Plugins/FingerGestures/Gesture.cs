using UnityEngine;

// Stand-in for the FingerGestures input library: what every recognized gesture carries (screen
// positions where it started and where the finger is now).
public abstract class Gesture
{
    public Vector2 StartPosition;
    public Vector2 Position;
}
