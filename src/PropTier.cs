/*
 * The tier of a build (PropRunTime.tier): the full game or a lite one.
 */
public enum PropTier
{
    Full,
    Lite
}
