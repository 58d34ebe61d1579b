/// <summary>
/// Five markers for where a value sits: array, object, property or value.
/// </summary>
internal enum Condition
{
    InArray,
    InObject,
    NotAProperty,
    Property,
    Value
}
