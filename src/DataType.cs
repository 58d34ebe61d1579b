/// <summary>
/// The type of a parameter edited in the scene logic editor (GUIEditor.Enum2Type.ParamValue).
/// </summary>
public enum DataType
{
    String,
    Bool,
    Int,
    Float,
}
