/*
 * Horizontal placement of each line of a Prop_InterfaceText inside its size.
 */
public enum Prop_HorizontalJustification
{
    Left,
    Center,
    Right
}
