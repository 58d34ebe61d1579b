using UnityEngine;

// Stand-in for the FingerGestures input library: sends "OnSwipe" when a press travels at least
// MinDistance pixels and is released within MaxDuration seconds.
public class SwipeRecognizer : GestureRecognizer
{
    public float MinDistance = 50f;
    public float MaxDuration = 0.5f;

    private Vector2 start;
    private float startTime;

    protected override void OnPress(Vector2 position)
    {
        start = position;
        startTime = Time.realtimeSinceStartup;
    }

    protected override void OnMove(Vector2 position, Vector2 delta)
    {
    }

    protected override void OnRelease(Vector2 position)
    {
        Vector2 move = position - start;
        if (move.magnitude < MinDistance || Time.realtimeSinceStartup - startTime > MaxDuration)
            return;
        SwipeGesture gesture = new SwipeGesture();
        gesture.StartPosition = start;
        gesture.Position = position;
        gesture.Move = move;
        Raise("OnSwipe", gesture);
    }
}
