using UnityEngine;

// Stand-in for the FingerGestures input library: sends "OnTap" when a press is released within
// MoveTolerance pixels of where it began and within MaxDuration seconds.
public class TapRecognizer : GestureRecognizer
{
    public float MoveTolerance = 10f;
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
        if ((position - start).magnitude > MoveTolerance || Time.realtimeSinceStartup - startTime > MaxDuration)
            return;
        TapGesture gesture = new TapGesture();
        gesture.StartPosition = start;
        gesture.Position = position;
        Raise("OnTap", gesture);
    }
}
