/// <summary>
/// An empty class with only a default constructor; it holds no state.
/// </summary>
public class RingNewHistory
{
    public RingNewHistory()
    {
    }
}
