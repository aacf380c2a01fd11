/// <summary>
/// Compile-time constants for SDK identifiers and keys. Because they are const, their values are
/// copied into the code that reads them, so changing one means rebuilding that code.
/// </summary>
public class OWSDKConfig
{
	public const string OWSDKVersion = "v1.1.8";

	public const string FacebookAppID = "YOUR_FACEBOOK_APP_ID";
	public const string FacebookDisplayName = "myomamori";

	public const string TwitterConsumerKey = "YOUR_TWITTER_CONSUMER_KEY";
	public const string TwitterConsumerSecret = "YOUR_TWITTER_CONSUMER_SECRET";

	public const string IronSourceiOSAppKey = "YOUR_IRONSOURCE_IOS_APP_KEY";
	public const string IronSourceAndroidAppKey = "YOUR_IRONSOURCE_APP_KEY";

	public const string NSPhotoLibraryAddUsageDescription = "Myomamori";
}
