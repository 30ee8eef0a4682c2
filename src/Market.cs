/*
 * The store Markets finds from the scene's marker objects.
 */
public enum Market
{
    AppleMobile,
    AppleMacStore,
    GooglePlay,
    BarnesNoble,
    Amazon,
    Ouya,
    Steam
}
