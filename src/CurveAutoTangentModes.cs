/// <summary>
/// Curve tangent modes; Count is 6, the number of modes before it.
/// </summary>
public enum CurveAutoTangentModes
{
    None = 0,
    Smooth,
    Flatten,
    RightLinear,
    LeftLinear,
    BothLinear,
    Count
}
