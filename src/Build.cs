/*
 * The build variant Builds finds from the scene's marker objects.
 */
public enum Build
{
    iPhoneLite,
    GooglePlayLite,
    AmazonLite,
    BarnesNobleLite,
    Default
}
