/*
 * Attaches the memory-card and mosaic mini-game managers to panels of a LevelControler that the
 * caller has already built. For each game it adds the child objects the manager works on. The
 * memory game gets a 6×5 card grid and two placement prefabs. The mosaic gets three holders of 13
 * places each, and the "Parts" holder's places become the draggable parts. Build needs the
 * controler's panel holders, its interface holder, and pause and continue objects that already
 * carry Button components.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The Level scene's mini-game panels as Unity holds them: "CardGame" with its MemoryGameManager, 30 cards and the
// easy/medium card configuration prefabs, and "MosaicGamePanel" with its MosaicGameManager and 13 parts.
public static class MiniGameLayout
{
	public const float PartSize = 200f, PartsYOffset = 50f;	// canvas pixels

	/// <summary>
	/// `c.pauseButton` and `c.continueButtonHolder` must each carry a Button, or GetComponent
	/// returns null and the listener line throws.
	/// </summary>
	public static void Build(LevelControler c)
	{
		MemoryGameManager memory = c.cardGamePanelHolder.AddComponent<MemoryGameManager>();
		memory.cards = new List<CardScript>();
		memory.listOfAllSprites = new List<Sprite>();
		memory.selectedSprites = new List<Sprite>();
		for (int i = 0; i < 30; i++)
		{
			GameObject card = Node(c.cardGamePanelHolder, "Card" + i);
			// Six columns 170 apart and five rows 210 apart. For example, i = 7 is column 1, row
			// 1, giving (-255, 210).
			card.transform.localPosition = new Vector3(-425f + i % 6 * 170f, 420f - i / 6 * 210f, 0f);
			card.AddComponent<BoxCollider2D>().size = new Vector2(150f, 200f);
			CardScript script = card.AddComponent<CardScript>();
			GameObject animation = Node(card, "AnimationHolder");
			animation.AddComponent<Animator>();
			Node(animation, "Back");
			script.frontImage = Node(animation, "Front").AddComponent<Image>();
			Node(animation, "HintedFront").SetActive(false);
			memory.cards.Add(script);
		}
		// The easy configuration has 10 places and the medium one 16.
		memory.easyConfigs = new[] { Config(5) };
		memory.mediumConfigs = new[] { Config(8) };
		memory.numberOfHitsTextHolder = Node(c.memoryGameInterfaceHolder, "Hits").AddComponent<Text>();
		c.pauseButton.GetComponent<Button>().onClick.AddListener(memory.PauseGame);
		c.continueButtonHolder.GetComponent<Button>().onClick.AddListener(memory.UnpauseGame);

		MosaicGameManager mosaic = c.mosaicGamePanelHolder.AddComponent<MosaicGameManager>();
		mosaic.mixNumber = 5;	// odd: the shuffle never leaves every part in its place
		mosaic.partSizeX = mosaic.partSizeY = PartSize;
		mosaic.yOffset = PartsYOffset;
		mosaic.mosaicDarkPartsHolder = Places(c.mosaicGamePanelHolder, "DarkParts");
		mosaic.mosaicLightPartsHolder = Places(c.mosaicGamePanelHolder, "LightParts");
		mosaic.mosaicPartsHolder = Places(c.mosaicGamePanelHolder, "Parts");
		for (int i = 0; i < 13; i++)
		{
			// Child i is "Part{i}", because Places creates the parts in index order.
			GameObject part = mosaic.mosaicPartsHolder.GetChild(i).gameObject;
			part.tag = "MosaicPart";
			part.AddComponent<Animator>();
			part.AddComponent<BoxCollider2D>().size = new Vector2(150f, 150f);
			MosaicPartScript script = part.AddComponent<MosaicPartScript>();
			// Every part starts in its own home place.
			script.originalPositionIndex = script.currentPositionIndex = i;
			script.draggingSpeed = 10f;
			script.returnToStartPosition = true;
			GameObject mask = Node(part, "MaskHolder");
			Node(mask, "ScenePartHolder").AddComponent<RawImage>().uvRect = new Rect(0f, 0f, 0.2f, 0.153f);
			Node(mask, "Frame");
			Node(mask, "Selected").AddComponent<Animator>().gameObject.SetActive(false);
		}
	}

	// two rows of cards 2 units apart, in world units (the prefab is placed at the origin)
	static GameObject Config(int columns) => EngineHost.Prefab(() =>
	{
		GameObject config = new GameObject("CardsConfig" + columns * 2);
		// For 5 columns, i = 7 gives column 2 in the lower row: x = (2 - 2) × 2 = 0 and y = -1.2.
		for (int i = 0; i < columns * 2; i++)
			SplashScene.Child(config, "Place" + i).transform.localPosition = new Vector3((i % columns - (columns - 1) / 2f) * 2f, i < columns ? 1.2f : -1.2f, 0f);
		return config;
	});

	// 13 places; those a lower difficulty leaves unused stay out of view
	static Transform Places(GameObject panel, string name)
	{
		GameObject holder = Node(panel, name);
		for (int i = 0; i < 13; i++)
			Node(holder, "Part" + i).transform.localPosition = new Vector3(0f, -2000f, 0f);
		return holder.transform;
	}

	static GameObject Node(GameObject parent, string name)
	{
		GameObject node = new GameObject(name, typeof(RectTransform));
		// Passing false keeps the local position set afterwards relative to the parent.
		node.transform.SetParent(parent.transform, false);
		return node;
	}
}
