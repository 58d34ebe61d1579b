// Stand-in for the FingerGestures input library: the phase of a gesture that lasts over frames.
public enum ContinuousGesturePhase
{
    None,
    Started,
    Updated,
    Ended,
}
