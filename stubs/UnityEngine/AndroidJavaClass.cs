// Stand-in for UnityEngine's AndroidJavaClass (Unity engine, Android bridge): the only Java class the scripts open,
// com.unity3d.player.UnityPlayer, hands out its static field currentActivity (the game's activity stand-in).
namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}

		internal override object GetStaticField(string fieldName)
		{
			if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
				return new AndroidActivity();
			return null;
		}
	}
}
