/// <summary>
/// The easing of a tween (AnimData.GetInterp).
/// </summary>
public enum InterpType
{
    Default,
    InBack,
    OutBack,
    InOutBack,
    InCubic,
    OutCubic,
    InoutCubic,
    InSine,
    OutSine,
    OutQuad,
}
