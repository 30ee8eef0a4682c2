/*
 * Where Prop_InterfaceItem.Position takes its y from: the top edge, centre or bottom edge of the
 * screen, or of the vertical target item.
 */
public enum VerAlignment
{
    Top,
    Middle,
    Bottom
}
