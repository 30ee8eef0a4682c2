/*
 * The point of an interface item that its position refers to, following the 3x3 grid row by row.
 */
public enum AnchorPoint
{
    TopLeft,
    TopMiddle,
    TopRight,
    MiddleLeft,
    MiddleMiddle,
    MiddleRight,
    BottomLeft,
    BottomMiddle,
    BottomRight
}
