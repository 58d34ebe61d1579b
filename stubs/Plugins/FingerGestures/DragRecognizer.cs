using UnityEngine;

// Stand-in for the FingerGestures input library: sends "OnDrag" with phase Started once a press has
// moved more than MoveTolerance pixels, Updated on each later move and Ended on release.
public class DragRecognizer : GestureRecognizer
{
    public float MoveTolerance = 5f;

    private Vector2 start;
    private bool dragging;

    protected override void OnPress(Vector2 position)
    {
        start = position;
        dragging = false;
    }

    protected override void OnMove(Vector2 position, Vector2 delta)
    {
        if (!dragging)
        {
            if ((position - start).magnitude <= MoveTolerance)
                return;
            dragging = true;
            Send(ContinuousGesturePhase.Started, position, position - start);
            return;
        }
        Send(ContinuousGesturePhase.Updated, position, delta);
    }

    protected override void OnRelease(Vector2 position)
    {
        if (!dragging)
            return;
        dragging = false;
        Send(ContinuousGesturePhase.Ended, position, Vector2.zero);
    }

    private void Send(ContinuousGesturePhase phase, Vector2 position, Vector2 delta)
    {
        DragGesture gesture = new DragGesture();
        gesture.StartPosition = start;
        gesture.Position = position;
        gesture.Phase = phase;
        gesture.DeltaMove = delta;
        Raise("OnDrag", gesture);
    }
}
