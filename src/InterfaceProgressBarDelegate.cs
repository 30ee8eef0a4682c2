/*
 * Callback of a progress bar whose value changed; the sender is the bar.
 */
public delegate void InterfaceProgressBarDelegate<T>(T sender);
