/// <summary>
/// Nine positions, each pairing left, right or center with up, down or center.
/// </summary>
public enum Orientation
{
    LeftDown,
    LeftUp,
    LeftCenter,
    RightUp,
    RightDown,
    RightCenter,
    CenterUp,
    CenterDown,
    Center
}
