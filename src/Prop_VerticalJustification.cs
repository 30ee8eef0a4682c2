/*
 * Vertical placement of the lines of a Prop_InterfaceText inside its size.
 */
public enum Prop_VerticalJustification
{
    Top,
    Center,
    Bottom
}
