/*
 * Builds, inside one EngineHost.Build callback, the objects a splash scene would hold. These are a
 * GlobalVariables object with its language manager, eleven gameplay icons and a tips manager; a
 * sound manager with generated clips; the fake loading popup; the CMS, store, cross-promotion and
 * asset bundle objects; and a tagged main camera. The content server address goes into the
 * cross-promotion and bundle paths. Child and Audio are shared helpers that StoryLayout also uses.
 */
using UnityEngine;
using UnityEngine.UI;

// The Splash scene as Unity holds it: the persistent managers, each on its own object.
public static class SplashScene
{
	public const string Offline = "http://127.0.0.1:9/";	// nothing listens here: the content server is out of reach

	/// <summary>
	/// Returns the GlobalVariables component captured inside the callback, so it relies on
	/// EngineHost.Build running the callback before it returns.
	/// </summary>
	public static GlobalVariables Build(string contentServer = Offline)
	{
		GlobalVariables globalVariables = null;
		CrossPromotion.assetsPathXML = contentServer + "CrossPromotionPath.xml";
		EngineHost.Build(() =>
		{
			GameObject global = new GameObject("GlobalVariables");
			global.AddComponent<LanguageManager>();
			globalVariables = global.AddComponent<GlobalVariables>();
			// Eleven slots, indices 0 to 10, each filled below with a child of the GlobalVariables
			// object that holds an animated Icon child.
			globalVariables.listOfGameplayIcons = new GameObject[11];
			for (int i = 0; i < 11; i++)
			{
				globalVariables.listOfGameplayIcons[i] = new GameObject("GameplayIcon" + i);
				globalVariables.listOfGameplayIcons[i].transform.SetParent(global.transform);
				Child(globalVariables.listOfGameplayIcons[i], "Icon").AddComponent<Animator>();	// the animated picture
			}
			global.AddComponent<TipsManager>();

			SoundManager sound = new GameObject("SoundManager").AddComponent<SoundManager>();
			// Each music list holds a single 60-second clip, which is why the sound tests always
			// read index 0.
			sound.menuMusic = new[] { Audio(sound, "MenuMusic", 60f) };
			sound.gameplayMusic = new[] { Audio(sound, "GameplayMusic", 60f) };
			sound.soundButtonClick = Audio(sound, "ButtonClick", 0.2f);
			sound.worldToLevelsSwipe = Audio(sound, "WorldToLevelsSwipe", 0.5f);

			GameObject fakeLoading = new GameObject("FakeLoading");
			fakeLoading.AddComponent<FakeLoading>();
			GameObject popup = Child(fakeLoading, "LoadingPopup");
			Child(popup, "Background");
			Child(popup, "Spinner");
			// The popup starts inactive; the loading tests expect it shown only once it has been
			// armed and the game paused.
			popup.SetActive(false);

			new GameObject("ZenvirixCMS").AddComponent<ZenvirixCMS>();
			ZenvirixAndroidInApps store = new GameObject("ZenvirixAndroidInApps").AddComponent<ZenvirixAndroidInApps>();
			store.dialogPopup = Child(store.gameObject, "DialogPopup");	// the store's own dialog, kept across scenes
			store.dialogTitle = Child(store.dialogPopup, "Title").AddComponent<Text>();
			store.dialogMessage = Child(store.dialogPopup, "Message").AddComponent<Text>();
			store.dialogPopup.SetActive(false);
			new GameObject("CrossPromotion").AddComponent<CrossPromotion>();
			AssetBundleManager bundles = new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>();
			bundles.assetsPathXML = contentServer + "AssetbundlesPath.xml";
			// The connection check points at the bare server root.
			bundles.connectionCheckURL = contentServer;

			Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
			camera.tag = "MainCamera";
		});
		return globalVariables;
	}

	/// <summary>
	/// Uses SetParent's default, which keeps the world position, unlike StoryLayout.Node.
	/// </summary>
	public static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.SetParent(parent.transform);
		return child;
	}

	/// <summary>
	/// Puts an AudioSource on a new child of owner's object and gives it a generated clip of the
	/// given length in seconds.
	/// </summary>
	public static AudioSource Audio(Component owner, string name, float length)
	{
		AudioSource source = Child(owner.gameObject, name).AddComponent<AudioSource>();
		source.clip = EngineHost.CreateAudioClip(name, length);
		return source;
	}
}
