
/// <summary>
/// Ids of timed elements; ValueType.时 is the element that counts the hours/seconds down in the
/// level-win sequence.
/// </summary>
public class RedPoint
{
    public class ValueType
    {
        public const int 时 = 1;
    }
}
