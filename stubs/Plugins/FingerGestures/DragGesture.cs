using UnityEngine;

// Stand-in for the FingerGestures input library: a press moved over frames; DeltaMove is the move
// since the last report.
public class DragGesture : Gesture
{
    public ContinuousGesturePhase Phase;
    public Vector2 DeltaMove;
}
