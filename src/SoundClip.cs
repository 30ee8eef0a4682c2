/*
 * The game's sounds, one for each AudioSource of SoundManager.
 */
public enum SoundClip
{
    BlockInPlace,
    Guide,
    MenuClick,
    Victory,
    Walk,
    Fart
}
