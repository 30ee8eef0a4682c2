/*
 * State of a sprite-based control. The value of each state is also the frame the control shows
 * (atlas slots 0 to 3); Unknown lies outside them, so the first state set always counts as a change.
 */
public enum Prop_GuiControlState
{
    Unknown = -1,
    Normal = 0,
    Over = 1,
    Active = 2,
    Disabled = 3
}
