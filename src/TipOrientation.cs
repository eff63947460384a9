/// <summary>
/// The edge of its target that a tooltip is placed against.
/// </summary>
public enum TipOrientation
{
    TopEdge,
    DownEdge,
    LeftEdge,
    RightEdge
}
