using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// Main-menu world and level choice. Sits in the MainMenu scene; its scene references come from LevelSelectControler.
public class LevelSelectManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake with no duplicate check, so the instance that woke last is the one every caller
	/// reaches.
	/// </summary>
	public static LevelSelectManager levelSelectManager;

	public int selectedWorld;

	void Awake()
	{
		levelSelectManager = this;
		// Read back from GlobalVariables so the menu reopens on the world chosen last time;
		// WorldSelected writes both copies.
		selectedWorld = GlobalVariables.selectedWorld;
	}

	// the menu opens on the world list, with the player's coins and the menu music
	void Start()
	{
		SetWorldCards();
		LevelSelectControler.Instance.coinsNumber.text = GlobalVariables.coins.ToString();
		SoundManager.Instance.Play_MenuMusic();
	}

	// each world card shows locked or open (a world is open once its first level is), its stars, and the player's
	// stars against the stars it requires
	void SetWorldCards()
	{
		WorldInterface[] worldCards = LevelSelectControler.Instance.worldsScrollRectHolder.GetComponentsInChildren<WorldInterface>();

		// Bounded by both the card count and the world table, so extra cards keep their scene
		// state and extra worlds get no card.
		for (int world = 0; world < worldCards.Length && world < GlobalVariables.levelStars.Length; world++)
		{
			// A world counts as locked when its first level holds -1.
			bool locked = GlobalVariables.levelStars[world][0] == -1;
			int stars = 0;

			for (int level = 0; level < GlobalVariables.levelStars[world].Count; level++)
			{
				// Locked levels (-1) and 0 add nothing, and story-mode levels never count toward a
				// world's stars.
				if (GlobalVariables.levelStars[world][level] > 0 && GlobalVariables.levelTypes[world][level] != GlobalVariables.storyMode)
				{
					stars += GlobalVariables.levelStars[world][level];
				}
			}

			worldCards[world].lockedElementsHolder.SetActive(locked);
			worldCards[world].unlockedElementsHolder.SetActive(!locked);
			worldCards[world].collectedStarsNumberText.text = stars.ToString();
			// The left figure is the player's total over all worlds, not this world's stars.
			worldCards[world].collectedStarsRequiredStars.text = GlobalVariables.totalPlayerStars + "/" + GlobalVariables.worldRequirements[world];
		}
	}

	// shows the level list of that world (child <world> of levelsScrollRectsHolder) in place of the world list, with
	// its locked levels and stars; the scene's back button shows the world list again
	public void WorldSelected(int world)
	{
		selectedWorld = world;
		GlobalVariables.selectedWorld = world;

		LevelSelectControler.Instance.worldsScrollRectHolder.transform.parent.gameObject.SetActive(false);
		LevelSelectControler.Instance.levelsScrollRectsHolder.SetActive(true);
		SoundManager.Instance.Play_WorldsToLevelsSwipe();

		Transform levelLists = LevelSelectControler.Instance.levelsScrollRectsHolder.transform;

		for (int i = 0; i < levelLists.childCount; i++)
		{
			// Only child number <world> stays active, so level lists must sit in world order under
			// levelsScrollRectsHolder.
			levelLists.GetChild(i).gameObject.SetActive(i == world);
		}

		LevelInterface[] levelCards = levelLists.GetChild(world).gameObject.GetComponentsInChildren<LevelInterface>();

		for (int level = 0; level < levelCards.Length && level < GlobalVariables.levelStars[world].Count; level++)
		{
			int stars = GlobalVariables.levelStars[world][level];
			LevelInterface card = levelCards[level];

			card.lockedHolder.SetActive(stars == -1);
			card.unlockedHolder.SetActive(stars != -1);

			Image[] starFillImages = { card.star1FillImage, card.star2FillImage, card.star3FillImage, card.star4FillImage, card.star5FillImage };
			for (int star = 0; star < starFillImages.Length; star++)
			{
				// A level with 3 stars fills the first three of five images; a locked level (-1)
				// fills none.
				starFillImages[star].fillAmount = star < stars ? 1f : 0f;
			}
		}
	}

	public void LevelSelected(int level)
	{
		// A locked level only plays the locked sound; no selection state changes.
		if (GlobalVariables.levelStars[selectedWorld][level] == -1)
		{
			SoundManager.Instance.Play_LockedWorldClick();
			return;
		}

		GlobalVariables.selectedWorld = selectedWorld;
		GlobalVariables.selectedLevel = level;
		GlobalVariables.gameMode = GlobalVariables.levelTypes[selectedWorld][level];
		GlobalVariables.locationIndex = GlobalVariables.levelLocations[selectedWorld][level];

		// The blocker stays on from here, so no second tap can start another load.
		LevelSelectControler.Instance.clickBlocker.SetActive(true);
		SoundManager.Instance.Play_LevelSelected();

		// downloads the level's bundle first when its location needs one, then comes back to LoadLevelAfterDelay
		AssetBundleManager.Instance.AssetBundleDownloadSceneCheck();
	}

	public IEnumerator LoadLevelAfterDelay(float delay)
	{
		GlobalVariables.sceneToLoad = "Level";
		LevelSelectControler.Instance.loadingHolder.SetActive(true);
		SoundManager.Instance.Stop_MenuMusic();

		yield return new WaitForSeconds(delay);

		Application.LoadLevel("LoadingScene");
	}

	public IEnumerator ShowPlusCoinsAnimation()
	{
		LevelSelectControler.Instance.plusCoinsNumberText.text = "+" + GlobalVariables.coinsForWatchedVideo.ToString();
		LevelSelectControler.Instance.plusCoinsHolder.SetActive(true);

		yield return new WaitForSeconds(2.5f);

		LevelSelectControler.Instance.plusCoinsHolder.SetActive(false);
	}
}
