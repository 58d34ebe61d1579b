/// <summary>
/// Tokens a JSON reader reports: structure markers, property names, scalars and null.
/// </summary>
public enum JsonToken
{
    None,
    ObjectStart,
    PropertyName,
    ObjectEnd,
    ArrayStart,
    ArrayEnd,
    Int,
    Long,
    Double,
    String,
    Boolean,
    Null
}
