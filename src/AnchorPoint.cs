/*
 * The point of an interface item that its position refers to. TopLeft must be 0, since the code
 * also tests (int)AnchorPoint == 0; the rest follow the 3x3 grid row by row.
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
