// Stand-in for the FingerGestures input library: a press released close to where it began.
public class TapGesture : Gesture
{
}
