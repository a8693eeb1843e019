/// <summary>
/// A side of a grid cell that a line enters or leaves by. Middle means the line starts or ends
/// inside the cell; the four diagonal values only describe a move to a diagonal neighbour.
/// </summary>
public enum LineDirection
{
    None,
    Up,
    Down,
    Left,
    Right,
    Middle,
    RightUp,
    RightDown,
    LeftUp,
    LeftDown
}
