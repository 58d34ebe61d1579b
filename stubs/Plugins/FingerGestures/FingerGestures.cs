// Stand-in for the FingerGestures input library: the names it shares between its recognizers.
public static class FingerGestures
{
    public enum SwipeDirection
    {
        None,
        Right,
        Left,
        Up,
        Down,
        UpperLeftDiagonal,
        UpperRightDiagonal,
        LowerRightDiagonal,
        LowerLeftDiagonal,
    }
}
