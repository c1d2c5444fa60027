// Stand-in for the game's Android activity (Java side, reached as UnityPlayer.currentActivity through Unity's
// Android bridge): store, CMS ads, Flurry, store kind, version code, AdMob id and network check. It never throws,
// records every call in Calls, and answers like the native side through UnitySendMessage, delivered at the next
// frame: the store answers unpaid ("<sku>#1", or "<sku>#-1" when offline) and every ad asked for is "not ready".
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public class AndroidActivity : AndroidJavaObject
	{
		internal const string StoreObject = "ZenvirixAndroidInApps";
		internal const string CmsObject = "ZenvirixCMS";
		internal const string GlobalVariablesObject = "GlobalVariables";

		public static readonly List<string> Calls = new List<string>();
		public static bool NetworkAvailable = true;
		public static bool AmazonStore;
		public static string VersionCode;
		public static string AdMobAppId;

		internal AndroidActivity() : base("com.unity3d.player.UnityPlayerActivity")
		{
		}

		internal override object Invoke(string methodName, object[] args)
		{
			args = args ?? new object[0];
			string[] texts = Array.ConvertAll(args, arg => Convert.ToString(arg, CultureInfo.InvariantCulture));
			string id = texts.Length > 0 ? texts[0] : "";
			Calls.Add(methodName + "(" + string.Join(", ", texts) + ")");
			switch (methodName)
			{
				case "isNetworkAvailable":
					return NetworkAvailable;
				case "BuyInApp":
					UnitySendMessage(StoreObject, "InAppBought", id + (NetworkAvailable ? "#1" : "#-1"));
					break;
				case "IsVideoRewardAvailable":
				case "ShowVideoReward":
					UnitySendMessage(CmsObject, "VideoRewardStatus", "NotReady#" + id);
					break;
				case "IsInterstitialAvailable":
				case "ShowInterstitial":
				case "ShowStartInterstitial":
				case "ShowExitInterstitial":
					UnitySendMessage(CmsObject, "InterstitialStatus", "NotReady#" + id);
					break;
				case "IsBannerAvailable":
				case "ShowBanner":
					UnitySendMessage(CmsObject, "BannerStatus", "NotReady");
					break;
				case "IsStickeeAdsAvailable":
				case "ShowStickeeAds":
					UnitySendMessage(CmsObject, "StickeeStatus", "NotReady#" + id);
					break;
				case "IsADreadyForActionForID":
					UnitySendMessage(CmsObject, "ADstatus", "NotReady#" + id);
					break;
				case "GetCurrentTimeFromServer":
					UnitySendMessage(CmsObject, "CurrentTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
					break;
				case "CheckAndroidStore":
					UnitySendMessage(GlobalVariablesObject, "SetAndroidStore", AmazonStore ? "true" : "false");
					break;
				case "SetApkVersionCodeNative":
					if (VersionCode != null)
						UnitySendMessage(GlobalVariablesObject, "SetVersionCode", VersionCode);
					break;
				case "SetAdMobAppId":
					if (AdMobAppId != null)
						UnitySendMessage(GlobalVariablesObject, "SetAdMobAppId", AdMobAppId);
					break;
			}
			// Any other method name just returns null here, whereas on a device calling a method
			// that the Java class lacks throws an AndroidJavaException.
			return null;
		}

		internal static void UnitySendMessage(string objectName, string methodName, string message)
		{
			AndroidMessageQueue.Post(objectName, methodName, message);
		}
	}

	internal sealed class AndroidMessageQueue : MonoBehaviour
	{
		static AndroidMessageQueue instance;
		readonly Queue<string[]> pending = new Queue<string[]>();

		internal static void Post(string objectName, string methodName, string message)
		{
			if (instance == null)
			{
				GameObject holder = new GameObject("AndroidActivity UnitySendMessage queue");
				Object.DontDestroyOnLoad(holder);
				instance = holder.AddComponent<AndroidMessageQueue>();
			}
			instance.pending.Enqueue(new[] { objectName, methodName, message });
		}

		void Update()
		{
			for (int count = pending.Count; count > 0; count--)
			{
				string[] message = pending.Dequeue();
				GameObject target = GameObject.Find(message[0]);
				if (target == null)
					Debug.LogWarning("SendMessage: object " + message[0] + " not found!");
				else
					target.SendMessage(message[1], message[2]);
			}
		}
	}
}
