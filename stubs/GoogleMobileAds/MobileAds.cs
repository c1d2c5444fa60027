// Stand-in for Google Mobile Ads' MobileAds (Google Mobile Ads Unity plugin): Initialize(appId) records the app id.
namespace GoogleMobileAds.Api
{
	public class MobileAds
	{
		internal static string InitializedAppId;	// for the tests: the real MobileAds has no such member

		public static void Initialize(string appId)
		{
			InitializedAppId = appId;
		}
	}
}
