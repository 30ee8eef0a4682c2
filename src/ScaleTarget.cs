/*
 * How Prop_InterfaceItem.AutoScale compares the screen with the base screen size: by the long
 * sides, by the short sides, or each axis on its own.
 */
public enum ScaleTarget
{
    MaxAxis,
    MinAxis,
    NonUniform
}
