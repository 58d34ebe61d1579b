using UnityEngine;

// Stand-in for the FingerGestures input library: a quick stroke; Move is its screen offset.
public class SwipeGesture : Gesture
{
    public Vector2 Move;
}
