using UnityEngine;
using UnityEngine.UI;

// The LoadingScene as Unity holds it: LoadingScene with its tip text, animator, progress bar (empty) and percentage,
// and the LoadingControler whose holder takes the mode's icon and whose text (tagged "UpperCase") the mode's name.
public static class LoadingSceneLayout
{
	public static void Register()
	{
		EngineHost.RegisterScene("LoadingScene", () =>
		{
			new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
			GameObject root = new GameObject("LoadingCanvas", typeof(RectTransform));
			LoadingControler controler = SplashScene.Child(root, "GameplayHolder").AddComponent<LoadingControler>();
			controler.gameplayIconHolder = SplashScene.Child(controler.gameObject, "IconHolder").transform;
			controler.gameplayTypeText = SplashScene.Child(controler.gameObject, "TypeText").AddComponent<Text>();
			// The mode's name is shown through this text, tagged "UpperCase".
			controler.gameplayTypeText.tag = "UpperCase";
			LoadingScene loading = root.AddComponent<LoadingScene>();
			loading.loadingAnimator = root.AddComponent<Animator>();
			loading.loadingControler = controler;
			loading.tipsTextHolder = SplashScene.Child(root, "TipText").AddComponent<Text>();
			loading.fakeLoadingProgressBar = SplashScene.Child(root, "ProgressBar").AddComponent<Image>();
			// The bar starts empty.
			loading.fakeLoadingProgressBar.fillAmount = 0f;
			loading.percentageText = SplashScene.Child(root, "Percentage").AddComponent<Text>();
		});
	}

	/// <summary>
	/// This is null when no LoadingScene object is loaded.
	/// </summary>
	public static LoadingScene Loading => Object.FindObjectOfType<LoadingScene>();
}
