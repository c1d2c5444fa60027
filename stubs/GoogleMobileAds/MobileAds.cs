// Stand-in for Google Mobile Ads' MobileAds (Google Mobile Ads Unity plugin): Initialize(appId) records the app id.
namespace GoogleMobileAds.Api
{
	public class MobileAds
	{
		public static string InitializedAppId;

		public static void Initialize(string appId)
		{
			InitializedAppId = appId;
		}
	}
}
