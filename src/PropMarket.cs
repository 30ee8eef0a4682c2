/*
 * The store a build is for (PropRunTime.market). Google Play is 0, so an unset PropRunTime takes
 * the Google Play paths; AmazonMobile switches purchases, ads and analytics to Amazon's.
 */
public enum PropMarket
{
    GooglePlayMobile = 0,
    AmazonMobile = 1
}
