/// <summary>
/// Line: straight from start to end. Bezier2: a quadratic curve bent by the first control point.
/// </summary>
public enum PathType
{
    Line,
    Bezier2,
}
