/*
 * Where Prop_InterfaceItem.Position takes its x from: the left edge, centre or right edge of the
 * screen, or of the horizontal target item.
 */
public enum HorAlignment
{
    Left,
    Middle,
    Right
}
