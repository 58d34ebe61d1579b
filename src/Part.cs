/// <summary>
/// Plain value type pairing two values of any types in public, mutable fields.
/// </summary>
public struct Part<T1, T2>
{
    public T1 first;
    public T2 second;

    public Part(T1 f, T2 s)
    {
        first = f;
        second = s;
    }
}
